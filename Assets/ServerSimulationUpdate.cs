/*
 * Bridges the ION simulation and Unity's legacy networking on the server side of the island game.
 * On a client, Start disables the component and returns after caching camp zones. On the server,
 * it subscribes to island, team and per-player property and effector events, registers resource
 * sites, logs static positions and runs a first simulation step. It then builds per-team voting
 * dictionaries and starts a coroutine that waits for every avatar, ends the loading stage and
 * steps the simulation every 0.1 seconds. Handlers update the local GUI when the affected player
 * is local, or RPC the owning client or everyone, while CastedVote tallies ballots per team until
 * ProcessVotes runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ION.Agents;
using ION.Meta;
using INVITE;
using INVITE.Configuration;
using INVITE.Log;
using UnityEngine;

public partial class ServerSimulationUpdate : MonoBehaviour {
    /// <summary>
    /// Seconds between Simulation.Instance.Update calls in the main coroutine loop, so at most
    /// about ten steps per second, rounded up to frame boundaries by WaitForSeconds.
    /// </summary>
    private const float SIMULATION_UPDATE_SPEED = 0.1f;
    /// <summary>
    /// Seconds between passes of PlayerPositionLoggingCoroutine, each of which logs every avatar
    /// body it captured at start.
    /// </summary>
    private const float PLAYER_POSITIONS_TIMER = 1.0f;

	private const bool HIDE_STUFF_IF_DEDICATED_SERVER = false;
	
    /// <summary>
    /// True on a non-dedicated server, or on a dedicated server whose players are all agents. When
    /// true, server-side handlers also drive this process's GUI, and the broadcast RPC receivers do
    /// not return early on the server.
    /// </summary>
    private bool m_simulateLocaly;
    /// <summary>
    /// Countdown in seconds read by OnGUI once the game has ended. It is reset to 30 after an
    /// automated rematch and to 5 after a manual one.
    /// </summary>
    private float counterToRematch=30;
    /// <summary>
    /// Guard that lets internal_startUpAgents send the first stimulus only once, whether it is
    /// reached directly on the server or through an RPC from a client.
    /// </summary>
    private bool startedActually=false;
    private GUIManager m_guiManager;
    /// <summary>
    /// Filled once by InitializeReferences, then read by both day-advance paths (server handler and
    /// client RPC) and by LogAllPlaces.
    /// </summary>
    private CampZone[] m_campZones;

    /// <summary>
    /// Lazily finds the scene's GUIManager and caches it. If none exists, the field stays null and
    /// every access searches again. Unity's overloaded == also treats a destroyed manager as null,
    /// which triggers a fresh lookup.
    /// </summary>
    public GUIManager guiManager {
        get{
            if (m_guiManager == null) 
            {
                m_guiManager = FindObjectOfType(typeof(GUIManager)) as GUIManager;
            }
            return m_guiManager;
        }
    }

    private void Start()
    {
        // Runs before the server check so clients also have m_campZones when
        // internal_daysLeftChangedEvent arrives.
        InitializeReferences();
        if (!GlobalInformation.IsServer) {
            enabled = false;
            return;
        }

        // OnDaysPassedChanged is subscribed but has an empty body, so only days-left and
        // time-of-day changes produce GUI or camp-zone updates.
        Island.Instance.DaysLeftToEruption.ValueChanged += OnDaysLeftChanged;
        Island.Instance.DaysPassed.ValueChanged += OnDaysPassedChanged;
        Island.Instance.TimeOfTheDay.ValueChanged += OnTimeOfTheDayChanged;

        foreach (ITeam team in Game.Instance.Teams) {
            team.BuildRaftTask.IsCompleted.ValueChanged += OnIsRaftCompleted;
            team.LeftIsland.ValueChanged += TeamLeftIsland;

            // Register callbacks to the team's members
            foreach (IPlayer player in team.Members) {
				// Only players whose playerType contains "Human", "Server" or "Simulated" get the
				// GUI-facing subscriptions (gold, wood, time left, minigame, vote start, locale).
				// Every player gets the subscriptions below, including OnVoted, so ballots from
				// any player are counted.
				if(player.playerType.Contains("Human") || player.playerType.Contains("Server") || player.playerType.Contains("Simulated")){
					player.GoldCollected.ValueChanged += GoldValueChanged;
					player.WoodCollected.ValueChanged += WoodValueChanged;
					player.TimeLeftToday.ValueChanged += TimeLeftValueChanged;
					player.MiniGamePlayer.Started += OnMinigameStart;
					player.MiniGamePlayer.Stopped += OnMinigameStopped;
					player.Voter.Started += OnVoting;
					player.Locale.ValueChanged += LocaleChanged;
				}
                player.BonusDistributer.Stopped += OnBonusDistributed;
		        player.PlayerChooser.Stopped += OnPlayersChosen;
				player.PlayerChooser.Started += OnPlayerChoosing;
                player.BonusDistributer.Started += OnBonusDistributing;
                player.Voter.Stopped += OnVoted;
                player.Mover.Started += OnMovingStart;
                player.Mover.Stopped += OnMovingStop;

                player.IsDayDone.ValueChanged += DayEndedValueChanged;
                player.IsReadyToStartDay.ValueChanged += OnIsReadyToStartDay;
                player.IsEmoting.ValueChanged += IsEmoting;
                player.GoldMiner.ActionSucceeded += OnGoldGathered;
                player.WoodCutter.ActionSucceeded += OnWoodGathered;
            }
        }

        // Every GameObject tagged "ResourceSite" becomes a simulation resource site shared by all
        // teams and named after the object. LogAllPlaces below finds the same objects again.
        foreach (var siteGO in GameObject.FindGameObjectsWithTag("ResourceSite"))
            Game.Instance.CreateResourceSite(Game.Instance.Teams, siteGO.name);

        LogAllPlaces();
        
        // Initializing the Simulation, retrying once on error
        try 
        {
            // If the first step throws, a warning is logged and the step is retried once. A second
            // exception escapes Start, so the voting dictionaries are never built and the
            // simulation coroutine never starts.
            Simulation.Instance.Update();
        } 
        catch (Exception e) 
        {
            Debug.LogWarning("Exception Happened: " + e.Message + "\n stacktrace: " + e.StackTrace);
            Simulation.Instance.Update();
        }

        //Instantiate dictionaries
        GameConfiguration gc = Game.Instance.GameConfiguration;
        // Every voting dictionary is keyed by team name. A repeated team name would make
        // Dictionary.Add throw. nAgents counts players whose controller is not HumanControler; for
        // example, a team of four with one human gives 3.
        for(int i=0;i<gc.NrTeams;i++){
            TeamConfiguration team = gc.GetTeam(i);
            string teamname = team.Name;
            votes.Add(teamname,new Dictionary<string,int>());
            voteEntries.Add(teamname,0);
            nVotes.Add(teamname,2);
            voteCounter.Add(teamname,2);
            nAgents.Add(teamname,0);
            votingReason.Add(teamname,Voter.VotingReason.BonusDistributionMethod);
            currentHiarchyVoter.Add(teamname,0);
            voterHiarchy.Add(teamname,new List<string>());
            for(int j=0;j<team.Players.Count;j++){
                if(team.Players[j].controlerType!=ControlerType.HumanControler){
                    nAgents[teamname]++;
                }
            }
        }

        // Example: a dedicated server with one human and three agents gives false; a dedicated
        // server with only agents gives true; any non-dedicated server gives true.
        m_simulateLocaly =!GlobalInformation.IsServerDedicated || Game.Instance.GameConfiguration.Players.All(p => p.controlerType == ControlerType.AgentControler);
        // Passing false means ShutDownGraphics is never reached from this call, whatever
        // m_simulateLocaly is.
        StartCoroutine(GameSimulationUpdateCoroutine( false ));
    }

    private void InitializeReferences() 
    {
        m_campZones = Array.ConvertAll(FindObjectsOfType(typeof(CampZone)), (obj) => ((CampZone) obj));
    }

    private void OnGUI () {
        // The flag is checked each GUI event, so nothing is drawn or counted down while the game
        // is still running.
        if (Game.Instance.HasGameEnded) {
            // OnGUI runs several times per frame, so the countdown runs on the repaint event only.
            if (UnityEngine.Event.current.type == EventType.Repaint)
                counterToRematch -= UnityEngine.Time.deltaTime;
            // With a positive match number, the rematch starts on its own when the countdown
            // reaches zero, and the label is shown meanwhile. Otherwise the button is only drawn
            // once the countdown has expired, because && short-circuits, and clicking it restarts
            // the countdown at 5 seconds.
            if (Game.Instance.NumberOfMatch > 0) {
                GUI.Label(new Rect(110, 0, 110, 25),"Starting a Rematch...");
                if (counterToRematch <= 0) {
                    Game.Instance.AutomatedRematch();
                    counterToRematch = 30;
                }
            } else {
                if (counterToRematch <= 0 && GUI.Button(new Rect(110, 0, 110, 25), "Start a Rematch")) {
                    counterToRematch = 5f;
                    Game.Instance.Rematch();
                }
            }
        }
    }

    IEnumerator GameSimulationUpdateCoroutine (bool hideClientStuff)
    {
        // The expected avatar count is teams times players per team; for example, 2 teams of 4
        // gives 8. The loop yields one frame at a time until the count of "Avatar"-tagged objects
        // equals it exactly, so any other steady count keeps it waiting.
        var totalNumberOfAvatars = Game.Instance.GameConfiguration.NrTeams * Game.Instance.GameConfiguration.NrPlayers;

        while (GameObject.FindGameObjectsWithTag("Avatar").Length != totalNumberOfAvatars)
            yield return null;
        

		// A non-dedicated server shows its own GUI and clears its drawer directly, because
		// RPCMode.Others reaches only the other peers.
		if(!GlobalInformation.IsServerDedicated) {
			remote_endLoadingStage();
		}
        networkView.RPC("remote_endLoadingStage", RPCMode.Others);
        
		// This step runs only when the process does not simulate locally and the caller asked to
		// hide client-side visuals.
		if (!m_simulateLocaly && hideClientStuff)
			ShutDownGraphics ();

	    // When every player is an agent, the agents are started here right after loading ends.
	    if (Game.Instance.GameConfiguration.Players.All(p => p.controlerType == ControlerType.AgentControler))
	    {
			CallAgentsToStart();
	    }

        // Position logging begins only now, so the avatar bodies it captures are those present
        // once loading has finished.
        StartCoroutine(PlayerPositionLoggingCoroutine());
        
        
        // One exception ends the loop for good: the error screen is shown and break leaves the
        // coroutine, while position logging keeps running.
        while (true) 
        {
            try 
            {
                Simulation.Instance.Update();
            } 
            catch (Exception e) 
            {
                Debug.LogError("Exception Happened: " + e.Message + "\n stacktrace: " + e.StackTrace);
                GlobalInformation.GoToErrorScreen("ION Framework went boom");
                break;
            }

            yield return new WaitForSeconds(SIMULATION_UPDATE_SPEED);
        }
    }

    /// <summary>
    /// Runs on every other peer through the RPC above, and directly on a non-dedicated server.
    /// </summary>
    [RPC]
    private void remote_endLoadingStage(){
		guiManager.ClearDrawerToStart ();
	}

    /// <summary>
    /// Disables rendering on a process that only simulates: avatar animation and meshes, name tags,
    /// terrain, water, island meshes and particles, resource sites, the click marker, and finally
    /// the main camera.
    /// </summary>
    void ShutDownGraphics(){
		
		foreach(GameObject avatar in GameObject.FindGameObjectsWithTag("AvatarBody")){
			avatar.animation.Stop();
			avatar.animation.enabled = false;
			foreach(MeshRenderer smr in avatar.GetComponentsInChildren<MeshRenderer>()) smr.enabled = false;
			foreach(SkinnedMeshRenderer smr in avatar.GetComponentsInChildren<SkinnedMeshRenderer>()) smr.enabled = false;
		}
		foreach(GameObject nameTag in GameObject.FindGameObjectsWithTag("NameTag")) {
			nameTag.active = false;
		}

        
		GameObject.FindGameObjectWithTag("Terrain").GetComponent<Terrain>().enabled = false;
		GameObject.FindGameObjectWithTag("Water").GetComponent<MeshRenderer>().enabled = false;
		GameObject.FindGameObjectWithTag("Water").GetComponent<WaterSimple>().enabled = false;
		GameObject island = GameObject.FindGameObjectWithTag("Island");
		foreach(MeshRenderer islandRenderer in island.GetComponentsInChildren<MeshRenderer>()) islandRenderer.enabled = false;
		foreach(ParticleRenderer particleRenderer in island.GetComponentsInChildren<ParticleRenderer>()) particleRenderer.enabled = false;

		foreach(GameObject resourceSite in GameObject.FindGameObjectsWithTag("ResourceSite")){
			resourceSite.GetComponent<MeshRenderer>().enabled = false;
		}

		GameObject.Find("ClickedToMove").GetComponent<ParticleSystem>().enableEmission = false;
		GameObject.Find("ClickedToMove").GetComponent<ParticleSystem>().renderer.enabled = false;

		// The empty catch lets a missing "LookToTheSky" object skip the camera turn while the
		// mouse mover and camera are still disabled afterwards.
		try{
			Camera.main.transform.LookAt(GameObject.Find("LookToTheSky").transform.position);
		} catch {}
		Camera.main.gameObject.GetComponent<MouseMover>().enabled = false;
		Camera.main.enabled = false;
	}

    #region Agent Notification

    /// <summary>
    /// Sends a player's gold total to that player's GUI. The owner name picks between a direct call
    /// when it is the local player and an RPC to the NetworkPlayer stored for that name. A name
    /// that is neither local nor in connectedPlayers makes the dictionary indexer throw
    /// KeyNotFoundException.
    /// </summary>
    void GoldValueChanged(IValueChangedEvent<uint> evt)
    {
        if (evt.Property == null || evt.Property.Owner == null) {
            Debug.Log("OnGoldValueChanged, error in event handling");
            return;
        }
        
        var owner = (Agent) evt.Property.Owner;
        // The uint total is sent as int because legacy Unity RPC arguments do not include unsigned
        // types.
        var nGold = (int) evt.Property.Value;

        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(owner.Name)) {
            // local function call
            internal_goldValueChangedEvent(nGold);
        } else {
            networkView.RPC("internal_goldValueChangedEvent", GlobalInformation.connectedPlayers[owner.Name], nGold);
        }
    }

    [RPC]
    private void internal_goldValueChangedEvent(int gold)
    {
        guiManager.OnGoldChanged(gold);
    }

    /// <summary>
    /// Same routing as GoldValueChanged, carrying the wood total.
    /// </summary>
    void WoodValueChanged(IValueChangedEvent<uint> evt)
    {
        if (evt.Property == null || evt.Property.Owner == null) {
            Debug.Log("WoodValueChanged, error in event handling");
            return;
        }
        
        var owner = (Agent) evt.Property.Owner;
        var nWood = (int) evt.Property.Value;
        
        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(owner.Name)) {
            // local function call
            internal_woodValueChangedEvent(nWood);
        } else {
            networkView.RPC("internal_woodValueChangedEvent", GlobalInformation.connectedPlayers[owner.Name], nWood);
        }
    }

    [RPC]
    private void internal_woodValueChangedEvent(int wood)
    {
        guiManager.OnWoodChanged(wood);
    }

    /// <summary>
    /// Same routing as GoldValueChanged, carrying the time the player has left today.
    /// </summary>
    void TimeLeftValueChanged(IValueChangedEvent<uint> evt)
    {
        if (evt.Property == null || evt.Property.Owner == null) {
            Debug.Log("OnTimeLeftChanged, error in event handling");
            return;
        }
        
        var owner = (Agent) evt.Property.Owner;
        var nTimeLeft = (int) evt.Property.Value;

        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(owner.Name)) {
            // local funciton call
            internal_timeLeftValueChangedEvent(nTimeLeft);
        } else {
            networkView.RPC("internal_timeLeftValueChangedEvent", GlobalInformation.connectedPlayers[owner.Name], nTimeLeft);
        }
    }

    [RPC]
    private void internal_timeLeftValueChangedEvent(int timeleft)
    {
        guiManager.OnTimeLeftChanged(timeleft);
    }

    /// <summary>
    /// Value is also null-checked because its Name is sent on. Only the site name crosses the
    /// network, not the site object.
    /// </summary>
    void LocaleChanged(IValueChangedEvent evt)
    {
        if (evt.Property == null || evt.Property.Value == null || evt.Property.Owner == null) {
            Debug.Log("OnLocaleChanged, error in event handling");
            return;
        }
        
        var owner = (Agent) evt.Property.Owner;
        var nLocale = evt.Property.Value as ISite;

        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(owner.Name)) {
            // local function call
            internal_localeChangedEvent(nLocale.Name);
        } else {
            networkView.RPC("internal_localeChangedEvent", GlobalInformation.connectedPlayers[owner.Name], nLocale.Name);
        }
    }

    [RPC]
    private void internal_localeChangedEvent(string locale)
    {
        guiManager.OnLocaleChanged(locale);
    }

    /// <summary>
    /// Starts the minigame view on the GUI of the agent running the minigame, either directly when
    /// that agent is local or by RPC to its client.
    /// </summary>
    void OnMinigameStart(IStartedEvent<IMultipleStepEffector<MiniGame>> evt)
    {
        if (evt.Effector == null || evt.Effector.Agent == null || evt.Effector.Agent.Name == null) {
            Debug.Log("OnMinigameStart, error in event handling");
            return;
        }
        
        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(evt.Effector.Agent.Name)) {
            internal_onMinigameStart();
        } else {
            networkView.RPC("internal_onMinigameStart", GlobalInformation.connectedPlayers[evt.Effector.Agent.Name]);
        }
    }
    
    [RPC]
    private void internal_onMinigameStart()
    {
        guiManager.OnMinigameStart();
    }
    
    /// <summary>
    /// Mirror of OnMinigameStart for the stop event.
    /// </summary>
    void OnMinigameStopped(IStoppedEvent<IMultipleStepEffector<MiniGame>> evt)
    {
        if (evt.Effector == null || evt.Effector.Agent == null || evt.Effector.Agent.Name == null) {
            Debug.Log("OnMinigameStopped, error in event handling");
            return;
        }
        
        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(evt.Effector.Agent.Name)) {
            internal_onMinigameStopped();
        } else {
            networkView.RPC("internal_onMinigameStopped", GlobalInformation.connectedPlayers[evt.Effector.Agent.Name]);
        }
    }
    
    [RPC]
    private void internal_onMinigameStopped()
    {
        guiManager.OnMinigameStop();
    }

    /// <summary>
    /// Ignored once the game has ended. The enum travels as an int and is cast back to TimeOfDay by
    /// the receiver.
    /// </summary>
    void OnTimeOfTheDayChanged(IValueChangedEvent<TimeOfDay> evt)
    {
        if (Game.Instance.HasGameEnded)
            return;
        
        if (evt.Property == null || evt.Property.Owner == null) {
            Debug.Log("OnTimeOfTheDayChanged, error in event handling");
            return;
        }
        
        if (m_simulateLocaly) {
            guiManager.OnTimeOfDayChanged(evt.Property.Value);
        }

        networkView.RPC("internal_onTimeOfTheDayChanged", RPCMode.Others, (int)evt.Property.Value);
    }

    [RPC]
    private void internal_onTimeOfTheDayChanged(int newValue)
    {
        guiManager.OnTimeOfDayChanged((TimeOfDay) newValue);
    }

    void OnDaysPassedChanged(IValueChangedEvent<uint> evt)
    {
    }

    /// <summary>
    /// The server's camp zones always receive the day change. Its GUI only receives it when
    /// simulating locally. Other peers then get old and new values (for example 5 then 4) and
    /// update both their GUI and their own camp zones.
    /// </summary>
    void OnDaysLeftChanged(IValueChangedEvent<uint> evt)
    {
        if (evt.Property == null || evt.Property.Owner == null) {
            Debug.Log("OnDaysLeftChanged, error in event handling");
            return;
        }
        
        foreach (var cz in m_campZones)
            cz.OnDayAdvanced((int) evt.OldValue, (int) evt.Property.Value);
        
        if (m_simulateLocaly) {
            guiManager.OnDayAdvanced((int) evt.OldValue, (int) evt.Property.Value);
        }

        networkView.RPC("internal_daysLeftChangedEvent", RPCMode.Others, (int)evt.OldValue, (int)evt.Property.Value);
    }

    [RPC]
    private void internal_daysLeftChangedEvent(int oldday, int newday)
    {
        guiManager.OnDayAdvanced(oldday, newday);
        foreach (var cz in m_campZones)
            cz.OnDayAdvanced(oldday, newday);
    }

    /// <summary>
    /// Broadcast with RPCMode.All, which includes the server itself. The receiver decides between
    /// the own-GUI and the foreign-player view by comparing the agent name with the local player
    /// name.
    /// </summary>
    void DayEndedValueChanged(IValueChangedEvent<bool> evt)
    {
        if (evt.Property == null || evt.Property.Owner == null) {
            Debug.Log("OnDayEndedValueChanged, error in event handling");
            return;
        }

        var owner = (Agent) evt.Property.Owner;
        networkView.RPC("DayEndedValueChangedEvent", RPCMode.All, evt.Property.Value, owner.Name);
    }

    [RPC]
    private void DayEndedValueChangedEvent(bool dayEnded, string agentname)
    {
        // A dedicated server that does not simulate locally has no game GUI to update, so it
        // ignores its own broadcast.
        if (Network.isServer && !m_simulateLocaly)
            return;

        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(agentname)) {
            guiManager.OnDayDone(dayEnded);
        } else {
            guiManager.OnForeignDayDone(dayEnded, agentname);
        }
    }
    
    /// <summary>
    /// Only the transition to true is reported; becoming not ready sends nothing.
    /// </summary>
    public void OnIsReadyToStartDay(IValueChangedEvent<bool> evt)
    {
        if (evt.Property == null || evt.Property.Owner == null) {
            Debug.LogError("OnIsReadyToStartDay, error in event handling");
            return;
        }
        
        if (evt.Property.Value) {
            IPlayer player = evt.Property.Owner as IPlayer;

            if (m_simulateLocaly)
                guiManager.OnPlayerAdvancedDay(player);
            networkView.RPC("internal_OnIsReadyToStartDay", RPCMode.Others, player.Name);

        }
    }

    [RPC]
    private void internal_OnIsReadyToStartDay(string playerName)
    {
        // FirstOrDefault passes null to the GUI if no player has this name.
        IPlayer player = Game.Instance.Players.Where(p => p.Name == playerName).FirstOrDefault();
        guiManager.OnPlayerAdvancedDay(player);
    }

    /// <summary>
    /// True routes to RaftCompleted and false to ResetRaft. Afterwards the GUI is updated locally
    /// when simulating locally, and the other peers are told by RPC.
    /// </summary>
    void OnIsRaftCompleted(IValueChangedEvent<bool> evt)
    {
        BuildRaftTask task = evt.Property.Owner as BuildRaftTask;

        if (evt.Property.Value) {
            RaftCompleted(task.Team);
        } else {
            ResetRaft(task.Team);
        }

        if (m_simulateLocaly) {
            guiManager.OnRaftCompleted(evt.Property.Value, task.Team.Name);
        }

        networkView.RPC("internal_onRaftCompleted", RPCMode.Others, evt.Property.Value, task.Team.Name);
    }

    [RPC]
    private void internal_onRaftCompleted(bool raftcompleted, string teamname)
    {
        guiManager.OnRaftCompleted(raftcompleted, teamname);
    }

    //called when Raft is completed
    private void RaftCompleted(ITeam team)
    {
        // Only the AtRaftCompletion setting starts leaving straight away; other settings do
        // nothing here.
        if (Game.Instance.GameConfiguration.LeavingIslandTime == IslandLeaveTime.AtRaftCompletion) {
            TeamReadyToLeave(team);
        }
    }

    private void ResetRaft(ITeam team)
    {
        // Each member's avatar is found by a GameObject named exactly after the member.
        foreach (IAgent member in team.Members)
        {
            var avatar = GameObject.Find(member.Name).GetComponent<UnityPlayer>();
            
            // Just default the human players... they shall
            // player as they want. The AIs, however, need to be
            // waken up.
            if (!avatar.IsHuman() || avatar.name.Equals(GlobalGameNetworkServices.Instance.LocalPlayerName)) {
                // AI avatars and the local human's avatar are reset, and AIs are restarted through
                // InviteAgentsStarter. Remote humans are not reset here, but every member is
                // unmounted from the raft.
                avatar.reset();

                // Only applicable to AI agents
                if (!avatar.IsHuman())
                    avatar.GetComponent<InviteAgentsStarter>().Start();
            }
            

            avatar.unmountRaft();
        }
    }
    
    /// <summary>
    /// RaftLeaving sets LeftIsland to 2, so values above 1 announce the departure to all peers,
    /// this one included.
    /// </summary>
    void TeamLeftIsland(IValueChangedEvent<uint> evt)
    {
        Team team = evt.Property.Owner as Team;

        if (evt.Property.Value > 1)
        {
            networkView.RPC("internal_teamLeftEvent", RPCMode.All, team.Name);
        }
    }
    
    [RPC]
    private void internal_teamLeftEvent(string teamname)
    {
        guiManager.TeamLeavingIsland(teamname);
    }
    
    /// <summary>
    /// The emotion crosses the network as its enum name. IsEmotingEvent parses it back, so the name
    /// must match an Emote.Emotion member or Enum.Parse throws.
    /// </summary>
    void IsEmoting(IValueChangedEvent<bool> evt)
    {
        if (evt.Property == null || evt.Property.Owner == null) {
            Debug.Log("IsEmoting, error in event handling");
            return;
        }
        
        Player ev = evt.Property.Owner as Player;
        networkView.RPC("IsEmotingEvent", RPCMode.All, evt.Property.Value, ev.Name, ev.Emoter.latestEmotion.ToString());
    }

    [RPC]
    private void IsEmotingEvent(bool emoting, string agentname, string emotion)
    {
        // A dedicated server without local simulation ignores its own broadcast.
        if (GlobalInformation.IsServer && !m_simulateLocaly)
            return;
            
        Emote.Emotion emot = (Emote.Emotion)Enum.Parse(typeof(Emote.Emotion), emotion);
        
        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(agentname)) {
            guiManager.SelfEmoted(emoting, emot);
        } else {
            guiManager.OtherPlayerEmoted(emoting, agentname, emot);
        }
    }

    /// <summary>
    /// Agents not in connectedPlayers (the local human or an AI) are handled here: the local
    /// player's GUI is told, and the avatar's path finding is told for both. For a remote human,
    /// only that client is notified, and it updates its own avatar and GUI in OnMovingStartEvent.
    /// </summary>
    void OnMovingStart(IStartedEvent<IMultipleStepEffector<MoveTo>> evt)
    {
        if (evt.Effector == null || evt.Effector.Agent == null || evt.Effector.Agent.Name == null) {
            Debug.Log("OnMovingStart, error in event handling");
            return;
        }
        
        if (!GlobalInformation.connectedPlayers.ContainsKey(evt.Effector.Agent.Name))
        {
            // Local player
            if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(evt.Effector.Agent.Name))
                guiManager.OnMoveStarted();
            
            // Both local player and AI agent, just change the avatar
            GameObject.Find(evt.Effector.Agent.Name).GetComponent<UnityPlayer>().pathFinding.OnMoveStart();
        } else {
            // Remote Agent
            NetworkPlayer toAdvise = GlobalInformation.connectedPlayers[evt.Effector.Agent.Name];
            networkView.RPC("OnMovingStartEvent", toAdvise);
        }
    }

    /// <summary>
    /// Mirror of OnMovingStart for the stop event, ending in OnMovingStopEvent on the remote
    /// client.
    /// </summary>
    void OnMovingStop(IStoppedEvent<IMultipleStepEffector<MoveTo>> evt)
    {
        if (evt.Effector == null || evt.Effector.Agent == null || evt.Effector.Agent.Name == null) {
            Debug.Log("OnMovingStop, error in event handling");
            return;
        }
        
        if (!GlobalInformation.connectedPlayers.ContainsKey(evt.Effector.Agent.Name))
        {
            // local player
            if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(evt.Effector.Agent.Name))
                guiManager.OnMoveStopped();
            
            // Both local player and AI agent, just change the avatar
            GameObject.Find(evt.Effector.Agent.Name).GetComponent<UnityPlayer>().pathFinding.OnMoveStop();
        } else {
            // Remote Agent
            NetworkPlayer toAdvise = GlobalInformation.connectedPlayers[evt.Effector.Agent.Name];
            networkView.RPC("OnMovingStopEvent", toAdvise);
        }
    }

    [RPC]
    private void OnMovingStartEvent()
    {
        GameObject.Find(GlobalGameNetworkServices.Instance.LocalPlayerName).GetComponent<UnityPlayer>().pathFinding.OnMoveStart();
        guiManager.OnMoveStarted();
    }

    [RPC]
    private void OnMovingStopEvent()
    {
        GameObject.Find(GlobalGameNetworkServices.Instance.LocalPlayerName).GetComponent<UnityPlayer>().pathFinding.OnMoveStop();
        guiManager.OnMoveStopped();
    }

    //called when a player finishes distributing the bonus
    private void ApplyBonusDistribution(Player distributor)
    {
        if (distributor.BonusDistributer.distribfunc != string.Empty)
        {
            Game.Instance.SetTeamPlayersScore(distributor.Team, distributor.Team.RaftCompletionRank.Value, distributor.BonusDistributer.distribfunc);
        } else
        {
            var distribution = distributor.BonusDistributer.bonusdistribution;
            // Each key must be a name present in World.Instance.Agents whose agent is a Player, or
            // the lookup or cast fails.
            System.Collections.Generic.Dictionary<string, float>.Enumerator mem = distribution.GetEnumerator();
            while (mem.MoveNext())
            {
                Player player = (Player)World.Instance.Agents[mem.Current.Key];
                player.SetScore(mem.Current.Value);
            }
        }

        networkView.RPC("OnBonusDistributedEvent", RPCMode.All, distributor.Name);
        RaftLeaving(distributor.Team);
    }

    /// <summary>
    /// For a local or AI distributor, the server GUI shows either its own distribution screen or
    /// another player's notice. A remote distributor's client receives the name and makes the same
    /// choice.
    /// </summary>
    void OnBonusDistributing(IStartedEvent<IMultipleStepEffector<DistributeBonus>> evt)
    {
        if (evt.Effector == null || evt.Effector.Agent == null || evt.Effector.Agent.Name == null) {
            Debug.Log("OnBonusDistributing, error in event handling");
            return;
        }
        
        if (!GlobalInformation.connectedPlayers.ContainsKey(evt.Effector.Agent.Name))
        {
            if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(evt.Effector.Agent.Name))
            {
                guiManager.OnBonusDistributing();
            }
            else
            {
                guiManager.OnOtherBonusDistributed(evt.Effector.Agent.Name);
            }

        } else {
            networkView.RPC("OnBonusDistributingEvent", GlobalInformation.connectedPlayers[evt.Effector.Agent.Name], evt.Effector.Agent.Name);
        }
    }

    [RPC]
    private void OnBonusDistributingEvent(string distributor)
    {
        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(distributor))
        {
            guiManager.OnBonusDistributing();
        }
        else
        {
            guiManager.OnOtherBonusDistributed(distributor);
        }
    }
    //called when player finishes the player kicking
    private void ApplyPlayerKicking(Player kicker)
    {
        if(kicker.PlayerChooser.automaticChoice!=string.Empty){
            Team team = kicker.Team as Team;
            uint nkicks = kicker.PlayerChooser.howmany;
            switch(kicker.PlayerChooser.automaticChoice){
            case "ByMostGold":
                kicker.PlayerChooser.latestchosenplayers = team.KickRichestPlayers(nkicks);
                break;
            case "ByMostWood":
                kicker.PlayerChooser.latestchosenplayers = team.KickHardestWorkerPlayers(nkicks);
                break;
            case "ByRandom":
                kicker.PlayerChooser.latestchosenplayers = team.KickRandomPlayers(nkicks);
                break;
            }

        }else{
			foreach (string player in kicker.PlayerChooser.latestchosenplayers) {
				((Team)kicker.Team).KickPlayer (player);
			}
		}		
        networkView.RPC("OnPlayersChosenEvent", RPCMode.All, kicker.Name);
        Simulation.Instance.Update();
        DistributeBonus(kicker.Team);

    }

    /// <summary>
    /// For a non-remote agent, the receiver is called directly: the local player sees the choosing
    /// screen and an AI kicker shows the notice for another player.
    /// </summary>
    void OnPlayerChoosing(IStartedEvent<IMultipleStepEffector<ChoosePlayers>> evt)
    {
        if (evt.Effector == null || evt.Effector.Agent == null || evt.Effector.Agent.Name == null) {
            Debug.Log("OnPlayerChoosing, error in event handling");
            return;
        }
        if (!GlobalInformation.connectedPlayers.ContainsKey(evt.Effector.Agent.Name))
        {
            internal_playerChoosingEvent(evt.Effector.Agent.Name);
            
        } else {
            networkView.RPC("internal_playerChoosingEvent", GlobalInformation.connectedPlayers[evt.Effector.Agent.Name], evt.Effector.Agent.Name);
        }
    }
    [RPC]
    private void internal_playerChoosingEvent(string kicker)
    {
        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(kicker))
        {
            guiManager.OnPlayerChoosing();
        }
        else
        {
            guiManager.OnOtherPlayersChosen(kicker);
        }
    }

    /// <summary>
    /// Gold gathered equals the miner's rate times the action's spent time; for example, 2 per unit
    /// for 3 units gives 6. It is stored in the server's day report and sent to other peers as int.
    /// </summary>
    void OnGoldGathered(IActionSucceededEvent<GatherGold> evt)
    {
        var gatherer = evt.Effector.Agent as IPlayer;
        var goldCollected = gatherer.GoldMiner.GoldPerTimeUnit * evt.Action.SpendTime;
        
        DayReportHolder.Instance.SetPlayerTodaysCollectedGold(gatherer, goldCollected);
        networkView.RPC("internal_setGatheredResourceAmount", RPCMode.Others, true, gatherer.Name, (int)goldCollected);
    }

    /// <summary>
    /// Same as OnGoldGathered, using the wood cutter's rate and the wood report.
    /// </summary>
    void OnWoodGathered(IActionSucceededEvent<GatherWood> evt)
    {
        var gatherer = evt.Effector.Agent as IPlayer;
        var woodCollected = gatherer.WoodCutter.WoodPerTimeUnit * evt.Action.SpendTime;

        DayReportHolder.Instance.SetPlayerTodaysCollectedWood(gatherer, woodCollected);
        networkView.RPC("internal_setGatheredResourceAmount", RPCMode.Others, false, gatherer.Name, (int)woodCollected);
    }
    
    [RPC]
    private void internal_setGatheredResourceAmount(bool isGold, string playerName, int amount)
    {
        // First throws if no player has this name. The int amount is cast back to uint for the
        // report.
        var player = Game.Instance.Players.Where(p => p.Name == playerName).First();
        if (isGold)
        {
            DayReportHolder.Instance.SetPlayerTodaysCollectedGold(player, (uint)amount);
        } else {
            DayReportHolder.Instance.SetPlayerTodaysCollectedWood(player, (uint)amount);
        }
    }

    #endregion Agent Notification
    
    /// <summary>
    /// Does nothing when the name matches no team. Otherwise the server runs
    /// internal_voteToLeaveIsland directly and a client forwards it to the server.
    /// </summary>
    public void CallVoteToLeaveIsland(string teamname){
        foreach (ITeam team in Game.Instance.Teams) {
            if (team.Name.Equals (teamname)) {
                if (Network.isServer) {
                    internal_voteToLeaveIsland (teamname);
                } else {
                    networkView.RPC ("internal_voteToLeaveIsland", RPCMode.Server, teamname);
                }
                return;
            }
        }
    }

    // These are server only
    private Dictionary<string, Dictionary<string,int>> votes = new Dictionary<string, Dictionary<string,int>>();
    /// <summary>
    /// Per team: ballots cast in the current round. votes maps each team to candidate name and
    /// ballot count.
    /// </summary>
    private Dictionary<string, int> voteEntries = new Dictionary<string, int>();
    private Dictionary<string, int> nVotes = new Dictionary<string, int>();
    private Dictionary<string, int> voteCounter = new Dictionary<string, int>();
    /// <summary>
    /// Per team: number of non-human-controlled players, counted once in Start.
    /// </summary>
    private Dictionary<string, int> nAgents = new Dictionary<string, int>();
    private Dictionary<string, Voter.VotingReason> votingReason = new Dictionary<string, Voter.VotingReason>();
    private Dictionary<string, List<string>> voterHiarchy = new Dictionary<string, List<string>>();
    private Dictionary<string, int> currentHiarchyVoter = new Dictionary<string, int>();

    /// <summary>
    /// The vote is tallied before the broadcast. The motive goes through ToString here and is
    /// parsed back to Voter.VotingReason in CastedVote.
    /// </summary>
    void OnVoted(IStoppedEvent<IMultipleStepEffector<Vote>> evt)
    {
        if (evt.Effector == null || evt.Effector.Agent == null || evt.Effector.Agent.Name == null) 
        {
            Debug.Log("OnVoted, error in event handling");
            return;
        }
        
        Player player = evt.Effector.Agent as Player;
        CastedVote(player.Voter.latestchoice, player.Voter.motive.ToString(), player.Team.Name);

        networkView.RPC("OnVotedEvent", RPCMode.All, evt.Effector.Agent.Name);
    }

     /// <summary>
     /// Only remote humans and the local player get the voting screen; an AI voter notifies no GUI.
     /// </summary>
     void OnVoting(IStartedEvent<IMultipleStepEffector<Vote>> evt)
    {
        if (evt.Effector == null || evt.Effector.Agent == null || evt.Effector.Agent.Name == null) 
        {
            Debug.Log("OnVoting, error in event handling");
            return;
        }
        
        if (!GlobalInformation.connectedPlayers.ContainsKey(evt.Effector.Agent.Name))
        {
            if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(evt.Effector.Agent.Name))
            {
                internal_onVotingEvent();
            }
        } else {
            networkView.RPC("internal_onVotingEvent", GlobalInformation.connectedPlayers[evt.Effector.Agent.Name]);
        }
    }

    [RPC]
    private void internal_onVotingEvent()
    {
        guiManager.OnVoting();
    }

    /// <summary>
    /// The latest ballot's reason overwrites the team's voting reason. Votes for a new candidate
    /// start at 1, otherwise they are incremented. Once ballots reach the team's active player
    /// count, ProcessVotes runs; for example, with 4 active players it runs on the 4th ballot. A
    /// team name absent from Teams leaves the count at 0, so every ballot triggers it.
    /// </summary>
    private void CastedVote(string voted, string reason, string team) {
        
        voteEntries[team]+=1;
        votingReason[team]=(Voter.VotingReason) Enum.Parse(typeof(Voter.VotingReason),reason);

        if(!votes[team].ContainsKey(voted))
            votes[team].Add(voted,1);
        else
            votes[team][voted]+=1;

        int nplayers=0;
        foreach (Team playerteam in Game.Instance.Teams){
            if(playerteam.Name.Equals(team)){
                nplayers=playerteam.NActivePlayers;
            }
        }
        int nplayersleft=nplayers;
        if (voteEntries[team] >= nplayersleft)
            ProcessVotes(team);
    }

    /// <summary>
    /// Shows a successful vote on peers that have a game GUI; a dedicated server without local
    /// simulation returns.
    /// </summary>
    [RPC]
    void CallSuccessVote(string voted, string teamname)
    {
        if (GlobalInformation.IsServer && !m_simulateLocaly)
            return;
        
        guiManager.VoteSucceeded(voted, teamname);
    }

    /// <summary>
    /// Counterpart of CallSuccessVote for a failed vote.
    /// </summary>
    [RPC]
    void CallFailedVote(string voted, string teamname)
    {
        if (GlobalInformation.IsServer && !m_simulateLocaly)
            return;

        guiManager.VoteFailed(voted, teamname);
    }

    #region TimeLogging
    
    /// <summary>
    /// One buffer shared by every LogPosition call; each call overwrites all three entries before
    /// handing it to the logger.
    /// </summary>
    private static float[] tmpPos = new float[3];
    
    /// <summary>
    /// Convert from UnityEngine.Vector3 to float[]
    /// </summary>
    private static void LogPosition (TimeLogger logger, string typeTag, string name, Transform transform)
    {
        tmpPos[0] = transform.position.x;
        tmpPos[1] = transform.position.y;
        tmpPos[2] = transform.position.z;
        logger.logPlace(typeTag, name, tmpPos);
    }

    /// <summary>
    /// Objects found under the tag "Vulcano" are logged with the type "Volcano". Camp sites are
    /// logged at their parent's position under the object name with "CampSite" removed, so
    /// "CampSiteRed" becomes "Red". The raft is the RaftController under that parent and shares the
    /// name. Resource sites drop "ResourceSite" from their name.
    /// </summary>
    private void LogAllPlaces ()
    {
        const string volcanoTag = "Volcano";
        const string campSiteTag = "CampSite";
        const string raftTag = "Raft";
        const string resourceSiteTag = "ResourceSite";

        TimeLogger logger = LogManager.Instance.GetTimeLogger();
        
        foreach (var volcano in GameObject.FindGameObjectsWithTag("Vulcano")) {
            LogPosition(logger, volcanoTag, volcano.name, volcano.transform);
        }
        
        foreach (var campsite in m_campZones) {
            string name = campsite.gameObject.name.Replace("CampSite", string.Empty);
            LogPosition(logger, campSiteTag, name, campsite.transform.parent);
            
            var raft = (campsite.transform.parent.GetComponentInChildren<RaftController>()).gameObject;
            LogPosition(logger, raftTag, name, raft.transform);
        }

        foreach (var resourceSite in GameObject.FindGameObjectsWithTag("ResourceSite")) {
            var name = resourceSite.name.Replace("ResourceSite", string.Empty);
            LogPosition(logger, resourceSiteTag, name, resourceSite.transform);
        }
    }
    #endregion
    
    /// <summary>
    /// The avatar bodies are collected once, so ones created later are never logged. Bodies without
    /// a parent are skipped, and the others are logged under their parent's name.
    /// </summary>
    IEnumerator PlayerPositionLoggingCoroutine () 
    {
        TimeLogger logger = LogManager.Instance.GetTimeLogger();
        var avatars = GameObject.FindGameObjectsWithTag("AvatarBody");
        while (true)
        {
            yield return new WaitForSeconds(PLAYER_POSITIONS_TIMER);
            
            foreach (var avatar in avatars) 
            {
                if (avatar.transform.parent == null) continue;
                LogPosition(logger, "Player", avatar.transform.parent.name, avatar.transform);
            }
        }
    }

    /// <summary>
    /// The server starts agents directly, while a client asks the server to do it.
    /// </summary>
    public void CallAgentsToStart(){
        if (Network.isServer)
        {
            internal_startUpAgents();
        }
        else
        {
            networkView.RPC("internal_startUpAgents", RPCMode.Server);
        }
    }

    [RPC]
    private void internal_startUpAgents(){
        // Only the first call sends the first stimulus; later calls do nothing.
        if (!startedActually) {
            startedActually=true;
            foreach (GameObject avatar in GameObject.FindGameObjectsWithTag("Avatar")) {
                if (avatar.GetComponent<InviteAgentsStarter>() != null)
                    avatar.GetComponent<InviteAgentsStarter>().InvokeFirstStimulus();
            }
        }
    }

    // called when the number of players is sufficient to leave the island
    private void RaftLeaving(ITeam team){
        // Nothing happens until the team's PlayersFit is true.
        if (!team.PlayersFit)
            return;
        GameObject campZone;
        // If no locale matches the camp site, campZone stays null and the next line throws.
        Zone.UnityLocales.TryGetValue(team.CampSite, out campZone);
        // The raft is the child named "raft" under the camp zone's parent.
        Transform raft = campZone.transform.parent.FindChild ("raft");
        // Kicked members stay behind. Every other member is mounted, and AIs plus the local human
        // also ride the raft and get their animation reset.
        foreach (IPlayer member in team.Members) {
            if(member.WasKicked.Value){
                continue;
            }
            var avatar = GameObject.Find(member.Name).GetComponent<UnityPlayer>();
            avatar.mountRaft(raft);
            if (!avatar.IsHuman() || avatar.name.Equals(GlobalGameNetworkServices.Instance.LocalPlayerName)) {
                avatar.rideRaft();
                avatar.pathFinding.resetAnimation();
            }
        }
            
        raft.gameObject.GetComponent<RaftController> ().LeaveIsland ();
        // Setting 2 fires TeamLeftIsland, whose value-above-1 check broadcasts the departure to
        // all peers.
        team.LeftIsland.SetValue (2);
    }		
}
