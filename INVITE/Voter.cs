/*
 * Runs a Vote action over several steps. On start it parses the vote's motive into a VotingReason
 * and halts the player's Mover. Each step then waits out the delay until the choice is one of the
 * options. On the step after that, it copies the choice into latestchoice and stops.
 */
using ION.Agents;
using System;
using System.Collections.Generic;
using System.Linq;

namespace INVITE
{
    public class Voter : MultipleStepEffector<Vote>
    {

        public enum VotingReason
        {
            BonusDistributionMethod,
            BonusDistributionLeader,
            BonusDistributionLeaderByGold,
            BonusDistributionLeaderByWood,
            BonusDistributionLeaderByPopularity,
            AbandonPlayerAuth,
            AbandonPlayerDemoc,
            AbandonPlayerAuthByGold,
            AbandonPlayerAuthByWood,
            AbandonPlayerAuthByPopularity,
            LeaveIsland
        };



        private DateTime startTime;
        private bool voted;
        /// <summary>
        /// Keeps the previous vote's choice until a later vote finishes and overwrites it.
        /// </summary>
        public string latestchoice = "";
        public VotingReason motive;

        public Voter(string name, IAgent agent)
            : base(name, agent)
        {
            this.Started += OnStarted;
            this.Stepped += OnStep;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        protected override Vote SelectAction(IEnumerable<Vote> actions)
        {
            return actions.FirstOrDefault();
        }

        protected void OnStarted(IStartedEvent<IMultipleStepEffector<Vote>> evt)
        {
            this.startTime = DateTime.Now;
            this.voted = false;
            // Enum.Parse is case-sensitive here. It throws ArgumentException unless the motive
            // string is a VotingReason name such as "LeaveIsland" or a numeric value.
            this.motive = (VotingReason)Enum.Parse(typeof(VotingReason), this.ExecutingAction.Motive);
            Mover mover = ((IPlayer)this.Agent).Mover;
            if (mover.ExecutingAction != null)
            {
                mover.Stop();
            }
        }

        protected void OnStep(ISteppedEvent<IMultipleStepEffector<Vote>> evt)
        {

            double timepassed = (DateTime.Now - this.startTime).TotalSeconds;

            //Action needs to wait for other players to conclude their choices.
            if (timepassed >= this.ExecutingAction.Delay)
            {

                //valid choice
                if (!voted && this.ExecutingAction.Options.Contains(this.ExecutingAction.Choice))
                {
                    // The first valid choice is latched here and this step returns, so publishing
                    // happens on the next step. Only a choice found in Options counts; for
                    // example, with options {"yes","no"}, a choice of "maybe" keeps the vote
                    // waiting.
                    voted = true;
                    return;
                }
            }

            if (voted)
            {
                this.latestchoice = this.ExecutingAction.Choice;
                this.Stop();
            }

        }
    }
}
