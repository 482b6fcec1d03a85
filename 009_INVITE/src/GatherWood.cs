using ION.Agents;
using ION.Meta;

namespace INVITE
{
	/// <summary>
	/// An action that spends a number of time units cutting wood.
	/// </summary>
	public interface IGatherWood : IAction
	{
		uint SpendTime { get; }
	}

	public sealed class GatherWood : Action, IGatherWood
	{
		private readonly uint spendTime;

		/// <summary>
		/// spendTime is unsigned, so zero is the smallest value; it is fixed once built.
		/// </summary>
		public GatherWood(uint spendTime)
		{
			this.spendTime = spendTime;
		}

		public uint SpendTime
		{ get { return spendTime; } }
	}
}
