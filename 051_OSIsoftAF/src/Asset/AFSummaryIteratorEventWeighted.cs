/*
 * Implements the event-weighted summary, in which each value is filed into one or more consecutive
 * intervals and fed to the calculator from AFSumCalcEventWeighted.Create. ProcessEvent rejects
 * events that go back in time, drops those before the current window, converts the value, and
 * hands it to ProcessOneEvent. ProcessOneEvent closes every interval the event has moved past
 * before adding it. The boundary type decides which interval owns an event that falls exactly on a
 * boundary.
 */
using System.Collections.Generic;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Class to compute event-weighted summary values adjusting for filtering
    /// </summary>

    internal class AFSummaryIteratorEventWeighted : AFSummaryIterator
    {
        internal AFSummaryIteratorEventWeighted() { }

        /// <summary>
        /// Decides which interval owns an event that lies exactly on a boundary.
        /// </summary>
        private EventBoundaryType _boundaryType;
        /// <summary>
        /// Parallel lists of values seen exactly at the current window end; they are allocated only
        /// for Both and replayed into the next interval at its start time.
        /// </summary>
        private List<double> _endValues = null;
        private List<scEventStatus> _endStatus = null;

        internal scErrCode SetParams(Data.AFSummaryTypes SumType, Data.AFTimestampCalculation TimeType, bool bIsRevTime, EventBoundaryType BoundaryType, bool validateValueConsistency)
        {
            BaseSetParams(SumType, TimeType, bIsRevTime, validateValueConsistency);

            _boundaryType = BoundaryType;
            if (_boundaryType == EventBoundaryType.Both)
            {
                _endStatus = new List<scEventStatus>();
                _endValues = new List<double>();
            }

            _sumCalc = AFSumCalcEventWeighted.Create();

            return scErrCode.ecGood;
        }

        internal override scErrCode ProcessEvent(AFValue curAFValue, out bool bIsDone)
        {
            bIsDone = _isDone;
            if (_needInitialized)
                return scErrCode.ecOutOfSequenceCall;
            if (_isDone)
                return scErrCode.ecGood;

            long curTime = curAFValue.Timestamp.UtcTime.Ticks;
            if (curTime < _lastEventTime)
                return scErrCode.ecOutOfSequenceEvent;
            _lastEventTime = curTime;

            // With End, an event exactly at the window start belongs to the interval before it,
            // not to this one.
            if (curTime < _calcStartTime || (curTime == _calcStartTime && _boundaryType == EventBoundaryType.End))
                return scErrCode.ecGood;

            double dVal;
            scEventStatus evStatus;
            ConvertValue(curAFValue, out dVal, out evStatus);

            ProcessOneEvent(curTime, dVal, evStatus);

            bIsDone = _isDone;

            return scErrCode.ecGood;
        }

        internal override scErrCode ForceSummaryCompletion()
        {
            // A filtered event 100 ticks past the last boundary is later than every window end, so
            // each branch of ProcessOneEvent closes all remaining intervals.
            long curTime = _calcIntervalTimes[_calcIntervalTimes.Count - 1] + 100;
            double dVal = 0;
            scEventStatus evStatus = scEventStatus.evsFiltered;
            ProcessOneEvent(curTime, dVal, evStatus);

            if (!_isDone)
                return scErrCode.ecInternalError;
            else
                return scErrCode.ecGood;
        }


        private void ProcessOneEvent(long curTime, double dVal, scEventStatus evStatus)
        {
            switch (_boundaryType)
            {
                case EventBoundaryType.Both:
                    // if evt time == next interval start time, add-then-summary
                    while (curTime > _calcEndTime && !_isDone)
                    {
                        CloseSummary();

                        if ((!_isDone) &&
                            _boundaryType == EventBoundaryType.Both &&
                            _endValues.Count > 0)
                        {
                            // for continous flag on, carry over the values from before but as good as current start time
                            for (int i = 0, count = _endValues.Count; i < count; i++)
                            {
                                _sumCalc.ProcessEvent(_calcStartTime, _endValues[i], _endStatus[i]);
                            }

                            _endStatus.Clear();
                            _endValues.Clear();
                        }
                    }

                    if (_isDone)
                        break;

                    if (curTime == _calcEndTime && _boundaryType == EventBoundaryType.Both)
                    {
                        _endStatus.Add(evStatus);
                        _endValues.Add(dVal);
                    }

                    _sumCalc.ProcessEvent(curTime, dVal, evStatus);
                    break;

                case EventBoundaryType.Start:
                    // An event at the window end already belongs to the next interval, so
                    // intervals include their start and exclude their end.
                    while (curTime >= _calcEndTime && !_isDone)
                    {
                        CloseSummary();
                    }

                    if (_isDone)
                        break;

                    _sumCalc.ProcessEvent(curTime, dVal, evStatus);
                    break;

                case EventBoundaryType.End:
                    // if event time == end time, add-then-summary
                    while (curTime > _calcEndTime && !_isDone)
                    {
                        CloseSummary();
                    }

                    if (!_isDone)
                        _sumCalc.ProcessEvent(curTime, dVal, evStatus);
                    break;
            }
        } // ProcessOneEvent()

        /// <summary>
        /// Both counts a boundary event in the two intervals that share it, Start gives it to the
        /// interval it opens, and End gives it to the interval it closes.
        /// </summary>
        internal enum EventBoundaryType
        {
            Both = 0,
            Start = 1,
            End = 2
        } // EventBoundaryType
    }
}
