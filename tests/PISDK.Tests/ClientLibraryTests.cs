/*
 * Drives the COM client library through its interop types. One test writes values to a new point
 * and reads them back through a fresh library object; the other checks the error for an unknown
 * server name. Each test points PISDK_STANDIN_DIR at its own temp directory, which Dispose removes
 * if anything created it.
 */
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
    public class ClientLibraryTests : IDisposable
    {
        private readonly string _archive = Path.Combine(Path.GetTempPath(), "pisdk-tests-" + Guid.NewGuid().ToString("N"));

        public ClientLibraryTests()
        {
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", _archive);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", null);
            if (Directory.Exists(_archive))
                Directory.Delete(_archive, true);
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
            // The times are relative to now: "*-1h" is one hour ago and "*" is now. Both lie in
            // the "*-2h" to "*" range read later.
            values.Add("*-1h", 1.5, null);
            values.Add("*", 2.5, null);
            // dmNone is passed as the merge mode, and the returned error collection must be empty.
            PIErrors errors = point.Data.UpdateValues(values, DataMergeConstants.dmNone, null);

            Assert.Equal(0, errors.Count);
            // A new PISDK object looks the point up by server and name, which shows the values
            // were stored rather than held by point. 1.5 and 2.5 are exact in Float32, so they
            // compare equal as doubles.
            PIValues read = new global::PISDK.PISDK().Servers[Environment.MachineName].PIPoints["tank.level"].Data.RecordedValues("*-2h", "*");
            Assert.Equal(new object[] { 1.5, 2.5 }, read.Cast<PIValue>().Select(v => v.Value).ToArray());
            // The snapshot is the latest value written, 2.5 at "*".
            Assert.Equal(2.5, point.Data.Snapshot.Value);
        }

        [Fact]
        public void AMissingServerNameThrows()
        {
            Servers servers = new global::PISDK.PISDK().Servers;

            // The Servers indexer throws COMException for an unknown name, and the message names
            // it.
            COMException missing = Assert.Throws<COMException>(() => servers["no-such-server"]);
            Assert.Contains("no-such-server", missing.Message);
        }
    }
}
