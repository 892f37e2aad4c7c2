using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using PISDK;
using PISDKCommon;
using PITimeServer;
using Xunit;

namespace PISDK.Tests
{
    /// <summary>
    /// The COM client library through its interop types, as the callers use them, over the
    /// stand-in's archive in a directory of its own.
    /// </summary>
    public class ClientLibraryTests
    {
        static ClientLibraryTests()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pisdk-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", dir);
        }

        private static Server OpenServer()
        {
            global::PISDK.PISDK sdk = new global::PISDK.PISDK();
            Server server = sdk.Servers[Environment.MachineName];
            server.Open("");
            return server;
        }

        private static PIPoint NewPoint(Server server, PointTypeConstants type)
        {
            return server.PIPoints.Add("pt" + Guid.NewGuid().ToString("N"), "classic", type);
        }

        [Fact]
        public void WritesTwoValuesAndReadsThemBack()
        {
            global::PISDK.PISDK sdk = new global::PISDK.PISDK();
            Server server = sdk.Servers.DefaultServer;
            Assert.Equal(Environment.MachineName, server.Name);
            server.Open("");
            PIPoint point = server.PIPoints.Add("tank.level", "classic", PointTypeConstants.pttypFloat32);

            PIValues values = new PIValuesClass();
            values.Add("*-1h", 1.5, null);
            values.Add("*", 2.5, null);
            PIErrors errors = point.Data.UpdateValues(values, DataMergeConstants.dmNone, null);

            Assert.Equal(0, errors.Count);
            PIValues read = new global::PISDK.PISDK().Servers[Environment.MachineName].PIPoints["tank.level"].Data.RecordedValues("*-2h", "*");
            Assert.Equal(new object[] { 1.5, 2.5 }, read.Cast<PIValue>().Select(v => v.Value).ToArray());
            Assert.Equal(2.5, point.Data.Snapshot.Value);
        }

        [Fact]
        public void AMissingServerNameThrows()
        {
            Servers servers = new global::PISDK.PISDK().Servers;

            COMException missing = Assert.Throws<COMException>(() => servers["no-such-server"]);
            Assert.Contains("no-such-server", missing.Message);
        }

        [Fact]
        public void AValueOfTheWrongTypeIsReportedAndNotKept()
        {
            PIPoint point = NewPoint(OpenServer(), PointTypeConstants.pttypFloat64);
            PIValues values = new PIValuesClass();
            values.Add("*-10m", "not a number", null);
            values.Add("*-5m", 7.0, null);

            PIErrors errors = point.Data.UpdateValues(values, DataMergeConstants.dmNone, null);

            Assert.Equal(1, errors.Count);
            Assert.Contains("Value 1", errors[1].Description);
            Assert.Equal(new object[] { 7.0 }, point.Data.RecordedValues("*-1h", "*").Cast<PIValue>().Select(v => v.Value).ToArray());
        }

        [Fact]
        public void MergeTypeDecidesWhetherAnEventAtTheSameTimeIsReplaced()
        {
            PIPoint point = NewPoint(OpenServer(), PointTypeConstants.pttypFloat32);
            PITime time = new PITimeFormatClass { InputString = "*-1h" };
            foreach (var write in new[] { Tuple.Create(1.0, DataMergeConstants.dmNone), Tuple.Create(2.0, DataMergeConstants.dmNone), Tuple.Create(3.0, DataMergeConstants.dmInsertNoReplace) })
            {
                PIValues values = new PIValuesClass();
                values.Add(time, write.Item1, null);
                point.Data.UpdateValues(values, write.Item2, null);
            }

            object[] kept = point.Data.RecordedValues("*-2h", "*").Cast<PIValue>().Select(v => v.Value).ToArray();

            Assert.Equal(new object[] { 2.0, 3.0 }, kept);
        }

