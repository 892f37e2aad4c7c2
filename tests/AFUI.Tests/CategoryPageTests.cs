/*
 * Edits a category's name and description through the view control's property page, then checks
 * the results on the category object itself. The internal static Type helper drives an
 * AFTextBoxCtrl the way a keyboard edit would and asserts that the commit succeeded.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// A category's property page, as the explorer's view shows it, on a category of the asset server stand-in.
    /// </summary>
    public sealed class CategoryPageTests : IDisposable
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

        // Types the text into the box as the user does, then commits it as Enter does.
        internal static void Type(Control view, string name, string text)
        {
            // Find searches all descendants. Single fails the test if the name is missing or
            // repeated, and the cast fails if the control is not an AFTextBoxCtrl.
            AFTextBoxCtrl box = (AFTextBoxCtrl)view.Controls.Find(name, true).Single();
            box.SetEditing(true);
            box.Text = text;
            // Committed reports whether the edit was accepted, so a rejected edit fails the test
            // at the field that was typed.
            Assert.True(box.Committed());
        }

        [Fact]
        public void CategoryPage_EditsNameAndDescription()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFCategory category = db.ElementCategories.Add("Category");
            db.CheckIn();

            using (var form = new Form())
            {
                var view = new AFViewControl { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                view.AFSetObject(category);
                Application.DoEvents();

                Type(view, "txtName", "Heat");
                Type(view, "txtDescription", "hot parts");
            }

            // These values are read after the form is disposed, so they show that both commits
            // reached the category object: the expected result is "Heat hot parts".
            Assert.Equal("Heat hot parts", category.Name + " " + category.Description);
        }
    }
}
