/*
 * Checks ION.Meta rules through small elements and collections. It covers how joined requests
 * share a rejection, when an event raised outside a step is handled, how an event handler is
 * removed, that a step whose work throws is not replayed, and how a dictionary behaves through its
 * pair-collection interface. Each test queues requests and then runs Simulation.Instance.Update,
 * the point where the queued changes take effect.
 */
using System;
using System.Collections.Generic;

using ION.Collections;
using ION.Meta;

using NUnit.Framework;

namespace ION.Meta.UnitTests
{
    /// <summary>
    /// Rules of ION.Meta that the collection tests of 004 do not reach.
    /// </summary>
    [TestFixture]
    public class IONMetaTest
    {
        sealed class DummyElement : Element { }

        sealed class DummyEvent : Event { }

        sealed class FailingElement : Element
        {
            /// <summary>
            /// OnCreated increments this counter and then throws every time, so the test can see
            /// whether a failed creation is retried.
            /// </summary>
            public int creations;

            protected override void OnCreated()
            {
                creations++;
                throw new InvalidOperationException( "creation fails" );
            }
        }

        int addedCount;

        /// <summary>
        /// A named method is used so that two delegates created separately for it compare equal.
        /// </summary>
        void OnAdded( IAddedEvent<string> evt )
        {
            addedCount++;
        }

        /// <summary>
        /// A request rejected by its mediator: the second Add of one key in one step.
        /// </summary>
        static Request RejectedRequest()
        {
            // A fresh dictionary on each call keeps every rejected request independent of the
            // others.
            var dictionary = new ION.Collections.Dictionary<string, int>();
            dictionary.Add( "key", 1 );
            return dictionary.Add( "key", 2 );
        }

        [Test]
        public void JoinRejectsTogetherWithEachListedRequest()
        {
            var single = new ION.Collections.HashSet<string>();
            // Joined to a rejected request, the add of "a" is rejected as well, so the set stays
            // empty.
            single.Add( "a" ).Join( RejectedRequest() );

            var several = new ION.Collections.HashSet<string>();
            // With several requests listed, one rejection rejects them all: neither "a" nor "b" is
            // added.
            several.Add( "a" ).Join( RejectedRequest(), several.Add( "b" ) );

            var accepted = new ION.Collections.HashSet<string>();
            // Both requests are accepted, so both elements land and the count is 2.
            accepted.Add( "a" ).Join( accepted.Add( "b" ) );

            Simulation.Instance.Update();

            Assert.AreEqual( 0, single.Count );
            Assert.AreEqual( 0, several.Count );
            Assert.AreEqual( 2, accepted.Count );
        }

        [Test]
        public void EventRaisedBetweenUpdatesIsHandledAtOnce()
        {
            var element = new DummyElement();
            var handled = 0;
            element.EventHandlers.Add<Event>( evt => handled += evt is DummyEvent ? 1 : 0 );
            Simulation.Instance.Update();

            // Raised after the element exists, the event reaches the handler at once, without
            // waiting for the next Update.
            element.Raise( new DummyEvent() );

            Assert.AreEqual( 1, handled );
            Assert.AreEqual( ElementStatus.Existing, element.Status );
        }

        [Test]
        public void HandlerRemovedByAnEqualDelegate()
        {
            var set = new ION.Collections.HashSet<string>();
            set.Added += new Action<IAddedEvent<string>>( OnAdded );
            // Delegate equality compares target and method, so this separate instance removes the
            // handler added just above.
            set.Added -= new Action<IAddedEvent<string>>( OnAdded );
            // The counter is a fixture field, so it is reset before the count the test relies on.
            addedCount = 0;

            set.Add( "a" );
            Simulation.Instance.Update();

            Assert.AreEqual( 0, addedCount );
        }

        [Test]
        public void RequestsOfAFailedStepAreNotExecutedAgain()
        {
            var element = new FailingElement();
            Simulation.Instance.Update();
            // The test expects this second update not to run the failed creation again, so
            // creations stays at 1.
            Simulation.Instance.Update();

            Assert.AreEqual( 1, element.creations );
        }

        [Test]
        public void DictionaryCopyToAndRemoveOfAPair()
        {
            var dictionary = new ION.Collections.Dictionary<string, int>();
            dictionary.Add( "key", 1 );
            Simulation.Instance.Update();
            // The cast reaches the pair-level CopyTo and Remove members of the collection
            // interface.
            var pairs = (ION.Collections.ICollection<KeyValuePair<string, int>>)dictionary;

            var array = new KeyValuePair<string, int>[ 1 ];
            pairs.CopyTo( array, 0 );
            Assert.AreEqual( new KeyValuePair<string, int>( "key", 1 ), array[ 0 ] );

            // A pair whose value differs from the stored one yields Request.InvalidRequest and
            // removes nothing.
            Assert.AreSame( Request.InvalidRequest, pairs.Remove( new KeyValuePair<string, int>( "key", 2 ) ) );
            Simulation.Instance.Update();
            Assert.IsTrue( dictionary.ContainsKey( "key" ) );
        }
    }
}
