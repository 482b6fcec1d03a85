/*
 * Gold-gathering action holding only the time units it spends, which GoldMiner charges and
 * rewards.
 */
using ION.Agents;
using ION.Meta;

namespace INVITE
{
	public sealed class GatherGold : Action, IGatherGold
	{
		private readonly uint spendTime;

		public GatherGold(uint spendTime)
		{
			this.spendTime = spendTime;
		}

		public uint SpendTime
		{ get { return spendTime; } }
	}
}
