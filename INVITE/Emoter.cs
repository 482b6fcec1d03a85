/*
 * A single-step effector for Emote that accepts an emote only while the player is not already
 * emoting. It sets the player's IsEmoting flag and remembers the emotion.
 */
using ION.Agents;
using ION.Meta;
using System.Linq;

namespace INVITE
{
    public sealed class Emoter : SingleStepEffector<Emote>
    {
        public Emote.Emotion latestEmotion;

        public Emoter(string name, IPlayer player)
            : base(name, player)
        {
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// When IsEmoting is already true, this returns Request.InvalidRequest without running the
        /// base effector. Otherwise it joins the base request with the flag update and returns it.
        /// </summary>
        public override Request Execute(Emote action)
        {
            IPlayer player = (IPlayer)this.Agent;
            if (!player.IsEmoting.Value)
            {
                Request result = base.Execute(action);
                Request setEmoting = player.IsEmoting.SetValue(true);
                this.latestEmotion = action.emotion;
                result.Join(setEmoting);

                return result;
            }

            return Request.InvalidRequest;
        }

        protected override void ExecuteAction(Emote action)
        {
            // Atividade irrelevante
        }

    }
}
