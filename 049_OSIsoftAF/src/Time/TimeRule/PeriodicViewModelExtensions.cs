/*
 * Turns any IPeriodicViewModel into sample run times. BuildConfiguration and CreateBehavior
 * produce a behavior, and PeriodicBehaviorHelper computes count times from the start time. The
 * text form returns one warning line instead when the view model is invalid.
 */
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Time.TimeRule.Properties;

namespace OSIsoft.AF.Time.TimeRule
{
    public static class PeriodicViewModelExtensions
    {
        public static IEnumerable<AFTime> GenerateTimes(this IPeriodicViewModel viewModel, AFTime startTime, int count)
        {
            var behavior = viewModel.BuildConfiguration().CreateBehavior();
            return PeriodicBehaviorHelper.ComputeEvaluationTimes(behavior, startTime, count);
        }

        private static readonly string[] NotValid =
        {
            string.Format("({0})", Resources.WARN_SpecifyValidConfigurationForExampleTimes)
        };

        public static IEnumerable<string> GetExampleTimesText(this IPeriodicViewModel viewModel, AFTime startTime, int count)
        {
            // Checked first, so no behavior is built from invalid input.
            if (!viewModel.IsValid)
            {
                return NotValid;
            }

            return viewModel.GenerateTimes(startTime, count).Select(t => t.ToString());
        }
    }
}
