using System;
using OSIsoft.PI.Net;
using Xunit;

namespace PINet.Tests
{
    /// <summary>
    /// Binding a channel to a host of this machine where no data-archive server runs (the PIInterop
    /// stand-in set by PIINTEROP_SERVERS to serve another host only).
    /// </summary>
    public class ConnectTests : IDisposable
    {
        public ConnectTests()
        {
            Environment.SetEnvironmentVariable("PIINTEROP_SERVERS", "historian2");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PIINTEROP_SERVERS", null);
        }

        [Fact]
        public void BindingWithoutRetryReportsNoConnectionForTheHost()
        {
            string host = Environment.MachineName;

            var error = Assert.Throws<PIConnectionException>(() => ClientChannel.BindToServer(host, 5450, null, TimeSpan.FromSeconds(10), null, false));

            Assert.Equal(-10723, error.StatusCode);
            Assert.Equal(host, error.ConfigurationName);
            Assert.Equal(host, error.CurrentRole.Host.Name);
        }
    }
}
