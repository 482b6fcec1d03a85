using System;
using System.Collections.Generic;
using System.Linq;
using ION.Collections;
using ION.Meta;

namespace ION.Agents
{
    /// <summary>
    /// Represents a group of agents, within a parent group, with tasks.
    /// </summary>
    public interface IGroup : IEntity
    {
        /// <summary>
        /// Gets the parent group, or null for the root.
        /// </summary>
        IGroup Parent { get; }

        /// <summary>
        /// Gets the child groups, by name.
        /// </summary>
        Namespace<IGroup> Children { get; }

        /// <summary>
        /// Gets every group below 'this' one.
        /// </summary>
        IEnumerable<IGroup> Descendants { get; }

        /// <summary>
        /// Gets the memberships of the group, by agent.
        /// </summary>
        IMembershipSet<IAgent> Memberships { get; }

        /// <summary>
        /// Gets the member agents.
        /// </summary>
        IEnumerable<IAgent> Members { get; }

        /// <summary>
        /// Gets the tasks of the group.
        /// </summary>
        ION.Collections.ICollection<ITask> Tasks { get; }
    }

    /// <summary>
    /// A group of agents. Once created it is named among the children of its parent, and every
    /// event raised on it is raised on its parent too.
    /// </summary>
    public class Group : Entity, IGroup
    {
        /// <summary>
        /// The parent group.
        /// </summary>
        private readonly IGroup parent;

        /// <summary>
        /// The child groups.
        /// </summary>
        private readonly Namespace<IGroup> children = new Namespace<IGroup>();

        /// <summary>
        /// The memberships of the group.
        /// </summary>
        private readonly MembershipSet<IAgent> memberships = new MembershipSet<IAgent>( membership => membership.Agent );

        /// <summary>
        /// The tasks of the group.
        /// </summary>
        private readonly ION.Collections.HashSet<ITask> tasks = new ION.Collections.HashSet<ITask>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Group"/> class.
        /// </summary>
        /// <param name="name">The name, unique among the children of the parent.</param>
        /// <param name="parent">The parent group, or null for a root.</param>
        public Group( string name, IGroup parent ) : base( name )
        {
            this.parent = parent;

            if ( parent != null )
                EventHandlers.Add<Event>( parent.Raise );
        }

        /// <summary>
        /// Gets the parent group, or null for the root.
        /// </summary>
        public IGroup Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Gets the child groups, by name.
        /// </summary>
        public Namespace<IGroup> Children
        {
            get { return children; }
        }

        /// <summary>
        /// Gets every group below 'this' one, nearer ones first.
        /// </summary>
        public IEnumerable<IGroup> Descendants
        {
            get { return children.SelectRecursive( child => child.Children ).ToArray(); }
        }

        /// <summary>
        /// Gets the memberships of the group, by agent.
        /// </summary>
        public IMembershipSet<IAgent> Memberships
        {
            get { return memberships; }
        }

        /// <summary>
        /// Gets the member agents.
        /// </summary>
        public IEnumerable<IAgent> Members
        {
            get { return memberships.Select( membership => membership.Agent ).ToArray(); }
        }

        /// <summary>
        /// Gets the tasks of the group.
        /// </summary>
        public ION.Collections.ICollection<ITask> Tasks
        {
            get { return tasks; }
        }

        /// <summary>
        /// Names 'this' group among the children of its parent.
        /// </summary>
        protected override void OnCreated()
        {
            if ( parent != null )
                parent.Children.Add( Name, this );
        }
    }

    /// <summary>
    /// Represents a relation of an entity with another.
    /// </summary>
    public interface IRelation : IElement
    {
        /// <summary>
        /// Gets the name, unique among the relations of each side.
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// Represents the membership of an agent in a group.
    /// </summary>
    public interface IMembership : IRelation
    {
        /// <summary>
        /// Gets the agent.
        /// </summary>
        IAgent Agent { get; }

