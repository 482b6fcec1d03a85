using System;
using System.Collections.Generic;
using System.Linq;
using ION.Meta;

namespace ION.Agents
{
    /// <summary>
    /// Represents the means by which an agent executes actions.
    /// </summary>
    public interface IEffector : IElement
    {
        /// <summary>
        /// Gets the agent.
        /// </summary>
        IAgent Agent { get; }

        /// <summary>
        /// Occurs when an action has been refused.
        /// </summary>
        event Action<IActionFailedEvent> ActionFailed;
    }

    /// <summary>
    /// Represents the means by which an agent executes actions of type <typeparamref name="TAction"/>.
    /// </summary>
    /// <typeparam name="TAction">The type of the actions.</typeparam>
    public interface IEffector<TAction> : IEffector where TAction : IAction
    {
    }

    /// <summary>
    /// An event which states that an effector has refused an action.
    /// </summary>
    public interface IActionFailedEvent : IEvent
    {
        /// <summary>
        /// Gets the action.
        /// </summary>
        IAction Action { get; }
    }

    /// <summary>
    /// An event which states that an effector has refused an action of type <typeparamref name="TAction"/>.
    /// </summary>
    /// <typeparam name="TAction">The type of the action.</typeparam>
    public interface IActionFailedEvent<TAction> : IActionFailedEvent
    {
        /// <summary>
        /// Gets the action.
        /// </summary>
        new TAction Action { get; }
    }

    /// <summary>
    /// An event which states that an effector has executed an action of type <typeparamref name="TAction"/>.
    /// </summary>
    /// <typeparam name="TAction">The type of the action.</typeparam>
    public interface IActionSucceededEvent<TAction> : IEvent where TAction : IAction
    {
        /// <summary>
        /// Gets the effector.
        /// </summary>
        IEffector<TAction> Effector { get; }

        /// <summary>
        /// Gets the action.
        /// </summary>
        TAction Action { get; }
    }

    /// <summary>
    /// The means by which an agent executes actions.
    /// </summary>
    public abstract class Effector : Element, IEffector
    {
        /// <summary>
        /// The name.
        /// </summary>
        private readonly string name;

        /// <summary>
        /// The agent.
        /// </summary>
        private readonly IAgent agent;

        /// <summary>
        /// Initializes a new instance of the <see cref="Effector"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="agent">The agent.</param>
        protected Effector( string name, IAgent agent )
        {
            this.name = name;
            this.agent = agent;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Gets the agent.
        /// </summary>
        public IAgent Agent
        {
            get { return agent; }
        }

        /// <summary>
        /// Occurs when an action has been refused, whatever its type.
        /// </summary>
        event Action<IActionFailedEvent> IEffector.ActionFailed
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }
    }

    /// <summary>
    /// An effector which executes each action within one step of the simulation. An action is
    /// executed if its request, with the requests joined to it, is accepted, and refused
    /// otherwise.
    /// </summary>
    /// <typeparam name="TAction">The type of the actions.</typeparam>
    public abstract class SingleStepEffector<TAction> : Effector, IEffector<TAction> where TAction : class, IAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleStepEffector{TAction}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="agent">The agent.</param>
        protected SingleStepEffector( string name, IAgent agent ) : base( name, agent )
        {
            RequestExecutors.Set<ExecuteRequest>( ExecuteAccepted, ExecuteRejected );
        }

        /// <summary>
        /// Requests to execute the specified action in the next step of the simulation.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>The request, to which the changes that the action makes are joined.</returns>
        public virtual Request Execute( TAction action )
        {
            var request = new ExecuteRequest( action );
            Submit( request );
            return request;
        }

        /// <summary>
        /// Executes the specified action once its request has been accepted.
        /// </summary>
        /// <param name="action">The action.</param>
        protected abstract void ExecuteAction( TAction action );

        /// <summary>
        /// Occurs when an action has been executed.
        /// </summary>
        public event Action<IActionSucceededEvent<TAction>> ActionSucceeded
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// Occurs when an action has been refused.
        /// </summary>
        public event Action<IActionFailedEvent<TAction>> ActionFailed
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// Executes an accepted action and states it.
        /// </summary>
        private void ExecuteAccepted( ExecuteRequest request )
        {
            ExecuteAction( request.Action );
            Raise( new ActionSucceededEvent<TAction>( this, request.Action ) );
        }

        /// <summary>
        /// States that an action has been refused.
        /// </summary>
        private void ExecuteRejected( ExecuteRequest request )
        {
            Raise( new ActionFailedEvent<TAction>( request.Action ) );
        }

        /// <summary>
        /// A request to execute an action.
        /// </summary>
        private sealed class ExecuteRequest : Request
        {
            /// <summary>
            /// The action.
            /// </summary>
            public readonly TAction Action;

            /// <summary>
            /// Initializes a new instance of the <see cref="ExecuteRequest"/> class.
            /// </summary>
            public ExecuteRequest( TAction action )
            {
                Action = action;
            }
        }
    }

    /// <summary>
    /// An event which states that an effector has refused an action.
    /// </summary>
    internal class ActionFailedEvent : Event, IActionFailedEvent
    {
        /// <summary>
        /// The action.
        /// </summary>
        private readonly IAction action;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionFailedEvent"/> class.
        /// </summary>
        public ActionFailedEvent( IAction action )
        {
            this.action = action;
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        public IAction Action
        {
            get { return action; }
        }
    }

    /// <summary>
    /// An event which states that an effector has refused an action of type <typeparamref name="TAction"/>.
    /// </summary>
    internal sealed class ActionFailedEvent<TAction> : ActionFailedEvent, IActionFailedEvent<TAction>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionFailedEvent{TAction}"/> class.
        /// </summary>
        public ActionFailedEvent( TAction action ) : base( (IAction)action )
        {
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        public new TAction Action
        {
            get { return (TAction)base.Action; }
        }
    }

    /// <summary>
    /// An event which states that an effector has executed an action.
    /// </summary>
    internal sealed class ActionSucceededEvent<TAction> : Event, IActionSucceededEvent<TAction> where TAction : IAction
    {
        /// <summary>
        /// The effector.
        /// </summary>
        private readonly IEffector<TAction> effector;

        /// <summary>
        /// The action.
        /// </summary>
        private readonly TAction action;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionSucceededEvent{TAction}"/> class.
        /// </summary>
        public ActionSucceededEvent( IEffector<TAction> effector, TAction action )
        {
            this.effector = effector;
            this.action = action;
        }

        /// <summary>
        /// Gets the effector.
        /// </summary>
        public IEffector<TAction> Effector
        {
            get { return effector; }
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        public TAction Action
        {
            get { return action; }
        }
    }
}
