/*
 * Runs performance-equation analyses through the service client of an AnalysisPlant. That plant
 * supplies the system and database and is disposed with each test instance. AddPump builds a pump
 * element with Flow and Output attributes and an analysis that maps both. The tests then queue a
 * recalculation and check the output and runtime information. They also check the parser's message
 * for a bad expression and that a reversed time range is refused.
 */
using System;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using Xunit;

namespace Analytics.Tests
{
    /// <summary>
    /// The library's analysis service client (051 AFAnalysisService, 053's contract) against the analysis
    /// service stand-in, with the performance equation rule, whose engine (063) is registered with it.
    /// </summary>
    public sealed class AnalysisServiceTests : IDisposable
    {
        /// <summary>
        /// One plant per test instance, disposed together with the instance.
        /// </summary>
        private readonly AnalysisPlant _plant = new AnalysisPlant("PerformanceEquation");

        public void Dispose() => _plant.Dispose();

        /// <summary>A pump with a flow of 12.5 and a performance equation of the expression writing its Output.</summary>
        private AFAnalysis AddPump(string expression, out AFAttribute output)
        {
            AFElement pump = _plant.Database.Elements.Add("Pump");
            AnalysisPlant.AddAttribute(pump, "Flow", 12.5);
            output = AnalysisPlant.AddAttribute(pump, "Output", null);
            // Both attributes are mapped by the mapping string, and the expression is wrapped in
            // double quotes inside the Expression= setting.
            return _plant.AddAnalysis(pump, "Flow||Flow;Output||Output", "Expression=\"" + expression + "\"");
        }

        [Fact]
        public void QueuedPerformanceEquation_RunsOnTheService()
        {
            AFAnalysis analysis = AddPump("If 'Flow' > 10 Then 'Flow' * 2 Else 'Flow' / 2", out AFAttribute output);
            AFAnalysisService service = _plant.System.AnalysisService;

            // The out reason is used as the failure message if queuing is not possible.
            Assert.True(service.CanQueueCalculation(out string reason), reason);
            // Waits until Output is non-zero; 0 is taken to mean not yet calculated.
            _plant.Recalculate(analysis, () => Convert.ToDouble(output.GetValue().Value) != 0);

            // Flow is 12.5, which is greater than 10, so the If takes 'Flow' * 2 = 25.0.
            Assert.Equal(25.0, Convert.ToDouble(output.GetValue().Value));
            // Queries by the analysis ID for status and lastTriggerTime; Single requires exactly
            // one result.
            var info = service.QueryRuntimeInformation("id:" + analysis.ID, "status lastTriggerTime").Single();
            Assert.Equal("Running", (string)info[0]);
            // "*-2h" is now minus two hours, so the last trigger must be within the last two
            // hours.
            Assert.True((AFTime)info[1] > new AFTime("*-2h"));
        }

        [Fact]
        public void PerformanceEquation_WithABadExpression_IsRefusedWithTheParsersMessage()
        {
            AFAnalysis analysis = AddPump("If 'Flow' > Then 2", out AFAttribute output);

            // The condition is never true, so the only passing outcome is the refusal's exception.
            var refused = Assert.Throws<InvalidOperationException>(() => _plant.Recalculate(analysis, () => false));
            // The parser stops at Then, because the comparison after > has no right-hand side.
            Assert.Contains("Invalid expression at Then.", refused.Message);
        }

        [Fact]
        public void QueueCalculation_RefusesAReversedTimeRange()
        {
            AFAnalysis analysis = AddPump("'Flow' * 2", out AFAttribute output);
            // Starts now and ends an hour earlier, so the end comes before the start.
            var reversed = new AFTimeRange("*", "*-1h");

            Assert.Throws<ArgumentException>(() => _plant.System.AnalysisService.QueueCalculation(new[] { analysis }, reversed, AFAnalysisService.CalculationMode.FillDataGaps));
        }
    }
}
