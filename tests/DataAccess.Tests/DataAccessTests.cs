/*
 * Builds in-memory trace sets and checks how the data-access layer turns them into DataSets,
 * merges them, and splits them into per-column event sets. It also checks rebuilding a time zone
 * and copying and serializing a query. Every trace set comes from FlowTraceSet, with a stream
 * named Flow on srv1, a descriptor, and one good event per value, so the expected times and values
 * follow from its arguments.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using OSIsoft.PIDataServices.DataAccess;
using Xunit;

namespace DataAccess.Tests
{
    public class DataAccessTests
    {
        /// <summary>
        /// Converts the trace sets' double times to DateTime. The EndTime assertion below expects
        /// 4000 to become 1970-01-01 01:06:40, which is 4000 seconds after the Unix epoch.
        /// </summary>
        private static readonly Func<double, DateTime> ToUtc = Utility.ToUtcDateTime;

        /// <summary>A trace set "Flow" with the standard time-series columns and one event per value.</summary>
        private static TraceSet FlowTraceSet(DataType type, State[] states, params object[] values)
        {
            // The part after the bar names the stream \\srv1\Flow. The single-value test expects
            // ServerName srv1 and TagName Flow from it.
            var ts = new TraceSet { Name = "Flow", QuerySpecName = TraceSetList.CreateQuerySpecName(0, "Flow", QueryNameType.None) + "|\\\\srv1\\Flow" };
            // Returns the column id that each event's value is stored under. Numeric types pass
            // null states, and Digital passes its state list.
            int valueId = Utility.SetupColumnInformation(type, null, false, ts, states);
            ts.Properties.Add(PropertyType.StartTime, 1000d);
            ts.Properties.Add(PropertyType.EndTime, 4000d);
            ts.Properties.Add(PropertyType.Descriptor, "Feed flow");
            // Event i gets time 1000 × (i + 1), so three values fall at 1000, 2000 and 3000,
            // inside the 1000 to 4000 range set above.
            for (int i = 0; i < values.Length; i++)
            {
                var evt = new Properties();
                evt.Add(PropertyType.TimeColumn, 1000d * (i + 1));
                evt.Add(valueId, values[i]);
                evt.Add(PropertyType.IsGoodColumn, true);
                ts.Events.Add(evt);
            }

            return ts;
        }

        [Fact]
        public void CreateDataSetFromTraceSets_GivesAttributeAndValueTables()
        {
            var query = new DataQuery { QueryMode = DataQueryMode.ModeEvents };
            query.RequestedColumns.Add("Value");
            var traceSets = new TraceSetList { FlowTraceSet(DataType.Float, null, 1.5, 2.5, 0.5) };

            DataSet ds = DataSetConversion.CreateDataSetFromTraceSets(query, traceSets, ToUtc);

            DataRow attributes = ds.Tables["Tag Attributes"].Rows.Cast<DataRow>().Single();
            Assert.Equal("Feed flow", attributes["Descriptor"]);
            Assert.Equal(new DateTime(1970, 1, 1, 1, 6, 40), attributes["EndTime"]);
            DataTable values = ds.Tables["Table"];
            Assert.Equal(new[] { 1.5, 2.5, 0.5 }, values.Rows.Cast<DataRow>().Select(r => (double)r["Value"]));
            // UTCTime keeps the raw double, here the second event's time, 2000.
            Assert.Equal(2000d, values.Rows[1]["UTCTime"]);
            Assert.Equal(true, values.Rows[1]["IsGood"]);
        }

        [Fact]
        public void TraceSetList_Merge_KeepsTraceSetsTheMergeDoesNotName()
        {
            TraceSet level = FlowTraceSet(DataType.Float, null, 7.0);
            level.Name = "Level";
            var traceSets = new TraceSetList { FlowTraceSet(DataType.Float, null, 1.5), level };

            // The merged list names only Flow, so Level must stay in place and the order must not
            // change.
            traceSets.Merge(new TraceSetList { FlowTraceSet(DataType.Float, null, 2.5) });

            Assert.Equal(new[] { "Flow", "Level" }, traceSets.Select(ts => ts.Name));
        }

        [Fact]
        public void DataRangeSelect_OrdersByColumnAndKeepsCount()
        {
            var query = new DataQuery { QueryMode = DataQueryMode.ModeEvents };
            var traceSets = new TraceSetList { FlowTraceSet(DataType.Float, null, 1.5, 2.5, 0.5) };

            // Sorted by value, 1.5, 2.5, 0.5 becomes 0.5, 1.5, 2.5, and Count 2 keeps the first
            // two. The lower-case "value" must still match the Value column.
            DataSet ds = DataSetConversion.CreateDataSetFromTraceSets(query, traceSets, ToUtc, new DataRangeSelect { SortColumn = "value", Count = 2 });

            Assert.Equal(new[] { 0.5, 1.5 }, ds.Tables["Table"].Rows.Cast<DataRow>().Select(r => (double)r["Value"]));
        }

        [Fact]
        public void PIDataSource_SingleValueQuery_OneRowWithDigitalStateName()
        {
            var states = new[] { new State("Off", 0), new State("On", 1) };
            TraceSet ts = FlowTraceSet(DataType.Digital, states, 0, 1);
            ts.Properties.Add(PropertyType.PIDataSource, 1);
            var query = new DataQuery { QueryMode = DataQueryMode.ModeSingleton };

            DataSet ds = DataSetConversion.CreateDataSetFromTraceSets(query, new TraceSetList { ts }, ToUtc);

            // The events hold 0 and then 1. The expected single row shows the state for 1, which
            // is On.
            DataRow row = ds.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal("On", row["StringValue"]);
            Assert.Equal("srv1", row["ServerName"]);
            Assert.Equal("Flow", row["TagName"]);
        }

        [Fact]
        public void EventDataSetCollection_MakesSetPerRequestedColumn_AndFlagsMissingColumn()
        {
            var traceSets = new TraceSetList { FlowTraceSet(DataType.Float, null, 1.5, 2.5) };
            var collection = new EventDataSetCollection();

            collection.Initialize(traceSets, new[] { "Value", "Pressure" });

            EventDataSet value = collection["Value"];
            Assert.Equal(new[] { 1.5, 2.5 }, value.Select(e => e.Value));
            Assert.True(value[0].IsGood);
            Assert.Equal("Feed flow", value.Description);
            // Linear interpolation at 1500 lies halfway between 1.5 at 1000 and 2.5 at 2000, which
            // gives 2.0.
            Assert.Equal(2.0, value.Interpolate(1500d, InterpolateModes.CursorInterpolate).Value);
            // Pressure is not a column of the trace set, so its set is expected to carry an error
            // code instead of events.
            Assert.Equal(1004, collection["Pressure"].ErrorCode);
        }

        /// <summary>Mono reads the system zones' daylight rules as fixed dates: Sydney's start on the first Sunday of October and end on the first Sunday of April.</summary>
        [Fact]
        public void TimeZoneRecord_FromFixedDateRules_RebuildsTheSameTransitions()
        {
            TimeZoneInfo sydney = TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");
            TimeZoneInfoObsolete record = TimeZoneInfoObsolete.CreateFromTimeNETZoneInfo(sydney);
            record.DisplayName = "(UTC+10:00) Canberra, Melbourne, Sydney";

            TimeZoneInfo rebuilt = record.FindMatchingNETZoneInfo(true);

            int year = DateTime.Now.Year;
            // The first Sunday of April and of October each fall on day 1 to 7. So April 10 is
            // always after daylight time ends (+10), and October 10 is always after it starts
            // (+11), in any year.
            Assert.Equal(TimeSpan.FromHours(10), rebuilt.GetUtcOffset(new DateTime(year, 4, 10)));
            Assert.Equal(TimeSpan.FromHours(11), rebuilt.GetUtcOffset(new DateTime(year, 10, 10)));
        }

        [Fact]
        public void DataQuery_BuiltFromInput_SurvivesCloneAndXml()
        {
            var query = new AdHocDataQuery
            {
                QueryMode = DataQueryMode.ModePlotValues,
                DataViewName = "Trend",
                StartTime = "*-8h",
                EndTime = "*",
                Intervals = 300,
                TagColumns = new[] { new TagColumn { ColumnName = "Tag" } },
                Source = new DataSource { Name = "srv1", Category = DataSourceCategory.PIDataSource },
            };
            query.QueryParameters.Add(new DataQueryParameter { Name = DataQuery.DataStreamNameParameter, Value = "Flow" });
            query.RequestedColumns.Add("Value");

            // The clone is a separate object, so this equality check needs the two queries to be
            // compared by their content.
            Assert.Equal(query, query.DeepClone());
            Assert.Equal(1500, query.GetIntervalLimit());
            Assert.Equal("Flow", query.GetParametersAsDictionary()["$$$datastreamname$$$"]);
            // ToString gives XML that XmlSerializer must read back into an equal query with the
            // same source name.
            var read = (AdHocDataQuery)new XmlSerializer(typeof(AdHocDataQuery)).Deserialize(new StringReader(query.ToString()));
            Assert.Equal(query, read);
            Assert.Equal("srv1", read.Source.Name);
        }
    }
}
