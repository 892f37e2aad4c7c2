/*
 * The test builds the set Mode with Off as 0 and On as 1, checks the database in, and resolves a
 * path relative to the database with AFObject.FindObject. Setup and cleanup match the other
 * suites: a fresh host, a temp config with an empty known-server list, and a store folder deleted
 * in Dispose.
 */
using System;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// A path that names the values of an enumeration set with the plural EnumerationValues[...] form finds
    /// the value, against the asset server stand-in (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class EnumerationValuePathTests : IDisposable
    {
        private readonly string _host = "enum-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public EnumerationValuePathTests()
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
        public void EnumerationValuesIdentity_FindsTheValueOfTheSet()
        {
            var systems = new PISystems();
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            AFEnumerationSet mode = db.EnumerationSets.Add("Mode");
            mode.Add("Off", 0);
            mode.Add("On", 1);
            db.CheckIn();

            // The database is the starting object, so the path begins at its EnumerationSets
            // collection instead of a server name.
            AFObject found = AFObject.FindObject(@"EnumerationSets[Mode]\EnumerationValues[On]", db);

            // IsType fails when FindObject returns null or another kind of object, and casts the
            // result for the name and value checks.
            AFEnumerationValue value = Assert.IsType<AFEnumerationValue>(found);
            Assert.Equal("On", value.Name);
            // Value 1 tells On apart from Off (0), so a lookup that fell back to the first value
            // of the set fails here.
            Assert.Equal(1, value.Value);
        }
    }
}
