using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using OSIsoft.AF.Diagnostics;
using Xunit;

namespace AFGetTrace.Tests
{
    public sealed class AFGetTraceTests : IDisposable
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string _work = Path.Combine(Path.GetTempPath(), "afgettrace-" + Guid.NewGuid().ToString("N"));
        private readonly string _host = "trace-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>The known-server list of this run (AFSDK.config under XDG_CONFIG_HOME, which Mono reads as the
        /// application-data folder).</summary>
        private static readonly string Config = Path.Combine(Path.GetTempPath(), "afgettrace-config-" + Guid.NewGuid().ToString("N"));

        static AFGetTraceTests()
        {
            Directory.CreateDirectory(Path.Combine(Config, "OSIsoft", "AF"));
            File.WriteAllText(Path.Combine(Config, "OSIsoft", "AF", "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Config);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(Config, true);
        }

        public AFGetTraceTests()
        {
            // The trace feed, the archive and the known servers of this test only (children inherit them).
            Environment.SetEnvironmentVariable("ETW_STANDIN_DIR", Path.Combine(_work, "etw"));
            Environment.SetEnvironmentVariable("PIINTEROP_STORE", Path.Combine(_work, "archive"));
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", Path.Combine(_work, "pisdk"));
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(_work, "af"));
            new OSIsoft.AF.PISystems().Add(_host);
        }

        public void Dispose()
        {
            new OSIsoft.AF.PISystems().Remove(_host);
            if (Directory.Exists(_work))
                Directory.Delete(_work, true);
        }

        private static Process Start(string exe, string arguments, StringBuilder output)
        {
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Bin,
            });
            DataReceivedEventHandler add = (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            process.OutputDataReceived += add;
            process.ErrorDataReceived += add;
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        private static bool WaitFor(StringBuilder output, Func<string, bool> seen)
        {
            for (int i = 0; i < 600; i++)
            {
                lock (output)
                    if (seen(output.ToString()))
                        return true;
                Thread.Sleep(100);
            }
            return false;
        }

        [Fact]
        public void NoGUI_PrintsTheTraceOfACoreLibraryOperationRunMeanwhile()
        {
            var trace = new StringBuilder();
            string header;
            using (Process tool = Start("AFGetTrace.exe", "/NoGUI /RedirectedInput", trace))
            {
                Assert.True(WaitFor(trace, t => t.Contains("Press X to exit")), trace.ToString());

                var operation = new StringBuilder();
                int pid;
                using (Process traced = Start("AFGetTrace.Tests.exe", _host, operation))
                {
                    pid = traced.Id;
                    traced.WaitForExit();
                    Assert.True(traced.ExitCode == 0, operation.ToString());
                }
                // The tool names a process by its id once it has exited ("?<id>"), as it may have when its events are read.
                header = "(" + pid + "):";
                Assert.True(WaitFor(trace, t => t.Contains(header) && t.Contains("Execution Response")), trace.ToString());

                tool.StandardInput.WriteLine("x");
                Assert.True(tool.WaitForExit(30000));
                tool.WaitForExit();
                Assert.Equal(0, tool.ExitCode);
            }
            string[] lines = trace.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            // The AF provider: the core library's own trace of the system it fetched.
            Assert.Contains(lines, l => l.Contains(header) && l.Contains("]: GETSYSTEM ObjectIdentity(Type=System,Name='" + _host + "',"));
            // The PI provider.
            Assert.Contains(lines, l => l.Contains(header) && l.EndsWith("(Information): PISDK Reg Execution Response ISDKServers.Default Server get.root, root, Success, 1"));
            // At the tool's default level the PI provider is enabled up to informational: its verbose lines stay out.
            Assert.DoesNotContain(lines, l => l.Contains("(Verbose)"));
            // Events already read may still be written after the exit message, while the session stops.
            Assert.Contains("Exiting trace.", lines);
        }

        [Fact]
        public void TraceParser_GroupsASavedTraceByProcessThreadAndTime()
        {
            var parser = new TraceParser(Path.Combine(Bin, "data", "saved-trace.log"));

            Assert.Equal(new[] { "Level: Verbose", "Keywords: All" }, parser.InitInfo);
            Assert.Equal(new[] { "5891", "612" }, parser.PD.Keys);
            Assert.Equal(new[] { "1", "4" }, parser.PD["5891"].Keys);
            var time = new DateTime(2026, 12, 13, 13, 57, 59, 947);
            // Two messages at one time stamp; the line without a time stamp continues the message before it.
            Assert.Equal(2, parser.PD["5891"]["4"][time].Count);
            Assert.Equal(new[] { "ERROR: Connection refused", "   at OSIsoft.PI.Net.Connection.Open()" }, parser.PD["5891"]["4"][time][0]);
            Assert.Equal(2, parser.PD["5891"]["1"].Count);
            Assert.Single(parser.PD["612"]["1"]);
        }
    }
}
