/*
 * Holds one mini-game play as uint wood and gold amounts plus a delay in seconds, which
 * MiniGamePlayer reads to decide when to grant the amounts. ApplyPlay replaces the amounts but
 * keeps the delay.
 */
using System;
using ION.Agents;

namespace INVITE
{
    public sealed class MiniGame : ION.Agents.Action, IMiniGame
    {

        private uint wood;


        private uint gold;

        private uint delay;

        public MiniGame(uint timeSpentGatheringWood, uint timeSpentGatheringGold, uint delay)
        {
            this.wood = timeSpentGatheringWood;
            this.gold = timeSpentGatheringGold;
            this.delay = delay;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// A zero delay lets MiniGamePlayer grant the amounts at its first step if the total is
        /// nonzero and fits the time left.
        /// </summary>
        public MiniGame(uint wood, uint gold)
        {
            this.wood = wood;
            this.gold = gold;
            this.delay = 0;
        }

        /// <summary>
        /// With all values zero, MiniGamePlayer grants nothing until ApplyPlay sets a nonzero
        /// total.
        /// </summary>
        public MiniGame()
        {
            this.wood = 0;
            this.gold = 0;
            this.delay = 0;
        }

        /// <summary>
        /// The delay is kept, so a play applied later still waits from the run's start time.
        /// </summary>
        public void ApplyPlay(uint playedwood, uint playedgold)
        {
            this.wood = playedwood;
            this.gold = playedgold;
        }

        #region IMiniGame Members

        public uint Wood
        {
            get { return wood; }
        }

        public uint Gold
        {
            get { return gold; }
        }

        public uint Delay
        {
            get { return delay; }
        }

        #endregion
    }
}
