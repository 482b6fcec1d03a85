using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// Provides players the ability to gather wood.
    /// Effector for the GatherWood action; wood earned is SpendTime times WoodPerTimeUnit.
    /// </summary>
    public interface IWoodCutter : IEffector<GatherWood>
    {
        /// <summary>
        /// The rate at which a player collects wood based on time passed.
        /// </summary>
        uint WoodPerTimeUnit { get; }
    }
}
