/*
 * An action carrying a single emotion, Happy or Sad, that Emoter records when it runs.
 */
using ION.Agents;
using System;

namespace INVITE
{
    public sealed class Emote : ION.Agents.Action, IEmote
    {
        public enum Emotion
		{
            Happy,
            Sad
		};

        public Emote(Emotion emotion)
        {
            this.emotion = emotion;
        }

        /// <summary>
        /// Returning null gives a remoted instance a lease that never expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Emotion emotion { get; set; }
    }
}
