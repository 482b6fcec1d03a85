/*
 * Plays a player without human input. A countdown in Update triggers random decisions while the
 * avatar is not moving, and the vote, bonus and chooser callbacks answer at random. Each decision
 * resets the countdown, then plays or stops a mini game at a resource site or walks to a random
 * resource site; once no hours are left it heads back to the camp site. Starting a move pauses the
 * countdown and stopping a move resumes it. At day end the player is marked ready at once, and
 * when the bonus is distributed the team's raft is shown leaving.
 */
using INVITE;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ION.Agents;
using ION.Meta;
public class SimulatedPlayerGUIDrawer : PlayerGUIDrawer
{
    /// <summary>
    /// This is true while a move runs, which pauses the decision countdown.
    /// </summary>
    private bool m_isMoving = false;

    /// <summary>
    /// This holds the seconds until the next decision. It starts at 0, so the first Update decides
    /// at once.
    /// </summary>
    private float counterToDecide = 0.0f;
    /// <summary>
    /// This is the upper bound in seconds for the random wait between decisions.
    /// </summary>
    private float decisionTime = 15.0f;

    public SimulatedPlayerGUIDrawer() : base() { }

    public override bool IsMouseOverGUI
    {
        get { return false; }
    }

    public override void ClearMouseOver()
    {
    }

    public override void ClearToStart()
    {
    }

    protected override void Initialized()
    {
        GameObject.FindGameObjectWithTag("Server")
            .GetComponent<ServerSimulationUpdate>().CallAgentsToStart();

        GUIDisplay.Instance.IsHidden = false;
        GUIDisplay.Instance.loadPlayersInfo();
        GUIDisplay.Instance.changeCurrentTask("Gather Resources");

        // Any exception thrown while setting the camp name is caught and ignored, whatever its
        // message.
        try
        {
            GUIDisplay.Instance.setPlayerCamp(IONPlayer.Team.CampSite.Name);
        }
        catch (System.Exception x)
        {
            if (x.Message.Contains("SerializationException"))
            {
                // Annoying IICU Bug
            }

        }

        // The own team's camp follows MyTeamRaftVisualFeedback, and every other camp follows
        // OtherTeamsRaftVisualFeedback.
        GameObject[] campSites = GameObject.FindGameObjectsWithTag("CampSite");

        foreach (GameObject site in campSites)
        {
            try
            {
                if (site.GetComponent<CampZone>().Site.TeamsAllowed.Contains(IONPlayer.Team))
                {
                    if (!Game.Instance.GameConfiguration.MyTeamRaftVisualFeedback)
                        site.GetComponent<CampZone>().HideRaftProgression();
                }
                else
                {
                    if (!Game.Instance.GameConfiguration.OtherTeamsRaftVisualFeedback)
                        site.GetComponent<CampZone>().HideRaftProgression();
                }
            }
            catch (System.NullReferenceException)
            {
                // Caused by Server Configuration
            }
        }
    }

    public override void Update()
    {
        //if the user isn't moving, then start AI on player
        if (!m_isMoving)
        {
            // The countdown runs on frame time, so it counts real seconds.
            counterToDecide -= UnityEngine.Time.deltaTime;

            if (counterToDecide <= 0.0f)
            {
                DecideAction();
            }
        }
    }

    public override void MiniGameStarted()
    {
        PlayRandomMiniGame();
    }

    public override void MiniGamePlayed()
    {
        // When a mini game uses up the day's hours, the view returns to the island and
        // DecideAction will send the player back to camp.
        if (IONPlayer.TimeLeftToday.Value == 0)
        {
            GUIDisplay.Instance.changeCurrentTask("Return to Campsite");
            Camera.main.GetComponent<MouseMover>().SmoothActivateIslandView();
        }
    }

    protected override void RaftCompleted()
    {
        WaitForOtherTeams();
        GUIDisplay.Instance.changeCurrentTask("You have escaped the island!");
        Camera.main.GetComponent<MouseMover>().SmoothActivateIslandView();
    }

    protected override void BeginDay()
    {
        GUIDisplay.Instance.changeCurrentTask("Gather Resources");
        Camera.main.GetComponent<MouseMover>().SmoothActivateIslandView();
    }

    protected override void EndDay()
    {
        // The player is marked ready for the next day right away, with no waiting for input.
        IONPlayer.IsReadyToStartDay.Value = true;
    }

    protected override void EndGameImplementation()
    {
    }

    /// <summary>
    /// Starts the next match of a rematch: the automatic player decides again at once.
    /// </summary>
    protected override void Reset()
    {
        // With the counter at 0 and no move running, the next Update makes a decision.
        m_isMoving = false;
        counterToDecide = 0.0f;
        GUIDisplay.Instance.changeCurrentTask("Gather Resources");
    }

    public override void OnMoveStarted()
    {
        m_isMoving = true;
    }

    public override void OnMoveStopped()
    {
        m_isMoving = false;
    }

    public override void OtherVoted()
    {
        
    }

    public override void BonusDistributed()
    {
        // The player's own raft is shown leaving once the bonus has been handed out.
        LoadRafterEnd();
    }

    public override void PlayersKicked(List<string> kicked)
    {
        
    }

    public override void TeamLeavingIsland(string teamname)
    {
       
    }

    public override void OtherBonusDistributed(string distributor)
    {
        
    }

