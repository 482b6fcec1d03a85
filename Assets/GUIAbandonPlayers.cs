/*
 * Shows a window where the player ticks teammates to abandon from a scrolling list, or picks one
 * of the automatic options. SetUp must run before Draw: it supplies the names, the options and the
 * count shown in the prompt, and it centers the window. Draw is called from a GUI callback on each
 * pass, and DoMainMenu rebuilds the toggles from chosenPlayersToAbandon. The caller gets the
 * result through OkClicked with the ticked names, or through AutomaticClicked with the text of the
 * chosen option.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIAbandonPlayers : IGUI
{
    private static GUIAbandonPlayers instance;

    private Vector2 scrollPosition;
    private Vector2 automaticScrollPosition;

    public List<string> chosenPlayersToAbandon = new List<string>();

    public List<string> teammates = new List<string>();
    public List<string> automaticChoices = new List<string>();
    public int playersToAbandon;

    private Rect mainMenuWindow;

    private int GUIWidth = 500;
    private int GUIHeight = 600;
    private int GUIPosX;
    private int GUIPosY;

    private int buttonWidth = 100;
    private int buttonHeight = 30;

    private GUIAbandonPlayers()
    {
    }

    static GUIAbandonPlayers()
    {
        instance = new GUIAbandonPlayers();
    }



    public event Action<List<string>> OkClicked;
    public event Action<string> AutomaticClicked;

    public static GUIAbandonPlayers Instance
    {
        get
        {
            return instance;
        }
    }



    public void SetUp(List<string> names, List<string> autochoices, int playerstoabandon)
    {
        playersToAbandon = playerstoabandon;
        // This clears earlier picks. The teammate and option lists are kept by reference, so
        // changes the caller makes to them show up on the next draw.
        chosenPlayersToAbandon.Clear();
        teammates = names;
        automaticChoices = autochoices;
        // The window is centered on the screen size at SetUp time, so a later resize moves it only
        // after SetUp runs again.
        GUIPosX = (Screen.width - GUIWidth) / 2;
        GUIPosY = (Screen.height - GUIHeight) / 2;

    }
    public void Draw()
    {
        GUI.skin = GUIStyles.customSkin;
        mainMenuWindow = new Rect(GUIPosX, GUIPosY, GUIWidth, GUIHeight);
        GUILayout.Window(0, mainMenuWindow, DoMainMenu, string.Empty);
    }

    private void DoMainMenu(int windowId)
    {
        GUILayout.Label(GUITextLabels.AbandonPlayerText1, GUILayout.ExpandWidth(true));
        GUILayout.Label(GUITextLabels.AbandonPlayerText2 + playersToAbandon + GUITextLabels.AbandonPlayerText2b, GUIStyles.leftBoldItalicSmallTextStyle, GUILayout.ExpandWidth(true));

        #region Scroll View Volunteers to be troops
        //SCROLL VIEW

        scrollPosition = GUILayout.BeginScrollView(scrollPosition, true, false);

        foreach (var item in teammates)
        {
            // The toggle starts from list membership, and its result is compared with that state.
            // A name is added only on a change to checked and removed only on a change to
            // unchecked, which keeps the list free of duplicates.
            bool checckedornot = chosenPlayersToAbandon.Contains(item);
            if (GUILayout.Toggle(checckedornot, item, GUIStyles.ToggleStyle))
            {
                if (!checckedornot)
                {
                    chosenPlayersToAbandon.Add(item);
                }
            }
            else
            {
                if (checckedornot)
                {
                    chosenPlayersToAbandon.Remove(item);
                }
            }
        }

        GUILayout.EndScrollView();
        #endregion

        
        GUILayout.Label(GUITextLabels.AbandonPlayerText6, GUIStyles.leftBoldItalicSmallTextStyle, GUILayout.ExpandWidth(true));
        automaticScrollPosition = GUILayout.BeginScrollView(automaticScrollPosition, true, false);

        foreach (var item in automaticChoices)
        {
            if (GUILayout.Button(item, GUILayout.ExpandWidth(false)))
            {
                AutomaticClicked(item);
            }
        }
        
        GUILayout.EndScrollView();
        //END SCROLL VIEW


        if (GUILayout.Button("READY.", GUILayout.ExpandWidth(false)))
        {
            // The handler receives the live list, so a later SetUp clears the same list object it
            // was given.
            OkClicked(chosenPlayersToAbandon);
        }
    }

    
}
