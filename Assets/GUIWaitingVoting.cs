/*
 * Singleton modal window for the voting phase, with two views. While waiting it shows a loading
 * image and the wait message; once Done or CallOkClicked clears the flag, it shows a vote tally
 * with an OK button. Wait with an option list starts a fresh tally that VoteIn increments, while
 * Wait with a game stage records a missed stage that CallOkClicked hands to OkClicked subscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GUIWaitingVoting {
	private static GUIWaitingVoting instance;
	/// <summary>
	/// True while results are awaited; Done and CallOkClicked set it false, which switches
	/// DoMainMenu to the tally view.
	/// </summary>
	private bool waiting = true;
	/// <summary>
	/// Maps each option name to its vote count; only Wait with an option list creates or resets it.
	/// </summary>
	private Dictionary<string, int> votes;
	private Vector2 scrollPos = new Vector2();
	private string message = string.Empty;
	private int widthMenuWindow;
	private int heightMenuWindow;
	private Rect mainMenuWindow = new Rect(0, 0, 0, 0);
	/// <summary>
	/// Set by the stage overload of Wait and cleared by CallOkClicked.
	/// </summary>
	public string missedGameStage = string.Empty;

	public event Action<string> OkClicked;
		
	private GUIWaitingVoting() {
	}
	
	static GUIWaitingVoting() {
        
		instance = new GUIWaitingVoting();
	}
	
	public static GUIWaitingVoting Instance {
		get { return instance; }
	}

	public bool IsWaiting() {
		return waiting;
	}

	public void Draw() {
		GUI.skin = GUIStyles.customSkin;

			// At 1920 by 1080 the width is 1920-480=1440, cut by a quarter to 1080, and the height
			// is 1080-270=810, giving a window centred at (420, 135).
			widthMenuWindow = Screen.width - (Screen.width/8)*2;
			heightMenuWindow = Screen.height - (Screen.height/8)*2;
			widthMenuWindow = widthMenuWindow - (int)(0.25*widthMenuWindow);
			mainMenuWindow = new Rect((Screen.width/2) - widthMenuWindow/2, (Screen.height/2) - heightMenuWindow/2, widthMenuWindow, heightMenuWindow);
			GUILayout.Window(0, mainMenuWindow, DoMainMenu, string.Empty);
	}
	
	void DoMainMenu(int windowId) {
		if(!waiting) {
            GUILayout.Label("Processing...", GUIStyles.label2MenuStyle);
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.Space(50f);
            GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();
            GUILayout.Label(GUIStyles.loadingImage, GUIStyles.image2Style);

            
            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();
            GUILayout.Space(20f);
            GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();
            GUILayout.Label(message + "\n" + GUITextLabels.WaitingText2, GUIStyles.labelMenuStyle);
            GUILayout.FlexibleSpace();
            scrollPos = GUILayout.BeginScrollView(scrollPos, GUIStyles.boxStyle);
            GUILayout.BeginHorizontal();

            int incentivesCount = 0;
            foreach (KeyValuePair<string, int> player in votes) {
                // Starts a new row once five boxes are in the current one, so ten options fill two
                // rows of five.
                if (incentivesCount > 4) {
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    incentivesCount = 0;
                }
               GUILayout.Box(player.Key + ": " + player.Value);
               incentivesCount++;

            }
            GUILayout.EndHorizontal();
            GUILayout.EndScrollView();
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();

            if (GUILayout.Button(GUITextLabels.WaitingText3, GUIStyles.middleButtonMenuStyle)) {
                CallOkClicked();
            }

        }
		else {
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Label(GUIStyles.loadingImage, GUIStyles.imageStyle);
			GUILayout.Label(GUITextLabels.VotingWaitingText1 + "\n" + message + "\n" + GUITextLabels.VotingWaitingText2, GUIStyles.labelMenuStyle);
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();

		}
	}

	public void Wait(string waitingmessage, List<string> options) {
		message = waitingmessage;
		waiting = true;
		// Every option starts at zero; a repeated option makes Dictionary.Add throw.
		votes = new Dictionary<string, int>();
		foreach(string s in options) {
			votes.Add(s, 0);
		}
	}

	/// <summary>
	/// Keeps the current tally, so a later tally view shows the counts from the last list-based
	/// Wait.
	/// </summary>
	public void Wait(string waitingmessage, string currentgamestage){
		message = waitingmessage;
		missedGameStage = currentgamestage;
		waiting = true;
	}

	public void VoteIn(string option) {
		// The option must have been passed to the list overload of Wait, or the indexer throws
		// KeyNotFoundException.
		votes[option] += 1;
	}

	public void Done() {
		waiting = false;
		message = string.Empty;
	}

	/// <summary>
	/// The new message replaces the wait text shown above the tally.
	/// </summary>
	public void Done(string newmessage){
		waiting = false;
		message = newmessage;
	}

    public void CallOkClicked()
    {
        waiting = false;
        // OkClicked must have a subscriber, or this throws; the missed stage is cleared before
        // handlers run, so a stage they set is kept.
        string stage = missedGameStage;
        missedGameStage = string.Empty;
        OkClicked(stage);
    }
}
