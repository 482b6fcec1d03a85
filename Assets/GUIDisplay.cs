/*
 * Draws the in-game heads-up display for the local player with Unity's immediate-mode GUI and
 * holds the figures it shows. A static constructor builds the one shared instance, reading the
 * local player, the game configuration and the team list once. Game code then pushes changes
 * through the update and set methods and calls Draw from its GUI pass. loadPlayersInfo snapshots
 * each team's per-player wood and gold into m_teamData, which the player, team and other-team
 * panels read; configuration flags copied at construction replace hidden figures with "??". The
 * mouse-over methods set a cursor texture and a message drawn beside the pointer, and
 * GUILayoutMouseTest counts drawn rectangles under the mouse so callers can ask isMouseOverGui.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ION.Agents;
using INVITE;

/// <summary>
/// This is the GUI class everything must access
/// Singleton class
/// </summary>
public class GUIDisplay : IGUI
{
		/// <summary>
		/// Upper bound on notifications with a positive alive counter; activateNotification zeroes
		/// the lowest counter when more than this many are running.
		/// </summary>
		private const int NUM_OF_MAX_NOTIFICATIONS = 2;
		/// <summary>
		/// Seconds a notification stays visible after activateNotification; drawNotifications
		/// counts it down from this value.
		/// </summary>
		private const float NOTIFICATION_ALIVE_TIME = 10f;
		private const float NOTIFICATION_WIDTH = 300f;
	
    /// <summary>
    /// Set once by the static constructor and handed out by Instance.
    /// </summary>
    private static GUIDisplay instance;
    //state variables
    private string playerName;
    private string playerTeamName;
    private string playerCamp;
    private bool endedPlay = false;
    private int raftTotal;
    private int collectedWood;
    private int collectedGold;
    private int hoursLeft;
    private int daysLeft;
    private int daysPassed;    
    /// <summary>
    /// Name of the locale the player is in; it stays null for a spectator until updateLocale is
    /// called, which is why the camp mouse handlers check it for null.
    /// </summary>
    private string currentLocale;
    private string currentTask = "Gather Resources";    
    private bool expandedInfo = true;
    private Vector2 expandedInfoScroll = new Vector2();
    private bool expandedObjectivesInfo = true;
    private bool expandedPersonalInfo = true;
    private bool expandedTeamsInfo = true;
    private Vector2 expandedTeamsInfoScroll = new Vector2();
    /// <summary>
    /// Public switches read by Draw and its helpers each frame; DrawTeamsFeedback removes the whole
    /// left column of team panels.
    /// </summary>
    public bool DrawTeamsFeedback = true;
    public bool ShowObjectivesButton = true;
    public bool ShowVoteToLeaveButton = true;
    public bool ShowEmoteButtons = true;
    private float bonusGold=0;
    private uint daysGold=0;
    private uint daysWood=0;
		/// <summary>
		/// Running count adjusted by waitForTeams, which never leaves it below zero.
		/// </summary>
		private int waitingOnTeams=0;
    /// <summary>
    /// Players per team from the configuration, used to size the scroll heights in the constructor.
    /// </summary>
    private int playersPerTeam;    
    //internal control variables
    //GUI locations and sizes
    private float GUIWidth;
    private float GUIHeight;

    //	Top Stuff
    //Individual stuff
    private float playerInfoWidth;
    private float playerInfoHeight;
    private float playerInfoX;
    private float playerInfoY;
	
    //expanded Objectives info
    private float expandedObjectivesWidth;
    private float expandedObjectivesHeight;
    private float expandedObjectivesX;
    private float expandedObjectivesY;

    //location info
    private float locationBoxX;
    private float locationBoxY;
    private float locationBoxWidth;
    private float locationBoxHeight;

    //days left/current actions info
    private float daysActionBoxX;
    private float daysActionBoxWidth;

    //current task info
    private float currentTaskBoxX;
    private float currentTaskBoxY;
    private float currentTaskBoxWidth;
    private float currentTaskBoxHeight;

    //	expanded info
    //	health/hunger/temperature
    private float expandedInfoX;
    private float expandedInfoY;
    private float expandedInfoWidth;
    private float expandedInfoHeight;
    private float expandedInfoAddedWidth; 
    private float expandedInfoAddedHeight; 
    //	assets
    private float expandedInfoMaxTextWidth;
    private float expandedInfoScrollHeight;
    private float nExpandedColumns;
    private float expandedTableWidth;
		
		//	other teams info
		private float expandedTeamsInfoY;
		private float expandedTeamsInfoHeight;
    private float expandedTeamsInfoAddedHeight; 
    private float expandedTeamsInfoScrollHeight;

    //	days to eruption
    private float daysEruptionBoxWidth;
    private float daysEruptionBoxHeight;
    private float daysEruptionBoxX;
    private float daysEruptionBoxY;

    //	notifications
    private float notificationX;
    private float notificationY;

    //	buttons
    private float buttonSize;
    private GUIStyle minusButtonStyle;
    private GUIStyle plusButtonStyle;

    //	foldable menus
    private bool topMenuHidden;
    /// <summary>
    /// Flags stored back from FoldableWindowDraw; true draws the panel collapsed.
    /// </summary>
    private bool m_playersMenuHidden;
    private bool m_teamsMenuHidden;

    //	for classes that decide what is shown/not shown
    private bool personalRaftCompletionFeedback = false;
    private bool peronalVagueRaftFeedback = false;
    private bool personalWoodFeedback=false;
    private bool personalGoldFeedback = false;
    private bool teamWoodFeedback = false;
    private bool teamGoldFeedback = false;
    private bool otherTeamsWoodFeedback = false;
    private bool otherTeamsGoldFeedback = false;
    private bool otherTeamsRaftFeedback = false;
    private bool otherTeamsVagueRaftFeedback = false;
    private bool daysLeftToEruptionFeedback=false;
		
		/// <summary>
		/// One player's collected totals as they stood when loadPlayersInfo last ran.
		/// </summary>
		private class PlayerData
		{
			public string Name = string.Empty;
			public uint Wood;
        	public uint Gold;
		}

		private class TeamData
		{
			public string RaftStatus = string.Empty;
			
			/// <summary>
			/// Keyed by player name, so setting an existing name replaces its entry.
			/// </summary>
			private Dictionary<string, PlayerData> m_players = new Dictionary<string, PlayerData>();
			
			public ICollection<PlayerData> Players
			{
				get { return m_players.Values; }
			}
			
			/// <summary>
			/// Returns null for an unknown name instead of throwing, so callers must check the
			/// result.
			/// </summary>
			public PlayerData this[string playerName]
			{
				get 
				{ 
					if (m_players.ContainsKey(playerName)) 
						return m_players[playerName];
					else
						return null;
				}
				set { m_players[playerName] = value; }
			}
			
			/// <summary>
			/// Sums every member in the snapshot, the local player included; an empty team gives 0.
			/// </summary>
			public uint TotalWood 
			{ 
				get
				{
					uint total = 0;
					foreach (PlayerData player in m_players.Values)
						total += player.Wood; 
					return total;
				}
			}
			
			public uint TotalGold
			{
				get 
				{ 
					uint total = 0;
					foreach (PlayerData player in m_players.Values)
						total += player.Gold; 
					return total;
				}
			}
		}
		
		private Rect teamWindowRect = new Rect();
		private Rect playerWindowRect = new Rect();
  
  /// <summary>
  /// Reads the local player (unless spectating) and the configuration, rewrites shared label text,
  /// then lays out panel sizes from the screen size captured here. It ends with loadPlayersInfo so
  /// the panels have data on the first Draw.
  /// </summary>
  private GUIDisplay()
  {
    // A spectator has no player agent, so the name, team, locale and totals keep their defaults.
    if(!GlobalGameNetworkServices.Instance.IsLocalPlayerSpectator)
    {
      var localPlayer = (Player)World.Instance.Agents[GlobalGameNetworkServices.Instance.LocalPlayerName];
      
      // Assigned before the resource-name rewrite below, so that rewrite also applies to the
      // team's priming text.
      GUITextLabels.PrimingMessageText1 = localPlayer.Team.PrimingText;

      currentLocale = localPlayer.Locale.Value.ToString();
      
      playerName = localPlayer.Name;
      playerTeamName = localPlayer.Team.Name;
      collectedGold = (int)localPlayer.GoldCollected.Value;
      collectedWood = (int)localPlayer.WoodCollected.Value;      
      hoursLeft = (int)localPlayer.TimeLeftToday.Value;
      raftTotal = (int)localPlayer.Team.BuildRaftTask.WoodForCompletion;
    }  
    
    // When the configured resource name differs, each listed label has the default word replaced
    // in the static GUITextLabels strings, so every reader of those strings sees the change.
    // Matching is case-sensitive, which is why some labels are matched on "gold" and others on
    // "Gold".
    if(!Game.Instance.GameConfiguration.PrivateResourceName.Contains("Gold"))
    {      
      GUITextLabels.PrizesTopString = GUITextLabels.PrizesTopString.Replace("gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.PrimingMessageText1 =  GUITextLabels.PrimingMessageText1.Replace("gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.ObjectivesMessageText1 = GUITextLabels.ObjectivesMessageText1.Replace("gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.DisplayText6 = GUITextLabels.DisplayText6.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.DisplayText6a = GUITextLabels.DisplayText6a.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.DisplayText7 = GUITextLabels.DisplayText7.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.DisplayText16 = GUITextLabels.DisplayText16.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.DisplayTest20 = GUITextLabels.DisplayTest20.Replace("gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.DisplayTest20a = GUITextLabels.DisplayTest20a.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.DisplayTest22 = GUITextLabels.DisplayTest22.Replace("gold",Game.Instance.GameConfiguration.PrivateResourceName);      
      GUITextLabels.MiniGameText5 = GUITextLabels.MiniGameText5.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.MiniGameText9 = GUITextLabels.MiniGameText9.Replace("gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.MiniGameConfirmText3 = GUITextLabels.MiniGameConfirmText3.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.MiniGameConfirmText11 = GUITextLabels.MiniGameConfirmText11.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.NewDayMessageText2_5 = GUITextLabels.NewDayMessageText2_5.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.ObserverText3 = GUITextLabels.ObserverText3.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
      GUITextLabels.ObserverText7 = GUITextLabels.ObserverText7.Replace("Gold",Game.Instance.GameConfiguration.PrivateResourceName);
    }
    
    if(!Game.Instance.GameConfiguration.TeamResourceName.Contains("Wood"))
    {      
      GUITextLabels.PrizesTopString = GUITextLabels.PrizesTopString.Replace("wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.PrimingMessageText1 = GUITextLabels.PrimingMessageText1.Replace("wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.ObjectivesMessageText1 = GUITextLabels.ObjectivesMessageText1.Replace("wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.DisplayText5 = GUITextLabels.DisplayText5.Replace("Wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.DisplayText5a = GUITextLabels.DisplayText5a.Replace("Wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.DisplayText15 = GUITextLabels.DisplayText15.Replace("Wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.MiniGameText4 = GUITextLabels.MiniGameText4.Replace("Wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.MiniGameText9 = GUITextLabels.MiniGameText9.Replace("wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.MiniGameConfirmText2 = GUITextLabels.MiniGameConfirmText2.Replace("Wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.MiniGameConfirmText10 = GUITextLabels.MiniGameConfirmText10.Replace("Wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.NewDayMessageText3 = GUITextLabels.NewDayMessageText3.Replace("wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.NewDayMessageText4 = GUITextLabels.NewDayMessageText4.Replace("wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.ObserverText2 = GUITextLabels.ObserverText2.Replace("Wood",Game.Instance.GameConfiguration.TeamResourceName);
      GUITextLabels.ObserverText6 = GUITextLabels.ObserverText6.Replace("Wood",Game.Instance.GameConfiguration.TeamResourceName);
      
    }    
    loadGUIStyles();

    personalRaftCompletionFeedback = Game.Instance.GameConfiguration.TeamRaftCompletionFeedback;      
    peronalVagueRaftFeedback = Game.Instance.GameConfiguration.TeamRaftVagueFeedback;
    personalWoodFeedback = Game.Instance.GameConfiguration.PersonalWoodFeedback;
    personalGoldFeedback = Game.Instance.GameConfiguration.PersonalGoldFeedback;      
    
    teamWoodFeedback = Game.Instance.GameConfiguration.TeamWoodFeedback;
    teamGoldFeedback = Game.Instance.GameConfiguration.TeamGoldFeedback;      

    otherTeamsGoldFeedback = Game.Instance.GameConfiguration.OtherTeamsGoldFeedback;
    otherTeamsWoodFeedback = Game.Instance.GameConfiguration.OtherTeamsWoodFeedback;
    otherTeamsRaftFeedback = Game.Instance.GameConfiguration.OtherTeamsRaftFeedback;
    otherTeamsVagueRaftFeedback = Game.Instance.GameConfiguration.OtherTeamsRaftVagueFeedback; 
    daysLeftToEruptionFeedback = Game.Instance.GameConfiguration.DaysLeftToEruptionFeedback;   
    
    GUIPrimingMessage.Instance.TopLabel = "Welcome";
    GUIPrimingMessage.Instance.WindowOffset = new RectOffset(0, 0, 0, 40);

    GUIPrimingMessage.Instance.LoadFeedbackInfo(Game.Instance.GameConfiguration);
    GUIPrimingMessage.Instance.setPrimingTime(Game.Instance.GameConfiguration.PrimingMessageTime);       
    
    // The island's count is zero-based and the display is one-based: 0 days passed shows day 1.
    daysPassed = (int)Island.Instance.DaysPassed.Value+1;
    daysLeft = (int)Game.Instance.MaximumPlayableDays;
    
    // With a relative prize the bonus is the whole raft's wood times the first
    // gold-per-wood rate, e.g. 50 wood × 2 = 100. Otherwise it is the rate for a single unit.
    if(Game.Instance.GameConfiguration.TypeOfPrize == INVITE.Configuration.TypeOfPrice.Relative)
			bonusGold = ((float)Game.Instance.WoodRequiredForRaftCompletion)*Game.Instance.GoldPerWoodUnit[0];
		else
			bonusGold = Game.Instance.GoldPerWoodUnit[0];
        
    // Button height that also feeds the scroll height formulas below.
    buttonSize = 30;    
		playersPerTeam = Game.Instance.GameConfiguration.NrPlayers;
		GUIWidth = UnityEngine.Screen.width;
    GUIHeight = UnityEngine.Screen.height;
    
    //player info
    playerInfoWidth = 250;
    playerInfoHeight = 135;
    playerInfoX = 0;
    playerInfoY = 0;
    
    //expanded info
    expandedInfoScrollHeight = buttonSize*(playersPerTeam+2)+oneLineHeight;
    expandedInfoX = 0;
    expandedInfoY = playerInfoY+playerInfoHeight;
    expandedInfoWidth = 250;
    expandedInfoHeight = buttonSize;
    expandedInfoAddedWidth = 0;
    expandedInfoAddedHeight = 235;
    if(expandedInfoScrollHeight < (expandedInfoHeight+expandedInfoAddedHeight))
			expandedInfoAddedHeight = expandedInfoScrollHeight-expandedInfoHeight;
    
    expandedInfoMaxTextWidth = 100;
    
    //expanded teams info
    expandedTeamsInfoScrollHeight = (oneLineHeight*2+buttonSize*(playersPerTeam+2) )*(Game.Instance.Teams.Count()-1);
    
    // Without any own-team feedback, the own-team panel takes no space and the other-teams panel
    // starts at the top.
    if(!teamWoodFeedback && !teamGoldFeedback && !personalRaftCompletionFeedback)
    {
      expandedInfoY = 0;
      expandedInfoHeight = 0;
      expandedInfoAddedHeight = 0;
      expandedInfo = false;
    }
			
		// The other-teams panel starts below the own-team panel, including its expanded part when
		// that is open.
		expandedTeamsInfoY = expandedInfoY+expandedInfoHeight;
    if(expandedInfo)
			expandedTeamsInfoY += expandedInfoAddedHeight + buttonSize;
			
		expandedTeamsInfoHeight = buttonSize;
    // Fills the remaining screen height, keeping one button height free at the bottom, then clamps
    // it to the content height as above.
    expandedTeamsInfoAddedHeight = GUIHeight-(expandedTeamsInfoY+expandedTeamsInfoHeight+buttonSize);
    if(expandedTeamsInfoScrollHeight < (expandedTeamsInfoHeight+expandedTeamsInfoAddedHeight))
			expandedTeamsInfoAddedHeight = expandedTeamsInfoScrollHeight-expandedTeamsInfoHeight;

    if (!otherTeamsGoldFeedback && !otherTeamsRaftFeedback &&
        !otherTeamsWoodFeedback)
    {
      expandedTeamsInfoY = 0;
      expandedTeamsInfoHeight = 0;
      expandedTeamsInfoAddedHeight = 0;
      expandedTeamsInfo = false;
    }
    
    //second column in the expanded info
    nExpandedColumns = 3;
    expandedTableWidth = nExpandedColumns * expandedInfoMaxTextWidth;
    
    //expanded Objectives info
    expandedObjectivesWidth = (playerInfoX-(expandedInfoX+expandedInfoWidth+expandedInfoAddedWidth));
    expandedObjectivesHeight = 140;
    expandedObjectivesY = GUIHeight - expandedObjectivesHeight;
    
    // The width is capped at 460 and then centred horizontally.
    if(expandedObjectivesWidth>460)
      expandedObjectivesWidth = 460;
    expandedObjectivesX = (GUIWidth-expandedObjectivesWidth)/2;
    
    //lowest info panels
    if (daysLeftToEruptionFeedback)
    {
      //location info
      locationBoxX = playerInfoX + playerInfoWidth;
      locationBoxY = 0;
      locationBoxWidth = ((GUIWidth - (playerInfoX + playerInfoWidth)) / 4 - 2);
      locationBoxHeight = 60f;
      //current task info

      currentTaskBoxX = locationBoxX + locationBoxWidth + 2;
      currentTaskBoxY = 0;
      currentTaskBoxWidth = ((GUIWidth - (playerInfoX + playerInfoWidth)) / 2 - 2);
      currentTaskBoxHeight = 60f;
      
      //eruption days info
      daysEruptionBoxWidth = (GUIWidth - (playerInfoX + playerInfoWidth)) / 4;
      daysEruptionBoxHeight = 60;
      daysEruptionBoxX = currentTaskBoxX + currentTaskBoxWidth + 2;
      daysEruptionBoxY = 0;
      
    }
    else
    {
      // Without eruption feedback, the eruption box gets zero width at the right edge, and
      // location and task split the strip in halves. A remaining 1000 gives 498 at x 250 and 500
      // at x 750.
      daysEruptionBoxWidth = 0;
      daysEruptionBoxHeight = 60;
      daysEruptionBoxX = GUIWidth;
      daysEruptionBoxY = 0;

      //location info
      locationBoxX = playerInfoX + playerInfoWidth;
      locationBoxY = 0;
      locationBoxWidth = ((GUIWidth - (playerInfoX + playerInfoWidth)) / 2 - 2);
      locationBoxHeight = 60f;
      //current task info

      currentTaskBoxX = locationBoxX + locationBoxWidth + 2;
      currentTaskBoxY = 0;
      currentTaskBoxWidth = ((GUIWidth - (playerInfoX + playerInfoWidth)) / 2);
      currentTaskBoxHeight = 60f;      
    }
    //days/neighbours info
    daysActionBoxX = currentTaskBoxX + currentTaskBoxWidth + 2;
    daysActionBoxWidth = (GUIWidth - (playerInfoX + playerInfoWidth)) / 4 - 2f;
    
		// Notifications are right-aligned, 5 pixels below the eruption box's row.
		notificationX = GUIWidth - NOTIFICATION_WIDTH;
    notificationY = daysEruptionBoxY + daysEruptionBoxHeight + 5;
    
    // Seeds the key so that drawNotifications can read and decrement it through the indexer; a
    // missing key would throw KeyNotFoundException.
    m_notificationAliveCounters.Add("waitingOnTeams", 0);
    
    loadPlayersInfo();
  }
  
  /// <summary>
  /// Runs once, before the type is first used, so Game, World, Island and GlobalGameNetworkServices
  /// must already be set up by the time anything touches GUIDisplay.
  /// </summary>
  static GUIDisplay()
  {
    instance = new GUIDisplay();
  }
  
  public static GUIDisplay Instance
  {
    get
    {
      return instance;
    }
  }
	
	/// <summary>
	/// A field initializer runs before the constructor body, so the layout math in the constructor
	/// already sees 30.
	/// </summary>
	private float oneLineHeight=30f;
	/// <summary>
	/// Body drawn inside a foldable panel by FoldableWindowDraw.
	/// </summary>
	private delegate void WindowOpenDraw();
  public delegate void OnButtonClickCallback();
  
  /// <summary>
  /// Raised from the GUI buttons; each is checked against null because it has no handlers until
  /// someone subscribes.
  /// </summary>
  public event OnButtonClickCallback OnInfoButtonClicked;
  public event OnButtonClickCallback OnVoteToLeaveClicked;
  public event OnButtonClickCallback OnHappyEmoteClicked;
  public event OnButtonClickCallback OnSadEmoteClicked;
	
	#region IGUI
	
	private bool m_hidden;
  /// <summary>
  /// The system cursor is visible only while the GUI is shown; setting the same value returns early
  /// and leaves the cursor alone.
  /// </summary>
  public bool IsHidden
  {
    set
    {
      if (m_hidden == value)
        return;
      
      m_hidden = value;
      Screen.showCursor = !m_hidden;
    }
    get { return m_hidden; }
  }
  #endregion
	/// <summary>
	/// These return the screen size captured at construction, not the current one.
	/// </summary>
	public float getGuiHeight()
  {
    return GUIHeight;
  }
  public float getGuiWidth()
  {
    return GUIWidth;
  }

  /// <summary>
  /// Converts remaining days into a one-based day number: with daysLeft 10 and 3 days remaining,
  /// daysPassed becomes 8.
  /// </summary>
  public void setDaysLeftToEruption(int dayslefts)
  {
    daysPassed = daysLeft - dayslefts+1;
  }

  /// <summary>
  /// Makes two copies of the skin's "Toggle" style with every state's background set to the minus
  /// or plus image, so the fold toggle looks the same when hovered, pressed or focused.
  /// </summary>
  private void loadGUIStyles()
  {
    GUISkin skin = GUIStyles.customSkin;
    // Buttons
    minusButtonStyle = new GUIStyle(skin.GetStyle("Toggle"));
    minusButtonStyle.normal.background = (Texture2D)GUIStyles.toggleMinusImage;
    minusButtonStyle.onNormal.background = (Texture2D)GUIStyles.toggleMinusImage;
    minusButtonStyle.active.background = (Texture2D)GUIStyles.toggleMinusImage;
    minusButtonStyle.onActive.background = (Texture2D)GUIStyles.toggleMinusImage;
    minusButtonStyle.onFocused.background = (Texture2D)GUIStyles.toggleMinusImage;
    minusButtonStyle.onHover.background = (Texture2D)GUIStyles.toggleMinusImage;

    plusButtonStyle = new GUIStyle(skin.GetStyle("Toggle"));
    plusButtonStyle.normal.background = (Texture2D)GUIStyles.togglePlusImage;
    plusButtonStyle.onNormal.background = (Texture2D)GUIStyles.togglePlusImage;
    plusButtonStyle.active.background = (Texture2D)GUIStyles.togglePlusImage;
    plusButtonStyle.onActive.background = (Texture2D)GUIStyles.togglePlusImage;
    plusButtonStyle.onFocused.background = (Texture2D)GUIStyles.togglePlusImage;
    plusButtonStyle.onHover.background = (Texture2D)GUIStyles.togglePlusImage;
  }

  #region mouse manipulation

  /// <summary>
  /// Clicks are refused while the prohibited cursor is showing, unless the GUI is hidden.
  /// </summary>
  public bool CanClick()
  {    
    return (mouseOverCursor != GUIStyles.prohibitedCursorStyle) || IsHidden;
  }
  /// <summary>
  /// At the player's own camp with no hours left, leaving a site keeps the prohibited cursor
  /// instead of clearing it.
  /// </summary>
  public void MouseExitResourceSite(string name)
  {
    if(IsHidden) return;
    if(EndedPlay()) return;
    if (currentLocale.Equals(playerCamp) && hoursLeft <= 0)
    {
      MouseOverProhibitedSite();      
      return;
    }
    ClearMouseOver();

  }
  public void MouseOverResourceSite(string name)
  {
    if(IsHidden) return;
    if(EndedPlay()) return;
    if (currentLocale.Equals(playerCamp) && hoursLeft <= 0)
    {
      MouseOverProhibitedSite();
      return;
    }
    // The resource hint appears only for a site other than the current locale; hovering the
    // current site leaves the cursor as it was.
    if (!currentLocale.Equals(name))
    {
      Screen.showCursor = false;
      mouseOverMessage = GUITextLabels.MouseOverResourceZone;
      mouseOverCursor = GUIStyles.resourceCursorStyle;
    }
    
  }

  /// <summary>
  /// The null checks come before currentLocale.Equals, which would otherwise throw for a spectator.
  /// </summary>
  public void MouseExitCampSite(string name)
  {    
    if (IsHidden)
      return;   
    
    if(currentLocale==null)
      return;
    if(name == null)
      return;

    if (EndedPlay())
      return;
    if (!EndedPlay() && currentLocale.Equals(playerCamp) && hoursLeft <= 0)
    {      
      MouseOverProhibitedSite();      
      return;
    }
    
    ClearMouseOver();
  }
  public void MouseOverCampSite(string name)
  {
    if (IsHidden)
      return;    

    if(name == null)
      return;
    if(currentLocale==null)
      return;
    if(EndedPlay())
      return;

    // Any camp other than the player's own shows the prohibited cursor.
    if (!name.Equals(playerCamp))
    {
      MouseOverProhibitedSite();
      return;
    }
    
    // Hovering the camp the player is already in clears the hint.
    if (!currentLocale.Equals(name))
    {
      Screen.showCursor = false;
      mouseOverMessage = GUITextLabels.MouseOverCampZone;
      mouseOverCursor = GUIStyles.campCursorStyle;
    }
    else
    {
      ClearMouseOver();
    }
  }
  /// <summary>
  /// Hides the system cursor because drawMouseOverFeedback draws the prohibited texture in its
  /// place.
  /// </summary>
  public void MouseOverProhibitedSite()
  {
    if (IsHidden)
      return;
    
    if(EndedPlay())
      return;
    
    Screen.showCursor = false;
    mouseOverMessage = GUITextLabels.MouseOverProhibitedZone;
    mouseOverCursor = GUIStyles.prohibitedCursorStyle;
  }
  public void MouseExitProhibitedSite()
  {
    if (IsHidden)
      return;
    
    if(EndedPlay())
      return;
    
    if (currentLocale.Equals(playerCamp) && hoursLeft <= 0)
    {
      MouseOverProhibitedSite();
      return;
    }
    
    instance.ClearMouseOver();
  }
  #endregion
  /// <summary>
  /// Restores the system cursor; with a null message, drawMouseOverFeedback draws nothing.
  /// </summary>
  public void ClearMouseOver()
  {
    Screen.showCursor = true;
    mouseOverMessage = null;
    mouseOverCursor = null;
  }
  
  /// <summary>
  /// Non-null while a hover hint is active; the mouse handlers set it together with
  /// mouseOverCursor.
  /// </summary>
  private string mouseOverMessage;
  private Texture2D mouseOverCursor;
  
  #region GUI properties
  public void setPlayerCamp(string camp)
  {
    playerCamp = camp;
  }
  
  //configuring the top menu and bottom actions
  public bool IsMenuHidden()
  {
    return topMenuHidden;
  }
  public void SetTopMenuHiden(bool newval)
  {
    topMenuHidden = newval;
  }

  /// <summary>
  /// Unity's GUILayout needs the same sequence of layout calls in the Layout event and the events
  /// after it. The Begin/End pairs below must stay balanced, and the flags that decide which panels
  /// appear should not change between those events.
  /// </summary>
  public void Draw()
  {
		// Runs before the hidden check, so a hidden GUI reports no mouse-over.
		GUILayoutMouseTestClear();
    if (IsHidden)
    {
      return;
    }
    
    // Swaps the skin and restores it at the end, so other GUI code keeps its own skin.
    GUISkin prevSkin = GUI.skin;
    GUI.skin = GUIStyles.customSkin;
    
		drawMouseOverFeedback();
    
    var frameRect = new Rect(0, 0, Screen.width, Screen.height);
    GUILayout.BeginArea(frameRect);
    GUILayout.BeginVertical();
		
		// Stores the returned flag so that a toggle click carries over to the next frame.
		topMenuHidden = FoldableWindowDraw(topMenuHidden, drawPlayerInfo);

		GUILayout.BeginHorizontal();

    if(DrawTeamsFeedback)
    {
      // The team column takes 35% of the screen width.
      GUILayout.BeginVertical(GUILayout.Width(frameRect.width * kTeamMenuHorWidthRatio));
      if (teamWoodFeedback || teamGoldFeedback)
      {
        m_playersMenuHidden = FoldableWindowDraw(m_playersMenuHidden, GUITextLabels.DisplayText11 + playerTeamName, DoTeamMenu);
      }
      
      if (otherTeamsGoldFeedback || otherTeamsWoodFeedback || otherTeamsRaftFeedback)
      {
        m_teamsMenuHidden = FoldableWindowDraw(m_teamsMenuHidden, "Other Teams", DoTeamsMenu);
      }

      GUILayout.FlexibleSpace();
      GUILayout.EndVertical();
    }
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
    
    GUILayout.BeginHorizontal(GUILayout.ExpandHeight(true));
    
    // The notification column uses the same width as the team column.
    drawNotifications(GUILayout.Width(frameRect.width * kTeamMenuHorWidthRatio));
    
    GUILayout.EndHorizontal();
    GUILayout.FlexibleSpace();
    //Bottom menu	
    GUILayout.BeginHorizontal(GUILayout.Height(Screen.height * 0.1f));
    DrawBottomBar();
    GUILayout.EndHorizontal();
    
    GUILayout.EndVertical();
    GUILayout.EndHorizontal();		
    GUILayout.EndVertical();
    GUILayout.EndArea();
    
    GUI.skin = prevSkin;
  }

	#region Draw Utils
  private const float kToggleSize = 30f;
  private const float kTeamMenuHorWidthRatio = 0.35f;
  
  private bool FoldableWindowDraw(bool opened, WindowOpenDraw drawDelegate)
  {
    return FoldableWindowDraw(opened, null, drawDelegate);
  }
  
  /// <summary>
  /// When the flag is true, only an empty box in the skin's "closedWindow" style is drawn;
  /// otherwise the delegate draws inside a window-styled horizontal group. The title and toggle are
  /// placed over the rectangle just drawn. The method returns the flag flipped if the toggle was
  /// clicked, so callers must store the result.
  /// </summary>
  private bool FoldableWindowDraw(bool opened, string windowName, WindowOpenDraw drawDelegate)
  {
    GUIStyle style;
    if (opened)
    {
      style = GUI.skin.GetStyle("closedWindow");
      GUILayout.Box(GUIContent.none, style, GUILayout.ExpandWidth(true));
    }
    else
    {
      style = GUI.skin.window;
      GUILayout.BeginHorizontal(style);
      if(drawDelegate != null)
      {
        drawDelegate();
      }
      GUILayout.EndHorizontal();
    }
    GUILayoutMouseTest();
    // GetLastRect holds no valid rectangle during the Layout event, so the title and toggle are
    // drawn only in later events.
    if (Event.current.type != EventType.Layout)
    {
      Rect lastRect = GUILayoutUtility.GetLastRect();
      if(!string.IsNullOrEmpty(windowName))
      {
        // Inset 32 pixels on both sides so the title stays clear of the toggle.
        Rect titleRect = new Rect(32, lastRect.y + 1, lastRect.width - 64, 30);
        GUI.Label(titleRect, windowName, GUIStyles.label2MenuStyle);
      }
      
      // The toggle sits 32 pixels from the panel's right edge and shows the plus style while
      // collapsed and the minus style while open.
      Rect toggleRect = new Rect(lastRect.width - 32, lastRect.y-2, kToggleSize, kToggleSize);
      if (GUI.Button(toggleRect, GUIContent.none, opened ? plusButtonStyle : minusButtonStyle))
      {
        opened = !opened;
      }
    }
    return opened;
  }
  
  /// <summary>
  /// Each button is followed by a mouse test, so hovering the bar counts as being over the GUI.
  /// </summary>
  private void DrawBottomBar()
  {
    GUILayout.BeginHorizontal();
    if(ShowEmoteButtons)
    {
      if(GUILayout.Button(GUIStyles.animHappy, "PlayerBottomButton"))
      {
        if(OnHappyEmoteClicked != null)
        {
          OnHappyEmoteClicked();
        }
      }
      GUILayoutMouseTest();
      if(GUILayout.Button(GUIStyles.animSad, "PlayerBottomButton"))
      {
        if(OnSadEmoteClicked != null)
        {
          OnSadEmoteClicked();
        }
      }
      GUILayoutMouseTest();
    }
    
    if(ShowVoteToLeaveButton)
    {
      if(GUILayout.Button(GUIStyles.voteToLeave, "PlayerBottomButton"))
      {
        if(OnVoteToLeaveClicked != null)
        {
          OnVoteToLeaveClicked.Invoke();
        }
      }
      GUILayoutMouseTest();
    }
    GUILayout.EndHorizontal();
  }

  #endregion
  
  /// <summary>
  /// Input.mousePosition has its origin at the bottom left and GUI coordinates at the top left,
  /// hence Screen.height - y. The cursor texture is centred horizontally on the pointer, 50 wide
  /// and 50 times its width-to-height ratio tall. A 64x32 texture (ratio 2) gets a 50x100 rectangle
  /// starting 50 pixels above the pointer.
  /// </summary>
  private void drawMouseOverFeedback()
  {
    if (mouseOverMessage != null)
    {
      Vector2 mousePos = Input.mousePosition;
      
      if(mouseOverCursor != null)
      {
        float cursorRatio = (float)mouseOverCursor.width / (float)mouseOverCursor.height;
        
        Rect cursorRect = new Rect(mousePos.x - 25, Screen.height - mousePos.y - 25 * cursorRatio, 50, 50 * cursorRatio);
        GUI.DrawTexture(cursorRect, mouseOverCursor);
        // Moves the label anchor down by the same amount, so the message sits directly under the
        // texture, centred on the pointer.
        mousePos.y -= 25 * cursorRatio;
      }
      
      GUIContent content = new GUIContent(mouseOverMessage);
      Vector2 textSize = GUIStyles.labelMenuStyle5.CalcSize(content);
      
      Rect textBoundingBox = new Rect(mousePos.x - textSize.x * 0.5f, Screen.height - mousePos.y, textSize.x, textSize.y);
      GUI.Label(textBoundingBox, content, GUIStyles.labelMenuStyle5);
    }
  }
	
	/// <summary>
	/// Left column shows hours, locale, task and the objectives button, followed by the wood, gold,
	/// raft and day boxes. Per-player figures come from the m_teamData snapshot, and the live
	/// counts from updateGold and updateWood are shown as the gain since that snapshot.
	/// </summary>
	private void drawPlayerInfo()
	{
    TeamData teamData = null;
    PlayerData playerData = null;

    if(m_teamData.TryGetValue(playerTeamName, out teamData))
    {
      playerData = teamData[playerName];
    }

		// Row height is 10% of the screen. The four boxes share 60% of the width less 30, so on a
		// 1280-wide screen each is (768-30)/4 = 184.5.
		float rowHeight = Screen.height * 0.1f;
    float colWidth = (Screen.width * 0.6f - 30) / 4;
      		
		// These placeholders remain when feedback is off or when the local player is missing from
		// the snapshot, as for a spectator.
		string gatheredWood = "??";
    string gatheredGold = "??";
    string gatheredGoldBonus = bonusGold.ToString();
		string deltaGold = "??";
		string deltaWood = "??";
    string raftStatus = "Unkwn";

    if (personalWoodFeedback && playerData!=null)
			gatheredWood = playerData.Wood.ToString();
      
    if (personalGoldFeedback && playerData!=null)
			gatheredGold = playerData.Gold.ToString();
		
		// Live value minus snapshot: a snapshot of 12 gold with collectedGold at 15 shows "(+3)".
		// This is computed even when personal feedback is off.
		if(playerData!=null)
    {
      deltaGold = (collectedGold - playerData.Gold).ToString();
      deltaWood = (collectedWood - playerData.Wood).ToString();
    }
		
		 
    if (personalRaftCompletionFeedback && teamData != null)
			raftStatus = GUITextLabels.DisplayText4 + teamData.RaftStatus;

		//hours left and locale
		GUILayout.BeginHorizontal(GUILayout.MaxHeight(rowHeight));
		// time left
		GUILayout.BeginVertical();
      GUILayout.BeginHorizontal();
      GUILayout.Label(GUIStyles.hoursMiniImage, GUIStyles.image2Style_2, GUILayout.Width(20));
      GUILayout.Label(hoursLeft+" hours", GUIStyles.labelleftMenuStyle4);
      GUILayout.EndHorizontal();

      GUILayout.FlexibleSpace();
      GUILayout.BeginHorizontal();
      GUILayout.Label(GUIStyles.locationMiniImage, GUIStyles.image2Style_2, GUILayout.Width(20));
      GUILayout.Label(currentLocale, GUIStyles.labelleftMenuStyle4);
      GUILayout.EndHorizontal();

      GUILayout.FlexibleSpace();
      GUILayout.BeginHorizontal();
      GUILayout.Label(GUIStyles.taskMiniImage, GUIStyles.image2Style_2, GUILayout.Width(20));
      GUILayout.Label(currentTask, GUIStyles.labelleftMenuStyle4);
      GUILayout.EndHorizontal();

      if(ShowObjectivesButton)
      {
        GUILayout.BeginHorizontal();
        GUILayout.Label(GUIStyles.infoGraphic, GUIStyles.image2Style_2, GUILayout.Width(20));
        if(GUILayout.Button("Show Objective", GUIStyles.topButtonStyle) )
        {
          if(OnInfoButtonClicked != null)
          {
            OnInfoButtonClicked.Invoke();
          }
        }
        GUILayout.EndHorizontal();
      }
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		// wood
		GUILayout.BeginVertical(GUILayout.Width(colWidth));
		GUILayout.Box(GUIStyles.woodImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
			GUILayout.Label(GUITextLabels.DisplayText5a + gatheredWood + " (+" + deltaWood + ")", GUIStyles.middleLabelMenuStyle4);
		GUILayout.EndVertical();
		GUILayout.Space(10);
		// gold
		GUILayout.BeginVertical(GUILayout.Width(colWidth));
		GUILayout.Box(GUIStyles.goldImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
			GUILayout.Label(GUITextLabels.DisplayText6a + gatheredGold + " (+" + deltaGold + ")", GUIStyles.middleLabelMenuStyle4);
		GUILayout.EndVertical();
		GUILayout.Space(10);
		// raft
		GUILayout.BeginVertical(GUILayout.Width(colWidth));
		GUILayout.Box(GUIStyles.raftImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
			GUILayout.Label(raftStatus, GUIStyles.middleLabelMenuStyle4);
		GUILayout.EndVertical();
		GUILayout.Space(10);
		// days
		GUILayout.BeginVertical(GUILayout.Width(colWidth));
    string daysText = GUITextLabels.DisplayText2 + daysPassed;
    if(daysLeftToEruptionFeedback)
      daysText = daysText + " of " + daysLeft;
		// On the final day the eruption image replaces the day image, but only when eruption
		// feedback is on.
		GUILayout.Box(daysLeftToEruptionFeedback && daysPassed==daysLeft ? GUIStyles.eruptionImage : GUIStyles.dayImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
			GUILayout.Label(daysText, GUIStyles.middleLabelMenuStyle4);
		GUILayout.EndVertical();
		//
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// Draws one titled three-column grid per team other than the player's own, in dictionary
	/// enumeration order.
	/// </summary>
	private void DoTeamsMenu()
  {
		expandedTeamsInfoScroll = GUILayout.BeginScrollView(expandedTeamsInfoScroll, GUIStyles.scrollViewStyle);
		GUILayout.BeginVertical();
    
    foreach(KeyValuePair<string, TeamData> team in m_teamData)
    {
			if(team.Key == playerTeamName)
				continue;

			string heading = "Team " + team.Key;
      if (otherTeamsRaftFeedback)
      {
        heading = heading + " - " + team.Value.RaftStatus;
      }
			GUILayout.Label(heading, GUIStyles.label2MenuStyle);

      ICollection<PlayerData> teamMembers = team.Value.Players;
      // Three cells per player plus a total row, so 4 players need 15 cells.
      string[] teamStatus = new string[(teamMembers.Count + 1) * 3];
      
      int index=0;
      foreach(PlayerData player in teamMembers)
      {
        teamStatus[index++] = player.Name;
        teamStatus[index++] = otherTeamsWoodFeedback ? player.Wood.ToString() : "??";
        teamStatus[index++] = otherTeamsGoldFeedback ? player.Gold.ToString() : "??";
      }
      
      teamStatus[index++] = "Total";
      teamStatus[index++] = otherTeamsWoodFeedback ? team.Value.TotalWood.ToString() : "??";
      teamStatus[index++] = otherTeamsGoldFeedback ? team.Value.TotalGold.ToString() : "??";
      
      // SelectionGrid with -1 selects nothing and its return value is discarded, so it serves as a
      // read-only table of "TextField" cells.
      GUILayout.SelectionGrid(-1, teamStatus, 3, "TextField");  
    }
    
    GUILayout.EndVertical();
		GUILayout.EndScrollView();
  }
	
	/// <summary>
	/// The header row is an empty cell followed by the two resource labels. The local player is
	/// left out of the rows, but the total row sums every member in the snapshot, the local player
	/// included.
	/// </summary>
	private void DoTeamMenu()
  {
		expandedInfoScroll = GUILayout.BeginScrollView(expandedInfoScroll, GUIStyles.scrollViewStyle);
    
		GUILayout.BeginVertical();
    
    // Built as a list because the row count depends on the skipped player and the optional total
    // row.
    List<string> teamScores = new List<string>();
    
    teamScores.Add(string.Empty);
    teamScores.Add(GUITextLabels.MiniGameText4);
    teamScores.Add(GUITextLabels.MiniGameText5);

    TeamData teamData = null;
    if(m_teamData.ContainsKey(playerTeamName))
    {
      teamData = m_teamData[playerTeamName];
    }

    // With no data for the player's team, only the header row is shown.
    if(teamData != null)
    {
      foreach(PlayerData player in teamData.Players)
      {
        if(player.Name == playerName)
          continue;
        
        teamScores.Add(player.Name);
        if(teamWoodFeedback)
        {
          teamScores.Add(player.Wood.ToString());
        }
        else
        {
          teamScores.Add("??");
        }
        if(teamGoldFeedback)
        {
          teamScores.Add(player.Gold.ToString());
        }
        else
        {
          teamScores.Add("??");
        }
      }
      
      if(teamWoodFeedback||teamGoldFeedback)
      {
        teamScores.Add("Total");
        if(teamWoodFeedback)
        {
          teamScores.Add(teamData.TotalWood.ToString());
        }
        else
        {
          teamScores.Add("??");
        }
        if(teamGoldFeedback)
        {
          teamScores.Add(teamData.TotalGold.ToString());
        }
        else
        {
          teamScores.Add("??");
        }
      }
    }
    
    GUILayout.SelectionGrid(-1, teamScores.ToArray(), 3, "TextField");
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
  }
  #region other teams
  /// <summary>
  /// Seconds remaining per notification id; a value at or below zero hides that notification.
  /// </summary>
  private Dictionary<string, float> m_notificationAliveCounters = new Dictionary<string,float>();
  /// <summary>
  /// Keyed by team name and rebuilt from scratch by loadPlayersInfo.
  /// </summary>
  private Dictionary<string, TeamData> m_teamData = new Dictionary<string, TeamData>();

  #endregion
 
  /// <summary>
  /// Number of GUI rectangles under the mouse in the last Repaint; GUILayoutMouseTestClear resets
  /// it.
  /// </summary>
  private int m_mouseOvers = 0;
  
  /// <summary>
  /// The waiting notification shows while teams are still outstanding and its alive counter is
  /// positive.
  /// </summary>
  private void drawNotifications(params GUILayoutOption[] options)
	{
		GUILayout.BeginVertical(options);
		int numberOfAvailable = 0;
		// The alive counter runs down once a frame, on the repaint event.
		if(Event.current.type == EventType.Repaint)
			m_notificationAliveCounters["waitingOnTeams"] -= UnityEngine.Time.deltaTime;
		if(waitingOnTeams>0 && m_notificationAliveCounters["waitingOnTeams"] > 0)
		{
			drawNotification(
				GUITextLabels.Waiting4OtherTeamsText1
				+ "\n" + waitingOnTeams
				+ GUITextLabels.Waiting4OtherTeamsText2);
			
			++numberOfAvailable;
		}
    
		// With one notification shown, the flexible space pushes it to the top of the column.
		if(numberOfAvailable == 1)
      GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
  }
	
  /// <summary>
  /// A window-styled box with a "NOTE:" heading, mouse-tested like the other panels.
  /// </summary>
  private void drawNotification(string text)
  {
    GUILayout.BeginVertical("window");
    GUILayout.Label("NOTE:      ", GUIStyles.label2MenuStyle);
    GUILayout.Label(text, GUIStyles.labelMenuStyle5a);
    GUILayout.EndVertical();
    GUILayoutMouseTest();
  }
	
	/// <summary>
	/// The argument may be negative: 2 waiting followed by -3 gives -1, which is reset to 0. Any
	/// positive result restarts the notification at the full alive time on every call.
	/// </summary>
	public void waitForTeams(int toWaitFor)
	{
    waitingOnTeams += toWaitFor;
    if (waitingOnTeams > 0)
    {
      activateNotification("waitingOnTeams");
    }
    else
    {
      waitingOnTeams = 0;
    }
  }
	
	public void updateBonusGold(float newBonus)
	{
		bonusGold = newBonus;
	}
	
	public int waitingOnHowManyTeams()
	{
 		return waitingOnTeams;
 	}
  #region notifications
  /// <summary>
  /// Finds the id with the smallest counter below the full alive time and counts the ids still
  /// positive. If more than NUM_OF_MAX_NOTIFICATIONS are running, the smallest is zeroed before the
  /// given id restarts at full time. With counters 3, 7 and 9, three are active, so the one at 3 is
  /// zeroed.
  /// </summary>
  private void activateNotification(string id)
  {
    string oldest = string.Empty;
    float oldestValue = NOTIFICATION_ALIVE_TIME;
    
    int countActive = 0;
    foreach(var pair in m_notificationAliveCounters)
    {
      if(pair.Value < oldestValue)
      {
        oldest = pair.Key;
        oldestValue = pair.Value;
      }
      
      if(pair.Value > 0)
      {
        ++countActive;
      }
    }
    
    if(countActive > NUM_OF_MAX_NOTIFICATIONS)
    {
      m_notificationAliveCounters[oldest] = 0;
    }
  
    m_notificationAliveCounters[id] = NOTIFICATION_ALIVE_TIME;
  }
  #endregion 
  

  
  /// <summary>
  /// Clears the snapshot and rebuilds it from Game.Instance.Teams. It runs at construction and must
  /// be called again for the panels and gain figures to reflect new team totals.
  /// </summary>
  public void loadPlayersInfo()
	{    
    m_teamData.Clear();
    
    foreach(var team in Game.Instance.Teams)
    {
      TeamData teamInfo = new TeamData();
      
      // Exact form shows gathered over required, capped at the requirement: 60 gathered of 50
      // shows "50/50". The same status string feeds the own-team raft box in drawPlayerInfo.
      if (!otherTeamsVagueRaftFeedback)
        if (team.BuildRaftTask.WoodGathered > team.BuildRaftTask.WoodForCompletion)
          teamInfo.RaftStatus = team.BuildRaftTask.WoodForCompletion+ "/" + team.BuildRaftTask.WoodForCompletion;
        else
          teamInfo.RaftStatus = team.BuildRaftTask.WoodGathered+ "/" + team.BuildRaftTask.WoodForCompletion;
      else
      {
        // Vague form shows a percentage, with a zero requirement treated as done so the division
        // is skipped: 30 of 50 gives 60%.
        if (team.BuildRaftTask.WoodGathered > team.BuildRaftTask.WoodForCompletion ||
            team.BuildRaftTask.WoodForCompletion==0)
          teamInfo.RaftStatus = "100%";
        else
          teamInfo.RaftStatus = (team.BuildRaftTask.WoodGathered*100/team.BuildRaftTask.WoodForCompletion)+"%";
      }
			
      // Only members that are IPlayer are included; because the name is the key, two members with
      // the same name leave one entry.
      foreach(IPlayer player in (team as IGroup).Members.OfType<IPlayer>())
      {
        PlayerData data = new PlayerData();
        data.Name = player.Name;
        data.Gold = player.GoldCollected.Value;
        data.Wood = player.WoodCollected.Value;
        
        teamInfo[data.Name] = data;
      }

      m_teamData[(team as IGroup).Name] = teamInfo;
    }
  } 
  
  #endregion
  public bool isInfoExpanded()
  {
    return expandedInfo;
  }

	/// <summary>
	/// Resets only on Repaint, so the count from one Repaint stays readable until the next.
	/// </summary>
	private void GUILayoutMouseTestClear()
	{
    if(Event.current.type == EventType.Repaint)
    {
      m_mouseOvers = 0;
    }
	}
	
  /// <summary>
  /// Must be called right after the element it tests, since GetLastRect refers to the most recent
  /// layout element. Counting happens only on Repaint, when the rectangles are final.
  /// </summary>
  private void GUILayoutMouseTest()
  {
    Event current = Event.current;
    
		if(current.type == EventType.Repaint)
		{
			if(GUILayoutUtility.GetLastRect().Contains(current.mousePosition))
			{
				m_mouseOvers += 1;
				return;
			}
		}
  }
  
	/// <summary>
	/// Reflects the most recently completed Repaint.
	/// </summary>
	public bool isMouseOverGui()
  {
    return m_mouseOvers > 0;
  }
  
  public bool isOtherTeamsInfoExpanded()
  {
    return expandedTeamsInfo;
    
  }
  
  public bool isPersonalInfoExpanded()
  {
    return expandedPersonalInfo;
  }
  
  public void changeCurrentTask(string newtask)
  {
    currentTask = newtask;
  }
  public string getCurrentTask()
  {
    return currentTask;
  }
  
  public int getTimeLeft()
  {
    return hoursLeft;
  }
  
  public float getEruptionBoxWidth()
  {
    return daysEruptionBoxWidth;
  }
  public float getEruptionBoxHeight()
  {
    return daysEruptionBoxHeight;
  }
  public float getBonusGold()
  {
    return bonusGold;
  }
  
  public int getDaysLeft()
  {
    return daysLeft;
  }
  
  public int getDaysPassed ()
  {
    return daysPassed;
  }
  
  /// <summary>
  /// Once play has ended, the mouse handlers return without changing the cursor or message.
  /// </summary>
  public void EndPlay()
  {
    endedPlay = true;
  }
  
  public void RestartPlay()
  {
    endedPlay = false;
  }
  
  public bool EndedPlay()
  {
    return endedPlay;
  }
  
  //updating the locale
  public string getCurrentLocale()
  {    
    return currentLocale;
  }
  
  public void updateLocale(string newLocale)
  {
    currentLocale = newLocale;
  }
  
  
  /// <summary>
  /// Returns whether the value differs from the stored one; passing the same 5 again returns false.
  /// </summary>
  public bool updateGold(int gold)
  {
    bool haschanged = collectedGold != gold;
    
    collectedGold = gold;
    return haschanged;
  }
  
  public bool updateWood(int wood)
  {
    bool haschanged = collectedWood != wood;
    collectedWood = wood;
    return haschanged;
  }
  
  public bool updateTime(int timeLeft)
  {
    bool haschanged = hoursLeft != timeLeft;
    
    hoursLeft = timeLeft;
    return haschanged;
  }
}
