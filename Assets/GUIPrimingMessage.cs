/*
 * Shows the briefing window before play, with a fixed text, an optional list of bonus gold per
 * finishing place, and how the raft bonus will be shared and how players can be left behind.
 * LoadFeedbackInfo turns the game configuration into these strings and values, and setPrimingTime
 * sets the text and the delay. update adds frame time to a running timer, and DoMainMenu keeps the
 * button disabled, showing a countdown, until the timer reaches the delay. After that, pressing
 * the button or calling CallOkClicked raises OkClicked.
 */
using System;
using UnityEngine;
public class GUIPrimingMessage : IGUI
{
	public static GUIPrimingMessage Instance { get { return instance; } }
	private static GUIPrimingMessage instance = new GUIPrimingMessage ();

	// menu topbar data
	public string TopLabel;

	// menu window data
	public RectOffset WindowOffset = new RectOffset();

	// variables to control normal show
	private float messageSeconds = 5.0f;
	/// <summary>
	/// Counts up through update and is never reset here, so a second setPrimingTime call compares
	/// against time already spent.
	/// </summary>
	private float currentTime;
	private string innerText;
	private Rect mainMenuWindow;
	private Vector2 primingScroll = new Vector2 ();

	// Ok button
	public event Action OkClicked;

	// logo texture
	private Texture2D logoTexture;

	// feedback data
	private bool winningBonusFeedback, distributionMethodFeedback, kickingMethodFeedback;
	/// <summary>
	/// One entry per team, in finishing order: index 0 holds first place.
	/// </summary>
	private float[] m_goldBonus;
	private bool m_isRelative;
	private string m_distributionMethod, m_abandonRule;

	//**********
	// Constructor
	private GUIPrimingMessage ()
	{
	}

	/// <summary>
	/// Sets the GUI priming time.
	/// </summary>
	/// <param name="primingtime">The time at which the message will show before an Ok button appears.</param>
	public void setPrimingTime (int primingtime)
	{
		// Sets the text shown in the scroll area as well as the delay.
		this.messageSeconds = primingtime;
		this.innerText = GUITextLabels.PrimingMessageText1;
	}

	///<summary>
	///Updates time in the normal menu
	///</summary>
	public void update ()
	{
		// Must be called once per frame for the countdown to advance.
		this.currentTime += Time.deltaTime;
	}

	public void LoadFeedbackInfo (INVITE.Configuration.GameConfiguration conf)
	{
		winningBonusFeedback = conf.WinningBonusFeedback;
		m_isRelative = conf.TypeOfPrize == INVITE.Configuration.TypeOfPrice.Relative;
		// Rebuilt on each call, so its length always matches the current team count.
		m_goldBonus = new float[conf.NrTeams];
		for (int l = 0; l < m_goldBonus.Length; l++) {
			m_goldBonus [l] = conf.GetGoldPerWoodRatioForFinishingPlace (l);
		}
		distributionMethodFeedback = conf.DistributionMethodFeedback;
		// Rule or function values without a case here leave the previous text in place.
		switch (conf.DistributionRule) {
		case INVITE.Configuration.RaftRewardDistributionRule.Automatic:
			switch (conf.DistributionFunction) {
			case INVITE.Configuration.RaftRewardDistributionFunction.AccordingToEffort:
				m_distributionMethod = "According to Effort";
				break;
			case INVITE.Configuration.RaftRewardDistributionFunction.Egalitarian:
				m_distributionMethod = "Equally";
				break;
			}
			break;
		case INVITE.Configuration.RaftRewardDistributionRule.VoteForBonusLeader:
			m_distributionMethod = "By whoever is elected to do it.";
			break;
		case INVITE.Configuration.RaftRewardDistributionRule.VoteForBonusMethod:
			m_distributionMethod = "By voting.";
			break;
		case INVITE.Configuration.RaftRewardDistributionRule.VoteForBonusHierarchyByGold:
			m_distributionMethod = "By whoever is elected to do it, chosen by a hiarchy based on possessed gold.";
			break;

		case INVITE.Configuration.RaftRewardDistributionRule.VoteForBonusHierarchyByWood:
			m_distributionMethod = "By whoever is elected to do it, chosen by a hiarchy based on possessed wood.";
			break;

		case INVITE.Configuration.RaftRewardDistributionRule.VoteForBonusHierarchyByPopularity:
			m_distributionMethod = "By whoever is elected to do it, chosen by a hiarchy based on popularity.";
			break;
		}
		kickingMethodFeedback = conf.AbandomnentPlayerRuleFeedback;
		switch (conf.AbandonmentRule) {
		case INVITE.Configuration.PlayerAbandonRule.VoteToAbandonDemoc:
			m_abandonRule = "There will be one or more democratic votes to decide.";
			break;
		case INVITE.Configuration.PlayerAbandonRule.VoteToAbandonHiarchyByGold:
			m_abandonRule = "Someone will be elected to make that choice, according to a hiarchy based on possessed gold.";
			break;
		case INVITE.Configuration.PlayerAbandonRule.VoteToAbandonHiarchyByWood:
			m_abandonRule = "Someone will be elected to make that choice, according to a hiarchy based on possessed wood.";
			break;
		case INVITE.Configuration.PlayerAbandonRule.VoteToAbandonHiarchyByPopularity:
			m_abandonRule = "Someone will be elected to make that choice, according to a hiarchy based on popularity.";
			break;
		case INVITE.Configuration.PlayerAbandonRule.VoteToAbandonAuth:
			m_abandonRule = "Someone will be elected to make that choice.";
			break;
		}
	}

