/*
 * Exercises agent-level rules against the shared simulation singleton. Every write to a property,
 * resource or effector is only a request, and nothing changes until Simulation.Update runs the
 * step. The nested effectors give the tests concrete subjects: one ties each action to a resource
 * cost, and the other drives multi-step lifecycle events. Each test counts values or events across
 * later steps, and several call Update once after setup before the steps they check.
 */
using System.Collections.Generic;

using ION.Meta;

using NUnit.Framework;

namespace ION.Agents.UnitTests
{
    /// <summary>
    /// Rules of ION.Agents that 003's tests do not reach: properties, resources and effectors.
    /// </summary>
    [TestFixture]
    public class IONAgentsTest
    {
        class MyAction : Action { }

        /// <summary>
        /// Adds no behaviour of its own, so the test drives only the base class's start, pause,
        /// resume and stop handling.
        /// </summary>
        class MyEffector : MultipleStepEffector<MyAction>
        {
            public MyEffector( IAgent agent ) : base( NameGenerator.GetNewName(), agent ) { }
        }

        /// <summary>
        /// Executes an action whose request is joined to a decrement of a resource.
        /// </summary>
        class MySingleStepEffector : SingleStepEffector<MyAction>
        {
            /// <summary>
            /// Holds one unit of budget, created with the effector; each Execute spends one, so a
            /// second execution in a later step would push it below zero.
            /// </summary>
            public readonly Resource<IAgent> Cost;
            public int Executed;

            public MySingleStepEffector( IAgent agent ) : base( NameGenerator.GetNewName(), agent )
            {
                Cost = new Resource<IAgent>( NameGenerator.GetNewName(), agent, 1 );
            }

            /// <summary>
            /// Returns the base request joined to the decrement, so when the resource refuses to go
            /// negative the whole execution is rejected and ActionFailed fires instead of
            /// ActionSucceeded.
            /// </summary>
            public override Request Execute( MyAction action )
            {
                var request = base.Execute( action );
                request.Join( Cost.Decrement( 1 ) );
                return request;
            }

            protected override void ExecuteAction( MyAction action )
            {
                // Runs only for accepted executions, so the counter lets the test tell a rejected
                // request apart from an action that ran.
                Executed++;
            }
        }

        /// <summary>
        /// Simulation.Instance is one object shared by every test in the fixture, so each Update
        /// steps whatever requests are pending on it.
        /// </summary>
        Simulation simulation = Simulation.Instance;

        [Test]
        public void PropertyChangesAtTheNextUpdateAndTellsOnlyRealChanges()
        {
            var agent = new Agent( NameGenerator.GetNewName() );
            var property = new Property<int, IAgent>( "P", agent, 1 );
            var events = new List<IValueChangedEvent<int>>();
            property.ValueChanged += evt => events.Add( evt );

            // Both writes fall into the same step; the test expects the first write, 2, to win,
            // the later SetValue(3) to be dropped, and the value to stay 1 until the update.
            property.Value = 2;
            property.SetValue( 3 );
            Assert.AreEqual( 1, property.Value );
            simulation.Update();

            Assert.AreEqual( 2, property.Value );
            Assert.AreSame( property, agent.Properties[ "P" ] );
            // Only the change from 1 to 2 raised an event.
            Assert.AreEqual( 1, events.Count );
            Assert.AreEqual( 1, events[ 0 ].OldValue );

            // Writing the value the property already has is not a real change, so no second event
            // is raised.
            property.SetValue( 2 );
            simulation.Update();
            Assert.AreEqual( 1, events.Count );
        }

        [Test]
        public void ResourceSumsChangesOfOneStepAndRefusesToGoBelowZero()
        {
            var agent = new Agent( NameGenerator.GetNewName() );
            var resource = new Resource<IAgent>( "R", agent, 5 );
            simulation.Update();

            // Changes made in one step are summed: 5 + 3 − 2 = 6.
            resource.Increment( 3 );
            resource.Decrement( 2 );
            simulation.Update();
            Assert.AreEqual( 6, resource.Value );

            var increment = resource.Increment( 1 );
            // Joined, the pair nets 6 + 1 − 8 = −1; the resource rejects going below zero, and
            // through the join the increment is rejected too, so the value stays 6.
            increment.Join( resource.Decrement( 8 ) );
            simulation.Update();
            Assert.AreEqual( 6, resource.Value );
        }

        [Test]
        public void SingleStepEffectorSucceedsOrFailsWithItsJoinedRequests()
        {
            var effector = new MySingleStepEffector( new Agent( NameGenerator.GetNewName() ) );
            var succeeded = 0;
            var failed = 0;
            effector.ActionSucceeded += evt => succeeded++;
            effector.ActionFailed += evt => failed++;
            simulation.Update();

            // First execution: the cost goes from 1 to 0, the request is accepted, the action runs
            // and ActionSucceeded fires.
            effector.Execute( new MyAction() );
            simulation.Update();
            // Second execution: 0 − 1 would go negative, so the decrement and the joined execution
            // are rejected; ActionFailed fires and ExecuteAction is not called.
            effector.Execute( new MyAction() );
            simulation.Update();

            Assert.AreEqual( 1, effector.Executed );
            Assert.AreEqual( 1, succeeded );
            Assert.AreEqual( 1, failed );
            Assert.AreEqual( 0, effector.Cost.Value );
        }

        [Test]
        public void MultipleStepEffectorRunsPausesResumesAndStops()
        {
            var effector = new MyEffector( new Agent( NameGenerator.GetNewName() ) );
            var log = new List<string>();
            effector.Started += evt => log.Add( "started" );
            effector.Stepped += evt => log.Add( "stepped" );
            effector.Paused += evt => log.Add( "paused" );
            effector.Resumed += evt => log.Add( "resumed" );
            effector.Stopped += evt => log.Add( "stopped" );
            effector.ActionFailed += evt => log.Add( "failed" );
            var action = new MyAction();
            // The first update raises started and the second raises one step.
            effector.Start( action );
            simulation.Update();
            simulation.Update();

            // Starting while an action runs makes the new action fail; the pause requested in the
            // same step still takes effect, which logs failed and then paused.
            effector.Start( new MyAction() );
            effector.Pause();
            simulation.Update();
            Assert.AreEqual( MultipleStepEffectorExecutionState.Paused, effector.State );
            // While the effector is paused, this update produces no step.
            simulation.Update();

            effector.Resume();
            simulation.Update();
            simulation.Update();
            // The rejected second action never replaced the first one.
            Assert.AreSame( action, effector.ExecutingAction );

            effector.Stop();
            simulation.Update();
            // Stopping clears the executing action and returns the effector to Idle; the extra
            // update adds no further step.
            simulation.Update();

            Assert.AreEqual( MultipleStepEffectorExecutionState.Idle, effector.State );
            Assert.IsNull( effector.ExecutingAction );
            CollectionAssert.AreEqual( new[] { "started", "stepped", "failed", "paused", "resumed", "stepped", "stopped" }, log );
        }
    }
}
