/*
 * One test of ConnectionEntity.Merge: a connection that has only a matching Uid takes the binding,
 * server path and port of the other.
 */
using OSIsoft.PI.Configuration;
using Xunit;

namespace PINet.Tests
{
    public class ConfigurationCollectionsTests
    {
        [Fact]
        public void MergeIntoAConnectionWithoutBindingTakesTheBindingAndTheLaterMembers()
        {
            var mine = new ConnectionEntity { Uid = "server1" };
            var binding = new ConnectionBinding { Uid = "binding1" };
            var theirs = new ConnectionEntity { Uid = "server1", Binding = binding, ServerPath = "host1", ServerPort = 5450 };

            Assert.True(mine.Merge(theirs));

            // Assert.Same: the very binding object is taken.
            Assert.Same(binding, mine.Binding);
            Assert.Equal("host1", mine.ServerPath);
            Assert.Equal(5450, mine.ServerPort);
        }
    }
}
