/*
 * Draws the between-days window as one of three screens: waiting for others to end the day, the
 * end-of-day report, and waiting for others to start the next day. Callers pick the screen with
 * ShowMyDayEnd, ShowDayEnd or ShowWaitForDayBegin, which store the counts and totals in fields.
 * Draw then runs every GUI frame, and DoMainMenu sends the window to the drawing method for the
 * current state. The remaining-player count changes only when UpdateWaitingPlayers is called.
 * Pressing OK on the report moves the state to WaitForDayBegin and then raises OkClicked.
 */
using System;
using UnityEngine;
using System.Linq;

public class GUINewDayMessage
{
	public enum GUIState : byte { MyDayEnd, DayEnd, WaitForDayBegin }

	// create singleton from class
	public static GUINewDayMessage Instance { get { return instance; } }
	/// <summary>
	/// Built when the class is first used, so GUIStyles.customSkin must already hold the progress
	/// bar styles by then.
	/// </summary>
	private static GUINewDayMessage instance = new GUINewDayMessage();

	// GUIState
	public GUIState State { get { return m_state; } }
	private GUIState m_state;

	// Menu window
	private Rect m_windowRect;

	// Ok button
	public event Action OkClicked;

	// Labels/Buttons data
	private int m_numOfPlayers, m_numOfPlayersRemaining;
	/// <summary>
	/// These report values are copied in ShowDayEnd, so the report keeps showing them until the
	/// next ShowDayEnd call.
	/// </summary>
	private uint dayNumber, raftGathered, raftTotal;
	private float raftPercent;
	private uint myGold, myWood;
	/// <summary>
	/// The group totals are refreshed only while their flag is on, so a value can be left over from
	/// an earlier day while its flag is off.
	/// </summary>
	private bool m_showGroupWood;
	private uint groupWood;
	private bool m_showGroupGold;
	private uint groupGold;
	private GUIStyle m_barStyle, m_barCleanStyle;

	// **********
	// Constructor
	GUINewDayMessage ()
	{
		m_barStyle = GUIStyles.customSkin.GetStyle("progress_bar");
		m_barCleanStyle = GUIStyles.customSkin.GetStyle("progress_bar_clear");
	}

	public void ShowMyDayEnd ()
	{
		m_state = GUIState.MyDayEnd;

		// Only the total is set here; the remaining count shown next to it comes from
		// UpdateWaitingPlayers.
		m_numOfPlayers = INVITE.Game.Instance.Players.Count();
	}

	/// <summary>
	/// Notifies GUI to show the EndDayDraw() GUI, with aggregated info about day
	/// </summary>
	public void ShowDayEnd(uint dayNumber, INVITE.IPlayer player)
	{
		m_state = GUIState.DayEnd;

		INVITE.ITeam team = player.Team;

		this.dayNumber = dayNumber;

		raftTotal = team.BuildRaftTask.WoodForCompletion;
		raftGathered = team.BuildRaftTask.WoodGathered;
		// Gives the fill fraction for the bar and the percent label; for example, 30 of 120 wood
		// gives 0.25, and Clamp01 caps anything over the target at 1.
		raftPercent = Mathf.Clamp01((float) raftGathered / (float) raftTotal);
		myGold = DayReportHolder.Instance.GetPlayerTodaysCollectedGold(player);
		myWood = DayReportHolder.Instance.GetPlayerTodaysCollectedWood(player);

		m_showGroupGold = INVITE.Game.Instance.GameConfiguration.TeamGoldFeedback;
		if (m_showGroupGold){
			groupGold = DayReportHolder.Instance.GetTeamTodaysCollectedGold(team);
		}

		m_showGroupWood = INVITE.Game.Instance.GameConfiguration.TeamWoodFeedback;
		if (m_showGroupWood){
			groupWood = DayReportHolder.Instance.GetTeamTodaysCollectedWood(team);
		}
	}

	public void ShowWaitForDayBegin ()
	{
		m_state = GUIState.WaitForDayBegin;

		m_numOfPlayers = INVITE.Game.Instance.Players.Count();
	}

