/*
 * Exercises PI point work against the default data archive server: each test connects through
 * Server(), creates or looks up points, then checks what the archive returns. The first test
 * writes five hourly float values and one integer value, then reads them back as recorded,
 * interpolated and summarised data. The other tests cover CSV import, query parsing and the error
 * for an unknown name. Tests in the "archive" collection run one after another, so they share the
 * server without overlapping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using Xunit;

namespace PIInterop.Tests
{
    /// <summary>
    /// The core library's PI point jobs against the data archive on this machine.
    /// </summary>
    [Collection("archive")]
    public class PIPointTests
    {
        /// <summary>
        /// Fixed UTC origin for every value written. The first test writes at Start, Start+1h …
        /// Start+4h.
        /// </summary>
        private static readonly AFTime Start = new AFTime(new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc));

        private static PIServer Server()
        {
            // Connect is called on every use, so each test starts from a connected server.
            var server = new PIServers().DefaultPIServer;
            server.Connect();
            return server;
        }

        [Fact]
        public void TwoPIPointsAreCreatedWrittenAndReadBack()
        {
            var server = Server();
            var flow = server.CreatePIPoint("af.flow", new Dictionary<string, object> { { PICommonPointAttributes.PointType, PIPointType.Float64 } });
            var count = server.CreatePIPoint("af.count", new Dictionary<string, object> { { PICommonPointAttributes.PointType, PIPointType.Int32 } });
            // The names are sorted before comparing, so the search's own order doesn't matter. The
            // assertion also needs no other point on the server to match af.*.
            Assert.Equal(new[] { "af.count", "af.flow" }, PIPoint.FindPIPoints(server, "af.*").Select(p => p.Name).OrderBy(n => n));

            var values = new AFValues();
            for (int i = 0; i < 5; i++)
            {
                // i = 0..4 gives the values 10, 20, 30, 40 and 50 at Start+0h … Start+4h.
                values.Add(new AFValue(10.0 * (i + 1), Start + TimeSpan.FromHours(i)));
            }
            // UpdateValues returns null when it has no errors to report, and the assertion checks
            // for that.
            Assert.Null(flow.UpdateValues(values, AFUpdateOption.Replace));
            count.UpdateValue(new AFValue(7, Start), AFUpdateOption.Replace);

            // An Inside boundary over 0h–4h includes both ends, so all five written events come
            // back.
            var recorded = flow.RecordedValues(new AFTimeRange(Start, Start + TimeSpan.FromHours(4)), AFBoundaryType.Inside, null, false);
            Assert.Equal(new object[] { 10.0, 20.0, 30.0, 40.0, 50.0 }, recorded.Select(v => v.Value));
            Assert.Equal(7, count.RecordedValue(Start).Value);
            // 90 minutes lies halfway between 20 at 1h and 30 at 2h, so interpolation gives 25.
            Assert.Equal(25.0, flow.InterpolatedValue(Start + TimeSpan.FromMinutes(90)).Value);

            var summary = flow.Summary(new AFTimeRange(Start, Start + TimeSpan.FromHours(2)), AFSummaryTypes.Average | AFSummaryTypes.Maximum,
                AFCalculationBasis.TimeWeighted, AFTimestampCalculation.Auto);
            Assert.Equal(20.0, Convert.ToDouble(summary[AFSummaryTypes.Average].Value), 6);
            Assert.Equal(30.0, Convert.ToDouble(summary[AFSummaryTypes.Maximum].Value), 6);
        }

        [Fact]
        public void CsvTextWithLineFeedsOnlyIsImportedAsData()
        {
            var server = Server();
            // Each row ends in a bare "\n" with no carriage return. The first row is the header
            // naming the columns, and the second row describes one Float64 point.
            string csv = "Selected(x),Name,ObjectType,pointtype\n" + "x,csv.linefeed,PIPoint,Float64\n";
            // AllowCreate lets the import create csv.linefeed. Finding the point afterward shows
            // the second row was read as data.
            server.ImportCsv(PIImportMode.AllowCreate, CultureInfo.InvariantCulture, csv, null);
            Assert.Equal("csv.linefeed", PIPoint.FindPIPoint(server, "csv.linefeed").Name);
        }

        [Fact]
        public void AWordStartingWithOrStaysInTheNameFilter()
        {
            var queries = PIPointQuery.ParseQuery(Server(), "af.blue orange");
            // The result is one query holding one condition, whose value is the whole string:
            // "orange" begins with "or" but is not taken as an operator.
            Assert.Equal("af.blue orange", Assert.Single(Assert.Single(queries)).AttributeValue);
        }

        [Fact]
        public void AnUnknownPointNameIsReportedAsAnInvalidPoint()
        {
            var server = Server();
            // For a name the server lacks, FindPIPoint throws rather than returning null, and the
            // message carries the name.
            var error = Assert.Throws<PIPointInvalidException>(() => PIPoint.FindPIPoint(server, "af.nothing"));
            Assert.Contains("af.nothing", error.Message);
        }
    }
}
