using INVITE.Configuration;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ION.Agents;
using INVITE;

/**
 * Class to be used as a super class of a HumanPlayerGUMDrawer or SimulatedPlayerGUIDrawer.
 * It holds all the common code to both players. Such as the voting system, movement between islands,
 * dayEnded, etc.
 */
public abstract class PlayerGUIDrawer : GUIDrawer
{
    /// <summary>
    /// determines if the gui should be drawn as if the day has ended and the player is waiting for the others
    /// </summary>
    private bool m_waitingForOthers = false;

    /// <summary>
    /// Determines if player can vote to leave island
    /// </summary>
    protected bool m_canVoteToLeave = false;

    /// <summary>
    /// Getter to know if the Raft of this player's team is ready to leave island. 
    /// </summary>
    public bool RaftCanLeave { get; private set; }

    #region Initialization
    /// <summary>
    /// Subscribes to the shared display's vote-to-leave event; the matching unsubscribe in
    /// Destroied must stay, or a destroyed drawer would still get clicks.
    /// </summary>
    protected override void Initialized()
    {
        GUIDisplay.Instance.OnVoteToLeaveClicked += OnVoteToLeaveClicked;
    }

    protected override void Destroied()
    {
        GUIDisplay.Instance.OnVoteToLeaveClicked -= OnVoteToLeaveClicked;
    }

    #endregion

    #region Waiting

    /// <summary>
    /// Counts how many players have not yet ended their days.
    /// </summary>
    private void WaitForOthers()
    {
        // The count is local and is never passed to the display, so this only walks the players;
        // the current player is left out by name.
        int waitingOnNumberOfPlayers = 0;
        foreach(ITeam team in Game.Instance.Teams)
        {
            foreach (IPlayer player in team.Members.OfType<IPlayer>())
            {
                if (!player.IsDayDone.Value && !player.Name.Equals(IONPlayer.Name))
                    waitingOnNumberOfPlayers++;
            }
        }
    }

    private void resetWaitingTeams()
    {
        // Adds the negative of the current count, bringing the displayed number of waited-on teams
        // back to zero.
        GUIDisplay.Instance.waitForTeams(-GUIDisplay.Instance.waitingOnHowManyTeams());
    }

    /// <summary>
    /// Displays to the player how many teams have not completed their raft.
    /// </summary>
    protected void WaitForOtherTeams()
    {
        GUIDisplay.Instance.waitForTeams(Game.Instance.Teams.Count() - HowManyTeamsCompletedRaft());
    }

    /// <summary>
    /// Checks if all rafts have left the island.
    /// </summary>
    /// <returns></returns>
    protected bool CheckIfAllRaftsLeftIsland()
    {
        foreach (Team team in Game.Instance.Teams)
        {
            // A team counts as gone only once LeftIsland reaches 2 or more; values 0 and 1 still
            // mean it is on the island.
            if (team.LeftIsland.Value < 2)
                return false;
        }
        return true;
    }

    private int HowManyTeamsCompletedRaft()
    {
        IEnumerator<ITeam> teamsEnumerator = Game.Instance.Teams.GetEnumerator();
        int teamsDone = 0;

        while (teamsEnumerator.MoveNext())
        {
            // Same threshold as CheckIfAllRaftsLeftIsland: more than 1 means the raft is done and
            // gone.
            if (teamsEnumerator.Current.LeftIsland.Value > 1)
            {
                teamsDone++;
            }
        }
        return teamsDone;
    }
    #endregion

