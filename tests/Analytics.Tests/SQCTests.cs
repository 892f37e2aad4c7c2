/*
 * Runs an SQC analysis on a Reactor whose Temperature of 12 lies above its UCL of 10, and checks
 * the text written to its Pattern attribute. With the outside-control test on, the pattern is
 * flagged. With every test off, recalculation throws and Pattern keeps its empty start value.
 * CreateAnalysis builds the element and analysis afresh for each test instance.
 */
using System;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using Xunit;

namespace Analytics.Tests
{
    public sealed class SQCTests : IDisposable
    {
        private readonly AnalysisPlant _plant = new AnalysisPlant("AnalysisSQC");

        public void Dispose() => _plant.Dispose();

        /// <summary>A reactor whose temperature 12 is above its upper control limit 10, and an SQC analysis of it.</summary>
        private AFAnalysis CreateAnalysis(string patternTests, out AFAttribute pattern)
        {
            AFElement reactor = _plant.Database.Elements.Add("Reactor");
            AnalysisPlant.AddAttribute(reactor, "Temperature", 12.0);
            AnalysisPlant.AddAttribute(reactor, "UCL", 10.0);
            AnalysisPlant.AddAttribute(reactor, "CL", 5.0);
            AnalysisPlant.AddAttribute(reactor, "LCL", 0.0);
            pattern = AnalysisPlant.AddAttribute(reactor, "Pattern", string.Empty);
            // Maps the analysis inputs to the reactor's attributes and appends the caller's
            // pattern-test settings to the fixed output setting.
            return _plant.AddAnalysis(reactor, "Source||Temperature;UCL||UCL;CL||CL;LCL||LCL;Output||Pattern", "OutputType=Attribute;" + patternTests);
        }

        [Fact]
        public void SQC_FlagsOutsideControlForAValueAboveTheUpperLimit()
        {
            AFAnalysis analysis = CreateAnalysis("PatternTests=OutsideControl=True;OutsideControlX=1;OutsideControlY=1;OutsideControlSide=Both", out AFAttribute pattern);

            // Pattern starts as an empty string, so any non-empty text shows that the analysis has
            // written its result.
            _plant.Recalculate(analysis, () => !string.IsNullOrEmpty(pattern.GetValue().Value as string));

            Assert.Equal("OutsideControl", pattern.GetValue().Value);
        }

        [Fact]
        public void SQC_WithNoPatternTestEnabled_IsRefusedByTheService()
        {
            AFAnalysis analysis = CreateAnalysis("PatternTests=OutsideControl=False", out AFAttribute pattern);

            // The condition never holds, so the refusal can only surface as this exception, never
            // as a written value.
            var refused = Assert.Throws<InvalidOperationException>(() => _plant.Recalculate(analysis, () => false));
            Assert.Contains("No pattern tests are selected", refused.Message);
            Assert.Equal(string.Empty, pattern.GetValue().Value);
        }
    }
}
