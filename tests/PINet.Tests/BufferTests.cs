using System;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using Xunit;

namespace PINet.Tests
{
    public class BufferTests
    {
        /// <summary>
        /// Whether a buffer can be created is asked per member of the service; a service without
        /// members, or a member whose ID is no server ID, is refused before the buffer subsystem
        /// is asked.
        /// </summary>
        [Fact]
        public void CanCreateBufferRefusesServicesWithoutUsableMembers()
        {
            var noRoles = new ServiceEntity { Name = "srv1", Roles = null };
            var refused = Assert.Throws<ArgumentException>(() => OSIsoft.PI.Net.Buffer.CanCreateBuffer(noRoles, out PIStatus status, out string message));
            Assert.Contains("Null role list", refused.Message);

            var empty = new ServiceEntity { Name = "srv1" };
            refused = Assert.Throws<ArgumentException>(() => OSIsoft.PI.Net.Buffer.CanCreateBuffer(empty, out PIStatus status, out string message));
            Assert.Contains("Empty role list", refused.Message);

            var badId = new ServiceEntity { Name = "srv1" };
            badId.Roles.Add(new RoleEntity { Uid = "srv1", Name = "srv1", Host = new HostEntity { Name = "srv1", Path = "srv1", Port = 5450 } });
            refused = Assert.Throws<ArgumentException>(() => OSIsoft.PI.Net.Buffer.CanCreateBuffer(badId, out PIStatus status, out string message));
            Assert.Contains("Invalid server id", refused.Message);
        }
    }
}
