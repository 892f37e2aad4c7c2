/*
 * Computes the value (vertical) axis of a symbol: it turns event data, database limits and
 * user-set absolute limits into a desired data range, rounds that range to neat bounds, and lays
 * out linear, logarithmic, digital-state or user-interval tick positions. OnUpdateScaleCalc picks
 * the raw range and raises a change. The base class then asks GetSingleScaleDesiredDataRange for
 * the final bounds. Once the actual range is known, OnActualDataRangeChange calls
 * CalculateScalePositions to fill ScalePositions. A primary calc shares its range settings with
 * its secondaries, and any secondary's forced-autorange flag widens the primary's range.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Diagnostics;
using System.Globalization;
using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.DataAccess;
using OSIsoft.PISymbols.Utilities;
using OSIsoft.PISymbols.LogManager;


namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Linear or logarithmic value scale. The minimum and maximum each come from a ScaleRange mode:
    /// Autorange, Database or Absolute. Sentinels double.MaxValue for the minimum and
    /// double.MinValue for the maximum mean that no value has been found yet.
    /// </summary>
    public class ValueScaleCalc : LinearScaleCalc
    {
        // The maximum precision for rounding values into scale positions
        public const int MAX_VALUE_DECIMAL_PRECISION = 7;

        /// <summary>
        /// Both ends start in Autorange mode with logarithmic display off, so a new scale follows
        /// the data until limits are set.
        /// </summary>
        public ValueScaleCalc()
            : base()
        {
            Maximum = Scale.ScaleRange.Autorange;
            Minimum = Scale.ScaleRange.Autorange;
            Logarithmic = false;
        }

        #region Public
        /// <summary>
        /// Copies this calc's range modes, absolute limits and data type onto the secondary before
        /// registering it, so the secondary computes its range under the same rules. A null calc is
        /// rejected with false.
        /// </summary>
        public override bool SecondaryCalcsAdd(ScaleCalc calc)
        {
            if (calc != null)
            {
                ValueScaleCalc valueScale = (ValueScaleCalc)calc;
                if (valueScale != null)
                {
                    valueScale.Minimum = Minimum;
                    valueScale.Maximum = Maximum;
                    valueScale.MinAbsolute = MinAbsolute;
                    valueScale.MaxAbsolute = MaxAbsolute;
                    valueScale.DataType = DataType;
                    return base.SecondaryCalcsAdd(calc);
                }
            }
            return false;
        }

        /// <summary>
        /// A null event yields NaN rather than a number, so a missing point is never placed on the
        /// scale.
        /// </summary>
        public static double GetValue(IEventData data)
        {
            if (data == null)
                return double.NaN;
            return data.Value;
        }

        public override GetScaledValueHandler GetScaledValueFunction()
        {
            return new GetScaledValueHandler(GetValue);
        }

        /// <summary>
        /// When the first event is still pending, the whole scale length (0 to ScaleLength) is
        /// reported as the pending area. An empty or null set reports no area and zeroes both
        /// outputs.
        /// </summary>
        public override bool GetStartPendingArea(out double min, out double max)
        {
            if (EventDataSet != null && EventDataSet.Count > 0 && EventDataSet[0].IsPendingData())
            {
                min = 0;
                max = ScaleLength;
                return true;
            }
            min = max = 0;
            return false;
        }

        /// <summary>
        /// Mirrors GetStartPendingArea, but tests the last event of the set instead of the first.
        /// </summary>
        public override bool GetEndPendingArea(out double min, out double max)
        {
            if (EventDataSet != null && EventDataSet.Count > 0 && EventDataSet[EventDataSet.Count - 1].IsPendingData())
            {
                min = 0;
                max = ScaleLength;
                return true;
            }
            min = max = 0;
            return false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// A secondary calc always defers to its primary, so every calc sharing a scale agrees on
        /// log mode.
        /// </summary>
        public override bool Logarithmic
        {
            get
            {
                // The primary is logarithmic only if the base flag is set and its own data type is
                // scalable. The data type of each secondary data set must also be scalable. One
                // null or non-scalable set turns log mode off for all of them.
                if (IsPrimaryCalc)
                {
                    if (!base.Logarithmic || EventDataSet == null || !EventDataSet.DataType.Scalable())
                        return false;
                    foreach (ValueScaleCalc secondaryCalc in SecondaryCalcs)
                    {
                        if (secondaryCalc.EventDataSet == null || !secondaryCalc.EventDataSet.DataType.Scalable())
                            return false;
                    }
                    return true;
                }
                else
                    return ((LinearScaleCalc)PrimaryCalc).Logarithmic;
            }
            set
            {
                base.Logarithmic = value;
            }
        }
        #endregion

        #region Virtual Functions

        /// <summary>
        /// Works out the raw desired range from the current data and range modes, stores it with
        /// SetDesiredDataRange, records the data set's time and raises ScaleCalcChanged. It does
        /// nothing when there is no data set or the range change is blocked.
        /// </summary>
        protected override void OnUpdateScaleCalc()
        {
            if (EventDataSet == null) return;
            if (IsRangeChangeBlocked())
                return;

            // The min and max start as opposite sentinels; any side that no mode fills keeps its
            // sentinel, which forces min > max below.
            double min = double.MaxValue;
            double max = double.MinValue;
            double dMinimumFromData = double.MaxValue;
            double dMaximumFromData = double.MinValue;

            // The forced-autorange flag is cleared on every update and is set again only by the
            // min > max reconciliation further down.
            bool bIsForceAutoRange = false;
            _bForceAutoRange = bIsForceAutoRange;

            // The first branch runs when ShaperResult produces data bounds or when the data set
            // reports no error. Otherwise only Absolute limits can define the range.
            if (ShaperResult.AutoRange(Logarithmic, (DataType == XYDataType.XData), out dMinimumFromData, out dMaximumFromData) ||
                EventDataSet.HasError == false)
            {
                if (Maximum == Scale.ScaleRange.Autorange
                    || Minimum == Scale.ScaleRange.Autorange)
                {
                    // In Autorange mode, data bounds that IsValidMinMax rejects are turned back
                    // into sentinels, so they never reach the range as real numbers.
                    if (!IsValidMinMax(dMinimumFromData) || !IsValidMinMax(dMaximumFromData))
                    {
                        dMinimumFromData = double.MaxValue;
                        dMaximumFromData = double.MinValue;
                    }
                }

                // Database mode uses the data set's own minimum. In log mode only, it falls back
                // to the data minimum when the database value is not valid.
                switch (Minimum)
                {
                    case Scale.ScaleRange.Absolute:
                        if (IsValidMinMax(MinAbsolute))
                            min = MinAbsolute;
                        break;
                    case Scale.ScaleRange.Database:
                        if (IsValidMinMax(EventDataSet.Minimum))
                            min = EventDataSet.Minimum;
                        else if (Logarithmic && IsValidMinMax(dMinimumFromData))
                            min = dMinimumFromData;
                        break;
                    case Scale.ScaleRange.Autorange:
                        min = dMinimumFromData;
                        break;
                }
                switch (Maximum)
                {
                    case Scale.ScaleRange.Absolute:
                        if (IsValidMinMax(MaxAbsolute))
                            max = MaxAbsolute;
                        break;
                    case Scale.ScaleRange.Database:
                        if (IsValidMinMax(EventDataSet.Maximum))
                            max = EventDataSet.Maximum;
                        else if (Logarithmic && IsValidMinMax(dMaximumFromData))
                            max = dMaximumFromData;
                        break;
                    case Scale.ScaleRange.Autorange:
                        max = dMaximumFromData;
                        break;
                }

                // Here min > max covers both an inverted user range and sides still at their
                // sentinels.
                bool bScaleValid = true;
                if (min > max)
                {
                    bool bSetAuto = false;
                    // If either side is Autorange, the whole range falls back to the data bounds.
                    // Otherwise valid database limits are used first, then the data bounds. If
                    // none of these apply, the range is marked invalid.
                    if (Maximum == Scale.ScaleRange.Autorange
                    || Minimum == Scale.ScaleRange.Autorange) // one of them is Auto
                    {
                        bSetAuto = true;
                    }
                    else if (IsValidMinMax(EventDataSet.Minimum)
                        && IsValidMinMax(EventDataSet.Maximum)) // set from Descriptor
                    {
                        // For example, Absolute min 100 with Absolute max 50 lands here when the
                        // database limits are valid, and the range becomes the database minimum
                        // and maximum.
                        min = EventDataSet.Minimum;
                        max = EventDataSet.Maximum;
                    }
                    else if (dMinimumFromData < dMaximumFromData)
                    {
                        bSetAuto = true;
                    }
                    else
                    {
                        min = double.MaxValue;
                        max = double.MinValue;
                        bScaleValid = false;
                    }

                    // The force flag is set only when the data bounds are real numbers and not
                    // sentinels. Later it makes GetSingleScaleDesiredDataRange autorange both ends
                    // even in non-Autorange modes.
                    if (bSetAuto)
                    {
                        min = dMinimumFromData;
                        max = dMaximumFromData;
                        if (dMinimumFromData != double.MaxValue
                            && dMaximumFromData != double.MinValue)
                            _bForceAutoRange = true;
                    }
                }

                SetDesiredDataRange(min, max);
                DesiredDataRangeValid = bScaleValid;
            }
            else
            {
                // With no usable data, only Absolute sides can supply a value. Any Database or
                // Autorange side marks the range invalid, though the Absolute side is still
                // stored.
                bool bValid = true;
                if (Minimum == Scale.ScaleRange.Absolute)
                {
                    if (IsValidMinMax(MinAbsolute))
                        min = MinAbsolute;
                }
                else
                {
                    bValid = false;
                }

                if (Maximum == Scale.ScaleRange.Absolute)
                {
                    if (IsValidMinMax(MaxAbsolute))
                        max = MaxAbsolute;
                }
                else
                {
                    bValid = false;
                }

                SetDesiredDataRange(min, max);
                DesiredDataRangeValid = bValid;
            }

            // record current time for calculate MinorInterval and MajorInterval
            this.CurrentTime = EventDataSet.CurrentTime;

            // notify the change
            RaiseScaleCalcChanged();
        }

        /// <summary>
        /// True when any secondary calc has forced autorange. The primary picks this up in
        /// GetSingleScaleDesiredDataRange, so a secondary's fallback widens the shared scale.
        /// </summary>
        private bool IsForceAutoRange()
        {
            foreach (ScaleCalc calc in SecondaryCalcs)
            {
                ValueScaleCalc valuecalc = (ValueScaleCalc)calc;
                if (valuecalc._bForceAutoRange)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Turns a positive limit into its base-10 exponent, rounded outward to a whole decade
        /// unless CalcInZoom is set. For example, a max of 250 gives 2.398, which is ceiled to 3; a
        /// min of 0.05 gives -1.30, which is floored to -2. A non-positive limit becomes exponent 0
        /// for a min or 1 for a max.
        /// </summary>
        bool Log10Validation(bool bMin, ref double limit)
        {
            if (limit > 0)
            {
                double log10value = Math.Log10(limit);
                if (CalcInZoom == false)
                {
                    if (bMin)
                        log10value = Math.Floor(log10value);
                    else
                        log10value = Math.Ceiling(log10value);
                }

                // When IsValidDouble rejects the exponent, it is clamped to min_10_exp or
                // max_10_exp according to whether the limit was below or above 1. This is the only
                // case that returns true.
                if (!IsValidDouble(log10value))
                {
                    if (limit < 1)
                        log10value = min_10_exp;
                    else
                        log10value = max_10_exp;
                    limit = log10value;
                    return true;
                }

                limit = log10value;
            }
            else
            {
                if (bMin)
                    limit = 0;
                else
                    limit = 1;
            }

            return false;
        }

        /// <summary>
        /// Turns an exponent back into a value. If the result is rejected by IsValidMinMax and the
        /// exponent lies outside the min_10_exp..max_10_exp band, the nearest band edge is used
        /// instead.
        /// </summary>
        double Pow10Validation(double limit)
        {
            double refvalue = Math.Pow(10, limit);
            if (!IsValidMinMax(refvalue))
            {
                if (limit > max_10_exp)
                    refvalue = Math.Pow(10, max_10_exp);
                else if (limit < min_10_exp)
                    refvalue = Math.Pow(10, min_10_exp);
            }
            return refvalue;
        }

        /// <summary>
        /// Finishes the range taken from the base class: it fills in empty ranges, widens
        /// single-value ranges, rounds log ranges to decades, and passes autoranged ends through
        /// AutoRange. In log mode the work between the two Log10/Pow10 steps happens on exponents,
        /// not on values.
        /// </summary>
        protected override void GetSingleScaleDesiredDataRange(out double min, out double max, out bool valid, string masterDatasource)
        {
            double min_original = 0;
            double max_original = 0;

            // These flags decide at the end whether each log bound is converted back with
            // Pow10Validation or restored to its original value.
            bool min_isLog10Validated = false;
            bool max_isLog10Validated = false;

            bool logCalc = Logarithmic;

            base.GetSingleScaleDesiredDataRange(out min, out max, out valid, masterDatasource);

            min_original = min;
            max_original = max;

            // A forced autorange on any secondary is pulled in here, so the primary rounds its
            // ends too.
            if (_bForceAutoRange == false)
                _bForceAutoRange = IsForceAutoRange();

            // An empty range becomes 0..1. In log mode these are exponents, so the range becomes
            // 1..10 after Pow10Validation. In linear mode the digital-state limits may change it.
            if (min == double.MaxValue || max == double.MinValue)
            {
                min = 0;
                max = 1;
                min_isLog10Validated = true;
                max_isLog10Validated = true;
                if (logCalc == false)
                {
                    SymbolEventDataSet.GetDigitalStateMinMax(EventDataSet, ref min, ref max);
                }
            }
            else if (!logCalc && min == max)
            {
                // For example, min = max = 5 becomes 4..6. The digital-state limits may then
                // adjust it, and a range that is still flat gets max + 1.
                min = min - 1;
                max = max + 1;
                SymbolEventDataSet.GetDigitalStateMinMax(EventDataSet, ref min, ref max);
                if (min == max)
                    max += 1;
            }

            if (logCalc && !min_isLog10Validated)
            {
                min_isLog10Validated = Log10Validation(true, ref min);
                max_isLog10Validated = Log10Validation(false, ref max);

                // Equal exponents come from the same exact power of ten. For example, 100..100
                // gives 2 and 2, so max becomes 3 and converts to 1000, while the unflagged min is
                // restored to 100.
                if (min == max)
                {
                    if (max < max_10_exp)
                    {
                        max += 1;
                        max_isLog10Validated = true;
                    }
                    else
                    {
                        min -= 1;
                        min_isLog10Validated = true;
                    }
                }
            }

            // Autorange rounding is skipped for data sets with digital states. A non-zero return
            // from PIDatAutoScl leaves min and max unchanged.
            if (_bForceAutoRange || Maximum == Scale.ScaleRange.Autorange || Minimum == Scale.ScaleRange.Autorange)
            {
                if (!SymbolEventDataSet.HasDigitalStates(EventDataSet))
                {
                    AutoRange autoRange = new AutoRange();

                    double autorange_min = double.MaxValue; double autorange_max = double.MinValue; long autorange_div = 0;

                    int ret = autoRange.PIDatAutoScl(min, max, 3, 10, ref autorange_min, ref autorange_max, ref autorange_div);
                    if (ret == 0)
                    {
                        // Only the Autorange sides take the rounded bound, unless autorange is
                        // forced; in that case both sides do.
                        if (Minimum == Scale.ScaleRange.Autorange || _bForceAutoRange)
                        {
                            min = autorange_min; min_isLog10Validated = true;
                        }
                        if (Maximum == Scale.ScaleRange.Autorange || _bForceAutoRange)
                        {
                            max = autorange_max; max_isLog10Validated = true;
                        }
                    }
                }
            }

            if (logCalc)
            {
                // A log bound is converted from its exponent when it was flagged, or when its
                // original value was not positive under Autorange. Otherwise the value from the
                // base class is kept, and the unflagged rounding to a decade is dropped.
                if (min_isLog10Validated || (min_original <= 0 && Minimum == Scale.ScaleRange.Autorange))
                {
                    min = Pow10Validation(min);
                }
                else
                {
                    min = min_original;
                }

                if (max_isLog10Validated || (max_original <= 0 && Maximum == Scale.ScaleRange.Autorange))
                {
                    max = Pow10Validation(max);
                }
                else
                {
                    max = max_original;
                }
            }
        }

        /// <summary>
        /// After the base handles the new actual range, the shaper is told the span (max − min)
        /// only when that range is valid. Scale positions are then rebuilt from the new range and a
        /// change is raised.
        /// </summary>
        protected override void OnActualDataRangeChange()
        {
            // notify the change
            base.OnActualDataRangeChange();

            // apply positions based on changed range
            if (ShaperResult != null)
            {
                if (ActualDataRangeValid)
                {
                    ShaperResult.NotifyActualDataRangeChange(ActualDataMaximum - ActualDataMinimum);

                    // Blob data also raises UpdatingChanged once the span is sent.
                    if (EventDataSet != null && EventDataSet.DataType == OSIsoft.PIDataServices.DataAccess.DataType.Blob)
                        RaiseUpdatingChanged();
                }
            }
            CalculateScalePositions();
            RaiseScaleCalcChanged();
        }

        /// <summary>
        /// Chooses the tick layout: logarithmic, digital-state, automatic linear, or user
        /// intervals. It returns false only when the base calculation fails. Every other path
        /// stores a list, which may be empty, and returns true.
        /// </summary>
        internal override bool CalculateScalePositions()
        {
            // For digital-state data the base position calculation is skipped, and the states
            // themselves become the ticks.
            bool hasStatOnlyNoData = SymbolEventDataSet.HasDigitalStates(EventDataSet);
            if (!hasStatOnlyNoData)
            {
                if (!base.CalculateScalePositions())
                    return false;
            }

            if (EventDataSet == null)
            {
                ScalePositions = new List<ScalePosition>();
                if (!_bCustomMinorInterval)
                    MinorInterval = 0;
                return true;
            }
            // A zero scale length or an inverted range gives an empty tick list. A warning is
            // logged only once a template has loaded.
            if (ScaleLength <= 0 || ActualDataMaximum < ActualDataMinimum)
            {
                if (TemplateLoaded)
                {
                    Log.AddLogEntry(this, "PISymbols_ValueScale", "Error_DataRange", ErrorSeverity.Warning, BuildErrorLogDetails());
                }
                ScalePositions = new List<ScalePosition>();
                if (!_bCustomMinorInterval)
                    MinorInterval = 0;
                return true;
            }

            Debug.Assert(ScaleLength > 0);
            Debug.Assert(ActualDataMaximum >= ActualDataMinimum);

            // Bounds that IsValidDouble rejects are clamped to the double extremes, so the layout
            // methods always get finite numbers.
            double dActualDataMinimum = ActualDataMinimum;
            double dDataMaximum = ActualDataMaximum;

            // handling ActualDataMaximum == MaxValue
            if (!IsValidDouble(ActualDataMaximum))
                dDataMaximum = double.MaxValue;

            // handling ActualDataMinimum == MinValue
            if (!IsValidDouble(ActualDataMinimum))
                dActualDataMinimum = double.MinValue;

            if (Logarithmic)
            {
                return CalculateLogarithmicScalePositions(dActualDataMinimum, dDataMaximum);
            }
            else
            {
                // If either interval is user-set, the custom layout is used, even when only one of
                // them is set.
                if (!_bCustomMinorInterval && !_bCustomMajorInterval)
                {
                    if (hasStatOnlyNoData)
                        return CalculateStateScalePositions(dActualDataMinimum, dDataMaximum);
                    else
                        return CalculateNonCustomScalePositions(dActualDataMinimum, dDataMaximum);
                }
                else
                {
                    return CalculateCustomScalePositions(dActualDataMinimum, dDataMaximum);
                }
            }
        }

        /// <summary>
        /// Places one tick at the value of each digital state that falls inside the range. A
        /// zero-length range gives a single major tick at the minimum.
        /// </summary>
        bool CalculateStateScalePositions(double dDataMinimum, double dDataMaximum)
        {
            List<ScalePosition> newScalePositions = new List<ScalePosition>();
            if (EventDataSet == null || EventDataSet.States == null)
            {
                ScalePositions = newScalePositions;
                return true;
            }
            // When the span overflows, the minimum is treated as 0, so only states from 0 up to
            // the maximum are kept.
            double dScaleLength = dDataMaximum - dDataMinimum;
            if (!IsValidDouble(dScaleLength))
            {
                dScaleLength = double.MaxValue;
                dDataMinimum = 0;
            }
            else if (dScaleLength == 0)
            {
                ScalePosition info = new ScalePosition();
                info.ScaleValue = dDataMinimum;
                info.Position = GetScalePosition(info.ScaleValue);
                info.Major = true;
                newScalePositions.Add(info);
                ScalePositions = newScalePositions;
                return true;
            }

            double dDataMiddle = dDataMinimum + dScaleLength / 2;
            for (int i = 0; i < EventDataSet.States.Length; i++)
            {
                int value = EventDataSet.States[i].Value;
                if (value >= dDataMinimum && value <= dDataMaximum)
                    AddScalePosition(newScalePositions, value, dDataMinimum, dDataMaximum, i == dDataMiddle);
            }
            ScalePositions = newScalePositions;
            return true;
        }

        /// <summary>
        /// Lays out ticks from user-set minor and major intervals. Values are rounded to
        /// MAX_VALUE_DECIMAL_PRECISION places after each step, so that sums such as 0.1 + 0.2 land
        /// on 0.3 instead of 0.30000000000000004.
        /// </summary>
        bool CalculateCustomScalePositions(double dDataMinimum, double dDataMaximum)
        {
            List<ScalePosition> newScalePositions = new List<ScalePosition>();

            Dictionary<string, object> errorDetails = BuildErrorLogDetails();

            // An interval that is not user-set, or that IsValidDouble rejects, counts as 0. With
            // both at 0 a warning is logged and no ticks are produced.
            if (!_bCustomMinorInterval || !IsValidDouble(MinorInterval))
                MinorInterval = 0;
            if (!_bCustomMajorInterval || !IsValidDouble(_Major))
                _Major = 0;

            if (MinorInterval == 0 && _Major == 0)
            {
                Log.AddLogEntry(this, "PISymbols_ValueScale", "Info_MinorMajor", ErrorSeverity.Warning, errorDetails);
                ScalePositions = newScalePositions;
                return true;
            }

            // With only a major interval, minor ticks fall on the major spacing, so every tick is
            // major.
            if (MinorInterval == 0)
                MinorInterval = _Major;

            Func<double, int, double> roundToDigitFunc =
                new Func<double, int, double>(
                    (dValue, precision) =>
                    {
                        return Math.Round(dValue, precision);
                    }
                );

            double minorStart = 0;
            double majorStart = 0;
            double iterationValue = 0;

            // For negative minimums, ValueScaleCalcIntervals.IterateBelow moves the starting
            // points below zero. IterateAbove then moves any start still at or below the minimum
            // up past it.
            if (dDataMinimum < 0)
            {
                ValueScaleCalcIntervals.IterateBelow(dDataMinimum, MinorInterval, ref minorStart, ref iterationValue, MAX_VALUE_DECIMAL_PRECISION, roundToDigitFunc);

                if (_Major != 0)
                {
                    ValueScaleCalcIntervals.IterateBelow(dDataMinimum, _Major, ref majorStart, ref iterationValue, MAX_VALUE_DECIMAL_PRECISION, roundToDigitFunc);
                }
            }

            if (minorStart <= dDataMinimum)
            {
                ValueScaleCalcIntervals.IterateAbove(dDataMinimum, MinorInterval, ref minorStart, ref iterationValue, MAX_VALUE_DECIMAL_PRECISION, roundToDigitFunc);

                // Round the minorStart to round-off any binary representations issues
                minorStart = roundToDigitFunc(minorStart, MAX_VALUE_DECIMAL_PRECISION);
            }

            if (_Major != 0 && majorStart <= dDataMinimum)
            {
                ValueScaleCalcIntervals.IterateAbove(dDataMinimum, _Major, ref majorStart, ref iterationValue, MAX_VALUE_DECIMAL_PRECISION, roundToDigitFunc);

                majorStart = roundToDigitFunc(majorStart, MAX_VALUE_DECIMAL_PRECISION);
            }

            // Guards against too many ticks. For example, a range of 0..10000 with minor interval
            // 5 needs about 2000 ticks, which exceeds 1000, so the list is left empty and a
            // warning is logged.
            double dScaleLength = dDataMaximum - minorStart;
            if (
                (IsValidDouble(dScaleLength) && !IsValidDouble(dScaleLength / MinorInterval)) ||
                (!IsValidDouble(dScaleLength) || (dScaleLength / MinorInterval) > 1000)
                )
            {
                Log.AddLogEntry(this, "PISymbols_ValueScale", "Error_ExceededNumberScalePositions", ErrorSeverity.Warning, errorDetails);
                ScalePositions = new List<ScalePosition>();
                return true;
            }

            bool bErrorsLoggableForAddScalePosition = false;

            // add scale postion for the calculated dataminimum
            AddDataMinimum(newScalePositions, minorStart, MinorInterval, dDataMinimum, dDataMaximum);

            // For example, with starts 0.5 and 1, minor 0.5, major 1 and range 0..3, the ticks are
            // 0.5, 1(major), 1.5, 2(major) and 2.5. Here 3 equals the maximum and is skipped.
            while (minorStart >= dDataMinimum && minorStart <= dDataMaximum)
            {
                if (AddScalePosition(newScalePositions, minorStart, dDataMinimum, dDataMaximum, minorStart == majorStart) == false)
                {
                    bErrorsLoggableForAddScalePosition = true;
                }
                // majorStart moves up one major interval each time the minor tick reaches or
                // passes it, so the next major tick can be matched exactly.
                if (minorStart >= majorStart)
                {
                    majorStart += _Major;
                    majorStart = roundToDigitFunc(majorStart, MAX_VALUE_DECIMAL_PRECISION);
                }

                minorStart += MinorInterval;
                minorStart = roundToDigitFunc(minorStart, MAX_VALUE_DECIMAL_PRECISION);
            }

            if (bErrorsLoggableForAddScalePosition)
            {
                Log.AddLogEntry(this, "PISymbols_ValueScale", "Info_InvalidScalePosition", ErrorSeverity.Warning, errorDetails);
            }

            // If any two neighbouring ticks are less than 2 position units apart, the whole list
            // is dropped and a warning is logged, instead of drawing crowded ticks.
            if (newScalePositions.Count > 1)
            {
                for (int i = 1; i < newScalePositions.Count; i++)
                {
                    if (Math.Abs(newScalePositions[i].Position - newScalePositions[i - 1].Position) < 2)
                    {
                        Log.AddLogEntry(this, "PISymbols_ValueScale", "Info_SmallInterval", ErrorSeverity.Warning, errorDetails);
                        ScalePositions = new List<ScalePosition>();
                        return true;
                    }
                }
            }

            ScalePositions = newScalePositions;

            return true;
        }

        /// <summary>
        /// Passes the range minimum to AddScalePosition only when minorStart is inside the range
        /// and exactly one interval above the minimum, using exact floating-point equality.
        /// </summary>
        void AddDataMinimum(List<ScalePosition> newScalePositions, double minorStart, double minorInterval, double minimum, double maximum)
        {
            if (newScalePositions != null)
            {
                if (minorStart >= minimum && minorStart <= maximum)
                {
                    if ((minorStart - minorInterval) == minimum)
                        AddScalePosition(newScalePositions, minimum, minimum, maximum, false);
                }
            }
        }

        /// <summary>
        /// Returns false only when GetScalePosition gives a value that IsValidDouble rejects.
        /// Values equal to either range end are skipped but still count as success, so the ends
        /// never get an interior tick.
        /// </summary>
        bool AddScalePosition(List<ScalePosition> newScalePositions, double minorStart, double dDataMinimum, 
                            double dDataMaximum, bool bMajor, bool Visible = true)
        {
            bool retValue = IsValidDouble(GetScalePosition(minorStart));
            if (retValue)
            {
                if ((minorStart != dDataMinimum) &&    //item is not dataMinimum and
                        minorStart != dDataMaximum)    //item is not dataMaximum
                {
                    ScalePosition info = new ScalePosition();
                    info.ScaleValue = minorStart;
                    info.Position = GetScalePosition(info.ScaleValue);
                    info.Major = bMajor;
                    info.Visible = Visible;
                    newScalePositions.Add(info);
                    return true;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Chooses a tick interval automatically through ValueScaleCalcIntervals.FindingInterval.
        /// Only a tick that lands exactly on the range middle is major. For example, in 0..100 with
        /// interval 10, the tick 50 is major.
        /// </summary>
        bool CalculateNonCustomScalePositions(double dDataMinimum, double dDataMaximum)
        {
            List<ScalePosition> newScalePositions = new List<ScalePosition>();

            // Both intervals are cleared first. MinorInterval is set from the found interval at
            // the end, and _Major holds the middle value, not an interval.
            MinorInterval = _Major = 0;

            double dScaleLength = dDataMaximum - dDataMinimum;
            if (!IsValidDouble(dScaleLength))
            {
                dScaleLength = double.MaxValue;
                dDataMinimum = 0;
            }
            else if (dScaleLength == 0)
            {
                ScalePosition info = new ScalePosition();
                info.ScaleValue = dDataMinimum;
                info.Position = GetScalePosition(info.ScaleValue);
                info.Major = true;
                newScalePositions.Add(info);
                ScalePositions = newScalePositions;
                return true;
            }

            IntervalInfo info1 = ValueScaleCalcIntervals.FindingInterval(null, dDataMinimum, dDataMaximum);

            // add scale postion for the calculated dataminimum
            AddDataMinimum(newScalePositions, info1.minorStart, info1.minorInterval, dDataMinimum, dDataMaximum);

            double middle = dDataMinimum + (dScaleLength / 2.0);
            bool bErrorsLoggableForAddScalePosition = false;
            while (info1.minorStart >= dDataMinimum && info1.minorStart <= dDataMaximum)
            {
                if (AddScalePosition(newScalePositions, info1.minorStart, dDataMinimum, dDataMaximum, info1.minorStart == middle) == false)
                {
                    bErrorsLoggableForAddScalePosition = true;
                }
                if (info1.minorStart == middle)
                    _Major = middle;

                // After each step the tick is rounded by RoundtoTenPower using the found TenPower,
                // which keeps repeated additions from drifting.
                info1.minorStart += info1.minorInterval;
                info1.minorStart = ValueScaleCalcIntervals.RoundtoTenPower(info1.minorStart, info1.TenPower);
            }

            if (bErrorsLoggableForAddScalePosition)
            {
                Dictionary<string, object> errorDetails = BuildErrorLogDetails();
                Log.AddLogEntry(this, "PISymbols_ValueScale", "Info_InvalidScalePosition", ErrorSeverity.Warning, errorDetails);
            }

            MinorInterval = info1.minorInterval;
            ScalePositions = newScalePositions;
            return true;
        }

        /// <summary>
        /// Lays out a log scale: major visible ticks at each decade step, plus hidden minor ticks
        /// at 2× to 9× in between. For example, 1..1000 gives major ticks at 10 and 100; 1 and 1000
        /// are skipped as range ends. The hidden ticks are 2..9, 20..90 and 200..900, and
        /// MinorInterval becomes 10.
        /// </summary>
        bool CalculateLogarithmicScalePositions(double dDataMinimum, double dDataMaximum)
        {
            List<ScalePosition> newScalePositions = new List<ScalePosition>();

            MinorInterval = _Major = 0;

            // Non-positive bounds map to exponent 0 for the minimum and 1 for the maximum, so the
            // log range never starts from an undefined logarithm.
            double dLog10Minimum = 0;
            double dLog10Maximum = 1;

            if (dDataMinimum > 0)
                dLog10Minimum = Math.Log10(dDataMinimum);
            if (dDataMaximum > 0)
                dLog10Maximum = Math.Log10(dDataMaximum);

            double dLogDataMaximum = dLog10Maximum - dLog10Minimum;
            if (!IsValidDouble(dLogDataMaximum))
            {
                dLogDataMaximum = double.MaxValue;
                dLog10Minimum = 0;
            }
            else if (dLogDataMaximum == 0)
            {
                ScalePosition info = new ScalePosition();
                info.ScaleValue = dDataMinimum > 0 ? dDataMinimum : 1;
                info.Position = GetScalePosition(info.ScaleValue);
                info.Major = true;
                newScalePositions.Add(info);
                ScalePositions = newScalePositions;
                return true;
            }

            IntervalInfo info1 = FindingLogInterval(dLog10Minimum, dLog10Maximum);

            // The range ends are rebuilt from their exponents, so tick values and range ends are
            // compared in the same form.
            dDataMinimum = Math.Pow(10.0, dLog10Minimum);
            dDataMaximum = Math.Pow(10.0, dLog10Maximum);

            // add scale postion for the calculated dataminimum
            AddDataMinimum(newScalePositions, Math.Pow(10.0, info1.minorStart), Math.Pow(10.0, info1.minorInterval), dDataMinimum, dDataMaximum);

            bool bErrorsLoggableForAddScalePosition = false;
            while (info1.minorStart >= dLog10Minimum && info1.minorStart <= dLog10Maximum)
            {
                if (AddScalePosition(newScalePositions, Math.Pow(10.0, info1.minorStart), dDataMinimum, dDataMaximum, true) == false)
                {
                    bErrorsLoggableForAddScalePosition = true;
                }
                // The multiplier 10^(minorInterval−1) is 1 for a one-decade step. Hidden ticks
                // stop as soon as a value exceeds the range maximum.
                for (int i = 2; i < 10; i++) //build couple of intervals in a decade
                {
                    double value = (i * Math.Pow(10.0, info1.minorStart) * Math.Pow(10, info1.minorInterval - 1));

                    if (value > dDataMaximum)
                        break;

                    if (AddScalePosition(newScalePositions, value, dDataMinimum, dDataMaximum, false, false) == false)
                    {
                        bErrorsLoggableForAddScalePosition = true;
                    }
                }
                info1.minorStart += info1.minorInterval;
            }

            if (bErrorsLoggableForAddScalePosition)
            {
                Dictionary<string, object> errorDetails = BuildErrorLogDetails();
                Log.AddLogEntry(this, "PISymbols_ValueScale", "Info_InvalidScalePosition", ErrorSeverity.Warning, errorDetails);
            }

            // MinorInterval is stored as a value ratio, not an exponent: one decade becomes 10 and
            // three decades become 1000.
            MinorInterval = (Math.Pow(10.0, info1.minorInterval));
            ScalePositions = newScalePositions;
            return true;
        }

        /// <summary>
        /// Finds the decade step for a log range, with at most 10 steps. For example, a span of 25
        /// decades tries 1 (25 steps), then 2 (12.5), then 3 (8.3), so the step is 3. The start is
        /// rounded toward zero: 2.7 becomes 2 and −2.5 becomes −2.
        /// </summary>
        static IntervalInfo FindingLogInterval(double dLogDataMinimum, double dLogDataMaximum)
        {
            IntervalInfo info = new IntervalInfo();

            double actualRange = Math.Abs(dLogDataMaximum - dLogDataMinimum);
            info.minorInterval = 1;
            // An infinite span keeps a step of 1, which stops the loop from running forever.
            if (actualRange < double.MaxValue)
                while (((actualRange / info.minorInterval) > 10)) // take the max posible postions(10).
                    info.minorInterval++;

            if (dLogDataMinimum >= 0)
                info.minorStart = Math.Floor(dLogDataMinimum);
            else
                info.minorStart = Math.Ceiling(dLogDataMinimum);
            return info;
        }

        public override bool IsTime
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Standard or custom .NET numeric format string used by FormatScaleValue(ScalePosition). A
        /// null value gives the default general format.
        /// </summary>
        public string Format
        {
            get;
            set;
        }

        public override string FormatScaleValue(ScalePosition info)
        {
            string retString = String.Empty;
            if (info != null)
            {
                retString = info.ScaleValue.ToString(Format, CultureInfo.CurrentCulture);
                // Custom formats such as "#" turn zero into an empty string, so zero is shown as
                // "0" instead of a blank label.
                if (info.ScaleValue == 0 && retString.Length == 0)
                    retString = "0";
            }

            return retString;
        }

        /// <summary>
        /// The data set's scale formatter is preferred when there is one and it returns a string.
        /// Otherwise the number uses the current culture's default format.
        /// </summary>
        public override string FormatScaleValue(double number)
        {
            if (EventDataSet != null && EventDataSet.Formatter != null)
            {
                BaseFormatter formatter = EventDataSet.Formatter as BaseFormatter;
                if (formatter != null && formatter.ScaleFormatter != null)
                {
                    string formattedString = formatter.ScaleFormatter.Convert(number, typeof(string), null, null) as string;
                    if (formattedString != null)
                        return formattedString;
                }
            }
            return number.ToString(CultureInfo.CurrentCulture);
        }

        #region Intervals
        /// <summary>
        /// Meant only for the primary calc, which the debug assertion checks. It stores the flag
        /// and value and then recomputes ticks at once, so callers need no separate refresh.
        /// </summary>
        internal void SetCustomMajorInterval(bool bFlag, double value)
        {
            Debug.Assert(IsPrimaryCalc);

            _bCustomMajorInterval = bFlag;
            _Major = value;
            CalculateScalePositions();
        }

        /// <summary>
        /// Same as SetCustomMajorInterval, but for the minor interval stored in MinorInterval.
        /// </summary>
        internal void SetCustomMinorInterval(bool bFlag, double value)
        {
            Debug.Assert(IsPrimaryCalc);

            _bCustomMinorInterval = bFlag;
            MinorInterval = value;
            CalculateScalePositions();
        }

        /// <summary>
        /// Reset on each OnUpdateScaleCalc. It is also set by GetSingleScaleDesiredDataRange when
        /// any secondary has it set.
        /// </summary>
        private bool _bForceAutoRange = false;
        private bool _bCustomMinorInterval = false;
        private bool _bCustomMajorInterval = false;
        /// <summary>
        /// The user major interval in custom mode. In automatic linear mode it holds the middle
        /// tick value.
        /// </summary>
        private double _Major = 0;
        #endregion
        #endregion

        /// <summary>
        /// Raises UpdatingChanged after the base has applied the new shaper result and scale
        /// length.
        /// </summary>
        public override void UpdateScaleCalc(ShaperResult result, double scaleLength)
        {
            base.UpdateScaleCalc(result, scaleLength);
            RaiseUpdatingChanged();
        }

        // generic calculation for order of magnitude calculations
        static readonly double min_10_exp = Math.Floor(Math.Log10(Double.Epsilon)) + 1;
        /// <summary>
        /// The exponent band used by the log helpers: min_10_exp is −323, one decade above the
        /// floor of log10 of the smallest positive double, and this value is 308. Log10Validation
        /// and Pow10Validation clamp to it.
        /// </summary>
        static readonly double max_10_exp = Math.Floor(Math.Log10(Double.MaxValue));
    }

    /// <summary>
    /// Working state for interval stepping. minorStart is the current tick and minorInterval the
    /// step; in log mode both are decade exponents. TenPower is the rounding power given by
    /// ValueScaleCalcIntervals.FindingInterval.
    /// </summary>
    class IntervalInfo
    {
        public double minorInterval;
        public double minorStart;
        public int TenPower;
        public int index;
        public double Ratio;
        public double originalStart;
    }
}