	public void UpdateWaitingPlayers ()
	{
		// In the DayEnd state neither count applies, so m_numOfPlayersRemaining keeps its last
		// value.
		switch (m_state) {
		case GUIState.MyDayEnd:
			m_numOfPlayersRemaining = INVITE.Game.Instance.Players.Count (p => p.IsDayDone.Value == false);
			break;
		case GUIState.WaitForDayBegin:
			m_numOfPlayersRemaining = INVITE.Game.Instance.Players.Count (p => p.IsReadyToStartDay.Value == false);
			break;
		}
	}

	public void Draw ()
	{
		// Correct skin
		var bkSkin = GUI.skin;
		// The caller's skin is saved first and put back at the end, so other GUI code keeps its
		// own skin.
		GUI.skin = GUIStyles.customSkin;

		float GUIWindow2Top = Screen.height * .15f;
		float GUIWindow2Height = Screen.height - GUIWindow2Top;
		int GUIWindow2Width = (int)(Screen.width * 0.5f);
		// The window is half the screen wide and three quarters of the space below the top 15%
		// tall, centred in that space; on 1920x1080 that gives top 162, space 918, width 960 and
		// height 688, at (480, 277).
		float GUIWindow2Pad = (int)(GUIWindow2Height * .75f);

		m_windowRect = new Rect ((Screen.width - GUIWindow2Width) * 0.5f, GUIWindow2Top + (GUIWindow2Height - GUIWindow2Pad) * 0.5f, GUIWindow2Width, GUIWindow2Pad);
		GUILayout.Window (0, m_windowRect, DoMainMenu, string.Empty);

		GUI.skin = bkSkin;
	}

	private void DoMainMenu (int windowId)
	{
		// Main menu starts here.
		switch (m_state) {
		case GUIState.MyDayEnd:
			MyEndDayDraw ();
			break;
		case GUIState.DayEnd:
			EndDayDraw ();			
			break;
		case GUIState.WaitForDayBegin:
			WaitForDayBeginDraw ();
			break;
		}
	}

	private void DrawImageLayout (Texture tex)
	{
		float scale = GUIStyles.getBigIconScale () * 6;
		// Limits the square image to the window's shorter side, less six big-icon scale units, so
		// it fits beside the labels.
		float size = Mathf.Min (m_windowRect.width, m_windowRect.height) - scale;
		Rect pos = GUILayoutUtility.GetAspectRect (1, GUIStyles.imageStyle, GUILayout.MinWidth (16), GUILayout.MinHeight (16), GUILayout.MaxWidth (size), GUILayout.MaxHeight (size));
		// In the Layout pass the aspect rect only reserves space, so the image is drawn only in
		// later events, once the rect holds its final position.
		if (Event.current.rawType != EventType.Layout) {
			GUI.Box (pos, GUIContent.none, GUIStyles.imageStyle);
			// The texture is drawn inside the style's margins, so the boxed frame stays visible
			// around it.
			pos.x += GUIStyles.imageStyle.margin.left;
			pos.y += GUIStyles.imageStyle.margin.top;
			pos.width -= GUIStyles.imageStyle.margin.horizontal;
			pos.height -= GUIStyles.imageStyle.margin.vertical;
			GUI.DrawTexture (pos, tex, ScaleMode.ScaleToFit, true, 1);
		}
	}

	private void MyEndDayDraw ()
	{
		GUILayout.Label("Waiting for other players to end their day.", GUIStyles.label2MenuStyle);

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		DrawImageLayout(GUIStyles.fireImage);

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		GUILayout.Label("Waiting for " + m_numOfPlayersRemaining + " players, out of " + m_numOfPlayers, GUIStyles.labelMenuStyle4);

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
	}

