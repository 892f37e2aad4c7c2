/*
 * Builds internal data queries of the library by reflection and checks two results: the time range
 * a case query gives an event frame input, and the output times and values a count query derives
 * from its input's values. Each test instance gets its own host name and temporary folder. The
 * constructor writes an empty known-server list there and points the environment at it and at a
 * store folder beneath it, and Dispose removes the folder. At turns second offsets into times from
 * the fixed Start, so expected ranges read as plain numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// The time contexts and output times OSIsoft.AFSDK's data queries give a calculated attribute and its inputs
    /// (the queries are internal to the library, so they are reached by reflection).
    /// </summary>
    public sealed class CalculationQueryContextTests : IDisposable
    {
        /// <summary>
        /// A fixed UTC base makes every At(n) a fixed instant, so expected and actual times compare
        /// exactly.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh random
        /// eight-character suffix and its own server name and folder.
        /// </summary>
        private readonly string _host = "query-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public CalculationQueryContextTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "afsdk-tests", _host);
            string config = Path.Combine(_folder, "config");
            // File.WriteAllText does not create folders, so the path is made first.
            Directory.CreateDirectory(Path.Combine(config, "OSIsoft", "AF"));
            File.WriteAllText(Path.Combine(config, "OSIsoft", "AF", "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            // These variables are process-wide, so they are set before the test creates its
            // PISystems; the assembly runs its test classes one after another.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(_folder, "store"));
        }

        public void Dispose()
        {
            // The recursive delete removes the config and the store together.
            Directory.Delete(_folder, true);
        }

        private static AFTime At(int seconds)
        {
            return new AFTime(Start.AddSeconds(seconds));
        }

        private static object NewQuery(string name, params object[] arguments)
        {
            // Passing true makes a misspelled type name throw instead of returning null, which
            // would fail later in CreateInstance.
            Type type = typeof(AFAttribute).Assembly.GetType("OSIsoft.AF.Data.Query." + name, true);
            // Activator picks the public constructor whose parameters fit the given arguments; a
            // null argument fits any reference-type parameter.
            return Activator.CreateInstance(type, arguments);
        }

        [Fact]
        public void CaseQueryWithNarrowerRange_GivesAnEventFrameInputOnlyThatRangesPart()
        {
            var systems = new PISystems();
            // Takes the entry if the host is already known, otherwise adds it, so the test also
            // works on a list that already names the host.
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            AFAnalysis analysis = db.Elements.Add("P1").Analyses.Add("A1");
            var caseContext = new AFCase(analysis, At(0), At(100), null, true);
            var frame = new AFEventFrame(db, "Run");
            frame.SetStartTime(At(50));
            frame.SetEndTime(At(100));
            AFAttribute input = frame.Attributes.Add("Flow");

            // The case runs 0-100 s and is evaluated over 20-80 s; the input's frame runs 50-100 s.
            object query = NewQuery("CaseContextQuery", caseContext, new AFTimeRange(At(20), At(80)));
            // Derives from the case query the query that the frame's input attribute is read with.
            object inputQuery = query.GetType().GetMethod("GetQueryForAttribute").Invoke(query, new object[] { input });
            // Expected 50-80 s: the start is the later of the frame start (50) and the evaluated
            // start (20), and the end is the earlier of the frame end (100) and the evaluated end
            // (80).
            var range = (AFTimeRange)inputQuery.GetType().GetMethod("GetTimeContextForCall").Invoke(inputQuery, new object[] { AFDataReferenceContext.TimeRange, true });
            Assert.Equal(new AFTimeRange(At(50), At(80)), range);
        }

        [Fact]
        public void CountQueryInside_GivesTheCalculationCountOutputTimes()
        {
            // Two values from 5 s, Inside: the input query fetched four values, the first one before 5 s.
            object query = NewQuery("RecordedValuesByCountQuery", At(5), 2, true, AFBoundaryType.Inside, null, false);
            // Each value equals its own time in seconds, so the values read back show which
            // samples were kept.
            var input = new AFValues();
            foreach (int seconds in new[] { 0, 10, 20, 30 })
                input.Add(new AFValue((double)seconds, At(seconds)));
            // The two null slots are filled in by the method; reflection writes them back into
            // this array, so arguments[1] is read after the call.
            var arguments = new object[] { new List<AFValues> { input }, null, null };
            // Expected 10 s and 20 s: the value at 0 s lies before 5 s and is left out, and a
            // count of two then takes the next two times.
            var times = (List<AFTime>)query.GetType().GetMethod("GenerateOutputTimesAndInterpolatedData").Invoke(query, arguments);
            Assert.Equal(new[] { At(10), At(20) }, times.ToArray());
            // The first list written back holds 10 and 20, the values at the chosen output times.
            Assert.Equal(new[] { 10.0, 20.0 }, ((AFValues[])arguments[1])[0].Select(v => (double)v.Value).ToArray());
        }
    }
}
