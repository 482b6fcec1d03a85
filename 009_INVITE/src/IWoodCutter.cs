using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// Provides players the ability to gather wood.
    /// </summary>
    public interface IWoodCutter : IEffector<GatherWood>
    {
        /// <summary>
        /// The rate at which a player collects wood based on time passed.
        /// </summary>
        uint WoodPerTimeUnit { get; }
    }
}
