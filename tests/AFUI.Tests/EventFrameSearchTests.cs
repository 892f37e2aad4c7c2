using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The event frame search of the explorer: event frame criteria holding the search text (as the search
    /// box stores it in LastFullSearchString) find event frames of the asset server stand-in.
    /// </summary>
    public sealed class EventFrameSearchTests : IDisposable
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
        public void Find_NameQuery_ReturnsTheMatchingEventFrames()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            DateTime start = DateTime.UtcNow.AddHours(-5);
            foreach (string name in new[] { "Batch1", "Batch2", "Downtime1" })
            {
                var ef = new AFEventFrame(db, name);
                ef.SetStartTime(new AFTime(start));
                ef.SetEndTime(new AFTime(start.AddHours(1)));
                start = start.AddHours(1);
            }
            db.CheckIn();

            var criteria = new AFEventFrameCriteria(db) { LastFullSearchString = "Name:'Batch*'" };
            IAFList found = criteria.Find();

            Assert.True(found != null, criteria.Status);
            Assert.Equal(new[] { "Batch1", "Batch2" }, found.Cast<AFEventFrame>().Select(e => e.Name).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void DurationBoxes_QueriesGivenBack_ShowInTheirOwnBoxes()
        {
            // The minimum and maximum duration boxes of the event frame search criteria.
            Type type = typeof(AFEventFrameCriteria).Assembly.GetType("OSIsoft.AF.UI.AFEventFrameSearchCriteria");
            PropertyInfo minimum = type.GetProperty("MinimumDurationQueryString");
            PropertyInfo maximum = type.GetProperty("MaximumDurationQueryString");
            PropertyInfo queries = type.GetProperty("DurationQueries");
            using (var typed = (Control)Activator.CreateInstance(type))
            using (var restored = (Control)Activator.CreateInstance(type))
            {
                minimum.SetValue(typed, "1h", null);
                maximum.SetValue(typed, "2h", null);
                var durations = (AFDurationQuery[])queries.GetValue(typed, null);
                // The search keeps event frames of one to two hours.
                Assert.Contains(new AFDurationQuery(AFSearchOperator.GreaterThanOrEqual, TimeSpan.FromHours(1)), durations);
                Assert.Contains(new AFDurationQuery(AFSearchOperator.LessThanOrEqual, TimeSpan.FromHours(2)), durations);

                // Given back to the boxes (as a saved search is), each duration shows in its own box again.
                queries.SetValue(restored, durations, null);
                Assert.Equal(durations, (AFDurationQuery[])queries.GetValue(restored, null));
            }
        }
    }
}
