/*
 * Checks that creating a version of an element leaves that element alive and records the version.
 * The element is created and checked in through one PISystems object. It is then read back through
 * a new PISystems lookup of the same host, as a tree listing would, before Version.Create is
 * called on it.
 */
using System;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// Versions of an element on the asset server stand-in, as the explorer's tree makes them.
    /// </summary>
    public sealed class AuditVersionTests : IDisposable
    {
        private readonly string _host = "afui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");

        public void Dispose()
        {
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        [Fact]
        public void CreatingAVersionOfAnElementListedInItsDatabase_KeepsTheListedElement()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            db.Elements.Add("P1");
            db.CheckIn();

            // The tree lists the database's elements; Create Version on the listed P1, effective yesterday.
            PISystem explorer = new PISystems()[_host];
            explorer.Connect();
            AFElement p1 = explorer.Databases["Plant"].Elements.Cast<AFElement>().Single();
            p1.Version.Create(new AFTime(DateTime.UtcNow.AddDays(-1)), "overhaul");

            // Creating the version must not mark the listed element deleted, and FindVersions must
            // include one carrying the given comment.
            Assert.False(p1.IsDeleted);
            Assert.Contains(p1.Version.FindVersions(), v => v.Comment == "overhaul");
        }
    }
}
