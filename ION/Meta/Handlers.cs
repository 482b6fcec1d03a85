using System;
using System.Collections.Generic;
using System.Linq;

namespace ION.Meta
{
    /// <summary>
    /// Represents a handler of items of a given type: events, or requests to mediate or execute.
    /// </summary>
    /// <typeparam name="T">The type of the handled items.</typeparam>
    internal interface IHandler<T>
    {
        /// <summary>
        /// Determines whether 'this' handler invokes the specified delegate.
        /// </summary>
        bool Has( Delegate action );

        /// <summary>
        /// Determines whether 'this' handler handles items of exactly the specified type.
        /// </summary>
        bool Handles( Type type );

        /// <summary>
        /// Handles the specified item.
        /// </summary>
        void Invoke( T item );

        /// <summary>
        /// Handles the specified items together.
        /// </summary>
        void Invoke( IEnumerable<T> items );
    }

    /// <summary>
    /// The handlers of the events raised on an element, in the order of their registration.
    /// </summary>
    public sealed class EventHandlers : MarshalByRefObject
    {
        /// <summary>
        /// The registered handlers.
        /// </summary>
        private readonly List<IHandler<Event>> handlers = new List<IHandler<Event>>();

        /// <summary>
        /// Retrieves 'null' as the lifetime service object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Adds a handler of the events of type <typeparamref name="TEvent"/>, its subtypes included.
        /// </summary>
        /// <param name="action">The action.</param>
        public void Add<TEvent>( Action<TEvent> action ) where TEvent : IEvent
        {
            lock ( handlers )
                handlers.Add( new EventHandler<TEvent>( action ) );
        }

        /// <summary>
        /// Adds a handler of the events of type <typeparamref name="TEvent"/>, which is invoked only
        /// for the events which satisfy the condition.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="condition">The condition.</param>
        public void AddConditionalHandler<TEvent>( Action<TEvent> action, Predicate<TEvent> condition ) where TEvent : IEvent
        {
            lock ( handlers )
                handlers.Add( new EventHandlerConditional<TEvent>( action, condition ) );
        }

        /// <summary>
        /// Removes the first handler of the events of type <typeparamref name="TEvent"/> which
        /// invokes the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        public void Remove<TEvent>( Action<TEvent> action ) where TEvent : IEvent
        {
            lock ( handlers )
            {
                var index = handlers.FindIndex( handler => handler.Handles( typeof( TEvent ) ) && handler.Has( action ) );
                if ( index >= 0 )
                    handlers.RemoveAt( index );
            }
        }

        /// <summary>
        /// Invokes every handler registered for the type of the event, one of its base types or one
        /// of its interfaces, once each.
        /// </summary>
        /// <param name="evt">The event.</param>
        internal void Invoke( Event evt )
        {
            var type = evt.GetType();
            var types = new List<Type>( type.GetInterfaces() );
            for ( var baseType = type; baseType != null; baseType = baseType.BaseType )
                types.Add( baseType );

            IHandler<Event>[] snapshot;
            lock ( handlers )
                snapshot = handlers.ToArray();

            foreach ( var handler in snapshot )
                if ( types.Any( handler.Handles ) )
                    handler.Invoke( evt );
        }
    }

    /// <summary>
    /// The mediators of the requests submitted to an element, in the order of their registration.
    /// </summary>
    public sealed class RequestMediators
    {
        /// <summary>
        /// The registered mediators.
        /// </summary>
        private readonly List<IHandler<Request>> mediators = new List<IHandler<Request>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestMediators"/> class.
        /// </summary>
        internal RequestMediators()
        {
        }

        /// <summary>
        /// Sets the mediator which decides together on the requests of the specified types, in
        /// place of the mediators of those types.
        /// </summary>
        /// <param name="types">The request types, distinct subclasses of <see cref="Request"/>.</param>
        /// <param name="action">The action, which accepts some of the requests.</param>
        public void Set( Type[] types, Action<IEnumerable<Request>> action )
        {
            if ( !types.IsKey<Request>() )
                throw new ArgumentException( "The types must be distinct request types.", "types" );

            mediators.RemoveAll( mediator => types.Any( mediator.Handles ) );
            mediators.Add( new RequestMediatorMultiple( types, action ) );
        }

        /// <summary>
        /// Gets the registered mediators.
        /// </summary>
        internal IHandler<Request>[] ToArray()
        {
            return mediators.ToArray();
        }
    }

    /// <summary>
    /// The executors of the requests submitted to an element.
    /// </summary>
    public sealed class RequestExecutors
    {
        /// <summary>
        /// The registered executors.
        /// </summary>
        private readonly List<IHandler<Request>> executors = new List<IHandler<Request>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestExecutors"/> class.
        /// </summary>
        internal RequestExecutors()
        {
        }

        /// <summary>
        /// Sets the executor of the accepted requests of type <typeparamref name="TRequest"/>.
        /// </summary>
        /// <param name="action">The action.</param>
        public void SetOnAccept<TRequest>( Action<TRequest> action ) where TRequest : Request
        {
            Set<TRequest>( action, request => { } );
        }

        /// <summary>
        /// Sets the executor of the requests of type <typeparamref name="TRequest"/>, with one action
        /// for the accepted requests and one for the rejected ones.
        /// </summary>
        /// <param name="actionIfAccepted">The action if accepted.</param>
        /// <param name="actionIfRejected">The action if rejected.</param>
        public void Set<TRequest>( Action<TRequest> actionIfAccepted, Action<TRequest> actionIfRejected ) where TRequest : Request
        {
            executors.RemoveAll( executor => executor.Handles( typeof( TRequest ) ) );
            executors.Add( new RequestExecutorDual<TRequest>( actionIfAccepted, actionIfRejected ) );
        }

        /// <summary>
        /// Gets the registered executors.
        /// </summary>
        internal IHandler<Request>[] ToArray()
        {
            return executors.ToArray();
        }
    }
}
