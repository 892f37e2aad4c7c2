using System;
using System.Collections.Generic;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using Xunit;

namespace DataReferences.Tests
{
    /// <summary>
    /// The PI Point data reference (044), loaded by the library for an attribute configured with it,
    /// reading a point of the data archive stand-in over an archive of the test's own.
    /// </summary>
    public sealed class PIPointTests : StandIn, IDisposable
    {
        private static readonly AFTime Start = new AFTime(new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc));
        private readonly string _archive = Path.Combine(Path.GetTempPath(), "datareferences-archive-" + Guid.NewGuid().ToString("N"));
        private readonly PIServer _server;
        private readonly AFPlugIn _piPoint;
        private readonly AFElement _tank;

        public PIPointTests()
        {
            Environment.SetEnvironmentVariable("PIINTEROP_STORE", Path.Combine(_archive, "archive"));
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", Path.Combine(_archive, "pisdk"));
            _server = new PIServers().DefaultPIServer;
            _server.Connect();
            PIPoint level = _server.CreatePIPoint("T-101.Level", new Dictionary<string, object> { { PICommonPointAttributes.PointType, PIPointType.Float64 } });
            var values = new AFValues();
            for (int i = 0; i < 3; i++)
            {
                values.Add(new AFValue(10.0 * (i + 1), Start + TimeSpan.FromHours(i)));
            }
            Assert.Null(level.UpdateValues(values, AFUpdateOption.Replace));
            PIPoint temperature = _server.CreatePIPoint("T-101.Temperature", new Dictionary<string, object> { { PICommonPointAttributes.PointType, PIPointType.Float64 } });
            temperature.UpdateValue(new AFValue(71.0, Start), AFUpdateOption.Replace);

            _piPoint = Register(typeof(PIPointDR), "PI Point");
            Assert.NotNull(_piPoint);
            _tank = System.Databases.Add("Plant").Elements.Add("T-101");
        }

        [Fact]
        public void ConfigurationResolvesToThePointPathAndReadsItsValues()
        {
            AFAttribute level = Configure(_tank, "Level", _piPoint, @"\\" + _server.Name + @"\%Element%.%Attribute%");
            Assert.Equal(typeof(PIPointDR).FullName, level.DataReference.GetType().FullName);

            Assert.Equal("T-101.Level", level.PIPoint.Name);
            Assert.Equal(30.0, Convert.ToDouble(level.GetValue().Value), 6);
            Assert.Equal(15.0, Convert.ToDouble(level.GetValue(Start + TimeSpan.FromMinutes(30)).Value), 6);

            AFAttribute both = _tank.Attributes.Add("Both");
            both.Type = typeof(double[]);
            both.DataReferencePlugIn = System.DataReferencePlugIns["PI Point Array"];
            both.ConfigString = @"\\" + _server.Name + @"\%Element%.Level|%Element%.Temperature";
            Assert.Equal(new[] { 30.0, 71.0 }, (double[])both.GetValue().Value);
        }

        [Fact]
        public void ArchiveTimeMethods_TakeTheRecordedValueOnTheirSideOfEachTime()
        {
            string path = @"\\" + _server.Name + @"\%Element%.Level";
            AFAttribute before = Configure(_tank, "Level", _piPoint, path + ";TimeMethod=Before");
            AFValues values = before.DataReference.InterpolatedValuesAtTimes(new[] { Start + TimeSpan.FromHours(1) }, null, false, null, null);
            Assert.Equal(10.0, Convert.ToDouble(values[0].Value), 6);

            before.ConfigString = path + ";TimeMethod=AtOrAfter";
            values = before.DataReference.InterpolatedValuesAtTimes(new[] { Start + TimeSpan.FromMinutes(30) }, null, false, null, null);
            Assert.Equal(20.0, Convert.ToDouble(values[0].Value), 6);
        }

        [Fact]
        public void DeltaOverARange_IsInTheDeltaUnitOfThePointUnit()
        {
            PIPoint.FindPIPoint(_server, "T-101.Temperature").UpdateValue(new AFValue(75.0, Start + TimeSpan.FromHours(1)), AFUpdateOption.Replace);
            AFAttribute rise = Configure(_tank, "Temperature", _piPoint, @"\\" + _server.Name + @"\%Element%.%Attribute%;UOM=K;TimeRangeMethod=Delta");
            AFValue delta = rise.GetValue(new AFTimeRange(Start, Start + TimeSpan.FromHours(1)), null);
            Assert.Equal(4.0, Convert.ToDouble(delta.Value), 6);
            Assert.Equal("delta K", delta.UOM?.Abbreviation);
        }

        [Fact]
        public void ArrayCreateConfig_CreatesAMissingLastPoint()
        {
            AFAttribute levels = _tank.Attributes.Add("Levels");
            levels.Type = typeof(double[]);
            levels.DataReferencePlugIn = System.DataReferencePlugIns["PI Point Array"];
            levels.ConfigString = @"\\" + _server.Name + @"\%Element%.Level|%Element%.Temperature|%Element%.Volume;pointtype=Float64";
            levels.DataReference.CreateConfig();
            Assert.NotNull(PIPoint.FindPIPoint(_server, "T-101.Volume"));
        }

        [Fact]
        public void ConfigurationNamingNoPoint_IsRefused()
        {
            AFAttribute missing = Configure(_tank, "Missing", _piPoint, @"\\" + _server.Name + @"\%Element%.%Attribute%");
            Assert.Contains("T-101.Missing", Refused(missing).Message);
        }

        public new void Dispose()
        {
            base.Dispose();
            try
            {
                Directory.Delete(_archive, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
