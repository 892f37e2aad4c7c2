/*
 * Exercises the attribute template UI against a freshly created Works database. The tests cover
 * the view control showing an element template and then one of its attribute templates, the helper
 * that picks the collection a new attribute template belongs to, and the attribute template page
 * keeping its description after a digits edit is committed. Each test adds its own server entry,
 * connects, and builds and checks in its objects before any control reads them. Find<T> and the
 * repeated DoEvents calls are needed because the grid and pages fill only as window messages are
 * processed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// An element template's Attribute Templates tab (the explorer's template designer) on the asset server stand-in.
    /// </summary>
    public sealed class AttributeTemplatesPageTests : IDisposable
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
        /// Depth-first search that returns the first descendant of type T, testing each child
        /// before descending into it. Returns null when no such control exists.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void ViewOfTemplate_ListsAttributeTemplates_AndAnAttributeTemplateGetsItsPage()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            AFElementTemplate motor = db.ElementTemplates.Add("Motor");
            AFAttributeTemplate speed = motor.AttributeTemplates.Add("Speed");
            motor.AttributeTemplates.Add("Current");
            db.CheckIn();

            using (var form = new Form())
            {
                var view = new AFViewControl { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                view.AFSetObject(motor);
                // Single requires exactly one control named tabControl anywhere in the form.
                TabControl tabs = form.Controls.Find("tabControl", true).OfType<TabControl>().Single();
                // An element template must show exactly these two tabs, in this order.
                Assert.Equal(new[] { "General", "Attribute Templates" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray());
                AFGridViewBase grid = Find<AFGridViewBase>(form);
                // Polls for up to 10 seconds while processing messages, because the rows appear
                // only after the view loads the template. Two rows are expected, for Speed and
                // Current.
                Stopwatch watch = Stopwatch.StartNew();
                while (grid.RowCount < 2 && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                Assert.Equal(2, grid.RowCount);

                view.AFSetObject(speed);
                Application.DoEvents();
                // More than one page may hold a valueName box, so the test picks the one whose
                // parent is the attribute templates page.
                Assert.Equal("Speed", form.Controls.Find("valueName", true).Single(c => c.Parent is AFAttributeTemplatesPage).Text);
            }
        }

        [Fact]
        public void NewAttributeTemplateOfATemplate_GoesIntoItsAttributeTemplates()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFElementTemplate motor = system.Databases.Add("Works").ElementTemplates.Add("Motor");

            // Assert.Same checks reference identity: the owning collection for a new attribute
            // template under an element template must be that template's own AttributeTemplates
            // instance.
            Assert.Same(motor.AttributeTemplates, AFHelper.GetOwningCollection(AFIdentity.AttributeTemplate, motor));
        }

        [Fact]
        public void DisplayDigitsCommitted_DescriptionStaysShown()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            AFElementTemplate motor = db.ElementTemplates.Add("Motor");
            AFAttributeTemplate speed = motor.AttributeTemplates.Add("Speed");
            speed.Description = "Shaft speed";
            speed.Type = typeof(double);
            db.CheckIn();

            using (var form = new Form())
            {
                var page = new AFAttributeTemplatesPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                page.AFObject = speed;
                Application.DoEvents();

                AFTextBoxCtrl digits = (AFTextBoxCtrl)page.Controls.Find("valueDisplayDigits", true).Single();
                // Mimics a user edit: enter editing mode, set the text, then commit.
                digits.SetEditing(true);
                digits.Text = "3";
                digits.Committed();
                Application.DoEvents();

                // Committing the digits must leave the description loaded from the checked-in
                // template unchanged.
                Assert.Equal("Shaft speed", page.Controls.Find("valueDescription", true).Single().Text);
            }
        }
    }
}
