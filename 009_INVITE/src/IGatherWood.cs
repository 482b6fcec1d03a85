namespace INVITE
{
    /// <summary>
    /// The action of gathering wood.
    /// </summary>
    public interface IGatherWood
    {
        /// <summary>
        /// The amount of seconds needed to finish the action.
        /// </summary>
        uint SpendTime { get; }
    }
}