        [Fact]
        public void RecordedValuesFollowTheDirectionAndBoundaryAsked()
        {
            PIPoint point = NewPoint(OpenServer(), PointTypeConstants.pttypFloat64);
            PIValues values = new PIValuesClass();
            foreach (int minutes in new[] { 40, 30, 20, 10 })
                values.Add("*-" + minutes + "m", (double)minutes, null);
            point.Data.UpdateValues(values, DataMergeConstants.dmNone, null);

            PIValues backward = point.Data.RecordedValues("*-15m", "*-35m");
            PIValues outside = point.Data.RecordedValues("*-35m", "*-15m", BoundaryTypeConstants.btOutside);
            PIValues interpolated = point.Data.RecordedValues("*-35m", "*-15m", BoundaryTypeConstants.btInterpolated);

            Assert.Equal(new object[] { 20.0, 30.0 }, backward.Cast<PIValue>().Select(v => v.Value).ToArray());
            Assert.Equal(DirectionConstants.dBackward, backward.Direction);
            Assert.Equal(new object[] { 40.0, 30.0, 20.0, 10.0 }, outside.Cast<PIValue>().Select(v => v.Value).ToArray());
            Assert.Equal(35.0, (double)interpolated[1].Value, 3);
            Assert.Equal(15.0, (double)interpolated[interpolated.Count].Value, 3);
        }

        [Fact]
        public void TimeStringsCountFromTheirStart()
        {
            PITimeFormat today = new PITimeFormatClass { InputString = "t" };
            PITimeFormat later = new PITimeFormatClass { InputString = "t+8h" };
            PITimeFormat dayBefore = new PITimeFormatClass { InputString = "*-1d" };

            Assert.Equal(DateTime.Today, today.LocalDate);
            Assert.Equal(DateTime.Today.AddHours(8), later.LocalDate);
            Assert.InRange((DateTime.Now.AddDays(-1) - dayBefore.LocalDate).TotalSeconds, -1, 5);
            Assert.Throws<COMException>(() => new PITimeFormatClass().InputString = "not a time");
        }

        [Fact]
        public void MessagesSentAreListedBySeverity()
        {
            MessageLog2 log = (MessageLog2)new global::PISDK.PISDK().MessageLog;
            NamedValues messages = new NamedValuesClass();
            object text = "tank overflow " + Guid.NewGuid();
            messages.Add("1", ref text);
            NamedValues options = new NamedValuesClass();
            object critical = (int)pisdkSeverityLevel.slCritical;
            options.Add(log.MessageSendNames.SeverityOverride, ref critical);
            log.SendLogMessage(0, messages, options);
            log.PutString("just information");

            LogMessagesEx critical1 = log.List2(DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1), 100, "*", "tank*", -1, pisdkSeverityLevel.slError, null, null, 0);

            LogMessage2 found = critical1.Cast<LogMessage2>().Single(m => m.message == (string)text);
            Assert.Equal(pisdkSeverityLevel.slCritical, found.Severity);
            Assert.DoesNotContain(critical1.Cast<LogMessage2>(), m => m.message == "just information");
        }

        [Fact]
        public void ModulesKeepTheirPropertiesAndAreRestoredFromTheirPath()
        {
            Server server = OpenServer();
            PIModule plant = server.PIModuleDB.PIModules.Add("Plant" + Guid.NewGuid().ToString("N"), null);
            PIModule tank = plant.PIModules.Add("Tank1", null);
            tank.PIProperties.Add("Volume", 120.0);
            string persisted = ((IPIPersist)tank).Persist();

            PIModule restored = (PIModule)new PIGlobalRestorer().RestoreObject(persisted, null);

            Assert.Equal("Tank1", restored.Name);
            Assert.Equal(120.0, restored.PIProperties["Volume"].Value);
            Assert.Equal(plant.UniqueID, restored.ParentList[1].UniqueID);
            Assert.Throws<COMException>(() => new PIGlobalRestorer().RestoreObject("elsewhere:x", null));
        }

        [Fact]
        public void ConstantsListAnEnumsNamesInTheOrderOfTheirValues()
        {
            PIConstant boundaries = new global::PISDK.PISDK().PIConstants["BoundaryTypeConstants"];

            string[] names = boundaries.Cast<NamedValue>().Select(nv => nv.Name).ToArray();

            Assert.Equal(new[] { "btInside", "btOutside", "btInterpolated" }, names);
        }

        [Fact]
        public void TheRegistryObjectCountsChangesToTheKnownServers()
        {
            PISDKRegistry.PISDKReg registry = new PISDKRegistry.PISDKRegClass();
            registry.GetRegDirtyStatus(out int before);

            new global::PISDK.PISDK().Servers.Add("server" + Guid.NewGuid().ToString("N"), null, "", true);
            registry.GetRegDirtyStatus(out int after);

            Assert.True(after > before);
        }
    }
}
