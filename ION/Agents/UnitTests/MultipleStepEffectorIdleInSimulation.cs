/*
 * Checks how a MultipleStepEffector reacts to requests while it is in the Idle state. SetUp builds
 * a fresh agent and effector, subscribes handlers that set flags or record ActionFailed events,
 * clears them, and runs one update. Requests such as Start, Stop, Pause, Resume and Execute are
 * queued, and they change State or raise events only on the next simulation.Update. From Idle,
 * only the first Start of an accepted action type takes effect. Stop, Pause and Resume are ignored
 * without events, while a second Start with a different action, or an action of the wrong type, is
 * reported through ActionFailed.
 */
using System;
using System.Collections.Generic;
using ION.Meta;
using NUnit.Framework;

namespace ION.Agents.UnitTests
{
    [TestFixture]
    public class MultipleStepEffectorIdleInSimulation
    {
        /// <summary>
        /// Action type the effector under test is generic over and accepts.
        /// </summary>
        class MyAction : Action { }

        /// <summary>
        /// Action type that is not MyAction, used to make the effector report a failure.
        /// </summary>
        class MyOtherAction : Action { }

        /// <summary>
        /// The constructor gives each effector a fresh name and binds it to the agent passed in.
        /// </summary>
        class MyMultipleStepEffector : MultipleStepEffector<MyAction>
        {
            public MyMultipleStepEffector(IAgent agent)
                : base(NameGenerator.GetNewName(), agent)
            {
            }
        }

        class MyAgent : Agent
        {
            /// <summary>
            /// Uses the base constructor that takes only a name, with no space argument.
            /// </summary>
            public MyAgent()
                : base(NameGenerator.GetNewName())
            {
            }
        }

        IAgent agent;
        MultipleStepEffector<MyAction> effector;
        MyAction actionA;
        MyAction actionB;
        /// <summary>
        /// Created once per fixture instance, unlike actionA and actionB, which are recreated in
        /// every SetUp.
        /// </summary>
        MyOtherAction otherAction = new MyOtherAction();

        /// <summary>
        /// Cached singleton, so every Update here also advances the global simulation shared with
        /// other fixtures.
        /// </summary>
        Simulation simulation = Simulation.Instance;

        /// <summary>
        /// Set to true by the handlers subscribed in Init; tests read them to learn which events
        /// fired.
        /// </summary>
        bool startedRaised = false;
        bool stoppedRaised = false;
        bool pausedRaised = false;
        bool resumedRaised = false;
        bool steppedRaised = false;
        /// <summary>
        /// Failures are appended in order, so First holds the earliest failure.
        /// </summary>
        LinkedList<IActionFailedEvent> actionFailedEvents = new LinkedList<IActionFailedEvent>();

        [SetUp]
        public void Init()
        {
            agent = new MyAgent();
            effector = new MyMultipleStepEffector(agent);

            // Each handler only flips its flag, so the tests can tell whether an event fired but
            // not how many times.
            effector.Started += startedEvent => startedRaised = true;
            effector.Stopped += stoppedEvent => stoppedRaised = true;
            effector.Paused += pausedEvent => pausedRaised = true;
            effector.Resumed += resumedEvent => resumedRaised = true;
            effector.Stepped += steppedEvent =>
            {
                steppedRaised = true;
            };
            ((IEffector)effector).ActionFailed += actionFailedEvent =>
            {
                actionFailedEvents.AddLast(actionFailedEvent);
            };

            // NUnit reuses one fixture instance for all tests, so flags and failures left by a
            // previous test must be cleared here.
            startedRaised = false;
            stoppedRaised = false;
            pausedRaised = false;
            resumedRaised = false;
            steppedRaised = false;
            actionFailedEvents.Clear();

            actionA = new MyAction();
            actionB = new MyAction();

            // Lets the new agent and effector finish initializing before the test body runs.
            simulation.Update();
        }

        [TearDown]
        public void TearDown()
        {
            // Queues a stop for any action still running; the two updates that follow let queued
            // requests be processed before the next SetUp.
            effector.Stop();

            simulation.Update();
            simulation.Update();
        }

        [Test]
        public void InitTest()
        {
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsNull(effector.ExecutingAction);
            Assert.IsFalse(startedRaised);
            Assert.IsFalse(stoppedRaised);
            Assert.IsFalse(pausedRaised);
            Assert.IsFalse(resumedRaised);
            Assert.IsFalse(steppedRaised);
            Assert.IsEmpty(actionFailedEvents);
        }

        [Test]
        public void MultipleStepEffectorConstructorTest()
        {
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsNull(effector.ExecutingAction);
        }

        // Start