    public override void OtherPlayersKicked(string kicker)
    {
       
    }

    private void LoadRafterEnd()
    {
        RaftLeaving(IONPlayer.Team);
        GUIDisplay.Instance.changeCurrentTask("No more tasks!");
        Camera.main.GetComponent<MouseMover>().SmoothActivateIslandView();

        // The game ends when the eruption countdown reaches 0 or every team's LeftIsland value is
        // at least 2.
        if (Island.Instance.DaysLeftToEruption.Value <= 0 || this.CheckIfAllRaftsLeftIsland())
        {
            EndGame();
            return;
        }
    }

    public override void VoteFailed(string voted)
    {
        // The blank-vote message is used whenever the result text contains "Blank" anywhere.
        if (voted.Contains("Blank"))
        {
            GUIWaiting.Instance.Done("Vote Failed on account of too many Blank votes.");
        }
        else
        {
            GUIWaiting.Instance.Done("Vote Failed on account of no majority supported choice.");
        }
        
    }

    public override void OnVoting()
    {
        // An option is picked at a random index between 0 and the option count.
        IONPlayer.Voter.ExecutingAction.ApplyVote(IONPlayer.Voter.ExecutingAction.Options[InviteRandom.Instance.RandomBetween(0, IONPlayer.Voter.ExecutingAction.Options.Count)]);
    }

    public override void OnBonusDistributing()
    {
        // The bonus is split at random. Each player but the last draws between 0 and the whole
        // part of what is left, and the last player gets the remainder, so the shares add up to
        // the bonus. For example, 10.5 split between two players where the first draws 7 leaves
        // 3.5 for the last.
        Dictionary<string, float> distribution = new Dictionary<string, float>();
        List<string> players = IONPlayer.BonusDistributer.ExecutingAction.ActivePlayers;
        float transferBonus = IONPlayer.BonusDistributer.ExecutingAction.Bonus;
        for (int i = 0 ; i < players.Count ; i++)
        {
            string player = players[i];
            float bonus = transferBonus;
            if (i < players.Count - 1)
            {
                bonus = InviteRandom.Instance.RandomBetween(0, (int) transferBonus);
            }
            distribution.Add(player, bonus);
            transferBonus -= bonus;
        }
        IONPlayer.BonusDistributer.ExecutingAction.ApplyDistribution(distribution);
    }

    public override void OnPlayerChoosing()
    {
        // A random selection is always requested, by passing "ByRandom".
        IONPlayer.PlayerChooser.ExecutingAction.ApplySelection("ByRandom");
    }

    public void FinishedVoting(string choice)
    {
        // The waiting message is shown before the vote is applied.
        GUIWaiting.Instance.Wait("Processing Votes"); // Supposed to stop and wait for other players here...
        IONPlayer.Voter.ExecutingAction.ApplyVote(choice);
    }

    private void DecideAction()
    {
        // The countdown is reset before any branch runs, so every path, including an early return,
        // waits before the next decision.
        counterToDecide = InviteRandom.Instance.RandomBetween(2, (int)decisionTime);

        if (IONPlayer.TimeLeftToday.Value > 0)
        {
            if (IONPlayer.Locale.Value is IResourceSite)
            {                
                // At a resource site, decisions alternate between starting a mini game when none
                // is running and stopping the running one.
                if (IONPlayer.MiniGamePlayer.ExecutingAction == null)
                {
                    IONPlayer.MiniGamePlayer.Start(new MiniGame());
                }
                else
                {
                    IONPlayer.MiniGamePlayer.Stop();
                }        
            }
            else
            {
                IONPlayer.Mover.Start(new MoveTo(InviteRandom.Instance.RandomResourceSite));           
            }
        }
        else
        {
            // With no hours left, the player heads to the team's camp unless already there.
            if (!IONPlayer.Locale.Value.Name.Equals(IONPlayer.Team.CampSite.Name))
            {
                // A move that is still running is stopped first. The move to camp then starts on a
                // later decision.
                if (IONPlayer.Mover.ExecutingAction != null)
                {
                    IONPlayer.Mover.Stop();
                    return;
                }
                IONPlayer.Mover.Start(new MoveTo(IONPlayer.Team.CampSite));
            }
        }
    }

    public override void OtherPlayerEmoted(string name, Emote.Emotion emotion)
    {
        
    }

    public override void SelfEmoted(Emote.Emotion emotion)
    {
        
    }

    public void PlayRandomMiniGame()
    {
        // If no mini game is running, the event is treated as an error and the player stops.
        if (IONPlayer.MiniGamePlayer.ExecutingAction == null)
        {
            Debug.Log("PlayRandomMinigame, error in event handling");
            IONPlayer.MiniGamePlayer.Stop();
            return;
        }

        if (IONPlayer.TimeLeftToday.Value <= 0)
            return;
        
        uint availableHours = IONPlayer.TimeLeftToday.Value;

        // The remaining hours are split at random between play and extra time. For example, 6
        // hours could become 2 of play and 4 extra.
        uint localTimeToPlay = InviteRandom.Instance.RandomBetween(0, availableHours);
        uint localExtraTime = availableHours - localTimeToPlay;

        IONPlayer.MiniGamePlayer.ExecutingAction.ApplyPlay(localTimeToPlay, localExtraTime);
    }

    protected override void DrawImplementation()
    {
        
    }
}
