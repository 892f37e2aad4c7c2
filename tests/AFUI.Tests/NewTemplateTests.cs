/*
 * Tests AFOperations.NewElementTemplate on a new database that has two element categories, once
 * with its last argument false and once with true and the sheet cancelled. Plant sets the server
 * variables, adds and connects a unique host, and adds and checks in the database and categories;
 * Dispose removes the host and its store. The cancel test uses a WinForms timer that ticks on the
 * UI thread while the sheet is open. The timer presses Cancel on the first visible form, and
 * records the text of any other visible form as an error before closing it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The explorer's New template (AFOperations.NewElementTemplate) in a database of the asset server stand-in
    /// with element categories Rotating and Static.
    /// </summary>
    public sealed class NewTemplateTests : IDisposable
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

        /// <summary>
        /// Checks the categories in, so they exist in the database before any template is created.
        /// </summary>
        private AFDatabase Plant()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            db.ElementCategories.Add("Rotating");
            db.ElementCategories.Add("Static");
            db.CheckIn();
            return db;
        }

        [Fact]
        public void NewEventFrameTemplate_HasNoCategory()
        {
            AFDatabase db = Plant();

            // Called with false, unlike the cancel test's true, so no form is driven here. The
            // event-frame template must get an empty CategoriesString even though the database has
            // categories.
            AFElementTemplate template = AFOperations.NewElementTemplate(null, db.ElementTemplates, null, (object)typeof(AFEventFrame), false);

            Assert.Equal(string.Empty, template.CategoriesString);
        }

        [Fact]
        public void CancelOnTheNewTemplatesSheet_LeavesNoTemplate_AndShowsNoError()
        {
            AFDatabase db = Plant();
            Form sheet = null;
            string error = null;
            // A Forms timer ticks on the UI thread, so it still fires while the sheet pumps
            // messages inside the call.
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // ToArray takes a snapshot, because Close below changes Application.OpenForms
                // during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
                {
                    if (sheet == null)
                    {
                        // The new template's sheet: its Cancel button, as the user presses it.
                        sheet = form;
                        form.Controls.Find("btnCancel", true).OfType<Button>().Single().PerformClick();
                    }
                    else if (form != sheet)
                    {
                        // Joins the texts of the form's top-level controls, so a failure shows
                        // what any other window, such as an error message, said.
                        error = string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text));
                        form.Close();
                    }
                }
            };
            timer.Start();
            AFElementTemplate template;
            try
            {
                template = AFOperations.NewElementTemplate(null, db.ElementTemplates, null, (object)typeof(AFEventFrame), true);
            }
            finally
            {
                // Disposed in finally, so the timer stops even when the call throws.
                timer.Dispose();
            }

            Assert.NotNull(sheet);
            Assert.Null(error);
            Assert.Null(template);
            // Refreshed before the check, so the count reflects the database after the cancel.
            db.Refresh();
            Assert.Empty(db.ElementTemplates);
        }
    }
}
