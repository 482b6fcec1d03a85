using ION.Agents;
using System.Collections.Generic;

namespace INVITE
{
    /// <summary>
    /// Defines the points where actions must occur in order to produce
    /// their consequences. Players can change the state of the game by
    /// performing actions at these sites.
    /// </summary>
    public interface ISite : ILocale
    {
        /// <summary>
        /// List of teams that are allowed to visit this site.
        /// </summary>
        IEnumerable<ITeam> TeamsAllowed { get; }
    }
}
