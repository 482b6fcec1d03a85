/*
 * Tests the ION.Collections Dictionary. Queued Add, Remove and indexer writes change neither its
 * contents nor its events until the shared Simulation runs Update. Init builds a fresh dictionary
 * and dummy and subscribes handlers that push each raised event into one of the linked lists. It
 * then runs Update and clears the lists. Each test queues operations and checks that nothing has
 * changed yet. It then calls Update and checks the final contents and exactly which key, value,
 * pair and emptied events were raised.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ION.Meta;

using NUnit.Framework;

namespace ION.Collections.UnitTests
{
    [TestFixture]
    public class DictionaryTest
    {
        /// <summary>
        /// The same Simulation instance is used by every test; its Update is the point where the
        /// dictionary's queued changes are applied and their events raised.
        /// </summary>
        private Simulation simulation = Simulation.Instance;
        
        /// <summary>
        /// Both fields are replaced by Init before each test, so no test sees another test's
        /// dictionary or dummy.
        /// </summary>
        private Dictionary<string, DictionaryTest.Dummy> dictionary;
        private DictionaryTest.Dummy dummy;

        /// <summary>
        /// One list per event kind. The handlers use AddFirst, so the newest event is at the front,
        /// but the assertions use only Single, Any and Count and do not depend on order.
        /// </summary>
        LinkedList<IAddedEvent<DictionaryTest.Dummy>> ValueAddedEvents = new LinkedList<IAddedEvent<DictionaryTest.Dummy>>();
        LinkedList<IRemovedEvent<DictionaryTest.Dummy>> ValueRemovedEvents = new LinkedList<IRemovedEvent<DictionaryTest.Dummy>>();
        LinkedList<IAddedEvent<string>> KeyAddedEvents = new LinkedList<IAddedEvent<string>>();
        LinkedList<IRemovedEvent<string>> KeyRemovedEvents = new LinkedList<IRemovedEvent<string>>();
        LinkedList<IAddedEvent<KeyValuePair<string, DictionaryTest.Dummy>>> PairAddedEvents = new LinkedList<IAddedEvent<KeyValuePair<string, DictionaryTest.Dummy>>>();
        LinkedList<IRemovedEvent<KeyValuePair<string, DictionaryTest.Dummy>>> PairRemovedEvents = new LinkedList<IRemovedEvent<KeyValuePair<string, DictionaryTest.Dummy>>>();
        LinkedList<IEmptiedEvent> CollectionEmptiedEvents = new LinkedList<IEmptiedEvent>();

        /// <summary>
        /// Tests call this after a setup Update so that only events from the step under test are
        /// left to assert on.
        /// </summary>
        public void ClearEventLists()
        {
            ValueAddedEvents.Clear();
            ValueRemovedEvents.Clear();
            KeyAddedEvents.Clear();
            KeyRemovedEvents.Clear();
            PairAddedEvents.Clear();
            PairRemovedEvents.Clear();
            CollectionEmptiedEvents.Clear();
        }

        /// <summary>
        /// NUnit runs this before every test, giving each one a fresh dictionary with its handlers
        /// attached.
        /// </summary>
        [SetUp]
        public void Init()
        {
            dictionary = new Dictionary<string, DictionaryTest.Dummy>();
            dummy = new DictionaryTest.Dummy();

            // Key, value and pair events are recorded separately. The pair Added and Removed
            // events are reached through the ICollection of KeyValuePair interface, which is why
            // the dictionary is cast for those two subscriptions.
            dictionary.ValueAdded += evt => ValueAddedEvents.AddFirst(evt);
            dictionary.ValueRemoved += evt => ValueRemovedEvents.AddFirst(evt);
            dictionary.KeyAdded += evt => KeyAddedEvents.AddFirst(evt);
            dictionary.KeyRemoved += evt => KeyRemovedEvents.AddFirst(evt);
            ((ICollection<KeyValuePair<string, DictionaryTest.Dummy>>)dictionary).Added += evt => PairAddedEvents.AddFirst(evt);
            ((ICollection<KeyValuePair<string, DictionaryTest.Dummy>>)dictionary).Removed += evt => PairRemovedEvents.AddFirst(evt);
            dictionary.Emptied += evt => CollectionEmptiedEvents.AddFirst(evt);

            // Applies anything queued so far. The ClearEventLists call that follows discards
            // whatever events this Update raised, so each test starts from empty lists.
            simulation.Update();

            ClearEventLists();
        }

        #region Additions

        /// <summary>
        /// A single Add should take effect only at Update and raise exactly one value, key and pair
        /// event carrying the dummy and its name.
        /// </summary>
        [Test]
        public void AddSingleTest()
        {
            /* check the test setup */
            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));

            /* append to the dictionary and see when all takes effect */
            dictionary.Add(dummy.Name, dummy);
            // The Add is only queued, so the key is still absent here.
            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));

            simulation.Update();

            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));
            Assert.IsTrue(dictionary.ContainsValue(dummy));
            Assert.AreSame(dummy, dictionary[dummy.Name]);
            // Single fails if there are zero or several events, so these checks also prove each
            // event fired exactly once.
            Assert.AreEqual(dummy, ValueAddedEvents.Single().Item);
            Assert.AreEqual(dummy.Name, KeyAddedEvents.Single().Item);
            Assert.AreEqual(dummy.Name, PairAddedEvents.Single().Item.Key);
            Assert.AreEqual(dummy, PairAddedEvents.Single().Item.Value);
        }

        /// <summary>
        /// Two Adds with the same key are queued within one update. The first one queued wins, and
        /// the second is dropped without raising any event.
        /// </summary>
        [Test]
        public void AddTwoSameNameTest()
        {
            DictionaryTest.Dummy dummy2 = new DictionaryTest.Dummy(dummy.Name);
            Assert.AreEqual(dummy.Name, dummy2.Name);

            /* check the test setup */
            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));
            Assert.IsFalse(dictionary.ContainsKey(dummy2.Name));

            /* append to the dictionary and see when all takes effect */
            dictionary.Add(dummy.Name, dummy);
            // Queuing the duplicate key does not throw here, because the dictionary has not
            // changed yet.
            dictionary.Add(dummy2.Name, dummy2);
            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));
            Assert.IsFalse(dictionary.ContainsKey(dummy2.Name));

            simulation.Update();

            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));
            Assert.IsTrue(dictionary.ContainsValue(dummy));
            // dummy2 has the same name but is a different object, so this checks that it was not
            // stored alongside or in place of dummy.
            Assert.IsFalse(dictionary.ContainsValue(dummy2));
            Assert.AreSame(dummy, dictionary[dummy.Name]);
            Assert.AreEqual(dummy, ValueAddedEvents.Single().Item);
            Assert.AreEqual(dummy.Name, KeyAddedEvents.Single().Item);
            Assert.AreEqual(dummy.Name, PairAddedEvents.Single().Item.Key);
            Assert.AreEqual(dummy, PairAddedEvents.Single().Item.Value);
        }

        /// <summary>
        /// An Add for a key that is already committed must leave the stored value unchanged and
        /// raise no added events.
        /// </summary>
        [Test]
        public void AddExistingNameTest()
        {
            /* check the test setup */
            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));

            /* perform an add and finish the changeset */
            dictionary.Add(dummy.Name, dummy);
            simulation.Update();

            // Only the value and pair lists are cleared here, because only those are asserted on
            // after the failed Add.
            ValueAddedEvents.Clear();
            PairAddedEvents.Clear();

            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));
            DictionaryTest.Dummy invalidDummy = new DictionaryTest.Dummy(dummy.Name);

            /* perform an add that should fail and see if we were successful */
            dictionary.Add(dummy.Name, invalidDummy);
            simulation.Update();

            // Reference identity shows the original object survived the rejected Add.
            Assert.AreSame(dictionary[dummy.Name], dummy);
            Assert.IsFalse(dictionary.ContainsValue(invalidDummy));
            Assert.IsEmpty(ValueAddedEvents);
            Assert.IsEmpty(PairAddedEvents);
        }

        #endregion

        #region Removals

        /// <summary>
        /// A Remove is deferred like an Add. The key stays present, and no removed events appear,
        /// until Update runs.
        /// </summary>
        [Test]
        public void RemoveSingleValidTest()
        {
            /* setup the test */
            dictionary.Add(dummy.Name, dummy);
            simulation.Update();

            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));

            /* remove the single key pair list */
            dictionary.Remove(dummy.Name);
            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));
            Assert.AreEqual(0, ValueRemovedEvents.Count);
            Assert.AreEqual(0, PairRemovedEvents.Count);

            simulation.Update();

            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));
            // The pair removed event carries both the key and the removed value, checked here by
            // reference.
            Assert.AreSame(dummy, ValueRemovedEvents.Single().Item);
            Assert.AreSame(dummy.Name, PairRemovedEvents.Single().Item.Key);
            Assert.AreSame(dummy, PairRemovedEvents.Single().Item.Value);
            // Repeats the key check of the line above using value equality instead of reference
            // identity.
            Assert.AreEqual(dummy.Name, PairRemovedEvents.Single().Item.Key);
        }

        /// <summary>
        /// Two Removes are queued in the same update; both should apply together at Update.
        /// </summary>
        [Test]
        public void RemoveMultipleValidTest()
        {
            DictionaryTest.Dummy dummy2 = new DictionaryTest.Dummy();

            /* setup the test */
            dictionary.Add(dummy.Name, dummy);
            dictionary.Add(dummy2.Name, dummy2);
            simulation.Update();

            // Drops the added events from the setup Update so the counts below cover only the
            // removals.
            ClearEventLists();

            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));
            Assert.IsTrue(dictionary.ContainsKey(dummy2.Name));

            /* remove both key pairs */
            dictionary.Remove(dummy.Name);
            dictionary.Remove(dummy2.Name);
            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));
            Assert.IsTrue(dictionary.ContainsKey(dummy2.Name));
            Assert.IsEmpty(ValueRemovedEvents);
            Assert.IsEmpty(PairRemovedEvents);

            simulation.Update();

            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));
            Assert.IsFalse(dictionary.ContainsValue(dummy));
            Assert.IsFalse(dictionary.ContainsKey(dummy2.Name));
            Assert.IsFalse(dictionary.ContainsValue(dummy2));

            // Exactly two of each removed event kind are expected, one per removed pair.
            Assert.AreEqual(2, KeyRemovedEvents.Count);
            Assert.IsTrue(KeyRemovedEvents.Any(evt => evt.Item == dummy.Name));
            Assert.IsTrue(KeyRemovedEvents.Any(evt => evt.Item == dummy2.Name));
            Assert.AreEqual(2, ValueRemovedEvents.Count);
            Assert.IsTrue(ValueRemovedEvents.Any(evt => evt.Item == dummy));
            Assert.IsTrue(ValueRemovedEvents.Any(evt => evt.Item == dummy2));
            Assert.AreEqual(2, PairRemovedEvents.Count);
            // Key == compares strings by value. Value == compares Dummy references, since Dummy
            // does not overload ==.
            Assert.IsTrue(PairRemovedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummy.Name && evt.Item.Value == dummy; } ));
            Assert.IsTrue(PairRemovedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummy2.Name && evt.Item.Value == dummy2; } ));
        }

        #endregion

        #region Indexed Setter

        /// <summary>
        /// Writing through the indexer to a missing key behaves like Add. It is deferred until
        /// Update and raises added events for the key, the value and the pair.
        /// </summary>
        [Test]
        public void SetSingleNotExistingTest()
        {
            dictionary[dummy.Name] = dummy;
            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));

            simulation.Update();

            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));
            Assert.AreSame(dummy, dictionary[dummy.Name]);
            Assert.AreEqual(dummy, ValueAddedEvents.Single().Item);
            Assert.AreEqual(dummy.Name, KeyAddedEvents.Single().Item);
            Assert.AreEqual(dummy.Name, PairAddedEvents.Single().Item.Key);
            Assert.AreEqual(dummy, PairAddedEvents.Single().Item.Value);
        }

        /// <summary>
        /// Writing through the indexer to a committed key replaces its value. A value added event
        /// and a pair added event are raised for the new value, but no key added event is raised
        /// because the key already existed.
        /// </summary>
        [Test]
        public void SetSingleExistingTest()
        {
            dictionary[dummy.Name] = dummy;
            simulation.Update();

            ClearEventLists();
            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));

            // dummy2 shares dummy's name, so this write targets the existing key.
            DictionaryTest.Dummy dummy2 = new DictionaryTest.Dummy(dummy.Name);
            Assert.AreEqual(dummy.Name, dummy2.Name);

            dictionary[dummy2.Name] = dummy2;
            simulation.Update();

            Assert.IsTrue(dictionary.ContainsKey(dummy2.Name));
            Assert.AreSame(dummy2, dictionary[dummy2.Name]);
            Assert.AreEqual(dummy2, ValueAddedEvents.Single().Item);
            Assert.IsEmpty(KeyAddedEvents);
            Assert.AreEqual(dummy2.Name, PairAddedEvents.Single().Item.Key);
            Assert.AreEqual(dummy2, PairAddedEvents.Single().Item.Value);
        }

        /// <summary>
        /// Two indexer writes to different keys in one update should both apply, raising two of
        /// each added event.
        /// </summary>
        [Test]
        public void SetMultipleNotConflictingTest()
        {
            DictionaryTest.Dummy dummy2 = new DictionaryTest.Dummy();
            // The default constructor's generated names are assumed distinct here; this assertion
            // checks that before relying on it.
            Assert.IsTrue(dummy.Name != dummy2.Name);

            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));
            Assert.IsFalse(dictionary.ContainsKey(dummy2.Name));

            dictionary[dummy.Name] = dummy;
            dictionary[dummy2.Name] = dummy2;

            simulation.Update();

            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));
            Assert.IsTrue(dictionary.ContainsKey(dummy2.Name));

            Assert.AreEqual(2, ValueAddedEvents.Count);
            Assert.IsTrue(ValueAddedEvents.Any(evt => evt.Item == dummy));
            Assert.IsTrue(ValueAddedEvents.Any(evt => evt.Item == dummy2));

            Assert.AreEqual(2, KeyAddedEvents.Count);
            Assert.IsTrue(KeyAddedEvents.Any(evt => evt.Item == dummy.Name));
            Assert.IsTrue(KeyAddedEvents.Any(evt => evt.Item == dummy2.Name));

            Assert.AreEqual(2, PairAddedEvents.Count);
            Assert.IsTrue(PairAddedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummy.Name && evt.Item.Value == dummy; }));
            Assert.IsTrue(PairAddedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummy2.Name && evt.Item.Value == dummy2; }));
        }

        /// <summary>
        /// Two indexer writes to the same new key within one update behave like duplicate Adds.
        /// Only the first, dummy, is stored and reported, in contrast to SetSingleExistingTest,
        /// where a write to an already committed key replaces the value.
        /// </summary>
        [Test]
        public void SetMultipleConflictingTest()
        {
            DictionaryTest.Dummy dummy2 = new DictionaryTest.Dummy(dummy.Name);
            Assert.IsTrue(dummy.Name == dummy2.Name);

            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));

            dictionary[dummy.Name] = dummy;
            dictionary[dummy2.Name] = dummy2;

            simulation.Update();

            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));

            Assert.AreEqual(1, ValueAddedEvents.Count);
            Assert.IsTrue(ValueAddedEvents.Any(evt => evt.Item == dummy));
            Assert.IsFalse(ValueAddedEvents.Any(evt => evt.Item == dummy2));

            Assert.AreEqual(1, KeyAddedEvents.Count);
            Assert.IsTrue(KeyAddedEvents.Any(evt => evt.Item == dummy.Name));

            Assert.AreEqual(1, PairAddedEvents.Count);
            Assert.IsTrue(PairAddedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummy.Name && evt.Item.Value == dummy; }));
            Assert.IsFalse(PairAddedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummy2.Name && evt.Item.Value == dummy2; }));
        }

        #endregion

        /// <summary>
        /// Queues six operations against three committed pairs and applies them all in one Update.
        /// The operations are a valid and an invalid Add, a valid and an invalid Remove, and an
        /// indexer write to a new key and to an existing key.
        /// </summary>
        [Test]
        public void AddRemoveSetMultipleTest()
        {
            DictionaryTest.Dummy dummy2 = new DictionaryTest.Dummy();
            DictionaryTest.Dummy dummy3 = new DictionaryTest.Dummy();

            dictionary.Add(dummy.Name, dummy);
            dictionary.Add(dummy2.Name, dummy2);
            dictionary.Add(dummy3.Name, dummy3);
            simulation.Update();
            ClearEventLists();

            Assert.AreSame(dummy, dictionary[dummy.Name]);
            Assert.AreSame(dummy2, dictionary[dummy2.Name]);
            Assert.AreSame(dummy3, dictionary[dummy3.Name]);

            DictionaryTest.Dummy dummyAddValid = new DictionaryTest.Dummy();
            // Reuses dummy3's committed name, so this Add is expected to be rejected.
            DictionaryTest.Dummy dummyAddInvalid = new DictionaryTest.Dummy(dummy3.Name);

            DictionaryTest.Dummy dummyRemoveValid = dummy;
            // This dummy was never added, so removing its name should do nothing and raise
            // nothing.
            DictionaryTest.Dummy dummyRemoveInvalid = new DictionaryTest.Dummy();

            DictionaryTest.Dummy dummySetNew = new DictionaryTest.Dummy();
            // Shares dummy2's name, so the indexer write below replaces dummy2's value.
            DictionaryTest.Dummy dummySetChange = new DictionaryTest.Dummy(dummy2.Name);

            Assert.IsFalse(dictionary.ContainsKey(dummyAddValid.Name));
            Assert.IsTrue(dictionary.ContainsKey(dummyAddInvalid.Name));
            Assert.IsTrue(dictionary.ContainsKey(dummyRemoveValid.Name));
            Assert.IsFalse(dictionary.ContainsKey(dummyRemoveInvalid.Name));
            Assert.IsFalse(dictionary.ContainsKey(dummySetNew.Name));
            Assert.IsTrue(dictionary.ContainsKey(dummySetChange.Name));
            // Confirms that dummySetChange is not already the stored value, so the later AreSame
            // proves the replacement happened.
            Assert.AreNotSame(dummySetChange, dictionary[dummySetChange.Name]);

            dictionary.Add(dummyAddValid.Name, dummyAddValid);
            dictionary.Add(dummyAddInvalid.Name, dummyAddInvalid);

            dictionary.Remove(dummyRemoveValid.Name);
            dictionary.Remove(dummyRemoveInvalid.Name);

            dictionary[dummySetNew.Name] = dummySetNew;
            dictionary[dummySetChange.Name] = dummySetChange;

            simulation.Update();

            Assert.AreSame(dummyAddValid, dictionary[dummyAddValid.Name]);
            Assert.IsTrue(PairAddedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummyAddValid.Name && evt.Item.Value == dummyAddValid; } ));
            Assert.IsTrue(KeyAddedEvents.Any(evt => evt.Item == dummyAddValid.Name));
            Assert.IsTrue(ValueAddedEvents.Any(evt => evt.Item == dummyAddValid));

            // The key still maps to dummy3; the rejected Add raised no added event of any kind.
            Assert.AreNotSame(dummyAddInvalid, dictionary[dummyAddInvalid.Name]);
            Assert.IsFalse(PairAddedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummyAddInvalid.Name && evt.Item.Value == dummyAddInvalid; }));
            Assert.IsFalse(KeyAddedEvents.Any(evt => evt.Item == dummyAddInvalid.Name));
            Assert.IsFalse(ValueAddedEvents.Any(evt => evt.Item == dummyAddInvalid));

            Assert.IsFalse(dictionary.ContainsKey(dummyRemoveValid.Name));
            Assert.IsTrue(PairRemovedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummyRemoveValid.Name && evt.Item.Value == dummyRemoveValid; }));
            Assert.IsTrue(KeyRemovedEvents.Any(evt => evt.Item == dummyRemoveValid.Name));
            Assert.IsTrue(ValueRemovedEvents.Any(evt => evt.Item == dummyRemoveValid));

            // Removing an absent key must not fire removed events.
            Assert.IsFalse(PairRemovedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummyRemoveInvalid.Name && evt.Item.Value == dummyRemoveInvalid; }));
            Assert.IsFalse(KeyRemovedEvents.Any(evt => evt.Item == dummyRemoveInvalid.Name));
            Assert.IsFalse(ValueRemovedEvents.Any(evt => evt.Item == dummyRemoveInvalid));

            Assert.AreSame(dummySetNew, dictionary[dummySetNew.Name]);
            Assert.IsTrue(PairAddedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummySetNew.Name && evt.Item.Value == dummySetNew; }));
            Assert.IsTrue(KeyAddedEvents.Any(evt => evt.Item == dummySetNew.Name));
            Assert.IsTrue(ValueAddedEvents.Any(evt => evt.Item == dummySetNew));

            Assert.AreSame(dummySetChange, dictionary[dummySetChange.Name]);
            Assert.IsTrue(PairAddedEvents.Any(evt => { var pair = evt.Item; return pair.Key == dummySetChange.Name && evt.Item.Value == dummySetChange; }));
            // Replacing the value under an existing key raises no key added event. It does raise a
            // value added event for the new value and a value removed event for the old value,
            // dummy2.
            Assert.IsFalse(KeyAddedEvents.Any(evt => evt.Item == dummySetChange.Name));
            Assert.IsTrue(ValueAddedEvents.Any(evt => evt.Item == dummySetChange));
            Assert.IsTrue(ValueRemovedEvents.Any(evt => evt.Item == dummy2));
        }

        /// <summary>
        /// Removing the only element should raise the Emptied event once, along with the usual
        /// value removed event.
        /// </summary>
        [Test]
        public void EmptiedEventTest()
        {
            /* setup the test case */
            dictionary.Add(dummy.Name, dummy);
            simulation.Update();
            ClearEventLists();

            Assert.IsTrue(dictionary.ContainsKey(dummy.Name));
            // The count of 1 confirms that this Remove leaves the dictionary empty.
            Assert.AreEqual(1, dictionary.Count);

            /* remove the only added element from the dictionary then test it */
            dictionary.Remove(dummy.Name);
            simulation.Update();

            Assert.IsFalse(dictionary.ContainsKey(dummy.Name));
            Assert.AreEqual(dummy, ValueRemovedEvents.Single().Item);
            Assert.AreEqual(0, ValueAddedEvents.Count);
            Assert.AreEqual(1, CollectionEmptiedEvents.Count);
        }

        #region UnitTest.Dummy

        /// <summary>
        /// Holds a read-only Name that the tests use as the dictionary key. Dummies created with
        /// the same name collide on that key, while their references stay distinct for AreSame
        /// checks.
        /// </summary>
        private sealed class Dummy
        {
            public readonly string Name;

            /// <summary>
            /// Takes a generated name; the tests assert where they depend on two generated names
            /// differing.
            /// </summary>
            public Dummy() : this(NameGenerator.GetNewName()) { }

            /// <summary>
            /// Takes the given name as is, which lets a test create a second object under an
            /// existing key.
            /// </summary>
            public Dummy(string name)
            {
                Name = name;
            }
        }

        #endregion
    }
}
