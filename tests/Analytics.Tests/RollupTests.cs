using System;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using Xunit;

namespace Analytics.Tests
{
    public sealed class RollupTests : IDisposable
    {
        private readonly AssetServer _server = new AssetServer();

        public void Dispose() => _server.Dispose();

        /// <summary>An element "Area" with children holding the given Level values, and double outputs Sum, Average and Maximum.</summary>
        private static AFElement CreateArea(AFDatabase db, params double[] levels)
        {
            AFElement area = db.Elements.Add("Area");
            for (int i = 0; i < levels.Length; i++)
            {
                AFAttribute level = area.Elements.Add("Tank" + (i + 1)).Attributes.Add("Level");
                level.Type = typeof(double);
                level.SetValue(new AFValue(levels[i]));
            }
            foreach (string output in new[] { "Sum", "Average", "Maximum" })
            {
                area.Attributes.Add(output).Type = typeof(double);
            }
            db.CheckIn();
            return area;
        }

        private static AFAnalysis CreateRollup(AFDatabase db, AFPlugIn rollup, AFElement area, string searchCriteria)
        {
            AFAnalysis analysis = db.Analyses.Add("Tank levels");
            analysis.Target = area;
            analysis.AnalysisRulePlugIn = rollup;
            analysis.AnalysisRule.VariableMapping = "SearchCriteria||" + searchCriteria + ";Sum||Sum;Average||Average;Maximum||Maximum";
            db.CheckIn();
            return analysis;
        }

        [Fact]
        public void Rollup_AggregatesTheChildElementsAttributes()
        {
            AFPlugIn rollup = _server.UploadAnalysisRule(typeof(OSIsoft.AF.Analysis.AnalysisRule.Rollup));
            AFDatabase db = _server.System.Databases.Add("Plant");
            AFElement area = CreateArea(db, 1, 2, 3);
            AFAnalysis analysis = CreateRollup(db, rollup, area, "*|Level");

            Assert.True(new AFCase(analysis, new AFTime(DateTime.UtcNow)).Run());

            Assert.Equal(6.0, Convert.ToDouble(area.Attributes["Sum"].GetValue().Value));
            Assert.Equal(2.0, Convert.ToDouble(area.Attributes["Average"].GetValue().Value));
            Assert.Equal(3.0, Convert.ToDouble(area.Attributes["Maximum"].GetValue().Value));
        }
    }
}
