/*
 * Holds one vote: the options, a motive string, a delay and the single choice set by ApplyVote.
 * Voter polls that choice until it matches one of the options.
 */
using ION.Agents;
using ION.Meta;
using System;
using System.Collections.Generic;

namespace INVITE
{
    public sealed class Vote : ION.Agents.Action, IVote
    {
        private List<string> options;
        private String motive;
        /// <summary>
        /// Null until ApplyVote is called; while the value is not in options, Voter keeps waiting.
        /// </summary>
        private string choice;
        private uint delay;

        public Vote(List<string> options, String motive, uint delay)
        {
            this.options = options;
            this.motive = motive;
            this.delay = delay;
        }

        /// <summary>
        /// Same as the constructor above but with a zero delay; the choice is left null.
        /// </summary>
        public Vote(List<string> options, String motive)
        {
            this.options = options;
            this.motive = motive;
            this.delay = 0;

        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void ApplyVote(string option)
        {
            this.choice = option;
        }

        public List<string> Options => options;

        public String Motive => motive;

        public string Choice => choice;

        public uint Delay => delay;
    }
}
