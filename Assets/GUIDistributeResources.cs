using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///   This class provides static methods and properties to manage the dialog for distributing a resource among players
/// </summary>
public class GUIDistributeResources : IGUI
{
    private static GUIDistributeResources instance = new GUIDistributeResources();
    private Vector2 scrollPosition;
    private Vector2 automaticScrollPosition;

    // Inputs to this dialog
    public float total = 0;
    public ResourceToDistribute resource = ResourceToDistribute.RaftBonus;
    public event Action<GUIDistributeResources.ResourceToDistribute> OkClicked;
    public event Action<GUIDistributeResources.ResourceToDistribute, String> AutomaticClicked;

    // Outputs of this dialog
    public Dictionary<string, float> distributedResources = new Dictionary<string, float>();
    public List<string> automaticChoices = new List<string>();
    
    public enum ResourceToDistribute
    {
        RaftBonus,
        TeamGold
    }

    private int GUIWidth = 500;
    private int GUIHeight = 600;
    private int GUIPosX;
    private int GUIPosY;
    private int buttonWidth = 100;
    private int buttonHeight = 30;
    private Rect mainMenuWindow;

    private GUIDistributeResources()
    {
    }

    public static GUIDistributeResources Instance { get { return instance; } }

    /// <summary>
    /// Call before showing the dialog. Every name starts at 0; a duplicate name makes Add throw.
    /// The position is computed only here, so a later screen resize does not re-center the window.
    /// </summary>
    public void SetUp(ResourceToDistribute resource, List<string> names, List<string> autochoices, float total)
    {
        this.total = total;
        this.resource = resource;
        distributedResources.Clear();
        // Keeps the caller's list itself rather than a copy, so later changes to that list show up
        // in the buttons.
        automaticChoices = autochoices;

        foreach (string s in names)
        {
            distributedResources.Add(s, 0);
        }

        // set dialog position relative to screen
        GUIPosX = (Screen.width - GUIWidth) / 2;
        GUIPosY = (Screen.height - GUIHeight) / 2;
    }
    
    //---
    //--- Main method for drawing the distribution dialog
    //---
    public void Draw()
    {
        GUI.skin = GUIStyles.customSkin;

        // start defining main menu window
        mainMenuWindow = new Rect(GUIPosX, GUIPosY, GUIWidth, GUIHeight);
        GUILayout.Window(0, mainMenuWindow, DoMainMenu, string.Empty);
    }

    void DoMainMenu(int windowId)
    {
        GUILayout.Label(GUITextLabels.DistributeBonusText1 + this.resource, GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUILayout.Label(GUITextLabels.DistributeBonusText2 + this.total, GUILayout.ExpandWidth(true));

        // scrollbar implementation
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, true, false);

        // Iterate over a copy, because writing distributedResources[key] during this loop would
        // invalidate the enumerator and throw.
        Dictionary<string, float> localDistribution = new Dictionary<string, float>(distributedResources);
        foreach (KeyValuePair<string, float> keyVal in localDistribution)
        {
            GUILayout.Label(keyVal.Key + ":", GUIStyles.leftTextStyle);
            string strval = string.Empty;
            // A zero share shows as an empty field, so the player can type a number without first
            // deleting a 0.
            if (localDistribution[keyVal.Key] != 0)
                strval += localDistribution[keyVal.Key].ToString();

            string s = GUILayout.TextField(strval, GUIStyles.TextFieldStyle);
            float newval = 0.0f;
            float last = distributedResources[keyVal.Key];
            float totalbonus = total;

            // Clearing the field counts as 0 and returns the whole previous share to the pool.
            if (s.Equals(string.Empty))
                s = "0";
            double parsed;
            // Text that does not parse keeps the previous value, so the field snaps back on the
            // next frame.
            if (!double.TryParse(s, out parsed))
                parsed = last;
            newval = (float)parsed;

            // total is the amount still unassigned. A change is accepted only if the share and that
            // amount stay non-negative. Example: total 10, last 3, typed 8 gives 10 + (3 - 8) = 5,
            // which is accepted. Typed 20 gives -7, and typed -1 a negative share: both rejected.
            if (newval >= 0 && totalbonus + (last - newval) >= 0)
            {
                total = total + (last - newval);
                distributedResources[keyVal.Key] = newval;
            }
        }

        GUILayout.EndScrollView();

        GUILayout.Label(GUITextLabels.DistributeBonusText6, GUIStyles.leftBoldItalicSmallTextStyle);
        automaticScrollPosition = GUILayout.BeginScrollView(automaticScrollPosition, true, false);
        foreach (String s in automaticChoices)
        {
            // AutomaticClicked and OkClicked must have subscribers before Draw runs, since they
            // are invoked with no null check.
            if (GUILayout.Button(s, GUILayout.ExpandWidth(false)))
                AutomaticClicked(resource, s);
        }

        GUILayout.EndScrollView();
        if (GUILayout.Button("READY.", GUILayout.ExpandWidth(false)))
            OkClicked(resource);
        
    }
}
