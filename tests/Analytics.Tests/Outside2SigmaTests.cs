using System;
using System.IO;
using System.Reflection;
using OSIsoft.AF.Asset;
using Xunit;

namespace Analytics.Tests
{
    /// <summary>
    /// The SQC rule's two-sigma pattern test (internal to the rule's assembly) with its defaults, 2 of the last 3
    /// values beyond the two-sigma limits on either side, over control limits UCL 13, CL 10, LCL 7 (limits 12 and 8).
    /// The rule is taken from its own build folder, as the tests do not reference it.
    /// </summary>
    public sealed class Outside2SigmaTests
    {
        private static bool Run(params double[] values)
        {
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AnalysisPlant.Root, "037_OSIsoft", "bin", "Debug", "OSIsoft.AF.Analysis.AnalysisRule.SQC.dll"));
            object test = Activator.CreateInstance(assembly.GetType("OSIsoft.AF.Analysis.AnalysisRule.Outside2Sigma"), true);
            Type dataType = assembly.GetType("OSIsoft.AF.Analysis.AnalysisRule.PatternTestsData");
            object data = Activator.CreateInstance(dataType, true);
            dataType.GetProperty("UCLValue").SetValue(data, (double?)13.0);
            dataType.GetProperty("CLValue").SetValue(data, (double?)10.0);
            dataType.GetProperty("LCLValue").SetValue(data, (double?)7.0);
            var buffer = (AFValues)dataType.GetProperty("Buffer").GetValue(data);
            foreach (double value in values)
            {
                buffer.Add(new AFValue(value));
            }
            return (bool)test.GetType().GetMethod("Run").Invoke(test, new[] { data });
        }

        [Fact]
        public void Run_CountsOnlyValuesOnTheNewestValuesSide()
        {
            // Oldest first: two values below 8, then the newest above 12.
            Assert.False(Run(5.0, 5.0, 14.0));
            Assert.True(Run(13.0, 5.0, 14.0));
        }
    }
}
