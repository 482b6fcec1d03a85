using System;
using System.Collections.Generic;
using System.Linq;

namespace ION.Meta
{
    /// <summary>
    /// Represents an unique request to be executed instantaneously in one step of the simulation.
    /// </summary>
    public abstract class Request : MarshalByRefObject
    {
        /// <summary>
        /// The instantiated type of this request.
        /// </summary>
        private readonly Type type;

        /// <summary>
        /// The period of time in the simulation to which this request has been updated. Time.Null means the request has been not yet updated.
        /// </summary>
        private Time timeStamp;


        /// <summary>
        /// True if this request has been accepted by all installed mediators. False otherwise.
        /// </summary>
        private bool hasBeenAccepted;

        /// <summary>
        /// The list of requests which have been submitted in the same step of the simulation as this request and which must be mediated together.
        /// </summary>
        private LinkedList<Request> context;

        /// <summary>
        /// Initializes a new instance of the <see cref="Request"/> class.
        /// </summary>
        /// <param name="mediated">If set to <c>true</c> the request must be accepted by a mediator.</param>
        internal Request( bool mediated )
        {
            // The concrete runtime type is captured once at construction so later lookups by
            // request type need no reflection call.
            type = GetType();
            timeStamp = Time.Null;
            // A request that needs no mediation starts out accepted; a mediated one stays rejected
            // until some mediator calls Accept.
            hasBeenAccepted = !mediated;
            context = null;
        }

        /// <summary>
        /// Retrieves 'null' as the lifetime service object.
        /// This prevents guid to be regenerated. Remote objects must
        /// explicitly inherit from this class.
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
            // A null lease keeps this remote object alive for as long as the process holds it,
            // instead of letting remoting collect it after the default lease expires.
            return null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Request"/> class.
        /// </summary>
        protected Request() : this( true )
        {
        }

        /// <summary>
        /// Gets a <see cref="System.Type"/> object representing 'this' element.
        /// </summary>
        /// <value>
        /// The <see cref="System.Type"/> object.
        /// </value>
        internal Type Type
        {
            get { return type; }
        }

        /// <summary>
        /// Gets the time in the simulation with which 'this' request has been associated.
        /// </summary>
        /// <value>
        /// The time.
        /// </value>
        public Time TimeStamp
        {
            get { return timeStamp; }
            internal set
            {
                // The stamp can be set only once; any later assignment while it is no longer
                // Time.Null is silently ignored.
                if ( timeStamp == Time.Null )
                    timeStamp = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether 'this' request has been accepted by the mediator or the target element if a mediator does not exist.
        /// </summary>
        /// <value>
        ///   <c>true</c> if 'this' request has been accepted by the mediator or the target element if a mediator does not exist; otherwise, <c>false</c>.
        /// </value>
        internal bool HasBeenAccepted
        {
            get
            {
                // A request joined to others counts as accepted only when every member of its
                // shared context has been accepted, so one rejection rejects the whole group.
                if ( context == null )
                    return hasBeenAccepted;
                else
                    return context.All( request => request.hasBeenAccepted );
            }
        }

        /// <summary>
        /// Merges the specified request to 'this' request.
        /// </summary>
        /// <param name="other">The other.</param>
        private void MergeContext( Request other )
        {
            // All requests in one context share the same list instance, so merging must repoint
            // every member at the surviving list.
            if ( context == null )
            {
                if ( other.context == null )
                {
                    // The first merge creates the list and seeds it with the other request so that
                    // it is a member of its own context.
                    other.context = new LinkedList<Request>();
                    other.context.AddLast( other );
                }

                context = other.context;
                context.AddLast( this );
            }
            else
            {
                if ( other.context == null )
                {
                    context.AddLast( other );
                    other.context = context;
                }
                else if ( context != other.context )
                {
                    // Every member of the other list is moved over and repointed, so after the
                    // merge there is a single list, for example contexts {A,B} and {C,D} become
                    // {A,B,C,D}.
                    foreach ( var request in other.context )
                    {
                        context.AddLast( request );
                        request.context = context;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts this instance.
        /// </summary>
        public void Accept()
        {
            hasBeenAccepted = true;
        }

        /// <summary>
        /// Requests the associated element if 'other' is accepted.
        /// </summary>
        /// <param name="other">The other.</param>
        public void AcceptIf( Request other )
        {
            // Acceptance of this request is recorded first, but its effective outcome still
            // depends on the merged context through HasBeenAccepted.
            Accept();
            MergeContext( other );
        }

        /// <summary>
        /// Joins the specified requests into a context, describing a relation between all the listed requests.
        /// </summary>
        /// <param name="requests">The requests.</param>
        public void Join( params Request[] requests )
        {
            // Every listed request is merged into the context of 'this'.
            for ( var i = 0; i < requests.Length; i++ )
                MergeContext( requests[ i ] );
        }

        /// <summary>
        /// An invalid request.
        /// </summary>
        public static Request InvalidRequest = new InvalidRequest();
    }

    /// <summary>
    /// Represents a request which cannot be sent.
    /// </summary>
    public sealed class InvalidRequest : Request
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidRequest"/> class.
        /// </summary>
        public InvalidRequest()
        {
            // The constructor already leaves the stamp at Time.Null, so this assignment does not
            // change it.
            TimeStamp = Time.Null;
        }
    }
}
