/*
 * Checks that AFOperations.DropTheObject, given the same element as both the dropped object and
 * the target, adds a copy next to it. The test adds a unique host and checks in a database with
 * the root element P1. It then drops P1 onto P1, refreshes the database and counts its elements;
 * Dispose removes the host and its store.
 */
using System;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The explorer's paste (AFOperations.DropTheObject, behind Copy and Paste in the tree and the grid)
    /// against the asset server stand-in.
    /// </summary>
    public sealed class PasteTests : IDisposable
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
        public void PastingAnElementOntoItself_AddsACopyBesideIt()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElement p1 = db.Elements.Add("P1");
            db.CheckIn();

            // Called with a null first argument; the call must return 1.
            Assert.Equal(1, AFOperations.DropTheObject(null, p1, p1));

            db.Refresh();
            // Two elements after the refresh, the original and its copy, and one of them is still
            // named P1.
            Assert.Equal(2, db.Elements.Count);
            Assert.NotNull(db.Elements["P1"]);
        }
    }
}
