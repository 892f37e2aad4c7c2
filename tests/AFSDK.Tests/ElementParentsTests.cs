/*
 * Sets up the per-test host, known-server file and store folder like the other suites, then builds
 * a three-level chain P, C, G in one database and checks it in. GetParents is asked about C, the
 * middle element. A correct answer must look upward and return only P, never C's own child G.
 * Dispose removes the folder and with it the stored database.
 */
using System;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// The parents of a saved element by reference type (AFElement.GetParents), against the asset server stand-in
    /// (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class ElementParentsTests : IDisposable
    {
        private readonly string _host = "parents-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public ElementParentsTests()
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
        public void GetParentsByReferenceType_ReturnsTheParent()
        {
            var systems = new PISystems();
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            AFElement p = db.Elements.Add("P");
            AFElement c = p.Elements.Add("C");
            // G gives C a child, so a query that returned children instead of parents would show G
            // in the result.
            c.Elements.Add("G");
            db.CheckIn();

            // Parent-Child is the reference type Elements.Add used for both links. The result is
            // sorted by name and capped at ten.
            var parents = c.GetParents(db.ReferenceTypes["Parent-Child"], AFSortField.Name, AFSortOrder.Ascending, 10);

            Assert.Equal(new[] { "P" }, parents.Select(e => e.Name));
        }
    }
}
