namespace OSIsoft.AF.Asset.DataReference
{
    #region TableLookupDR_Using

    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.PI;
    using OSIsoft.AF.Time;
    using OSIsoft.AF.UnitsOfMeasure;

    using OSIsoft.AF.Asset.DataReference.Properties;
    using System.Runtime.CompilerServices;
    using System.Linq;

    #endregion TableLookupDR_Using

    /// <summary>
    /// PI Table Lookup: A data reference to lookup values from a table
    /// </summary>
    /// <remarks>
    /// The table lookup values take the form of a key/value pairs where the key is based
    /// on one or more input parameters and the value is user defined,
    /// like the demonstrative one below:
    /// <code>
    /// ARTIST LAST_NAME      ALBUM               YEAR
    /// -------------------------------------------------------------
    /// "Britney"  "Spears"  ":-)"             1999
    /// "Backstreet" "Boys"     "Backstreet Boys"  1995
    /// "Backstreet" "Boys"     "Millennium"       1997
    /// "Backstreet" "Boys"     "Black & Blue"     2000
    /// "Max"      "Martin"    "Whatever"         2009
    /// "Creed"     " "        "Human Clay"       9999
    /// </code>
    /// </remarks>
    public partial class TableLookupDR : AFDataReference, ITableLookupContext
    {
        /// <summary>
        /// Retrieves recorded values from the source data reference with an optional inputAttribute array.
        /// </summary>
        /// <param name="startTime"> The timestamp of the first value to be returned.</param>
        /// <param name="count"> The number of values to be returned.</param>
        /// <param name="forward"> Specifies direction to search for values. If true, values will search in ascending order of timestamp. If false, values will search in descending order of timestamp.</param>
        /// <param name="boundaryType"> Specifies how values will be calculated from the data. Choices include inside, outside, and interpolated of the startTime to endTime timestamps. If no inputValues are provided then an error exception will be raised when boundaryType = interpolated.</param>
        /// <param name="filterExpression"> The filter expression to be applied or the empty string if no filter is to be used. The filter expression uses the tags as variables.</param>
        /// <param name="inputAttributes"> An option array of <see cref="OSIsoft.AF.Asset.AFAttribute"/>. This parameter must be null or contain a reference to an attribute in each <see cref="OSIsoft.AF.Asset.AFElement"/> contained in the IBatchStuff BatchElements collection.
        /// If inputAttributes is null, then the attribute with the default name will be used, if that attribute exists. If inputAttributes is not null or empty, then this must be an array of one <see cref="OSIsoft.AF.Asset.AFAttribute"/> for each <see cref="OSIsoft.AF.Asset.AFElement"/> contained in the filterExpression collection. The attributes contained in the IBatchStuff BatchElements must be in the same order as the attributes in inputAttributes.
        /// Attribute values can be supplied both in the filter expression and in the inputAttributes collection, but not for the same attributes.
        /// </param>
        /// <param name="inputValues">An array of <see cref="OSIsoft.AF.Data.AFValues"/> aligned one to one with inputAttributes.</param>
        /// <param name="inputTimes">A optional reference to an <see cref="System.Collections.Generic.IList{AFTime}">IList</see> of timestamps. If the value is not null or the Count is not zero, then these values will be used as regularly scheduled samples when calculating the result timestamps.</param>
        public override AFValues RecordedValuesByCount(AFTime startTime,
            int count, bool forward, AFBoundaryType boundaryType, string filterExpression,
            bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes)
        {
            // TimeColumn could be zero length string -- default to base behavior
            // This approach does not actually supporte Inputs so time could be used
            if (String.IsNullOrEmpty(this.TimeColumn))
            {
                // An empty or null TimeColumn means the table has no time axis, so the base class
                // handles the request.
                return base.RecordedValuesByCount(startTime, count, forward, boundaryType, filterExpression, 
                    includeFilteredValues, inputAttributes, inputValues, inputTimes);
            }

            // Throw an exception if the filter is not empty and non-whitespace characters
            if (!String.IsNullOrWhiteSpace(filterExpression))
            {
                // Only null, empty or whitespace filters are accepted; any other text is rejected,
                // not ignored.
                throw new NotSupportedException(AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Resources.ERR_FilterNotSupported, filterExpression));
            }

            // If no startTime is provided, then throw an exception
            if (startTime.IsEmpty)
            {
                // An empty start time gives no anchor for the search range, so it is rejected
                // rather than defaulted.
                throw new NotSupportedException(AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Resources.ERR_InvalidTime, startTime.ToString()));
            }

