using System;
using System.Collections.Generic;
using System.Linq;

namespace ION.Agents
{
    /// <summary>
    /// Represents an agent: an entity which stands in a locale and belongs to groups.
    /// </summary>
    public interface IAgent : IEntity
    {
        /// <summary>
        /// Gets the locale in which the agent stands.
        /// </summary>
        IProperty<ILocale> Locale { get; }

        /// <summary>
        /// Gets the groups to which the agent belongs.
        /// </summary>
        IEnumerable<IGroup> Groups { get; }

        /// <summary>
        /// Gets the memberships of the agent, by group.
        /// </summary>
        IMembershipSet<IGroup> Memberships { get; }
    }

    /// <summary>
    /// An agent: an entity which stands in a locale and belongs to groups. Once created it is
    /// named in <see cref="World.Agents"/>.
    /// </summary>
    public class Agent : Entity, IAgent
    {
        /// <summary>
        /// The locale in which the agent stands.
        /// </summary>
        private readonly Property<ILocale, IAgent> locale;

        /// <summary>
        /// The memberships of the agent.
        /// </summary>
        private readonly MembershipSet<IGroup> memberships = new MembershipSet<IGroup>( membership => membership.Group );

        /// <summary>
        /// Initializes a new instance of the <see cref="Agent"/> class, in no locale.
        /// </summary>
        /// <param name="name">The name, unique among the agents.</param>
        public Agent( string name ) : this( name, null )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Agent"/> class.
        /// </summary>
        /// <param name="name">The name, unique among the agents.</param>
        /// <param name="locale">The locale in which the agent stands first.</param>
        public Agent( string name, ILocale locale ) : base( name )
        {
            this.locale = new Property<ILocale, IAgent>( "Locale", this, locale );
        }

        /// <summary>
        /// Gets the locale in which the agent stands.
        /// </summary>
        public IProperty<ILocale> Locale
        {
            get { return locale; }
        }

        /// <summary>
        /// Gets the groups to which the agent belongs.
        /// </summary>
        public IEnumerable<IGroup> Groups
        {
            get { return memberships.Select( membership => membership.Group ).ToArray(); }
        }

        /// <summary>
        /// Gets the memberships of the agent, by group.
        /// </summary>
        public IMembershipSet<IGroup> Memberships
        {
            get { return memberships; }
        }

        /// <summary>
        /// Names 'this' agent in the world.
        /// </summary>
        protected override void OnCreated()
        {
            World.Instance.Agents.Add( Name, this );
        }
    }
}
