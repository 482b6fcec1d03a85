/*
 * Runs a DistributeBonus action over several steps. On start it records the time and halts the
 * player's Mover. Each step then polls the executing action until its delay has passed and either
 * every active player has a share summing to the whole bonus or an automatic choice is set. On the
 * step after that, it copies the distribution, automatic choice and motive into the public fields
 * and stops the effector.
 */
using ION.Agents;
using ION.Meta;
using System;
using System.Collections.Generic;
using System.Linq;

namespace INVITE
{
    public class BonusDistributer : MultipleStepEffector<DistributeBonus>
    {
        /// <summary>
        /// Set on start; each step measures elapsed seconds from it and compares them with the
        /// action's Delay.
        /// </summary>
        private DateTime startTime;
        /// <summary>
        /// Becomes true one step before the results are copied, so publishing always lags
        /// completion by one step.
        /// </summary>
        private bool done;
        public Dictionary<string, float> bonusdistribution;
        public string distribfunc = "";
        public string motive = "";

        public BonusDistributer(string name, IAgent agent)
            : base(name, agent)
        {
            this.Started += OnStarted;
            this.Stepped += OnStep;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        protected override DistributeBonus SelectAction(IEnumerable<DistributeBonus> actions)
        {
            return actions.FirstOrDefault();
        }

        protected void OnStarted(IStartedEvent<IMultipleStepEffector<DistributeBonus>> evt)
        {
            this.startTime = DateTime.Now;
            this.done = false;
            Mover mover = ((IPlayer)this.Agent).Mover;
            if (mover.ExecutingAction != null)
            {
                mover.Stop();
            }
        }

        protected void OnStep(ISteppedEvent<IMultipleStepEffector<DistributeBonus>> evt)
        {
            double timepassed = (DateTime.Now - this.startTime).TotalSeconds;
            //Action needs to wait for other players to conclude their choices.
            if (timepassed >= this.ExecutingAction.Delay && !done)
            {
                //all players made their choice
                if ((this.ExecutingAction.BonusByPlayers.Keys.Count == this.ExecutingAction.ActivePlayers.Count
                    && this.ExecutingAction.DistributedBonus == this.ExecutingAction.Bonus)
                    || this.ExecutingAction.AutomaticChoice != "")
                {
                    // Example: Bonus 10, players A and B, and shares {A:6, B:4} give
                    // DistributedBonus 10 and two keys, so the action completes.
                    this.done = true;
                    return;
                }
            }

            if (done)
            {
                this.bonusdistribution = this.ExecutingAction.BonusByPlayers;
                this.distribfunc = this.ExecutingAction.AutomaticChoice;
                this.motive = this.ExecutingAction.Motive;
                this.Stop();
            }

        }
    }
}
