using System;
using System.Collections.Generic;
using System.Linq;

namespace ION.Meta
{
    /// <summary>
    /// Represents a discrete time simulation.
    /// </summary>
    public sealed class Simulation : Element, IElementSet
    {
        /// <summary>
        /// A queue containing submitted requests paired with target elements to be executed.
        /// </summary>
        private LinkedList<SubmitInfo> requestsQueue;

        /// <summary>
        /// Sets up the requests queue.
        /// </summary>
        private void SetupRequests()
        {
            // Requests for every step share this single list; each execution phase removes the
            // requests of its step.
            requestsQueue = new LinkedList<SubmitInfo>();
        }

        /// <summary>
        /// Submits the specified request to be executed by the element in the given step.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="element">The element.</param>
        /// <param name="step">The step.</param>
        internal void Schedule( Request request, Element element, ulong step )
        {
            // The step lets a request be queued for a later step; only entries whose step matches
            // the current step are mediated.
            requestsQueue.AddLast( new SubmitInfo( request, element, step ) );
        }

        /// <summary>
        /// Mediates requests to be executed.
        /// </summary>
        private void MediateRequests()
        {
            // Counts how many queue entries existed before each pass, so that the next pass can
            // skip past them.
            var requestsCount = 0;

            lock ( _locker )
            {
                // get requests scheduled for this step
                var requests = requestsQueue.Where( info => info.Step == Time.Step );

                // Mediation repeats until a pass adds no new request for this step, so requests
                // scheduled by mediators are mediated within the same step.
                while ( requests.Any() )
                {
                    // The count covers the whole queue, including entries for other steps, because
                    // Skip below works on queue positions rather than on filtered results.
                    requestsCount = requestsQueue.Count();

                    // group requests by targeted elements, so that all mediators targeted to one element can work together
                    var groupedRequests = requests.ToLookup( info => info.Element, info => info.Request );

                    // handle all requests targeted to elements
                    foreach ( var elementRequests in groupedRequests )
                    {
                        // Each element receives all of its requests from this pass at once, so
                        // that mediators can decide on related requests together.
                        elementRequests.Key.MediateRequests( elementRequests );
                    }

                    // get requests scheduled in this step which have been added after last iteration (mediatores could have scheduled some new requests)
                    requests = requestsQueue.Skip( requestsCount ).Where( info => info.Step == Time.Step );
                }
            }
        }

        /// <summary>
        /// Executes the requests.
        /// </summary>
        private void ExecuteRequests()
        {
            lock ( _locker )
            {
                // Only the requests scheduled for this step are announced and executed; those of
                // later steps stay queued.
                var dueRequests = requestsQueue.Where( info => info.Step == Time.Step ).ToList();
                try
                {
                    foreach ( var submissionInfo in dueRequests )
                    {
                        // HasBeenAccepted takes the shared context into account, so joined requests
                        // are all reported as accepted or all as rejected.
                        if ( submissionInfo.Request.HasBeenAccepted )
                            submissionInfo.Element.Raise( new RequestAcceptedEvent( submissionInfo.Request, submissionInfo.Element ) );
                        else
                            submissionInfo.Element.Raise( new RequestRejectedEvent( submissionInfo.Request, submissionInfo.Element ) );
                    }

                    // group requests by targeted elements, so that all mediators targeted to one element can work together
                    var groupedRequests = dueRequests.ToLookup( entry => entry.Element, entry => entry.Request );

                    // handle all requests targeted to elements
                    foreach ( var elementRequests in groupedRequests )
                        elementRequests.Key.ExecuteRequests( elementRequests );
                }
                finally
                {
                    // remove the requests of this step, even when an element failed to execute
                    // them, so that they are not executed again
                    requestsQueue = new LinkedList<SubmitInfo>( requestsQueue.Where( info => info.Step != Time.Step ) );
                }
            }
        }

