using System;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using Xunit;

namespace Analytics.Tests
{
    /// <summary>
    /// The library's analysis service client (051 AFAnalysisService, 053's contract) against the analysis
    /// service stand-in.
    /// </summary>
    public sealed class AnalysisServiceTests : IDisposable
    {
        private readonly AnalysisPlant _plant = new AnalysisPlant(typeof(Rollup));

        public void Dispose() => _plant.Dispose();

        [Fact]
        public void QueuedRecalculation_RunsOnTheService()
        {
            AFElement area = _plant.Database.Elements.Add("Area");
            AnalysisPlant.AddAttribute(area.Elements.Add("Tank1"), "Level", 4.0);
            AFAttribute sum = AnalysisPlant.AddAttribute(area, "Sum", null);
            AFAnalysis analysis = _plant.AddAnalysis(area, "SearchCriteria||Tank1|Level;Sum||Sum");
            AFAnalysisService service = _plant.System.AnalysisService;

            Assert.True(service.CanQueueCalculation(out string reason), reason);
            _plant.Recalculate(analysis, () => Convert.ToDouble(sum.GetValue().Value) != 0);

            var info = service.QueryRuntimeInformation("id:" + analysis.ID, "status lastTriggerTime").Single();
            Assert.Equal("Running", (string)info[0]);
            Assert.True((AFTime)info[1] > new AFTime("*-2h"));
        }

        [Fact]
        public void QueueCalculation_RefusesAReversedTimeRange()
        {
            AFAnalysis analysis = _plant.AddAnalysis(_plant.Database.Elements.Add("Area"), "SearchCriteria||Tank1|Level");
            var reversed = new AFTimeRange("*", "*-1h");

            Assert.Throws<ArgumentException>(() => _plant.System.AnalysisService.QueueCalculation(new[] { analysis }, reversed, AFAnalysisService.CalculationMode.FillDataGaps));
        }
    }
}
