using System;
using System.Runtime.CompilerServices;

namespace ION.Meta
{
    /// <summary>
    /// Time structure corresponding to simulation's time. 
    /// </summary>
    [Serializable]
    public struct Time
    {
        /// <summary>
        /// A null time which is not related to any moment in a simulation.
        /// </summary>
        private static readonly Time nullTime;

        /// <summary>
        /// The simulation's step.
        /// </summary>
        private ulong step;

        /// <summary>
        /// Gets or sets the simulation's step.
        /// </summary>
        /// <value>
        /// The simulation's step.
        /// </value>
        public ulong Step
        {
            get { return step; }
            internal set { step = value; }
        }

        /// <summary>
        /// The simulation's phase.
        /// </summary>
        private TimePhase phase;

        /// <summary>
        /// Gets or sets the simulation's phase.
        /// </summary>
        /// <value>
        /// The simulation's phase.
        /// </value>
        public TimePhase Phase
        {
            get { return phase; }
            internal set { phase = value; }
        }

        /// <summary>
        /// Initializes the <see cref="Time"/> struct.
        /// </summary>
        static Time()
        {
            // initialize static constructor
            nullTime = new Time();
        }

        public override bool Equals(object obj)
        {
            if (obj is Time)
            {
                var time = (Time)obj;
                // Equality compares both the step and the phase.
                return Step == time.Step && Phase == time.Phase;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Combining the two with XOR means some different pairs share a hash code.
            return Step.GetHashCode() ^ Phase.GetHashCode();
        }

        public static bool operator ==(Time a, Time b)
        {
            return a.Step == b.Step && a.Phase == b.Phase;
        }

        public static bool operator !=(Time a, Time b)
        {
            return !(a == b);
        }

        public static bool operator >(Time a, Time b)
        {
            // Phases are ordered by their byte value within the same step.
            return a.Step > b.Step || (a.Step == b.Step && a.Phase > b.Phase);
        }

        public static bool operator <(Time a, Time b)
        {
            // This returns true for equal times too, so it means "less than or equal".
            return !(a > b);
        }

        /// <summary>
        /// Gets the null time.
        /// </summary>
        /// <value>
        /// The null time.
        /// </value>
        public static Time Null { get { return nullTime; } }
    }
}
