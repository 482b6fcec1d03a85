/*
 * Multi-step effector choosing, from candidate MoveTo actions, the first one the player's current
 * state permits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ION.Agents;
using ION.Meta;

namespace INVITE
{
	public class Mover : MultipleStepEffector<MoveTo>
	{
		public Mover(string name, IAgent agent)
			: base(name, agent)
		{}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		protected override MoveTo SelectAction(IEnumerable<MoveTo> actions)
		{
			IPlayer player = (IPlayer) Agent;

			// While the day is done or voting, bonus distribution or player choosing is running,
			// only the team's own camp qualifies; otherwise any site admitting the team. Returns
			// null if none match.
			if(player.IsDayDone.Value || player.Voter.ExecutingAction != null || player.BonusDistributer.ExecutingAction != null || player.PlayerChooser.ExecutingAction != null)
			{
				return actions.FirstOrDefault(action => action.TargetSite is ICampSite && ((ICampSite)action.TargetSite).Team == player.Team);
			}

			return actions.FirstOrDefault(action => action.TargetSite.TeamsAllowed.Contains(player.Team));
		}
	}
}
