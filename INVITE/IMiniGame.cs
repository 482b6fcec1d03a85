using System;

namespace INVITE
{
    /// <summary>
    /// Action when a player chooses a minigame
    /// </summary>
    public interface IMiniGame
    {
        /// <summary>
        /// Amount of wood supplied by the action
        /// </summary>
        uint Wood { get; }

        /// <summary>
        /// Amount of gold supplied by the action
        /// </summary>
        uint Gold { get; }

        /// <summary>
        /// Delay that happens before the gold and wood are registered
        /// </summary>
        uint Delay { get; }
    }
}
