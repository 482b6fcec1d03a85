using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// The action of gathering wood.
    /// An action that spends a number of time units cutting wood.
    /// </summary>
    public interface IGatherWood : IAction
    {
        /// <summary>
        /// The amount of seconds needed to finish the action.
        /// </summary>
        uint SpendTime { get; }
    }
}
