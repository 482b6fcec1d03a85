/*
 * NUnit fixture with a single test method, whose body calls Assert.Fail.
 */
using NUnit.Framework;

namespace ION.Agents.UnitTests
{
    [TestFixture]
    public class EffectorTest
    {
        [Test]
        public void PropagateEventsToAgent()
        {
            Assert.Fail();
        }
    }
}
