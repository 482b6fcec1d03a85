/*
 * A simulated player that chooses every action at random in response to events from its effectors.
 * The constructor subscribes handlers to its mover, voter, bonus distributer, player chooser,
 * mini-game player and remaining-time value. When a move stops, a mini-game stops, or the hours
 * change while it is not moving, DecideAction picks the next step. Votes, bonus splits and player
 * choices are answered as soon as their effectors start.
 */
namespace INVITE.Agents
{
    using System.Collections.Generic;
    using ION.Agents;

    public class LoserAgent : Player
    {
        private uint minDelay = 0;
        private uint maxDelay = 10;

        /// <summary>
        /// Set while a move is under way, so that mini-game ends and time changes do not start a
        /// second action on top of the move.
        /// </summary>
        private bool isMoving;

        public LoserAgent(string myid, string name, string mytype, ITeam team, uint playerTimePerDay) : base(myid, name, mytype, team, playerTimePerDay)
        {
            this.maxDelay = 10;
            this.isMoving = false;
            this.Mover.Started += this.OnMoveStarted;
            this.Mover.Stopped += this.OnMoveStopped;
            this.Voter.Started += this.OnVoteStarted;
            this.Voter.Stopped += this.OnVoteStopped;
            this.BonusDistributer.Started += this.OnBonusDistributionStarted;
            this.BonusDistributer.Stopped += this.OnBonusDistributionStopped;
            this.PlayerChooser.Started += this.OnChoosingPlayersStarted;
            this.PlayerChooser.Stopped += this.OnChoosingPlayersStopped;
            this.TimeLeftToday.ValueChanged += this.HoursValueChanged;
            this.MiniGamePlayer.Stopped += this.OnMiniGameStopped;
        }

        public void OnMoveStarted(IStartedEvent<IMultipleStepEffector<MoveTo>> evt)
        {
            this.isMoving = true;
            this.Mover.Pause();
        }

        public void OnMoveStopped(IStoppedEvent<IMultipleStepEffector<MoveTo>> evt)
        {
            this.isMoving = false;
            this.DecideAction();
        }

        protected void OnMiniGameStopped(IStoppedEvent<IMultipleStepEffector<MiniGame>> evt)
        {
            if (!this.isMoving)
                this.DecideAction();
        }

        public void HoursValueChanged(IValueChangedEvent<uint> evt)
        {
            if (!this.isMoving)
                this.DecideAction();
        }

        protected void OnVoteStarted(IStartedEvent<IMultipleStepEffector<Vote>> evt)
        {
            // Votes for the option at a random index drawn between 0 and the option count.
            this.Voter.ExecutingAction.ApplyVote(
                this.Voter.ExecutingAction.Options[InviteRandom.Instance.RandomBetween(0, this.Voter.ExecutingAction.Options.Count)]);
        }

        protected void OnVoteStopped(IStoppedEvent<IMultipleStepEffector<Vote>> evt)
        {
        }

        protected void OnBonusDistributionStarted(IStartedEvent<IMultipleStepEffector<DistributeBonus>> evt)
        {
            Dictionary<string, float> distribution = new Dictionary<string, float>();
            List<string> players = this.BonusDistributer.ExecutingAction.ActivePlayers;
            float bonusLeft = this.BonusDistributer.ExecutingAction.Bonus;

            // Every player but the last gets a random whole share between 0 and the remaining
            // bonus truncated to int. The last player takes whatever is left, so the shares add up
            // to the bonus. For example, with a bonus of 10.5, draws of 4 and 2 leave 4.5 for the
            // third player. A duplicate id makes Add throw.
            for (int i = 0; i < players.Count; i++)
            {
                string id = players[i];
                float share = bonusLeft;

                if (i < players.Count - 1)
                    share = InviteRandom.Instance.RandomBetween(0, (int)bonusLeft);

                distribution.Add(id, share);
                bonusLeft -= share;
            }

            this.BonusDistributer.ExecutingAction.ApplyDistribution(distribution);
        }

        protected void OnBonusDistributionStopped(IStoppedEvent<IMultipleStepEffector<DistributeBonus>> evt)
        {
        }

        protected void OnChoosingPlayersStarted(IStartedEvent<IMultipleStepEffector<ChoosePlayers>> evt)
        {
            // Always asks for random selection.
            this.PlayerChooser.ExecutingAction.ApplySelection("ByRandom");
        }

        protected void OnChoosingPlayersStopped(IStoppedEvent<IMultipleStepEffector<ChoosePlayers>> evt)
        {
        }

        private void DecideAction()
        {
            // With hours left, the agent plays a mini-game if it is at a resource site, and
            // otherwise moves to a random resource site.
            if (this.TimeLeftToday.Value > 0)
            {
                if (this.Locale.Value is IResourceSite)
                    this.PlayRandomMiniGame();
                else
                    this.Mover.Start(new MoveTo(InviteRandom.Instance.RandomResourceSite));
            }
            else
            {
                // With no hours left, the agent heads to camp if it is elsewhere. If it is already
                // at camp, it does nothing until the next event.
                if (this.Locale.Value != this.Team.CampSite)
                    this.Mover.Start(new MoveTo(this.Team.CampSite));
            }
        }

        public void PlayRandomMiniGame()
        {
            uint minTime = 0;
            // The mini-game is bounded by zero and the hours left today. Its time is drawn between
            // minDelay and maxDelay.
            uint maxTime = TimeLeftToday.Value;
            uint time = InviteRandom.Instance.RandomBetween(minDelay, maxDelay);
            MiniGamePlayer.Start(new MiniGame(minTime, maxTime, time));
        }
    }
}
