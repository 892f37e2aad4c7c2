/*
 * Provides the shared machinery for client-side summaries that take time-ordered values one at a
 * time across a series of consecutive intervals. A caller sets the summary kinds through a
 * subclass's parameter method, which calls BaseSetParams, and sets the interval boundaries through
 * SetConstraint, in either order. Only after both have run is _needInitialized cleared; until then
 * GetResults, CloseSummary and the subclass's ProcessEvent return ecOutOfSequenceCall. Subclasses
 * pass each value through ConvertValue into the shared _sumCalc accumulator and call CloseSummary
 * whenever an interval ends. CloseSummary writes one value per requested kind into _summaryResults
 * and slides the window to the next boundary pair, and GetResults closes any unfinished intervals,
 * reverses the lists if asked, and returns them.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data.Measurement;

namespace OSIsoft.AF.Asset
{
    internal abstract class AFSummaryIterator
    {
        protected bool _reverveTime = false; // should always be set to value
        protected bool _isDone = false; // should use the value for output
        /// <summary>
        /// Cleared only once both SetConstraint and BaseSetParams have run, whichever of them comes
        /// second.
        /// </summary>
        protected bool _needInitialized = true;
        protected bool _getCountOnly = false; // should always be set to value
        protected AFSumCalc _sumCalc = null; // should always be set to value
        protected AFSummaryTypes _sumType; // should always be set to value
        protected AFTimestampCalculation _timeType; // should always be set to value
        /// <summary>
        /// Index into _calcIntervalTimes of the current window's end boundary; it starts at 1 so
        /// the first window runs from boundary 0 to boundary 1, and CloseSummary advances it until
        /// it reaches the last boundary.
        /// </summary>
        protected int _intervalIndex; // should always be set to value
        /// <summary>
        /// Tick time of the last accepted event, used by subclasses to reject events that go back
        /// in time.
        /// </summary>
        protected long _lastEventTime = 0; // should always be set to value
        protected long _calcStartTime; // should always be set to value
        protected long _calcEndTime; // should always be set to value

        protected bool _validateValueConsistency = false; // should always be set to value
        /// <summary>
        /// In this document it is assigned only in ValidateValue, so values are converted to a
        /// common unit only when consistency validation is on.
        /// </summary>
        protected UOM _resultUOM = null; // should always be set to value
        protected bool _containsNullUOM = false; // should always be set to value
        protected bool _containsDifferentUOM = false; // should always be set value

        /// <summary>
        /// Boundary times in UTC ticks, non-decreasing; N boundaries give N-1 summary intervals.
        /// </summary>
        protected List<long> _calcIntervalTimes = null; // should NEVER be set to null, use _needInitialized check for null
        /// <summary>
        /// Returns the result of the summary calculation. It may not have the internal reverse time applied.
        /// </summary>
        protected ClientSideSummary<AFValues> _summaryResults; // userInputs and others fields must be initialized before constructing Result

        /// <summary>
        /// Grouping masks, so that a calculator call shared by a group (getTotal, getMinMax) runs
        /// once when any member of the group is requested.
        /// </summary>
        protected const AFSummaryTypes cTotAvg = (AFSummaryTypes.Average | AFSummaryTypes.Total);
        protected const AFSummaryTypes cMinMaxRange = (AFSummaryTypes.Maximum | AFSummaryTypes.Minimum | AFSummaryTypes.Range);
        protected const AFSummaryTypes cStdDev = (AFSummaryTypes.StdDev | AFSummaryTypes.PopulationStdDev);

        internal AFSummaryIterator() { }

        /// <summary>
        /// Takes one value in time order; bIsDone reports whether the last interval has closed,
        /// after which further values are ignored.
        /// </summary>
        internal abstract scErrCode ProcessEvent(AFValue curAFValue, out bool bIsDone);

        /// <summary>
        /// Closes every remaining interval with the events received so far; GetResults calls it
        /// when results are requested before processing is done.
        /// </summary>
        internal abstract scErrCode ForceSummaryCompletion();

        /// <summary>
        /// Maps a calculator error code to its localized message text, which becomes the payload of
        /// Bad result values; any code not listed, ecGood included, gives the unknown-error text.
        /// </summary>
        internal static string ConvertErrCode(scErrCode errcode)
        {
            string convertedErr;
            switch (errcode)
            {
                case scErrCode.ecAllFiltered:
                    convertedErr = Properties.Resources.ERR_SUMMARY_AllFiltered;
                    break;
                case scErrCode.ecOutOfSequenceCall:
                    convertedErr = Properties.Resources.ERR_SUMMARY_OutOfSequenceCall;
                    break;
                case scErrCode.ecOutOfSequenceEvent:
                    convertedErr = Properties.Resources.ERR_SUMMARY_OutOfSequenceEvent;
                    break;
                case scErrCode.ecNoGoodData:
                    convertedErr = Properties.Resources.ERR_SUMMARY_NoGoodData;
                    break;
                case scErrCode.ecNotEnoughValues:
                    convertedErr = Properties.Resources.ERR_SUMMARY_NotEnoughValues;
                    break;
                case scErrCode.ecInternalError:
                    convertedErr = Properties.Resources.ERR_SUMMARY_InternalError;
                    break;
                case scErrCode.ecInvalidArg:
                    convertedErr = Properties.Resources.ERR_SUMMARY_InvalidArg;
                    break;
                case scErrCode.ecInvalidFirstEvent:
                    convertedErr = Properties.Resources.ERR_SUMMARY_InvalidFirstEvent;
                    break;
                case scErrCode.ecInterpolationError:
                    convertedErr = Properties.Resources.ERR_SUMMARY_InterpolationError;
                    break;
                default:
                    convertedErr = Properties.Resources.ERR_SUMMARY_UnknownError;
                    break;
            }
            return convertedErr;
        }

        /// <summary>
        /// At least two boundaries are required, and each must be no earlier than the one before,
        /// so equal neighbours are accepted. The first two become the current window. Example:
        /// ticks 100, 200, 300 give the windows 100–200 and 200–300.
        /// </summary>
        internal virtual scErrCode SetConstraint(IList<AFTime> TimeIntervals, AFValues FilterEvents)
        {
            if ((TimeIntervals == null) || (TimeIntervals.Count < 2))
                return scErrCode.ecInvalidArg;

            _calcIntervalTimes = new List<long>(TimeIntervals.Count);

            long prevTime = 0;
            foreach (AFTime calcTime in TimeIntervals)
            {
                long curTime = calcTime.UtcTime.Ticks;
                if (prevTime > curTime)
                    return scErrCode.ecInvalidArg;

                _calcIntervalTimes.Add(curTime);
                prevTime = curTime;
            }
            _calcStartTime = _calcIntervalTimes[0];
            _calcEndTime = _calcIntervalTimes[1];

            // A non-null result set shows that BaseSetParams already ran, so this call completes
            // initialization.
            if (_summaryResults != null)
                _needInitialized = false;

            return scErrCode.ecGood;
        }

        /// <summary>
        ///
        /// if Iteration on more events is expected, i.e., the AFSummaryIterator.isDone is false, the function can force the summary computation to be complete with the currently available events
        /// </summary>
        internal virtual scErrCode GetResults(out ClientSideSummary<AFValues> Results)
        {
            Results = null;
            if (_needInitialized)
                return scErrCode.ecOutOfSequenceCall;

            scErrCode errCode = scErrCode.ecGood;
            // Intervals not yet closed are closed now with the events seen so far; if that fails,
            // Results stays null and the error code is returned.
            if (!_isDone)
            {
                errCode = ForceSummaryCompletion();
            }

            if (errCode == scErrCode.ecGood)
            {
                // Lists are built in ascending time; when reverse time was requested each list is
                // flipped once, and clearing the flag keeps a second GetResults call from flipping
                // it back.
                if (_reverveTime)
                {
                    foreach (KeyValuePair<AFSummaryTypes, AFValues> kvp in _summaryResults)
                    {
                        kvp.Value.Reverse();
                    }

                    _reverveTime = false;      // Set the data time stamp back in descending time order
                    _isDone = true;            // Flag that we are done with this calculation
                }

                Results = _summaryResults;
                // ResultUOM is reported only when consistency validation is on, since only then
                // does ValidateValue gather _resultUOM from the values.
                if (_validateValueConsistency)
                {
                    Results.ResultUOM = _resultUOM;
                }
            }

            return (errCode);
        }

        /// <summary>
        /// Builds one empty result list for each exposed summary kind present in SumType; kinds
        /// that are not in AFData.ExposedSummaryTypes get no list, so AddToResults drops them.
        /// </summary>
        protected void BaseSetParams(AFSummaryTypes SumType, AFTimestampCalculation TimeType, bool bIsRevTime, bool validateValueConsistency)
        {
            _summaryResults = new ClientSideSummary<AFValues>();
            for (int i = 0; i < AFData.ExposedSummaryTypes.Length; i++)
            {
                if ((SumType & AFData.ExposedSummaryTypes[i]) > 0)
                {
                    _summaryResults.Add(AFData.ExposedSummaryTypes[i], new AFValues());
                }
            }

            // Count-only mode lets CloseSummary take count and percent good from getCount and skip
            // every numeric statistic. Example, with both kinds exposed: Count alone or
            // Count|PercentGood gives one or two lists and turns the mode on, while Count|Average
            // gives two lists without PercentGood and leaves it off.
            if ((SumType & AFSummaryTypes.Count) > 0)
            {
                // getCountOnly only possible if on CountOnly or AllForNonNumeric+Count
                if (_summaryResults.Count == 1 || (_summaryResults.Count == 2 && (SumType & AFSummaryTypes.PercentGood) > 0) )
                {
                    _getCountOnly = true;
                }
            }
            else
            {
                // getCountOnly only possible if  AllForNonNumeric without Count
                if (_summaryResults.Count == 1 && (SumType & AFSummaryTypes.AllForNonNumeric) > 0)
                {
                    _getCountOnly = true;
                }
            }

            _sumType = SumType;
            _timeType = TimeType;
            _reverveTime = bIsRevTime;
            _validateValueConsistency = validateValueConsistency;


            // Reset these values to allow for multiple uses of the same AFSummaryIteratorEventWeighted class
            _intervalIndex = 1;
            _lastEventTime = 0;

            // A non-null boundary list shows that SetConstraint already ran, so this call
            // completes initialization.
            if (_calcIntervalTimes != null)
                _needInitialized = false;
        }

        /// <summary>
        /// The first value's unit becomes _resultUOM, and a later value fills it if the first had
        /// none. A missing unit sets _containsNullUOM, a unit that is a different object sets
        /// _containsDifferentUOM, and having both throws. Example: meters, then no unit, then feet
        /// throws on the feet value.
        /// </summary>
        protected virtual void ValidateValue(AFValue afValue)
        {
            if ((object)afValue.UOM == null)
            {
                _containsNullUOM = true;
            }

            if ((object)_resultUOM == null)
            {
                _resultUOM = afValue.UOM;
            }
            else if ((object)afValue.UOM != null && !ReferenceEquals(_resultUOM, afValue.UOM))
            {
                _containsDifferentUOM = true;
            }

            if (_containsDifferentUOM && _containsNullUOM)
            {
                throw new InvalidOperationException(Properties.Resources.ERR_SUMMARY_InvalidForDifferentAndNullUOMs);
            }
        }

        /// <summary>
        /// Bad values give evsBad with 0. Good numeric values give evsGoodNumeric, converted into
        /// _resultUOM when that is set and differs. A NaN result is treated as bad, and good values
        /// that are not numeric give evsGood.
        /// </summary>
        protected void ConvertValue(AFValue afVal, out double dValue, out scEventStatus evStatus)
        {
            dValue = 0.0;
            if (afVal.IsGood)
            {
                if (_validateValueConsistency)
                {
                    ValidateValue(afVal);
                }

                UOM originalUOM;
                AFMeasurement measurement = afVal.Measurement;

                if (AFValues.TryToConvertToDouble(measurement, out dValue, out originalUOM))
                {
                    // measurement can be converted to double
                    if ((object)_resultUOM != null && !ReferenceEquals(_resultUOM, originalUOM))
                    {
                        // if summary uom is defined and it's different from the original uom, convert it
                        dValue = _resultUOM.ConvertValue(dValue, originalUOM);
                    }

                    if (Double.IsNaN(dValue))
                    {
                        // measurement cannot be converted to double
                        // set event status to bad to be consistent with best-han summary call
                        evStatus = scEventStatus.evsBad;
                    }
                    else
                    {
                        evStatus = scEventStatus.evsGoodNumeric;
                    }
                }
                else
                {
                    // measurement cannot be converted to double
                    evStatus = scEventStatus.evsGood;
                }
            }
            else
            {
                evStatus = scEventStatus.evsBad;
            }
        } // ConvertValue()

        /// <summary>
        /// Emits one value per requested kind for the current window, resets the calculator and
        /// advances the window. It returns ecGood even when a kind cannot be computed, because such
        /// kinds are recorded as Bad values that carry the error text.
        /// </summary>
        protected scErrCode CloseSummary()
        {
            if (_needInitialized)
                return scErrCode.ecOutOfSequenceCall;

            double dOutVal = 0.0, dOut2;
            scErrCode errCode;
            // Interval-level results are stamped at the window end for MostRecentTime and at the
            // window start for every other setting.
            long timeStamp = (_timeType == AFTimestampCalculation.MostRecentTime) ? _calcEndTime : _calcStartTime;

            // getCount gives the count and, as its second output, the percent good. Percent good
            // is taken from here only in count-only mode and otherwise from getPercentGood below,
            // so it is never added twice.
            if (_getCountOnly || (_sumType & AFSummaryTypes.Count) > 0)
            {
                errCode = _sumCalc.getCount(out dOut2, out dOutVal);
                if (_getCountOnly)
                {
                    if ((_sumType & AFSummaryTypes.PercentGood) > 0)
                        AddToResults(timeStamp, dOutVal, errCode, AFSummaryTypes.PercentGood);
                }

                if ((_sumType & AFSummaryTypes.Count) > 0)
                    AddToResults(timeStamp, dOut2, errCode, AFSummaryTypes.Count);
            }

            if (!_getCountOnly)
            {
                double dOut3;
                scErrCode errCode2;

                // If this step fails, every kind except Count is marked Bad for this interval and
                // the individual statistics are skipped.
                errCode = _sumCalc.getPercentGood(out dOutVal, out dOut3);
                if (errCode == scErrCode.ecGood)
                {
                    if ((_sumType & AFSummaryTypes.PercentGood) > 0)
                        AddToResults(timeStamp, dOutVal, errCode, AFSummaryTypes.PercentGood);

                    if ((_sumType & cTotAvg) > 0)
                    {
                        double dOut;

                        errCode2 = _sumCalc.getTotal(out dOut, out dOut2);
                        if ((_sumType & AFSummaryTypes.Total) > 0)
                            AddToResults(timeStamp, dOut, errCode2, AFSummaryTypes.Total);

                        if ((_sumType & AFSummaryTypes.Average) > 0)
                            AddToResults(timeStamp, dOut2, errCode2, AFSummaryTypes.Average);
                    }

                    if ((_sumType & cMinMaxRange) > 0)
                    {
                        double dOutMin, dOutMax, dOutRange;
                        long dtMin, dtMax;

                        // With Auto timestamps, minimum and maximum carry the times at which those
                        // values occurred; other settings use the interval timestamp.
                        errCode2 = _sumCalc.getMinMax(out dtMin, out dOutMin, out dtMax, out dOutMax, out dOutRange);
                        if ((_sumType & AFSummaryTypes.Minimum) > 0)
                        {
                            // we no longer move min/max to event time for backcompat
                            if (_timeType == AFTimestampCalculation.Auto)
                                AddToResults(dtMin, dOutMin, errCode2, AFSummaryTypes.Minimum);
                            else
                                AddToResults(timeStamp, dOutMin, errCode2, AFSummaryTypes.Minimum);
                        }

                        if ((_sumType & AFSummaryTypes.Maximum) > 0)
                        {
                            // we no longer move min/max to event time for backcompat
                            if (_timeType == AFTimestampCalculation.Auto)
                                AddToResults(dtMax, dOutMax, errCode2, AFSummaryTypes.Maximum);
                            else
                                AddToResults(timeStamp, dOutMax, errCode2, AFSummaryTypes.Maximum);
                        }

                        if ((_sumType & AFSummaryTypes.Range) > 0)
                            AddToResults(timeStamp, dOutRange, errCode2, AFSummaryTypes.Range);
                    }
                    if ((_sumType & cStdDev) > 0)
                    {
                        if ((_sumType & AFSummaryTypes.StdDev) > 0)
                        {
                            errCode2 = _sumCalc.getStdDev(out dOut2);
                            AddToResults(timeStamp, dOut2, errCode2, AFSummaryTypes.StdDev);
                        }

                        if ((_sumType & AFSummaryTypes.PopulationStdDev) > 0)
                        {
                            errCode2 = _sumCalc.getPStdDev(out dOut2);
                            AddToResults(timeStamp, dOut2, errCode2, AFSummaryTypes.PopulationStdDev);
                        }
                    }
                }
                else
                {
                    AddErrToAllResultExceptCount(timeStamp, errCode);
                }
            }

            // Resetting before moving on keeps one interval's events out of the next. Example:
            // with boundaries t0, t1, t2 the index goes from 1 to 2 after the first close, and the
            // second close finds that 2 is not below 2 and sets _isDone.
            _sumCalc.Reset();
            if (_intervalIndex < _calcIntervalTimes.Count - 1)
            {
                _intervalIndex++;
                _calcStartTime = _calcEndTime;
                _calcEndTime = _calcIntervalTimes[_intervalIndex];
            }
            else
            {
                _isDone = true;
            }


            return scErrCode.ecGood;
        }

        /// <summary>
        /// Appends one point to the list for type: the number when scStatus is ecGood, otherwise a
        /// Bad value that holds the error text. Kinds that have no list are skipped silently, and
        /// the return value is always ecGood.
        /// </summary>
        protected scErrCode AddToResults(long lTime, double dResult, scErrCode scStatus, AFSummaryTypes type)
        {
            AFTime afTime = new AFTime(lTime);
            AFValue afVal = null;
            if (scStatus == scErrCode.ecGood)
                afVal = new AFValue(dResult, afTime);
            else
                afVal = new AFValue(ConvertErrCode(scStatus), afTime, null, AFValueStatus.Bad);

            if (_summaryResults.TryGetValue(type, out AFValues afValues))
            {
                afValues.Add(afVal);
            }
            return scErrCode.ecGood;
        }

        /// <summary>
        /// Count is left out because it comes from getCount, not from the failed percent-good step.
        /// </summary>
        protected void AddErrToAllResultExceptCount(long lTime, scErrCode scStatus)
        {
            string sErr = ConvertErrCode(scStatus);
            AFTime afTime = new AFTime(lTime);
            foreach (KeyValuePair<AFSummaryTypes, AFValues> kvp in _summaryResults)
            {
                if (kvp.Key != AFSummaryTypes.Count)
                    kvp.Value.Add(new AFValue(sErr, afTime, null, AFValueStatus.Bad));
            }
        }
    }
}
