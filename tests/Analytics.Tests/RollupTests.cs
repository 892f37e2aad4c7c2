/*
 * Builds an Area element with three child tanks whose Level is 1, 2 and 3. It attaches a rollup
 * analysis that writes Sum, Average and Maximum on Area, recalculates it and checks the three
 * results. xUnit makes a new instance for each test, so each test gets its own AnalysisPlant,
 * which is disposed afterwards.
 */
using System;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using Xunit;

namespace Analytics.Tests
{
    public sealed class RollupTests : IDisposable
    {
        private readonly AnalysisPlant _plant = new AnalysisPlant("Rollup");

        public void Dispose() => _plant.Dispose();

        [Fact]
        public void Rollup_AggregatesTheChildElementsAttributes()
        {
            AFElement area = _plant.Database.Elements.Add("Area");
            for (int i = 1; i <= 3; i++)
            {
                AnalysisPlant.AddAttribute(area.Elements.Add("Tank" + i), "Level", (double)i);
            }
            AFAttribute sum = AnalysisPlant.AddAttribute(area, "Sum", null);
            AFAttribute average = AnalysisPlant.AddAttribute(area, "Average", null);
            AFAttribute maximum = AnalysisPlant.AddAttribute(area, "Maximum", null);
            // The search statement as the rule's editor writes it (041 ANRollupExpressionBuilder): the
            // Level attributes of all child elements.
            AFAnalysis analysis = _plant.AddAnalysis(area, "SearchCriteria||Elements[@Name=*]|Attributes[@Name=Level];Sum||Sum;Average||Average;Maximum||Maximum");

            _plant.Recalculate(analysis, () => Convert.ToDouble(maximum.GetValue().Value) != 0);

            // With levels 1, 2 and 3, the sum is 6, the average is 6 / 3 = 2 and the maximum is 3.
            Assert.Equal(6.0, Convert.ToDouble(sum.GetValue().Value));
            Assert.Equal(2.0, Convert.ToDouble(average.GetValue().Value));
            Assert.Equal(3.0, Convert.ToDouble(maximum.GetValue().Value));
        }
    }
}
