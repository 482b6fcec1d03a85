using System;
using System.Collections.Generic;

namespace ION.Meta
{
    /// <summary>
    /// An event handler handling specific events, not executing any additional conditional action.
    /// </summary>
    /// <typeparam name="TEvent"></typeparam>
    internal class EventHandler<TEvent> : MarshalByRefObject, IHandler<Event> where TEvent : IEvent
    {
        /// <summary>
        /// The action to be invoked.
        /// </summary>
        private readonly Action<TEvent> action;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventHandler{TEvent}"/> class.
        /// </summary>
        /// <param name="action">The action to be invoked.</param>
        public EventHandler( Action<TEvent> action )
        {
            // A null action is accepted here and turns Invoke into a no-op.
            this.action = action;
        }

        /// <summary>
        /// Retrieves 'null' as the lifetime service object. This prevents event
        /// to be regenerated.
        /// </summary>
        /// <returns>
        /// An object of type <see cref="T:System.Runtime.Remoting.Lifetime.ILease"/> used
        /// to control the lifetime policy for this instance. This is the current lifetime
        /// service object for this instance if one exists; otherwise, a new lifetime
        /// service object initialized to the value of the
        /// <see cref="P:System.Runtime.Remoting.Lifetime.LifetimeServices.LeaseManagerPollTime"/>
        /// property.
        /// </returns>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"
        ///                version="1"
        ///                Flags="Infrastructure"/>
        /// </PermissionSet>
        public override object InitializeLifetimeService()
        {
            // A null lease keeps the handler alive under remoting instead of letting it expire.
            return null;
        }

        /// <summary>
        /// Determines whether the specified action is handled by 'this' handler.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <value>
        /// True if specified action is handled by 'this' handler; otherwise, false.
        /// </value>
        public bool Has( Delegate action )
        {
            // Delegate equality compares the target and the method, so an equal delegate created
            // separately still matches.
            return (Delegate)this.action == action;
        }

        /// <summary>
        /// Determines whether specifed event are handled by this event handler.
        /// </summary>
        /// <param name="type">Event type to be resolved.</param>
        /// <returns>
        /// True if event is handled by this event handler; otherwise, False.
        /// </returns>
        public bool Handles( Type type )
        {
            // Matching is by exact type, so events of derived types are not delivered to this
            // handler.
            return typeof( TEvent ) == type;
        }

        /// <summary>
        /// Invokes specified event action on event handler e.
        /// </summary>
        /// <param name="evt">Event to be invoked by this event handler.</param>
        public virtual void Invoke( Event evt )
        {
            if ( action == null )
                return;

            // The lock is taken on the delegate, which serializes concurrent invocations of the
            // same action.
            lock ( action )
            {
                // The cast through object throws InvalidCastException if the event does not
                // implement TEvent.
                action( (TEvent)(object)evt );
            }
        }

        /// <summary>
        /// Invokes specifed event actions on event handler e.
        /// </summary>
        /// <param name="events">Event to be invoked by this event handler.</param>
        public virtual void Invoke( IEnumerable<Event> events )
        {
            foreach ( var evt in events )
                Invoke( evt );
        }

        /// <summary>
        /// Determines whether the specified event handler is equal to 'this' handler.
        /// </summary>
        /// <param name="obj">The other element event handler.</param>
        /// <returns>
        /// True if targets to exactly the same action; otherwise, false.
        /// </returns>
        public override bool Equals( object obj )
        {
            var eventHandler = obj as EventHandler<TEvent>;
            // Handlers are equal when their actions are equal, so add and remove can find a
            // handler by its action alone.
            return eventHandler != null && action == eventHandler.action;
        }

        /// <summary>
        /// Gets hash code associated with the specifc event action.
        /// </summary>
        /// <returns>
        /// Hash code associated with the specific action.
        /// </returns>
        public override int GetHashCode()
        {
            // This throws if action is null, even though Invoke tolerates a null action.
            return action.GetHashCode();
        }
    }

    /// <summary>
    /// An event handler handling specific events and executing one specific action only if condition applied to those events are satisifed.
    /// </summary>
    /// <typeparam name="TEvent"></typeparam>
    internal sealed class EventHandlerConditional<TEvent> : EventHandler<TEvent> where TEvent : IEvent
    {
        /// <summary>
        /// This condition must be satisfied to execute the event's action.
        /// </summary>
        private readonly Predicate<TEvent> condition;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventHandlerConditional{TEvent}"/> class.
        /// </summary>
        /// <param name="action">The action to be invoked.</param>
        /// <param name="condition">The condition to be satisfied.</param>
        public EventHandlerConditional( Action<TEvent> action, Predicate<TEvent> condition )
            : base( action )
        {
            this.condition = condition;
        }

        /// <summary>
        /// Invokes specified event action on event handler e, if condition to invoke is satisifed.
        /// </summary>
        /// <param name="evt">Event to be invoked by this event handler.</param>
        public override void Invoke( Event evt )
        {
            // The condition is evaluated before the null-action check in the base class and must
            // not itself be null.
            if ( condition( (TEvent)(object)evt ) )
                base.Invoke( evt );
        }
    }
}
