using System;
using System.Collections.Generic;

namespace INVITE
{
    /// <summary>
    /// Data that Voter reads. Motive must name a Voter.VotingReason member.
    /// </summary>
    public interface IVote
    {
        /// <summary>
        /// Options for the voting process.
        /// </summary>
        List<String> Options { get; }

        /// <summary>
        /// The reason why players are voting
        /// </summary>
        String Motive { get; }

        /// <summary>
        /// What the player chose.
        /// </summary>
        string Choice { get; }

        /// <summary>
        /// Time that lapses before the players can register their choices
        /// </summary>
        uint Delay { get; }

    }
}
