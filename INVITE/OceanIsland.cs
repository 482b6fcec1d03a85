using ION.Agents;
using ION.Meta;

namespace INVITE
{
    /// <summary>
    /// The Island Interface.
    /// Represents the island in the game, where the teams live.
    /// </summary>
    public interface IIsland : ISite
    {
        /// <summary>
        /// Indicates the amount of days remaining for the eruption.
        /// Counts down one per started day; both counters start at zero and are set elsewhere.
        /// </summary>
        IResource DaysLeftToEruption { get; }

        /// <summary>
        /// Indicates the amount of days passed since the beginning of the game.
        /// </summary>
        IResource DaysPassed { get; }
        /// <summary>
        /// Indicates the current day being played.
        /// </summary>
        uint CurrentDay { get; }

        /// <summary>
        /// Shows the status of the day.
        /// </summary>
        IProperty<TimeOfDay> TimeOfTheDay { get; }

        /// <summary>
        /// To be invoked when a day ends.
        /// </summary>
        Request DayEnded();
        
        /// <summary>
        /// To be invoked when a new day is to begin.
        /// </summary>
        Request StartNewDay();
    }

    /// <summary>
    /// TimeOfDay is the state of the current day: whether it has begun or has ended.
    /// </summary>
    public enum TimeOfDay
    {
        /// <summary>
        /// First state of a day.
        /// </summary>
        BeginDay,

        /// <summary>
        /// Last state of a day.
        /// </summary>
        DayEnd
    }


}
