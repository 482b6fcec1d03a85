using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// The action of gathering gold.
    /// An action that spends a number of time units mining gold.
    /// </summary>
    public interface IGatherGold : IAction
    {
        /// <summary>
        /// The amount of seconds needed to finish the action.
        /// </summary>
        uint SpendTime { get; }
    }
}