            AFValues recordedValues = new AFValues();

            // Forward reads run from startTime to the end of time, and reverse reads run from the
            // start of time to startTime. Either way the range has no far bound, so count is the
            // only limit.
            AFTimeRange timeRange = new AFTimeRange(startTime, AFTime.MaxValue);
            if (! forward)
            {
                timeRange = new AFTimeRange(AFTime.MinValue, startTime);
            }

            // Retrieve recorded values as tables
            TableLookupResolvedConfiguration resolvedConfig = this.GetResolvedConfig(null, timeRange);
            // The evaluation is pinned to startTime, so the table configuration resolved for that
            // moment applies to the whole read.
            TableLookupEvaluationConfiguration evalConfig = new TableLookupEvaluationConfiguration(resolvedConfig, startTime);

            // The count and direction are passed down, but the result is still sorted and trimmed
            // here. GetValues may return more than count values, or return them out of order.
            AFValues outputValues = this.GetValues(
                                            evalConfig, true, null, timeRange, 0, inputAttributes,
                                            inputValues, ConvertBoundaryType(boundaryType),
                                            count, forward, inputTimes, 0, false);

            if (outputValues != null)
            {
                // Sorting also collapses duplicate timestamps, keeping a good value over a bad
                // one. The list can therefore get shorter before it is trimmed to count.
                outputValues = TimeSortOutputAFValues(outputValues);
                if (forward)
                {
                    recordedValues.AddRange(outputValues);
                }
                else
                {
                    // The sort is always ascending, so a reverse read is flipped to give newest
                    // first. The first count entries are then the ones closest to startTime.
                    outputValues.Reverse();
                    recordedValues.AddRange(outputValues);
                }
            }

            // Move count values from the recordedValues to the returnValues collection
            if (recordedValues.Count > count)
            {
                // Keeps the first count entries in direction order. For example, 10 sorted values
                // with count 3 leave the three nearest startTime.
                AFValues returnValues = new AFValues();
                for (int i = 0; i < count; i++)
                {
                    returnValues.Add(recordedValues[i]);
                }
                recordedValues = returnValues;
            }

