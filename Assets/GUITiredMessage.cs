/*
 * Draws the tired-player prompt and reports the player's choice through two events: OkClicked to
 * keep exploring and GoToCampClicked to return to camp. The one shared instance is reached through
 * Instance. Both events are raised without a null check, so handlers must be attached before the
 * prompt is drawn or CallOkClicked is called. Draw lays out a centered GUILayout window with both
 * buttons, while Draw2 paints a fixed 500 by 300 box that has only the continue button.
 */
using UnityEngine;
using System;

public class GUITiredMessage
{
    private int widthMenuWindow;
    private int heightMenuWindow;

    private Rect mainMenuWindow;

    public event Action OkClicked;
    public event Action GoToCampClicked;

    // private constructor
    private GUITiredMessage() { }
        
    private static GUITiredMessage instance = new GUITiredMessage();
    public static GUITiredMessage Instance 
    {
         get 
         {
                return instance;
          } 
    }

    public void Draw() 
    {
        // temporary - restore skin back to normal
		GUI.skin = GUIStyles.customSkin;
        // Integer division happens before the multiplication. On a 1920 by 1080 screen the width
        // is 1920 - 240*2 = 1440 and the height is 1080 - 270 = 810. The line below then removes a
        // further quarter of the width, leaving 1080.
        widthMenuWindow = Screen.width - Screen.width /8*2;
		heightMenuWindow = Screen.height - Screen.height /8*2;

		widthMenuWindow = widthMenuWindow - (int)(0.25*widthMenuWindow);

        mainMenuWindow = new Rect( Screen.width / 2 - widthMenuWindow / 2, Screen.height / 2 - heightMenuWindow / 2, widthMenuWindow, heightMenuWindow);
        GUILayout.Window(0, mainMenuWindow, DoMainMenu, string.Empty);
	}

	void DoMainMenu(int windowId)
    {

        GUILayout.Label("Collecting Resources", GUIStyles.label2MenuStyle);
		
		GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
		GUILayout.Box(GUIStyles.fireImage ,GUIStyles.image2Style);
		GUILayout.BeginVertical();
		GUILayout.Label(GUITextLabels.TiredMessageText1, GUIStyles.labelMenuStyle);
		GUILayout.Label(GUITextLabels.TiredMessageText2, GUIStyles.labelMenuStyle);
		GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        if(GUILayout.Button(GUITextLabels.TiredMessageText4, GUIStyles.middleButtonMenuStyle))
		{
            // The left button is the return-to-camp caption and raises GoToCampClicked. The right
            // button continues exploring and raises OkClicked.
            GoToCampClicked.Invoke();
		}
		GUILayout.FlexibleSpace();
		
		if(GUILayout.Button(GUITextLabels.TiredMessageText3, GUIStyles.middleButtonMenuStyle))
		{
            OkClicked.Invoke();
		}

        GUILayout.EndHorizontal();
	}

    public void CallOkClicked()
    {
        OkClicked.Invoke();
    }

	public void Draw2()
	{
		int width = 500;
		int height = 300;
		int x = (Screen.width - width) / 2;
		int y = (Screen.height - height) / 2;
		
		// Sizes for buttons
		int buttonWidth = 100;
		int buttonHeight = 30;

		// Use dark color for background box
		Color backgroundColor = new Color(0.4f, 0.4f, 0.4f, 1);
		// GUI.backgroundColor stays set after this call, so it also tints the button drawn below
		// and any controls drawn later in the frame.
		GUI.backgroundColor = backgroundColor;
		// Draw background width given width and height
		GUI.Box(new Rect(x, y, width, height), string.Empty, GUIStyles.backgroundBoxStyle);
		
		
		// Draw labels for various text-info
		GUI.Label(new Rect(x, y + height / 3 + 10 , width, height), GUITextLabels.TiredMessageText1 + "\n" + GUITextLabels.TiredMessageText2, GUIStyles.upperTextStyle);
		
		
		
		
		// Draw buttons
		
		
		if (GUI.Button(new Rect(x + (width - buttonWidth) / 2, y + height * 3 / 4 + buttonHeight / 2, buttonWidth, buttonHeight), GUITextLabels.TiredMessageText3))
		{
			// The button is centered horizontally inside the box. Its top edge sits at three
			// quarters of the box height plus half a button height, which is 225 + 15 = 240 pixels
			// below y.
			OkClicked.Invoke();
		}

	}

}
