/*
 * Computes summary statistics for performance equation data and tracks their unit of measure:
 * average, minimum, maximum, total, population and sample standard deviation, and median. A
 * PESummary is built with the requested PESummaryTypes flags. An Aggregate overload then turns AF
 * values or evaluated child nodes into a filtered PEValue list and fills a PESummaryResults.
 * Without time weighting, statistics are gathered one value at a time in AddData through running
 * fields. With time weighting they come from AFValues.Summary and are cached in _weightedVals. The
 * result properties read whichever of these two sources applies, so they only make sense after
 * that step has run.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN.PerformanceEquation.Parse;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    /// <summary>
    /// Holds running state for one data set. No method resets the accumulators, so a second
    /// Aggregate call on the same instance adds its values to the earlier counts, sum and extremes.
    /// </summary>
    internal class PESummary
    {
        /// <summary>
        /// The six AF summary types requested from AFValues.Summary in time-weighted mode; they are
        /// exactly the keys the result properties read from _weightedVals.
        /// </summary>
        private readonly static AFSummaryTypes _summTypes = AFSummaryTypes.Average | AFSummaryTypes.Total | AFSummaryTypes.Maximum | AFSummaryTypes.Minimum | AFSummaryTypes.StdDev | AFSummaryTypes.PopulationStdDev;
        private readonly static string _timeWgtString = "TimeWeighted";
        private readonly static string _eventWgtString = "EventWeighted";
        /// <summary>
        /// INTERRUPTED marks that no value has been seen yet. AddData replaces it with the type of
        /// the first numeric or enumeration value and then requires every later value to match it.
        /// </summary>
        int _dataType = (int)PELexClass.Tokens.INTERRUPTED;
        /// <summary>
        /// Number of values folded into the running statistics. It only grows while _doNumeric is
        /// true, and it drives both the mean update and the sample-size checks.
        /// </summary>
        int _goodValueCount;
        AFEnumerationSet _enumSet;
        double _sum;
        /// <summary>
        /// _max and _min are typed object because they hold a double for numeric data but the
        /// AFEnumerationValue itself for enumeration data; NaN means no value has been stored yet.
        /// </summary>
        object _max = double.NaN;
        object _min = double.NaN;
        double _avg;
        double _delta;
        UOM _uom;
        /// <summary>
        /// Flags gathered while combining each value's unit. Dirty means the units could not be
        /// reconciled, and DeltaAbsorbed makes most properties report a null unit.
        /// </summary>
        UomConversions.Result _uomConversionResult;
        /// <summary>
        /// Welford's running sum of squared deviations from the mean. Dividing it by n gives the
        /// population variance, and dividing by n - 1 gives the sample variance.
        /// </summary>
        double _standardVarianceTimesCount = 0;

        /// <summary>
        /// Timestamps of the current extremes, reported with Maximum and Minimum; they start at
        /// AFTime.MinValue and are overwritten by the first value's timestamp.
        /// </summary>
        PEValue _minTimeStamp = new PEValue(AFTime.MinValue);
        PEValue _maxTimeStamp = new PEValue(AFTime.MinValue);

        /// <summary>
        /// Filled only by GetTimeWeightedSummaries and keyed by AF summary type. Every result
        /// property reads from it instead of the running fields when _isTimeWeightingUsed is true.
        /// </summary>
        IDictionary<AFSummaryTypes, PEValue> _weightedVals;

        /// <summary>
        /// Set by Initialize when any statistic other than the median is requested. AddData clears
        /// it on the first type mismatch, which stops LoopValues and keeps the error results it
        /// wrote.
        /// </summary>
        bool _doNumeric = false;
        bool _doMedian = false;
        /// <summary>
        /// Set only by the node-based Aggregate overload, from its optional calculation basis
        /// argument.
        /// </summary>
        bool _isTimeWeightingUsed;

        internal PESummary(PESummaryTypes types)
        {
            SummaryTypes = types;
            // Initialize reads SummaryTypes, so it must run after the assignment. Changing
            // SummaryTypes later does not update _doNumeric or _doMedian.
            Initialize();
        }
        /// <summary>
        /// In event-weighted mode this returns the Welford running mean. The unit is dropped if a
        /// delta was absorbed, and with no counted value an error value is returned instead.
        /// </summary>
        internal PEValue Average
        {
            get
            {
                if (_isTimeWeightingUsed)
                {
                    return this._weightedVals[AFSummaryTypes.Average];
                }
                Exception error;
                if (ValidateSampleSize(PESummaryTypes.Average, out error))
                {
                    return new PEValue(_avg, _dataType, UomConversions.IsDeltaAbsorbed(_uomConversionResult) ? null : _uom, UomConversions.IsDirty(_uomConversionResult), null);
                }
                return new PEValue(error);
            }
        }
        /// <summary>
        /// For enumeration data, the stored AFEnumerationValue is wrapped as a Good value at its
        /// timestamp. For numeric data, the stored double is returned with the first value's type
        /// and the timestamp at which it was reached.
        /// </summary>
        internal PEValue Maximum
        {
            get
            {
                if (_isTimeWeightingUsed)
                {
                    return _weightedVals[AFSummaryTypes.Maximum];
                }
                Exception error;
                if (ValidateSampleSize(PESummaryTypes.Maximum, out error))
                {
                    if (_dataType == (int)PELexClass.Tokens.VALUESET)
                    {
                        return new PEValue(new PEValue(_max as AFEnumerationValue, AFValueStatus.Good, _maxTimeStamp?.ToAFTime()), UomConversions.IsDeltaAbsorbed(_uomConversionResult) ? null : _uom, UomConversions.IsDirty(_uomConversionResult));
                    }

                    return new PEValue(Convert.ToDouble(_max, CultureInfo.InvariantCulture), _dataType, UomConversions.IsDeltaAbsorbed(_uomConversionResult) ? null : _uom, UomConversions.IsDirty(_uomConversionResult), _maxTimeStamp?.ToAFTime());
                }
                return new PEValue(error);
            }
        }
        internal PEValue Minimum
        {
            get
            {
                if (_isTimeWeightingUsed)
                {
                    return _weightedVals[AFSummaryTypes.Minimum];
                }
                Exception error;
                if (ValidateSampleSize(PESummaryTypes.Minimum, out error))
                {
                    if (_dataType == (int)PELexClass.Tokens.VALUESET)
                    {
                        return new PEValue(new PEValue(_min as AFEnumerationValue, AFValueStatus.Good, _minTimeStamp?.ToAFTime()), UomConversions.IsDeltaAbsorbed(_uomConversionResult) ? null : _uom, UomConversions.IsDirty(_uomConversionResult));
                    }
                    return new PEValue(Convert.ToDouble(_min, CultureInfo.InvariantCulture), _dataType, UomConversions.IsDeltaAbsorbed(_uomConversionResult) ? null : _uom, UomConversions.IsDirty(_uomConversionResult), _minTimeStamp?.ToAFTime());
                }
                return new PEValue(error);
            }
        }
        /// <summary>
        /// Population standard deviation, sqrt(M2 / n). For 2, 4, 6 the running M2 is 8, which
        /// gives sqrt(8/3) ≈ 1.63. The unit is the delta form of the value unit, and TIME data is
        /// reported as REAL32.
        /// </summary>
        internal PEValue PstDev
        {
            get
            {
                if (_isTimeWeightingUsed)
                {
                    return _weightedVals[AFSummaryTypes.PopulationStdDev];
                }
                Exception error;
                if (ValidateSampleSize(PESummaryTypes.PstDev, out error))
                {
                    if (_dataType == (int)PELexClass.Tokens.TIME)
                    {
                        return new PEValue(Math.Sqrt(_standardVarianceTimesCount / _goodValueCount), (int)PELexClass.Tokens.REAL32, UomConversions.IsDeltaAbsorbed(_uomConversionResult) ? null : UomConversions.DeltaUOM(_uom), UomConversions.IsDirty(_uomConversionResult), null);
                    }
                    return new PEValue(Math.Sqrt(_standardVarianceTimesCount / _goodValueCount), _dataType, UomConversions.IsDeltaAbsorbed(_uomConversionResult) ? null : UomConversions.DeltaUOM(_uom), UomConversions.IsDirty(_uomConversionResult), null);
                }
                return new PEValue(error);
            }
        
        }
        /// <summary>
        /// Sample standard deviation, sqrt(M2 / (n - 1)); for 2, 4, 6 this is sqrt(8/2) = 2. In
        /// event-weighted mode ValidateSampleSize demands two values, so the divisor is never zero.
        /// </summary>
        internal PEValue SstDev
        {
            get
            {
                if (_isTimeWeightingUsed)
                {
                    return _weightedVals[AFSummaryTypes.StdDev];
                }
                Exception error;
                if (ValidateSampleSize(PESummaryTypes.SstDev, out error))
                {
                    if (_dataType == (int)PELexClass.Tokens.TIME)
                    {
                        return new PEValue(Math.Sqrt(_standardVarianceTimesCount / (_goodValueCount - 1)), (int)PELexClass.Tokens.REAL32, UomConversions.IsDeltaAbsorbed(_uomConversionResult) ? null : UomConversions.DeltaUOM(_uom), UomConversions.IsDirty(_uomConversionResult), null);
                    }
                    return new PEValue(Math.Sqrt(_standardVarianceTimesCount / (_goodValueCount - 1)), _dataType, UomConversions.IsDeltaAbsorbed(_uomConversionResult) ? null : UomConversions.DeltaUOM(_uom), UomConversions.IsDirty(_uomConversionResult), null);
                }
                return new PEValue(error);
            }
        }
        /// <summary>
        /// Returns the running sum with _uom passed on as it is. Summing TIME values is refused
        /// with an error value.
        /// </summary>
        internal PEValue Total
        {
            get
            {
                if (_isTimeWeightingUsed)
                {
                    return _weightedVals[AFSummaryTypes.Total];
                }
                Exception error;
                if (ValidateSampleSize(PESummaryTypes.Total, out error))
                {
                    if (_dataType == (int)PELexClass.Tokens.TIME)
                    {
                        return new PEValue(new ArgumentException(string.Format("Invalid type: {0} for function {1}.", PELexClass.tokenToString(_dataType), PELexClass.tokenToString((int)PELexClass.Tokens.HISTORY))));
                    }
                    return new PEValue(_sum, _dataType, _uom, UomConversions.IsDirty(_uomConversionResult), null);
                }
                return new PEValue(error);
            }
        }

        internal PESummaryTypes SummaryTypes { get; set; }

        /// Takes an IList of AFValues, converts it to a PEValue list and aggregates it to produce 
        /// the average, max of min
        internal PESummaryResults Aggregate(IList<AFValue> afValues)
        {
            PESummaryResults result = new PESummaryResults();

            List<PEValue> peValues;
            Exception error;
            // Conversion problems come back through error. A lone ARRAY value is unpacked next;
            // any other result is summarized as converted.
            peValues = PENode.AFValuesToPEValues(afValues, true, out error);

            // This overload never sets _isTimeWeightingUsed, so bad values are dropped according
            // to the field's current value, which is false on a new instance.
            if (peValues != null && peValues.Count() == 1
                && peValues[0].Type == (int)PELexClass.Tokens.ARRAY)
            {
                peValues = FilterBadValuesAndMaintainTimeStamps(peValues[0].Value as PEValue[], peValues[0].TimeStamp, !_isTimeWeightingUsed, out error);
            }

            // When error is set, no statistic is computed. Median always receives the shared error
            // value, and the six numeric results receive it only when they were requested.
            if (error == null)
            {
                if (_doMedian)
                {
                    DoMedian(peValues, result);
                }

                DoSummary(peValues, result);
            }
            else
            {
                PEValue err = new PEValue(error);
                result.Median = err;
                if (_doNumeric)
                {
                    result.Average = err;
                    result.Maximum = err;
                    result.Minimum = err;
                    result.PstDev = err;
                    result.SstDev = err;
                    result.Total = err;
                    _uom = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Evaluates the function's child nodes. The first must be an array of values, and an
        /// optional second names the basis, TimeWeighted or EventWeighted in any letter case. Any
        /// other basis text, or a third argument, throws instead of returning an error value.
        /// </summary>
        internal PESummaryResults Aggregate(PENode peNode, IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PESummaryResults result = new PESummaryResults();
            List<PEValue> peValues;
            Exception error;

            peValues = peNode.CalculateChildPENodes(state, peConstantData, peData, true, out error);
            // Reset on every call, so a basis from an earlier call does not carry over to this
            // one.
            _isTimeWeightingUsed = false;

            // If the first child is not an array, the evaluated children are summarized as
            // returned, together with any evaluation error.
            if ((peValues != null) && (peValues.Count > 0) && (peValues.ElementAt(0).Type == (int)PELexClass.Tokens.ARRAY))
            {
                // check time weighting condition
                if (peValues.Count == 2)
                {
                    if (peValues[1].Value.ToString().Equals(_timeWgtString, StringComparison.OrdinalIgnoreCase))
                    {
                        _isTimeWeightingUsed = true;
                    }
                    else if (!peValues[1].Value.ToString().Equals(_eventWgtString, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ArgumentException(string.Format(Resources.E_InvalidCalculationBasis, peValues[1].Value.ToString()));
                    }
                }
                else if (peValues.Count > 2)
                {
                    throw new ArgumentException(Resources.E_InvalidFunctionSignature);
                }

                // Time weighting keeps bad values, which then reach AFValues.Summary with Bad
                // status; event weighting drops them here.
                peValues = FilterBadValuesAndMaintainTimeStamps(peValues[0].Value as PEValue[], peValues[0].TimeStamp, !_isTimeWeightingUsed, out error);
            }

            if (error == null)
            {
                // The missing-timestamp, empty-list and single-instant checks in
                // GetTimeWeightedSummaries throw out of Aggregate rather than becoming error
                // results.
                if (_isTimeWeightingUsed && _doNumeric)
                {
                    // This runs before DoSummary, because DoSummary reads _weightedVals through
                    // the result properties when time weighting is on, and before DoMedian,
                    // which sorts peValues by value in place.
                    GetTimeWeightedSummaries(peValues);
                }
                if (_doMedian)
                {
                    DoMedian(peValues, result);
                }

                DoSummary(peValues, result);
            }
            else
            {
                PEValue err = new PEValue(error);
                result.Median = err;
                if (_doNumeric)
                {
                    result.Average = err;
                    result.Maximum = err;
                    result.Minimum = err;
                    result.PstDev = err;
                    result.SstDev = err;
                    result.Total = err;
                    _uom = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Sorts peValues in place with PEValue.Compare, which also changes the order in which
        /// DoSummary later walks the caller's list. It sets Minimum and Maximum to the first and
        /// last sorted values; DoSummary overwrites them whenever numeric statistics are requested.
        /// </summary>
        static void DoMedian(List<PEValue> peValues, PESummaryResults results)
        {
            Exception error = null;

            // Check the first value in the list of PEValues(sorted) to ensure it is not a non-numeric data type.
            if (peValues.FindIndex(item => item.Type == (int)PELexClass.Tokens.INT32 || item.Type == (int)PELexClass.Tokens.TIME || item.Type == (int)PELexClass.Tokens.REAL32) != 0)  //Selecting the First Index of Non-Numeric Types
            {
                // Names the enumeration set for enumeration data and uses the value's text
                // otherwise; it is empty for an empty list.
                string type = peValues.Count > 0 ? (peValues[0].Type == (int)PELexClass.Tokens.VALUESET ? (peValues[0].Value as AFEnumerationValue).EnumerationSet.Name : peValues[0].ToString()) : string.Empty;
                error = new ArgumentException(string.Format("Invalid type: {0} for function {1}.", type, PELexClass.tokenToString((int)PELexClass.Tokens.MEDIAN)));
                results.Median = new PEValue(error);
            }
            else
            {
                //Calculating the Median
                if (peValues.Count > 0)
                {
                    UomConversions.Result explanation = default(UomConversions.Result);
                    peValues.Sort(PEValue.Compare);
                    UOM currentUom = null;

                    //UoM Validation
                    foreach (PEValue peValue in peValues)
                    {
                        if (peValue.IsUomDirty) //Check for Dirty flag for a PEValue
                        {
                            explanation |= UomConversions.Result.Dirty;
                            currentUom = null;
                            break;
                        }
                        else
                        {
                            explanation |= UomConversions.AddOperation(currentUom, peValue.Uom, out currentUom);
                            if (UomConversions.IsDirty(explanation) || UomConversions.IsDeltaAbsorbed(explanation))
                                break;
                        }

                    }

                    // indexHigh is n / 2. For [1, 3, 5, 7] it is 2 with no remainder, so the
                    // median is 5 + (3 - 5) / 2 = 4, the midpoint of the two middle values. For
                    // five values it is simply the element at index 2.
                    int indexHigh = Math.DivRem(peValues.Count, 2, out int remainder);
                    if (remainder == 0)
                    {
                        results.Median = peValues[indexHigh] + (peValues[indexHigh - 1] - peValues[indexHigh]) / new PEValue(2.0);
                    }
                    else
                    {
                        results.Median = peValues[indexHigh];
                    }
                    // Reattaches the reconciled unit, dropping it when a delta was absorbed, and
                    // carries over the dirty flag.
                    results.Median = new PEValue(results.Median, UomConversions.IsDeltaAbsorbed(explanation) ? null : currentUom, UomConversions.IsDirty(explanation));
                    results.Minimum = peValues[0];
                    results.Maximum = peValues[peValues.Count - 1];

                }
                else
                {
                    error = new ArgumentException(string.Format("At least {0} good value(s) required for {1}", 1, PESummaryTypes.Median));
                    results.Median = new PEValue(error);
                }
            }
        }
        /// <summary>
        /// Unpacks an array argument into a list. Null entries are skipped, and bad entries are
        /// also skipped when filterBadValues is true. The first good entry fixes the type that
        /// every later good entry must share; otherwise null is returned with error set. Bad
        /// entries are never type-checked.
        /// </summary>
        private static List<PEValue> FilterBadValuesAndMaintainTimeStamps(PEValue[] val, PEValue timeStamp, bool filterBadValues, out Exception error)
        {
            error = null;
            int? dataType = null;

            List<PEValue> peValues = new List<PEValue>();

            foreach (PEValue value in val)
            {
                if (PEValue.IsNull(value))
                {
                    continue;
                }

                if (!filterBadValues || value.IsGood)
                {
                    if (dataType == null && value.IsGood)
                    {
                        dataType = value.Type;
                    }
                    if (value.IsGood && dataType != null && value.Type != dataType)
                    {
                        error = new ArgumentException(string.Format(Resources.E_InvalidDataType,
                            value.ToString(),
                            PELexClass.tokenToString(value.Type),
                            PELexClass.tokenToString((int)dataType)));
                        return null;
                    }
                    // Entries without their own timestamp take the array's timestamp, which
                    // GetTimeWeightedSummaries requires on every value.
                    peValues.Add(value.TimeStamp == null ? new PEValue(value.ToAFValue(null), timeStamp) : value);
                }
            }

            return peValues;
        }
        /// <summary>
        /// The median is tracked apart from the other six statistics, so a summary that asks only
        /// for the median never runs AddData.
        /// </summary>
        void Initialize()
        {
            if ((SummaryTypes & PESummaryTypes.Average) == PESummaryTypes.Average ||
                        (SummaryTypes & PESummaryTypes.Maximum) == PESummaryTypes.Maximum ||
                        (SummaryTypes & PESummaryTypes.Minimum) == PESummaryTypes.Minimum ||
                        (SummaryTypes & PESummaryTypes.PstDev) == PESummaryTypes.PstDev ||
                        (SummaryTypes & PESummaryTypes.SstDev) == PESummaryTypes.SstDev ||
                        (SummaryTypes & PESummaryTypes.Total) == PESummaryTypes.Total)
            {
                _doNumeric = true;
            }

            if ((SummaryTypes & PESummaryTypes.Median) == PESummaryTypes.Median)
            {
                _doMedian = true;
            }
        }

        /// <summary>
        /// Folds one value's unit into _uom as an addition would. Once the result is dirty no more
        /// units are combined, and a value whose own unit is dirty makes the whole result dirty
        /// with no unit.
        /// </summary>
        void SetUOM(PEValue peValue)
        {
            if (!UomConversions.IsDirty(_uomConversionResult))
            {
                if (peValue.IsUomDirty)
                {
                    _uomConversionResult |= UomConversions.Result.Dirty;
                    _uom = null;
                }
                else
                {
                    _uomConversionResult |= UomConversions.AddOperation(_uom, peValue.Uom, out _uom);
                }
            }
        }

        /// <summary>
        /// Adds one value to the running statistics. REAL32, INT32 and TIME values are combined as
        /// doubles, enumeration values only update the minimum and maximum, and DISCRETE values are
        /// ignored. Any other type, or a type that differs from the first one, writes one error to
        /// all six numeric results and clears _doNumeric.
        /// </summary>
        void AddData(PEValue peValue, PESummaryResults results)
        {
            PEValue timeStamp = peValue.TimeStamp;

            switch (peValue.Type)
            {
                case (int)PELexClass.Tokens.REAL32:
                case (int)PELexClass.Tokens.INT32:
                case (int)PELexClass.Tokens.TIME:

                    double d = peValue.ToDouble();
                    // The first numeric value sets the mean, sum, extremes and timestamps; M2
                    // stays 0 because a single value has no spread.
                    if (_dataType == (int)PELexClass.Tokens.INTERRUPTED)
                    {
                        _dataType = peValue.Type;

                        if (_doNumeric)
                        {
                            _goodValueCount++;
                            _avg = d;
                            _sum = d;
                            _min = d;
                            _max = d;
                            _minTimeStamp = timeStamp;
                            _maxTimeStamp = timeStamp;
                            SetUOM(peValue);
                        }
                    }
                    else
                    {
                        if (_dataType != peValue.Type)
                        {
                            Exception error = new ArgumentException(string.Format("Invalid type: {0}. All data must be of the same type ({1}).", peValue.ToString(), PELexClass.tokenToString(_dataType)));
                            PEValue err = new PEValue(error);
                            results.Average = err;
                            results.Total = err;
                            results.Maximum = err;
                            results.Minimum = err;
                            results.PstDev = err;
                            results.SstDev = err;
                            _doNumeric = false;
                            _uom = null;
                        }

                        if (_doNumeric)
                        {
                            _goodValueCount++;
                            // Welford update. With mean 3 after 2 and 4, adding 6 gives delta 3
                            // and a new mean of 3 + 3/3 = 4, and M2 grows by 3 × (6 − 4) = 6 to
                            // reach 8. Using the old mean in delta and the new mean in the second
                            // factor avoids storing the values or summing squares directly.
                            _delta = d - _avg;
                            _avg = _avg + _delta / _goodValueCount;
                            _standardVarianceTimesCount = _standardVarianceTimesCount + _delta * (d - _avg);
                            _sum = _sum + d;

                            double min = Convert.ToDouble(_min);
                            double max = Convert.ToDouble(_max);

                            // Only strict comparisons replace an extreme, so on a tie the earlier
                            // value keeps its timestamp.
                            if (d < min)
                            {
                                _min = d;
                                _minTimeStamp = timeStamp;
                            }

                            if (d > max)
                            {
                                _max = d;
                                _maxTimeStamp = timeStamp;
                            }

                            SetUOM(peValue);
                        }
                    }
                    break;
                case (int)PELexClass.Tokens.VALUESET:
                    // Bad enumeration values are skipped entirely and do not count toward
                    // _goodValueCount.
                    if (peValue.IsGood)
                    {
                        AFEnumerationSet set = (peValue.Value as AFEnumerationValue).EnumerationSet;
                        if (_dataType == (int)PELexClass.Tokens.INTERRUPTED)
                        {
                            _dataType = peValue.Type;
                            _enumSet = set;

                            if (_doNumeric)
                            {
                                _goodValueCount++;
                                _min = peValue.Value;
                                _max = peValue.Value;
                                _minTimeStamp = timeStamp;
                                _maxTimeStamp = timeStamp;
                                SetUOM(peValue);
                            }
                        }
                        else
                        {
                            // Enumeration values must also belong to the same enumeration set as
                            // the first value.
                            if (_dataType != peValue.Type || _enumSet != set)
                            {
                                Exception error = new ArgumentException(string.Format("Invalid type: {0}. All data must be of the same type ({1}) or same enumeration set for ({2}) type.", set.Name, PELexClass.tokenToString(_dataType), PELexClass.tokenToString(peValue.Type)));
                                PEValue err = new PEValue(error);
                                results.Average = err;
                                results.Total = err;
                                results.Maximum = err;
                                results.Minimum = err;
                                results.PstDev = err;
                                results.SstDev = err;
                                _doNumeric = false;
                                _uom = null;
                            }

                            if (_doNumeric)
                            {
                                _goodValueCount++;

                                // Extremes are compared by the numeric conversion of the
                                // enumeration values, but _min and _max keep the
                                // AFEnumerationValue itself.
                                double value = Convert.ToDouble(peValue.Value, CultureInfo.InvariantCulture);
                                double min = Convert.ToDouble(_min, CultureInfo.InvariantCulture);
                                double max = Convert.ToDouble(_max, CultureInfo.InvariantCulture);

                                if (value < min)
                                {
                                    _min = peValue.Value;
                                    _minTimeStamp = timeStamp;
                                }

                                if (value > max)
                                {
                                    _max = peValue.Value;
                                    _maxTimeStamp = timeStamp;
                                }
                                SetUOM(peValue);
                            }
                        }
                    }
                    break;

                // DISCRETE values are skipped without an error and without being counted.
                case (int)PELexClass.Tokens.DISCRETE:
                    break;

                default:
                    Exception ex = new ArgumentException(string.Format("Unsupported type: {0}[{1}].", peValue.ToString(), PELexClass.tokenToString(peValue.Type)));
                    PEValue e = new PEValue(ex);
                    results.Average = e;
                    results.Total = e;
                    results.Maximum = e;
                    results.Minimum = e;
                    results.PstDev = e;
                    results.SstDev = e;
                    _doNumeric = false;
                    _uom = null;
                    break;

            }
        }

        void LoopValues(List<PEValue> peValues, PESummaryResults results)
        {
            foreach (PEValue peValue in peValues)
            {
                // Stop when non-numeric types are encountered
                if (!_doNumeric)
                {
                    break;
                }

                AddData(peValue, results);
            }
        }

        /// <summary>
        /// In time-weighted mode the running loop is skipped and the properties read _weightedVals.
        /// The first good value decides whether the enumeration rules apply; with no good value it
        /// is null and SetResults runs.
        /// </summary>
        void DoSummary(List<PEValue> peValues, PESummaryResults results)
        {
            if (_doNumeric)
            {
                if (!_isTimeWeightingUsed)
                {
                    LoopValues(peValues, results);
                }
                object val = peValues.FirstOrDefault(v => v.IsGood)?.Value;
                if (val is AFEnumerationValue)
                {
                    string type = (val as AFEnumerationValue).EnumerationSet.Name;
                    SetEnumResults(results, type);
                }
                else
                {
                    SetResults(results);
                }
            }
        }

        void SetResults(PESummaryResults results)
        {
            if (_doNumeric)
            {
                results.Average = Average;
                results.Maximum = Maximum;
                results.Minimum = Minimum;
                results.PstDev = PstDev;
                results.SstDev = SstDev;
                results.Total = Total;
            }
        }

        /// <summary>
        /// Only Maximum and Minimum are kept for enumeration data. The other four results get one
        /// shared error naming the enumeration set.
        /// </summary>
        void SetEnumResults(PESummaryResults results, string type)
        {
            if (_doNumeric)
            {
                var err = new PEValue(new ArgumentException(string.Format("Invalid type: {0}. " +
                    "Enumeration value is not allowed for functions Avg, Total, PStDev, SStDev or ValueRange.", type ?? PELexClass.tokenToString(_dataType))));
                results.Average = err;
                results.Maximum = Maximum;
                results.Minimum = Minimum;
                results.PstDev = err;
                results.SstDev = err;
                results.Total = err;
            }
        }

        /// <summary>
        /// Returns false with an error when _goodValueCount is below the minimum for the statistic.
        /// The sample standard deviation needs two because it divides by n - 1, the listed others
        /// need one, and any unlisted type needs zero.
        /// </summary>
        bool ValidateSampleSize(PESummaryTypes type, out Exception error)
        {
            error = null;
            int sampleSize;
            switch (type)
            {
               case PESummaryTypes.Maximum:
                case PESummaryTypes.Minimum:
                    sampleSize = 1;
                    break;
                case PESummaryTypes.Average:
                case PESummaryTypes.PstDev:
                case PESummaryTypes.Total:
                case PESummaryTypes.Median:
                    sampleSize = 1;
                    break;
                case PESummaryTypes.SstDev:
                    sampleSize = 2;
                    break;
                default:
                    sampleSize = 0;
                    break;
            }
            if (_goodValueCount < sampleSize)
            {
                error = new ArgumentException(string.Format(Resources.E_InsufficientSampleSize, sampleSize));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the weighted statistics from AFValues.Summary over the span from the earliest to
        /// the latest timestamp. The values are sorted only to find that span; they are passed in
        /// list order, with Good or Bad status taken from IsGood.
        /// </summary>
        private void GetTimeWeightedSummaries(List<PEValue> peValues)
        {
            if (peValues.Any(item => item.TimeStamp == null))
            {
                throw new ArgumentException(string.Format(Resources.E_MissingTimeStamp));
            }
            IOrderedEnumerable<PEValue> sortedPeValues = peValues.OrderBy(item => item.TimeStamp.ToAFTime());

            AFTime startTime, endTime;
            if (sortedPeValues.Any())
            {
                startTime = sortedPeValues.First().TimeStamp.ToAFTime();
                endTime = sortedPeValues.Last().TimeStamp.ToAFTime();
            }
            else
            {
                throw new ArgumentException(string.Format(Resources.E_InsufficientSampleSize, 1));
            }

            // A single value, or values that all share one instant, give a zero-length range and
            // throw.
            if (startTime == endTime)
            {
                throw new ArgumentException(string.Format(Resources.E_SameStartAndEndTimes));
            }

            // Extending to Get Time Weighted Summaries
            AFValues afValues = new AFValues();

            foreach (AFValue v in peValues.Select(item => new AFValue(item.Value, item.TimeStampAFTime, item.Uom, item.IsGood ? AFValueStatus.Good : AFValueStatus.Bad)))
            {
                afValues.Add(v);
            }

            _weightedVals = new Dictionary<AFSummaryTypes, PEValue>();
            try
            {
                foreach (KeyValuePair<AFSummaryTypes, AFValue> summryResult in afValues.Summary(new AFTimeRange(startTime, endTime), _summTypes, _isTimeWeightingUsed ? AFCalculationBasis.TimeWeighted : AFCalculationBasis.EventWeighted, AFTimestampCalculation.Auto))
                {
                    AFSummaryTypes summType = summryResult.Key;
                    AFValue wVal = summryResult.Value;
                    // Good results become PEValues, with the third argument true only for maximum
                    // and minimum. Bad results become error values, reusing the exception the
                    // summary returned or wrapping its text.
                    _weightedVals[summType] = wVal.IsGood ? new PEValue(wVal, false, summType == AFSummaryTypes.Maximum || summType == AFSummaryTypes.Minimum) : new PEValue(wVal.Value is Exception ? wVal.Value as Exception : new ArgumentException(wVal.Value?.ToString()));
                }
            }
            catch (InvalidOperationException e)
            {
                // If the summary call throws InvalidOperationException, every requested summary
                // type gets that same error, so each property still finds its key.
                PEValue weightedValError = new PEValue(e);
                foreach (AFSummaryTypes currSumType in (AFSummaryTypes[])Enum.GetValues(typeof(AFSummaryTypes)))
                {
                    // Picks the AFSummaryTypes members that share a flag with _summTypes and skips
                    // the combined All member.
                    if ((currSumType & _summTypes) > 0 && currSumType != AFSummaryTypes.All) // Case for all values but All
                    {
                        _weightedVals[currSumType] = weightedValError;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds one summary's outputs. A property left unset stays null, as Average does when only the
    /// median is requested.
    /// </summary>
    internal class PESummaryResults
    {
        /// <summary>
        /// Gets or sets the average
        /// </summary>
        /// <value>The average.</value>
        internal PEValue Average { get; set; }
        /// <summary>
        /// Gets or sets the maximum
        /// </summary>
        /// <value>The maximum.</value>
        internal PEValue Maximum { get; set; }
        /// <summary>
        /// Gets or sets the median
        /// </summary>
        /// <value>The median.</value>
        internal PEValue Median { get; set; }
        /// <summary>
        /// Gets or sets the minimum
        /// </summary>
        /// <value>The minimum.</value>
        internal PEValue Minimum { get; set; }
        /// <summary>
        /// Gets or sets the PstDev
        /// </summary>
        /// <value>The PstDev.</value>
        internal PEValue PstDev { get; set; }
        /// <summary>
        /// Gets or sets the SstDev
        /// </summary>
        /// <value>The SstDev.</value>
        internal PEValue SstDev { get; set; }
        /// <summary>
        /// Gets or sets the total
        /// </summary>
        /// <value>The total.</value>
        internal PEValue Total { get; set; }

    }
}
