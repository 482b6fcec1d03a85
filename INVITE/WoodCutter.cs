/*
 * Runs GatherWood for its player in one step: it charges time and adds wood only at a resource
 * site and while the team's raft task can still take the wood; otherwise it returns
 * InvalidRequest.
 */
using ION.Agents;
using ION.Meta;

namespace INVITE
{
	public sealed class WoodCutter : SingleStepEffector<GatherWood>, IWoodCutter
	{
		public WoodCutter(string name, IPlayer player)
			: base(name, player)
		{
		}

		public uint WoodPerTimeUnit
		{ get { return Game.Instance.WoodPerTimeUnit; } }

		public override Request Execute(GatherWood action)
		{
			IPlayer player = (IPlayer) Agent;

			// E.g. 90 wood gathered with a maximum of 100 and 3 units at 4 wood each: 90 + 12
			// exceeds 100, so the action is refused.
			if(player.Locale.Value is IResourceSite && player.Team.BuildRaftTask.WoodGathered + action.SpendTime*WoodPerTimeUnit <= player.Team.BuildRaftTask.MaxWoodCollectible)
			{
				Request request = base.Execute(action);
				Request timeSpent = player.TimeLeftToday.Decrement(action.SpendTime);
				Request woodGathered = player.WoodCollected.Increment(action.SpendTime * WoodPerTimeUnit);
				request.Join(timeSpent, woodGathered);
				return request;
			}
			else
			{
				return Request.InvalidRequest;
			}
		}

		protected override void ExecuteAction(GatherWood action)
		{
			;
		}
	}
}
