using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AnalysisServiceStandIn;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using Xunit;

namespace Analytics.Tests
{
    /// <summary>
    /// The library's analysis service client (051 AFAnalysisService, 053's contract) against the analysis
    /// service stand-in, selected by ANALYSIS_SERVICE_STANDIN.
    /// </summary>
    public sealed class AnalysisServiceTests : IDisposable
    {
        private readonly AssetServer _server = new AssetServer();
        private readonly AnalysisServiceHost _service;

        public AnalysisServiceTests()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("ANALYSIS_SERVICE_STANDIN", address);
            _service = AnalysisServiceHost.Start(_server.System, address, "127.0.0.1");
            _server.System.Refresh();
        }

        public void Dispose()
        {
            _service.Dispose();
            _server.Dispose();
        }

        [Fact]
        public void QueuedRecalculation_RunsTheAnalysisOnTheService()
        {
            AFPlugIn rollup = _server.UploadAnalysisRule(typeof(OSIsoft.AF.Analysis.AnalysisRule.Rollup));
            AFDatabase db = _server.System.Databases.Add("Plant");
            AFElement area = db.Elements.Add("Area");
            for (int i = 1; i <= 3; i++)
            {
                AFAttribute level = area.Elements.Add("Tank" + i).Attributes.Add("Level");
                level.Type = typeof(double);
                level.SetValue(new AFValue((double)i));
            }
            area.Attributes.Add("Sum").Type = typeof(double);
            AFAnalysis analysis = db.Analyses.Add("Total level");
            analysis.Target = area;
            analysis.AnalysisRulePlugIn = rollup;
            analysis.AnalysisRule.VariableMapping = "SearchCriteria||*|Level;Sum||Sum";
            db.CheckIn();

            AFAnalysisService service = _server.System.AnalysisService;
            Assert.True(service.CanQueueCalculation(out string reason), reason);
            object job = service.QueueCalculation(new[] { analysis }, new AFTimeRange("*-1h", "*"), AFAnalysisService.CalculationMode.FillDataGaps);
            Assert.NotEqual(Guid.Empty, Guid.Parse((string)job));

            var sw = Stopwatch.StartNew();
            AFAttribute sum = area.Attributes["Sum"];
            while (Convert.ToDouble(sum.GetValue().Value) == 0 && sw.Elapsed < TimeSpan.FromSeconds(60))
            {
                Thread.Sleep(200);
                db.Refresh();
            }
            Assert.Equal(6.0, Convert.ToDouble(sum.GetValue().Value));
        }
    }
}
