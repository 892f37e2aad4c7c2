/*
 * Checks the COG display-context model end to end. A hand-written XML context is loaded, and its
 * databases, datasources, symbols and time ranges are read back through typed items. The result is
 * then saved and reloaded to show that the output is stable. Further facts cover TimeUtilities
 * conversions between DateTime and UTC seconds, the rules kept by Range, Time and
 * Datasource/Symbol equality, and how loading null or broken XML behaves. Each test builds its own
 * objects, so no state is shared between them.
 */
using System;
using System.Linq;
using OSIsoft.Context.Cog;
using Xunit;

namespace ContextCog.Tests
{
    /// <summary>A display context written by hand, loaded and saved through the COG model.</summary>
    public class ContextCogTests
    {
        /// <summary>
        /// Links go by id: each datasource names its database through DbRef, the symbol lists
        /// datasources by Ref, and each Range targets either the symbol or one datasource. The
        /// first range uses relative times; the second gives absolute times with the end before the
        /// start.
        /// </summary>
        private const string DisplayContext =
            "<COG xmlns=\"http://xml.osisoft.com/context/cog\" Version=\"1.0\" Id=\"display1\">" +
            "<Databases Version=\"1.0\"><PI Id=\"pi1\" Node=\"localhost\" Port=\"5450\" /><AF Id=\"af1\" Node=\"localhost\" Db=\"Plant\" /></Databases>" +
            "<Datasources Version=\"1.0\">" +
            "<PIData Id=\"ds1\" DbRef=\"pi1\"><Tag Name=\"sinusoid\" /></PIData>" +
            "<AFData Id=\"ds2\" DbRef=\"af1\"><AFAttribute Name=\"Temperature\" ElementPath=\"\\\\localhost\\Plant\\Unit1\" /></AFData>" +
            "</Datasources>" +
            "<Symbols Version=\"1.0\"><Symbol Id=\"trend1\"><Datasource Ref=\"ds1\" /><Datasource Ref=\"ds2\" /></Symbol></Symbols>" +
            "<Contexts Version=\"1.0\">" +
            "<Range Symbol=\"trend1\" StartTime=\"*-8h\" EndTime=\"*\" />" +
            "<Range Datasource=\"ds1\" StartTime=\"2024-05-01T08:00:00Z\" EndTime=\"2024-05-01T00:00:00Z\" />" +
            "</Contexts>" +
            "</COG>";

        [Fact]
        public void DisplayContextLoadsAndSavesUnchanged()
        {
            COG cog = COG.LoadFromXml(DisplayContext);

            Assert.Equal("display1", cog.Id);
            Assert.Equal(2, cog.Databases.Items.Count);
            // Items are read through base-typed lists, so the tag here, and the ranges below, must
            // be cast to their concrete types.
            Assert.Equal("sinusoid", ((Tag)cog.Datasources.Items[0].Items[0]).Name);
            Assert.Equal("trend1", cog.Symbols.Items[0].Id);
            Range relative = (Range)cog.Contexts.Items[0];
            Assert.Equal("*-8h", relative.StartTime);
            Assert.Equal("*", relative.EndTime);

            // A range given end before start is put in order on load.
            Range absolute = (Range)cog.Contexts.Items[1];
            DateTime start, end;
            // GetTimeRange reports success and hands back the range already ordered.
            // ToUniversalTime makes the checks hold whatever DateTimeKind it returns.
            Assert.True(absolute.GetTimeRange(out start, out end));
            Assert.Equal(new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc), start.ToUniversalTime());
            Assert.Equal(new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc), end.ToUniversalTime());

