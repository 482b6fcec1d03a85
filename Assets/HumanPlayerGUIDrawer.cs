/*
 * Runs the on-screen flow for a human-controlled player. A private state value picks which single
 * window Update ticks and DrawImplementation draws each frame, and every change of that state goes
 * through ChangeLoadingStage. ChangeLoadingStage can hold a requested state aside while a waiting
 * or voting window is still open. Initialized connects the camera, the mouse clicker, the HUD
 * buttons, a minigame loaded by reflection and each window's click events to handler methods. From
 * then on, changes start either from base-class overrides (day ends, votes, distributions, teams
 * leaving) or from those window callbacks, with mostRecentProposer shared between the proposal
 * handlers and the hierarchy vote screens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using System.Reflection;
using INVITE;
using ION.Agents;
using ION.Meta;
using INVITE.Configuration;

/// <summary>
/// Keeps one GameState at a time and maps game events and window clicks onto it; the windows
/// themselves are singletons reached through their Instance properties.
/// </summary>
public class HumanPlayerGUIDrawer : PlayerGUIDrawer
{

    /// <summary>
    /// Each member selects the window DrawImplementation draws. The names double as strings:
    /// ChangeLoadingStage stores Enum.GetName of a deferred state, and FinishedWaiting parses it
    /// back, so renaming a member changes those strings.
    /// </summary>
    private enum GameState : byte
    {
        Loading,
        Priming,
        StartPlay,
        Playing,
        MiniGame,
        MiniGameConfirm,
        EndingDay,
        TiredPlayer,
        ArrivedPlayer,
        LeftIsland,
        Waiting,
        Voting,
        ConfirmVoting,
        ShowObjective,
        DistributingResources,
        ChoosingPlayers,
        ShowScore,
    }
    /// <summary>
    /// Written only inside ChangeLoadingStage; until Initialized runs it holds Loading, the member
    /// with value 0.
    /// </summary>
    private GameState m_guiState;
    /// <summary>
    /// Turned on by EnableClicker and off by DisableClicker, which also start and end HUD play, so
    /// the clicker and the HUD stay in step.
    /// </summary>
    private MouseClicker m_mouseClicker;
    private MouseMover m_mouseMover;
    /// <summary>
    /// Name of the team member whose proposal a hierarchy vote shows. It is set to this player's
    /// own name when this player distributes or chooses, or to a teammate's name under hierarchy
    /// rules. The vote methods use it as a key into World.Instance.Agents, so it must name an agent
    /// by the time they run.
    /// </summary>
    protected string mostRecentProposer = string.Empty;

    public HumanPlayerGUIDrawer()
    {
    }
    /// <summary>
    /// Answers from the shared HUD, so clicks over any HUD element can be told apart from clicks in
    /// the world.
    /// </summary>
    public override bool IsMouseOverGUI
    {
        get { return GUIDisplay.Instance.isMouseOverGui(); }
    }

    public override void ClearMouseOver()
    {
        GUIDisplay.Instance.ClearMouseOver();
    }

    /// <summary>
    /// Setup happens in a fixed order. The clicker is found and pointed at the player and camp
    /// before the HUD handlers are added, the minigame is loaded, the camera starts orbiting, and
    /// the state moves to Waiting until ClearToStart.
    /// </summary>
    protected override void Initialized()
    {
        base.Initialized();

        // Looks the player's scene object up by the agent's name, so a GameObject with exactly
        // that name must exist.
        UnityPlayer unityPlayer = GameObject.Find(IONPlayer.Name).GetComponent<UnityPlayer>();
        m_mouseClicker = UnityEngine.Object.FindObjectOfType(typeof(MouseClicker)) as MouseClicker;
        m_mouseClicker.enabled = true;
        // The camp zone is passed in both of the first two zone slots.
        m_mouseClicker.Init(this, unityPlayer.getCampZone(), unityPlayer.getCampZone(), unityPlayer.transform, unityPlayer);


        m_mouseMover = UnityEngine.Object.FindObjectOfType(typeof(MouseMover)) as MouseMover;

        // Destroied removes these same three handlers; removing a freshly made delegate works
        // because C# delegates compare equal by target and method.
        GUIDisplay.Instance.OnInfoButtonClicked += new GUIDisplay.OnButtonClickCallback(OnInfoButtonClicked);
        GUIDisplay.Instance.OnHappyEmoteClicked += new GUIDisplay.OnButtonClickCallback(OnHappyAnimClicked);
        GUIDisplay.Instance.OnSadEmoteClicked += new GUIDisplay.OnButtonClickCallback(OnSadAnimClicked);

        // If the team or its campsite is not set, the exception skips both setPlayerCamp and
        // DisableClicker, so the clicker stays enabled from the line above.
        try
        {
            GUIDisplay.Instance.setPlayerCamp(IONPlayer.Team.CampSite.Name);
            DisableClicker();
        }
        catch (Exception)
        {
        }

        Type miniGameInterface = typeof(IMiniGame);
        // Loads every DLL path listed by the configuration. The query is deferred, so the
        // assemblies load only when a later query is enumerated.
        var dlls = from dll in GameConfiguration.GetMiniGameDlls()
                   select Assembly.LoadFile(dll) as Assembly;
        // Flattens all types of all loaded assemblies into one sequence.
        var dlltypes = from dll in dlls
                       from t in dll.GetTypes()
                       select t;

        var mgTypes = from t in dlltypes
                      where t != miniGameInterface && !t.IsAbstract && t.IsSubclassOf(miniGameInterface)
                      select t;


        // Picks the first type whose simple Name equals the configured MiniGame string;
        // enumerating it here is what loads the DLLs. With no match, minigame stays null.
        Type miniGameToUse = (from m in dlltypes where m.Name == Game.Instance.GameConfiguration.MiniGame select m).FirstOrDefault();
        if (miniGameToUse != null)
        {
            // The minigame type must have a public constructor taking exactly two uint values,
            // wood per time unit then gold per time unit; otherwise NotSupportedException is
            // thrown and setup stops here.
            Type[] constructorargs = { typeof(uint), typeof(uint) };
            object[] parameters = { Game.Instance.WoodPerTimeUnit, Game.Instance.GoldPerTimeUnit };

            var constructor = miniGameToUse.GetConstructor(constructorargs);
            if (constructor == null)
                throw new NotSupportedException("Couldn't load minigame " + miniGameToUse.Name + " from " + miniGameToUse.Assembly + ". Invalid constructor.");

            minigame = constructor.Invoke(parameters) as IMiniGame;
            // load minigame
            minigame.OkClicked += new Action<uint, uint, uint>(MiniGameDone);
            minigame.CancelClicked += new System.Action(CancelMinigame);
        }
        else
            minigame = null;

        // Builds the camera's first orbit target above the camp zone.
        GameObject my = GameObject.Find(this.IONPlayer.Name);
        UnityPlayer unity = my.GetComponent<UnityPlayer>();

        Transform lookat = unity.getCampZone().transform;
        // Because Transform is a reference, this raises the camp zone's own transform by scale.y
        // times controller height times 1.5. For example, scale 1 and height 2 raise it by 3
        // units.
        lookat.position = new Vector3(lookat.position.x,
            lookat.position.y + my.transform.localScale.y * my.GetComponent<CharacterController>().height * 1.5f,
            lookat.position.z);
        // The camera orbits this point until PrimingDone retargets it onto the player and stops
        // the orbit.
        m_mouseMover.ChangeTarget(lookat);
        m_mouseMover.AutomaticOrbitAround();

        // For each CampSite-tagged object, raft progress is hidden according to one of two
        // settings: one for this player's team and one for the others.
        GameObject[] campsites = GameObject.FindGameObjectsWithTag("CampSite");
        foreach (GameObject campsite in campsites)
        {
            // A site that throws, for example one without a CampZone or Site, is skipped without
            // stopping the loop for the rest.
            try
            {
                if (campsite.GetComponent<global::CampZone>().Site.TeamsAllowed.Contains(this.IONPlayer.Team))
                {
                    if (!Game.Instance.GameConfiguration.MyTeamRaftVisualFeedback)
                        campsite.GetComponent<global::CampZone>().HideRaftProgression();
                }
                else
                {
                    if (!Game.Instance.GameConfiguration.OtherTeamsRaftVisualFeedback)
                        campsite.GetComponent<global::CampZone>().HideRaftProgression();
                }
            }
            catch { }
        }

        // Shows "Loading..." until ClearToStart closes it and asks for Priming.
        ChangeLoadingStage(GameState.Waiting);
        GUIWaiting.Instance.Wait("Loading...");

        // The welcome window's OK runs PrimingDone first; PrimingDone then swaps this handler for
        // CloseObjectiveWindow, and Reset swaps it back.
        GUIPrimingMessage.Instance.OkClicked += new System.Action(PrimingDone);
        GUIMiniGameConfirm.Instance.OkClicked += new Action<uint, uint>(ApplyMinigamePlay);
        GUIMiniGameConfirm.Instance.BackClicked += new System.Action(EngageMiniGame);
        GUINewDayMessage.Instance.OkClicked += new System.Action(AdvanceDay);
        GUITiredMessage.Instance.OkClicked += new System.Action(RestartPlay);
        GUITiredMessage.Instance.GoToCampClicked += new System.Action(GoToCamp);
        // Both waiting windows report the name of the stage deferred by ChangeLoadingStage, or an
        // empty string, to FinishedWaiting.
        GUIWaiting.Instance.OkClicked += new Action<string>(FinishedWaiting);
        GUIWaitingVoting.Instance.OkClicked += new Action<string>(FinishedWaiting);
        GUIVoteToDecide.Instance.OkClicked += new Action<string>(Voted);
        GUIConfirmVoting.Instance.OkClicked += new Action<string>(FinishedVoting);
        GUIConfirmVoting.Instance.CancelClicked += new System.Action(Devote);
        GUIDistributeResources.Instance.OkClicked += new Action<GUIDistributeResources.ResourceToDistribute>(FinishedDistributing);
        GUIDistributeResources.Instance.AutomaticClicked += new Action<GUIDistributeResources.ResourceToDistribute, string>(FinishedAutomaticDistributing);
        GUIAbandonPlayers.Instance.OkClicked += new Action<List<string>>(AbandonPlayers);
        GUIAbandonPlayers.Instance.AutomaticClicked += new Action<string>(AbandonPlayersAutomatically);

        // Team feedback stays hidden until the player has confirmed the welcome window in
        // PrimingDone.
        GUIDisplay.Instance.DrawTeamsFeedback = false;
    }

    /// <summary>
    /// Closes the loading wait before asking for Priming. If the waiting window still reports
    /// waiting, Priming is stored as the missed stage and reached later through FinishedWaiting.
    /// </summary>
    public override void ClearToStart()
    {
        GUIWaiting.Instance.Done("Starting Game Session!");
        ChangeLoadingStage(GameState.Priming);
    }
    /// <summary>
    /// Pairs clicker input with HUD play; DisableClicker is the exact reverse.
    /// </summary>
    private void EnableClicker()
    {
        m_mouseClicker.enabled = true;
        GUIDisplay.Instance.RestartPlay();
    }

    private void DisableClicker()
    {
        m_mouseClicker.enabled = false;
        GUIDisplay.Instance.EndPlay();
    }

    /// <summary>
    /// Starts the next match of a rematch as the first one started: the HUD reads the players'
    /// values again, the score board forgets why the last match ended, and the welcome window
    /// opens, whose OK starts play.
    /// </summary>
    protected override void Reset()
    {
        GUIDisplay.Instance.loadPlayersInfo();
        GUIDisplay.Instance.changeCurrentTask("Gather Resources");
        GUIDisplay.Instance.IsHidden = false;
        GUIScore.Instance.Abandoned = false;
        GUIScore.Instance.LeftIsland = false;
        // Removing a delegate that is not subscribed does nothing, so this is harmless on a first
        // match. It restores PrimingDone as the OK handler, undoing the swap made in PrimingDone.
        GUIPrimingMessage.Instance.OkClicked -= new System.Action(CloseObjectiveWindow);
        GUIPrimingMessage.Instance.OkClicked += new System.Action(PrimingDone);
        GUIPrimingMessage.Instance.TopLabel = "Welcome";
        GUIPrimingMessage.Instance.WindowOffset = new RectOffset(0, 0, 0, 40);
        ChangeLoadingStage(GameState.Priming);
    }

    /// <summary>
    /// Removes only the three HUD button handlers that Initialized added.
    /// </summary>
    protected override void Destroied()
    {
        base.Destroied();
        GUIDisplay.Instance.OnInfoButtonClicked -= new GUIDisplay.OnButtonClickCallback(OnInfoButtonClicked);
        GUIDisplay.Instance.OnHappyEmoteClicked -= new GUIDisplay.OnButtonClickCallback(OnHappyAnimClicked);
        GUIDisplay.Instance.OnSadEmoteClicked -= new GUIDisplay.OnButtonClickCallback(OnSadAnimClicked);
    }

    #region Choosing Players distribution functions

    /// <summary>
    /// Fills the choose-who-to-abandon window with the members not yet kicked and three automatic
    /// methods.
    /// </summary>
    private void LoadTeammatesRaftDistribution()
    {
        List<string> playernames = new List<string>();
        foreach (Player player in IONPlayer.Team.Members)
        {
            // Kicked members are not offered as candidates.
            if (!player.WasKicked.Value)
                playernames.Add(player.Name);
        }

        List<string> algscheNames = new List<string>();
        // Whichever of these names the player picks for an automatic choice comes back through
        // AutomaticClicked to AbandonPlayersAutomatically.
        algscheNames.Add("ByMostGold");
        algscheNames.Add("ByMostWood");
        algscheNames.Add("ByRandom");

        // The number to leave behind counts all members, kicked ones included, minus the raft's
        // capacity: 5 members with 3 places gives 2.
        GUIAbandonPlayers.Instance.SetUp(playernames, algscheNames, IONPlayer.Team.Members.Count() - (int)IONPlayer.Team.NPlayersFit);

    }
    #endregion


    #region Ditribution functions

    
    /// <summary>
    /// Fills the distribution window with the non-kicked teammates, every
    /// RaftRewardDistributionFunction name, and the team's raft bonus as the amount to share.
    /// </summary>
    private void LoadRaftBonusDistribution()
    {
        List<string> teammateNames = new List<string>();
        foreach (Player player in IONPlayer.Team.Members)
        {
            if (!player.WasKicked.Value)
                teammateNames.Add(player.Name);
        }

        List<string> algscheNames = new List<string>();
        foreach (string name in Enum.GetNames(typeof(RaftRewardDistributionFunction)))
            algscheNames.Add(name);
        GUIDistributeResources.Instance.SetUp(GUIDistributeResources.ResourceToDistribute.RaftBonus, teammateNames, algscheNames, IONPlayer.Team.RaftBonus.Value);

    }
    #endregion

    /// <summary>
    /// Only three states need per-frame work; all the others are just drawn. StartPlay lasts a
    /// single frame: it enables the clicker and moves on to Playing.
    /// </summary>
    public override void Update()
    {
        switch (m_guiState)
        {
            case GameState.StartPlay:
                EnableClicker();
                ChangeLoadingStage(GameState.Playing);
                break;
            case GameState.Priming:
                GUIPrimingMessage.Instance.update();
                break;
            case GameState.Waiting:
                GUIWaiting.Instance.Update();
                break;
        }
    }

#region MiniGame Related Functions
    /// <summary>
    /// The game-side start of a minigame goes straight to EngageMiniGame, which is also the confirm
    /// window's Back action.
    /// </summary>
    public override void MiniGameStarted()
    {
        EngageMiniGame();
    }
    /// <summary>
    /// Set in Initialized; null when no loaded type matched the configured name.
    /// </summary>
    private IMiniGame minigame;

    /// <summary>
    /// With no hours left today, the minigame action is stopped and the state is left as it was.
    /// Otherwise the HUD is hidden and input is disabled, the minigame gets the remaining hours,
    /// and the game-side action is paused until ApplyMinigamePlay resumes it.
    /// </summary>
    public void EngageMiniGame()
    {
        if (IONPlayer.TimeLeftToday.Value == 0)
        {
            this.IONPlayer.MiniGamePlayer.Stop();
            return;
        }
        GUIDisplay.Instance.IsHidden = true;
        m_mouseMover.ActivateIslandView();
        DisableClicker();
        GUIDisplay.Instance.ClearMouseOver();

        minigame.PlayMinigame(IONPlayer.TimeLeftToday.Value);

        ChangeLoadingStage(GameState.MiniGame);
        this.IONPlayer.MiniGamePlayer.Pause();

    }

    /// <summary>
    /// Prepares the confirm window from the minigame's result. The hours left are the reported
    /// hours minus wood and gold hours: 8 left, 3 on wood and 2 on gold gives 3.
    /// </summary>
    public void MiniGameDone(uint hoursSpendGold, uint hoursSpendWood, uint hoursLeft)
    {
        GUIMiniGameConfirm.Instance.hoursSpendWood = hoursSpendWood;
        GUIMiniGameConfirm.Instance.hoursSpendGold = hoursSpendGold;
        GUIMiniGameConfirm.Instance.woodCollectedPerHour = Game.Instance.WoodPerTimeUnit;
        GUIMiniGameConfirm.Instance.goldCollectedPerHour = Game.Instance.GoldPerTimeUnit;
        GUIMiniGameConfirm.Instance.hoursLeft = (hoursLeft - hoursSpendWood - hoursSpendGold);
        // The wood still collectible is the game's maximum minus what the team has already
        // gathered for the raft.
        GUIMiniGameConfirm.Instance.woodCollectible = Game.Instance.MaxWoodCollectable - IONPlayer.Team.BuildRaftTask.WoodGathered;
        // For a minigame whose type name contains "Hex", fewer than 3 remaining hours count as
        // none: 2 becomes 0.
        if (minigame.GetType().Name.Contains("Hex") && GUIMiniGameConfirm.Instance.hoursLeft < 3)
        {
            GUIMiniGameConfirm.Instance.hoursLeft = 0;
        }
        ChangeLoadingStage(GameState.MiniGameConfirm);
    }

    /// <summary>
    /// The confirm window hands over gold then wood, while ApplyPlay takes wood then gold, hence
    /// the swapped order. The action resumes, and MiniGamePlayed later closes the "Collecting
    /// Resources" wait.
    /// </summary>
    public void ApplyMinigamePlay(uint timeSpentGold, uint timeSpentWood)
    {
        this.IONPlayer.MiniGamePlayer.ExecutingAction.ApplyPlay(timeSpentWood, timeSpentGold);
        this.IONPlayer.MiniGamePlayer.Resume();
        GUIWaiting.Instance.Wait("Collecting Resources");
        ChangeLoadingStage(GameState.Waiting);
    }

    /// <summary>
    /// Success is judged by the day's hours being used up. If any remain, the player is told to try
    /// again and play resumes.
    /// </summary>
    public override void MiniGamePlayed()
    {
        if (IONPlayer.TimeLeftToday.Value == 0)
        {
            GUIWaiting.Instance.Done("Resources collected successfully");
            FinishMinigame();
        }
        else
        {
            GUIWaiting.Instance.Done("Resources were not collected.\n Please try again.");
            m_mouseMover.SmoothActivateIslandView();
            RestartPlay();
        }
    }
    /// <summary>
    /// Shows the tired window, then, for a "Hex" minigame, writes the confirm window's remaining
    /// hours back into TimeLeftToday, so unspent hours carry over.
    /// </summary>
    public void FinishMinigame()
    {
        playerTired();
        GUIDisplay.Instance.changeCurrentTask("Return to Campsite");
        m_mouseMover.SmoothActivateIslandView();
        if (minigame.GetType().Name.Contains("Hex"))
        {
            IONPlayer.TimeLeftToday.SetValue(GUIMiniGameConfirm.Instance.hoursLeft);
        }
    }

    /// <summary>
    /// Stops the paused minigame action without applying anything and returns to play.
    /// </summary>
    public void CancelMinigame()
    {
        m_mouseMover.SmoothActivateIslandView();
        this.IONPlayer.MiniGamePlayer.Stop();
        RestartPlay();
    }
#endregion


#region Restart Functions
    /// <summary>
    /// Entering StartPlay lets the next Update re-enable the clicker and go to Playing.
    /// </summary>
    public void RestartPlay()
    {
        GUIDisplay.Instance.IsHidden = false;
        ChangeLoadingStage(GameState.StartPlay);
    }

    /// <summary>
    /// Sends the player's mover toward the team's campsite, then resumes play while it walks.
    /// </summary>
    public void GoToCamp()
    {
        this.IONPlayer.Mover.Start(new MoveTo(IONPlayer.Team.CampSite));
        RestartPlay();
    }
#endregion
    /// <summary>
    /// Returns the camera to the island, blocks world clicks and shows the tired window, whose
    /// buttons lead to RestartPlay or GoToCamp.
    /// </summary>
    public void playerTired()
    {
        m_mouseMover.SmoothActivateIslandView();
        DisableClicker();
        GUIDisplay.Instance.ClearMouseOver();
        ChangeLoadingStage(GameState.TiredPlayer);
    }

    #region End Day functions
    /// <summary>
    /// Once the score is showing it stays on screen. Otherwise the day-end window switches to this
    /// player's day-end view and lists who is still playing.
    /// </summary>
    public override void MyDayEnded()
    {
        base.MyDayEnded();
        if(m_guiState == GameState.ShowScore)
            return;

        DisableClicker();
        GUIDisplay.Instance.ClearMouseOver();
        GUINewDayMessage.Instance.ShowMyDayEnd();
        GUINewDayMessage.Instance.UpdateWaitingPlayers();
        ChangeLoadingStage(GameState.ArrivedPlayer);
    }

    /// <summary>
    /// The waiting list is refreshed only while the day-end window is open and waiting for the next
    /// day to begin.
    /// </summary>
    public override void PlayerAdvancedDay(IPlayer player)
    {
        base.PlayerAdvancedDay(player);
        if (m_guiState == GameState.EndingDay)
        {
            if (GUINewDayMessage.Instance.State == GUINewDayMessage.GUIState.WaitForDayBegin)
            {
                GUINewDayMessage.Instance.UpdateWaitingPlayers();
            }
        }
    }
    /// <summary>
    /// Refreshes the list of players still out while this player has already arrived.
    /// </summary>
    public override void PlayerEndedDay(string player)
    {
        base.PlayerEndedDay(player);
        if (m_guiState == GameState.ArrivedPlayer)
        {
            GUINewDayMessage.Instance.UpdateWaitingPlayers();
        }
    }
#endregion

    #region Day Functions

    /// <summary>
    /// Each new day starts through StartPlay so the clicker comes back on, with the task reset to
    /// gathering.
    /// </summary>
    protected override void BeginDay()
    {
        ChangeLoadingStage(GameState.StartPlay);
        GUIDisplay.Instance.changeCurrentTask("Gather Resources");
        m_mouseMover.SmoothActivateIslandView();
    }

    /// <summary>
    /// A team that has left the island gets no day-end window, and its state stays LeftIsland.
    /// </summary>
    protected override void EndDay()
    {
        if (m_guiState == GameState.LeftIsland)
        {
            return;
        }

        DisableClicker();
        GUIDisplay.Instance.ClearMouseOver();
        GUINewDayMessage.Instance.ShowDayEnd(Island.Instance.CurrentDay, IONPlayer);
        ChangeLoadingStage(GameState.EndingDay);
    }

    /// <summary>
    /// The new-day window's OK only marks this player ready; the state does not change here.
    /// </summary>
    public void AdvanceDay()
    {
        base.IONPlayer.IsReadyToStartDay.Value = true;
    }

    /// <summary>
    /// Builds a flat list of four entries per player: name ("ME" for this player), team name, gold
    /// collected and score. Two teams of two players give 16 entries, in team order and then member
    /// order.
    /// </summary>
    public void LoadScore()
    {

        ArrayList playerResults = new ArrayList();
        // Only members that are IPlayer are counted, because OfType filters out the rest.
        foreach (Team team in Game.Instance.Teams)
            foreach (IPlayer player in team.Members.OfType<IPlayer>())
            {
                if (player.Name.Equals(this.IONPlayer.Name)) // This player? send a string
                    playerResults.Add("ME");
                else
                    playerResults.Add(player.Name);

                playerResults.Add(player.Team.Name);
                playerResults.Add(player.GoldCollected.Value);
                playerResults.Add(player.Score);
            }

        GUIScore.Instance.LoadEndGame(playerResults);
    }
#endregion

#region DistributionOfBonus

    /// <summary>
    /// Blocks world input. A bonus decision is started only when the team's players fit on the
    /// raft.
    /// </summary>
    protected override void RaftCompleted()
    {
        DisableClicker();
        GUIDisplay.Instance.ClearMouseOver();

        GUIDisplay.Instance.EndPlay();


        if (IONPlayer.Team.PlayersFit)
        {
            DistributeBonus();
        }
    }


    /// <summary>
    /// Picks the window for sharing the raft bonus from the configured rule. Automatic needs no
    /// input, all three hierarchy rules use the same proposal vote, and an unknown rule is only
    /// logged.
    /// </summary>
    void DistributeBonus()
    {
        RaftRewardDistributionRule rule = Game.Instance.GameConfiguration.DistributionRule;

        if (rule == RaftRewardDistributionRule.Automatic)
            return;
        else if (rule == RaftRewardDistributionRule.VoteForBonusMethod)
            VoteOverBonusMethod();
        else if (rule == RaftRewardDistributionRule.VoteForBonusMethod)
            ; //distribute by a random player (as this will be instantaneous we wont do things here)
        else if (rule == RaftRewardDistributionRule.VoteForBonusLeader)
            VoteOverBonusLeader();
        else if (rule == RaftRewardDistributionRule.VoteForBonusHierarchyByGold)
            VoteOverBonusLeaderHiarchy();
        else if (rule == RaftRewardDistributionRule.VoteForBonusHierarchyByWood)
            VoteOverBonusLeaderHiarchy();
        else if (rule == RaftRewardDistributionRule.VoteForBonusHierarchyByPopularity)
            VoteOverBonusLeaderHiarchy();
        else
            Debug.LogError("wrong reward distribution rule: " + rule);
    }
    #region all voting over decision to distribute bonus through a certain method

    /// <summary>
    /// The options shown come from the running Voter action, and the window shows the raft bonus
    /// amount.
    /// </summary>
    void VoteOverBonusMethod()
    {
        List<string> bonusDistAlgNames = new List<string>();
        foreach (string name in Enum.GetNames(typeof(RaftRewardDistributionFunction)))
            bonusDistAlgNames.Add(name);

        GUIVoteToDecide.Instance.loadBonusMethodVoting(IONPlayer.Team.RaftBonus.Value,
                                                       this.IONPlayer.Voter.ExecutingAction.Options);
        ChangeLoadingStage(GameState.Voting);
    }

    /// <summary>
    /// Counts the members not yet kicked and asks the team to vote off that count minus the raft
    /// capacity: 4 remaining with 3 places means 1.
    /// </summary>
    void VoteOverAbandonDemoc()
    {
        List<string> castoffSet = new List<string>();
        uint count = 0;
        foreach (Player player in IONPlayer.Team.Members)
        {
            if (!player.WasKicked.Value)
            {
                castoffSet.Add(player.Name);
                count++;
            }
        }

        GUIVoteToDecide.Instance.loadKickPlayerDemocVoting(count - IONPlayer.Team.NPlayersFit,
                                                       this.IONPlayer.Voter.ExecutingAction.Options);
        ChangeLoadingStage(GameState.Voting);
    }

    /// <summary>
    /// Same count as the democratic vote, but loads the window for electing one player who chooses.
    /// </summary>
    void VoteOverAbandonAuth()
    {
        List<string> castoffSet = new List<string>();
        uint count = 0;
        foreach (Player player in IONPlayer.Team.Members)
        {
            if (!player.WasKicked.Value)
            {
                castoffSet.Add(player.Name);
                count++;
            }
        }

        GUIVoteToDecide.Instance.loadKickPlayerAuthVoting(count - IONPlayer.Team.NPlayersFit,
                                                       this.IONPlayer.Voter.ExecutingAction.Options);
        ChangeLoadingStage(GameState.Voting);
    }

    /// <summary>
    /// Shows the proposer's latest chosen players and automatic choice for approval; the proposer
    /// is looked up through mostRecentProposer and must be a Player.
    /// </summary>
    void VoteOverAbandonAuthHiarchy()
    {
        Player votingplayer = (Player)World.Instance.Agents[mostRecentProposer];
        // Motive must be the exact name of a Voter.VotingReason member, or Enum.Parse throws.
        Voter.VotingReason votingfor = (Voter.VotingReason)Enum.Parse(typeof(Voter.VotingReason), IONPlayer.Voter.ExecutingAction.Motive);

        GUIVoteToDecide.Instance.loadKickPlayerHiarchVoting(votingplayer.PlayerChooser.latestchosenplayers,
                                                            votingplayer.PlayerChooser.automaticChoice, votingfor,
                                                       this.IONPlayer.Voter.ExecutingAction.Options);
        ChangeLoadingStage(GameState.Voting);
    }


    void VoteOverBonusLeader()
    {

        GUIVoteToDecide.Instance.loadBonusPlayerVoting(IONPlayer.Team.RaftBonus.Value,
                                                       this.IONPlayer.Voter.ExecutingAction.Options);
        ChangeLoadingStage(GameState.Voting);
    }

    /// <summary>
    /// Shows the proposer's bonus split and distribution function for approval, labelled with the
    /// current Motive.
    /// </summary>
    void VoteOverBonusLeaderHiarchy()
    {
        Player votingplayer = (Player)World.Instance.Agents[mostRecentProposer];
        Voter.VotingReason motive = (Voter.VotingReason)Enum.Parse(typeof(Voter.VotingReason), IONPlayer.Voter.ExecutingAction.Motive);

        GUIVoteToDecide.Instance.loadBonusPlayerHiarch(votingplayer.BonusDistributer.bonusdistribution,
                                                            votingplayer.BonusDistributer.distribfunc,
                                                            motive,
                                                       this.IONPlayer.Voter.ExecutingAction.Options);
        ChangeLoadingStage(GameState.Voting);
    }
    #endregion

    void VoteOverLeavingIsland()
    {
        GUIVoteToDecide.Instance.loadLeaveIslandVoting();
        ChangeLoadingStage(GameState.Voting);
    }
    #endregion

    #region Score happens after every other detail is done
    /// <summary>
    /// Returns early while a voting, choosing or distributing window is open, so the score never
    /// covers a pending decision.
    /// </summary>
    protected override void EndGameImplementation()
    {
        if (m_guiState == GameState.Voting ||
            m_guiState == GameState.ConfirmVoting ||
            m_guiState == GameState.ChoosingPlayers ||
            m_guiState == GameState.DistributingResources)
            return;

        // When the raft is built and this non-kicked player scored nothing, or the team does not
        // fit, and rafts leave at the eruption, RaftCompleted runs first. If it opens a vote, the
        // ShowScore request below arrives in Voting, so it is stored as a missed stage instead.
        if ((IONPlayer.Team.BuildRaftTask.IsCompleted.Value && IONPlayer.Score == 0 && !IONPlayer.WasKicked.Value) ||
            !IONPlayer.Team.PlayersFit)
        {
            if (Game.Instance.GameConfiguration.LeavingIslandTime == IslandLeaveTime.AtEruption)
                RaftCompleted();
        }

        DisableClicker();
        GUIDisplay.Instance.ClearMouseOver();
        GUIDisplay.Instance.IsHidden = true;
        
        LoadScore();
        ChangeLoadingStage(GameState.ShowScore);
    }
    #endregion

    /// <summary>
    /// Runs when the priming window's OK is clicked after PrimingDone, that is, when closing the
    /// objective view. Play resumes, unless the team's LeftIsland value is above 1, in which case
    /// the state goes to LeftIsland.
    /// </summary>
    private void CloseObjectiveWindow()
    {
        if (this.IONPlayer.Team.LeftIsland.Value > 1)
        {
            ChangeLoadingStage(GameState.LeftIsland);
        }
        else
        {
            ChangeLoadingStage(GameState.StartPlay);
        }
        GUIDisplay.Instance.ClearMouseOver();
    }

    /// <summary>
    /// Runs once per match on the welcome window's OK. It turns the window into the objective
    /// window by swapping its handler, title and offset. The camera then follows the player from 6
    /// units up, and the Server-tagged object is told to start the agents.
    /// </summary>
    private void PrimingDone()
    {
        GUIDisplay.Instance.DrawTeamsFeedback = true;
        GUIPrimingMessage.Instance.OkClicked -= new System.Action(PrimingDone);
        GUIPrimingMessage.Instance.OkClicked += new System.Action(CloseObjectiveWindow);
        GUIPrimingMessage.Instance.TopLabel = "Remembering How to Play";
        GUIPrimingMessage.Instance.WindowOffset = new RectOffset(10, 10, 20, 20);

        ChangeLoadingStage(GameState.StartPlay);
        m_mouseMover.ChangeTarget(GameObject.Find(this.IONPlayer.Name).transform, Vector3.up * 6); //6f is most certainly a hacky way of setting the view
        m_mouseMover.StopOrbitingAround();
        m_mouseMover.SmoothActivateIslandView();

        // MAKE SERVER START THE GAME SINCE WE ARE READY FOR IT (Human players)
        GameObject.FindGameObjectWithTag("Server").GetComponent<ServerSimulationUpdate>().CallAgentsToStart();

        GUIDisplay.Instance.IsHidden = false;
    }
    
    #region Voting section
    /// <summary>
    /// Branches on the reason stored in the vote window rather than on the running action. Each
    /// case sets the follow-up message, and the clicker is re-enabled afterwards in every case.
    /// </summary>
    public override void VoteSucceeded(string voted)
    {
        GUIWaiting.Instance.Done("Vote processed successfully, result:\n " + voted);
        switch (GUIVoteToDecide.Instance.votingfor)
        {
            case Voter.VotingReason.AbandonPlayerAuth:
                if (this.IONPlayer.Name.Equals(voted))
                    GUIWaiting.Instance.Wait("You have been selected to choose who to leave behind.");
                else
                    GUIWaiting.Instance.Wait(voted + " is selecting the teammates to leave behind.");
                break;
            // If this player is voted off, the score screen is flagged as abandoned. Otherwise
            // bonus distribution follows, provided the remaining players fit.
            case Voter.VotingReason.AbandonPlayerDemoc:
                if (this.IONPlayer.Name.Equals(voted))
                {
                    ChangeLoadingStage(GameState.Waiting);
                    GUIWaiting.Instance.Wait("Your team has decided to abandon you on the island.\n You will be engulfed in lava and die a horrible death.");
                    GUIScore.Instance.Abandoned = true;
                }
                else
                {
                    ChangeLoadingStage(GameState.Waiting);
                    GUIWaiting.Instance.Done(voted + " was chosen to be abandoned.");
                    if (IONPlayer.Team.PlayersFit)
                    {
                        DistributeBonus();
                    }
                }
                break;
            case Voter.VotingReason.LeaveIsland:
                // Only a result other than "Leave" is handled here; m_canVoteToLeave is set back
                // to true.
                if (!voted.Equals("Leave"))
                {
                    GUIWaiting.Instance.Done("It has been decided your team will not be leaving the island yet.");
                    m_canVoteToLeave = true;
                }
                break;
            case Voter.VotingReason.BonusDistributionMethod:
                break;
            case Voter.VotingReason.BonusDistributionLeader:
                if (this.IONPlayer.Name.Equals(voted))
                    GUIWaiting.Instance.Wait("You have been selected to distribute the raft bonus.");
                else
                    GUIWaiting.Instance.Wait("Wait for " + voted + " to finish distributing the raft bonus.");
                break;
        }
        EnableClicker();
    }

    /// <summary>
    /// The failure reason is read from the result string: any text containing "Blank", or exactly
    /// "Leave" or "Stay". Any other string leaves the waiting message as it is.
    /// </summary>
    public override void VoteFailed(string voted)
    {
        base.VoteFailed(voted);
        if (voted.Contains("Blank"))
        {
            GUIWaiting.Instance.Done("Vote Failed on account of too many Blank votes.\n Wait for another voting session.");
        }
        else if (voted.Equals("Leave") || voted.Equals("Stay"))
        {
            GUIWaiting.Instance.Done("Vote Failed on account of no majority supported choice.\n \n Wait for another voting session.");
        }
        EnableClicker();
    }

    #endregion

    #region Island Leaving Functions
    /// <summary>
    /// Ends this team's play and animates its raft. The game ends if the eruption day has come or
    /// every raft has left; otherwise this player waits for the other teams.
    /// </summary>
    private void LoadRafterEnd()
    {
        GUIDisplay.Instance.EndPlay();
        GUIScore.Instance.LeftIsland = true;
        RaftLeaving(IONPlayer.Team);
        GUIWaiting.Instance.Done();
        ChangeLoadingStage(GameState.LeftIsland);
        GUIDisplay.Instance.changeCurrentTask("No more tasks!");
        m_mouseMover.SmoothActivateIslandView();

        if (Island.Instance.DaysLeftToEruption.Value <=0 || CheckIfAllRaftsLeftIsland())
        {
            EndGame();
        }
        else
        {
            WaitForOtherTeams();
        }
    }
    #endregion

    #region Round a player can leave
    /// <summary>
    /// Closes both waiting windows, then opens the vote window matching the running action's
    /// Motive. The Motive must equal a VotingReason name exactly or Enum.Parse throws; any reason
    /// not listed leaves the state unchanged.
    /// </summary>
    public override void OnVoting()
    {
        GUIWaiting.Instance.Done();
        GUIWaitingVoting.Instance.Done();

        Voter.VotingReason votingfor = (Voter.VotingReason)Enum.Parse(typeof(Voter.VotingReason), IONPlayer.Voter.ExecutingAction.Motive);
        switch (votingfor)
        {
            case Voter.VotingReason.AbandonPlayerAuth:
                VoteOverAbandonAuth();
                break;
            case Voter.VotingReason.AbandonPlayerDemoc:
                VoteOverAbandonDemoc();
                break;
            case Voter.VotingReason.BonusDistributionMethod:
                VoteOverBonusMethod();
                break;
            case Voter.VotingReason.BonusDistributionLeader:
                VoteOverBonusLeader();
                break;
            case Voter.VotingReason.AbandonPlayerAuthByGold:
                VoteOverAbandonAuthHiarchy();
                break;
            case Voter.VotingReason.AbandonPlayerAuthByWood:
                VoteOverAbandonAuthHiarchy();
                break;
            case Voter.VotingReason.AbandonPlayerAuthByPopularity:
                VoteOverAbandonAuthHiarchy();
                break;
            case Voter.VotingReason.BonusDistributionLeaderByGold:
                VoteOverBonusLeaderHiarchy();
                break;
            case Voter.VotingReason.BonusDistributionLeaderByWood:
                VoteOverBonusLeaderHiarchy();
                break;
            case Voter.VotingReason.BonusDistributionLeaderByPopularity:
                VoteOverBonusLeaderHiarchy();
                break;
            case Voter.VotingReason.LeaveIsland:
                VoteOverLeavingIsland();
                break;
        }

        DisableClicker();
        GUIDisplay.Instance.ClearMouseOver();
    }

    /// <summary>
    /// This player proposes the split, so it records itself as proposer before the distribution
    /// window opens.
    /// </summary>
    public override void OnBonusDistributing()
    {
        GUIWaiting.Instance.Done();
        DisableClicker();
        GUIDisplay.Instance.ClearMouseOver();
        mostRecentProposer = IONPlayer.Name;
        LoadRaftBonusDistribution();
        ChangeLoadingStage(GameState.DistributingResources);
    }

    /// <summary>
    /// Records this player as proposer, then opens the window for choosing whom to leave behind.
    /// </summary>
    public override void OnPlayerChoosing()
    {
        GUIWaiting.Instance.Done();
        DisableClicker();
        GUIDisplay.Instance.ClearMouseOver();
        mostRecentProposer = IONPlayer.Name;
        LoadTeammatesRaftDistribution();
        ChangeLoadingStage(GameState.ChoosingPlayers);
    }

    #endregion
    #region Votes subsection
    
    /// <summary>
    /// ConfirmVoting may move to Waiting, so the "Processing Votes" wait is set up before the vote
    /// is applied.
    /// </summary>
    public void FinishedVoting(string choice)
    {
        GUIWaiting.Instance.Wait("Processing Votes");
        ChangeLoadingStage(GameState.Waiting);
        this.IONPlayer.Voter.ExecutingAction.ApplyVote(choice);
    }

    /// <summary>
    /// Going back from the confirm window to Voting is one of the two moves ConfirmVoting allows.
    /// </summary>
    public void Devote()
    {
        ChangeLoadingStage(GameState.Voting);
    }

    /// <summary>
    /// ConfirmVoting is the only state Voting may move to; the choice is kept for the confirm
    /// window to show.
    /// </summary>
    public void Voted(string choice)
    {
        ChangeLoadingStage(GameState.ConfirmVoting);
        GUIConfirmVoting.Instance.choice = choice;
    }
    #endregion

    /// <summary>
    /// Three cases defer a request instead of applying it: Waiting while the waiting window is
    /// still waiting, Voting to anything but ConfirmVoting, and ConfirmVoting to anything but
    /// Waiting or Voting. A deferred stage's name is stored in both waiting windows. For example,
    /// StartPlay requested during Voting becomes "StartPlay", applied later by FinishedWaiting.
    /// </summary>
    private void ChangeLoadingStage(GameState newstage)
    {

        if ((m_guiState == GameState.Waiting && GUIWaiting.Instance.IsWaiting()) ||
            (m_guiState == GameState.Voting && newstage != GameState.ConfirmVoting) ||
            (m_guiState == GameState.ConfirmVoting && (newstage != GameState.Waiting && newstage != GameState.Voting)))
        {
            GUIWaiting.Instance.missedGameStage = Enum.GetName(typeof(GameState), newstage);
            GUIWaitingVoting.Instance.missedGameStage = Enum.GetName(typeof(GameState), newstage);
        }
        else
        {
            m_guiState = newstage;
        }
    }

    /// <summary>
    /// An empty name goes to Playing, not StartPlay, so the clicker is not switched back on by
    /// Update. Any other name must be a GameState member name, or Enum.Parse throws.
    /// </summary>
    private void FinishedWaiting(string stage) {

        if (stage.Length > 0)
        {
            ChangeLoadingStage((GameState)((byte)(Enum.Parse(typeof(GameState), stage))));
        }
        else
        {
            ChangeLoadingStage(GameState.Playing);
        }
    }

    /// <summary>
    /// Another team's name only animates that team's raft; Single throws unless exactly one team
    /// has that name. For this player's own team, an open wait is closed with an escape or
    /// left-behind message before LoadRafterEnd.
    /// </summary>
    public override void TeamLeavingIsland(string teamname)
    {
        if (!IONPlayer.Team.Name.Equals(teamname))
        {
            RaftLeaving(Game.Instance.Teams.Single(team => team.Name.Equals(teamname)));
        }
        else
        {
            if (m_guiState == GameState.Waiting)
            {
                if (!this.IONPlayer.WasKicked.Value)
                {
                    GUIWaiting.Instance.Done("Operation Completed\n Escaping Island!");
                }
                else
                {
                    GUIWaiting.Instance.Done("Operation Completed\n You have been left behind!");
                }
            }
            LoadRafterEnd();
        }
    }


    /// <summary>
    /// Only RaftBonus applies the chosen method; TeamGold does nothing, yet both show the wait.
    /// </summary>
    private void FinishedAutomaticDistributing(GUIDistributeResources.ResourceToDistribute resource, string method)
    {
        switch (resource)
        {
            case GUIDistributeResources.ResourceToDistribute.RaftBonus:
                IONPlayer.BonusDistributer.ExecutingAction.ApplyDistribution(method);
                break;
            case GUIDistributeResources.ResourceToDistribute.TeamGold:
                break;
        }
        GUIWaiting.Instance.Wait("Applying Distribution.");
        ChangeLoadingStage(GameState.Waiting);
    }
    /// <summary>
    /// Applies the amounts the player entered in the distribution window, then waits.
    /// </summary>
    private void FinishedDistributing(GUIDistributeResources.ResourceToDistribute resource)
    {
        switch (resource)
        {
            case GUIDistributeResources.ResourceToDistribute.RaftBonus:
                IONPlayer.BonusDistributer.ExecutingAction.ApplyDistribution(GUIDistributeResources.Instance.distributedResources);
                break;
            case GUIDistributeResources.ResourceToDistribute.TeamGold:
                break;
        }
        GUIWaiting.Instance.Wait("Applying Distribution.");
        ChangeLoadingStage(GameState.Waiting);
    }

    /// <summary>
    /// Waiting is entered before the selection is applied, so the result handlers find the wait
    /// already open.
    /// </summary>
    private void AbandonPlayers(List<string> playerstoabandon)
    {
        GUIWaiting.Instance.Wait("Applying Decision.");
        ChangeLoadingStage(GameState.Waiting);
        IONPlayer.PlayerChooser.ExecutingAction.ApplySelection(playerstoabandon);
    }

    /// <summary>
    /// The name of the chosen automatic method is applied; the list made here is not passed on.
    /// </summary>
    private void AbandonPlayersAutomatically(string method)
    {
        GUIWaiting.Instance.Wait("Applying Decision.");
        ChangeLoadingStage(GameState.Waiting);
        List<string> playerstobeabandoned = new List<string>();
        IONPlayer.PlayerChooser.ExecutingAction.ApplySelection(method);
    }

    public override void OtherVoted() { }

    public override void BonusDistributed()
    {
        GUIWaiting.Instance.Done();
    }

    /// <summary>
    /// If this player is among the kicked, the score screen is flagged as abandoned. Otherwise
    /// DistributeBonus is called directly.
    /// </summary>
    public override void PlayersKicked(List<string> kicked)
    {
        GUIWaiting.Instance.Done();
        if (kicked.Contains(IONPlayer.Name))
        {
            ChangeLoadingStage(GameState.Waiting);
            GUIWaiting.Instance.Wait("Your team has decided to abandon you on the island.\n You will be engulfed in lava and die a horrible death.");
            GUIScore.Instance.Abandoned = true;
        }
        else
        {
            ChangeLoadingStage(GameState.Waiting);
            GUIWaiting.Instance.Done("Done!");
            DistributeBonus();
        }
    }

    /// <summary>
    /// Ignores other teams. Under a hierarchy bonus rule, the distributor becomes the proposer
    /// whose split the next vote shows.
    /// </summary>
    public override void OtherBonusDistributed(string distributor)
    {
        Player player = (Player)World.Instance.Agents[distributor];
        if (!player.Team.Name.Equals(IONPlayer.Team.Name))
            return;

        if (Game.Instance.RaftRewardDistributionRule == RaftRewardDistributionRule.VoteForBonusHierarchyByGold ||
            Game.Instance.RaftRewardDistributionRule == RaftRewardDistributionRule.VoteForBonusHierarchyByWood ||
            Game.Instance.RaftRewardDistributionRule == RaftRewardDistributionRule.VoteForBonusHierarchyByPopularity)
            mostRecentProposer = distributor;
    }

    /// <summary>
    /// Ignores other teams. Under a hierarchy abandonment rule, the kicker becomes the proposer
    /// whose choice the next vote shows.
    /// </summary>
    public override void OtherPlayersKicked(string kicker)
    {
        Player player = (Player)World.Instance.Agents[kicker];
        if (!player.Team.Name.Equals(IONPlayer.Team.Name))
            return;

        if (Game.Instance.PlayerAbandonmentRule == PlayerAbandonRule.VoteToAbandonHiarchyByGold ||
            Game.Instance.PlayerAbandonmentRule == PlayerAbandonRule.VoteToAbandonHiarchyByPopularity ||
            Game.Instance.PlayerAbandonmentRule == PlayerAbandonRule.VoteToAbandonHiarchyByWood)
            mostRecentProposer = kicker;
    }

    #region Emotions implementation functions

    /// <summary>
    /// Every case is empty, so other players' emotes cause nothing here.
    /// </summary>
    public override void OtherPlayerEmoted(string name, Emote.Emotion emotion)
    {
        switch (emotion)
        {
            case Emote.Emotion.Happy:
                break;
            case Emote.Emotion.Sad:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the matching sound on the shared audio source; any other emotion clears the clip and
    /// plays nothing.
    /// </summary>
    public override void SelfEmoted(Emote.Emotion emotion)
    {
        AudioSource audioSource = Manager.audio;
        switch (emotion)
        {
            case Emote.Emotion.Happy:
                audioSource.clip = GUIStyles.soundHappy;
                break;
            case Emote.Emotion.Sad:
                audioSource.clip = GUIStyles.soundSad;
                break;
            default:
                audioSource.clip = null;
                break;
        }
        if (audioSource.clip != null)
            audioSource.Play();
    }
    #endregion

    /// <summary>
    /// Ignored during Voting and ConfirmVoting. Otherwise it opens the objective view, which draws
    /// the priming window with its OK set to CloseObjectiveWindow.
    /// </summary>
    private void OnInfoButtonClicked()
    {
        if (m_guiState != GameState.ConfirmVoting && m_guiState != GameState.Voting)
        {
            DisableClicker();
            GUIDisplay.Instance.ClearMouseOver();
            ChangeLoadingStage(GameState.ShowObjective);
        }
    }

    private void OnHappyAnimClicked()
    {
        this.IONPlayer.Emoter.Execute(new Emote(Emote.Emotion.Happy)); ;
    }

    private void OnSadAnimClicked()
    {
        this.IONPlayer.Emoter.Execute(new Emote(Emote.Emotion.Sad)); ;
    }

    /// <summary>
    /// Draws only the window for the current state. StartPlay and Playing draw nothing here, and
    /// LeftIsland only logs a message.
    /// </summary>
    protected override void DrawImplementation()
    {
        switch (m_guiState)
        {
            case GameState.Loading:
                GUILoadingMessage.Instance.Draw();
                break;
            case GameState.Priming:
                GUIPrimingMessage.Instance.Draw();
                break;
            case GameState.MiniGame:
                minigame.Draw();
                break;
            case GameState.MiniGameConfirm:
                GUIMiniGameConfirm.Instance.Draw();
                break;
            case GameState.EndingDay:
            case GameState.ArrivedPlayer:
                GUINewDayMessage.Instance.Draw();
                break;
            case GameState.TiredPlayer:
                GUITiredMessage.Instance.Draw();
                break;
            case GameState.LeftIsland:
                Debug.Log("Draw left island message (with ok click)");
                break;
            case GameState.Waiting:
                GUIWaiting.Instance.Draw();
                break;
            case GameState.ShowObjective:
                GUIPrimingMessage.Instance.Draw();
                break;
            case GameState.Voting:
                GUIVoteToDecide.Instance.Draw();
                break;
            case GameState.ConfirmVoting:
                GUIConfirmVoting.Instance.Draw();
                break;
            case GameState.DistributingResources:
                GUIDistributeResources.Instance.Draw();
                break;
            case GameState.ChoosingPlayers:
                GUIAbandonPlayers.Instance.Draw();
                break;
            case GameState.ShowScore:
                GUIScore.Instance.Draw();
                break;
        }
    }

    public override void OnMoveStarted()
    {
    }
    public override void OnMoveStopped()
    {
    }
}
