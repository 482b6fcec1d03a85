/*
 * Checks the deferred behaviour of the event-raising HashSet: Add and Remove calls queue changes
 * that Contains and the event lists only see after simulation.Update(). Each test starts from an
 * empty set whose Added, Removed and Emptied handlers push into three lists. ClearEventLists
 * resets those lists between phases, so assertions count only events from the latest update. The
 * tests cover single and repeated adds, removals, add and remove of the same item in one tick, and
 * the emptied notification.
 */
using System.Linq;
using System.Collections.Generic;

using ION.Collections;

using NUnit.Framework;

using ION.Meta;

namespace ION.Collections.UnitTests
{    
    [TestFixture]
    public class HashSetTest
    {
        /// <summary>
        /// Reference type with no equality override, so any two instances are distinct set members;
        /// the parameterless constructor takes a fresh name from NameGenerator.
        /// </summary>
        sealed class Dummy
        {
            public readonly string Name;

            public Dummy() : this(NameGenerator.GetNewName()) { }
            public Dummy(string name)
            {
                Name = name;
            }
        }

        /// <summary>
        /// The tests rely on each Update call applying the changes queued since the previous one
        /// and raising their events.
        /// </summary>
        Simulation simulation = Simulation.Instance;

        /// <summary>
        /// Handlers insert at the front, so the newest events come first; no test depends on this
        /// order.
        /// </summary>
        LinkedList<IAddedEvent<Dummy>> ValueAddedEvents = new LinkedList<IAddedEvent<Dummy>>();
        LinkedList<IRemovedEvent<Dummy>> ValueRemovedEvents = new LinkedList<IRemovedEvent<Dummy>>();

        LinkedList<IEmptiedEvent> CollectionEmptiedEvents = new LinkedList<IEmptiedEvent>();
        
        HashSet<Dummy> hashset;

        Dummy dummy;

        /// <summary>
        /// Called after a setup Update so that later counts include only events from the step under
        /// test.
        /// </summary>
        public void ClearEventLists()
        {
            ValueAddedEvents.Clear();
            ValueRemovedEvents.Clear();
            CollectionEmptiedEvents.Clear();
        }

        [SetUp]
        public void Init()
        {
            hashset = new HashSet<Dummy>();
            dummy = new Dummy();

            hashset.Added += evt => ValueAddedEvents.AddFirst(evt);
            hashset.Removed += evt => ValueRemovedEvents.AddFirst(evt);            
            hashset.Emptied += evt => CollectionEmptiedEvents.AddFirst(evt);

            // Flushes any pending work before the test, then discards whatever events that
            // produced.
            simulation.Update();

            ClearEventLists();
        }


        [Test]
        public void AddSingleTest()
        {
            Assert.IsFalse(hashset.Contains(dummy));
            hashset.Add(dummy);
            // Still false here, because the add stays queued until the next Update.
            Assert.IsFalse(hashset.Contains(dummy));
            simulation.Update();
            Assert.IsTrue(hashset.Contains(dummy));
            Assert.AreEqual(dummy, ValueAddedEvents.Single().Item);
        }

        [Test]
        public void AddSameTwiceTest()
        {
            Assert.IsFalse(hashset.Contains(dummy));
            hashset.Add(dummy);
            // A second Add of the same item in the same tick still yields only one Added event.
            hashset.Add(dummy);
            Assert.IsFalse(hashset.Contains(dummy));
            simulation.Update();
            Assert.IsTrue(hashset.Contains(dummy));
            Assert.AreEqual(dummy, ValueAddedEvents.Single().Item);
        }

        [Test]
        public void AddExistingTest()
        {
            hashset.Add(dummy);
            simulation.Update();
            Assert.IsTrue(hashset.Contains(dummy));
            ClearEventLists();
            hashset.Add(dummy);
            simulation.Update();
            // Adding an item the set already holds raises no Added event.
            Assert.AreEqual(0, ValueAddedEvents.Count);
        }

        [Test]
        public void RemoveSingleValidTest()
        {
            hashset.Add(dummy);
            simulation.Update();
            ClearEventLists();

            Assert.IsTrue(hashset.Contains(dummy));
            hashset.Remove(dummy);
            // Removal is also deferred: the item stays in the set and no Removed event is raised
            // yet.
            Assert.IsTrue(hashset.Contains(dummy));
            Assert.AreEqual(0, ValueRemovedEvents.Count);
            simulation.Update();
            Assert.IsFalse(hashset.Contains(dummy));

            Assert.AreSame(dummy, ValueRemovedEvents.Single().Item);
        }
        
        [Test]
        public void RemoveMultipleValidTest()
        {
            var dummy2 = new Dummy();
            hashset.Add(dummy);
            hashset.Add(dummy2);
            simulation.Update();
            ClearEventLists();
            Assert.IsTrue(hashset.Contains(dummy));
            Assert.IsTrue(hashset.Contains(dummy2));

            hashset.Remove(dummy);
            hashset.Remove(dummy2);
            Assert.IsTrue(hashset.Contains(dummy));
            Assert.IsTrue(hashset.Contains(dummy2));
            Assert.IsEmpty(ValueRemovedEvents);
            simulation.Update();
            Assert.IsFalse(hashset.Contains(dummy));
            Assert.IsFalse(hashset.Contains(dummy2));

            Assert.AreEqual(2, ValueRemovedEvents.Count);
            Assert.IsTrue(ValueRemovedEvents.Any(evt => evt.Item == dummy));
            Assert.IsTrue(ValueRemovedEvents.Any(evt => evt.Item == dummy2));
        }

        [Test]
        public void AddRemoveSameNotContainedItemTest()
        {
            hashset.Add(dummy);
            // For Add then Remove of an absent item in one tick, the test expects the item to end
            // up contained, with only an Added event.
            hashset.Remove(dummy);
            Assert.IsFalse(hashset.Contains(dummy));
            simulation.Update();
            Assert.IsTrue(hashset.Contains(dummy));

            Assert.AreSame(dummy, ValueAddedEvents.Single().Item);
            Assert.AreEqual(0, ValueRemovedEvents.Count);
        }

        [Test]
        public void Test()
        {
            hashset.Add(dummy);
            simulation.Update();
            ClearEventLists();
            Assert.IsTrue(hashset.Contains(dummy));
            // For an item already present, Add then Remove in one tick ends in removal with no
            // Added event.
            hashset.Add(dummy);
            hashset.Remove(dummy);
            simulation.Update();
            Assert.IsFalse(hashset.Contains(dummy));

            Assert.AreSame(dummy, ValueRemovedEvents.Single().Item);
            Assert.AreEqual(0, ValueAddedEvents.Count);
        }

        [Test]
        public void EmptiedEventTest()
        {
            hashset.Add(dummy);
            simulation.Update();
            ClearEventLists();
            Assert.IsTrue(hashset.Contains(dummy));
            Assert.AreEqual(1, hashset.Count);
            // Removing the only item should raise one Emptied event alongside the Removed event.
            hashset.Remove(dummy);            
            simulation.Update();

            Assert.IsFalse(hashset.Contains(dummy));

            Assert.AreEqual(dummy, ValueRemovedEvents.Single().Item);
            Assert.AreEqual(0, ValueAddedEvents.Count);
            Assert.AreEqual(1, CollectionEmptiedEvents.Count);
        }
    }
}