            // The saved text, not the hand-written input, is the baseline. Loading already
            // reorders the second range, so only a second save can be expected to match the first
            // exactly.
            string saved = cog.ToXml();
            COG reloaded = COG.LoadFromXml(saved);
            Assert.Equal(saved, reloaded.ToXml());
            Assert.Equal(cog.Contexts.Items.Count, reloaded.Contexts.Items.Count);
            // Zip pairs the contexts by position, so this also checks that their order survives
            // the round trip.
            Assert.True(cog.Contexts.Items.Zip(reloaded.Contexts.Items, (a, b) => a.Equals(b)).All(x => x));
        }

        [Fact]
        public void TimeUtilitiesConvertBetweenUtcSecondsAndTimes()
        {
            DateTime time = new DateTime(2024, 5, 1, 8, 0, 0, 250, DateTimeKind.Utc);
            // The 250 ms part shows up as .25 in the seconds value; the comparison allows six
            // decimal places.
            double seconds = TimeUtilities.ToUtcSeconds(time);
            Assert.Equal(1714550400.25, seconds, 6);
            Assert.Equal(time, TimeUtilities.FromUtcSeconds(seconds));

            double parsed;
            Assert.True(TimeUtilities.TryParse("2024-05-01T08:00:00.25Z", out parsed));
            Assert.Equal(seconds, parsed, 6);
            // An unparsable string gives false rather than an exception.
            Assert.False(TimeUtilities.TryParse("yesterday", out parsed));
        }

        [Fact]
        public void TimeUtilitiesClampOutOfRangeSeconds()
        {
            // Seconds beyond what DateTime can hold are expected to clamp to its limits instead of
            // overflowing.
            Assert.Equal(DateTime.MaxValue.Ticks, TimeUtilities.FromUtcSeconds(double.MaxValue).Ticks);
            Assert.Equal(DateTime.MinValue.Ticks, TimeUtilities.FromUtcSeconds(double.MinValue).Ticks);
        }

        [Fact]
        public void RangeRefusesTimesWithoutKind()
        {
            // A DateTime built from year, month and day alone has DateTimeKind.Unspecified, which
            // the Range constructor refuses.
            var error = Assert.Throws<InvalidOperationException>(() => new Range(new DateTime(2024, 5, 1), new DateTime(2024, 5, 2)));
            Assert.StartsWith("Cannot convert a DateTime", error.Message);
        }

        [Fact]
        public void ElementWithoutPathIsFoundInASet()
        {
            var element = new Element();
            // Adding, finding and removing need the element's hash code and equality to work while
            // it has no path.
            var set = new System.Collections.Generic.HashSet<Element> { element };
            Assert.Contains(element, set);
            Assert.True(set.Remove(element));
        }

        [Fact]
        public void ColumnsCountInEqualityBothWays()
        {
            var withColumns = new Datasource(new System.Collections.ObjectModel.Collection<string> { "Value" }) { Ref = "ds1" };
            var withoutColumns = new Datasource { Ref = "ds1" };
            // Only agreement in both directions is asserted, not whether the two are equal.
            Assert.Equal(withColumns.Equals(withoutColumns), withoutColumns.Equals(withColumns));

            var symbol = new Symbol { Id = "trend1" };
            symbol.Columns.Add("Value");
            var plain = new Symbol { Id = "trend1" };
            Assert.Equal(symbol.Equals(plain), plain.Equals(symbol));
        }

        [Fact]
        public void TimeCompareIsAntisymmetricForPinnedTimes()
        {
            var time = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc);
            var pinned = new Time(time) { Pinned = true };
            var loose = new Time(time);
            // Compare must give opposite signs when the operands swap, even though only one of the
            // times is pinned.
            Assert.Equal(-Time.Compare(pinned, loose), Time.Compare(loose, pinned));
        }

        [Fact]
        public void TimeQueryWithoutRangeFailsWithoutThrowing()
        {
            // With no range at all, Resolve is expected to return false instead of throwing.
            Assert.False(TimeQueryParameter.CreateInstance(null).Resolve(null));
        }

        [Fact]
        public void LoadingNothingGivesNoContext()
        {
            Assert.Null(COG.LoadFromXml(null));
            // Null input gives a null COG, while a truncated document must throw
            // InvalidOperationException or a type derived from it.
            Assert.ThrowsAny<InvalidOperationException>(() => COG.LoadFromXml("<COG xmlns=\"http://xml.osisoft.com/context/cog\"><Contexts>"));
        }
    }
}
