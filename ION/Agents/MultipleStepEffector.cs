using System;
using System.Collections.Generic;
using System.Linq;
using ION.Meta;

namespace ION.Agents
{
    /// <summary>
    /// The states of a multiple step effector.
    /// </summary>
    public enum MultipleStepEffectorExecutionState
    {
        /// <summary>
        /// No action is executing.
        /// </summary>
        Idle,

        /// <summary>
        /// An action is executing, one step after the other.
        /// </summary>
        Running,

        /// <summary>
        /// An action is executing and has been paused.
        /// </summary>
        Paused
    }

    /// <summary>
    /// Represents an effector which executes an action of type <typeparamref name="TAction"/> along several steps.
    /// </summary>
    /// <typeparam name="TAction">The type of the actions.</typeparam>
    public interface IMultipleStepEffector<TAction> : IEffector<TAction> where TAction : IAction
    {
    }

    /// <summary>
    /// An event raised by an effector.
    /// </summary>
    /// <typeparam name="TEffector">The type of the effector.</typeparam>
    public interface IEffectorEvent<out TEffector> : IEvent
    {
        /// <summary>
        /// Gets the effector.
        /// </summary>
        TEffector Effector { get; }
    }

    /// <summary>
    /// An event which states that an effector has started an action.
    /// </summary>
    public interface IStartedEvent<out TEffector> : IEffectorEvent<TEffector>
    {
    }

    /// <summary>
    /// An event which states that an effector has stopped its action.
    /// </summary>
    public interface IStoppedEvent<out TEffector> : IEffectorEvent<TEffector>
    {
    }

    /// <summary>
    /// An event which states that the action of an effector has gone one step on.
    /// </summary>
    public interface ISteppedEvent<out TEffector> : IEffectorEvent<TEffector>
    {
    }

    /// <summary>
    /// An event which states that an effector has paused its action.
    /// </summary>
    public interface IPausedEvent<out TEffector> : IEffectorEvent<TEffector>
    {
    }

    /// <summary>
    /// An event which states that an effector has resumed its action.
    /// </summary>
    public interface IResumedEvent<out TEffector> : IEffectorEvent<TEffector>
    {
    }

