/*
 * Tests the preview path. An analysis built by AddAnalysis is wrapped in an ANPreviewWorkItem and
 * run by ANPreviewResultsViewModelHelper.CalculatePreview, which reports ANPreviewProgressState
 * values through an IProgress. Reports hands each value to a list, and RunPreview returns the last
 * one. A finished preview is checked row by row, a preview whose token is cancelled before it
 * starts must report no rows and no completion, and a culture test checks the millisecond time
 * format. BackfillTests also uses AddAnalysis and Register.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Time.TimeRule;
using OSIsoft.AN.UI;
using Xunit;

namespace AnalyticsUI.Tests
{
    /// <summary>
    /// The management UI's preview: an expression (performance equation) analysis of an element on
    /// the asset server stand-in (AF_SERVER_STANDIN, store in a temp directory) evaluated by the
    /// preview executor at each trigger of its time rule over a time range, without writing outputs.
    /// </summary>
    public sealed class PreviewTests : IDisposable
    {
        /// <summary>
        /// Unique for each test instance, so every test has its own server entry and store folder,
        /// both removed in Dispose.
        /// </summary>
        private readonly string _host = "anui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "anui-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly PISystem _system;
        private readonly AFDatabase _database;

        public PreviewTests()
        {
            // Set before PISystems is created, so the connection goes to the server these name,
            // with its store in _data.
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            var systems = new PISystems();
            _system = systems[_host] ?? systems.Add(_host);
            _system.Connect();
            // Both plug-in assemblies are uploaded before the database exists, because AddAnalysis
            // looks them up by name.
            Register(_system, typeof(Periodic));
            Register(_system, typeof(OSIsoft.AF.Analysis.AnalysisRule.PerformanceEquation));
            _database = _system.Databases.Add("Plant");
        }

        public void Dispose()
        {
            new PISystems().Remove(_host);
            if (Directory.Exists(_data))
            {
                Directory.Delete(_data, true);
            }
        }

        [Fact]
        public void Preview_EvaluatesTheExpressionAtEachTriggerOfTheTimeRange()
        {
            AFAnalysis analysis = AddAnalysis(_system, _database, "If 'Flow' > 10 Then 'Flow' * 2 Else 0");
            // The range ends now and starts one hour earlier, both in UTC.
            var end = new AFTime(DateTime.UtcNow);
            var range = new AFTimeRange(new AFTime(end.UtcTime.AddHours(-1)), end);

            ANPreviewProgressState last = RunPreview(analysis, range);

            Assert.True(last.Status == ANPreviewProgressStatus.Completed, last.Status + ": " + last.Error);
            // One row per trigger (every 10 minutes) in the hour: its time, the output, then the input.
            Assert.Equal(new[] { "Output", "Flow" }, last.Results.ColumnHeaders.Skip(1).Select(c => c.DisplayName));
            IReadOnlyList<object[]> rows = last.Results.RowValues;
            // An hour of 10-minute triggers gives six rows, or seven when both ends fall on a
            // mark; the bounds allow one row either side of six.
            Assert.InRange(rows.Count, 5, 7);
            Assert.All(rows, row =>
            {
                DateTime time = ((AFTime)row[0]).UtcTime;
                Assert.InRange(time, range.StartTime.UtcTime, range.EndTime.UtcTime);
                // Triggers fall on whole 10-minute marks, such as 14:20 and never 14:23.
                Assert.Equal(0, time.Minute % 10);
                // Flow 12.5 is above 10, so Output is 12.5 * 2 = 25 at every trigger, and row[2]
                // holds the Flow that was read.
                Assert.Equal(25.0, Convert.ToDouble(((AFValue)row[1]).Value));
                Assert.Equal(12.5, Convert.ToDouble(((AFValue)row[2]).Value));
            });
        }

        [Fact]
        public void Preview_CancelledBeforeItStarts_EvaluatesNothing()
        {
            AFAnalysis analysis = AddAnalysis(_system, _database, "'Flow' * 2");
            var states = new List<ANPreviewProgressState>();
            var end = new AFTime(DateTime.UtcNow);
            var workItem = new ANPreviewWorkItem(new ANPreviewCalculationWrapper(analysis), new AFTimeRange(new AFTime(end.UtcTime.AddHours(-1)), end));

            // new CancellationToken(true) is already cancelled when the preview starts.
            ANPreviewResultsViewModelHelper.CalculatePreview(workItem, new Reports(states.Add), new CancellationToken(true));

            // Reports made before stopping are allowed, and so is no report at all, as long as
            // none carries rows and none says Completed.
            Assert.DoesNotContain(states, state => state.Status == ANPreviewProgressStatus.Calculating && state.Results.RowValues.Count > 0);
            Assert.DoesNotContain(states, state => state.Status == ANPreviewProgressStatus.Completed);
        }

        [Fact]
        public void TimeWithMilliseconds_IsShownInTheRegionalFormat()
        {
            // English display language with British regional format: day before month.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            // The thread's cultures are swapped for this test and put back in finally, because
            // they would otherwise stay on the thread for later tests.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                // The day and the month differ and are both below 13, so a swapped order would
                // still parse, but to a different time that fails the check.
                var time = new DateTime(2026, 3, 4, 5, 6, 7, 890);

                string shown = time.ToString(ANTimeConversionHelper.GetMillisecondFormat());

                // Parsing with the regional culture must give back the exact time, milliseconds
                // included.
                Assert.Equal(time, DateTime.Parse(shown, CultureInfo.CurrentCulture));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        /// <summary>Runs the preview as the preview dialog does and gives its last progress report.</summary>
        private static ANPreviewProgressState RunPreview(AFAnalysis analysis, AFTimeRange range)
        {
            var states = new List<ANPreviewProgressState>();
            var workItem = new ANPreviewWorkItem(new ANPreviewCalculationWrapper(analysis), range);
            // Reports adds each state straight to the list, which is read once CalculatePreview
            // has returned.
            ANPreviewResultsViewModelHelper.CalculatePreview(workItem, new Reports(states.Add), CancellationToken.None);
            // Without this check, an empty list would fail inside Last() with a less telling
            // exception.
            Assert.NotEmpty(states);
            return states.Last();
        }

        /// <summary>An element P-101 with Flow 12.5 and an empty Output, and an analysis of the expression
        /// on it, triggered every 10 minutes.</summary>
        internal static AFAnalysis AddAnalysis(PISystem system, AFDatabase database, string expression)
        {
            AFElement pump = database.Elements.Add("P-101");
            AFAttribute flow = pump.Attributes.Add("Flow");
            // Flow is a double holding 12.5, which is above the 10 in the test expressions; Output
            // gets a type but no value until something writes it.
            flow.Type = typeof(double);
            flow.SetValue(new AFValue(12.5));
            pump.Attributes.Add("Output").Type = typeof(double);

            // Every call adds an element P-101 and an analysis with this fixed name; BackfillTests
            // finds the analysis by that name.
            AFAnalysis analysis = database.Analyses.Add("Doubled flow");
            analysis.Target = pump;
            analysis.AnalysisRulePlugIn = system.AnalysisRulePlugIns["PerformanceEquation"];
            // The expression is wrapped in double quotes inside the configuration string, giving
            // for example Expression="'Flow' * 2".
            analysis.AnalysisRule.ConfigString = "Expression=\"" + expression + "\"";
            // Maps each variable of the expression to the element attribute of the same name.
            analysis.AnalysisRule.VariableMapping = "Flow||Flow;Output||Output";
            analysis.TimeRulePlugIn = system.TimeRulePlugIns["Periodic"];
            // A period of 600 is the 10-minute step by which the preview test counts its rows.
            analysis.TimeRule.ConfigString = "Frequency=600";
            // Checks in the whole database, element and analysis together, before anything reads
            // them.
            database.CheckIn();
            return analysis;
        }

        /// <summary>Registers the plug-in assembly of the type on the server, as RegPlugIn does.</summary>
        internal static void Register(PISystem system, Type plugInType)
        {
            // Every build here is 0.0.0.0: an earlier build's downloaded copy would be loaded instead.
            string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OSIsoft", "AF", "PlugIns");
            if (Directory.Exists(downloads))
            {
                // Deletes every cached copy of this assembly's file name, in all subfolders,
                // before the upload.
                foreach (string copy in Directory.GetFiles(downloads, Path.GetFileName(plugInType.Assembly.Location), SearchOption.AllDirectories))
                {
                    File.Delete(copy);
                }
            }
            // Any result other than a positive one fails the test; the reconnect comes before the
            // plug-ins are looked up by name.
            Assert.True(system.UploadPlugInAssembly(plugInType.Assembly.Location, true) > 0);
            system.Disconnect();
            system.Connect();
        }

        /// <summary>Progress reports handed on at once, on the reporting thread.</summary>
        private sealed class Reports : IProgress<ANPreviewProgressState>
        {
            private readonly Action<ANPreviewProgressState> _report;

            public Reports(Action<ANPreviewProgressState> report)
            {
                _report = report;
            }

            public void Report(ANPreviewProgressState value)
            {
                _report(value);
            }
        }
    }
}
