/*
 * Drives a backfill the way the management screen does. A search for analyses by name goes to
 * ANRecalculationServant, which queues them on an analysis service started in this process at a
 * loopback address. The test waits first for the servant's WorkCompleted event and then for the
 * service to write the analysis output, and both waits share one 60-second budget. The constructor
 * sets up the asset server, the plug-ins and the service in that order, and Dispose takes them
 * down in reverse.
 */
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
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.Time.TimeRule;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;
using Xunit;

namespace AnalyticsUI.Tests
{
    /// <summary>
    /// The management UI's backfill: an expression analysis queued by the recalculation servant on
    /// the analysis service stand-in (ANALYSIS_SERVICE_STANDIN), which writes its output.
    /// </summary>
    public sealed class BackfillTests : IDisposable
    {
        /// <summary>
        /// Random host and data folder names keep each test's server and store apart from every
        /// other run.
        /// </summary>
        private readonly string _host = "anbf-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "anbf-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly PISystem _system;
        private readonly AnalysisServiceHost _service;

        public BackfillTests()
        {
            // These are set before PISystems is created, so the connection below goes to the
            // server they name, with its store in _data.
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            var systems = new PISystems();
            _system = systems[_host] ?? systems.Add(_host);
            _system.Connect();
            PreviewTests.Register(_system, typeof(Periodic));
            PreviewTests.Register(_system, typeof(OSIsoft.AF.Analysis.AnalysisRule.PerformanceEquation));

            // Port 0 lets the system pick a free port; the listener is stopped at once so that the
            // service can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The address is published before the service starts, so clients in this process find
            // the service there.
            Environment.SetEnvironmentVariable("ANALYSIS_SERVICE_STANDIN", address);
            _service = AnalysisServiceHost.Start(_system, address, "127.0.0.1");
            _system.Refresh();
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

        [Fact]
        public void Backfill_QueuesTheAnalysisAndTheServiceWritesItsOutput()
        {
            AFDatabase afDatabase = _system.Databases.Add("Plant");
            AFAnalysis analysis = PreviewTests.AddAnalysis(_system, afDatabase, "If 'Flow' > 10 Then 'Flow' * 2 Else 0");
            AFAttribute output = ((AFElement)analysis.Target).Attributes["Output"];

            // All analyses the management screen's search finds (here: by name), as its "select all" backfill does.
            var criteria = new ANSearchCriteria(ANSearchItemType.Analysis, _system.ID, afDatabase.ID, 0, 0,
                new[] { new AFSearchFilterToken(AFSearchFilter.Name, analysis.Name) }, 0, int.MaxValue);
            using (var services = new AnalysisApplicationServices(_system))
            {
                var servant = new ANRecalculationServant(services.Client);
                RecalculationAsyncWorkerArguments completed = null;
                // Records the completion arguments; the loop below polls this field.
                servant.WorkCompleted += (sender, e) => completed = e;

                servant.QueueAnalysesForRecalculationAsync(criteria, new AFTimeRange("*-1h", "*"), RecalculationMode.Replace, false, _system.CurrentUserName);

                var sw = Stopwatch.StartNew();
                while (completed == null && sw.Elapsed < TimeSpan.FromSeconds(60))
                {
                    Thread.Sleep(100);
                }
                Assert.NotNull(completed);
                Assert.True(!completed.HasError, completed.Error);
                Assert.Equal(RecalculationAsyncWorkerTaskType.QueueAnalyses, completed.TaskType);

                // Output starts without a value, so a non-zero double means the service has
                // written. Refreshing the database lets the attribute read that write. The
                // stopwatch is not restarted, so both waits share the same 60 seconds.
                while (!(output.GetValue().Value is double written && written != 0) && sw.Elapsed < TimeSpan.FromSeconds(60))
                {
                    Thread.Sleep(200);
                    afDatabase.Refresh();
                }
                // Flow 12.5 is above 10, so the expression gives 12.5 * 2 = 25.
                Assert.Equal(25.0, Convert.ToDouble(output.GetValue().Value));
            }
        }
    }
}
