using System;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Class for the primining message.
/// </summary>
public class GUIObjectives : IGUI {
	private static GUIObjectives instance = new GUIObjectives();

	public static float messageSeconds = 1.0f;

    public event Action OkClicked;

	private int widthMenuWindow;   	//an int to calculate the window width based on the screen
	private int heightMenuWindow;   //same as above, but height
	private Rect mainMenuWindow;
	private static float currentTime;

	public String bonusgold = "Unknw"; 
	public String distributionmethod = "Unknw"; 
	public String abandonRule = "Unknw"; 

	private Vector2 primingScroll = new Vector2();

	/// <summary>
	/// Singleton getter.
	/// </summary>
	public static GUIObjectives Instance 
	{
		get {
			return instance;
		}
	}
	/// <summary>
	/// Prevent instantiation
	/// </summary>
	private GUIObjectives(){}

	/// <summary>
	/// Draw the menu.
	/// </summary>
	public void Draw()
	{
		// The same static timer also advances inside DoMainMenu, so it can gain more than one
		// frame's time per frame.
		currentTime += Time.deltaTime;
		GUI.skin = GUIStyles.customSkin;
		int widthMenuWindow = Screen.width;
		// Height comes from the screen width, so at 1920 wide it is 960. On screens narrower than
		// 2:1 the window can be taller than the screen.
		int heightMenuWindow = (int)(Screen.width * 0.5);
		mainMenuWindow = new Rect (Screen.width/2 - widthMenuWindow/2, Screen.height/2 - heightMenuWindow/2, widthMenuWindow, heightMenuWindow);
		// Uses window id 0, the same id as the end-day window. The two windows clash if both are
		// drawn in one frame.
		GUILayout.Window(0, mainMenuWindow, this.DoMainMenu, string.Empty);
	}
	
	/// <summary>
	/// Draws the main menu GUI, where the player switches between sections.
	/// </summary>
	/// <param name="windowId">Window identifier.</param>
	private void DoMainMenu(int windowId)
	{		
		currentTime += Time.deltaTime;
		GUILayout.Label("Remembering how to play", GUIStyles.label2MenuStyle);
		primingScroll = GUILayout.BeginScrollView(primingScroll, false, true, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
		GUILayout.Label(GUITextLabels.ObjectivesMessageText1, GUIStyles.label33MenuStyle);
		// Either value being set shows the line with both, so the unset one still reads "Unknw".
		// Any value containing "Unknw" counts as unset.
		if(!this.bonusgold.Contains("Unknw") || !this.distributionmethod.Contains("Unknw"))
			GUILayout.Label("Bonus gold to be received upon completion of raft: " + this.bonusgold + "\nMethod through which team will distribute the bonus gold: " + this.distributionmethod, GUIStyles.label3MenuStyle);
		if(!this.abandonRule.Contains("Unknw"))
			GUILayout.Label("If one or more players need to be left behind: " + this.abandonRule, GUIStyles.label3MenuStyle);
		GUILayout.EndScrollView ();
		GUILayout.Space(5*GUIStyles.getTitleScale());
		if (GUILayout.Button("OK"))
		{
			// Raises the event with no null check, so a handler must be subscribed first.
			this.OkClicked();
		}	
	}

	public void SetBonus(string bonus) {
		this.bonusgold = bonus;
	}
	public void SetDistribMethod(string distribmethod) {
		this.distributionmethod = distribmethod;
	}

	public void SetAbandonRule(string rule) {
		this.abandonRule = rule;
	}

	/// <summary>
	/// Method for the instance to call the delegated OkClicked function.
	/// </summary>
	public void CallOkClicked()
	{
		this.OkClicked();
	}
}
