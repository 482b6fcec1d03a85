namespace INVITE
{
    /// <summary>
    /// The action of showing an emotion.
    /// </summary>
    public interface IEmote
    {
        /// <summary>
        /// The emotion being shown.
        /// </summary>
        Emote.Emotion emotion { get; set; }
    }
}