    #region Gold Bonus
    /// <summary>
    ///  Update the bonus gold of the player's team. Done when the player ends his/hers day. Used by 
    ///  the configuration "Reward per day". 
    /// </summary>
    private void UpdateBonusGold()
    {
        TypeOfPrice typeOfPrize = Game.Instance.GameConfiguration.TypeOfPrize;

        if (typeOfPrize == TypeOfPrice.Relative)
        {
            // The count of departed teams indexes GoldPerWoodUnit, so the table needs one entry
            // per possible count from 0 to the number of teams. With 40 wood gathered and a rate
            // of 2.5, the bonus is 100.
            GUIDisplay.Instance.updateBonusGold(((float)IONPlayer.Team.BuildRaftTask.WoodGathered
                * INVITE.Game.Instance.GoldPerWoodUnit[HowManyTeamsCompletedRaft()]));
        }
        else
        {
            // For any other prize type the bonus is the flat rate for this many departed teams,
            // whatever wood was gathered.
            GUIDisplay.Instance.updateBonusGold((INVITE.Game.Instance.GoldPerWoodUnit[HowManyTeamsCompletedRaft()]));
        }
    }
    #endregion

    #region Observer Methods
    /// <summary>
    /// A certain IONPlayer has advanced a day.
    /// </summary>
    /// <param name="player"></param>
    public override void PlayerAdvancedDay(IPlayer player)
    {
    }

    public sealed override void LocationChanged(string newlocation)
    {
        GUIDisplay.Instance.updateLocale(newlocation);
    }
    public sealed override void GoldChanged(int newgold)
    {
        GUIDisplay.Instance.updateGold(newgold);
    }
    public sealed override void WoodChanged(int newwood)
    {
        GUIDisplay.Instance.updateWood(newwood);
    }
    public sealed override void HoursChanged(int newhours)
    {
        // Negative hours are shown as 0.
        if(newhours <= 0)
            GUIDisplay.Instance.updateTime(0);
        else
            GUIDisplay.Instance.updateTime(newhours);
    }
    public override void MyDayEnded()
    {
        WaitForOthers();
        GUIDisplay.Instance.changeCurrentTask("Wait for others");
        m_waitingForOthers = true;
    }

    /// <summary>
    /// Lowers the number of teams being waited on by one and tells if there are none left.
    /// </summary>
    /// <returns>True when no more teams are being waited on.</returns>
    public bool UpdateWaitingTeams()
    {
        // Each call takes one team off the displayed count; true once it reaches zero or below.
        GUIDisplay.Instance.waitForTeams(-1);
        if (GUIDisplay.Instance.waitingOnHowManyTeams() <= 0)
            return true;
        return false;
    }

    /// <summary>
    /// A player ended his day.
    /// </summary>
    /// <param name="player">The player's name</param>
    public override void PlayerEndedDay(string player)
    {
    }

    /// <summary>
    /// Called whenever the time of day changes. Either BeginDay or DayEnd.
    /// </summary>
    /// <param name="newTimeOfDay">The new time of day. </param>
    public sealed override void TimeOfDayChanged(TimeOfDay newTimeOfDay)
    {
        switch (newTimeOfDay)
        {
            case TimeOfDay.BeginDay:
                BeginDay();
                break;
            case TimeOfDay.DayEnd:
                EndDay();
                break;
        }
    }
    /// <summary>
    /// Called whenever the day of the player changes. Means a new day has started.
    /// </summary>
    /// <param name="newday">New day.</param>
    /// <param name="oldday">Old day.</param>
    public sealed override void GameDayChanged(int newday, int oldday)
    {
        // Days go down here (days left), so a lower new day means a normal advance; any other
        // change is treated as a match reset.
        if (newday < oldday)
        {
            GUIDisplay.Instance.loadPlayersInfo();
            m_waitingForOthers = false;
            bool allRaftsLeft = CheckIfAllRaftsLeftIsland();


            ITeam team = IONPlayer.Team;

            // Day 0 or every raft gone ends the match before any bonus update.
            if (newday == 0 || allRaftsLeft)
            {
                EndGame();
            }
            else
            {
                // Any nonzero LeftIsland value puts this player into waiting: the wait count is
                // recomputed, the team counter cleared, then set to the teams still on the island.
                if (team.LeftIsland.Value != 0) // If Team has left island.
                {
                    m_waitingForOthers = true;
                    WaitForOthers();
                    resetWaitingTeams();
                    WaitForOtherTeams();
                }

                UpdateBonusGold();
            }
            if (GUIWaiting.Instance.IsWaiting())
            {
                GUIWaiting.Instance.Done();
            }
        }
        else
        {
            Debug.Log("Resetting match - " + newday);
            Reset();
        }
    }
    /// <summary>
    /// Called whenever the team's raft completing/completed state changes.
    /// </summary>
    /// <param name="changed">The new state.</param>
    /// <param name="team">The team owning the raft whose state changed.</param>
    public sealed override void RaftCompletedChanged(bool changed, ITeam team)
    {
        // Teams are matched by name, so only the local player's team raft changes the vote state.
        if (team.Name.Equals(IONPlayer.Team.Name))
        {
            if (changed)
            {
                RaftCanLeave = true;
                switch (Game.Instance.GameConfiguration.LeavingIslandTime)
                {
                    case IslandLeaveTime.ByVote:
                        m_canVoteToLeave = true;
                        break;
                    case IslandLeaveTime.AtRaftCompletion:
                        // With this setting there is no vote; the team leaves as soon as the raft
                        // is done.
                        LeaveIsland();
                        break;
                }
            }
            else
            {
                m_canVoteToLeave = false;
                RaftCanLeave = false;
            }
        }
    }
    #endregion

