/*
 * Each test builds its data through one Connect instance and reads it back through another, so
 * results come from the server's store rather than cached objects. Connect, CreatePump and _host
 * are the ones declared alongside the class's constructor, so every test here also gets its own
 * host and folders. The tests cover ordering and name rules of collections, paths, searches,
 * units, models, event frames and notification contact templates.
 */
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.UnitsOfMeasure;
using Xunit;

namespace AFServer.Tests
{
    /// <summary>The core library's collection, path, search and library jobs against the stand-in, and the
    /// library's own rules they rest on.</summary>
    public sealed partial class StandInJobTests
    {
        [Fact]
        public void CheckedInRootElements_AreListedByIndexNameAndEnumeration()
        {
            AFDatabase db = Connect().Databases.Add("Plant");
            db.Elements.Add("B");
            db.Elements.Add("A");
            db.CheckIn();

            // Index 0 is A although B was added first, so after check-in the collection is ordered
            // by name.
            Assert.Equal("A", db.Elements[0].Name);
            Assert.NotNull(db.Elements["B"]);
            // A new instance reads the same order from the store.
            Assert.Equal(new[] { "A", "B" }, Connect().Databases["Plant"].Elements.Select(e => e.Name).ToArray());
        }

        [Fact]
        public void AddingASecondElementOfTheSameName_IsRefusedAndLeavesTheCollection()
        {
            AFDatabase db = Connect().Databases.Add("Plant");
            db.Elements.Add("P-101");

            // The second name differs only in case and is refused, so element names are compared
            // without regard to case.
            Assert.Throws<System.InvalidOperationException>(() => db.Elements.Add("p-101"));
            // The refused add must leave the first element as the only one.
            Assert.Single(db.Elements);
        }

        [Fact]
        public void AbsolutePath_FindsTheDatabase()
        {
            CreatePump(Connect(), "Plant", 1.0);

            // The path starts with two backslashes and the host, so no starting object is needed.
            // The as cast yields null for a wrong type, and found?.Name then fails the equality.
            var found = AFObject.FindObject(@"\\" + _host + @"\Plant") as AFDatabase;

            Assert.Equal("Plant", found?.Name);
        }

        [Fact]
        public void FindElementsByTemplateName_ReturnsTheElements()
        {
            CreatePump(Connect(), "Plant", 1.0);

            // Searches by template name Pump through the whole hierarchy (the true argument),
            // sorted by name, with no upper limit on count.
            AFNamedCollectionList<AFElement> found = AFElement.FindElements(Connect().Databases["Plant"], null, "Pump",
                AFSearchField.Template, true, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);

            Assert.Equal("P-101", Assert.Single(found).Name);
        }

        [Fact]
        public void ElementSearchQuery_FindsByName()
        {
            CreatePump(Connect(), "Plant", 1.0);

            // Name:P-* is a wildcard name filter, and Single requires exactly one match.
            using (var search = new AFElementSearch(Connect().Databases["Plant"], "pumps", "Name:P-*"))
                Assert.Equal("P-101", Assert.Single(search.FindObjects()).Name);
        }

        [Fact]
        public void EnumerationSetValues_ReadBackThroughAnotherPISystems()
        {
            AFDatabase db = Connect().Databases.Add("Plant");
            AFEnumerationSet states = db.EnumerationSets.Add("States");
            states.Add("Off", 0);
            states.Add("On", 1);
            db.CheckIn();

            AFEnumerationSet read = Connect().Databases["Plant"].EnumerationSets["States"];

            // Both values survive the round trip, and On keeps its number 1.
            Assert.Equal(2, read.Count);
            Assert.Equal(1, read["On"].Value);
        }

        [Fact]
        public void CheckedInAnalysis_IsListedUnderItsTarget()
        {
            CreatePump(Connect(), "Plant", 1.0);
            AFDatabase db = Connect().Databases["Plant"];
            // The analysis is not kept in a variable; the check-in and the later lookup under
            // P-101 are what show it was stored with its target.
            new AFAnalysis(db, "Efficiency") { Target = db.Elements["P-101"] };
            db.CheckIn();

            AFElement pump = Connect().Databases["Plant"].Elements["P-101"];

            Assert.Equal("Efficiency", Assert.Single(pump.Analyses).Name);
        }

