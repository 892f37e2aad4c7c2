using System;
using System.Globalization;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// CSV export of a time value through PISystem.ExportCsv with a specific culture and the UTC option,
    /// against the asset server stand-in (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class CsvExportTimeTests : IDisposable
    {
        /// <summary>
        /// The random suffix keeps this server name, and the folder named after it, apart from
        /// other runs in the shared afsdk-tests directory.
        /// </summary>
        private readonly string _host = "exp-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public CsvExportTimeTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "afsdk-tests", _host);
            string config = Path.Combine(_folder, "config");
            Directory.CreateDirectory(Path.Combine(config, "OSIsoft", "AF"));
            File.WriteAllText(Path.Combine(config, "OSIsoft", "AF", "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(_folder, "store"));
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void UtcOption_WritesTheTimeInUtcWithTheCulturePattern()
        {
            var systems = new PISystems();
            // Reuses the system if the list already holds this name, otherwise adds it.
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            AFElement p = db.Elements.Add("P");
            AFAttribute when = p.Attributes.Add("When");
            when.Type = typeof(DateTime);
            // UTC noon is stored as local time, so the expected UTC text appears only if the
            // export converts it back.
            when.SetValue(new AFValue(new DateTime(2026, 1, 15, 12, 0, 0, DateTimeKind.Utc).ToLocalTime()));
            db.CheckIn();

            string csv = system.ExportCsv(p.Attributes, null, null, PIExportMode.DefaultValues | PIExportMode.UseUtcTime, new CultureInfo("en-US"));

            // The commas on both sides make this match a whole field rather than part of a longer
            // value.
            Assert.Contains(",1/15/2026 12:00:00 Z,", csv);
        }
    }
}