    public sealed override void Draw()
    {
        // The button flags are set on the shared display before it draws, so each frame shows this
        // player's current state.
        GUIDisplay.Instance.ShowVoteToLeaveButton = m_canVoteToLeave;
        GUIDisplay.Instance.ShowObjectivesButton = Game.Instance.GameConfiguration.AllowPrimingMessageDurringGame;
        GUIDisplay.Instance.ShowEmoteButtons = Game.Instance.GameConfiguration.AllowExpressingEmotions;
        GUIDisplay.Instance.Draw();

        DrawImplementation();
    }

    protected void EndGame()
    {
        EndGameImplementation();
        GUIDisplay.Instance.changeCurrentTask("The Game has Ended!");
        GUIDisplay.Instance.SetTopMenuHiden(false);
        m_waitingForOthers = false;
    }

    public override void VoteSucceeded(string voted)
    {
        if (GUIVoteToDecide.Instance.votingfor == Voter.VotingReason.LeaveIsland)
        {
            // Only a "Leave" result takes the team away; any other winning choice allows voting to
            // leave again.
            bool left = voted.Equals("Leave");
            m_canVoteToLeave = !left;
            if (left)
            {
                LeaveIsland();
            }
        }
    }

    public override void VoteFailed(string voted)
    {
        // A failed leave-or-stay vote allows voting again.
        if (voted.Equals("Leave") || voted.Equals("Stay"))
        {
            m_canVoteToLeave = true;
        }
    }

    private void OnVoteToLeaveClicked()
    {
        // A new vote is started only while no vote action is running, and the button stays hidden
        // until the result comes back.
        if (IONPlayer.Voter.ExecutingAction == null)
        {
            GameObject.FindGameObjectWithTag("Server").GetComponent<ServerSimulationUpdate>().CallVoteToLeaveIsland(IONPlayer.Team.Name);
            m_canVoteToLeave = false;
        }
    }

    private void LeaveIsland()
    {
        RaftCompleted();
    }

    /// <summary>
    /// Shows a team's departure: its members who were not left behind board the raft, which sails
    /// away.
    /// </summary>
    protected void RaftLeaving(ITeam team)
    {
        GameObject camp;
        Zone.UnityLocales.TryGetValue(team.CampSite, out camp);
        Transform raft = camp.transform.parent.FindChild("raft");
        foreach (IPlayer member in team.Members.OfType<IPlayer>().Where(member => !member.WasKicked.Value))
        {
            UnityPlayer avatar = GameObject.Find(member.Name).GetComponent<UnityPlayer>();
            avatar.mountRaft(raft);
            avatar.rideRaft();
        }
        raft.GetComponent<RaftController>().LeaveIsland();
    }

    protected abstract void BeginDay();
    protected abstract void EndDay();
    protected abstract void RaftCompleted();
    protected abstract void EndGameImplementation();
    protected abstract void Reset();
    protected abstract void DrawImplementation();
}
