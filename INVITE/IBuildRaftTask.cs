using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// The raft-building task a team completes by collecting wood.
    /// </summary>
    public interface IBuildRaftTask : ITask
    {
        /// <summary>
        /// Number of wood units needed to complete this task
        /// </summary>
        uint WoodForCompletion { get; }

        /// <summary>
        /// Maximum wood a player can collect for this task
        /// </summary>
        uint MaxWoodCollectible { get; }

        /// <summary>
        /// Wood already collected
        /// </summary>
        uint WoodGathered { get; }

        /// <summary>
        /// Signals if the raft is complete
        /// </summary>
        IProperty<bool> IsCompleted { get; }

        /// <summary>
        /// The team this task belongs to
        /// </summary>
        ITeam Team { get; }
    }
}
