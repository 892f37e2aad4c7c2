using System;
using System.Reflection;
using OSIsoft.PI.Net;
using Xunit;

namespace PINet.Tests
{
    public class ClientChannelTests
    {
        /// <summary>
        /// Binding to the data archive on this machine opens a session through the native library;
        /// while that library is absent, the session manager's construction fails and the channel
        /// reports it.
        /// </summary>
        [Fact]
        public void BindToServerOnThisMachineReportsTheMissingNativeLibrary()
        {
            var error = Assert.Throws<TargetInvocationException>(() =>
                ClientChannel.BindToServer(Environment.MachineName, 5450, null, TimeSpan.FromSeconds(5), null, false));

            var missing = Assert.IsType<DllNotFoundException>(error.InnerException);
            Assert.Contains("PIInterop", missing.Message);
        }
    }
}
