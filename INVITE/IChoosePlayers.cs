using System;
using System.Collections.Generic;

namespace INVITE
{
    /// <summary>
    /// Data that PlayerChooser reads while waiting for a player selection to finish.
    /// </summary>
    public interface IChoosePlayers
    {
        /// <summary>
        /// Players participating in the selection.
        /// </summary>
        List<String> ActivePlayers { get; }

        /// <summary>
        /// The players that were selected as a result of the choice process.
        /// </summary>
        List<String> ChosenPlayers { get; }

        /// <summary>
        /// String describing the reason of this selection process
        /// </summary>
        String Motive { get; }

        /// <summary>
        /// The automatic selection after the vote process concludes
        /// </summary>
        string AutomaticChoice { get; }

        /// <summary>
        /// Time that lapses before the players can register their choices
        /// </summary>
        uint Delay { get; }

        /// <summary>
        /// The number of players required in this process
        /// </summary>
        uint NrNecessary { get; }
    }
}