        /// <summary>
        /// Gets the group.
        /// </summary>
        IGroup Group { get; }
    }

    /// <summary>
    /// The membership of an agent in a group. It is created together with its entries in the
    /// memberships of both sides, and then named among the relations of both.
    /// </summary>
    public class Membership : Element, IMembership
    {
        /// <summary>
        /// The agent.
        /// </summary>
        private readonly IAgent agent;

        /// <summary>
        /// The group.
        /// </summary>
        private readonly IGroup group;

        /// <summary>
        /// Initializes a new instance of the <see cref="Membership"/> class.
        /// </summary>
        /// <param name="agent">The agent.</param>
        /// <param name="group">The group.</param>
        public Membership( IAgent agent, IGroup group )
        {
            this.agent = agent;
            this.group = group;
            CreateRequest.Join( agent.Memberships.Add( this ), group.Memberships.Add( this ) );
        }

        /// <summary>
        /// Gets the name, made of the names of the agent and of the group.
        /// </summary>
        public string Name
        {
            get { return "Membership(" + agent.Name + "," + group.Name + ")"; }
        }

        /// <summary>
        /// Gets the agent.
        /// </summary>
        public IAgent Agent
        {
            get { return agent; }
        }

        /// <summary>
        /// Gets the group.
        /// </summary>
        public IGroup Group
        {
            get { return group; }
        }

        /// <summary>
        /// Names 'this' membership among the relations of both sides.
        /// </summary>
        protected override void OnCreated()
        {
            agent.Relations.Add( Name, this );
            group.Relations.Add( Name, this );
        }
    }

    /// <summary>
    /// Represents the memberships of one side, looked up by the other side.
    /// </summary>
    /// <typeparam name="TCounterpart">The type of the other side.</typeparam>
    public interface IMembershipSet<TCounterpart> : ION.Collections.ICollection<IMembership>
    {
        /// <summary>
        /// Gets the membership with the specified other side, or null.
        /// </summary>
        IMembership this[ TCounterpart counterpart ] { get; }
    }

    /// <summary>
    /// The memberships of one side, looked up by the other side.
    /// </summary>
    /// <typeparam name="TCounterpart">The type of the other side.</typeparam>
    internal sealed class MembershipSet<TCounterpart> : ION.Collections.HashSet<IMembership>, IMembershipSet<TCounterpart> where TCounterpart : class
    {
        /// <summary>
        /// Gives the other side of a membership.
        /// </summary>
        private readonly Func<IMembership, TCounterpart> counterpart;

        /// <summary>
        /// Initializes a new instance of the <see cref="MembershipSet{TCounterpart}"/> class.
        /// </summary>
        public MembershipSet( Func<IMembership, TCounterpart> counterpart )
        {
            this.counterpart = counterpart;
        }

        /// <summary>
        /// Gets the membership with the specified other side, or null.
        /// </summary>
        public IMembership this[ TCounterpart other ]
        {
            get { return this.FirstOrDefault( membership => counterpart( membership ) == other ); }
        }
    }

    /// <summary>
    /// Represents a task of groups.
    /// </summary>
    public interface ITask : IEntity
    {
        /// <summary>
        /// Gets the groups which have 'this' task.
        /// </summary>
        IEnumerable<IGroup> Groups { get; }
    }

    /// <summary>
    /// A task, which groups take by adding it to their tasks.
    /// </summary>
    public class Task : Entity, ITask
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Task"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="owner">The element for which the task exists.</param>
        public Task( string name, IElement owner ) : base( name )
        {
        }

        /// <summary>
        /// Gets the groups which have 'this' task.
        /// </summary>
        public IEnumerable<IGroup> Groups
        {
            get
            {
                var root = World.Instance.SocialSpace;
                return new IGroup[] { root }.Concat( root.Descendants ).Where( group => group.Tasks.Contains( this ) ).ToArray();
            }
        }
    }
}
