using System;

namespace ION.Meta
{
    /// <summary>
    /// An event which states that an element of the simulation has been created.
    /// </summary>
    internal sealed class ElementCreatedEvent : Event, IElementCreatedEvent
    {
        /// <summary>
        /// The element which has been created.
        /// </summary>
        private readonly Element element;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementCreatedEvent"/> class.
        /// </summary>
        /// <param name="element">The element which has been created.</param>
        public ElementCreatedEvent( Element element )
        {
            // The element is stored as given; the constructor never checks it for null.
            this.element = element;
        }

        /// <summary>
        /// Gets the simulation element which has been created.
        /// </summary>
        /// <value>
        /// The element which has been created.
        /// </value>
        public Element Element
        {
            get { return element; }
        }
    }

    /// <summary>
    /// An event which states that an element has been destroyed.
    /// </summary>
    internal sealed class ElementDestroyedEvent : Event, IElementDestroyedEvent
    {
        /// <summary>
        /// The element to be destroyed.
        /// </summary>
        private readonly Element element;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementDestroyedEvent"/> class.
        /// </summary>
        /// <param name="element">The element to be destroyed.</param>
        public ElementDestroyedEvent( Element element )
        {
            // The element is stored as given; the constructor never checks it for null.
            this.element = element;
        }

        /// <summary>
        /// Gets the simulation element to be destroyed.
        /// </summary>
        /// <value>
        /// The element to be destroyed.
        /// </value>
        public Element Element
        {
            get { return element; }
        }
    }

    /// <summary>
    /// An event which states that a simulation has been updated.
    /// </summary>
    internal sealed class SimulationUpdatedEvent : Event, ISimulationUpdatedEvent
    {
        /// <summary>
        /// The simulation which has been updated.
        /// </summary>
        private readonly Simulation simulation;

        /// <summary>
        /// The step to which the simulation has been just updated.
        /// </summary>
        private readonly ulong step;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulationUpdatedEvent"/> class.
        /// </summary>
        /// <param name="simulation">The simulation which has been updated.</param>
        /// <param name="step">The step to which the simulation has been updated.</param>
        public SimulationUpdatedEvent( Simulation simulation, ulong step )
        {
            // The step is copied here at construction so the event keeps the value it was raised
            // with, even after the simulation advances further.
            this.simulation = simulation;
            this.step = step;
        }

        /// <summary>
        /// Gets the simulation which has been updated.
        /// </summary>
        /// <value>
        /// The simulation.
        /// </value>
        public Simulation Simulation
        {
            get { return simulation; }
        }

        /// <summary>
        /// Gets the step to which simulation has been updated.
        /// </summary>
        /// <value>
        /// The step.
        /// </value>
        public ulong Step
        {
            get { return step; }
        }
    }

    /// <summary>
    /// An event which states that an event handler has been bind to 'this' element.
    /// </summary>
    internal sealed class EventHandlerAddedEvent : Event, IEventHandlerAddedEvent
    {
        /// <summary>
        /// The type of the subscribed events.
        /// </summary>
        private readonly Type eventType;

        /// <summary>
        /// The element which has subscribed to an event.
        /// </summary>
        private readonly Element element;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventHandlerAddedEvent"/> class.
        /// </summary>
        /// <param name="eventType">The type of the subscribed events.</param>
        /// <param name="element">The element which has subscribed to an event.</param>
        public EventHandlerAddedEvent( Type eventType, Element element )
        {
            // The event type and the subscribing element are stored as given, with no check for
            // null.
            this.eventType = eventType;
            this.element = element;
        }

        /// <summary>
        /// Gets the type of the subscribed events.
        /// </summary>
        /// <value>
        /// The type of the subscribed events.
        /// </value>
        public Type EventType
        {
            get { return eventType; }
        }

        /// <summary>
        /// Gets the element which has subscribed to an event.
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
    /// An event which states that an event handler has been removed from 'this' element.
    /// </summary>
    internal sealed class EventHandlerRemovedEvent : Event, IEventHandlerRemovedEvent
    {
        /// <summary>
        /// The type of the unsubscribed events.
        /// </summary>
        private readonly Type eventType;

        /// <summary>
        /// The element which has unsubscribed from an event.
        /// </summary>
        private readonly Element element;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventHandlerRemovedEvent"/> class.
        /// </summary>
        /// <param name="eventType">The type of the unsubscribed events.</param>
        /// <param name="element">The element which has unsubscribed from an event.</param>
        public EventHandlerRemovedEvent( Type eventType, Element element )
        {
            // The event type and the element are stored as given, with no check for null.
            this.eventType = eventType;
            this.element = element;
        }

        /// <summary>
        /// Gets the type of the unsubscribed events.
        /// </summary>
        /// <value>
        /// The type of the unsubscribed events.
        /// </value>
        public Type EventType
        {
            get { return eventType; }
        }

        /// <summary>
        /// Gets the element which has unsubscribed from an event.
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