	private void EndDayDraw ()
	{
		string teamResName = INVITE.Game.Instance.GameConfiguration.TeamResourceName;
		string privateResName = INVITE.Game.Instance.GameConfiguration.PrivateResourceName;

		GUILayout.Label("End of day " + dayNumber, GUIStyles.label2MenuStyle);

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		GUILayout.Box(GUIStyles.bigRaftImage, GUIStyles.imageStyle, GUILayout.ExpandWidth(true),GUILayout.ExpandHeight(true));

		GUILayout.Space(10);
		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (INVITE.Game.Instance.GameConfiguration.TeamRaftCompletionFeedback) {
			// exact values are shown
			if (INVITE.Game.Instance.GameConfiguration.TeamRaftVagueFeedback) {
				GUILayout.Label ((int)(raftPercent * 100) + "% of the raft completed", GUIStyles.labelMenuStyle4);
			} else {
				GUILayout.Label (raftGathered + " out of " + raftTotal + " " + teamResName + " gathered for the raft", GUIStyles.labelMenuStyle4);
			}

		} else {
			// vague message
			if (raftPercent == 1) {
				GUILayout.Label ("The raft is completed", GUIStyles.labelMenuStyle4);
			} else {
				GUILayout.Label ("Unable to determine raft completion status", GUIStyles.labelMenuStyle4);
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();

		// The bar is filled when exact completion feedback is on or when the raft is full;
		// otherwise it shows an empty bar labelled "???".
		bool isRaftCompleted = INVITE.Game.Instance.GameConfiguration.TeamRaftCompletionFeedback || raftPercent == 1;
		string label = isRaftCompleted ? "" : "???";

		GUILayout.Box(label, m_barCleanStyle, GUILayout.ExpandWidth(true), GUILayout.Height(50));
		// Gives the rect of the box just laid out, so the fill can be drawn over the same area.
		var lastRect = GUILayoutUtility.GetLastRect();

		if (Event.current.rawType == EventType.Repaint && isRaftCompleted) {
			// The group clips the full-width fill box to the gathered fraction; with a 400 px bar
			// and raftPercent 0.25, only the left 100 px show.
			GUI.BeginGroup(new Rect(lastRect.x, lastRect.y, lastRect.width * raftPercent, lastRect.height));
			// Inside a group, coordinates start at the group's corner, so the box is moved to (0,
			// 0).
			lastRect.x = lastRect.y = 0;
			GUI.Box(lastRect, GUIContent.none, m_barStyle);
			GUI.EndGroup();
		}

		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.FlexibleSpace();
		GUIStyle sum = GUIStyles.labelMenuStyle4;
		FontStyle bkFont = sum.fontStyle;
		// labelMenuStyle4 is a shared style object, so its font style is saved and restored right
		// after the heading, keeping the following labels and other screens from turning bold.
		sum.fontStyle = FontStyle.Bold;
		GUILayout.Label("Summary of the Day:", sum);
		sum.fontStyle = bkFont;

		GUILayout.Label("I have collected " + myWood + " of " + teamResName, sum);
		GUILayout.Label("I have collected " + myGold + " of " + privateResName, sum);
		if (m_showGroupWood) {
			GUILayout.Label ("The group collected " + groupWood + " of " + teamResName, sum);
		}
		if (m_showGroupGold) {
			GUILayout.Label ("The group collected " + groupGold + " of " + privateResName, sum);
		}

		GUILayout.FlexibleSpace();

		if (GUILayout.Button(GUITextLabels.NewDayMessageText6, GUIStyles.middleButtonMenuStyle)) {
			// The state is switched before OkClicked runs, so the next frame already draws the
			// wait screen.
			ShowWaitForDayBegin ();
			OkClicked();
		}
	}

	private void WaitForDayBeginDraw ()
	{
		GUILayout.Label("Waiting for other players to advance their day.", GUIStyles.label2MenuStyle);

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		DrawImageLayout(GUIStyles.bigDayImage);

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		GUILayout.Label("Waiting for " + m_numOfPlayersRemaining + " players, out of " + m_numOfPlayers, GUIStyles.labelMenuStyle4);

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
	}
}
