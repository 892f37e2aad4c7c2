/*
 * Checks the list of known data-archive servers as PISDKRegistryDirectoryProvider adds, edits,
 * removes and reports it. Each test points PISDK_STANDIN_DIR at a new temp directory before
 * building its provider, so the list starts fresh every time. Several checks read through a second
 * provider, which shows the edits were stored rather than only held in memory. The last test
 * checks that PISDKRegistryChange raises Changed after the provider writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Configuration.Schema;
using Xunit;

namespace PINet.Tests
{
    /// <summary>
    /// The known data-archive servers as 059's directory provider reads and edits them (here over the
    /// registry object's stand-in, which keeps them in servers.xml under PISDK_STANDIN_DIR).
    /// </summary>
    public class KnownServersTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each test's directory apart from other tests and from earlier
        /// runs.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pinet-servers-" + Guid.NewGuid().ToString("N"));
        private readonly PISDKRegistryDirectoryProvider _provider;

        public KnownServersTests()
        {
            // Set before the provider is built, so the provider works in this test's directory.
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", _dir);
            _provider = new PISDKRegistryDirectoryProvider();
        }

        public void Dispose()
        {
            // The variable is cleared first, then the directory is removed together with
            // everything the provider wrote into it.
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", null);
            Directory.Delete(_dir, true);
        }

        private static ConnectionEntity Server(string name, string path = null)
        {
            // The path defaults to the name, so Server("srv1") describes a server reached at srv1.
            return new ConnectionEntity { Name = name, ServerPath = path ?? name };
        }

        [Fact]
        public void AddedServerBecomesTheDefaultOfTheConnectionTable()
        {
            _provider.AddConnection(Server("srv1"));
            _provider.DefaultServer = "srv1";

            // A new provider reads the stored list, so these values come from what AddConnection
            // wrote. The port was never set, so 5450 is the value the provider fills in.
            ConnectionEntity srv1 = new PISDKRegistryDirectoryProvider().GetConnection("srv1");
            Assert.Equal("srv1", srv1.ServerPath);
            Assert.Equal(5450, srv1.ServerPort);
            Assert.Null(srv1.LoadError);

            IConnectionTable table = _provider.GetConnectionTable();
            Assert.Equal("srv1", table.Default.Name);
            // The machine's own server is in the table, though no test added it.
            Assert.Contains(Environment.MachineName, table.Connections.Values.Select(c => c.Name));
        }

        [Fact]
        public void AliasResolvesToItsServerAndGoesWithIt()
        {
            _provider.AddConnection(Server("srv1", "host1.example"));
            // An alias's path names the server it stands for, here srv1, rather than a host.
            _provider.AddAlias(Server("plant", "srv1"));

            ConnectionEntity alias = _provider.GetConnection("plant");
            Assert.True(alias.IsAlias);
            Assert.Null(alias.LoadError);
            // TryGetConfiguration follows the alias to srv1 and hands back that server's entry,
            // whose path is host1.example.
            Assert.True(_provider.TryGetConfiguration("plant", out ConnectionEntity target, out ServiceEntity _));
            Assert.Equal("host1.example", target.ServerPath);

            // The server list's own edits keep aliases consistent: removing a server removes its aliases.
            Assert.True(_provider.RemoveConnection("srv1"));
            Assert.Null(_provider.GetConnection("plant"));
        }

        [Fact]
        public void DuplicatePathsAndTheDefaultServerAreRefused()
        {
            _provider.AddConnection(Server("srv1", "host1.example"));

            // Paths are compared without regard to case, so HOST1.example clashes with srv1's
            // host1.example. The exception names the entry that already holds the path.
            var duplicate = Assert.Throws<PIDuplicatePathException>(() => _provider.AddConnection(Server("srv2", "HOST1.example")));
            Assert.Equal("srv1", duplicate.DuplicateName);
            // The machine's own entry can't be removed, an unknown server can't become the
            // default, and an alias must point at a known server.
            Assert.Throws<InvalidOperationException>(() => _provider.RemoveConnection(Environment.MachineName));
            Assert.Throws<ArgumentException>(() => _provider.DefaultServer = "nosuchserver");
            Assert.Throws<ArgumentException>(() => _provider.AddAlias(Server("srv1x", "nosuchserver")));
        }

        [Fact]
        public void EditedServerPathIsStored()
        {
            _provider.AddConnection(Server("srv1", "host1.example"));

            _provider.UpdateConnection(Server("srv1", "host2.example"));

            // Read through a new provider, so the updated path checked here is the stored one.
            Assert.Equal("host2.example", new PISDKRegistryDirectoryProvider().GetConnection("srv1").ServerPath);
        }

        [Fact]
        public void ChangeWatcherReportsAnEditOfTheServerList()
        {
            using (var watcher = new PISDKRegistryChange { CheckPeriod = 50 })
            using (var changed = new ManualResetEventSlim())
            {
                // Changed may be raised off the test thread, so a wait handle carries it back to
                // the test.
                watcher.Changed += (s, e) => changed.Set();
                watcher.EnableRaisingEvents = true;
                // No event may arrive in the 300 ms before any edit. After AddConnection, the
                // second wait allows up to 5 s for the event.
                Assert.False(changed.Wait(300));

                _provider.AddConnection(Server("srv1"));
                Assert.True(changed.Wait(5000));
            }
        }
    }
}
