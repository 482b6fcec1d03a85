using System;
using System.Collections.Generic;
using System.Linq;
using ION.Collections;
using ION.Meta;

namespace ION.Agents
{
    /// <summary>
    /// Represents a place, within a parent place, where agents stand.
    /// </summary>
    public interface ILocale : IEntity
    {
        /// <summary>
        /// Gets the parent locale, or null for the root.
        /// </summary>
        ILocale Parent { get; }

        /// <summary>
        /// Gets the child locales, by name.
        /// </summary>
        Namespace<ILocale> Children { get; }

        /// <summary>
        /// Gets every locale below 'this' one.
        /// </summary>
        IEnumerable<ILocale> Descendants { get; }

        /// <summary>
        /// Gets the agents which stand in 'this' locale.
        /// </summary>
        IEnumerable<IAgent> Agents { get; }

        /// <summary>
        /// Gets the connections to other locales, by name.
        /// </summary>
        Namespace<IConnection> Connections { get; }
    }

    /// <summary>
    /// A place where agents stand. Once created it is named among the children of its parent.
    /// </summary>
    public class Locale : Entity, ILocale
    {
        /// <summary>
        /// The parent locale.
        /// </summary>
        private readonly ILocale parent;

        /// <summary>
        /// The child locales.
        /// </summary>
        private readonly Namespace<ILocale> children = new Namespace<ILocale>();

        /// <summary>
        /// The connections.
        /// </summary>
        private readonly Namespace<IConnection> connections = new Namespace<IConnection>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Locale"/> class.
        /// </summary>
        /// <param name="name">The name, unique among the children of the parent.</param>
        /// <param name="parent">The parent locale, or null for a root.</param>
        public Locale( string name, ILocale parent ) : base( name )
        {
            this.parent = parent;
        }

        /// <summary>
        /// Gets the parent locale, or null for the root.
        /// </summary>
        public ILocale Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Gets the child locales, by name.
        /// </summary>
        public Namespace<ILocale> Children
        {
            get { return children; }
        }

        /// <summary>
        /// Gets every locale below 'this' one, nearer ones first.
        /// </summary>
        public IEnumerable<ILocale> Descendants
        {
            get { return children.SelectRecursive( child => child.Children ).ToArray(); }
        }

        /// <summary>
        /// Gets the agents which stand in 'this' locale.
        /// </summary>
        public IEnumerable<IAgent> Agents
        {
            get { return World.Instance.Agents.Where( agent => agent.Locale.Value == this ).ToArray(); }
        }

        /// <summary>
        /// Gets the connections to other locales, by name.
        /// </summary>
        public Namespace<IConnection> Connections
        {
            get { return connections; }
        }

        /// <summary>
        /// Names 'this' locale among the children of its parent.
        /// </summary>
        protected override void OnCreated()
        {
            if ( parent != null )
                parent.Children.Add( Name, this );
        }
    }

    /// <summary>
    /// Represents a way between two locales, which agents use while it is open.
    /// </summary>
    public interface IConnection : IEntity
    {
        /// <summary>
        /// Gets one end.
        /// </summary>
        ILocale A { get; }

        /// <summary>
        /// Gets the other end.
        /// </summary>
        ILocale B { get; }

        /// <summary>
        /// Gets whether the connection is open.
        /// </summary>
        IProperty<bool> IsOpen { get; }

        /// <summary>
        /// Requests to move the specified agent to the other end.
        /// </summary>
        Request Use( IAgent agent );
    }

    /// <summary>
    /// A way between two locales. Once created it is named among the connections of both ends;
    /// it starts open.
    /// </summary>
    public class Connection : Entity, IConnection
    {
        /// <summary>
        /// One end.
        /// </summary>
        private readonly ILocale a;

        /// <summary>
        /// The other end.
        /// </summary>
        private readonly ILocale b;

        /// <summary>
        /// Whether the connection is open.
        /// </summary>
        private readonly Property<bool, IConnection> isOpen;

        /// <summary>
        /// Initializes a new instance of the <see cref="Connection"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="a">One end.</param>
        /// <param name="b">The other end.</param>
        public Connection( string name, ILocale a, ILocale b ) : base( name )
        {
            this.a = a;
            this.b = b;
            isOpen = new Property<bool, IConnection>( "IsOpen", this, true );
            CreateRequest.Join( isOpen.CreateRequest );

            RequestMediators.Set( new[] { typeof( UseRequest ) }, MediateUses );
        }

        /// <summary>
        /// Gets one end.
        /// </summary>
        public ILocale A
        {
            get { return a; }
        }

        /// <summary>
        /// Gets the other end.
        /// </summary>
        public ILocale B
        {
            get { return b; }
        }

        /// <summary>
        /// Gets whether the connection is open.
        /// </summary>
        public IProperty<bool> IsOpen
        {
            get { return isOpen; }
        }

        /// <summary>
        /// Requests to move the specified agent from the end where it stands to the other one; the
        /// move is rejected if the connection is closed then.
        /// </summary>
        /// <param name="agent">The agent.</param>
        /// <returns>The request, or the invalid request if the agent stands at neither end.</returns>
        public Request Use( IAgent agent )
        {
            ILocale target;
            if ( agent.Locale.Value == a )
                target = b;
            else if ( agent.Locale.Value == b )
                target = a;
            else
                return Request.InvalidRequest;

            var request = new UseRequest();
            Submit( request );
            request.Join( agent.Locale.SetValue( target ) );
            return request;
        }

        /// <summary>
        /// Accepts the uses while the connection is open.
        /// </summary>
        private void MediateUses( IEnumerable<Request> requests )
        {
            if ( isOpen.Value )
                foreach ( var request in requests )
                    request.Accept();
        }

        /// <summary>
        /// Names 'this' connection among the connections of both ends.
        /// </summary>
        protected override void OnCreated()
        {
            a.Connections.Add( Name, this );
            b.Connections.Add( Name, this );
        }

        /// <summary>
        /// A request to move an agent through the connection.
        /// </summary>
        private sealed class UseRequest : Request
        {
        }
    }

    /// <summary>
    /// The world of a simulation: its root locale, its root group and its agents.
    /// </summary>
    public class World : MarshalByRefObject
    {
        /// <summary>
        /// The world of this process, or a proxy of another's.
        /// </summary>
        private static World instance = new World();

        /// <summary>
        /// The root locale.
        /// </summary>
        private readonly Locale physicalSpace = new Locale( "PhysicalSpace", null );

        /// <summary>
        /// The root group.
        /// </summary>
        private readonly Group socialSpace = new Group( "SocialSpace", null );

        /// <summary>
        /// The agents, by name.
        /// </summary>
        private readonly Namespace<IAgent> agents = new Namespace<IAgent>();

        /// <summary>
        /// Gets or sets the world of this process.
        /// </summary>
        public static World Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        /// <summary>
        /// Retrieves 'null' as the lifetime service object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Gets the root locale.
        /// </summary>
        public Locale PhysicalSpace
        {
            get { return physicalSpace; }
        }

        /// <summary>
        /// Gets the root group.
        /// </summary>
        public Group SocialSpace
        {
            get { return socialSpace; }
        }

        /// <summary>
        /// Gets the agents, by name.
        /// </summary>
        public Namespace<IAgent> Agents
        {
            get { return agents; }
        }
    }
}
