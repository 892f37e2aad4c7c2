using System;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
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
    }
}
