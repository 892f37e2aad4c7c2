using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AN;
using OSIsoft.AN.WCF;
using Xunit;

namespace AnalyticsUI.Tests
{
    /// <summary>
    /// Jobs of the shared analysis library (053) under the management UI: a telemetry report rebuilt
    /// from its own data, the dependency paths between analyses, and the notification client setting
    /// of a system on the asset server stand-in.
    /// </summary>
    public sealed class AnalysisLibraryTests : IDisposable
    {
        private readonly string _host = "anlib-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "anlib-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly PISystem _system;

        public AnalysisLibraryTests()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            var systems = new PISystems();
            _system = systems[_host] ?? systems.Add(_host);
            _system.Connect();
        }

        public void Dispose()
        {
            new PISystems().Remove(_host);
            if (Directory.Exists(_data))
            {
                Directory.Delete(_data, true);
            }
        }

        [Fact]
        public void TelemetryReport_IsRebuiltFromItsOwnDataWhenTheEnumHasGaps()
        {
            var sent = new CountersReport();
            sent.Set(Counters.Evaluations, 12L);
            sent.Set(Counters.Errors, 3L);

            CountersReport received = ANTelemetryReport<Counters>.ReportFromTelemetryData<CountersReport>(sent.GetData());

            Assert.Equal(12L, received[Counters.Evaluations]);
            Assert.Equal(3L, received[Counters.Errors]);
        }

        [Fact]
        public void DependencyPaths_EndWhenTheGraphHasACycle()
        {
            // Analysis A feeds B, B feeds C and D, and C feeds B again: one path leads from A to D.
            var children = new Dictionary<string, ICollection<string>>
            {
                { "A", new List<string> { "B" } },
                { "B", new List<string> { "C", "D" } },
                { "C", new List<string> { "B" } },
            };
            var sorter = new ANTopologicalSorter<string>(children);

            Assert.Equal(new[] { "A", "B", "D" }, sorter.GetAllPaths("A", "D").Single());
            Assert.Equal(1, sorter.GetAllPathsCount("A", "D"));
        }

        [Fact]
        public void NotificationsStore_ReadsAClientSettingThatHoldsNoValue()
        {
            // The setting \Configuration\OSIsoft\PIANO\Notifications\Service|Configuration exists but
            // was never given a value.
            AFDatabase configuration = _system.Databases["Configuration"] ?? _system.Databases.Add("Configuration");
            AFElement element = configuration.Elements.Add("OSIsoft").Elements.Add("PIANO").Elements.Add("Notifications").Elements.Add("Service");
            element.Attributes.Add("Configuration").Type = typeof(string);
            configuration.CheckIn();

            var store = new OSIsoft.PINotifications.WCF.PINotificationsConfigurationStore(_system);

            // No host is known, so the client gets no service address, as without the setting.
            Assert.Null(store.GetChannelFactory().Endpoint?.Address);
        }

        /// <summary>A report enum whose members are numbered with gaps, as telemetry reports may be.</summary>
        internal enum Counters
        {
            Evaluations = 1,
            Errors = 5,
        }

        internal sealed class CountersReport : ANTelemetryReport<Counters>
        {
            public void Set(Counters counter, object value)
            {
                this[counter] = value;
            }
        }
    }
}