	public void Draw ()
	{
		// set up the correct skin
		GUI.skin = GUIStyles.customSkin;

		// WindowOffset values are percents of the screen; with left and right 10 and top and
		// bottom 5 on 1000x800, the window is 800x720 at (100, 40).
		float left_x = Screen.width * WindowOffset.left / 100.0f;
		float left_y = Screen.height * WindowOffset.top / 100.0f;
		float width = Screen.width * (1.0f - WindowOffset.horizontal / 100.0f);
		float height = Screen.height * (1.0f - WindowOffset.vertical / 100.0f);

		mainMenuWindow = new Rect (left_x, left_y, width, height);
		GUILayout.Window (0, mainMenuWindow, DoMainMenu, string.Empty);
	}

	private static string AddOrdinal (int i)
	{
		return i + MenuAuxiliaryFunctions.getNumberThString (i);
	}

	private void DoMainMenu (int windowId)
	{
		// Main menu starts here.
		GUILayout.Label (TopLabel, GUIStyles.label2MenuStyle);

		primingScroll = GUILayout.BeginScrollView (primingScroll);

		GUILayout.Label (innerText, GUIStyles.label33MenuStyle);

		if (winningBonusFeedback) {
			GUILayout.Space (5 * GUIStyles.getTitleScale());
			GUILayout.BeginVertical ("box");
			GUILayout.Label ("Bonus gold to be received upon completion of raft:", GUIStyles.label3MenuStyle);
			// Places are shown from 1, so entry i is labelled with the ordinal of i + 1.
			for (int i = 0; i < m_goldBonus.Length; ++i) {
				string line = "\t" + AddOrdinal(i + 1) + " place: " + m_goldBonus[i];
				// With relative prizes the value is a ratio per unit of wood rather than a fixed
				// amount.
				if (m_isRelative) line += " x units of wood";
				GUILayout.Label (line, GUIStyles.label3MenuStyle);
			}
			GUILayout.EndVertical ();
		}
		if (distributionMethodFeedback) {
			GUILayout.Space (5 * GUIStyles.getTitleScale());
			GUILayout.BeginVertical ("box");
			GUILayout.Label ("Method through which team will distribute the bonus gold: " + m_distributionMethod, GUIStyles.label3MenuStyle);
			GUILayout.EndVertical ();
		}
		if (kickingMethodFeedback) {
			GUILayout.Space (5 * GUIStyles.getTitleScale());
			GUILayout.BeginVertical ("box");
			GUILayout.Label ("If one or more players need to be left behind: " + m_abandonRule, GUIStyles.label3MenuStyle);
			GUILayout.EndVertical ();
		}

		GUILayout.EndScrollView ();

		GUILayout.FlexibleSpace ();
	
		// let the button appear after X seconds, so as users read the text
		float timeleft = messageSeconds - currentTime;
		// For example, with a 5 second delay and 2.3 seconds spent, timeleft is 2.7, the button is
		// disabled and reads "Wait (2)", since the cast truncates.
		GUI.enabled = timeleft <= 0.0f;

		string text = GUI.enabled ? "Ok" : "Wait (" + ((int)timeleft).ToString () + ")";

		if (GUILayout.Button (text)) {
			OkClicked ();
		}
		// Turned back on so later GUI code is not left disabled.
		GUI.enabled = true;
	}

	/// <summary>
	/// Raises OkClicked from code, the same way pressing the button does.
	/// </summary>
	public void CallOkClicked ()
	{
		OkClicked();
	}
}
