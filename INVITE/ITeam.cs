using ION.Agents;
using System;

namespace INVITE
{
    /// <summary>
    /// Exposes server-side only information.
    /// </summary>
    public interface ITeam : IGroup
    {

        /// <summary>
        /// Team text that no member in the shown code describes further.
        /// </summary>
        String PrimingText { get; }

        /// <summary>
        /// Raft completion task instance.
        /// </summary>
        IBuildRaftTask BuildRaftTask { get; }

        /// <summary>
        /// Total amount of gold collected by this team.
        /// </summary>
        uint GoldCollected { get; }

        /// <summary>
        /// This team's camp site.
        /// </summary>
        ICampSite CampSite { get; }

        /// <summary>
        /// The team's amount of points gathered by this team based on their completion of the raft.
        /// </summary>
        IProperty<float> RaftBonus { get; }

        /// <summary>
        /// Indicates this team's completion placing.
        /// </summary>
        IProperty<int> RaftCompletionRank { get; }

        /// <summary>
        /// Indicates if this team has any members still remaining on the island.
        /// </summary>
        IProperty<uint> LeftIsland { get; }

        /// <summary>
        /// Team-fit values used by the game, alongside the NWoodFitPlayer rate.
        /// </summary>
        bool PlayersFit { get; }
        uint NPlayersFit { get; }
    }
}
