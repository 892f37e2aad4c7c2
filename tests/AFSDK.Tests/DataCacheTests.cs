/*
 * All the tests share the same setup and cleanup: a fresh host, an empty known-server list under a
 * temp config folder, and a store folder, all removed in Dispose. Pressure builds a database with
 * one element whose attribute holds 40.0 and checks it in. Each test then registers that attribute
 * in a new AFDataCache, writes values into it by hand, and reads them back through the cache's
 * AFData. Each using block disposes its cache before the folder is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// Values written by hand into a data cache (AFDataCache.WriteToCache) and read back, against the
    /// asset server stand-in (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class DataCacheTests : IDisposable
    {
        private readonly string _host = "datacache-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public DataCacheTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "afsdk-tests", _host);
            string config = Path.Combine(_folder, "config");
            Directory.CreateDirectory(Path.Combine(config, "OSIsoft", "AF"));
            File.WriteAllText(Path.Combine(config, "OSIsoft", "AF", "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(_folder, "store"));
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private AFAttribute Pressure()
        {
            var systems = new PISystems(true);
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase plant = system.Databases.Add("Plant");
            AFElement b1 = plant.Elements.Add("B1");
            AFAttribute pressure = b1.Attributes.Add("Pressure");
            // The checked-in 40.0 is what a read would give if the cache write were lost, so
            // checking for 55.0 tells the two cases apart.
            pressure.SetValue(40.0, null);
            plant.CheckIn();
            return pressure;
        }

        [Fact]
        public void WriteToCache_SkipsANullEntry()
        {
            AFAttribute pressure = Pressure();
            using (var cache = new AFDataCache())
            {
                // With the Manual option, the test's own WriteToCache call is the source of the
                // value read back.
                cache.Add(new[] { pressure }, AFDataCacheUpdateOption.Manual);

                // Null entries are skipped; the value after one is still written.
                cache.WriteToCache(pressure, new List<AFValue> { null, new AFValue(55.0, AFTime.Now) });

                // TryGetItem hands back the cache's AFData for the attribute. An AtOrBefore read
                // at the current time must land on the 55.0 just written, not on the checked-in
                // 40.0.
                Assert.True(cache.TryGetItem(pressure, out AFData data));
                Assert.Equal(55.0, Convert.ToDouble(data.RecordedValue(AFTime.Now, AFRetrievalMode.AtOrBefore, null).Value));
            }
        }

        [Fact]
        public void RecordedValuesByCount_AsksForMoreThanCached()
        {
            AFAttribute pressure = Pressure();
            using (var cache = new AFDataCache())
            {
                cache.Add(new[] { pressure }, AFDataCacheUpdateOption.ManualRange);
                cache.WriteToCache(pressure, new List<AFValue> { new AFValue(55.0, AFTime.Now) });

                Assert.True(cache.TryGetItem(pressure, out AFData data));
                // Asks for three values forward from the checked-in value's timestamp while the
                // cache holds fewer, so the assertion only needs a non-empty result, not exactly
                // three.
                AFValues values = data.RecordedValuesByCount(pressure.GetValue().Timestamp, 3, true, AFBoundaryType.Inside, null, null, false);
                Assert.NotEmpty(values);
            }
        }
    }
}
