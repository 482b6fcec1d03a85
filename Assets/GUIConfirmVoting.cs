/*
 * Shows a centered yes/no window asking the player to confirm the text in choice, which callers
 * set before drawing. Yes raises OkClicked with that text and No raises CancelClicked.
 */
using System;
using UnityEngine;

public class GUIConfirmVoting : IGUI
{
    private static GUIConfirmVoting instance;

    private Rect mainMenuWindow;

    private int GUIWidth;
    private int GUIHeight;
    private int GUIPosX;
    private int GUIPosY;

    private int buttonWidth;
    private int buttonHeight;

    public string choice = string.Empty;

    private GUIConfirmVoting()
    {
    }

    static GUIConfirmVoting()
    {
        instance = new GUIConfirmVoting();
    }

    public event Action<string> OkClicked;
    public event Action CancelClicked;

    public static GUIConfirmVoting Instance
    {
        get
        {
            return instance;
        }


    }

    public void Draw()
    {
        // Size and position are recomputed on every Draw, so the window stays centered after a
        // resize. On a 1280×720 screen its corner is at (490, 255).
        GUIWidth = 300;
        GUIHeight = 210;
        GUIPosX = (Screen.width - GUIWidth) / 2;
        GUIPosY = (Screen.height - GUIHeight) / 2;

        buttonWidth = 80;
        buttonHeight = 30;

        GUI.skin = GUIStyles.customSkin;
        mainMenuWindow = new Rect(GUIPosX, GUIPosY, GUIWidth, GUIHeight);
        GUILayout.Window(0, mainMenuWindow, DoMainMenu, string.Empty);
    }

    private void DoMainMenu(int windowId)
    {
        GUILayout.Label(GUITextLabels.ConfirmationText1, GUILayout.ExpandWidth(true));
        GUILayout.Label(choice, GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));

        GUILayout.BeginHorizontal();
        // The flexible spaces on both sides center the two buttons within the row.
        GUILayout.FlexibleSpace();

        if (GUILayout.Button("Yes.", GUILayout.ExpandWidth(false)))
        {
            OkClicked(choice);
        }

        if (GUILayout.Button("No.", GUILayout.ExpandWidth(false)))
        {
            CancelClicked();
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }


}
