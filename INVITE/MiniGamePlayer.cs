/*
 * Runs a MiniGame action over several steps for an agent that it treats as an IPlayer. OnStarted
 * records the start time, and each step compares the elapsed seconds, the wood plus gold total and
 * the player's time left today. Once the delay has passed and a nonzero total fits the time left,
 * it executes GatherWood and GatherGold once, and at the next step records the amounts and stops.
 * A total larger than the time left stops the run with zero recorded. The getters return those
 * recorded amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ION.Agents;

namespace INVITE
{
    public class MiniGamePlayer : MultipleStepEffector<MiniGame>
    {
        private DateTime startTime;
        private bool miniGamePlayed;
        private uint lastwood;
        private uint lastgold;
      

        public MiniGamePlayer(string name, IAgent agent)
            : base(name, agent)
        {
            // Both handlers are attached here so that each run resets startTime and miniGamePlayed
            // before any step.
            this.Started += OnStarted;
            this.Stepped += OnStep;
           
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region Methods

        /// <summary>
        /// Takes the first offered action, or null when there is none.
        /// </summary>
        protected override MiniGame SelectAction(IEnumerable<MiniGame> actions)
        {
            return actions.FirstOrDefault();
        }

        protected void OnStarted(IStartedEvent<IMultipleStepEffector<MiniGame>> evt)
        {
            this.startTime = DateTime.Now;
            this.miniGamePlayed = false;
        }

        protected void OnStep(ISteppedEvent<IMultipleStepEffector<MiniGame>> evt)
        {
            TimeSpan timeSpent = DateTime.Now - this.startTime;
            IPlayer player = (evt.Effector.Agent) as IPlayer;

            // Example: wood 3 and gold 2 give 5, and with 4 left the play ends with nothing.
            uint totalminigametimespent = base.ExecutingAction.Wood + base.ExecutingAction.Gold;
            uint timeleft = player.TimeLeftToday.Value;

            // Resources are granted only after the delay has elapsed, once per run, and never for
            // a zero total or one exceeding the time left. A zero total waits, as a human's play
            // does until its amounts are applied.
            if (timeSpent.TotalSeconds >= base.ExecutingAction.Delay && !miniGamePlayed && totalminigametimespent > 0 && totalminigametimespent <= timeleft)
            {
                player.WoodCutter.Execute(new GatherWood(base.ExecutingAction.Wood));
                player.GoldMiner.Execute(new GatherGold(base.ExecutingAction.Gold));
                this.miniGamePlayed = true;
            }
            else if (miniGamePlayed)
            {
                // The amounts are recorded one step after gathering, so until then the getters
                // still return the previous run's values.
                this.lastwood = base.ExecutingAction.Wood;
                this.lastgold = base.ExecutingAction.Gold;
                this.Stop();
            }
            else if (timeSpent.TotalSeconds >= base.ExecutingAction.Delay && totalminigametimespent > timeleft)
            {
                // A play longer than the time left ends with nothing gathered.
                this.lastwood = 0;
                this.lastgold = 0;
                this.Stop();
            }
        }

        

        public uint GetLastPlayedWood()
        {
            return this.lastwood;
        }

        public uint GetLastPlayedGold()
        {
            return this.lastgold;
        }

        #endregion

    }
    
}
