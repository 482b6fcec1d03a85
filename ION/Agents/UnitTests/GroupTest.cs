/*
 * Tests Group behaviour inside the shared World and Simulation singletons. Each test builds
 * groups, and sometimes agents, memberships or tasks, under World.Instance spaces. It then calls
 * Simulation.Instance.Update, because new elements and additions only take effect on the next
 * update. NameGenerator gives every element a fresh name, so groups left in the shared SocialSpace
 * by earlier tests cannot collide. The checks cover hierarchy lookups (Children, Descendants),
 * upward event propagation, two-sided membership registration and Added events on collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ION.Meta;
using NUnit.Framework;
using ION.Collections;

namespace ION.Agents.UnitTests
{
    [TestFixture]
    public class GroupTest
    {
        /// <summary>
        /// Minimal Element subclass, used only as the element passed to the Task built in
        /// TasksTest.
        /// </summary>
        class DummyElement : Element { }

        /// <summary>
        /// Concrete Event subclass, so each test can raise distinct instances and check by
        /// reference which handlers received them.
        /// </summary>
        class DummyEvent : Event { }

        [Test]
        public void GroupConstructionTest()
        {
            string name = NameGenerator.GetNewName();
            Group group = new Group(name, World.Instance.SocialSpace);
            // A newly constructed group stays Initializing until the simulation processes it.
            Assert.That(group.Status == ElementStatus.Initializing);

            // The update moves the group to Existing and attaches it to its parent space.
            Simulation.Instance.Update();
            Assert.That(group.Status == ElementStatus.Existing);

            Assert.AreEqual(World.Instance.SocialSpace, group.Parent);
            Assert.AreEqual(name, group.Name);
            // A fresh group starts with every collection empty, including members, tasks,
            // properties and relations.
            Assert.AreEqual(0, group.Children.Count());
            Assert.AreEqual(0, group.Descendants.Count());
            Assert.AreEqual(0, group.Memberships.Count());
            Assert.AreEqual(0, group.Members.Count());
            Assert.AreEqual(0, group.Tasks.Count());
            Assert.AreEqual(0, group.Properties.Count());
            Assert.AreEqual(0, group.Relations.Count());
        }


        [Test]
        public void ChildrenTest()
        {
            Group parent = new Group(NameGenerator.GetNewName(), World.Instance.SocialSpace);
            Group son = new Group(NameGenerator.GetNewName(), parent);
            // Son only appears in parent.Children after this update has registered it.
            Simulation.Instance.Update();
            // Children can be queried both by name and by instance, and the name indexer returns
            // the same object.
            Assert.IsTrue(parent.Children.Contains(son.Name));
            Assert.AreSame(son, parent.Children[son.Name]);
            Assert.IsTrue(parent.Children.Contains(son));
            Assert.IsTrue(parent.Descendants.Contains(son));
        }

        [Test]
        public void DescendantsTest()
        {
            Group grandParent = new Group(NameGenerator.GetNewName(), World.Instance.SocialSpace);
            Group parent = new Group(NameGenerator.GetNewName(), grandParent);
            Group son1 = new Group(NameGenerator.GetNewName(), parent);
            // Builds a four-level chain: grandParent, then parent, then son1, then son2.
            Group son2 = new Group(NameGenerator.GetNewName(), son1);

            // One update registers all four groups, even though each was created with a
            // still-initializing parent.
            Simulation.Instance.Update();

            Assert.IsTrue(grandParent.Children.Contains(parent.Name));

            Assert.IsTrue(grandParent.Children.Contains(parent));
            Assert.IsTrue(grandParent.Descendants.Contains(parent));

            Assert.IsTrue(grandParent.Descendants.Contains(son1));
            Assert.IsTrue(grandParent.Descendants.Contains(son2));

            // Descendants excludes the group itself and its ancestors, and holds only groups below
            // it at any depth.
            Assert.IsFalse(parent.Descendants.Contains(parent));
            Assert.IsTrue(parent.Descendants.Contains(son1));
            Assert.IsTrue(parent.Descendants.Contains(son2));

            Assert.IsFalse(son1.Descendants.Contains(parent));
            Assert.IsFalse(son1.Descendants.Contains(son1));
            Assert.IsTrue(son1.Descendants.Contains(son2));
        }

        [Test]
        public void PropagateEventsToParentTest()
        {
            Group group1 = new Group(NameGenerator.GetNewName(), World.Instance.SocialSpace);
            LinkedList<Event> eventsOnGroup = new LinkedList<Event>();
            // Each handler is registered for the base Event type, so it also receives DummyEvent,
            // and it records every instance it sees.
            group1.EventHandlers.Add<Event>(evt => eventsOnGroup.AddFirst(evt));
            Group group1A = new Group(NameGenerator.GetNewName(), group1);
            LinkedList<Event> eventsOnGroupChild = new LinkedList<Event>();
            group1A.EventHandlers.Add<Event>(evt => eventsOnGroupChild.AddFirst(evt));
            Group group1A1 = new Group(NameGenerator.GetNewName(), group1A);
            LinkedList<Event> eventsOnGroupGrandChild1 = new LinkedList<Event>();
            group1A1.EventHandlers.Add<Event>(evt => eventsOnGroupGrandChild1.AddFirst(evt));
            Group group1A2 = new Group(NameGenerator.GetNewName(), group1A);
            LinkedList<Event> eventsOnGroupGrandChild2 = new LinkedList<Event>();
            group1A2.EventHandlers.Add<Event>(evt => eventsOnGroupGrandChild2.AddFirst(evt));

            // The hierarchy must exist before raising, or the events would have no parents to
            // reach.
            Simulation.Instance.Update();

            DummyEvent _event0 = new DummyEvent();
            DummyEvent _event1 = new DummyEvent();
            DummyEvent _event2 = new DummyEvent();
            DummyEvent _event3 = new DummyEvent();

            // Each group raises its own event, so the recipients show the direction in which
            // events travel.
            group1.Raise(_event0);
            group1A.Raise(_event1);
            group1A1.Raise(_event2);
            group1A2.Raise(_event3);

           // The root sees all four events, because an event travels from the raising group up
           // through every ancestor.
           Assert.IsTrue (eventsOnGroup.Contains(_event0));
           Assert.IsTrue (eventsOnGroup.Contains(_event1));
           Assert.IsTrue (eventsOnGroup.Contains(_event2));
           Assert.IsTrue (eventsOnGroup.Contains(_event3));

           // An event never travels downward: group1A does not see the event raised on its parent.
           Assert.IsFalse(eventsOnGroupChild.Contains(_event0));
           Assert.IsTrue (eventsOnGroupChild.Contains(_event1));
           Assert.IsTrue (eventsOnGroupChild.Contains(_event2));
           Assert.IsTrue (eventsOnGroupChild.Contains(_event3));

           // Siblings do not share events: the first grandchild sees only the event it raised
           // itself.
           Assert.IsFalse(eventsOnGroupGrandChild1.Contains(_event0));
           Assert.IsFalse(eventsOnGroupGrandChild1.Contains(_event1));
           Assert.IsTrue (eventsOnGroupGrandChild1.Contains(_event2));
           Assert.IsFalse(eventsOnGroupGrandChild1.Contains(_event3));

           Assert.IsFalse(eventsOnGroupGrandChild2.Contains(_event0));
           Assert.IsFalse(eventsOnGroupGrandChild2.Contains(_event1));
           Assert.IsFalse(eventsOnGroupGrandChild2.Contains(_event2));
           Assert.IsTrue (eventsOnGroupGrandChild2.Contains(_event3));
        }

        [Test]
        public void MembershipsTest()
        {
            // The agent lives in PhysicalSpace while the group lives in SocialSpace, and
            // membership links them across spaces.
            Agent agent = new Agent(NameGenerator.GetNewName(), World.Instance.PhysicalSpace);
            LinkedList<IAddedEvent<IMembership>> agentMembershipAdded = new LinkedList<IAddedEvent<IMembership>>();
            // Subscribing before the membership is created lets the Added event raised during the
            // update be captured.
            agent.Memberships.Added += (evt => agentMembershipAdded.AddFirst(evt));
            
            Group group = new Group(NameGenerator.GetNewName(), World.Instance.SocialSpace);
            LinkedList<IAddedEvent<IMembership>> groupMembershipAdded = new LinkedList<IAddedEvent<IMembership>>();
            group.Memberships.Added += (evt => groupMembershipAdded.AddFirst(evt));

            // A single Membership object joins both ends; after the update each side indexes it by
            // name in Relations and by the opposite end in Memberships.
            Membership membership = new Membership(agent, group);
            Simulation.Instance.Update();

            Assert.AreSame(membership, agent.Relations[membership.Name]);
            Assert.AreSame(membership, agent.Memberships[group]);

            Assert.AreSame(membership, group.Relations[membership.Name]);
            Assert.AreSame(membership, group.Memberships[agent]);

            // Single also checks that the group has exactly one member.
            Assert.AreSame(agent, group.Members.Single());

            Assert.IsTrue(agent.Groups.Contains(group));

            // Both sides raise their own Added event, and each event carries the same membership
            // instance.
            Assert.IsTrue(agentMembershipAdded.Any(evt => evt.Item == membership));
            Assert.IsTrue(groupMembershipAdded.Any(evt => evt.Item == membership));
        }

        [Test]
        public void TasksTest()
        {
            Group group = new Group(NameGenerator.GetNewName(), World.Instance.SocialSpace);
            // The task is built around a DummyElement rather than the group, and it is only tied
            // to the group through Tasks.Add.
            Task task = new Task(NameGenerator.GetNewName(), new DummyElement());
            LinkedList<IAddedEvent<ITask>> taskAddedEvents = new LinkedList<IAddedEvent<ITask>>();
            group.Tasks.Added += (evt => taskAddedEvents.AddFirst(evt));

            Simulation.Instance.Update();

            // An update alone does not attach the task; it belongs to the group only after
            // Tasks.Add and a further update.
            Assert.IsFalse(group.Tasks.Contains(task));
            group.Tasks.Add(task);
            Simulation.Instance.Update();
            Assert.IsTrue(group.Tasks.Contains(task));

            Assert.IsTrue(taskAddedEvents.Any(evt => evt.Item == task));
        }
    }
}
