using System;
using OSIsoft.AF.Data;

using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Time-weighted summary iterator: accepts values in time order, interpolates at each interval
    /// boundary, and only accepts values from a single attribute.
    /// </summary>
    internal class AFSummaryIteratorTimeWeighted : AFSummaryIterator
    {
        private bool _isStep;
        private long _lastscTime;
        private double _lastscValue;
        private scEventStatus _lastscStatus;

        private AFAttribute _afAttribute = null;
        private bool _firstEvent = true;

        internal AFSummaryIteratorTimeWeighted()
        { }

        internal scErrCode SetParams(AFSummaryTypes SumType, AFTimestampCalculation TimeType, bool bIsRevTime, bool bIsStep, bool validateValueConsistency)
        {
            // Clearing the saved state here means the first real event has no predecessor until
            // one arrives.
            base.BaseSetParams(SumType, TimeType, bIsRevTime, validateValueConsistency);
            _isStep = bIsStep;
            _sumCalc = AFSumCalcTimeWeighted.Create(bIsStep);
            _lastscTime = 0;
            _lastscValue = 0.0;
            _lastscStatus = scEventStatus.evsBad;
            return scErrCode.ecGood;
        }


        internal override scErrCode ProcessEvent(AFValue curAFValue, out bool bIsDone)
        {
            bIsDone = _isDone;
            // if we need to be initialized, this is the wrong method to call
            if (_needInitialized == true)
                return scErrCode.ecOutOfSequenceCall;
            // if we are already done processing events, return
            if (_isDone == true)
                return scErrCode.ecGood;

            long cTime = curAFValue.Timestamp.UtcTime.Ticks;

            //If this is the first event but it after the calculation start time, that's an error
            if (_lastEventTime == 0 && cTime > _calcStartTime)
                return scErrCode.ecOutOfSequenceEvent;
        
            // verify that this curEvent is in order - we cannot have events move backwards in time
            if (cTime < _lastEventTime)
                return scErrCode.ecOutOfSequenceEvent;

            // save new event time
            _lastEventTime = cTime;

            double dVal;
            scEventStatus evStat;
            ConvertValue(curAFValue, out dVal, out evStat);

            scErrCode errcode = ProcessOneEvent(cTime, dVal, evStat);

            bIsDone = this._isDone;
            return errcode;
        }


        internal override scErrCode ForceSummaryCompletion()
        {
            // Completion is only allowed once the last event sits exactly on the final interval
            // time; otherwise the last interval would be cut short.
            if (_lastEventTime == _calcIntervalTimes[_calcIntervalTimes.Count - 1])
                return CloseSummary();
            return scErrCode.ecOutOfSequenceCall;
        }


        private scErrCode ProcessOneEvent(Int64 curTime, double dVal, scEventStatus evStatus)
        {
            scErrCode errCode = scErrCode.ecGood;

            // EventTime before CalcStartTime so nothing to do
            if (curTime >= _calcStartTime)
            {
                double dInterpolatedValue = 0;
                scEventStatus InterpolatedStatus = scEventStatus.evsBad;


                // Process the first event
                // ---------------------------------------
                if (_firstEvent == true)
                {
                    // The first event at or after the start gives, together with the saved prior
                    // event, the value at exactly the calculation start.
                    errCode = ComputeInterpolatedValue(curTime, dVal, evStatus, _calcStartTime, out dInterpolatedValue, out InterpolatedStatus);
                    if (errCode != scErrCode.ecGood) return errCode;
                    _sumCalc.ProcessEvent(_calcStartTime, dInterpolatedValue, InterpolatedStatus);
                    _firstEvent = false;
                }

                // process multiple IntervalEnds, closing each one
                // needed for Interval calculations
                while (curTime > _calcEndTime && _isDone == false)
                {
                    Int64 iTime = 0;

                    // Only interpolate at the interval end when the last event lies before it. If
                    // an event landed exactly on the end, it was already fed to the calculation.
                    if (_lastscTime < _calcEndTime)
                    {
                        iTime = _calcEndTime;
                        errCode = ComputeInterpolatedValue(curTime, dVal, evStatus, iTime, out dInterpolatedValue, out InterpolatedStatus);
                        if (errCode != scErrCode.ecGood) return errCode;

                        _sumCalc.ProcessEvent(iTime, dInterpolatedValue, InterpolatedStatus);
                    }

                    // close summary current interval
                    CloseSummary();

                    // process the end of the previous interval point after closing summary
                    if (_isDone == false)
                    {
                        // After closing, the new interval starts either on the boundary just
                        // interpolated or on the last event. That boundary value or event seeds
                        // the new interval so its time weighting starts at its start time.
                        if (_calcStartTime == iTime)
                        {
                            errCode = _sumCalc.ProcessEvent(iTime, dInterpolatedValue, InterpolatedStatus);
                        }
                        else if (_calcStartTime == _lastscTime)
                        {
                            errCode = _sumCalc.ProcessEvent(_lastscTime, _lastscValue, _lastscStatus);
                        }
                        else
                        {
                            //The only options are that we're starting exactly on an interval point or exactly on an event (in which
                            //case the last event is the same as the first event). Otherwise this is a program error.
                            return scErrCode.ecInternalError;
                        }
                    }

                    if (errCode != scErrCode.ecGood) return errCode;
                }

                // continue with rest of processing as before...
                if (_isDone == false)
                {
                    errCode = _sumCalc.ProcessEvent(curTime, dVal, evStatus);
                }
            } // end of check for event before CalcStartTime

            // update last saved event
            _lastscTime = curTime;
            // The previous event is saved even when it falls before the start time, so the start
            // value can be interpolated from it.
            _lastscValue = dVal;
            _lastscStatus = evStatus;

            return errCode;
        }

        private scErrCode ComputeInterpolatedValue(long curEventTime, double curValue, scEventStatus curStatus, long RequestedTime,
                        out double dInterpolatedValue, out scEventStatus InterpolatedStatus)
        {
            // set default return values
            dInterpolatedValue = 0;
            // The interpolated status carries the status of the earlier event, not the current
            // one.
            InterpolatedStatus = this._lastscStatus;

            // Check if we're at a boundary case where we don't need to interpolate
            if (RequestedTime < _lastscTime || RequestedTime > curEventTime ||
                curEventTime == _lastscTime)
            {
                // Fails when the requested time lies outside [last event, current event] or the
                // two events share a timestamp, since no span exists to interpolate across.
                return scErrCode.ecInterpolationError;
            }

            // Falls back to holding the last value when either end is not good or the data is
            // stepped, so a bad status never enters the slope.
            if (_lastscStatus != scEventStatus.evsGoodNumeric ||
                curStatus != scEventStatus.evsGoodNumeric ||
                _isStep)
            {
                dInterpolatedValue = _lastscValue;
            }
            else // Compute interpolated value and status
            {
                // Both times are in ticks. For example, last value 10 at tick 0 and current 20 at
                // tick 100 give 15 at tick 50.
                double slope = ((curValue - _lastscValue) / (curEventTime - _lastscTime));
                dInterpolatedValue = (_lastscValue + slope * (RequestedTime - _lastscTime));
            }

            return scErrCode.ecGood;
        }

        protected override void ValidateValue(AFValue afValue)
        {
            base.ValidateValue(afValue);

            if ((object)_afAttribute == null)
            {
                _afAttribute = afValue.Attribute;
            }
            else
            {
                // A value with no attribute is accepted. Only two distinct non-null attributes are
                // rejected.
                if ((object)_afAttribute != null && (object)afValue.Attribute != null && (object)_afAttribute != (object)afValue.Attribute)
                {
                    throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_SUMMARY_InvalidTimeWeightedForDifferentAttributes);
                }
            }
        }
    }
    
}
