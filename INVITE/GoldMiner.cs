/*
 * Runs GatherGold for its player in one step: at a resource site it joins a time decrement and a
 * gold increment onto the base request; elsewhere it returns InvalidRequest.
 */
using ION.Agents;
using ION.Meta;

namespace INVITE
{
	public sealed class GoldMiner : SingleStepEffector<GatherGold>, IGoldMiner
	{
		public GoldMiner(string name, IPlayer player)
			: base(name, player)
		{
		}

		public uint GoldPerTimeUnit
		{ get { return Game.Instance.GoldPerTimeUnit; } }

		public override Request Execute(GatherGold action)
		{
			IPlayer player = (IPlayer) Agent;

			if (player.Locale.Value is IResourceSite)
			{
				Request request = base.Execute(action);
				Request timeSpent = player.TimeLeftToday.Decrement(action.SpendTime);
				// SpendTime 3 at 5 gold per unit adds 15 gold.
				Request goldGathered = player.GoldCollected.Increment(action.SpendTime * GoldPerTimeUnit);
				request.Join(timeSpent, goldGathered);
				return request;
			}
			else
			{
				return Request.InvalidRequest;
			}
		}

		protected override void ExecuteAction(GatherGold action)
		{
			;
		}
	}
}
