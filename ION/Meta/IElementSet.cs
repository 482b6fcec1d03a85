using System;
using System.Collections.Generic;

namespace ION.Meta
{
    /// <summary>
    /// Represents the set of the elements of a simulation.
    /// </summary>
    public interface IElementSet : IEnumerable<Element>
    {
        /// <summary>
        /// Gets the element with the specified unique identifier, or null.
        /// </summary>
        Element this[ ulong uid ] { get; }

        /// <summary>
        /// Determines whether the specified element is in the set.
        /// </summary>
        bool Contains( Element element );

        /// <summary>
        /// Occurs when an element has been created.
        /// </summary>
        event Action<IElementCreatedEvent> ElementCreated;

        /// <summary>
        /// Occurs when an element has been destroyed.
        /// </summary>
        event Action<IElementDestroyedEvent> ElementDestroyed;
    }

    /// <summary>
    /// The phases of a step of the simulation, in their order.
    /// </summary>
    public enum TimePhase : byte
    {
        /// <summary>
        /// No phase: the phase of the null time.
        /// </summary>
        None = 0,

        /// <summary>
        /// Requests are being mediated.
        /// </summary>
        MediatingRequests = 1,

        /// <summary>
        /// Requests are being executed.
        /// </summary>
        ExecutingRequests = 2,

        /// <summary>
        /// Events are being handled.
        /// </summary>
        HandlingEvents = 3
    }

    /// <summary>
    /// A holder through which a scene object handles the events of a simulation element.
    /// </summary>
    public class EventHandlingProxy : MarshalByRefObject
    {
    }
}
