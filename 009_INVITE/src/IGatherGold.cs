using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// The action of gathering gold.
    /// </summary>
    public interface IGatherGold
    {
        /// <summary>
        /// The amount of seconds needed to finish the action.
        /// </summary>
        uint SpendTime { get; }
    }
}
