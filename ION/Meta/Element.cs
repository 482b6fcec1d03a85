using System;
using System.Collections.Generic;
using System.Linq;

namespace ION.Meta
{
    /// <summary>
    /// The states through which an element passes in a simulation.
    /// </summary>
    public enum ElementStatus
    {
        /// <summary>
        /// The element has been constructed and its creation has not been executed yet.
        /// </summary>
        None = 0,

        /// <summary>
        /// Another name for <see cref="None"/>.
        /// </summary>
        Initializing = None,

        /// <summary>
        /// The creation of the element has been executed.
        /// </summary>
        Active = 1,

        /// <summary>
        /// Another name for <see cref="Active"/>.
        /// </summary>
        Existing = Active,

        /// <summary>
        /// The creation of the element has been rejected.
        /// </summary>
        Destroyed = 2
    }

    /// <summary>
    /// Represents an element which lives in a simulation: it receives requests and raises events.
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// Gets the unique identifier given by the simulation.
        /// </summary>
        ulong UID { get; }

        /// <summary>
        /// Gets the status of 'this' element.
        /// </summary>
        ElementStatus Status { get; }

        /// <summary>
        /// Gets the handlers of the events raised on 'this' element.
        /// </summary>
        EventHandlers EventHandlers { get; }

        /// <summary>
        /// Gets the request which creates 'this' element in the simulation.
        /// </summary>
        Request CreateRequest { get; }

