using System;
using System.IO;
using OSIsoft.AF;

namespace Analytics.Tests
{
    /// <summary>
    /// A PI System of its own on the asset server stand-in (AF_SERVER_STANDIN), its store in a temp
    /// directory of the test, removed afterwards.
    /// </summary>
    public sealed class AssetServer : IDisposable
    {
        private readonly string _host = "an-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "an-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public AssetServer()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            var systems = new PISystems();
            System = systems[_host] ?? systems.Add(_host);
            System.Connect();
        }

        public PISystem System { get; }

        /// <summary>Uploads the plug-in assembly holding <paramref name="ruleType"/> to the server and returns its plug-in.</summary>
        public AFPlugIn UploadAnalysisRule(Type ruleType)
        {
            System.UploadPlugInAssembly(ruleType.Assembly.Location, true);
            System.Disconnect();
            System.Connect();
            AFPlugIn plugIn = System.AnalysisRulePlugIns[ruleType.Name];
            if (plugIn == null)
            {
                throw new InvalidOperationException("no plug-in " + ruleType.Name + " among " + string.Join(", ", System.AnalysisRulePlugIns));
            }
            return plugIn;
        }

        public void Dispose()
        {
            new PISystems().Remove(_host);
            if (Directory.Exists(_data))
            {
                Directory.Delete(_data, true);
            }
        }
    }
}
