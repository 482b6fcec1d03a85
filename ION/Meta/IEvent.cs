using System;

namespace ION.Meta
{
    /// <summary>
    /// Represents something which has happened in a simulation.
    /// </summary>
    public interface IEvent
    {
    }

    /// <summary>
    /// Represents an event raised on an element of a simulation.
    /// </summary>
    public abstract class Event : MarshalByRefObject, IEvent
    {
        /// <summary>
        /// The time at which 'this' event has been raised first. Time.Null means not yet raised.
        /// </summary>
        private Time timeStamp = Time.Null;

        /// <summary>
        /// Retrieves 'null' as the lifetime service object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Gets the time at which 'this' event has been raised first; raising it again on another
        /// element keeps that time.
        /// </summary>
        public Time TimeStamp
        {
            get { return timeStamp; }
            internal set
            {
                if ( timeStamp == Time.Null )
                    timeStamp = value;
            }
        }
    }

    /// <summary>
    /// An event which states that the simulation has been updated.
    /// </summary>
    public interface ISimulationUpdatedEvent : IEvent
    {
        /// <summary>
        /// Gets the simulation.
        /// </summary>
        Simulation Simulation { get; }

        /// <summary>
        /// Gets the step of the update.
        /// </summary>
        ulong Step { get; }
    }

    /// <summary>
    /// An event which states that an element has been created.
    /// </summary>
    public interface IElementCreatedEvent : IEvent
    {
        /// <summary>
        /// Gets the element.
        /// </summary>
        Element Element { get; }
    }

    /// <summary>
    /// An event which states that an element has been destroyed.
    /// </summary>
    public interface IElementDestroyedEvent : IEvent
    {
        /// <summary>
        /// Gets the element.
        /// </summary>
        Element Element { get; }
    }

    /// <summary>
    /// An event which states that an event handler has been added to an element.
    /// </summary>
    public interface IEventHandlerAddedEvent : IEvent
    {
        /// <summary>
        /// Gets the type of the handled events.
        /// </summary>
        Type EventType { get; }

        /// <summary>
        /// Gets the element.
        /// </summary>
        Element Element { get; }
    }

    /// <summary>
    /// An event which states that an event handler has been removed from an element.
    /// </summary>
    public interface IEventHandlerRemovedEvent : IEvent
    {
        /// <summary>
        /// Gets the type of the handled events.
        /// </summary>
        Type EventType { get; }

        /// <summary>
        /// Gets the element.
        /// </summary>
        Element Element { get; }
    }

    /// <summary>
    /// An event which states that a request has been accepted.
    /// </summary>
    public interface IRequestAcceptedEvent : IEvent
    {
        /// <summary>
        /// Gets the request.
        /// </summary>
        Request Request { get; }

        /// <summary>
        /// Gets the element targeted by the request.
        /// </summary>
        Element Element { get; }
    }

    /// <summary>
    /// An event which states that a request has been rejected.
    /// </summary>
    public interface IRequestRejectedEvent : IEvent
    {
        /// <summary>
        /// Gets the request.
        /// </summary>
        Request Request { get; }

        /// <summary>
        /// Gets the element targeted by the request.
        /// </summary>
        Element Element { get; }
    }
}
