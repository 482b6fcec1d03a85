using System;
using System.Collections.Generic;
using System.Linq;

namespace ION.Meta
{
    /// <summary>
    /// A request executor for multiple requests.
    /// </summary>
    /// <typeparam name="TRequest"></typeparam>
    internal class RequestExecutorMultiple<TRequest> : MarshalByRefObject, IHandler<Request> where TRequest : Request
    {
        /// <summary>
        /// The action.
        /// </summary>
        private readonly Action<IEnumerable<TRequest>> action;

        public RequestExecutorMultiple( Action<IEnumerable<TRequest>> action )
        {
            this.action = action;
        }

        /// <summary>
        /// Retrieves 'null' as the lifetime service object. This prevents the handler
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
            // A null lease keeps the handler alive under remoting.
            return null;
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public Delegate Action { get { return action; } }

        /// <summary>
        /// Determines whether the specified action is handled by 'this' handler.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <value>
        /// True if specified action is handled by 'this' handler; otherwise, false.
        /// </value>
        public bool Has( Delegate action )
        {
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
            // Matching is by exact request type, so derived types are not handled.
            return typeof( TRequest ) == type;
        }

        public virtual void Invoke( Request request )
        {
            // A single request is passed on as a one-element sequence.
            action( request.AsEnumerable().Cast<TRequest>() );
        }

        public virtual void Invoke( IEnumerable<Request> requests )
        {
            // Cast is lazy, so a wrong type throws only while the action enumerates the sequence.
            action( requests.Cast<TRequest>() );
        }
    }

    /// <summary>
    /// A request mediator for multiple requests.
    /// </summary>
    /// <typeparam name="TRequest"></typeparam>
    internal class RequestMediatorMultiple<TRequest> : MarshalByRefObject, IHandler<Request> where TRequest : Request
    {
        /// <summary>
        /// The action.
        /// </summary>
        private readonly Action<IEnumerable<TRequest>> action;

        /// <summary>
        /// The simulation time in which this mediator has been used.
        /// </summary>
        private Time lastTimeUsed;

        public RequestMediatorMultiple( Action<IEnumerable<TRequest>> action )
        {
            this.action = action;
            // Time.Null lets the first use go ahead, because Null compares below any later time.
            lastTimeUsed = Time.Null;
        }

        /// <summary>
        /// Retrieves 'null' as the lifetime service object. This prevents the handler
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
            return null;
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public Delegate Action { get { return action; } }

        /// <summary>
        /// Determines whether the specified action is handled by 'this' handler.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <value>
        /// True if specified action is handled by 'this' handler; otherwise, false.
        /// </value>
        public bool Has( Delegate action )
        {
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
            return typeof( TRequest ) == type;
        }

        public virtual void Invoke( Request request )
        {
            // Mediators work only on whole groups of requests, never on a single request.
            throw new NotSupportedException();
        }

        public virtual void Invoke( IEnumerable<Request> requests )
        {
            // Because the less-than operator means "less than or equal", a second call at the
            // identical time also passes this check.
            if ( lastTimeUsed < Simulation.Instance.Time )
            {
                action( requests.Cast<TRequest>() );
                // The time is stored only after the action completes, so a throwing action leaves
                // the mediator usable again.
                lastTimeUsed = Simulation.Instance.Time;
            }
            else
            {
                throw new Exception( "Cannot invoke the same mediator more than one time in the same simulation step." );
            }
        }
    }

    /// <summary>
    /// A request executor for single request.
    /// </summary>
    /// <typeparam name="TRequest"></typeparam>
    internal class RequestExecutorSingle<TRequest> : MarshalByRefObject, IHandler<Request> where TRequest : Request
    {
        /// <summary>
        /// The action.
        /// </summary>
        private readonly Action<TRequest> action;

        public RequestExecutorSingle( Action<TRequest> action )
        {
            this.action = action;
        }

