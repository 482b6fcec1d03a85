/*
 * Shows the end-of-game scoreboard across the whole screen. LoadEndGame unpacks a flat list from
 * the server into player rows, sorts them by score from high to low, and sets the window size, so
 * it has to run before Draw. DoMainMenu picks the headline from the Abandoned and LeftIsland flags
 * and lists each row with its gold and prize parts, then raises OkClicked when the exit button is
 * pressed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;

public class GUIScore : IGUI
{
	private const int ElementsPerPlayer = 4;

	// create singleton from class
	public static GUIScore Instance { get { return instance; } }
	private static GUIScore instance = new GUIScore ();

	//Menu Window Size
	private float GUIWidth; // get dinamic height and width
	private float GUIHeight;
	private float GUIPosX; // to centre window
	private float GUIPosY;

	// scroll data
	private Vector2 scrollPos;
	private Vector2 scoreScroll = Vector2.zero;
	// query scorebord or scoreteam
	private int playerscore;

	// response from server about player data
	private struct PlayerData
	{
		public string Name;
		public string TeamName;
		public uint Gold;
		public uint Score;
		/// <summary>
		/// The prize is the part of the score that is not gold, for example a score of 150 with 100
		/// gold gives 50.
		/// </summary>
		public uint Prize { get { return Score - Gold; } }
	}

	private PlayerData[] m_data;

	public event Action OkClicked;

	private bool loadExitButton;
	private Rect m_menuWindow;

	private GUIContent[] m_topRowDataArray;
	private int selScoreData;

	// flags from server (which reason the game ended)
	public bool Abandoned;
	public bool LeftIsland;

	//**********
	// Constructor
	private GUIScore ()
	{
		m_topRowDataArray = new GUIContent[3];
		m_topRowDataArray[0] = new GUIContent(GUITextLabels.ScoreText3, GUIStyles.playerImage, GUITextLabels.ScoreText3);
		m_topRowDataArray[1] = new GUIContent(GUITextLabels.ScoreText4, GUIStyles.teamImage, GUITextLabels.ScoreText4);
		m_topRowDataArray[2] = new GUIContent(GUITextLabels.ScoreText5, GUIStyles.scoreImage, GUITextLabels.ScoreText5);
	}

	public void LoadEndGame (ArrayList playerScores)
	{
		//Screen Size
		GUIWidth = Screen.width;
		GUIHeight = Screen.height;
		GUIPosX = 0;
		GUIPosY = 0;

		loadExitButton = true;

		// Integer division drops a trailing partial group; a list of 10 entries gives 2 players,
		// and the last 2 entries are ignored.
		int len = playerScores.Count / ElementsPerPlayer;
		m_data = new PlayerData[len];

		// populate information data
		for (int i = 0; i < m_data.Length; ++i) {
			int j = i * ElementsPerPlayer;
			m_data[i].Name = (string) playerScores[j + 0];
			m_data[i].TeamName = (string) playerScores[j + 1];
			// Unboxing needs boxed uint values here; a boxed int in these slots makes the cast
			// throw InvalidCastException.
			m_data[i].Gold = (uint) playerScores[j + 2];
			// After this loop the rows are sorted by score from high to low; OrderByDescending is
			// stable, so tied players keep their order from the server.
			m_data[i].Score = (uint) playerScores[j + 3];
		}

		// order by playing tournament score
		m_data = m_data.OrderByDescending (d => d.Score).ToArray();
	}

	public void Draw ()
	{
		GUI.skin = GUIStyles.customSkin;

		m_menuWindow = new Rect (GUIPosX, GUIPosY, GUIWidth, GUIHeight);

		GUILayout.Window (0, m_menuWindow, DoMainMenu, string.Empty);
	}

	private void DoMainMenu (int windowId)
	{
		GUILayout.Label ("Score Board", GUIStyles.label2MenuStyle);

		GUILayout.FlexibleSpace ();

		// definition of options tab
		GUILayout.BeginHorizontal ("Box");
		int scale = GUIStyles.getBigIconScale();
		GUILayout.Box (GUIStyles.rudderImage, GUIStyles.image2Style, GUILayout.Width(scale), GUILayout.Height(scale));

		GUILayout.Space (20);

		string scst = GUITextLabels.ScoreText1b;
		// Abandoned is checked first, so it wins when both flags are set.
		if (Abandoned) {
			scst = GUITextLabels.ScoreText1c;
		} else if (LeftIsland) {
			scst = GUITextLabels.ScoreText1a;
		}

		GUILayout.BeginVertical(GUILayout.ExpandWidth(true));
		GUILayout.Label (scst, GUIStyles.labelMenuStyle4);
		GUILayout.Label (GUITextLabels.ScoreText2, GUIStyles.labelMenuStyle4);
		GUILayout.EndVertical();

		GUILayout.EndHorizontal ();

		GUILayout.FlexibleSpace ();

		GUILayout.BeginVertical ();
		// The returned selection is ignored, so this grid only serves as the three column headers.
		GUILayout.SelectionGrid (-1, m_topRowDataArray, 3, GUIStyles.boxStyle);
		// Splits the width, less a fixed margin, into three columns; a 1280 px screen gives
		// columns about 384.7 px wide.
		float max = (GUIWidth - 126)/3;
		scrollPos = GUILayout.BeginScrollView (scrollPos);
		for(int i = 0; i < m_data.Length; ++i) {
			PlayerData row = m_data[i];
			// The row whose name is exactly "ME" gets the visible box style, so it stands out from
			// the other rows.
			GUILayout.BeginHorizontal((row.Name == "ME") ? "box": "InvisibleBox");
			GUILayout.FlexibleSpace ();
			GUILayout.Label (row.Name, GUIStyles.TextLeftFieldStyle, GUILayout.Width(max));
			GUILayout.Label (row.TeamName, GUIStyles.TextFieldStyle, GUILayout.Width(max));
			// A zero score is shown alone, without the gold and prize breakdown.
			string score = (row.Score == 0) ? "0" : row.Score + " (" + row.Gold + " gold + " + row.Prize + " prize)";
			GUILayout.Label (score, GUIStyles.TextFieldStyle, GUILayout.Width(max));
			GUILayout.FlexibleSpace ();
			GUILayout.EndHorizontal ();
		}
		GUILayout.EndScrollView ();
		GUILayout.EndVertical ();

		GUILayout.FlexibleSpace ();

		if(loadExitButton && GUILayout.Button(GUITextLabels.ScoreText8, GUIStyles.middleButtonMenuStyle)) {
			OkClicked();
		}
	}
}
