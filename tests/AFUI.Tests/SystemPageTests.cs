/*
 * Checks that the PI System General page clears its fields when its system is set back to null. A
 * unique host is added and connected, and the page is shown in a form and given the system, then
 * null. A DoEvents pass after each step lets the page update, and the Name box must end up empty;
 * Dispose removes the host and its store.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI.PropertyPage;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// A PI System's General page on a system of the asset server stand-in.
    /// </summary>
    public sealed class SystemPageTests : IDisposable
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
        public void PageShowingASystem_ThenNone_ShowsEmptyFields()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();

            using (var form = new Form())
            {
                var page = new AFGeneralSystemPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                page.PISystem = system;
                Application.DoEvents();
                // Going back to null after a real system is the case under test; a page that never
                // had a system could not show whether its fields get cleared.
                page.PISystem = null;
                Application.DoEvents();

                // Single throws unless exactly one control named txtName exists under the page.
                Assert.Equal(string.Empty, page.Controls.Find("txtName", true).Single().Text);
            }
        }
    }
}
