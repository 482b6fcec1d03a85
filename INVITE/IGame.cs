using System.Collections.Generic;
using INVITE.Configuration;

namespace INVITE
{
    /// <summary>
    /// Exposes general game information.
    /// </summary>
    public interface IGame
    {
        /// <summary>
        /// Current amount of gold that a player receives per collected unit of wood
        /// </summary>
        List<float> GoldPerWoodUnit { get; }

        /// <summary>
        /// Current leaderboard.
        /// </summary>
        IEnumerable<LinkedList<ITeam>> TeamsRank { get; }
        /// <summary>
        /// The rate at which a player collects gold based on the time passed.
        /// </summary>
        uint GoldPerTimeUnit { get; }

        /// <summary>
        /// The maximum amount of gold a player can collect per day.
        /// </summary>
        uint MaximumCollectableGoldPerPlayer { get; }

        /// <summary>
        /// The rate at which a player collects wood based on time passed.
        /// </summary>
        uint WoodPerTimeUnit { get; }

        /// <summary>
        /// The rate at which wood raft is build based on the amount of players in a team.
        /// </summary>
        uint NWoodFitPlayer { get; }

        /// <summary>
        /// The amount of seconds a player as to determine their day.
        /// </summary>
        uint PlayerTimePerDay { get; }

        /// <summary>
        /// The amount of days a player as to beat the game.
        /// </summary>
        uint MaximumPlayableDays { get; }

        /// <summary>
        /// Determines whether player are allowed to help complete the raft by sending them
        /// the gold they harvested; or by sending them the wood that they collected.
        /// </summary>
        RaftRewardDistributionRule RaftRewardDistributionRule { get; }

        /// <summary>
        /// Determines if leaves the island with either gold or wood he might have;
        /// loses one or ne other; or if someone has to acquire what he lost
        /// </summary>
        PlayerAbandonRule PlayerAbandonmentRule { get; }

        /// <summary>
        /// All teams.
        /// </summary>
        IEnumerable<ITeam> Teams { get; }

        /// <summary>
        /// All teams.
        /// </summary>
        ITeam[] TeamsArray { get; }

        /// <summary>
        /// All players.
        /// </summary>
        IEnumerable<IPlayer> Players { get; }

        /// <summary>
        /// Configuration data.
        /// </summary>
        GameConfiguration GameConfiguration { get; }
    }
}
