/*
 * NUnit tests that check how a Connection behaves between two Locales in the shared World physical
 * space. Construction must register the connection on both ends and make it active after a
 * simulation update, and Use must move an agent across only while IsOpen is true. Each test builds
 * fresh, uniquely named elements and checks their state after Simulation.Instance.Update has run.
 */
using System;
using System.Linq;
using ION.Meta;
using NUnit.Framework;
using ION.Collections;

namespace ION.Agents.UnitTests {
    [TestFixture]
    public class ConnectionTest {
        [Test]
        public void ConnectionConstructionTest() {
            Locale l1 = new Locale(NameGenerator.GetNewName(), World.Instance.PhysicalSpace);
            Locale l2 = new Locale(NameGenerator.GetNewName(), World.Instance.PhysicalSpace);

            Connection c = new Connection(NameGenerator.GetNewName(), l1, l2);
            // Status is still None right after construction, so the connection becomes Active only
            // once the simulation updates.
            Assert.IsTrue(c.Status == ElementStatus.None);
            Simulation.Instance.Update();
            Assert.IsTrue(c.Status == ElementStatus.Active);

            Assert.AreSame(l1, c.A);
            // Connections is keyed by the connection's name, and the same instance is expected on
            // both locales.
            Assert.AreSame(c, l1.Connections[c.Name]);

            Assert.AreSame(l2, c.B);
            Assert.AreSame(c, l2.Connections[c.Name]);

            // AreSame requires that IsOpen is the very object stored under "IsOpen" in Properties,
            // not merely an equal value.
            Assert.AreSame(c.IsOpen, c.Properties["IsOpen"]);
        }

        [Test]
        public void MoveAgentOpenConnectionTest() {
            Locale l1 = new Locale(NameGenerator.GetNewName(), World.Instance.PhysicalSpace);
            Locale l2 = new Locale(NameGenerator.GetNewName(), World.Instance.PhysicalSpace);
            Connection c = new Connection(NameGenerator.GetNewName(), l1, l2);
            Agent a = new Agent(NameGenerator.GetNewName(), l1);

            // This first update activates the new elements before the test checks that the agent
            // starts in l1.
            Simulation.Instance.Update();
            Assert.IsTrue(l1.Agents.Contains(a));
            Assert.IsFalse(l2.Agents.Contains(a));

            c.Use(a);
            // The move is checked after the next update rather than straight after Use.
            Simulation.Instance.Update();
            Assert.IsFalse(l1.Agents.Contains(a));
            Assert.IsTrue(l2.Agents.Contains(a));
        }

        [Test]
        public void MoveAgentClosedConnectionTest() {
            Locale l1 = new Locale(NameGenerator.GetNewName(), World.Instance.PhysicalSpace);
            Locale l2 = new Locale(NameGenerator.GetNewName(), World.Instance.PhysicalSpace);
            Connection c = new Connection(NameGenerator.GetNewName(), l1, l2);
            // The connection is closed before any update, so the later Use must leave the agent
            // where it started.
            c.IsOpen.Value = false;
            Agent a = new Agent(NameGenerator.GetNewName(), l1);
            
            Simulation.Instance.Update();
            Assert.IsTrue(l1.Agents.Contains(a));
            Assert.IsFalse(l2.Agents.Contains(a));

            c.Use(a);
            Simulation.Instance.Update();
            Assert.IsTrue(l1.Agents.Contains(a));
            Assert.IsFalse(l2.Agents.Contains(a));
        }
    }
}
