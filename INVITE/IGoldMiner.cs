using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// Provides players the ability to gather gold.
    /// Effector for the GatherGold action; gold earned is SpendTime times GoldPerTimeUnit.
    /// </summary>
    public interface IGoldMiner : IEffector<GatherGold>
    {
        /// <summary>
        /// The rate at which a player collects gold based on the time passed.
        /// </summary>
        uint GoldPerTimeUnit { get; }
    }
}
