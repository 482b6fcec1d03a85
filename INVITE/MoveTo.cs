/*
 * Movement action naming its target site; a null lifetime service keeps this remoting object alive
 * indefinitely.
 */
using ION.Agents;

namespace INVITE
{
	public sealed class MoveTo : Action, IMoveTo
	{
		private readonly ISite targetSite;

		public MoveTo(ISite targetSite)
		{
			this.targetSite = targetSite;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public ISite TargetSite
		{ get { return targetSite; } }
	}
}
