/*
 * Covers how element categories change. The tests remove an element's only category and check it
 * in, compute the shared and combined categories of two selected elements through the categories
 * control, and delete a database category through the delete operation. Each test builds its own
 * Plant database and checks it in first, so later changes are measured against stored state.
 */
using System;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The categories of an element on the asset server stand-in, as the explorer's element page changes them.
    /// </summary>
    public sealed class CategoryTests : IDisposable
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
        public void RemovingTheLastCategoryOfAnElement_IsCheckedIn()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFCategory pumps = db.ElementCategories.Add("Pumps");
            AFElement p1 = db.Elements.Add("P1");
            p1.Categories.Add(pumps);
            db.CheckIn();

            p1.Categories.Remove(pumps);
            p1.CheckIn();
            // P1 is refreshed after CheckIn, so the assertion reads the element as reloaded rather
            // than only the local edit.
            p1.Refresh();

            Assert.Empty(p1.Categories.Select(c => c.Name));
        }

        /// <summary>The categories control as the element page uses it, its rebuild from the selection exposed.</summary>
        private sealed class CategoriesCtrl : AFCategoriesCtrl
        {
            public void Rebuild() => ReinitializeCategories();
        }

        [Fact]
        public void CategoriesOfSeveralElements_UnionKeepsTheFirstElementsCategories()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFCategory a = db.ElementCategories.Add("A"), b = db.ElementCategories.Add("B"), c = db.ElementCategories.Add("C");
            AFElement p1 = db.Elements.Add("P1");
            p1.Categories.Add(a);
            p1.Categories.Add(b);
            AFElement p2 = db.Elements.Add("P2");
            p2.Categories.Add(b);
            p2.Categories.Add(c);
            db.CheckIn();

            // CategoryIdentity selects element categories before the objects are assigned.
            using (var ctrl = new CategoriesCtrl { CategoryIdentity = AFIdentity.CategoryElement })
            {
                ctrl.AFObjects = new object[] { p1, p2 };
                // Worked case: P1 has A and B and P2 has B and C. The intersection is therefore B
                // alone, and the union is A, B and C.
                ctrl.Rebuild();

                Assert.Equal("B", ctrl.CategoryItemsIntersection);
                // The union comes back as one semicolon-separated string, so it is split and
                // sorted before comparing.
                Assert.Equal(new[] { "A", "B", "C" }, ctrl.CategoryItemsUnion.Split(';').OrderBy(n => n).ToArray());
            }
        }

        [Fact]
        public void DeletingACategoryOfTheDatabase_IsCheckedIn()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            db.ElementCategories.Add("Rotating");
            db.CheckIn();

            // The list's Delete (Delete Object), then Check In.
            Assert.True(AFOperations.Delete(null, db.ElementCategories["Rotating"], db, false));
            // The delete is followed by CheckIn, so the removal is stored before it is read back.
            db.CheckIn();

            // A new PISystems(true) looks the host up again, and its Plant database must list no
            // element categories.
            Assert.Empty(new PISystems(true)[_host].Databases["Plant"].ElementCategories);
        }
    }
}
