/*
 * Drives one shared voting window. A load method sets the voting reason, title, body, instruction
 * line and option list, and Draw then renders them every frame. The cast button sends the selected
 * option text to OkClicked. The blank button clears the selection and sends the literal "Blank"
 * instead. Neither button checks OkClicked for null, and choice is not reset by any loader, so a
 * selection can carry over into the next vote until a blank vote clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUIVoteToDecide : IGUI
{

    /// <summary>
    /// The scroll offset has to be kept between frames, or the scroll view would jump back to the
    /// start every time it is redrawn.
    /// </summary>
    private Vector2 scrollpos;
    public List<string> options = new List<string>();
    /// <summary>
    /// -1 means no selection. SelectionGrid highlights no cell for it, and the cast button ignores
    /// it.
    /// </summary>
    public int choice = -1;
    public INVITE.Voter.VotingReason votingfor;
    /// <summary>
    /// This is the number shown in the body: the bonus amount, or the count of players to abandon
    /// converted from uint. The leave vote sets it to 0.
    /// </summary>
    public float feedbackValue;
    private string title;
    private string body;
    private string bottom;


    private Rect mainMenuWindow;

    private int GUIWidth;
    private int GUIHeight;

    private int GUIPosX;
    private int GUIPosY;

    public event Action<string> OkClicked;

    // private constructor
    private GUIVoteToDecide() 
    { 
        
    
    }
        
    private static GUIVoteToDecide instance = new GUIVoteToDecide();
    public static GUIVoteToDecide Instance 
    {
        get {
            return instance;
        }
    }


    public void loadBonusMethodVoting(float bonus, List<string> newchoices)
    {
        votingfor = INVITE.Voter.VotingReason.BonusDistributionMethod;
        feedbackValue = bonus;
        // The caller's list is stored by reference, so any later change the caller makes to
        // newchoices shows up in the grid.
        options = newchoices;

        title = GUITextLabels.VotingText1 + "Raft Bonus Distribution";
        body = GUITextLabels.VotingText3 + feedbackValue;
        bottom = GUITextLabels.VotingText5;

		
    }

    public void loadBonusPlayerVoting(float bonus, List<string> newchoices)
    {
        votingfor = INVITE.Voter.VotingReason.BonusDistributionLeader;
        feedbackValue = bonus;
        options = newchoices;

		title = GUITextLabels.VotingText1 + "Raft Bonus Distribution";
		body = GUITextLabels.VotingText3 + feedbackValue;
		bottom = GUITextLabels.VotingText4;

	
    }

	public void loadBonusPlayerHiarch(Dictionary<string, float> distribution, string automaticchoice, INVITE.Voter.VotingReason votemotive, List<string> choices)
	{
		votingfor = votemotive;
		title = GUITextLabels.VotingText1 + "Accepting the Decision";
        options = choices;
		// automaticchoice must not be null, because Equals is called on it. An empty
		// automaticchoice produces the itemized body; any other value is shown as a single method
		// name.
		if (automaticchoice.Equals(string.Empty))
        {
            body = GUITextLabels.VotingText13;
            foreach (KeyValuePair<string, float> k in distribution)
            {
                // Each share goes on its own line in the dictionary's enumeration order, for
                // example "\nPlayer1: 30".
                body += "\n" + k.Key + ": " + k.Value;
            }
        }
        else
        {
            body = GUITextLabels.VotingText14 + "\n" + automaticchoice;
        }
		bottom = GUITextLabels.VotingText15;

	}

    public void loadKickPlayerAuthVoting(uint playersToKick, List<string> newchoices)
    {
        votingfor = INVITE.Voter.VotingReason.AbandonPlayerAuth;
        feedbackValue = playersToKick;
        options = newchoices;

        title = GUITextLabels.VotingText1 + "Abandon a Player";
        body = GUITextLabels.VotingText2 + feedbackValue;
        bottom = GUITextLabels.VotingText6;
    }

    public void loadKickPlayerDemocVoting(uint playersToKick, List<string> newchoices)
    {
        votingfor = INVITE.Voter.VotingReason.AbandonPlayerDemoc;
        options = newchoices;
        feedbackValue = playersToKick;

        title = GUITextLabels.VotingText1 + "Abandon a Player";
        body = GUITextLabels.VotingText2 + feedbackValue ;
        bottom = GUITextLabels.VotingText7;
    }

	public void loadKickPlayerHiarchVoting(List<string> kickedplayers, string automaticchoice, INVITE.Voter.VotingReason votemotive, List<string> choices)
	{
		votingfor = votemotive;
		title = GUITextLabels.VotingText1 + "Accepting the Decision";
        options = choices;
        if(automaticchoice.Equals(string.Empty))
        {
            body = GUITextLabels.VotingText11;
            foreach (string k in kickedplayers)
            {
                body += "\n" + k;
            }
        }
        else
        {
            body = GUITextLabels.VotingText12 + "\n" + automaticchoice;
        }
		bottom = GUITextLabels.VotingText15;

	}

    public void loadLeaveIslandVoting()
    {
        // Clear empties whatever list options currently points to, which can be a list a caller
        // handed to an earlier load method.
        this.options.Clear();
        options.Add("Leave");
        options.Add("Stay");

        votingfor = INVITE.Voter.VotingReason.LeaveIsland;
        feedbackValue = 0;
		title = GUITextLabels.VotingText1 + "Leaving Island";
		body = GUITextLabels.VotingText9;
		bottom = GUITextLabels.VotingText10;
		
	}

    public void Draw() 
    {
        // temporary - restore skin back to normal
        GUI.skin = GUIStyles.customSkin;

        // The fixed 600 by 400 window is anchored to the bottom-right corner. On a screen smaller
        // than that, the position goes negative and part of the window falls off-screen.
        GUIWidth = 600;
        GUIHeight = 400;
        
        
        GUIPosX = Screen.width - GUIWidth;
        GUIPosY = Screen.height - GUIHeight;


        mainMenuWindow 
            = new Rect( GUIPosX, 
                        GUIPosY, 
                        GUIWidth ,
                        GUIHeight
                        );
        GUILayout.Window(0, mainMenuWindow, DoMainMenu, string.Empty);

    }

	void DoMainMenu(int windowId)
    {


		GUILayout.Space(30f);
		GUILayout.Label(title, GUIStyles.middleLabel22MenuStyle, GUILayout.ExpandWidth(true));
        GUILayout.Label(body, GUILayout.ExpandWidth(true));
       	GUILayout.Label(bottom, GUIStyles.simpleLabelStyle, GUILayout.ExpandWidth(true));

		// The second argument forces the horizontal scrollbar to show; the third leaves the
		// vertical one off.
		scrollpos = GUILayout.BeginScrollView(scrollpos, true, false);
		//list of options for voting/bonus/banning
        choice = GUILayout.SelectionGrid(choice, options.ToArray(), 4, GUILayout.ExpandWidth(true));
        GUILayout.EndScrollView();
        
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();


        //buttons for voting
        if(GUILayout.Button("CAST YOUR VOTE", GUILayout.ExpandWidth(false))) 
		{
            // The range check skips -1 and any index left over from a longer option list that was
            // loaded earlier.
            if (choice >= 0 && choice < options.Count)
            {
        	    OkClicked(options[choice]);
            }
        }

        
        if(GUILayout.Button("Vote Blank.", GUILayout.ExpandWidth(false))) 
		{
            // Clearing choice here means the next vote starts with no cell selected.
            choice = -1;
            OkClicked("Blank");
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

	}



}
