/*
 * Checks that the reference type General page writes the parent and child names even when both are
 * edited to equal the type's own name, Feed. A reference type with parent name Consumer and child
 * name Supplier is checked in on a unique host. The page is shown in a form, bound to the type,
 * and its two text boxes are filled through CategoryPageTests.Type. The names are read after the
 * form is disposed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.PropertyPage;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// A reference type's General page on a reference type of the asset server stand-in.
    /// </summary>
    public sealed class ReferenceTypePageTests : IDisposable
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
        public void ParentAndChildNamesEditedToTheTypesOwnName_AreWritten()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            // The starting names differ from Feed, so writing Feed into each one is a real change.
            AFReferenceType feed = db.ReferenceTypes.Add("Feed", "Consumer", "Supplier");
            db.CheckIn();

            using (var form = new Form())
            {
                var page = new AFGeneralReferenceTypePage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                page.AFObject = feed;
                // One DoEvents pass lets the page fill its fields before the typing starts.
                Application.DoEvents();

                CategoryPageTests.Type(page, "txtParentName", "Feed");
                CategoryPageTests.Type(page, "txtChildName", "Feed");
            }

            // Joined into one string so that a failure shows both names at once; the expected
            // result is "Feed Feed".
            Assert.Equal("Feed Feed", feed.ParentName + " " + feed.ChildName);
        }
    }
}
