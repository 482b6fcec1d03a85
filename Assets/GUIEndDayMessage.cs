using System;
using UnityEngine;

public class GUIEndDayMessage
{
    //An opportunity to create singleton instance
    private static GUIEndDayMessage instance = new GUIEndDayMessage();
    private int widthMenuWindow;   	//an int to calculate the window width based on the screen
    private int heightMenuWindow;   //same as above, but height
	
    private Rect mainMenuWindow;		//The main menu window
    public event Action OkClicked;

    /// <summary>
    /// Singleton getter.
    /// </summary>
    /// <value>The instance.</value>
    public static GUIEndDayMessage Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Prevent instantiation
    /// </summary>
    private GUIEndDayMessage(){}

	/// <summary>
	/// Checks if the cursor is over the end day window
	/// </summary>
	/// <returns><c>true</c>, if the cursor is over the window, <c>false</c> otherwise.</returns>
	/// <param name="cursorx">x coordinate of cursor</param>
	/// <param name="cursory">y coordinate of cursor</param>
    public bool CursorOverWindow(float cursorx, float cursory)
    {
        // Bounds are recomputed from the sizes Draw last stored, so this only matches the window
        // after Draw has run at least once; before that both sizes are zero and every point is
        // rejected. Edges are exclusive.
        if (cursorx > Screen.width / 2 - widthMenuWindow / 2
        && cursorx < Screen.width / 2 - widthMenuWindow / 2 + widthMenuWindow
        && cursory > Screen.height / 2 - heightMenuWindow / 2
        && cursory < Screen.height / 2 - heightMenuWindow / 2 + heightMenuWindow)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Draw the menu.
    /// </summary>
    public void Draw()
    {
        GUI.skin = GUIStyles.customSkin;
        // Trims an eighth of the screen from each side, so a 1024 wide screen gives 1024 - 128*2 =
        // 768. Integer division happens before the multiply.
        this.widthMenuWindow = Screen.width - Screen.width / 8 * 2;
        this.heightMenuWindow = Screen.height - Screen.height / 8 * 2;
        // Narrows the width by a further quarter, so 768 becomes 768 - 192 = 576.
        this.widthMenuWindow = widthMenuWindow - (int)(0.25 * widthMenuWindow); //to make it look not that wide
        // Centred on the screen, matching the bounds CursorOverWindow tests.
        this.mainMenuWindow = new Rect (Screen.width / 2 - widthMenuWindow / 2, Screen.height / 2 - heightMenuWindow / 2, widthMenuWindow, heightMenuWindow);
        GUILayout.Window (0, this.mainMenuWindow, this.DoMainMenu, string.Empty);
    }

    /// <summary>
    /// Draws the main menu GUI, where the player switches between sections.
    /// </summary>
    /// <param name="windowId">Window identifier.</param>
    private void DoMainMenu(int windowId)
    {
        GUILayout.Label("Arrived at Campsite", GUIStyles.label2MenuStyle);
        GUILayout.FlexibleSpace ();
        GUILayout.BeginHorizontal();
        GUILayout.Label(GUIStyles.fireImage, GUIStyles.image2Style);
        GUILayout.Space(20);
        GUILayout.Label(GUITextLabels.EndDayMessageText1 + "\n" + GUITextLabels.EndDayMessageText2, GUIStyles.labelMenuStyle);
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(GUITextLabels.TiredMessageText3, GUIStyles.middleButtonMenuStyle))
        {
            // Raises the event with no null check, so at least one handler must be subscribed
            // before the button can be pressed.
            this.OkClicked();
        }
    }

	/// <summary>
	/// Method for the instance to call the delegated OkClicked function.
	/// </summary>
	public void CallOkClicked()
	{
		// Lets code outside the class raise the event, which C# otherwise only allows inside the
		// declaring type. It needs a subscriber just like the button does.
		this.OkClicked();
	}

	/// <summary>
    /// Draw without images on some buttons.
    /// </summary>
    public void Draw2()
    {
        // Fixed pixel sizes, so on screens smaller than 500 by 300 the menu position goes negative
        // and the box runs off screen.
        int widthMenu = 500;    //width of the backround menu
        int heightMenu = 300;   //height of the background
        int menuX = (Screen.width - widthMenu) / 2;     //left edge of the background
        int menuY = (Screen.height - heightMenu) / 2;   //top edge of the background
		int widthButton = 100;  //width of the buttons in the menu
		int heightButton = 30;  //height of the buttons in the menu
        Color backgroundColor = new Color(0.4f, 0.4f, 0.4f, 1f);
        // Sets the global GUI tint, which stays in effect for anything drawn after this in the
        // same pass.
        GUI.backgroundColor = backgroundColor;
        GUI.Box(new Rect(menuX, menuY, widthMenu, heightMenu), string.Empty, GUIStyles.backgroundBoxStyle);
        GUI.Label(new Rect(menuX, menuY + heightMenu / 3 + 10, widthMenu, heightMenu),
                 GUITextLabels.TiredMessageText1 + "\n" + GUITextLabels.TiredMessageText2, GUIStyles.upperTextStyle);
        if (GUI.Button(new Rect(menuX + (widthMenu - widthButton) / 2, menuY + heightMenu * 3 / 4 + heightButton / 2, widthButton, heightButton),
            GUITextLabels.TiredMessageText3))
        {
            this.OkClicked();
        }
    }
}
