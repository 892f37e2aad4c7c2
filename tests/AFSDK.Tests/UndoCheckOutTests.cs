/*
 * Every call to Connect builds a new PISystems, so each read goes to the server's store instead of
 * objects already in memory. The test checks in database Works with P1. A second instance adds an
 * element and applies the change without checking in, and a third instance confirms it sees both
 * elements. The checkout is then undone, and a fourth instance must see only P1. Dispose deletes
 * the per-test folder.
 */
using System;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// The explorer's File > Undo Check Out (all listed objects checked), through OSIsoft.AFSDK's own calls as the
    /// explorer makes them, against the asset server stand-in (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class UndoCheckOutTests : IDisposable
    {
        private readonly string _host = "undo-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public UndoCheckOutTests()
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

        [Fact]
        public void UndoCheckOutOfDatabase_DropsNewElementNeverCheckedIn()
        {
            AFDatabase works = Connect().Databases.Add("Works");
            works.Elements.Add("P1");
            works.CheckIn();

            AFDatabase db = Connect().Databases["Works"];
            db.Elements.Add("Element");
            // ApplyChanges sends the new element to the server while it stays checked out, which
            // is why a separate instance can list it before the undo.
            db.ApplyChanges();
            // Sorted by name so the assertion does not depend on listing order.
            Assert.Equal(new[] { "Element", "P1" }, Connect().Databases["Works"].Elements.Select(e => e.Name).OrderBy(n => n));
            // The effect checked is that an element never checked in disappears from the store
            // entirely.
            db.UndoCheckOut(false);

            Assert.Equal(new[] { "P1" }, Connect().Databases["Works"].Elements.Select(e => e.Name));
        }
    }
}
