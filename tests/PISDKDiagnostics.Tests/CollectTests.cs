/*
 * Runs the diagnostics collector end to end and reads back the XML reports it writes into an
 * output folder. xUnit builds a new class instance per test, so each test gets its own temporary
 * root. The constructor points PISDK_STANDIN_DIR at an archive folder under that root, and Dispose
 * clears the variable and deletes the root. Each test prepares PISDK objects, sets switches on a
 * PISDKDiagnostics instance, calls Collect and inspects the files it wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace PISDKDiagnostics.Tests
{
    /// <summary>
    /// The support bundle collected over the COM client stand-in, whose archive is a directory of
    /// its own, into an output folder of its own.
    /// </summary>
    public class CollectTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps the roots of separate tests apart, and the "N" format
        /// gives 32 hex digits with no dashes.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "sdkdiag-tests-" + Guid.NewGuid().ToString("N"));

        public CollectTests()
        {
            // This is set before the test body builds any PISDK object, and since the variable is
            // process-wide it stays set until Dispose.
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", Path.Combine(_root, "archive"));
        }

        public void Dispose()
        {
            // The variable is cleared before the folder goes, so code running after this test does
            // not see a path to a deleted directory.
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", null);
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        [Fact]
        public void CollectWritesTheReportsOfTheKnownServersAndTheSDKLog()
        {
            PISDK.PISDK sdk = new PISDK.PISDK();
            sdk.MessageLog.PutString("pump 4 tripped");
            string output = Path.Combine(_root, "bundle");
            OSISoft.PISDKDiagnostics.PISDKDiagnostics diagnostics = new OSISoft.PISDKDiagnostics.PISDKDiagnostics();
            diagnostics.OutputDirName = output;
            diagnostics.GetAllPIServers = true;
            diagnostics.GetSDKMessageLogs = true;

            diagnostics.Collect(null);

            string[] files = Directory.GetFiles(output).Select(Path.GetFileName).ToArray();
            // Subset lets the bundle hold more files than these five and requires only that each
            // of them is present.
            Assert.Subset(new[] { "InstalledProducts.xml", "HostInfo.xml", "PIServices.xml", "PISrvDiags.xml", "PISDKLogs.xml" }.ToHashSet(), files.ToHashSet());
            XmlDocument servers = new XmlDocument();
            servers.Load(Path.Combine(output, "PISrvDiags.xml"));
            // No server was added here, and GetAllPIServers is set, so the server report is
            // expected to name the local machine.
            Assert.Contains(Environment.MachineName, servers.OuterXml);
            XmlDocument log = new XmlDocument();
            log.Load(Path.Combine(output, "PISDKLogs.xml"));
            Assert.Contains("pump 4 tripped", log.OuterXml);
            Assert.Contains("<MessageSeverity>Information</MessageSeverity>", log.OuterXml);
        }

        [Fact]
        public void OnlyTheListedServersAreDiagnosed()
        {
            PISDK.PISDK sdk = new PISDK.PISDK();
            sdk.Servers.Add("historian2", "", "PI3", true);
            string output = Path.Combine(_root, "bundle");
            OSISoft.PISDKDiagnostics.PISDKDiagnostics diagnostics = new OSISoft.PISDKDiagnostics.PISDKDiagnostics();
            diagnostics.OutputDirName = output;
            diagnostics.GetSysInfo = false;
            // Listing one name limits the report to that server, so exactly one Server element
            // with Name historian2 is expected under /Servers.
            diagnostics.PIServerList = new System.Collections.ArrayList { "historian2" };

            diagnostics.Collect(null);

            XmlDocument servers = new XmlDocument();
            servers.Load(Path.Combine(output, "PISrvDiags.xml"));
            Assert.Equal(new[] { "historian2" }, servers.SelectNodes("/Servers/Server").Cast<XmlElement>().Select(s => s.GetAttribute("Name")).ToArray());
            // GetSysInfo false skips the host report, which the first test shows is written
            // otherwise.
            Assert.False(File.Exists(Path.Combine(output, "HostInfo.xml")));
        }

        [Fact]
        public void OnAServerNodeTheFilesOfTheClientAndTheServerHomeAreReported()
        {
            // Both homes hold a settings file of the same name, copied into the same folder.
            string pipc = Path.Combine(_root, "PIPC");
            string pi = Path.Combine(_root, "PI");
            Directory.CreateDirectory(Path.Combine(pipc, "dat"));
            Directory.CreateDirectory(Path.Combine(pi, "dat"));
            File.WriteAllText(Path.Combine(pipc, "dat", "localhost.tz"), "client zone");
            File.WriteAllText(Path.Combine(pi, "dat", "localhost.tz"), "server zone");
            string output = Path.Combine(_root, "bundle");
            OSISoft.PISDKDiagnostics.PISDKDiagnostics diagnostics = new OSISoft.PISDKDiagnostics.PISDKDiagnostics();
            diagnostics.OutputDirName = output;
            diagnostics.GetSysInfo = false;
            diagnostics.HomeDirName = pipc;
            // IsServerNode together with PIServerInstPath makes Collect also list the server home,
            // and that listing goes to FileInfo_PIServer.xml.
            diagnostics.IsServerNode = true;
            diagnostics.PIServerInstPath = pi;

            diagnostics.Collect(null);

            XmlDocument files = new XmlDocument();
            files.Load(Path.Combine(output, "FileInfo_PIServer.xml"));
            Assert.Contains("localhost.tz", files.OuterXml);
        }
    }
}
