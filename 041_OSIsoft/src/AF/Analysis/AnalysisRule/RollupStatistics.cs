/*
 * Counts the Rollup analyses in use by the functions each enables and by the parts of the search
 * criteria it sets. A Rollup supplies a RollupStatistics snapshot. RollupStatisticsObserver adds 1
 * to that snapshot's slots when the configuration is observed and subtracts 1 when it is removed.
 * Both steps run under one lock, which GetReportData also takes when it copies the counts into a
 * report.
 */
using System;
using System.Linq;
using OSIsoft.AF.Time;
using OSIsoft.AN.Aggregation;
using OSIsoft.AN.Telemetry;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// What a configured Rollup uses, for the statistics its plug-in reports: the enabled functions
    /// and the parts of its search criteria.
    /// </summary>
    internal sealed class RollupStatistics
    {
        public RollupStatistics(bool[] functionsEnabled, ANRollupExpressionConfiguration configuration)
        {
            // Copies the flags so that later changes to the caller's array cannot alter what a
            // removal subtracts; Configuration is kept by reference, not copied.
            FunctionsEnabled = (bool[])functionsEnabled.Clone();
            Configuration = configuration;
        }

        public bool[] FunctionsEnabled { get; }

        public ANRollupExpressionConfiguration Configuration { get; }
    }

    /// <summary>
    /// Counts the configured Rollup analyses by function, search criteria, number of inputs and
    /// number of functions (the slots of <see cref="RollupStatisticsAggregate"/>).
    /// </summary>
    internal sealed class RollupStatisticsObserver : IANPlugInStatisticsObserver
    {
        /// <summary>
        /// Sized so that each member's numeric value indexes the array directly.
        /// </summary>
        private static readonly int NumSlots = Enum.GetValues(typeof(RollupStatisticsAggregate)).Cast<int>().Max() + 1;
        private readonly int[] _counts = new int[NumSlots];
        private readonly object _lock = new object();

        private sealed class RollupStatisticsReport : ANTelemetryReport<RollupStatisticsAggregate>
        {
            public RollupStatisticsReport(int[] counts)
            {
                foreach (RollupStatisticsAggregate aggregate in Enum.GetValues(typeof(RollupStatisticsAggregate)))
                {
                    this[aggregate] = counts[(int)aggregate];
                }
            }
        }

        public void ObserveConfiguration(AFAnalysisRuleConfiguration analysisRuleConfiguration, bool isRemoval, string path = null)
        {
            var statistics = (analysisRuleConfiguration?.AnalysisRule as Rollup)?.Statistics;
            if (statistics == null)
            {
                return;
            }

            int addend = isRemoval ? -1 : 1;
            lock (_lock)
            {
                _counts[(int)RollupStatisticsAggregate.Number] += addend;
                int functions = 0;
                // Flag i counts in slot NumFunction_Average + i, so the order of FunctionsEnabled
                // must follow the order of the function slots.
                for (int i = 0; i < statistics.FunctionsEnabled.Length; i++)
                {
                    if (statistics.FunctionsEnabled[i])
                    {
                        functions++;
                        _counts[(int)RollupStatisticsAggregate.NumFunction_Average + i] += addend;
                    }
                }

                var configuration = statistics.Configuration;
                // A text criterion counts when it is neither null nor empty;
                // RollupFromChildrenAttributes counts when it is true.
                Count(RollupStatisticsAggregate.NumSearchCriteria_AttributeCategory, !string.IsNullOrEmpty(configuration.AttributeCategory), addend);
                Count(RollupStatisticsAggregate.NumSearchCriteria_ElementCategory, !string.IsNullOrEmpty(configuration.ElementCategory), addend);
                Count(RollupStatisticsAggregate.NumSearchCriteria_ElementTemplate, !string.IsNullOrEmpty(configuration.ElementTemplate), addend);
                Count(RollupStatisticsAggregate.NumSearchCriteria_AttributeNameFilter, !string.IsNullOrEmpty(configuration.AttributeNameFilter), addend);
                Count(RollupStatisticsAggregate.NumSearchCriteria_RollupFromChildrenAttributes, configuration.RollupFromChildrenAttributes, addend);

                int inputs = analysisRuleConfiguration.GetInputs().Count;
                int[] inputBounds = { 1, 2, 4, 8, 16, 32, 64, 128 };
                // Picks the first bound at or above the count, unlike the performance equation
                // bucketing, which looks for the value to fall below the next bound. So 0 or 1
                // inputs go to NumInputs_1, 5 go to NumInputs_1 + 3 (bound 8), and 200 matches no
                // bound, giving -1 and NumInputs_Max.
                int inputSlot = Array.FindIndex(inputBounds, b => inputs <= b);
                _counts[(int)(inputSlot < 0 ? RollupStatisticsAggregate.NumInputs_Max : RollupStatisticsAggregate.NumInputs_1 + inputSlot)] += addend;
                // A rollup with no enabled function counts in no NumFunctions slot; counts above 9
                // share the last slot, so 12 functions go to NumFunctions_1 + 8.
                if (functions > 0)
                {
                    _counts[(int)RollupStatisticsAggregate.NumFunctions_1 + Math.Min(functions, 9) - 1] += addend;
                }
            }
        }

        public void ObserveConfiguration(AFTimeRule timeRule, bool isRemoval)
        {
            // this plug-in observes analysis rules only
        }

        public ANReportData GetReportData()
        {
            lock (_lock)
            {
                return new RollupStatisticsReport(_counts).GetData();
            }
        }

        private void Count(RollupStatisticsAggregate slot, bool used, int addend)
        {
            // An unused criterion leaves its count unchanged on both addition and removal.
            if (used)
            {
                _counts[(int)slot] += addend;
            }
        }
    }
}
