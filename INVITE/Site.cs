/*
 * Defines the island's sites. Each site keeps its own copy of the teams allowed to use it and is
 * built as a child locale of Island.Instance. A resource site may serve several teams, while a
 * camp site is built for exactly one team and returns it through Team.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ION.Agents;
using ION.Meta;

namespace INVITE {

    public abstract class Site : Locale, ISite {
        private readonly LinkedList<ITeam> teamsAllowed;

        public Site(string name, ILocale parent, IEnumerable<ITeam> allowedTeams) : base(name, parent) {
            // The teams are copied into a new list, so later changes to the caller's collection do
            // not affect the site.
            teamsAllowed = new LinkedList<ITeam>(allowedTeams);
        }
            
        public override Object InitializeLifetimeService() {
            return null;
        }

        public IEnumerable<ITeam> TeamsAllowed {
            get {
                return teamsAllowed;
            }
        }
    }
    
    public class ResourceSite : Site, IResourceSite {
        public ResourceSite(IEnumerable<ITeam> teams, string sitename) : base(sitename, Island.Instance, teams) {
        }
    }
    
    public class CampSite : Site, ICampSite  {
        public CampSite(ITeam team) : base("CampSite" + ((IGroup)team).Name, Island.Instance, new ITeam[] { team }) {
        }

        /// <summary>
        /// The team that rests in this site
        /// </summary>
        public ITeam Team {
            get {
                // Single throws unless exactly one team is allowed; the CampSite constructor
                // passes a one-team array.
                return TeamsAllowed.Single();
            }
        }
    }
}