        /// <summary>
        /// Retrieves 'null' as the lifetime service object. This prevents the handler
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
            return typeof( TRequest ) == type;
        }

        public virtual void Invoke( Request request )
        {
            // A request of the wrong type throws InvalidCastException here.
            action( (TRequest)request );
        }

        public virtual void Invoke( IEnumerable<Request> requests )
        {
            // Requests are executed one by one in the order they are enumerated.
            foreach ( var request in requests )
                Invoke( request );
        }
    }

    /// <summary>
    /// A request mediator for any request.
    /// </summary>
    internal class RequestMediatorMultiple : MarshalByRefObject, IHandler<Request>
    {
        /// <summary>
        /// The action.
        /// </summary>
        private readonly Action<IEnumerable<Request>> action;

        /// <summary>
        /// The types handled by this mediator.
        /// </summary>
        private readonly Type[] types;

        /// <summary>
        /// The simulation time in which this mediator has been used.
        /// </summary>
        private Time lastTimeUsed;

        public RequestMediatorMultiple( Type[] types, Action<IEnumerable<Request>> action )
        {
            this.action = action;
            // The types are copied, so later changes to the caller's array do not affect which
            // types are handled.
            this.types = types.ToArray();
            lastTimeUsed = Time.Null;
        }

        /// <summary>
        /// Retrieves 'null' as the lifetime service object. This prevents the handler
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
            return null;
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public Delegate Action { get { return action; } }

        /// <summary>
        /// Determines whether the specified action is handled by 'this' handler.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <value>
        /// True if specified action is handled by 'this' handler; otherwise, false.
        /// </value>
        public bool Has( Delegate action )
        {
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
            // Matching is by exact membership in the list, so subclasses are not included.
            return types.Contains( type );
        }

        public virtual void Invoke( Request request )
        {
            throw new NotSupportedException();
        }

        public virtual void Invoke( IEnumerable<Request> requests )
        {
            if ( lastTimeUsed < Simulation.Instance.Time )
            {
                // Requests are passed through unchanged, without any cast.
                action( requests );
                lastTimeUsed = Simulation.Instance.Time;
            }
            else
            {
                throw new Exception( "Cannot invoke the same mediator more than one time in the same simulation step." );
            }
        }
    }

    /// <summary>
    /// A request executor for single request and with conditional execution.
    /// </summary>
    /// <typeparam name="TRequest"></typeparam>
    internal class RequestExecutorDual<TRequest> : MarshalByRefObject, IHandler<Request> where TRequest : Request
    {
        /// <summary>
        /// The action executed when request is accepted.
        /// </summary>
        private readonly Action<TRequest> actionIfAccepted;

        /// <summary>
        /// The action executed when request is rejected.
        /// </summary>
        private readonly Action<TRequest> actionIfRejected;

        public RequestExecutorDual( Action<TRequest> actionIfAccepted, Action<TRequest> actionIfRejected )
        {
            this.actionIfAccepted = actionIfAccepted;
            this.actionIfRejected = actionIfRejected;
        }

        /// <summary>
        /// Retrieves 'null' as the lifetime service object. This prevents the handler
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
            // Either action identifies this executor, so it can be removed by its accept action or
            // by its reject action.
            return (Delegate)actionIfAccepted == action || (Delegate)actionIfRejected == action;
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
            return typeof( TRequest ) == type;
        }

        public virtual void Invoke( Request request )
        {
            // Acceptance is read through the shared context, so a request whose joined partner was
            // rejected takes the rejected path.
            if ( request.HasBeenAccepted )
                actionIfAccepted( (TRequest)request );
            else
                actionIfRejected( (TRequest)request );
        }

        public virtual void Invoke( IEnumerable<Request> requests )
        {
            foreach ( var request in requests )
            {
                if ( request.HasBeenAccepted )
                    actionIfAccepted( (TRequest)request );
                else
                    actionIfRejected( (TRequest)request );
            }
        }
    }
}
