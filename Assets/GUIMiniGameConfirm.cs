/*
 * Shows a confirmation window listing the wood and gold a collection will yield and raises
 * BackClicked or OkClicked when the player presses a button. Callers fill the public fields before
 * drawing, and the two yields are recomputed from them on every frame. When hoursLeft is positive,
 * a warning shows those hours and the confirm button is disabled.
 */
using UnityEngine;

using System;

/// <summary>
///   This class provides static methods and properties to manage the resource collection confirmation window
/// </summary>
public class GUIMiniGameConfirm : IGUI
{
    public event Action<uint, uint> OkClicked;
    public event Action BackClicked;
    
    private static GUIMiniGameConfirm instance = new GUIMiniGameConfirm();

    private float widthMenuWindow;

    private float heightMenuWindow;

    private Rect mainMenuWindow;

    public UInt32 woodCollectedPerHour;
    public UInt32 goldCollectedPerHour;
    public UInt32 hoursSpendWood;
    public UInt32 hoursSpendGold;
    public UInt32 hoursLeft;
    public UInt32 woodCollectible;

    private GUIMiniGameConfirm()
    {
    }
    
    public static GUIMiniGameConfirm Instance { get { return instance; } }


    public uint collectedWood
    {
        get
        {
            // Rate times hours in uint, for example 12 per hour for 3 hours gives 36. In C#'s
            // default unchecked context, a product above uint's range wraps around.
            return woodCollectedPerHour * hoursSpendWood;
        }
    }


    public uint collectedGold
    {
        get { return goldCollectedPerHour * hoursSpendGold; }
    }

    
    public void Draw()
    {
        GUI.skin = GUIStyles.customSkin;

        // The window size is recomputed on every call, so it follows resolution changes. At 1024
        // wide it is 512 wide and placed at x = 256.
        widthMenuWindow = Screen.width * 0.5f;
        heightMenuWindow = Screen.height * 0.5f;

        float x = (Screen.width - widthMenuWindow) * 0.5f;
        float y = (Screen.height - heightMenuWindow) * 0.5f;

        mainMenuWindow = new Rect(x, y, widthMenuWindow, heightMenuWindow);
        GUILayout.Window(0, mainMenuWindow, DoMainMenu, string.Empty);
    }

    static void DrawWarningMsg(string msg)
    {
        GUILayout.Label(new GUIContent(msg, GUIStyles.warningImage), GUIStyles.labelMenuStyle4);
    }

    static void DrawSpentIcon(Texture icon, string amount)
    {
        GUILayout.Box(icon, GUIStyles.image2Style);

        GUILayout.Space(5.0f);
        // This group has the big icon's height, so the flexible spaces centre the amount label
        // beside the icon.
        GUILayout.BeginVertical(GUILayout.Height(GUIStyles.getBigIconScale()));
        GUILayout.FlexibleSpace();
        GUILayout.Label(amount, GUIStyles.labelMenuStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
    }

    void DoMainMenu(int windowId)
    {
        GUILayout.BeginVertical();

        GUILayout.Label("Collecting Resources", GUIStyles.label2MenuStyle);
        // Goes false only when hours remain, and it then gates the confirm button below.
        bool enabled = true;

        if (hoursLeft > 0)
        {
            GUILayout.BeginHorizontal("Box");

            DrawWarningMsg(GUITextLabels.MiniGameConfirmText12 + " " + hoursLeft + " " + GUITextLabels.MiniGameConfirmText13);

            GUILayout.EndHorizontal();

            enabled = false;
        }

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();

        GUILayout.Space(15.0f);
        GUILayout.Label(GUITextLabels.MiniGameConfirmText1, GUIStyles.labelMenuStyle4);
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();

        DrawSpentIcon(GUIStyles.bigWoodImage, collectedWood.ToString());

        GUILayout.FlexibleSpace();

        DrawSpentIcon(GUIStyles.bigGoldImage, collectedGold.ToString());

        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();

        if (GUILayout.Button(GUITextLabels.MiniGameConfirmText6, GUIStyles.middleButtonMenuStyle))
        {
            BackClicked();
        }

        GUILayout.FlexibleSpace();

        // GUI.enabled affects every control drawn after it, so it is set back to true once the
        // confirm button is drawn. Otherwise later controls and the next frame's Back button would
        // also be disabled.
        GUI.enabled = enabled;
        if (GUILayout.Button(GUITextLabels.MiniGameConfirmText7, GUIStyles.middleButtonMenuStyle))
        {
            // Gold hours are passed first, then wood hours.
            OkClicked(hoursSpendGold, hoursSpendWood);
        }
        GUI.enabled = true;

        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
    }
}
