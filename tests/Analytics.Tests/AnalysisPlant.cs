using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace Analytics.Tests
{
    /// <summary>
    /// A PI System of its own on the asset server stand-in (AF_SERVER_STANDIN, its store and the
    /// library's list of known servers in a temp directory of the test), with the Periodic time rule
    /// and the given analysis rule registered by RegPlugIn as the README says, and the analysis service
    /// stand-in started as a program for it and selected by ANALYSIS_SERVICE_STANDIN.
    /// </summary>
    public sealed class AnalysisPlant : IDisposable
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        internal static readonly string Root = Path.GetFullPath(Path.Combine(Bin, "..", "..", "..", ".."));

        /// <summary>
        /// The README's registration of each rule: RegPlugIn run in the plug-in's build folder on the plug-in
        /// and the support assemblies it needs, which are registered with it (the plug-in is their owner).
        /// </summary>
        private static readonly Dictionary<string, string[]> Registrations = new Dictionary<string, string[]>
        {
            ["Periodic"] = new[] { "049_OSIsoftAF", "OSIsoft.AF.Time.TimeRule.Periodic.dll" },
            ["Rollup"] = new[] { "041_OSIsoft", "OSIsoft.AF.Analysis.AnalysisRule.Rollup.dll" },
            ["PerformanceEquation"] = new[] { "040_OSIsoft", "OSIsoft.AF.Analysis.AnalysisRule.PerformanceEquation.dll", "OSIsoft.PIAnalytics.PerformanceEquation.dll" },
            ["AnalysisSQC"] = new[] { "037_OSIsoft", "OSIsoft.AF.Analysis.AnalysisRule.SQC.dll", "OSIsoft.PINotifications.Formatting.Legacy.dll", "OSIsoft.PINotifications.Formatting.dll" },
        };

        private readonly string _host = "an-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "an-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly Process _service;
        private readonly StringBuilder _serviceOutput = new StringBuilder();
        private readonly StringBuilder _registrations = new StringBuilder();

        public AnalysisPlant(string ruleName)
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", Path.Combine(Bin, "AFServerStandIn.dll"));
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            // The library keeps its list of known servers in AFSDK.config, the user's copy (under
            // XDG_CONFIG_HOME on Mono) before the machine-wide one that other programs write too: the
            // test and the programs it starts use a copy of their own.
            string configuration = Path.Combine(_data, "config");
            Directory.CreateDirectory(Path.Combine(configuration, "OSIsoft", "AF"));
            File.WriteAllText(Path.Combine(configuration, "OSIsoft", "AF", "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configuration);
            var systems = new PISystems();
            System = systems[_host] ?? systems.Add(_host);
            Register("Periodic");
            Register(ruleName);
            System.Connect();
            Rule = System.AnalysisRulePlugIns[ruleName];
            Periodic = System.TimeRulePlugIns["Periodic"];
            if (Rule == null || Periodic == null)
            {
                throw new InvalidOperationException("RegPlugIn did not register " + ruleName + " and Periodic:\n" + _registrations);
            }

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("ANALYSIS_SERVICE_STANDIN", address);
            _service = Start(Path.Combine(Root, "stubs", "AnalysisService", "bin", "Debug", "AnalysisServiceStandIn.exe"), Root, "/System:" + _host, "/Address:" + address);
            var listening = new ManualResetEventSlim();
            DataReceivedEventHandler read = (sender, e) =>
            {
                lock (_serviceOutput)
                {
                    _serviceOutput.AppendLine(e.Data);
                }
                if (e.Data != null && e.Data.Contains("listening"))
                {
                    listening.Set();
                }
            };
            _service.OutputDataReceived += read;
            _service.ErrorDataReceived += read;
            _service.BeginOutputReadLine();
            _service.BeginErrorReadLine();
            if (!listening.Wait(TimeSpan.FromSeconds(60)))
            {
                throw new InvalidOperationException("the analysis service stand-in did not start:\n" + _serviceOutput);
            }
            Database = System.Databases.Add("Plant");
        }

        public PISystem System { get; }

        public AFDatabase Database { get; }

        public AFPlugIn Rule { get; }

        public AFPlugIn Periodic { get; }

        /// <summary>A static attribute of the element holding the given value (a double attribute when null).</summary>
        public static AFAttribute AddAttribute(AFElement element, string name, object value)
        {
            AFAttribute attribute = element.Attributes.Add(name);
            attribute.Type = value?.GetType() ?? typeof(double);
            if (value != null)
            {
                attribute.SetValue(new AFValue(value));
            }
            return attribute;
        }

        /// <summary>An analysis of the registered rule on the target, evaluated every five minutes.</summary>
        public AFAnalysis AddAnalysis(AFElement target, string variableMapping, string configString = null)
        {
            AFAnalysis analysis = Database.Analyses.Add(target.Name + " analysis");
            analysis.Target = target;
            analysis.AnalysisRulePlugIn = Rule;
            if (configString != null)
            {
                analysis.AnalysisRule.ConfigString = configString;
            }
            analysis.AnalysisRule.VariableMapping = variableMapping;
            analysis.TimeRulePlugIn = Periodic;
            analysis.TimeRule.ConfigString = "Frequency=300";
            analysis.SetStatus(AFStatus.Enabled);
            Database.CheckIn();
            return analysis;
        }

        /// <summary>
        /// Queues a recalculation of the last hour on the analysis service and waits until
        /// <paramref name="done"/> holds, failing with the service's error for the analysis.
        /// </summary>
        public void Recalculate(AFAnalysis analysis, Func<bool> done)
        {
            AFAnalysisService service = System.AnalysisService;
            service.QueueCalculation(new[] { analysis }, new AFTimeRange("*-1h", "*"), AFAnalysisService.CalculationMode.FillDataGaps);
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed < TimeSpan.FromSeconds(60))
            {
                Database.Refresh();
                if (done())
                {
                    return;
                }
                string error = service.QueryRuntimeInformation("id:" + analysis.ID, "lastError").Single()[0];
                if (!string.IsNullOrEmpty(error))
                {
                    throw new InvalidOperationException("recalculation failed: " + error);
                }
                Thread.Sleep(200);
            }
            throw new TimeoutException("the recalculation of " + analysis.Name + " gave no result");
        }

        /// <summary>Registers a rule on the server as the README does (RegPlugIn in the plug-in's build folder).</summary>
        private void Register(string ruleName)
        {
            string[] registration = Registrations[ruleName];
            string folder = Path.Combine(Root, registration[0], "bin", "Debug");
            // The library loads a plug-in and its support assemblies from its download folder when a copy of the
            // same version is there (every build here is 0.0.0.0): drop an earlier build's copies, so this build's
            // are downloaded.
            string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OSIsoft", "AF", "PlugIns");
            if (Directory.Exists(downloads))
            {
                foreach (string copy in registration.Skip(1).SelectMany(file => Directory.GetFiles(downloads, file, SearchOption.AllDirectories)))
                {
                    File.Delete(copy);
                }
            }
            var arguments = registration.Skip(1).ToList();
            if (arguments.Count > 1)
            {
                arguments.Add("/owner:" + registration[1]);
            }
            arguments.Add("/pi-system:" + _host);
            using (Process regPlugIn = Start(Path.Combine(Root, "077_OSIsoft", "bin", "Debug", "RegPlugIn.exe"), folder, arguments.ToArray()))
            {
                Task<string> error = regPlugIn.StandardError.ReadToEndAsync();
                _registrations.Append(regPlugIn.StandardOutput.ReadToEnd()).Append(error.Result);
                regPlugIn.WaitForExit();
            }
        }

        /// <summary>Starts a program of the build under Mono in the given folder, with its input and output redirected.</summary>
        private static Process Start(string program, string folder, params string[] args)
        {
            return Process.Start(new ProcessStartInfo("mono", string.Join(" ", new[] { program }.Concat(args).Select(a => "'" + a + "'")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = folder,
            });
        }

        public void Dispose()
        {
            // Enter stops the service once its running evaluations have ended.
            _service.StandardInput.WriteLine();
            if (!_service.WaitForExit(60000))
            {
                _service.Kill();
            }
            _service.Dispose();
            new PISystems().Remove(_host);
            if (Directory.Exists(_data))
            {
                Directory.Delete(_data, true);
            }
        }
    }
}