        /// <summary>
        /// The simulation itself acts as the element set, so enumeration and lookup go straight to
        /// the elements dictionary.
        /// </summary>
        public IElementSet Elements { get { return this; } }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
        /// </returns>
        IEnumerator<Element> IEnumerable<Element>.GetEnumerator()
        {
            // Enumeration runs directly over the dictionary, so adding or removing an element
            // while iterating throws.
            return elements.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return elements.Values.GetEnumerator();
        }

        /// <summary>
        /// Gets the element with the specified unify identifier.
        /// </summary>
        /// <value>
        /// The element.
        /// </value>
        Element IElementSet.this[ulong uid]
        {
            get
            {
                // An unknown uid yields null instead of throwing an exception.
                Element result = null;
                elements.TryGetValue( uid, out result );
                return result;
            }
        }

        /// <summary>
        /// Determines whether the specified element is in the simulation.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>
        /// <c>true</c> If the element is in the simulation; otherwise, <c>false</c>.
        /// </returns>
        bool IElementSet.Contains( Element element )
        {
            // Membership is decided by UID alone, so any element carrying a registered UID counts
            // as contained.
            return elements.ContainsKey( element.UID );
        }

        /// <summary>
        /// On event which states that an element has been created.
        /// </summary>
        event Action<IElementCreatedEvent> IElementSet.ElementCreated
        {
            // Subscriptions are kept in the shared handler collection rather than in a delegate
            // field.
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// On event which states that an element has been destroyed.
        /// </summary>
        event Action<IElementDestroyedEvent> IElementSet.ElementDestroyed
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// Adds the specified element to 'this' simulation environment, and gets its local unique identifier (lUID).
        /// </summary>
        /// <param name="element">The element to be added.</param>
        internal ulong AddElement( Element element )
        {
            // Identifiers are assigned by pre-increment from the simulation's own UID, so with UID
            // 1 the first added element gets 2, and an identifier is never reused after removal.
            elements.Add( ++lastUID, element );
            return lastUID;
        }

        /// <summary>
        /// Removes the specified element from 'this' simulation environment.
        /// </summary>
        /// <param name="element">The element to be removed.</param>
        internal void RemoveElement( Element element )
        {
            // An element whose UID is not registered is ignored, as Dictionary.Remove simply
            // returns false.
            elements.Remove( element.UID );
        }

        /// <summary>
        /// A dictionary containing references to elements by their unify identifier.
        /// </summary>
        private Dictionary<ulong, Element> elements;

        /// <summary>
        /// The last declared unify element identifier for local purpose.
        /// </summary>
        private ulong lastUID;

        /// <summary>
        /// Setups the elements.
        /// </summary>
        private void SetupElements()
        {
            elements = new Dictionary<ulong, Element>();
            // The simulation registers itself, so it is always present in its own element set.
            elements.Add( UID, this );
            lastUID = UID;
        }

        /// <summary>
        /// A queue containing submitted events paired with target elements.
        /// </summary>
        private LinkedList<RaiseInfo> events;

        /// <summary>
        /// Setups the events.
        /// </summary>
        private void SetupEvents()
        {
            // Events for every step share this one queue until they are handled.
            events = new LinkedList<RaiseInfo>();
        }

        /// <summary>
        /// Schedules the specified event to be processed by a targeted element.
        /// </summary>
        /// <param name="evt">The event.</param>
        /// <param name="element">The element.</param>
        internal void Schedule( Event evt, Element element )
        {
            events.AddLast( new RaiseInfo( evt, element ) );
        }

        /// <summary>
        /// Handles the events.
        /// </summary>
        private void HandleEvents()
        {
            lock ( _locker )
            {
                // Handlers may raise new events, so the loop repeats until a pass leaves the queue
                // empty.
                while ( events.Count > 0 )
                {
                    // group events by targeted elements
                    var groupedEvents = events.ToLookup( entry => entry.Element, entry => entry.Event );

                    // handled events are removed from the queue
                    events.Clear();

                    foreach ( var elementEvents in groupedEvents )
                    {
                        try
                        {
                            // A failing element is logged and skipped, so the other elements in
                            // the same pass still receive their events.
                            elementEvents.Key.HandleEvents( elementEvents );
                        }
                        catch ( Exception exception )
                        {
                            Console.WriteLine( "Exception in Simulation_Events HandleEvents:" + exception.Message );
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The simulation element should be in the single instance.
        /// </summary>
        private static Simulation instance;

        /// <summary>
        /// A single static lock is shared by every simulation instance, not just the current one.
        /// </summary>
        private static readonly Object _locker = new Object();

        /// <summary>
        /// Requests and mediators refer to Instance, so replacing it redirects all of their time
        /// checks to the new simulation.
        /// </summary>
        public static Simulation Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        /// <summary>
        /// The static constructor guarantees a default instance exists before Instance is first
        /// read.
        /// </summary>
        static Simulation()
        {
            // initialize static constructor of simulation
            instance = new Simulation();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Simulation"/> class.
        /// </summary>
        public Simulation() : base( 1, ElementStatus.Active )
        {
            // at the beginning the simulation should be blank, so time step is 0 and phase is set to EventHandling
            time.Step = 0;
            // Construction starts at step 0 in the event-handling phase, the same state a step
            // ends in, so the first Update proceeds like any other.
            time.Phase = TimePhase.HandlingEvents;

            // Elements are set up first because it registers the simulation under its own UID.
            SetupElements();
            SetupRequests();
            SetupEvents();
        }

        /// <summary>
        /// Time structure corresponding to simulation's time. 
        /// </summary>
        private Time time;

        /// <summary>
        /// Gets the current simulation's time.
        /// </summary>
        /// <value>
        /// The simulation's time.
        /// </value>
        public Time Time
        {
            get { return time; }
        }

        /// <summary>
        /// Gets a value indicating whether 'this' simulation is running a step.
        /// </summary>
        internal bool IsUpdating { get; private set; }

        /// <summary>
        /// Defines a simulation's step.
        /// </summary>
        public void Update()
        {
            // The lock is re-entrant, so the phase methods can take it again on the same thread.
            lock ( _locker )
            {
                IsUpdating = true;

                // process all incoming notifications
                try
                {
                    // Each phase is wrapped on its own, so a failure is logged and the step
                    // continues through the remaining phases.
                    BeginUpdate();
                }
                catch ( Exception exception )
                {
                    Console.WriteLine( "Exception in Simulation Update, BeginUpdate():" + exception.Message );
                }

                // a simulation's step is decribed as step increment and mediating, executing and handling of requests and events
                time.Step += 1;

                // first, requests should be mediated
                time.Phase = TimePhase.MediatingRequests;

                try
                {
                    // The step and the phase are changed before mediation so that mediators
                    // compare against the new time.
                    MediateRequests();
                }
                catch ( Exception exception )
                {
                    Console.WriteLine( "Exception in Simulation Update, MediateRequests:" + exception.Message );
                }

                // then, requests should be executed
                time.Phase = TimePhase.ExecutingRequests;
                try
                {
                    ExecuteRequests();
                }
                catch ( Exception exception )
                {
                    Console.WriteLine( "Exception in Simulation Update, ExecuteRequests:" + exception.Message );
                }

                // now raise event to say that the simulation has been updated
                Raise( new SimulationUpdatedEvent( this, Time.Step ) );

                // after that, events should be handed by elements
                time.Phase = TimePhase.HandlingEvents;
                try
                {
                    HandleEvents();
                }
                catch ( Exception exception )
                {
                    Console.WriteLine( "Exception in Simulation Update, HandleEvents:" + exception.Message );
                }

                IsUpdating = false;

                // process all incoming notifications
                EndUpdate();
            }
        }

        /// <summary>
        /// An event which is fired after simulation has been fully updatetd.
        /// </summary>
        public event Action<ISimulationUpdatedEvent> Updated
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// occurs before update.
        /// </summary>
        internal event Action OnBeginUpdate;

        /// <summary>
        /// Begins the update of 'this' simulation.
        /// </summary>
        private void BeginUpdate()
        {
            if ( OnBeginUpdate != null )
            {
                // Subscribers fire only once; the event is cleared after the invocation, so they
                // must subscribe again for every step.
                OnBeginUpdate();
                OnBeginUpdate = null;
            }
        }

        /// <summary>
        /// Occurs after update.
        /// </summary>
        internal event Action OnEndUpdate;

        /// <summary>
        /// Ends the update of 'this' simulation.
        /// </summary>
        private void EndUpdate()
        {
            if ( OnEndUpdate != null )
            {
                // As with begin, subscribers fire once and are then removed.
                OnEndUpdate();
                OnEndUpdate = null;
            }
        }

        /// <summary>
        /// Information related to any request which has be scheduled to be executed.
        /// </summary>
        struct SubmitInfo
        {
            public readonly Request Request;
            public readonly Element Element;
            public readonly ulong Step;

            /// <summary>
            /// The step stored here is compared with Time.Step during mediation.
            /// </summary>
            public SubmitInfo( Request request, Element element, ulong step )
            {
                Request = request;
                Element = element;
                Step = step;
            }
        }

        /// <summary>
        /// Information related to any event which has be scheduled to be handled.
        /// </summary>
        struct RaiseInfo
        {
            public readonly Event Event;
            public readonly Element Element;

            public RaiseInfo( Event evt, Element element )
            {
                Event = evt;
                Element = element;
            }
        }
    }

    /// <summary>
    /// An event which states that a request has been accepted.
    /// </summary>
    internal sealed class RequestAcceptedEvent : Event, IRequestAcceptedEvent
    {
        /// <summary>
        /// The request related to 'this' event.
        /// </summary>
        private readonly Request request;

        /// <summary>
        /// The element targeted by the reqest.
        /// </summary>
        private readonly Element element;

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestAcceptedEvent"/> class.
        /// </summary>
        /// <param name="request">The accepted request.</param>
        /// <param name="element">The element targeted by the request.</param>
        public RequestAcceptedEvent( Request request, Element element )
        {
            // The request and the element are stored as given.
            this.request = request;
            this.element = element;
        }

        /// <summary>
        /// Gets the request related to 'this' event.
        /// </summary>
        /// <value>
        /// The request.
        /// </value>
        public Request Request
        {
            get { return request; }
        }

        /// <summary>
        /// Gets the element targeted by a request.
        /// </summary>
        /// <value>
        /// The element.
        /// </value>
        public Element Element
        {
            get { return element; }
        }
    }

    /// <summary>
    /// An event which states that a request has been rejected.
    /// </summary>
    internal sealed class RequestRejectedEvent : Event, IRequestRejectedEvent
    {
        /// <summary>
        /// The request related to 'this' event.
        /// </summary>
        private readonly Request request;

        /// <summary>
        /// The element targeted by the reqest.
        /// </summary>
        private readonly Element element;

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestRejectedEvent"/> class.
        /// </summary>
        /// <param name="request">The rejected request.</param>
        /// <param name="element">The element targeted by the request.</param>
        public RequestRejectedEvent( Request request, Element element )
        {
            // The request and the element are stored as given.
            this.request = request;
            this.element = element;
        }

        /// <summary>
        /// Gets the request related to 'this' event.
        /// </summary>
        /// <value>
        /// The request.
        /// </value>
        public Request Request
        {
            get { return request; }
        }

        /// <summary>
        /// Gets the element targeted by a request.
        /// </summary>
        /// <value>
        /// The element.
        /// </value>
        public Element Element
        {
            get { return element; }
        }
    }
}
