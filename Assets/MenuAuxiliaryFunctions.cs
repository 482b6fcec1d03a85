using System.Linq;
using GUIExtention;
using UnityEngine;
using INVITE.Configuration;

/// <summary>
/// A few functions that are used both in the planner and the wizard.
///
/// Hmm, these really are functions that should be in the tool itself. And they should be heavily reused,
/// there would be no need for copying.
/// </summary>
public static class MenuAuxiliaryFunctions
{
    /// <summary>
    /// Returns the position for a string in an array that holds them.
    /// </summary>
    /// <param name="searchString">The string to search for.</param>
    /// <param name="searchArray">The array to search in.</param>
    /// <returns>The position found, or 0 if the string is not in the array.</returns>
    public static int getIndexArray(string searchString, string[] searchArray)
    {
        // Returns 0 when nothing matches, which is the same as a match at index 0; callers cannot
        // tell the two apart.
        for (int i = 0; i < searchArray.Length; i++)
        {
            if (searchArray[i] == searchString)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// Method was twined for getting the number 'th' suffix (number ending on 'th' instead of just plain
    /// numbers).
    /// </summary>
    public static string getNumberThString(int i)
    {
        // The last digit picks the suffix, so 21 gives "st", but 11, 12 and 13 give "th".
        if (i % 10 == 1 && i % 100 != 11)
            return "st";
        else if (i % 10 == 2 && i % 100 != 12)
            return "nd";
        else if (i % 10 == 3 && i % 100 != 13)
            return "rd";
        else
            return "th";
    }

    public static int getButtonScale()
    {
        //256x256
        if (Screen.height < 256)
            return 12;
        //512x512
        else if (Screen.height < 512)
            return 18;
        //1024x1024
        else if (Screen.height < 1024)
            return 24;
        //2048x2048
        else if (Screen.height < 2048)
            return 24;
        //rest
        else
            return 24;
    }

    public static int getToggleScale()
    {
        //256x256
        if (Screen.height < 256)
            return 6;
        //512x512
        else if (Screen.height < 512)
            return 8;
        //1024x1024
        else if (Screen.height < 1024)
            return 10;
        //2048x2048
        else if (Screen.height < 2048)
            return 12;
        //rest
        else
            return 12;
    }

    /// <summary>
    /// Text field with left and right arrow buttons; a typed value is clamped to [min, max], text
    /// that does not parse becomes 0, and an empty field counts as 0.
    /// </summary>
    public static int DoNumberSelecterControlAuxRightLeft(int value, int w, int min, int max)
    {
        GUIStyle rightInPrefabStyle = new GUIStyle();
        rightInPrefabStyle.normal.background = (Texture2D)GUIStyles.rightArrowGrayImage;
        rightInPrefabStyle.hover.background = (Texture2D)GUIStyles.rightArrowImage;
        rightInPrefabStyle.focused.background = (Texture2D)GUIStyles.rightArrowGray2Image;
        rightInPrefabStyle.active.background = (Texture2D)GUIStyles.rightArrowGray2Image;
        GUIStyle leftInPrefabStyle = new GUIStyle();
        leftInPrefabStyle.normal.background = (Texture2D)GUIStyles.leftArrowGrayImage;
        leftInPrefabStyle.hover.background = (Texture2D)GUIStyles.leftArrowImage;
        leftInPrefabStyle.focused.background = (Texture2D)GUIStyles.leftArrowGray2Image;
        leftInPrefabStyle.active.background = (Texture2D)GUIStyles.leftArrowGray2Image;

        int buttonSize = getButtonScale();

        // Changes the shared style, so every later use of TextFieldStyle is left-aligned too.
        GUIStyles.TextFieldStyle.alignment = TextAnchor.UpperLeft;

        GUILayout.BeginHorizontal();
        string curTextValue = GUILayout.TextField("" + value, GUIStyles.TextFieldStyle, GUILayout.Width(w));
        if(curTextValue == string.Empty)
            curTextValue = "0";

        int i = 0;
        bool parsedSuccessfully = int.TryParse(curTextValue, out i);
        if (parsedSuccessfully)
        {
            value = System.Convert.ToInt32(curTextValue);
            if(value < min)
                value = min;
            if(value > max)
                value = max;
        }
        else
        {
            value = 0;
        }

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("", leftInPrefabStyle, GUILayout.Height(buttonSize), GUILayout.Width(buttonSize)))
        {
            //Decrease the value if predecessor is available
            if (value > min)
                value -= 1;
        }
        GUILayout.Space(2);
        if (GUILayout.Button("", rightInPrefabStyle, GUILayout.Height(buttonSize), GUILayout.Width(buttonSize)))
        {
            //Increase the value if successor is available
            if (value < max)
                value += 1;
        }

        GUILayout.EndHorizontal();
        GUILayout.EndHorizontal();
        return value;
    }

    public static int DrawNumberSeleterControl(GUIContent label, int value)
    {
        return DrawNumberSeleterControl(label, value, 0, int.MaxValue);
    }

    public static int DrawNumberSeleterControl(GUIContent label, int value, int minValue, int maxValue)
    {
        GUILayout.BeginHorizontal(new GUIContent(string.Empty, label.tooltip), GUIStyle.none);
        GUILayout.Label(label, GUIStyles.simpleLabelStyle);
        GUILayout.Space(5);

        value = DoNumberSelecterControl(value, minValue, maxValue);

        GUILayout.EndHorizontal();

        return value;
    }

    public static int DoNumberSelecterControl(int value)
    {
        return DoNumberSelecterControl(value, 0, int.MaxValue);
    }

    /// <summary>
    /// Number field with + and - buttons; the result is clamped to [minValue, maxValue] only on
    /// return, so typing outside the range snaps back on the next frame.
    /// </summary>
    public static int DoNumberSelecterControl(int value, int minValue, int maxValue)
    {
        //Calculate the painting widths based on the values
        GUIStyle textFieldStyle = GUIStyles.TextFieldStyle;
        Vector2 minValueSize = textFieldStyle.CalcSize(new GUIContent(string.Empty + minValue));
        Vector2 maxValueSize = textFieldStyle.CalcSize(new GUIContent(string.Empty + maxValue));
        // The field is sized for the wider of the two bounds plus 10%, and 35 pixels are added for
        // the buttons.
        float textfieldWidth = Mathf.Max(minValueSize.x, maxValueSize.x) * 1.1f;
        float buttonWidth = textfieldWidth + 35;

        // Configuring the textfield control
        GUILayout.BeginHorizontal(GUILayout.Width(buttonWidth));
        float height = textFieldStyle.CalcHeight(new GUIContent(value.ToString()), textfieldWidth);
        string szValue = GUILayout.TextField(value.ToString(), textFieldStyle, GUILayout.Width(textfieldWidth));
        int parsedValue = 0;
        if (szValue != string.Empty)
        {
            // Text that does not parse keeps the previous value instead of resetting to 0.
            if(int.TryParse(szValue, out parsedValue))
            {
                value = parsedValue;
            }
        }
        else
        {
            value = 0;
        }
        // Configuring the button controls
        GUILayout.BeginVertical(GUILayout.Width(35), GUILayout.Height(height));
        if (GUILayout.Button("+", GUIStyles.ToggleButtonStyle, GUILayout.Height(height * 0.5f)))
        {
            ++value;
        }

        if (GUILayout.Button("-", GUIStyles.ToggleButtonStyle, GUILayout.Height(height * 0.5f)))
        {
            --value;
        }

        GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        return value > maxValue ? maxValue : (value < minValue ? minValue : value);
    }

    public static int DoNumberSelecterControlRightLeft(int value, int w)
    {
        // The upper bound here is 100000000, not int.MaxValue as in DoNumberSelecterControl.
        return DoNumberSelecterControlAuxRightLeft(value, w, 0, 100000000);
    }

    public static int DoNumberSelecterControlRightLeft(int value, int w, int minValue)
    {
        return DoNumberSelecterControlAuxRightLeft(value, w, minValue, 100000000);
    }

    public static int DoNumberSelecterControlRightLeft(int value, int w, int minValue, int maxValue)
    {
        return DoNumberSelecterControlAuxRightLeft(value, w, minValue, maxValue);
    }

    public static T stringToEnum<T>(string str)
    {
        // Enum.Parse throws when the string names no member of T.
        return (T)System.Enum.Parse(typeof(T), str);
    }
}
