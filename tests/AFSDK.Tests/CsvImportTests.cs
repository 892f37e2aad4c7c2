/*
 * Imports short CSV texts into a freshly checked-in database through PISystem.ImportCsv with null
 * as the progress handler, then reads the affected object back. Each test instance gets its own
 * host name and temporary folder. The constructor writes an empty known-server list there and
 * points the environment at it and at a store folder, and Dispose deletes the folder again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// CSV import through PISystem.ImportCsv as a program without a progress handler makes it, against the asset
    /// server stand-in (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class CsvImportTests : IDisposable
    {
        private readonly string _host = "csv-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public CsvImportTests()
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

        /// <summary>
        /// The theory runs once with CRLF and once with LF, so both line endings must parse to the
        /// same row.
        /// </summary>
        [Theory]
        [InlineData("\r\n")]
        [InlineData("\n")]
        public void ReferenceRowOfAnExistingChild_SetsItsReferenceType_WithoutAProgressHandler(string lineBreak)
        {
            var systems = new PISystems();
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            AFElement p = db.Elements.Add("P");
            AFElement c = p.Elements.Add("C");
            // The check-in comes before the import, so the row meets a child that already exists
            // on the server.
            db.CheckIn();

            // The Name column holds the child's full path; each "\\\\" in the literal is two
            // backslashes, giving \\host\Works\P\C. The x marks the row as selected.
            string csv = "Selected(x),Parent,Name,ObjectType,ReferenceType" + lineBreak
                + "x,P,\\\\" + _host + "\\Works\\P\\C,ElementReference,Composition" + lineBreak;
            // The mode has no AllowCreate, unlike the second test, whose row makes a new element.
            system.ImportCsv(db, PIImportMode.AllowUpdate | PIImportMode.AutoCheckIn, CultureInfo.InvariantCulture, csv, null);

            // Reads the reference types linking P to C to see that the row set Composition.
            Assert.Contains("Composition", p.GetReferenceTypes(c).Select(r => r.Name));
        }

        [Fact]
        public void FileWithoutSelectedColumn_ImportsTheFirstColumnsValue()
        {
            var systems = new PISystems();
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            db.Elements.Add("P");
            db.CheckIn();

            // There is no Selected column here, so the first column is Description, and its value
            // has to reach the new element C under P.
            string csv = "Description,Parent,Name,ObjectType\r\n"
                + "Pump house,P,C,Element\r\n";
            system.ImportCsv(db, PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.AutoCheckIn, CultureInfo.InvariantCulture, csv, null);

            Assert.Equal("Pump house", db.Elements["P"].Elements["C"].Description);
        }
    }
}
