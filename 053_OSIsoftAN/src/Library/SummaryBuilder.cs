/*
 * Accumulates evaluation records into running aggregates and trigger-time bounds. Add folds each
 * record's elapsed time, lag and analysis count into ANSummaryValue totals and widens the first
 * and last execution times. Derived classes call GetData to turn this state into an
 * ANEvaluationSummary, optionally with child summaries attached.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AN.Analysis.Calculation;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Library
{
    internal class SummaryBuilder
    {
        /// <summary>
        /// Captured when the builder is created; GetData reports UtcNow minus this as the covered
        /// duration.
        /// </summary>
        private readonly DateTime _startTime = DateTime.UtcNow;
        private int _count = 0;
        private ANSummaryValue<double> _elapsedMilliSeconds;
        private ANSummaryValue<double> _evaluationLagMilliSeconds;
        private ANSummaryValue<int> _analysisCount;
        private DateTime _firstTriggerTime;
        private DateTime _lastTriggerTime;

        private static readonly Func<DateTime, DateTime, DateTime> _maxDate = (first, second) => first > second ? first : second;
        private static readonly Func<DateTime, DateTime, DateTime> _minDate = (first, second) => first < second ? first : second;

        public void Add(ANEvaluationData newData)
        {
            _count++;
            _elapsedMilliSeconds = _elapsedMilliSeconds.Add(new ANSummaryValue<double>(newData.ElapsedMilliSeconds));
            _evaluationLagMilliSeconds = _evaluationLagMilliSeconds.Add(new ANSummaryValue<double>(newData.LagMilliSeconds));
            _analysisCount = _analysisCount.Add(new ANSummaryValue<int>(newData.AnalysisCount));

            // The first record seeds both bounds; otherwise the default DateTime would always stay
            // the minimum. Example: ExeTimes 10:05, 10:01 and 10:09 give a first time of 10:01 and
            // a last of 10:09.
            if (_count == 1)
            {
                _firstTriggerTime = newData.ExeTime;
                _lastTriggerTime = newData.ExeTime;
            }
            else
            {
                _firstTriggerTime = _minDate(newData.ExeTime, _firstTriggerTime);
                _lastTriggerTime = _maxDate(newData.ExeTime, _lastTriggerTime);
            }
        }

        /// <summary>
        /// With no Add calls, the count is 0 and both trigger times keep their default DateTime
        /// value.
        /// </summary>
        protected ANEvaluationSummary GetData(Guid id, string name)
        {
            return new ANEvaluationSummary(id, name, _count, DateTime.UtcNow.Subtract(_startTime), _firstTriggerTime, _lastTriggerTime, _elapsedMilliSeconds, _evaluationLagMilliSeconds, _analysisCount);
        }

        protected ANEvaluationSummary GetData(Guid id, string name, IEnumerable<ANEvaluationSummary> childrenSummary)
        {
            return GetData(id, name).WithChildrenSummary(childrenSummary);
        }
    }
}
