using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AnalysisServiceStandIn;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Time.TimeRule;

namespace Analytics.Tests
{
    /// <summary>
    /// A PI System of its own on the asset server stand-in (AF_SERVER_STANDIN, its store and the
    /// library's list of known servers in a temp directory of the test), with the Periodic time rule
    /// and the given analysis rule registered, and the analysis service stand-in registered for it and
    /// selected by ANALYSIS_SERVICE_STANDIN.
    /// </summary>
    public sealed class AnalysisPlant : IDisposable
    {
        private readonly string _host = "an-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "an-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly AnalysisServiceHost _service;

        public AnalysisPlant(Type ruleType)
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            // The library keeps its list of known servers in AFSDK.config, the user's copy (under
            // XDG_CONFIG_HOME on Mono) before the machine-wide one that other programs write too: the
            // test uses a copy of its own.
            string configuration = Path.Combine(_data, "config");
            Directory.CreateDirectory(Path.Combine(configuration, "OSIsoft", "AF"));
            File.WriteAllText(Path.Combine(configuration, "OSIsoft", "AF", "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n</Configuration>\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configuration);
            var systems = new PISystems();
            System = systems[_host] ?? systems.Add(_host);
            System.Connect();
            Register(typeof(Periodic));
            Register(ruleType);
            Rule = System.AnalysisRulePlugIns[ruleType.Name];
            Periodic = System.TimeRulePlugIns["Periodic"];

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("ANALYSIS_SERVICE_STANDIN", address);
            _service = AnalysisServiceHost.Start(System, address, "127.0.0.1");
            System.Refresh();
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

        /// <summary>Registers the plug-in assembly of the given type on the server, as RegPlugIn does.</summary>
        private void Register(Type plugInType)
        {
            // The library loads a plug-in from its download folder when a copy of the same version is
            // there (every build here is 0.0.0.0): drop an earlier build's copy, so this build is loaded.
            string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OSIsoft", "AF", "PlugIns");
            if (Directory.Exists(downloads))
            {
                foreach (string copy in Directory.GetFiles(downloads, Path.GetFileName(plugInType.Assembly.Location), SearchOption.AllDirectories))
                {
                    File.Delete(copy);
                }
            }
            if (System.UploadPlugInAssembly(plugInType.Assembly.Location, true) <= 0)
            {
                throw new InvalidOperationException("no plug-in registered from " + plugInType.Assembly.Location);
            }
            // The programs that use a plug-in connect after it is registered.
            System.Disconnect();
            System.Connect();
        }

        public void Dispose()
        {
            _service.Dispose();
            new PISystems().Remove(_host);
            if (Directory.Exists(_data))
            {
                Directory.Delete(_data, true);
            }
        }
    }
}
