using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using OSIsoft.AF;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// The job "keep the known-server list" through OSIsoft.AFSDK's own code: a system for this machine
    /// is added, made the default, read back from AFSDK.config and removed again.
    /// </summary>
    /// <remarks>
    /// The library keeps its list in the user's roaming AFSDK.config when that file exists (otherwise in
    /// the machine-wide one). The test points the user's folders at a fresh directory and puts a bare
    /// settings file there, so it neither reads nor changes the settings of this machine.
    /// </remarks>
    public sealed class KnownServerListTests : IDisposable
    {
        private readonly string home = Path.Combine(Path.GetTempPath(), "AFSDK.Tests-" + Guid.NewGuid().ToString("N"));
        private readonly string configFile;

        public KnownServerListTests()
        {
            Directory.CreateDirectory(home);
            // Mono takes the roaming folder from XDG_CONFIG_HOME, Windows from APPDATA.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("APPDATA", home);
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OSIsoft", "AF");
            Assert.StartsWith(home, folder);
            Directory.CreateDirectory(folder);
            configFile = Path.Combine(folder, "AFSDK.config");
            File.WriteAllText(configFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
        }

        public void Dispose()
        {
            Directory.Delete(home, true);
        }

        private XElement[] SystemsInFile(out XElement defaultSystem)
        {
            XElement root = XDocument.Load(configFile).Root;
            defaultSystem = root.Element("DefaultPISystem");
            return root.Element("PISystems").Elements("PISystem").ToArray();
        }

        [Fact]
        public void KeepsTheKnownServerList()
        {
            string host = Environment.MachineName;
            PISystems systems = new PISystems();
            Assert.False(systems.Contains(host));

            PISystem added = systems.Add(host);
            systems.DefaultPISystem = added;

            // The settings file now lists the system, with this machine as its host, and names it as default.
            XElement[] listed = SystemsInFile(out XElement defaultSystem);
            XElement entry = Assert.Single(listed, e => string.Equals((string)e.Attribute("name"), host, StringComparison.OrdinalIgnoreCase));
            Assert.Equal(host, (string)entry.Attribute("host"), StringComparer.OrdinalIgnoreCase);
            Assert.Equal(added.ID, Guid.Parse((string)entry.Attribute("id")));
            Assert.NotNull(defaultSystem);
            Assert.Equal(host, (string)defaultSystem.Attribute("name"), StringComparer.OrdinalIgnoreCase);
            Assert.Equal(added.ID, Guid.Parse((string)defaultSystem.Attribute("id")));

            // A fresh list read from that file knows the system and its default.
            PISystems reread = new PISystems(true);
            Assert.True(reread.Contains(host));
            Assert.Equal(added.ID, reread[host].ID);
            Assert.Equal(added.ID, reread.DefaultPISystem.ID);

            Assert.True(systems.Remove(host));
            Assert.False(systems.Contains(host));
            Assert.DoesNotContain(SystemsInFile(out _), e => string.Equals((string)e.Attribute("name"), host, StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void RefusesASecondSystemOfTheSameName()
        {
            string name = "Duplicate-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            PISystems systems = new PISystems();
            systems.Add(name);
            try
            {
                Assert.Throws<InvalidOperationException>(() => systems.Add(name));
                Assert.Single(SystemsInFile(out _), e => (string)e.Attribute("name") == name);
            }
            finally
            {
                systems.Remove(name);
            }
        }

        [Fact]
        public void RefreshTakesAHostChangedInTheFile()
        {
            string name = "Moved-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            PISystems systems = new PISystems();
            PISystem system = systems.Add(name);
            try
            {
                XDocument file = XDocument.Load(configFile);
                file.Root.Element("PISystems").Elements("PISystem").Single(e => (string)e.Attribute("name") == name).SetAttributeValue("host", "newhost");
                file.Save(configFile);

                systems.Refresh(false);

                Assert.Equal("newhost", system.ConnectionInfo.Host);
            }
            finally
            {
                systems.Remove(name);
            }
        }

        [Fact]
        public void RefusesANegativeConnectionTimeOut()
        {
            string name = "TimeOut-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            PISystems systems = new PISystems();
            PISystem system = systems.Add(name);
            try
            {
                TimeSpan before = system.ConnectionInfo.TimeOut;
                Assert.Throws<ArgumentOutOfRangeException>(() => system.ConnectionInfo.TimeOut = TimeSpan.FromSeconds(-30));
                Assert.Equal(before, system.ConnectionInfo.TimeOut);
            }
            finally
            {
                systems.Remove(name);
            }
        }
    }
}
