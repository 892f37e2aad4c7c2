/*
 * Tests the General page of a unit of measure and the display-unit dialog against a PI System on
 * the server named by AF_SERVER_STANDIN, with its data stored under a temp folder. Each test sets
 * the environment variables, adds a heat class and a half-heat unit, checks them in, and then
 * drives the UI. Dispose removes the host and its store.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UnitsOfMeasure;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// A unit of measure's General page on a unit of the asset server stand-in.
    /// </summary>
    public sealed class UOMPageTests : IDisposable
    {
        /// <summary>
        /// A host name unique to each test instance, so tests never share a system or a store
        /// folder.
        /// </summary>
        private readonly string _host = "afui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");

        public void Dispose()
        {
            new PISystems().Remove(_host);
            // Each host keeps its data in its own subfolder of the shared folder, and only that
            // subfolder is deleted.
            string store = Path.Combine(_data, _host);
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        [Fact]
        public void FormulaEdited_IsWrittenToTheUnit()
        {
            // Both variables are set before PISystems is created, so the new host uses that server
            // and stores its data under _data.
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            UOMDatabase uoms = system.UOMDatabase;
            UOMClass heat = uoms.UOMClasses.Add("Heat", "heat unit", "hu");
            UOM half = uoms.UOMs.Add("half heat unit", "hhu", heat.CanonicalUOM, 0.5, 0);
            half.UpdateFormula(heat.CanonicalUOM, "hu * 2", "hhu / 2");
            uoms.CheckIn();

            using (var form = new Form())
            {
                var page = new AFGeneralUOMPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                page.AFObject = half;
                // Lets the form handle its pending messages, so the page shows the unit before
                // text is typed into it.
                Application.DoEvents();

                CategoryPageTests.Type(page, "txtFormulaFrom", "hu * 2.0");
            }

            // Read after the form is disposed, so the typed formula must already be on the UOM
            // object.
            Assert.Equal("hu * 2.0", half.RefFormulaFrom);
        }

        [Fact]
        public void DisplayUnitDialog_OkGivesTheChosenUnitAndItsPersistBox()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            UOMDatabase uoms = system.UOMDatabase;
            UOMClass heat = uoms.UOMClasses.Add("Heat", "heat unit", "hu");
            UOM half = uoms.UOMs.Add("half heat unit", "hhu", heat.CanonicalUOM, 0.5, 0);
            uoms.CheckIn();

            // The user picks "hhu", ticks "make persistent" and presses OK.
            var timer = new Timer { Interval = 100 };
            // A Windows Forms timer ticks on the UI thread, so it can only fire in a message loop
            // run during the blocking GetDisplayUOM call. Each tick looks for the visible dialog
            // until it is there.
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "AFSelectDisplayUOM" && f.Visible);
                if (dialog == null)
                    return;
                // Stopped first, so the selection and the click happen once.
                timer.Stop();
                ((AFComboBox)dialog.Controls.Find("cmbUOMs", true).Single()).AFSelection = half;
                ((CheckBox)dialog.Controls.Find("chkPersistDisplayUOM", true).Single()).Checked = true;
                ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
            };
            timer.Start();
            // Starts false, so a true result can only come from the ticked box.
            bool persist = false;
            UOM chosen;
            try
            {
                chosen = AFOperations.GetDisplayUOM(null, heat.CanonicalUOM, heat.CanonicalUOM, null, ref persist);
            }
            finally
            {
                // Disposed in finally, so the timer stops even when the call throws.
                timer.Dispose();
            }

            // The null-conditional operator turns a missing unit into a failed assertion rather
            // than an exception.
            Assert.Equal("hhu", chosen?.Abbreviation);
            Assert.True(persist);
        }
    }
}