        [Test]
        public void IdleStartTest()
        {
            // Start is only queued: until the update, ExecutingAction is not actionA and State
            // stays Idle.
            effector.Start(actionA);
            Assert.AreNotEqual(effector.ExecutingAction, actionA);
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            // The update applies the start, so the effector becomes Running and raises Started,
            // but the first step only comes on a later update.
            simulation.Update();
            Assert.AreEqual(effector.ExecutingAction, actionA);
            Assert.AreEqual(MultipleStepEffectorExecutionState.Running, effector.State);
            Assert.IsTrue(startedRaised);
            Assert.IsFalse(steppedRaised);
        }

        [Test]
        public void IdleInvalidStartTest()
        {
            // otherAction is not a MyAction, so after the update the effector stays Idle and the
            // failure is recorded against otherAction.
            effector.Execute(otherAction);
            simulation.Update();

            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsNotEmpty(actionFailedEvents);
            Assert.That(actionFailedEvents.First.Value.Action == otherAction);
        }

        // Stop

        [Test]
        public void IdleStopTrueTest()
        {
            // Stopping an idle effector changes nothing and raises no Stopped event, either before
            // or after the update.
            effector.Stop();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsFalse(stoppedRaised);
            simulation.Update();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsFalse(stoppedRaised);
        }

        [Test]
        public void IdleStopFalseTest()
        {
            // Passing a FailInfo to Stop behaves the same as a plain Stop while idle.
            FailInfo failInfo = new FailInfo();
            effector.Stop(failInfo);
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsFalse(stoppedRaised);
            simulation.Update();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsFalse(stoppedRaised);
        }

        // Pause

        [Test]
        public void IdlePauseTest()
        {
            // Pause while idle is ignored, and Paused is never raised.
            effector.Pause();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsFalse(pausedRaised);
            simulation.Update();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsFalse(pausedRaised);
        }

        // Resume

        [Test]
        public void IdleResumeTest()
        {
            // Resume while idle is ignored, and Resumed is never raised.
            effector.Resume();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsFalse(resumedRaised);
            simulation.Update();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsFalse(resumedRaised);
        }

        // Multiple Commands

        [Test]
        public void IdleStartStopPauseResumeRequestsTest()
        {
            FailInfo failInfo = new FailInfo();
            // Worked case: all ten requests arrive in one tick, and after the update actionA is
            // Running, only Started fired, and actionB is recorded as failed.
            effector.Start(actionA);
            effector.Start(actionB);
            effector.Stop();
            effector.Stop();
            effector.Stop(failInfo);
            effector.Stop(failInfo);
            effector.Pause();
            effector.Pause();
            effector.Resume();
            effector.Resume();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            // Failures are deferred like everything else, so nothing is recorded before the
            // update.
            Assert.IsEmpty(actionFailedEvents);
            simulation.Update();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Running, effector.State);
            Assert.AreEqual(actionA, effector.ExecutingAction);
            Assert.IsTrue(startedRaised);
            Assert.IsFalse(stoppedRaised);
            Assert.IsFalse(pausedRaised);
            Assert.IsFalse(resumedRaised);

            Assert.IsNotEmpty(actionFailedEvents);
            Assert.That(actionFailedEvents.First.Value.Action == actionB);
        }

        [Test]
        public void IdleMultipleStartsTest()
        {
            // Repeated starts of actionA and actionB still leave actionA running after the update.
            effector.Start(actionA);
            effector.Start(actionA);
            effector.Start(actionB);
            effector.Start(actionB);
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            simulation.Update();

            Assert.AreEqual(MultipleStepEffectorExecutionState.Running, effector.State);
            Assert.AreEqual(actionA, effector.ExecutingAction);
            Assert.IsTrue(startedRaised);
        }

        [Test]
        public void IdleStopPauseResumeRequestsTest()
        {
            FailInfo failInfo = new FailInfo();
            // With no Start among the requests, the effector stays Idle and raises none of the
            // stop, pause or resume events.
            effector.Stop();
            effector.Stop();
            effector.Stop(failInfo);
            effector.Stop(failInfo);
            effector.Pause();
            effector.Pause();
            effector.Resume();
            effector.Resume();

            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            simulation.Update();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsFalse(stoppedRaised);
            Assert.IsFalse(pausedRaised);
            Assert.IsFalse(resumedRaised);
        }

        [Test]
        public void IdleMultipleResumeRequestsTest()
        {
            // Two consecutive Resume requests still leave an idle effector unchanged.
            effector.Resume();
            effector.Resume();

            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            simulation.Update();
            Assert.AreEqual(MultipleStepEffectorExecutionState.Idle, effector.State);
            Assert.IsFalse(resumedRaised);
        }

        // Other Tests

        [Test]
        public void SteppedEventTest()
        {
            // Timeline: the first update only starts actionA, and Stepped first fires on the
            // second update.
            effector.Start(actionA);
            Assert.IsFalse(steppedRaised);
            simulation.Update();
            Assert.IsFalse(steppedRaised);
            simulation.Update();
            Assert.IsTrue(steppedRaised);
        }
    }
}