        [Fact]
        public void AttributeAddedToACheckedInElement_KeepsItsChangesThroughCheckIn()
        {
            AFDatabase db = Connect().Databases.Add("Plant");
            db.Elements.Add("Tank");
            db.CheckIn();
            // Fetched through a second instance, so the attribute is added to an element that is
            // already checked in, not one that is still new.
            AFElement tank = Connect().Databases["Plant"].Elements["Tank"];
            AFAttribute level = tank.Attributes.Add("Level");
            level.Type = typeof(double);
            level.SetValue(new AFValue(3.5));
            // Only the element is checked in, not the database.
            tank.CheckIn();

            Assert.Equal(3.5, System.Convert.ToDouble(Connect().Databases["Plant"].Elements["Tank"].Attributes["Level"].GetValue().Value));
        }

        [Fact]
        public void NewUnitOfMeasure_ConvertsThroughAnotherPISystems()
        {
            UOMDatabase uoms = Connect().UOMDatabase;
            UOMClass mass = uoms.UOMClasses.Add("Mass", "kilogram", "kg");
            // Factor 0.45359237 and offset 0 define one pound in kilograms. Convert reads its
            // argument in the unit passed and returns it in the unit it is called on: 1 kg divided
            // by 0.45359237 gives about 2.2046 lb, checked to four places.
            uoms.UOMs.Add("pound", "lb", mass.CanonicalUOM, 0.45359237, 0);
            uoms.CheckIn();

            UOMs read = Connect().UOMDatabase.UOMs;

            Assert.Equal(2.2046, read["lb"].Convert(1.0, read["kg"]), 4);
        }

        [Fact]
        public void CheckedInModel_IsFoundThroughAnotherPISystems()
        {
            AFDatabase db = Connect().Databases.Add("Plant");
            db.Models.Add("Balance", null);
            db.CheckIn();

            Assert.NotNull(Connect().Databases["Plant"].Models["Balance"]);
        }

        [Fact]
        public void DatabaseRemovedThroughAnotherPISystems_IsGoneAfterRefresh()
        {
            PISystem system = Connect();
            system.Databases.Add("Plant").CheckIn();
            Assert.NotNull(system.Databases["Plant"]);

            // The removal goes through another instance, so system's list still holds Plant until
            // Refresh reads the server again.
            Connect().Databases.Remove("Plant");
            system.Refresh();

            Assert.Null(system.Databases["Plant"]);
        }

        [Fact]
        public void EventFrameReferencedElements_ReadBackThroughAnotherPISystems()
        {
            AFDatabase db = Connect().Databases.Add("Plant");
            AFElement pump = db.Elements.Add("P-101"), valve = db.Elements.Add("V-1");
            // The elements are checked in before the event frame is made, so the frame references
            // stored elements.
            db.CheckIn();
            var run = new OSIsoft.AF.EventFrame.AFEventFrame(db, "Batch 1") { PrimaryReferencedElement = pump };
            run.ReferencedElements.Add(valve);
            db.CheckIn();

            var read = OSIsoft.AF.EventFrame.AFEventFrame.FindEventFrame(Connect(), run.ID);

            // The list holds P-101 although only V-1 was added to it, so setting the primary
            // element also puts it among the referenced ones. The names are sorted because order
            // is not asserted.
            Assert.Equal(new[] { "P-101", "V-1" }, read.ReferencedElements.Select(e => e.Name).OrderBy(n => n));
            Assert.Equal("P-101", read.PrimaryReferencedElement.Name);
        }

        [Fact]
        public void CheckedInContactTemplate_ReadsBackThroughAnotherPISystems()
        {
            // Contact templates hang off the system, not a database, and are checked in on their
            // own.
            new AFNotificationContactTemplate(Connect(), "Operators").CheckIn();

            Assert.NotNull(Connect().NotificationContactTemplates["Operators"]);
        }
    }
}
