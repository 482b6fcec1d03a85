/*
 * Shows a centered "Stop" message with an OK button using Unity's immediate-mode GUI, and raises
 * OkClicked when the button is pressed. Draw lays out a window with a title, an image and text,
 * while Draw2 paints a fixed 500x300 box instead. Either method must be called during a GUI event,
 * each time the GUI is drawn.
 */
using UnityEngine;
using System;




public class GUIStopMessage 
{
    private static GUIStopMessage instance;
    public event Action OkClicked;
    private int heightMenuWindow;
    private int widthMenuWindow;
    private Rect mainMenuWindow;

    private GUIStopMessage() { }

    /// <summary>
    /// The static constructor creates the single instance before first use, so Instance never
    /// returns a fresh object.
    /// </summary>
    static GUIStopMessage()
    {
        instance = new GUIStopMessage();
    }

    public static GUIStopMessage Instance
    {
        get
        {
            return instance;
        }
    }

    public void Draw()
    {
        GUI.skin = GUIStyles.customSkin;
        // Takes a quarter of the screen off each dimension: width 1024 gives 1024 - 128*2 = 768.
        widthMenuWindow = (int)Screen.width - (Screen.width / 8 * 2);
        heightMenuWindow = (int)Screen.height - (Screen.height / 8 * 2);
        // Narrows the width by another quarter (768 becomes 576), leaving the height unchanged.
        widthMenuWindow = widthMenuWindow -  (int)(0.25*widthMenuWindow);
        // Centers the window: for a 1024-wide screen, x = 512 - 288 = 224.
        mainMenuWindow = new Rect(Screen.width / 2 - widthMenuWindow / 2, Screen.height / 2 - heightMenuWindow / 2, widthMenuWindow, heightMenuWindow);
        GUILayout.Window(0, mainMenuWindow, DoMainMenu, string.Empty);
    }

    void DoMainMenu(int windowId)
    {

        GUILayout.Label("Stop", GUIStyles.label2MenuStyle);
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();

        GUILayout.Space(50);

        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.Label(GUIStyles.fireImage, GUIStyles.image2Style);
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
      
        GUILayout.Space(20);

        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.Label(GUITextLabels.StopMessageText1 + "\n" + GUITextLabels.StopMessageText2, GUIStyles.labelMenuStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();


        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();

        if (GUILayout.Button(GUITextLabels.StopMessageText3, GUIStyles.middleButtonMenuStyle))
        {

            // Notifies subscribers only in the frame the button reports a click.
            OkClicked();

        }
    }
    
    public void Draw2()

    {
        

        int boxWidth = 500;
        int boxHeight = 300;

        // Centers the fixed-size box, so on screens smaller than 500x300 the offsets go negative.
        int boxX = (Screen.width - boxWidth) / 2;
        int boxY = (Screen.height - boxHeight) / 2;

        int buttonX = 100;
        int buttonY = 30;

        //Draw background color
        Color backgroundColor = new Color(0.4f, 0.4f, 0.4f, 1.0f);
        GUI.backgroundColor = backgroundColor;
        GUI.Box(new Rect(boxX, boxY, boxWidth, boxHeight), string.Empty, GUIStyles.backgroundBoxStyle);
        GUI.Label(new Rect(boxX, boxY + boxHeight / 3 + 10, boxWidth, boxHeight), GUITextLabels.StopMessageText1 + "\n" + GUITextLabels.StopMessageText2, GUIStyles.upperTextStyle);

        // Centers the 100x30 button horizontally and places it at boxY + 240, so it ends 30 pixels
        // above the box bottom.
        if (GUI.Button(new Rect(boxX + (boxWidth - buttonX) / 2, boxY + boxHeight * 3 / 4 + buttonY / 2, buttonX, buttonY), GUITextLabels.StopMessageText3))
        {

            OkClicked();

        }
    }


}
