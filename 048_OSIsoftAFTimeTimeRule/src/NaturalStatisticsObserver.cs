/*
 * Keeps running counts of Natural time rules as they are configured or removed, and hands them out
 * as a telemetry report. Each counter tracks a total or a trigger-kind split, going up on add and
 * down on removal; analysis rule configurations are ignored.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.Telemetry;
using OSIsoft.AN.WCF;
using System;

namespace OSIsoft.AF.Time.TimeRule
{
    class NaturalStatisticsObserver : IANPlugInStatisticsObserver
    {
        /// <summary>
        /// One counter per NaturalStatisticsAggregate name, addressed by casting the enum value to
        /// int.
        /// </summary>
        readonly int[] _counts = new int[numObserved];
        static private int numObserved = Enum.GetNames(typeof(NaturalStatisticsAggregate)).Length;
        internal class NaturalStatisticsReport : ANTelemetryReport<NaturalStatisticsAggregate>
        {
            public NaturalStatisticsReport(int[] counts)
            {
                for (int i=0; i<counts.Length; ++i)
                {
                    this[i] = counts[i];
                }
            }
        }

        public void ObserveConfiguration(AFTimeRule timeRule, bool isRemoval)
        {
            // A null rule changes no count, while any non-Natural rule throws.
            if (timeRule == null) { return; }
            var naturalTimeRule = timeRule as Natural;
            if (naturalTimeRule == null)
            {
                throw new ArgumentException("time rule does not match plugin");
            }
            // For example, adding a rule triggered on any input raises NumTimeRules and
            // NumAllTriggered by one, and removing it lowers both again.
            int addend = isRemoval ? -1 : 1;
            _counts[(int)NaturalStatisticsAggregate.NumTimeRules] += addend;
            if (naturalTimeRule.IsTriggeredOnAnyInput)
            {
                _counts[(int)NaturalStatisticsAggregate.NumAllTriggered] += addend;
            }
            else
            {
                _counts[(int)NaturalStatisticsAggregate.NumCustomTriggered] += addend;
            }
        }

        public void ObserveConfiguration(AFAnalysisRuleConfiguration analysisRuleConfiguration, bool isRemoval, string path = null)
        {
            // ignore these, this plugin only observes time rules
        }

        public ANReportData GetReportData()
        {
            // Each call builds a new report from the counts as they stand now.
            return new NaturalStatisticsReport(_counts).GetData();
        }
    }
}
