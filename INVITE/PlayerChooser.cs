/*
 * Runs a ChoosePlayers action over several steps. On start it records the time and the motive and
 * halts the player's Mover. Each step then waits out the action's delay until either the required
 * number of players has been chosen or an automatic choice is set. One step later, it copies the
 * chosen list, the automatic choice and the required count into public fields and stops.
 */
using ION.Agents;
using System;
using System.Collections.Generic;
using System.Linq;

namespace INVITE
{
    public class PlayerChooser : MultipleStepEffector<ChoosePlayers>
    {
        private DateTime startTime;
        private bool done;
        /// <summary>
        /// Holds the action's list object itself, not a copy of it.
        /// </summary>
        public List<string> latestchosenplayers;
        public string motive;
        public string automaticChoice;
        public uint howmany;

        public PlayerChooser(string name, IAgent agent) : base(name, agent)
        {
            this.Started += OnStarted;
            this.Stepped += OnStep;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        protected override ChoosePlayers SelectAction(IEnumerable<ChoosePlayers> actions)
        {
            return actions.FirstOrDefault();
        }

        protected void OnStarted(IStartedEvent<IMultipleStepEffector<ChoosePlayers>> evt)
        {
            this.startTime = DateTime.Now;
            this.done = false;
            motive = this.ExecutingAction.Motive;
            Mover mover = ((IPlayer)this.Agent).Mover;
            if (mover.ExecutingAction != null)
            {
                mover.Stop();
            }
        }

        protected void OnStep(ISteppedEvent<IMultipleStepEffector<ChoosePlayers>> evt)
        {
            double timepassed = (DateTime.Now - this.startTime).TotalSeconds;
            //Action needs to wait for other players to conclude their choices.
            if (timepassed >= this.ExecutingAction.Delay && !done)
            {
                //all players made their choice
                if (this.ExecutingAction.ChosenPlayers.Count == this.ExecutingAction.NrNecessary ||
                    this.ExecutingAction.AutomaticChoice != "")
                {
                    // Example: with NrNecessary 2 and a Delay of 3 seconds, a step at 3.1 s with
                    // two chosen players marks the action done, and the next step publishes the
                    // result.
                    this.done = true;
                    return;
                }
            }

            if (done)
            {
                this.latestchosenplayers = this.ExecutingAction.ChosenPlayers;
                this.automaticChoice = this.ExecutingAction.AutomaticChoice;
                this.howmany = this.ExecutingAction.NrNecessary;
                this.Stop();
            }

        }

    }
}