        /// <summary>
        /// Raises the specified event on 'this' element.
        /// </summary>
        /// <param name="evt">The event.</param>
        void Raise( Event evt );
    }

    /// <summary>
    /// Represents an element of the simulation. Every change to an element is a request which is
    /// mediated and executed in the next step of the simulation.
    /// </summary>
    public abstract class Element : MarshalByRefObject, IElement
    {
        /// <summary>
        /// The unique identifier given by the simulation.
        /// </summary>
        private readonly ulong uid;

        /// <summary>
        /// The handlers of the events raised on 'this' element.
        /// </summary>
        private readonly EventHandlers eventHandlers;

        /// <summary>
        /// The mediators of the requests submitted to 'this' element.
        /// </summary>
        private readonly RequestMediators requestMediators;

        /// <summary>
        /// The executors of the requests submitted to 'this' element.
        /// </summary>
        private readonly RequestExecutors requestExecutors;

        /// <summary>
        /// The request which creates 'this' element.
        /// </summary>
        private readonly Request createRequest;

        /// <summary>
        /// Initializes a new instance of the <see cref="Element"/> class, adds it to the simulation
        /// and submits its creation.
        /// </summary>
        protected Element()
        {
            eventHandlers = new EventHandlers();
            requestMediators = new RequestMediators();
            requestExecutors = new RequestExecutors();
            uid = Simulation.Instance.AddElement( this );
            Status = ElementStatus.Initializing;
            createRequest = new CreateElementRequest();
            Submit( createRequest );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Element"/> class which already exists, as the
        /// simulation itself does. It does not read <see cref="Simulation.Instance"/>.
        /// </summary>
        /// <param name="uid">The unique identifier.</param>
        /// <param name="status">The status.</param>
        internal Element( ulong uid, ElementStatus status )
        {
            eventHandlers = new EventHandlers();
            requestMediators = new RequestMediators();
            requestExecutors = new RequestExecutors();
            this.uid = uid;
            Status = status;
            createRequest = Request.InvalidRequest;
        }

        /// <summary>
        /// Retrieves 'null' as the lifetime service object, so that a remote element lives as long
        /// as its process.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Gets the unique identifier given by the simulation.
        /// </summary>
        public ulong UID
        {
            get { return uid; }
        }

        /// <summary>
        /// Gets the status of 'this' element.
        /// </summary>
        public ElementStatus Status { get; protected set; }

        /// <summary>
        /// Gets the handlers of the events raised on 'this' element.
        /// </summary>
        public EventHandlers EventHandlers
        {
            get { return eventHandlers; }
        }

        /// <summary>
        /// Gets the mediators of the requests submitted to 'this' element.
        /// </summary>
        protected RequestMediators RequestMediators
        {
            get { return requestMediators; }
        }

        /// <summary>
        /// Gets the executors of the requests submitted to 'this' element.
        /// </summary>
        protected RequestExecutors RequestExecutors
        {
            get { return requestExecutors; }
        }

        /// <summary>
        /// Gets the request which creates 'this' element; requests joined to it are accepted or
        /// rejected together with the creation.
        /// </summary>
        public Request CreateRequest
        {
            get { return createRequest; }
        }

        /// <summary>
        /// Called in the step in which the creation of 'this' element has been executed.
        /// </summary>
        protected virtual void OnCreated()
        {
        }

        /// <summary>
        /// Submits the specified request to 'this' element. It is mediated in the current step when
        /// requests are being mediated, and in the next step otherwise.
        /// </summary>
        /// <param name="request">The request.</param>
        protected internal void Submit( Request request )
        {
            // the invalid request and requests already submitted are not scheduled again
            if ( request == null || request is InvalidRequest || request.TimeStamp != Time.Null )
                return;

            var simulation = Simulation.Instance;
            request.TimeStamp = simulation.Time;

            if ( simulation.IsUpdating && simulation.Time.Phase == TimePhase.MediatingRequests )
                simulation.Schedule( request, this, simulation.Time.Step );
            else if ( simulation.IsUpdating && simulation.Time.Phase == TimePhase.ExecutingRequests )
                // the queue of this step is being executed and then emptied, so wait until the step ends
                simulation.OnEndUpdate += () => simulation.Schedule( request, this, simulation.Time.Step + 1 );
            else
                simulation.Schedule( request, this, simulation.Time.Step + 1 );
        }

        /// <summary>
        /// Raises the specified event on 'this' element. While the simulation updates, the event is
        /// handled in the current step; otherwise it is handled at once.
        /// </summary>
        /// <param name="evt">The event.</param>
        public void Raise( Event evt )
        {
            var simulation = Simulation.Instance;
            evt.TimeStamp = simulation.Time;

            if ( simulation.IsUpdating )
                simulation.Schedule( evt, this );
            else
                HandleEvents( new[] { evt } );
        }

        /// <summary>
        /// Mediates the requests submitted to 'this' element; a request which no mediator handles
        /// is accepted.
        /// </summary>
        /// <param name="requests">The requests.</param>
        internal void MediateRequests( IEnumerable<Request> requests )
        {
            var pending = requests.ToList();

            foreach ( var mediator in requestMediators.ToArray() )
            {
                var handled = pending.Where( request => mediator.Handles( request.Type ) ).ToList();
                if ( handled.Count == 0 )
                    continue;

                mediator.Invoke( handled );
                pending.RemoveAll( request => handled.Any( other => ReferenceEquals( request, other ) ) );
            }

            foreach ( var request in pending )
                request.Accept();
        }

        /// <summary>
        /// Executes the requests submitted to 'this' element: its own creation first, then each
        /// executor with the requests it handles.
        /// </summary>
        /// <param name="requests">The requests.</param>
        internal void ExecuteRequests( IEnumerable<Request> requests )
        {
            var pending = requests.ToList();

            if ( pending.Remove( createRequest ) )
            {
                if ( createRequest.HasBeenAccepted )
                {
                    Status = ElementStatus.Existing;
                    OnCreated();
                    Simulation.Instance.Raise( new ElementCreatedEvent( this ) );
                }
                else
                {
                    Status = ElementStatus.Destroyed;
                    Simulation.Instance.RemoveElement( this );
                }
            }

            foreach ( var executor in requestExecutors.ToArray() )
            {
                var handled = pending.Where( request => executor.Handles( request.Type ) ).ToList();
                if ( handled.Count == 0 )
                    continue;

                try
                {
                    executor.Invoke( handled );
                }
                catch ( Exception exception )
                {
                    Console.WriteLine( "Exception in Element ExecuteRequests:" + exception );
                }
            }
        }

        /// <summary>
        /// Handles the specified events with every handler registered for the type of an event,
        /// one of its base types or one of its interfaces.
        /// </summary>
        /// <param name="events">The events.</param>
        internal void HandleEvents( IEnumerable<Event> events )
        {
            foreach ( var evt in events )
                eventHandlers.Invoke( evt );
        }
    }

    /// <summary>
    /// The request which creates an element; it needs no mediator.
    /// </summary>
    internal sealed class CreateElementRequest : Request
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateElementRequest"/> class.
        /// </summary>
        public CreateElementRequest() : base( false )
        {
        }
    }
}
