/*
 * Static IMGUI helpers for menus: an arrow selector that cycles through an array of options, a
 * foldout toggle button, and a help icon placed beside the last laid-out control. Every selector
 * overload ends in the generic version, which sizes its label to the widest option. The help icon
 * opens a message window with the text looked up by tag.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// A class that holds configured GUI methods.
/// </summary>
public static class GUIExtentions
{
    public static Enum DrawSelecter(Enum value)
    {
        // Every value of the enum's own type becomes an option.
        return DrawSelecter(value, Enum.GetValues(value.GetType()).Cast<Enum>().ToArray<Enum>());
    }

    public static Enum DrawSelecter(Enum value, Enum[] options)
    {
        return DrawSelecter<Enum>(value, options, (Enum v) => { return new GUIContent(v.ToString()); });
    }
    public static string DrawSelecter(string value, string[] options)
    {
        return DrawSelecter<string>(value, options, (string s) => { return new GUIContent(s); });
    }



    public static T DrawSelecter<T>(T value, T[] options, Func<T, GUIContent> converter)
    {
        int prev;
        int select = Array.IndexOf(options, value);
        // A value missing from the options starts the selector at the first option.
        if (select < 0)
        {
            select = 0;
        }
        // prev holds the index shown at the start of this call, so the label draws that option and
        // a click shows up on the next call.
        prev = select;

        float textWidth = sizeCalculator(options, converter, GUIStyles.middleLabel22MenuStyle);
        // The 120 extra pixels are the two 60-pixel arrow buttons.
        float totalWidth = textWidth + 120;

        // left to right
        GUILayout.BeginHorizontal(GUILayout.Width(totalWidth));
        // <- Back arrow
        if (GUILayout.Button("<-", GUILayout.Width(60)))
        {
            select--;
            // Wraps backwards: with 3 options at index 0, "<-" gives -1, then 2.
            if (select < 0) select += options.Length;
            GUI.changed = true;
        }
        // Mode text
        GUILayout.Label(converter(options[prev]), GUIStyles.middleLabel22MenuStyle, GUILayout.Width(textWidth));
        // -> Next arrow
        if (GUILayout.Button("->", GUILayout.Width(60)))
        {
            select++;
            // Wraps forwards: with 3 options at index 2, "->" gives 3, then 0.
            if (select == options.Length) select = 0;
            GUI.changed = true;
        }

        GUILayout.EndHorizontal();
        // /Mode select

        return options[select];
    }

    public static bool Foldout(bool expanded, string label)
    {
        if (GUILayout.Button(new GUIContent(label, expanded ? GUIStyles.FoldoutOpened : GUIStyles.FoldoutClosed)
                          , GUIStyles.FoldoutStyle))
        {
            expanded = !expanded;
        }

        return expanded;
    }

    /// <summary>
    /// Finds the largest text width out of the given options.
    /// </summary>
    private static float sizeCalculator<T>(T[] options, Func<T, GUIContent> converter, GUIStyle style)
    {
        // Negative infinity lets the first measured width always replace it.
        float maxWidth = float.NegativeInfinity;
        {
            float width;
            foreach (T option in options)
            {
                width = style.CalcSize(converter(option)).x;
                if (width > maxWidth)
                {
                    maxWidth = width;
                }
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// Renders a help button on the last GUI element, which opens the help text for the given tag.
    /// </summary>
    /// <param name="helpTag"></param>
    /// <param name="manager"></param>
    /// <param name="embedStyle"></param>
    public static void HelpButton(String helpTag, GUIExtention.WindowManager manager, GUIStyle embedStyle = null)
    {
        // update the icon scale
        int height = GUIStyles.getSmallIconScale(); // height and width
        // The last rect is only read outside the Layout event; during Layout the button is not
        // drawn.
        if (Event.current.type != EventType.Layout)
        {
            Rect lastRect = GUILayoutUtility.GetLastRect();
            if (embedStyle != null)
            {// modify rect to represent the style
                // Shrinks the rect to the content area inside the embedding style's border and
                // padding.
                lastRect.x += embedStyle.border.left + embedStyle.padding.left;
                lastRect.y += embedStyle.border.top + embedStyle.padding.top;
                lastRect.width -= embedStyle.border.horizontal + embedStyle.padding.horizontal;
                lastRect.height -= embedStyle.border.vertical + embedStyle.padding.vertical;
            }
            // align
            float dif = lastRect.height - height;
            // Centres the icon vertically: a 30-pixel row and a 16-pixel icon give an offset of 7.
            dif *= 0.5f;
            lastRect.height = height;
            lastRect.y += dif;

            // add to after the rect
            lastRect.x += lastRect.width;
            lastRect.width = height;
            // When embedded, the icon moves back by its width so it sits inside the control's
            // right edge.
            if (embedStyle != null)
                lastRect.x -= height;
            if (GUI.Button(lastRect, GUIContent.none, GUIStyles.HelpButtonStyle))
            {
                // HelpTag text
                manager.AddWindow(new MessageWindow(HelpTextLoader.Instance[helpTag]));
            }
        }
        // Without an embedding style, a square slot is reserved in the layout so following
        // controls do not overlap the icon.
        if (embedStyle == null)
            GUILayoutUtility.GetRect(height, height, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false));

    }
}
