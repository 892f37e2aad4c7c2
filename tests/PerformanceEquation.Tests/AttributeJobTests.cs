/*
 * Checks the performance equation engine against elements on an AF server chosen through the
 * AF_SERVER_STANDIN variables, in two ways. It evaluates an expression against an element target,
 * and it runs the expression as an analysis rule plug-in that writes its result back to an
 * attribute. Each instance uses a random host name, and Connect adds or reuses a PISystem of that
 * name whose data lands in its own folder under a shared temp directory. Dispose removes both the
 * system and that folder. Every test connects, adds a database, builds elements with double
 * attributes, checks them in and then evaluates.
 */
using System;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AN.PerformanceEquation;
using Xunit;

namespace PerformanceEquation.Tests
{
    /// <summary>
    /// Equations over attribute values of an element on the asset server stand-in (AF_SERVER_STANDIN):
    /// evaluated by the engine against its target, and run by the analysis rule plug-in.
    /// </summary>
    public sealed class AttributeJobTests : IDisposable
    {
        /// <summary>
        /// Eight hex characters of a new GUID keep the system name and its store folder distinct
        /// between tests.
        /// </summary>
        private readonly string _host = "pe-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "pe-tests");

        public AttributeJobTests()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
        }

        public void Dispose()
        {
            // The system entry is removed before its data folder is deleted, and only this host's
            // folder goes, so the shared pe-tests directory stays.
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            if (Directory.Exists(store))
            {
                Directory.Delete(store, true);
            }
        }

        private PISystem Connect()
        {
            var systems = new PISystems();
            // This reuses the entry when an earlier Connect in the same test already added it, and
            // adds it otherwise.
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            return system;
        }

        /// <summary>Checks in an element "P-101" with a double attribute Flow holding the given value and an
        /// empty double attribute Output.</summary>
        private static AFElement CreatePump(AFDatabase db, double flow)
        {
            AFElement pump = db.Elements.Add("P-101");
            AFAttribute flowAttribute = pump.Attributes.Add("Flow");
            flowAttribute.Type = typeof(double);
            flowAttribute.SetValue(new AFValue(flow));
            pump.Attributes.Add("Output").Type = typeof(double);
            // CheckIn commits the new element and its attribute values, so the engine and the
            // analysis read them from the server.
            db.CheckIn();
            return pump;
        }

        [Fact]
        public void TimeFunctions_ReadTheTargetsAttributeOverATimeRange()
        {
            AFElement pump = CreatePump(Connect().Databases.Add("Plant"), 12.5);

            var equation = new ANPerformanceEquation
            {
                SourceExpression = "TagVal('Flow', '*-1h') * 2 + TagVal('Flow', '*') / 5",
                Target = pump,
            };
            Assert.True(equation.IsReady, equation.LastError?.Message);
            Assert.Equal(new[] { "Flow" }, equation.GetInputAttributeNames());

            // The time is two hours ahead, so both '*' and '*-1h' fall after the single value
            // written, giving 12.5 * 2 + 12.5 / 5 = 25 + 2.5 = 27.5.
            AFValue value = equation.Evaluate(new AFTime(DateTime.UtcNow.AddHours(2)));
            Assert.True(equation.LastError == null, equation.LastError?.ToString());
            Assert.Equal(12.5 * 2 + 12.5 / 5, Convert.ToDouble(value.Value), 9);
        }

        [Fact]
        public void Aggregates_SkippedByABranch_KeepTheirOwnCachedResults()
        {
            AFDatabase db = Connect().Databases.Add("Plant");
            AFElement tank = db.Elements.Add("T-1");
            foreach (var pair in new[] { ("Low", 1.0), ("Mid", 3.0), ("High", 10.0) })
            {
                AFAttribute attribute = tank.Attributes.Add(pair.Item1);
                attribute.Type = typeof(double);
                attribute.SetValue(new AFValue(pair.Item2));
            }
            db.CheckIn();

            // The condition 1 > 2 is false, so only Avg('Low', 'High') in the Else branch runs.
            // The later Avg('Low', 'Mid') must still be computed even though the identical call in
            // the skipped branch never ran.
            var equation = new ANPerformanceEquation
            {
                SourceExpression = "(If 1 > 2 Then Avg('Low', 'Mid') Else Avg('Low', 'High')) + Avg('Low', 'Mid') * 10 + Avg('Mid', 'High') * 100",
                Target = tank,
            };
            Assert.True(equation.IsReady, equation.LastError?.Message);

            AFValue value = equation.Evaluate(new AFTime(DateTime.UtcNow.AddHours(1)));
            Assert.True(equation.LastError == null, equation.LastError?.ToString());
            // This traces as (1 + 10) / 2 = 5.5, plus (1 + 3) / 2 = 2 times 10 = 20, plus (3 + 10)
            // / 2 = 6.5 times 100 = 650, for 675.5.
            Assert.Equal(5.5 + 2 * 10 + 6.5 * 100, Convert.ToDouble(value.Value), 9);
        }

        [Fact]
        public void AnalysisRule_RunsOneCalculationIntoItsOutputAttribute()
        {
            PISystem system = Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElement pump = CreatePump(db, 12.5);

            // The rule is a plug-in: the server keeps the assembly and the library loads it from there.
            string plugInFile = typeof(OSIsoft.AF.Analysis.AnalysisRule.PerformanceEquation).Assembly.Location;
            // A positive return is taken as success, and Refresh then reloads the system so the
            // new plug-in appears in AnalysisRulePlugIns.
            Assert.True(system.UploadPlugInAssembly(plugInFile, true) > 0);
            system.Refresh();
            AFPlugIn plugIn = system.AnalysisRulePlugIns["PerformanceEquation"];
            Assert.NotNull(plugIn);

            AFAnalysis analysis = db.Analyses.Add("Doubled flow");
            analysis.Target = pump;
            analysis.AnalysisRulePlugIn = plugIn;
            // The config string wraps the expression as Expression="...", and ToString gives back
            // only the expression.
            analysis.AnalysisRule.ConfigString = "Expression=\"If 'Flow' > 10 Then 'Flow' * 2 Else 0\"";
            db.CheckIn();
            Assert.Equal("If 'Flow' > 10 Then 'Flow' * 2 Else 0", analysis.AnalysisRule.ToString());

            var theCase = new AFCase(analysis, new AFTime(DateTime.UtcNow));
            // One case at the current time evaluates the rule once: Flow is 12.5, which is above
            // 10, so 12.5 * 2 = 25.0 is written to Output.
            Assert.True(theCase.Run());

            Assert.Equal(25.0, Convert.ToDouble(pump.Attributes["Output"].GetValue().Value));
        }
    }
}
