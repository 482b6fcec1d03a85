/*
 * Wood-gathering action holding only the time units it spends, which WoodCutter charges and
 * converts to wood.
 */
using ION.Agents;
using ION.Meta;

namespace INVITE
{
	public sealed class GatherWood : Action, IGatherWood
	{
		private readonly uint spendTime;

		public GatherWood(uint spendTime)
		{
			this.spendTime = spendTime;
		}

		public uint SpendTime
		{ get { return spendTime; } }
	}
}