            // This call returns the list unchanged for every boundary type, so no boundary values
            // are added to count-based reads.
            return ValidateRecordedValuesByCountBoundaryValues(timeRange, boundaryType, recordedValues, count, forward);
        }
        
        public override AFValues RecordedValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode,
            AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            // TimeColumn could be zero length string -- default to base behavior
            // This approach does not actually supporte Inputs so time could be used
            if (String.IsNullOrEmpty(this.TimeColumn))
            {
                // An empty or null TimeColumn means the table has no time axis, so the base class
                // handles the request.
                return base.RecordedValuesAtTimes(times, mode, inputAttributes, inputValues);
            }

            if (times == null)
            {
                // Checked only after the TimeColumn test, so a null times list still reaches the
                // base class when TimeColumn is empty.
                throw new ArgumentNullException("times");
            }

            AFValues recordedvalues = new AFValues();
            foreach (AFTime time in times)
            {
                // Each time is read on its own. Inputs passed in are given to RecordedValue as
                // attributes only, and their values are dropped (null).
                AFValue value = this.RecordedValue(time, mode, inputAttributes, null);
                // Times with no result are skipped, so the output can be shorter than times and is
                // not index-aligned with it.
                if (value != null)
                {
                    recordedvalues.Add(value);
                }
            }

            return recordedvalues;
        }

        private static TableBoundaryType ConvertBoundaryType(OSIsoft.AF.Data.AFBoundaryType boundaryType)
        {
            switch (boundaryType)
            {
                case AFBoundaryType.Inside:
                    return TableBoundaryType.Inside;
                case AFBoundaryType.Interpolated:
                    return TableBoundaryType.Interpolated;
                case AFBoundaryType.Outside:
                    return TableBoundaryType.Outside;
                default:
                    // Any boundary type other than the three listed maps to Interpolated.
                    return TableBoundaryType.Interpolated;
            }
        }

        /// <summary>
        /// Apply the boundary condition to the recordedvalue list
        /// </summary>
        private AFValues ValidateRecordedValuesBoundaryValues(TableLookupResolvedConfiguration resolvedConfig,
            AFTimeRange timeRange,
            AFBoundaryType boundaryType, AFValues inputValues, int maxCount)
        {
            AFValues recValues = inputValues;

            //
            // Add additional boundaries if needed
            //
            switch (boundaryType)
            {
                case AFBoundaryType.Interpolated:
                    {
                        // An empty list needs both boundary values. Each read of inputValues[0]
                        // and [lastI] below is guarded by a count check.
                        int lastI = inputValues.Count - 1;
                        if (inputValues.Count > 0 && inputValues[0].Timestamp < timeRange.StartTime)
                        {
                            // Values that fall outside the range are clamped to its edges in
                            // place. This changes the caller's AFValue objects as well as this
                            // list.
                            inputValues[0].Timestamp = timeRange.StartTime;
                        }
                        if (inputValues.Count > 0 && inputValues[lastI].Timestamp > timeRange.EndTime)
                        {
                            inputValues[lastI].Timestamp = timeRange.EndTime;
                        }

                        // These are measured after clamping. A boundary value is needed only when
                        // the data stops short of an edge.
                        bool isValidStartTimeRequired = (inputValues.Count == 0) || (inputValues[0].Timestamp > timeRange.StartTime);
                        bool isValidEndTimeRequired = (inputValues.Count == 0) || (inputValues[lastI].Timestamp < timeRange.EndTime);
                        int offset = 0;

                        if ((!isValidStartTimeRequired) && (!isValidEndTimeRequired))
                        {
                            recValues = inputValues;
                        }

                        AFValues newValues = new AFValues();
                        if (isValidStartTimeRequired)
                        {
                            // An added start boundary shifts every original value up by one.
                            // offset records this so the last value can still be found by index
                            // below.
                            newValues.Add(CreateMissingReplacementValue(resolvedConfig, timeRange.StartTime, null)); // we don't use SetError Handler here because interpolation is always bad
                            offset++;
                        }
                        else if (!inputValues[0].IsGood)
                        {
                            // If the first value already sits on the start edge but is bad, it is
                            // replaced by a missing-value marker at that same time.
                            inputValues[0] = CreateMissingReplacementValue(resolvedConfig, inputValues[0].Timestamp, null);
                        }

                        newValues.AddRange(inputValues);

                        if (isValidEndTimeRequired)
                        {
                            newValues.Add(CreateMissingReplacementValue(resolvedConfig, timeRange.EndTime, null));
                        }
                        else if (!inputValues[lastI].IsGood)
                        {
                            // lastI + offset points at the original last value inside newValues,
                            // allowing for any start value added above.
                            newValues[lastI + offset] = CreateMissingReplacementValue(resolvedConfig, inputValues[lastI].Timestamp, null);
                        }

                        recValues = newValues;
                        break;
                    }
                case AFBoundaryType.Outside:
                    {
                        int lastI = inputValues.Count - 1;
                        // A count of zero is handled first so that inputValues[0] is never read on
                        // an empty list. The || short-circuits before the indexer.
                        bool isValidStartTimeRequired = (inputValues.Count == 0) // We are looking for outside values, the only way to get an outside value is start or end (they cannot be included in the range
                                                       || (inputValues[0].Timestamp > timeRange.StartTime);
                        // lastI is -1 when the list is empty, but the same short-circuit keeps it
                        // from being used.
                        bool isValidEndTimeRequired = (inputValues.Count == 0) || (inputValues[lastI].Timestamp < timeRange.EndTime);
                        int offset = 0;

                        if ((!isValidStartTimeRequired) && (!isValidEndTimeRequired))
                        {
                            recValues = inputValues;
                        }

                        AFValues newValues = new AFValues();
                        if (isValidStartTimeRequired)
                        {
                            newValues.Add(CreateMissingReplacementValue(resolvedConfig, timeRange.StartTime, null)); // we don't use SetError Handler here because interpolation is always bad
                            offset++;
                        }
                        else if (!inputValues[0].IsGood)
                        {
                            inputValues[0] = CreateMissingReplacementValue(resolvedConfig, inputValues[0].Timestamp, null);
                        }

                        newValues.AddRange(inputValues);

                        if (isValidEndTimeRequired)
                        {
                            // For Outside, the end boundary is stamped AFTime.MaxValue rather than
                            // timeRange.EndTime. This differs from the Interpolated case.
                            newValues.Add(CreateMissingReplacementValue(resolvedConfig, AFTime.MaxValue, null));
                        }
                        else if (!inputValues[lastI].IsGood)
                        {
                            newValues[lastI + offset] = CreateMissingReplacementValue(resolvedConfig, inputValues[lastI].Timestamp, null);
                        }
                        recValues = newValues;
                        break;
                    }
                default:
                    break;
            }

            // A maxCount of zero or less means no limit. Otherwise only the first maxCount values
            // are kept, and these can include added boundary markers.
            if (maxCount > 0 && (maxCount < recValues.Count))
            {
                AFValues limitedValues = new AFValues();
                for (int i = 0; i < maxCount; i++)
                {
                    limitedValues.Add(recValues[i]);
                }
                recValues = limitedValues;
            }

            return recValues;
        }

        /// <summary>
        /// Apply the boundary condition to the recordedvalue list
        /// </summary>
        private static AFValues ValidateRecordedValuesByCountBoundaryValues(AFTimeRange timeRange, AFBoundaryType boundaryType, AFValues inputValues, int count, bool forward)
        {
            // Add additional boundaries if needed
            switch (boundaryType)
            {
                case AFBoundaryType.Interpolated:
                    // the PI Table Lookup DR will not interpolate and thus should return the raw boundary values.
                    return inputValues;
                case AFBoundaryType.Outside:
                    return inputValues;
                default:
                    return inputValues;
            }
        }

        /// <summary>
        /// Transpose the array of AFValues to an array of rows based on the
        /// nearest time match.
        /// </summary>
        /// <remarks>
        /// Input data is not required to match up. Interpolation will be used
        /// across the various time samples.
        /// </remarks>
        private static List<AFValues> TransposeInputValues(AFValues[] inputValues)
        {
            // Returns null rather than an empty list when there are no inputs, the first series is
            // null, or the first series is empty. Callers must check for null.
            if (inputValues.Length == 0)
            {
                return null;
            }

            if (inputValues[0] == null)
            {
                return null;
            }

            if (inputValues[0].Count <= 0)
            {
                return null;
            }

            // Compares each series' count with the first. One mismatch is enough to force
            // re-evaluation on a shared time grid.
            bool isSameCount = true;
            int vals = -1;

            foreach (AFValues values in inputValues)
            {
                if (vals < 0)
                {
                    // vals starts at -1 so the first series sets the count to compare against.
                    vals = values.Count;
                }
                if (vals != values.Count)
                {
                    isSameCount = false;
                    break;
                }
            }

            // With equal counts the series are used as they are, and row i pairs the i-th value of
            // each series even if their timestamps differ.
            AFValues[] newValues = null;
            if (isSameCount)
            {
                // no changes required if the same count
                newValues = inputValues;
            }
            else
            {
                // make the same count, evaluate and interpolate
                newValues = EvaluateInputValues(inputValues).ToArray();        // evaluated and interpolated
            }

            // Based on the evaluated values, transpose the data.
            // This case, all will be the same, lengths are not so easy
            // Since newValues are all the same size, we can just use 
            // the list of values from newValues[0]
            int count = newValues[0].Count;
            // Each row holds one value per input series, in the same order as inputValues. For
            // example, 3 series of 5 values become 5 rows of 3 values.
            List<AFValues> results =  results = new List<AFValues>(count);
            for (int i = 0; i < count; i++)
            {
                AFValues temp = new AFValues();
                for (int j = 0; j < newValues.Length; j++)
                {
                    // Every series must have at least newValues[0].Count values. Re-evaluated
                    // series can fall short when GetValue returns null, and then this indexer
                    // throws.
                    temp.Add(newValues[j][i]);
                }

                results.Add(temp);
            }
            return results;
        }

        /// <summary>
        /// Obtains the time ranges required for the input evaluation
        /// </summary>
        /// <remarks>
        /// This routine will evaluate the optimal time ranges necessary to evaluate
        /// the input data values.
        /// </remarks>
        private static List<AFTimeRange> GetInputTimeRanges(AFTimeRange timeRange, AFValues[] inputValues, List<AFTime> inputTimes = null)
        {
            // Returns null only when both sources are null. An empty inputTimes falls through to
            // the times taken from inputValues.
            if (inputValues == null && inputTimes == null)
            {
                return null;
            }

            if (inputTimes != null && inputTimes.Count > 0)
            {
                // Explicit inputTimes take priority over the timestamps found in the input values.
                return GetInputTimeRanges(timeRange, (IList<AFTime>)inputTimes);
            }

            var times = GetAllInputValueTimes(inputValues);
            return GetInputTimeRanges(timeRange, times);
        }

        /// <summary>
        /// Obtains the time ranges required for the input evaluation (full set)
        /// </summary>
        /// <remarks>
        /// This routine will evaluate the optimal time ranges necessary to evaluate
        /// the input data values.
        /// </remarks>
        private static List<AFTimeRange> GetInputTimeRanges(AFTimeRange timeRange, IList<AFTime> inputTimes)
        {
            // Builds back-to-back ranges: range start to the first time, then between neighbouring
            // times, then the last time to range end. Times are assumed to be in order.
            if (inputTimes == null || inputTimes.Count <= 0)
            {
                return null;
            }

            var ranges = new List<AFTimeRange>();
            int tc = inputTimes.Count;
            AFTime startTime;
            AFTime endTime;

            startTime = timeRange.StartTime;
            endTime = inputTimes[0];
            // For n times this produces n + 1 ranges. For example, times t1 and t2 in [S, E] give
            // [S,t1], [t1,t2] and [t2,E].
            ranges.Add(new AFTimeRange(startTime, endTime));
            for (int j = 1; j <= tc; j++)
            {
                startTime = endTime;
                if (j == tc)
                {
                    // The final pass, j == tc, closes the list at the range end instead of reading
                    // past the last time.
                    endTime = timeRange.EndTime;
                }
                else
                {
                    endTime = inputTimes[j];
                }
                ranges.Add(new AFTimeRange(startTime, endTime));
            }

            return ranges;
        }

        /// <summary>
        /// Evaluates the Input Values and interpolates the Values
        /// </summary>
        private static List<AFValues> EvaluateInputValues(AFValues[] inputValues)
        {
            if (inputValues == null || inputValues.Length == 0)
            {
                return null;
            }

            // Get all of the input times
            var times = GetAllInputValueTimes(inputValues);
            if (times == null || times.Count <= 0)
            {
                return null;
            }

            var values = new List<AFValues>();
            foreach (AFValues v in inputValues)
            {
                AFValues evaluatedValues = null;

                if (v.Count > 0)
                {
                    // The first value's attribute decides between step and continuous evaluation.
                    // A series with no attribute, or with no values, is left out, which shifts the
                    // order of what follows.
                    AFAttribute attr = v[0].Attribute;
                    if (attr != null)
                    {
                        if (attr.Step)
                        {
                            evaluatedValues = EvaluateStepInputValues(v, times, attr);
                        }
                        else
                        {
                            evaluatedValues = EvaluateGetValueInputValues(v, times, attr);
                        }

                        if (evaluatedValues != null)
                        {
                            values.Add(evaluatedValues);
                        }
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Evaluates the specified AFValues at each of the input times
        /// </summary>
        private static AFValues EvaluateGetValueInputValues(AFValues values, IList<AFTime> times, AFAttribute attribute)
        {
            AFValues newValues = new AFValues();

            // Find matches in the values and return those the remaining get values
            Dictionary<DateTime, AFValue> dict = new Dictionary<DateTime, AFValue>();
            foreach (AFValue value in values)
            {
                if (value.IsGood)
                {
                    // When timestamps repeat, the first good value is kept. Keys use local
                    // DateTime so they match the (DateTime) cast used for lookups below.
                    if (!dict.ContainsKey(value.Timestamp.LocalTime))
                    {
                        dict.Add(value.Timestamp.LocalTime, value);
                    }
                }
            }

            foreach (AFTime time in times)
            {
                if (dict.ContainsKey((DateTime)time))
                {
                    newValues.Add(dict[(DateTime)time]);
                }
                else
                {
                    // Times with no good recorded value are filled by asking the attribute for its
                    // value at that time. A null result leaves a gap.
                    AFValue value = attribute.GetValue(time);
                    if (null != value)
                    {
                        newValues.Add(value);
                    }
                }
            }

            return newValues;
        }

        /// <summary>
        /// Evaluates the specified AFValues at each of the input times
        /// </summary>
        private static AFValues EvaluateStepInputValues(AFValues values, IList<AFTime> times, AFAttribute attribute)
        {
            AFValues newValues = new AFValues();

            // Find matches in the values and return those the remaining get values
            Dictionary<DateTime, AFValue> dict = new Dictionary<DateTime, AFValue>();
            foreach (AFValue value in values)
            {
                if (value.IsGood)
                {
                    if (!dict.ContainsKey(value.Timestamp.LocalTime))
                    {
                        dict.Add(value.Timestamp.LocalTime, value);
                    }
                }
            }

            // Holds the last known value so that a stepped attribute keeps it until the next
            // recorded change.
            AFValue stepValue = null;

            foreach (AFTime time in times)
            {
                if (dict.ContainsKey((DateTime)time))
                {
                    newValues.Add(dict[(DateTime)time]);
                    // A recorded value at this time starts a new step.
                    stepValue = dict[(DateTime)time];
                }
                else if (null == stepValue)
                {
                    // get the attribute value which should be stepped
                    stepValue = attribute.GetValue(time);
                    if (null != stepValue)
                    {
                        newValues.Add(stepValue);
                    }
                }
                else
                {
                    // The held value keeps its own timestamp, so repeated entries are not
                    // re-stamped to the time being filled.
                    newValues.Add(stepValue);
                }
            }

            return newValues;
        }

        /// <summary>
        /// Returns all the input value timestamps sorted
        /// </summary>
        private static IList<AFTime> GetAllInputValueTimes(AFValues[] inputValues)
        {
            // times returned from this function will be sorted
            SortedList<DateTime, AFTime> times = new SortedList<DateTime, AFTime>();
            foreach (AFValues values in inputValues)
            {
                foreach (AFValue v in values)
                {
                    if (null != v && v.IsGood)
                    {
                        if (!times.ContainsKey(v.Timestamp.LocalTime))
                        {
                            times.Add(v.Timestamp.LocalTime, v.Timestamp);
                        }
                    }
                }
            }

            return times.Values;
        }

        /// <summary>
        /// Sorts the output values by time, preferring good values
        /// at duplicate timestamps
        /// </summary>
        private static AFValues TimeSortOutputAFValues(AFValues inputValues)
        {
            // Keyed by local time, so the same moment carries one value whatever kind its original
            // DateTime had.
            SortedList<DateTime, AFValue> dict = new SortedList<DateTime, AFValue>();

            // Sort the values by time
            foreach (AFValue value in inputValues)
            {
                if (null != value)
                {
                    if (!dict.ContainsKey(value.Timestamp.LocalTime))
                    {
                        dict.Add(value.Timestamp.LocalTime, value);
                    }
                    else if( value.IsGood ) // sometimes we use DateTimeKind.Unspecified, sometimes Local (for winetime and universaltime)
                    {
                        // A later good value replaces an earlier one at the same time. A bad value
                        // never replaces one already stored.
                        dict[value.Timestamp.LocalTime] = value; // we prefer the good values
                    }
                }
            }

            // return result
            AFValues results = new AFValues();
            foreach (AFValue value in dict.Values)
            {
                results.Add(value);
            }

            return results;
        }

        /// <summary>
        /// Gets the table input attributes
        /// </summary>
        private static AFAttributeList GetTableInputAttributes(TableLookupResolvedConfiguration resolvedConfig)
        {
            // Checks the configuration before its input parameters are handed out.
            resolvedConfig.CheckConfig();
            return resolvedConfig.InputParameters;
        }

        /// <summary>
        /// Collects the table input values at each of the table times specified
        /// </summary>
        private static AFValues[] GetTableInputRecordedValues(AFTimeRange timeRange, List<AFTime> tableTimes, AFAttributeList inputAttributes, bool useRDA)
        {
            // Create the list of values results from each attribute and the array of their values
            AFValues[] inputValues = new AFValues[inputAttributes.Count];

            int vals = 0;
            foreach (AFAttribute attribute in inputAttributes)
            {
                AFValues values = null;
                // The InterpolatedValuesAtTimes flag selects a single bulk RecordedValues call over the range
                // when useRDA is set. Otherwise each table time is read with its own GetValue, and
                // null results are skipped.
                if (useRDA && ((attribute.SupportedDataMethods & AFDataMethods.InterpolatedValuesAtTimes) != 0))
                {
                    // Outside boundaries bring in values just beyond each edge, so later steps can
                    // evaluate at the range ends.
                    values = attribute.Data.RecordedValues(timeRange, AFBoundaryType.Outside, null, null, false, 0);
                }
                else
                {
                    values = new AFValues();
                    foreach (AFTime time in tableTimes)
                    {
                        AFValue value = attribute.GetValue(time);
                        if (null != value)
                        {
                            values.Add(value);
                        }
                    }
                }

                // The results stay index-aligned with inputAttributes.
                inputValues[vals] = values;
                vals++;
            }

            return inputValues;
        }

        /// <summary>
        /// Collects the table input values (data) at each of the table times specified
        /// retrieves all the recorded values at each of the input attributes and the
        /// values at each of the table boundaries. All the times in tableTimes must
        /// be present in the returned results or else they will be interpolated later.
        /// </summary>
        private static AFValues[] FillInMissingInputValues(AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> tableTimes)
        {
            // Find all the times for this table
            HashSet<AFTime> allTimes = new HashSet<AFTime>(tableTimes);
            Dictionary<int, Dictionary<AFTime, AFValue>> inputTimeKeyedDict = new Dictionary<int, Dictionary<AFTime, AFValue>>();

            for (int i = 0; i < inputAttributes.Count; i++)
            {
                inputTimeKeyedDict.Add(i, new Dictionary<AFTime, AFValue>());
                AFValues values = inputValues[i];

                foreach (AFValue value in values)
                {
                    if (value.IsGood)
                    {
                        allTimes.Add(value.Timestamp);
                        // Bad values add nothing. The time is filled below by a fresh GetValue
                        // instead.
                        if (!(inputTimeKeyedDict[i].ContainsKey(value.Timestamp)))
                        {
                            inputTimeKeyedDict[i].Add(value.Timestamp, value);
                        }
                    }
                }
            }

            // Ensure Boundary Values are evaluated
            foreach (AFTime aTime in allTimes)
            {
                for (int i = 0; i < inputAttributes.Count; i++)
                {
                    if (!(inputTimeKeyedDict[i].ContainsKey(aTime)))
                    {
                        // The value is re-stamped to the grid time so each series lines up on the
                        // dictionary key. This assumes GetValue does not return null.
                        AFValue value = inputAttributes[i].GetValue(aTime);
                        value.Timestamp = aTime;
                        inputTimeKeyedDict[i].Add(aTime, value);
                    }
                }
            }

            // Create new AFValue list
            AFValues[] vals = new AFValues[inputValues.GetLength(0)];
            for (int i = 0; i < inputAttributes.Count; i++)
            {
                vals[i] = new AFValues();
                foreach (AFTime t in inputTimeKeyedDict[i].Keys)
                {
                    vals[i].Add(inputTimeKeyedDict[i][t]);
                }
            }

            // Sort new AFValue list (The dict does not save the order, needed for interpolation)
            foreach (AFValues v in vals)
            {
                // Dictionary order is not guaranteed, so each series is sorted by time before
                // interpolation.
                v.Sort();
            }

            return vals;
        }

        /// <summary>
        /// Collects the table input values (data) at each of the table times specified
        /// retrieves the interpolated values at each of the times
        /// </summary>
        private static AFValues[] GetTableInputInterpolatedValues(List<AFTime> tableTimes, AFAttributeList inputAttributes)
        {
            // Create the list of values results from each attribute and the array of their values
            AFValues[] inputValues = new AFValues[inputAttributes.Count];

            int vals = 0;
            foreach (AFAttribute attribute in inputAttributes)
            {
                AFValues values = null;
                // The InterpolatedValuesAtTimes flag selects a bulk interpolated read at all table times. Without it, GetValue
                // is called per time and nulls are dropped, so counts can differ between
                // attributes.
                if ((attribute.SupportedDataMethods & AFDataMethods.InterpolatedValuesAtTimes) != 0)
                {
                    values = attribute.Data.InterpolatedValuesAtTimes(tableTimes, null, null, false);
                }
                else
                {
                    values = new AFValues();
                    foreach (AFTime time in tableTimes)
                    {
                        AFValue value = attribute.GetValue(time);
                        if (null != value)
                        {
                            values.Add(value);
                        }
                    }
                }

                inputValues[vals] = values;
                vals++;
            }

            return inputValues;
        }

        /// <summary>
        /// Evaluates either the StartTime or EndTime of the timeContext.
        /// </summary>
        private static AFValues GetTableInputValues(TableLookupResolvedConfiguration resolvedConfig, object timeContext)
        {
            // there should only be one
            AFAttributeList attributes = resolvedConfig.InputParameters;

            // With no time context, inputs are read at the current time. A time range uses its
            // start time. Any other type returns null.
            if (timeContext == null)
            {
                return GetTableInputValues(AFTime.Now, attributes);
            }

            if (timeContext is AFTime)
            {
                return GetTableInputValues((AFTime)timeContext, attributes);
            }

            if (timeContext is AFTimeRange)
            {
                return GetTableInputValues(((AFTimeRange)timeContext).StartTime, attributes);
            }

            return null;
        }

        private static AFValues GetTableInputValues(AFTime time, AFAttributeList inputAttributes)
        {
            using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.GetTableInputValues: {0}", inputAttributes.Count))
            {
                // Create the list of values results from each attribute and the array of their values
                AFValues values = new AFValues();
                foreach (AFAttribute attribute in inputAttributes)
                {
                    AFValue value = null;
                    // Values are added even when bad, so the list stays aligned one to one with
                    // inputAttributes.
                    value = attribute.Data.InterpolatedValue(time, null);

                    values.Add(value);
                }

                return values;
            }
        }

        /// <summary>
        /// Converts the specified time to universal time using the specified time zone.
        /// </summary>
        private static AFTime ConvertTCTimeToUTC(AFTimeZone tz, AFTime time)
        {
            return AFTimeZone.ToUniversalTime(tz, (DateTime)time);
        }

        /// <summary>
        /// Evaluates the specified <see cref="AFAttributeList">AFAttributeList</see> as of the timestamp specified.
        /// </summary>
        /// <remarks>
        /// The <see cref="String">String</see> object returned by this function contains the inputs about soon to be
        /// filtered out recorded values.  Bulk evaluation test were performed on the attributeList.GetValue() vs.
        /// bulk evaluations using the underlying AFData object.
        /// </remarks>
        private static object[] BulkEvaluateInputsForFiltering(AFAttributeList paramAttributes, IList<AFTime> timestamps)
        {
            IFormattable val = null;
            object[] filterInputs = new object[timestamps.Count];

            // One bulk interpolated read covers all timestamps. testValues[j][i] is attribute j at
            // timestamp i, with 1000 tags per page.
            List<AFValues> testValues = paramAttributes.Data.InterpolatedValuesAtTimes(timestamps, null, false, new PIPagingConfiguration(PIPageType.TagCount, 1000)).ToList();

            for (int i = 0; i < timestamps.Count; i++)
            {
                string[] stringInputs = new string[paramAttributes.Count];

                for (int j = 0; j < paramAttributes.Count; j++)
                {
                    // One bad or null input drops the whole row for that timestamp, leaving a null
                    // entry in filterInputs.
                    if (testValues[j][i].IsGood && testValues[j][i].Value != null)
                    {
                        val = testValues[j][i].Value as IFormattable; 
                        if (val == null)
                        {
                            // Values are quoted for the filter expression. IFormattable values use
                            // the invariant culture so decimal separators do not change with the
                            // locale.
                            stringInputs[j] = "'" + testValues[j][i].Value.ToString() + "'";
                        }
                        else
                        {
                            stringInputs[j] = "'" + val.ToString(null, CultureInfo.InvariantCulture) + "'";
                        }
                    }
                    else
                    {
                        stringInputs = null; // We were unable to determine the inputs, bail.
                        break;
                    }
                }

                filterInputs[i] = stringInputs;
            }

            return filterInputs;
        }

        /// <summary>
        /// Evaluates the specified <see cref="AFAttributeList">AFAttributeList</see> as of the timestamp specified.
        /// </summary>
        /// <remarks>
        /// The <see cref="String">String</see> object returned by this function contains the inputs about soon to be
        /// filtered out recorded values.
        /// </remarks>
        private static string[] EvaluateInputsForFiltering(AFAttributeList paramAttributes, AFTime timestamp)
        {
            IFormattable val = null;
            string[] stringInputs = new string[paramAttributes.Count];
            // Evaluates every input at one timestamp. Inputs come back in attribute order, so
            // valueIndex maps each result to its attribute.
            AFValues retrievedValues = paramAttributes.GetValue(timestamp);

            int valueIndex = 0;
            foreach (AFValue value in retrievedValues)
            {
                if (value.IsGood && value.Value != null)
                {
                    val = value.Value as IFormattable;

                    if (val == null)
                    {
                        stringInputs[valueIndex] = "'" + value.Value.ToString()  + "'";
                    }
                    else
                    {
                        stringInputs[valueIndex] = "'" + val.ToString(null, CultureInfo.InvariantCulture) + "'";
                    }

                    valueIndex++;
                }
                else
                {
                    // Any bad or null input makes the whole set unusable, so null is returned
                    // instead of a partial array.
                    return null; // We were unable to determine the inputs, bail.
                }
            }

            return stringInputs;
        }
    }
}
