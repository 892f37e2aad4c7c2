using System;
using System.Data;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using Xunit;

// The test classes of this assembly point the process's known-server list (XDG_CONFIG_HOME) at folders of
// their own, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AFSDK.Tests
{
    /// <summary>
    /// The explorer's audit trail, annotations and element versions, through OSIsoft.AFSDK's own calls as the
    /// explorer makes them, on an element checked in to the asset server stand-in (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class AuditAnnotationVersionTests : IDisposable
    {
        private readonly string _host = "audit-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public AuditAnnotationVersionTests()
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

        /// <summary>A new PISystems instance (as a newly started explorer has) and its connected system.</summary>
        private PISystem Connect()
        {
            var systems = new PISystems();
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            return system;
        }

        private AFElement P1()
        {
            return Connect().Databases["Works"].Elements["P1"];
        }

        private static DataRow[] RowsOf(DataTable table, string name)
        {
            return table.Rows.Cast<DataRow>().Where(r => (string)r["Name"] == name).ToArray();
        }

        [Fact]
        public void CheckedInElement_HasItsAuditTrailAnnotationsAndVersions()
        {
            PISystem system = Connect();
            AFDatabase works = system.Databases.Add("Works");
            works.Elements.Add("P1");
            works.CheckIn();
            AFElement p1 = P1();
            p1.Description = "feed pump";
            p1.CheckIn();

            // Tools > Audit Trail: the whole server's entries of the last hour, then one entry's details.
            var range = new AFTimeRange("*-1h", "*");
            var trail = new AFAuditTrail(system);
            DataRow[] entries = RowsOf(trail.GetFirst(range, 100), "P1");
            Assert.Equal(new[] { "Insert", "Update" }, entries.Select(r => (string)r["Action"]));
            Assert.All(entries, r => Assert.Equal(Environment.UserName, ((string)r["User"]).Split('\\').Last()));
            DataRow description = trail.GetDetails(entries[1]).Rows.Cast<DataRow>().Single(r => (string)r["Property Name"] == "Description");
            Assert.Equal("feed pump", description["New Value"]);

            // The element's Audit Trail Events: its own entries.
            DataTable own = new AFAuditTrail(system).GetFirst(p1, true, range, 100);
            Assert.Equal(2, own.Rows.Count);
            Assert.Equal(2, RowsOf(own, "P1").Length);

            // An annotation added on the element's page and given its text, read back through a new connection.
            Assert.Empty(p1.GetAnnotations());
            var annotation = new AFAnnotation(p1);
            annotation.Save();
            annotation.Value = "pump serviced";
            annotation.Save();
            AFAnnotation read = P1().GetAnnotations().Single();
            Assert.Equal("pump serviced", read.Value);
            read.Delete();
            Assert.Empty(P1().GetAnnotations());

            // Create Version with an effective date, Show History, and Delete there.
            var effective = new AFTime(DateTime.UtcNow.AddDays(-1));
            IAFVersionable version = p1.Version.Create(effective, "overhaul");
            Assert.NotNull(version);
            AFVersion created = P1().Version.FindVersions().Single(v => v.Comment == "overhaul");
            Assert.Equal(effective.UtcTime, created.EffectiveDate.UtcTime);
            created.Delete();
            Assert.DoesNotContain(P1().Version.FindVersions(), v => v.Comment == "overhaul");
        }

        [Fact]
        public void AnnotationEditedAndSaved_ReadsBackTheServersLaterText()
        {
            AFDatabase works = Connect().Databases.Add("Works");
            works.Elements.Add("P1");
            works.CheckIn();
            AFElement p1 = P1();
            var annotation = new AFAnnotation(p1);
            annotation.Save();
            annotation.Value = "pump serviced";
            annotation.Save();

            // Another program changes the text in the server's store (and stamps its lock, as the stand-in does
            // on a save); this explorer then reads the element's annotations again.
            string store = Path.Combine(_folder, "store", _host, "store.xml");
            File.WriteAllText(store, File.ReadAllText(store).Replace("pump serviced", "seal replaced"));
            File.WriteAllText(Path.Combine(_folder, "store", _host, "store.lock"), Guid.NewGuid().ToString());
            Assert.Equal("seal replaced", p1.GetAnnotations().Single().Value);
        }
    }
}
