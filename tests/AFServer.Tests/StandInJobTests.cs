/*
 * Declares the class's shared setup and the helpers used by the tests in both of its files. The
 * constructor picks a fresh host, writes an empty known-server list under a temp config folder,
 * and points the environment at it and at a private store. Connect hands out a new connected
 * system. CreatePump writes a standard pump database that ReadFlow reads back and checks. Tests
 * write through one connection and read through another, and one test repeats the read in a child
 * mono process running this assembly's executable.
 */
using System;
using System.Diagnostics;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using Xunit;

namespace AFServer.Tests
{
    /// <summary>
    /// The core library's jobs against an asset server served by the stand-in (AF_SERVER_STANDIN), each test with
    /// a server of its own name and a store folder of its own.
    /// </summary>
    public sealed partial class StandInJobTests : IDisposable
    {
        /// <summary>
        /// Eight hex characters of a new GUID give each test its own server name and folder path.
        /// </summary>
        private readonly string _host = "standin-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        /// <summary>Selects the stand-in with a store of this test's own, and gives the test a known-server file of
        /// its own (the user's application-data one, which the library prefers).</summary>
        public StandInJobTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "afserver-tests", _host);
            string config = Path.Combine(_folder, "config");
            Directory.CreateDirectory(Path.Combine(config, "OSIsoft", "AF"));
            File.WriteAllText(Path.Combine(config, "OSIsoft", "AF", "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(_folder, "store"));
        }

        public void Dispose()
        {
            // The recursive delete removes both the config and the server store, so no database
            // outlives the test.
            Directory.Delete(_folder, true);
        }

        /// <summary>A new PISystems instance (not the shared one) and its connected system.</summary>
        private PISystem Connect()
        {
            return ReadBack.Connect(_host);
        }

        /// <summary>Checks in a database with a template "Pump" (attribute template "Flow", double) and an
        /// element "P-101" from it whose Flow holds the given value.</summary>
        internal static void CreatePump(PISystem system, string database, double flow)
        {
            AFDatabase db = system.Databases.Add(database);
            AFElementTemplate template = db.ElementTemplates.Add("Pump");
            AFAttributeTemplate flowTemplate = template.AttributeTemplates.Add("Flow");
            // The type is set on the template before the element is made, so the element's Flow
            // attribute is a double.
            flowTemplate.Type = typeof(double);
            // P-101 gets its Flow attribute from the template, which is why the indexer on the
            // next line finds it without adding one.
            AFElement pump = db.Elements.Add("P-101", template);
            pump.Attributes["Flow"].SetValue(new AFValue(flow));
            db.CheckIn();
        }

        internal static double ReadFlow(PISystem system, string database)
        {
            AFElement pump = system.Databases[database].Elements["P-101"];
            // Checks that the template link survived storage, not just the value.
            Assert.Equal("Pump", pump.Template.Name);
            return Convert.ToDouble(pump.Attributes["Flow"].GetValue().Value);
        }

        [Fact]
        public void CheckedInElementFromTemplate_ReadsBackThroughAnotherPISystems()
        {
            CreatePump(Connect(), "Plant", 12.5);

            Assert.Equal(12.5, ReadFlow(Connect(), "Plant"));
        }

        [Fact]
        public void UndoneCheckOut_LeavesTheCheckedInValue()
        {
            CreatePump(Connect(), "Plant", 12.5);
            AFElement pump = Connect().Databases["Plant"].Elements["P-101"];
            pump.Attributes["Flow"].SetValue(new AFValue(99.0));
            // ApplyChanges sends 99.0 to the server while the element stays checked out.
            pump.Database.ApplyChanges();

            // After the undo, a fresh instance must read the checked-in 12.5, not 99.0.
            pump.UndoCheckOut(false);

            Assert.Equal(12.5, ReadFlow(Connect(), "Plant"));
        }

        [Fact]
        public void ServedUnitsOfMeasure_Convert()
        {
            // The test creates none of these units, so they come from the server's own unit
            // database.
            UOMs uoms = Connect().UOMDatabase.UOMs;

            // Convert returns its argument in the unit it is called on: 1 m is 3.28084 ft to five
            // places. 100 degC is 212 degF to nine places, which needs the offset as well as the
            // factor.
            Assert.Equal(3.28084, uoms["ft"].Convert(1.0, uoms["m"]), 5);
            Assert.Equal(212.0, uoms["degF"].Convert(100.0, uoms["degC"]), 9);
        }

        [Fact]
        public void CheckedInEventFrame_IsFoundByTimeThroughAnotherPISystems()
        {
            AFDatabase db = Connect().Databases.Add("Plant");
            var run = new AFEventFrame(db, "Batch 1");
            run.SetStartTime(new AFTime("2024-01-01T00:00:00Z"));
            run.SetEndTime(new AFTime("2024-01-01T01:00:00Z"));
            db.CheckIn();

            // The search window opens half an hour after the frame starts and closes the next day.
            // The frame matches only because Overlapped accepts frames that began before the
            // window.
            AFNamedCollectionList<AFEventFrame> found = AFEventFrame.FindEventFrames(Connect().Databases["Plant"], null,
                AFSearchMode.Overlapped, new AFTime("2024-01-01T00:30:00Z"), new AFTime("2024-01-02T00:00:00Z"),
                null, null, null, null, null, false, AFSortField.Name, AFSortOrder.Ascending, 0, 10);

            Assert.Equal("Batch 1", Assert.Single(found).Name);
        }

        [Fact]
        public void CheckedInElement_ReadsBackInAnotherProcess()
        {
            CreatePump(Connect(), "Plant", 7.25);

            // Process.Start passes this process's environment, including the variables set in the
            // constructor, to the child. The child gets only the host and database names as
            // arguments and must find both through that environment.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AFServer.Tests.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + _host + " Plant")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process reader = Process.Start(start))
            {
                string output = reader.StandardOutput.ReadToEnd();
                string error = reader.StandardError.ReadToEnd();
                reader.WaitForExit();
                // Output and error are joined into the failure message, so a non-zero exit shows
                // what the child printed.
                Assert.True(reader.ExitCode == 0, output + error);
                // The child prints a single line of the form "Flow = value", and Trim drops its
                // line break.
                Assert.Equal("Flow = 7.25", output.Trim());
            }
        }
    }
}