    /// <summary>
    /// An effector which executes one action at a time along several steps, until it is stopped.
    /// The commands submitted in one step are decided together, against the state at the start of
    /// that step: a stop ends the executing action; when no action is executing then, one of the
    /// actions to start is selected and the others fail; a pause or a resume applies only to a
    /// running or a paused action. Every step after the one that started or resumed it, a running
    /// action raises <see cref="Stepped"/>.
    /// </summary>
    /// <typeparam name="TAction">The type of the actions.</typeparam>
    public abstract class MultipleStepEffector<TAction> : Effector, IMultipleStepEffector<TAction> where TAction : class, IAction
    {
        /// <summary>
        /// The step in which the executing action has been started or resumed.
        /// </summary>
        private ulong lastCommandStep;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleStepEffector{TAction}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="agent">The agent.</param>
        protected MultipleStepEffector( string name, IAgent agent ) : base( name, agent )
        {
            State = MultipleStepEffectorExecutionState.Idle;

            RequestMediators.Set( new[] { typeof( StopRequest ), typeof( StartRequest ), typeof( PauseRequest ), typeof( ResumeRequest ) }, MediateCommands );
            RequestExecutors.SetOnAccept<StopRequest>( ExecuteStop );
            RequestExecutors.Set<StartRequest>( ExecuteStart, FailStart );
            RequestExecutors.SetOnAccept<PauseRequest>( ExecutePause );
            RequestExecutors.SetOnAccept<ResumeRequest>( ExecuteResume );

            Simulation.Instance.Updated += OnSimulationUpdated;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public MultipleStepEffectorExecutionState State { get; private set; }

        /// <summary>
        /// Gets the executing action, or null when idle.
        /// </summary>
        public TAction ExecutingAction { get; private set; }

        /// <summary>
        /// Selects the action to start among the specified ones, or null to start none.
        /// </summary>
        /// <param name="actions">The actions, in their order of submission.</param>
        /// <returns>The first action.</returns>
        protected virtual TAction SelectAction( IEnumerable<TAction> actions )
        {
            return actions.FirstOrDefault();
        }

        /// <summary>
        /// Requests to start the specified action in the next step of the simulation.
        /// </summary>
        public Request Start( TAction action )
        {
            return Command( new StartRequest( action ) );
        }

        /// <summary>
        /// Requests to start the specified action in the next step of the simulation.
        /// </summary>
        public Request Execute( TAction action )
        {
            return Start( action );
        }

        /// <summary>
        /// Requests to start the specified action in the next step of the simulation; an action
        /// of another type than <typeparamref name="TAction"/> fails then.
        /// </summary>
        public Request Execute( IAction action )
        {
            return Command( new StartRequest( action ) );
        }

        /// <summary>
        /// Requests to stop the executing action in the next step of the simulation.
        /// </summary>
        public Request Stop()
        {
            return Stop( null );
        }

        /// <summary>
        /// Requests to stop the executing action in the next step of the simulation, for the
        /// specified reason.
        /// </summary>
        public Request Stop( FailInfo failInfo )
        {
            return Command( new StopRequest() );
        }

        /// <summary>
        /// Requests to pause the running action in the next step of the simulation.
        /// </summary>
        public Request Pause()
        {
            return Command( new PauseRequest() );
        }

        /// <summary>
        /// Requests to resume the paused action in the next step of the simulation.
        /// </summary>
        public Request Resume()
        {
            return Command( new ResumeRequest() );
        }

        /// <summary>
        /// Occurs when an action has been started.
        /// </summary>
        public event Action<IStartedEvent<IMultipleStepEffector<TAction>>> Started
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// Occurs when the executing action has been stopped.
        /// </summary>
        public event Action<IStoppedEvent<IMultipleStepEffector<TAction>>> Stopped
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// Occurs in every step in which the running action goes on.
        /// </summary>
        public event Action<ISteppedEvent<IMultipleStepEffector<TAction>>> Stepped
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// Occurs when the running action has been paused.
        /// </summary>
        public event Action<IPausedEvent<IMultipleStepEffector<TAction>>> Paused
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// Occurs when the paused action has been resumed.
        /// </summary>
        public event Action<IResumedEvent<IMultipleStepEffector<TAction>>> Resumed
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// Occurs when an action of type <typeparamref name="TAction"/> has failed to start.
        /// </summary>
        public event Action<IActionFailedEvent<TAction>> ActionFailed
        {
            add { EventHandlers.Add( value ); }
            remove { EventHandlers.Remove( value ); }
        }

        /// <summary>
        /// Submits the specified command.
        /// </summary>
        private Request Command( Request request )
        {
            Submit( request );
            return request;
        }

        /// <summary>
        /// Decides on the commands of one step against the state at its start.
        /// </summary>
        /// <param name="requests">The commands, in their order of submission.</param>
        private void MediateCommands( IEnumerable<Request> requests )
        {
            var commands = requests.ToList();
            var stop = commands.OfType<StopRequest>().FirstOrDefault();
            var idle = State == MultipleStepEffectorExecutionState.Idle;

            if ( !idle && stop != null )
            {
                stop.Accept();
                idle = true;
            }

            if ( idle )
            {
                var starts = commands.OfType<StartRequest>().Where( start => start.Action is TAction ).ToList();
                var selected = SelectAction( starts.Select( start => (TAction)start.Action ) );
                var chosen = starts.FirstOrDefault( start => selected != null && start.Action == selected );
                if ( chosen != null )
                    chosen.Accept();
            }
            else if ( State == MultipleStepEffectorExecutionState.Running )
                AcceptFirst( commands.OfType<PauseRequest>() );
            else
                AcceptFirst( commands.OfType<ResumeRequest>() );
        }

        /// <summary>
        /// Accepts the first of the specified requests.
        /// </summary>
        private static void AcceptFirst( IEnumerable<Request> requests )
        {
            var first = requests.FirstOrDefault();
            if ( first != null )
                first.Accept();
        }

        /// <summary>
        /// Stops the executing action.
        /// </summary>
        private void ExecuteStop( StopRequest request )
        {
            State = MultipleStepEffectorExecutionState.Idle;
            ExecutingAction = null;
            Raise( new StoppedEvent( this ) );
        }

        /// <summary>
        /// Starts the selected action.
        /// </summary>
        private void ExecuteStart( StartRequest request )
        {
            State = MultipleStepEffectorExecutionState.Running;
            ExecutingAction = (TAction)request.Action;
            lastCommandStep = Simulation.Instance.Time.Step;
            Raise( new StartedEvent( this ) );
        }

        /// <summary>
        /// States that an action has failed to start.
        /// </summary>
        private void FailStart( StartRequest request )
        {
            var action = request.Action as TAction;
            Raise( action != null ? new ActionFailedEvent<TAction>( action ) : new ActionFailedEvent( request.Action ) );
        }

        /// <summary>
        /// Pauses the running action.
        /// </summary>
        private void ExecutePause( PauseRequest request )
        {
            State = MultipleStepEffectorExecutionState.Paused;
            Raise( new PausedEvent( this ) );
        }

        /// <summary>
        /// Resumes the paused action.
        /// </summary>
        private void ExecuteResume( ResumeRequest request )
        {
            State = MultipleStepEffectorExecutionState.Running;
            lastCommandStep = Simulation.Instance.Time.Step;
            Raise( new ResumedEvent( this ) );
        }

        /// <summary>
        /// Steps the running action.
        /// </summary>
        private void OnSimulationUpdated( ISimulationUpdatedEvent evt )
        {
            if ( State == MultipleStepEffectorExecutionState.Running && lastCommandStep != evt.Step )
                Raise( new SteppedEvent( this ) );
        }

        /// <summary>
        /// A request to start an action.
        /// </summary>
        private sealed class StartRequest : Request
        {
            /// <summary>
            /// The action.
            /// </summary>
            public readonly IAction Action;

            /// <summary>
            /// Initializes a new instance of the <see cref="StartRequest"/> class.
            /// </summary>
            public StartRequest( IAction action )
            {
                Action = action;
            }
        }

        /// <summary>
        /// A request to stop the executing action.
        /// </summary>
        private sealed class StopRequest : Request
        {
        }

        /// <summary>
        /// A request to pause the running action.
        /// </summary>
        private sealed class PauseRequest : Request
        {
        }

        /// <summary>
        /// A request to resume the paused action.
        /// </summary>
        private sealed class ResumeRequest : Request
        {
        }

        /// <summary>
        /// An event raised by 'this' effector.
        /// </summary>
        private class EffectorEvent : Event, IEffectorEvent<IMultipleStepEffector<TAction>>
        {
            /// <summary>
            /// The effector.
            /// </summary>
            private readonly IMultipleStepEffector<TAction> effector;

            /// <summary>
            /// Initializes a new instance of the <see cref="EffectorEvent"/> class.
            /// </summary>
            protected EffectorEvent( IMultipleStepEffector<TAction> effector )
            {
                this.effector = effector;
            }

            /// <summary>
            /// Gets the effector.
            /// </summary>
            public IMultipleStepEffector<TAction> Effector
            {
                get { return effector; }
            }
        }

        /// <summary>
        /// An event which states that an action has been started.
        /// </summary>
        private sealed class StartedEvent : EffectorEvent, IStartedEvent<IMultipleStepEffector<TAction>>
        {
            public StartedEvent( IMultipleStepEffector<TAction> effector ) : base( effector ) { }
        }

        /// <summary>
        /// An event which states that the executing action has been stopped.
        /// </summary>
        private sealed class StoppedEvent : EffectorEvent, IStoppedEvent<IMultipleStepEffector<TAction>>
        {
            public StoppedEvent( IMultipleStepEffector<TAction> effector ) : base( effector ) { }
        }

        /// <summary>
        /// An event which states that the running action has gone one step on.
        /// </summary>
        private sealed class SteppedEvent : EffectorEvent, ISteppedEvent<IMultipleStepEffector<TAction>>
        {
            public SteppedEvent( IMultipleStepEffector<TAction> effector ) : base( effector ) { }
        }

        /// <summary>
        /// An event which states that the running action has been paused.
        /// </summary>
        private sealed class PausedEvent : EffectorEvent, IPausedEvent<IMultipleStepEffector<TAction>>
        {
            public PausedEvent( IMultipleStepEffector<TAction> effector ) : base( effector ) { }
        }

        /// <summary>
        /// An event which states that the paused action has been resumed.
        /// </summary>
        private sealed class ResumedEvent : EffectorEvent, IResumedEvent<IMultipleStepEffector<TAction>>
        {
            public ResumedEvent( IMultipleStepEffector<TAction> effector ) : base( effector ) { }
        }
    }
}
