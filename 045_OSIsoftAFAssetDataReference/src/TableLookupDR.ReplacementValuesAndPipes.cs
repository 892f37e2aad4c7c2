/*
 * Evaluates a time-aware table lookup over a time range, builds the values that stand in for null
 * or missing lookup results, and feeds lookup attributes to data pipes. GetValues gathers
 * candidate times from the table and recorded values of the lookup's inputs. It runs one lookup
 * per input set or per batch of times, then merges the results with start and end boundary values
 * according to the boundary mode, using a thread marker to stop re-entrant evaluation. Replacement
 * text is either matched against special tokens or substituted, and static flags switch to older
 * creation paths when newer SDK members are missing. TblTimeBasePipe groups signups by table and
 * rereads a table when its buffer, interval or change count calls for it, while DirectEventPipe
 * polls recorded values from a per-attribute cursor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System.Data;

namespace OSIsoft.AF.Asset.DataReference
{
    public partial class TableLookupDR : AFDataReference, ITableLookupContext
    {
        /// <summary>
        /// These three lowercase tokens are what CreateReplacementValue compares a trimmed,
        /// lowercased replacement setting against, so "No Data", " no data " and "NO DATA" all
        /// select the same special value.
        /// </summary>
        internal static readonly String lcNoData = "No Data".ToLowerInvariant();

        internal static readonly String lcDBNull = "DBNull".ToLowerInvariant();

        internal static readonly String lcEmptyString = "Empty String".ToLowerInvariant();

        private static List<string> keywords = new List<string> {
                "Parent",
                "And",
                "Between",
                "Child",
                "False",
                "In",
                "Is",
                "Like",
                "Not",
                "Null",
                "Or",
                "Parent",
                "True"
            };

        private static string SDKVersion = null;

        #region Snapshot & Archive Value

        /// <summary>
        /// Get values of the table indicated by the TableLookup data reference given the contextual info.
        /// </summary>
        /// <param name="context">Context of the lookup.  If the lookup gets its data
        /// from attribute instances, then it is context in which the value(s) are resolved.  If no
        /// attribute context is provided (i.e. snapshot evaluation or search query) the lookup should
        /// return an aggregated, unqualified set of values (i.e. all the values for all the instances).</param>
        /// <param name="timeContext">The time context in which to resolve the table data. If this is
        /// Snapshot, then we should return only the value at this specific time.  Otherwise, an AFTimeRange should represent
        /// the time over which we should find the corresponding values for all the recorded data of the attribute (Recorded Value mode).</param>
        /// <param name="numberOfValues">The number of values to return when retrieving multiple values.</param>
        /// <param name="inputAttributes">An optional seed collection of input attributes, or NULL.  This ensures that the inputValues parameter is treated correctly if the inputValues parameter is non-null. Entries in the collection may be null, and if empty, this parameter is ignored.</param>
        /// <param name="inputValues">An optional array of AFValues parallel to the inputAttributes parameter, or NULL.  If provided (inputValues not NULL), it must have a count of AFValues that is identical to the number of elements in the inputAttributes collection.</param>
        /// <returns>The value over the given time range of the attribute with possibly historical data from the table.</returns>
        private AFValues GetValues(
            TableLookupEvaluationConfiguration evalConfig, bool useRDA, object context,
            AFTimeRange timeContext, int numberOfValues, AFAttributeList inputAttributes = null, AFValues[] inputValues = null,
            TableBoundaryType boundaryType = TableBoundaryType.Inside,
            int count = 0, bool forward = true,
            List<AFTime> inputTimes = null,
            int maxCount = 0, bool interpolateTimeValues = true)
        {
            // The configuration is checked before the try block, so a bad configuration fails
            // before the circular-reference check, without recording the thread and without
            // running UnloadParameters.
            var resolvedConfig = evalConfig.ResolvedConfig;
            resolvedConfig.CheckConfig();

            // Check whether this thread previously called GetValues. If so, this is a circular reference.
            if (null != inGetValuesThread)
            {
                // inGetValuesThread is set below and cleared in the finally block; finding the
                // current thread already recorded means this lookup re-entered itself during
                // evaluation, so it stops with an error instead of recursing.
                if (inGetValuesThread.Equals(Thread.CurrentThread))
                {
                    throw new InvalidOperationException(
                        AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Resources.ERR_CircularReference,
                            base.Name));
                }
            }

            try
            {
                using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.GetValues: {0}", evalConfig.Table.Name))
                {
                    // Keep track of this thread for circular references.
                    inGetValuesThread = Thread.CurrentThread;

                    // Different behavior for Snapshot.
                    // Go to the base class if there is no Time column specified.
                    if ((string.IsNullOrEmpty(resolvedConfig.Config.TimeColumn) || numberOfValues < 0))
                    {
                        // Without a time column, or when numberOfValues is negative, evaluation
                        // goes to the base data reference with the caller's own inputAttributes
                        // and inputValues; every path below replaces them with values read from
                        // the table's inputs.
                        return base.GetValues(context
                            , timeContext, numberOfValues, inputAttributes, inputValues);
                    }

                    List<AFValues> inputValuesList = null;
                    bool hasToTime = false;

                    DataTable tbl = evalConfig.DataTable;

                    // GetTimesFromTable supplies the candidate timestamps for the range and
                    // reports through hasToTime whether the table provides a to-time, which later
                    // decides whether an interpolated end value is computed.
                    List<AFTime> times = GetTimesFromTable(evalConfig, timeContext, maxCount, boundaryType, ref hasToTime);

                    // The caller's inputAttributes argument is discarded here and replaced by the
                    // attributes the resolved configuration references, so all later input reads
                    // and the transposition work on the table's own inputs.
                    inputAttributes = GetTableInputAttributes(resolvedConfig);
                    // With a requested count and no inputs, values are gathered in batches of
                    // table times. Example with count 5 in Interpolated mode: one value is taken
                    // at times[0], then times[1..4] are batched; if that batch yields only 3,
                    // numTries becomes 4, the window moves to times[5] alone, and this repeats
                    // until 5 values exist or the times run out.
                    if (count > 0 && inputAttributes.Count == 0)
                    {
                        AFValues avks = new AFValues();

                        // A backward read reverses the times so batches walk from the end of the
                        // range toward its start; the collected values are reversed again before
                        // returning so they follow the original order of the times.
                        if (!forward)
                            times.Reverse();
                        // In Interpolated mode the first time gets its own single lookup, which
                        // counts toward the total before batching starts at the next index.
                        if (boundaryType == TableBoundaryType.Interpolated)
                        {
                            AFTime t = times[0];
                            AFValues vs = GetTableInputValues(t, inputAttributes);
                            AFValues ws = null;
                            AFValue v = GetValue(evalConfig, t, inputAttributes, vs, true, ref ws);

                            avks.Add(v);
                        }
                        int numTimes = avks.Count;
                        int nextStart = count;
                        int numTries = avks.Count;
                        while (numTries < count && times.Count > numTimes)
                        {
                            List<AFTime> subTimes = new List<AFTime>();
                            // The bound check keeps the window from reading past the end of times
                            // once nextStart grows beyond its count.
                            for (int i = numTimes; i < nextStart; i++)
                            {
                                if (i < times.Count) 
                                    subTimes.Add(times[i]);
                            }

                            AFValues avs = BatchProcessGetValues(evalConfig, subTimes, inputAttributes, interpolateTimeValues);
                            avks.AddRange(avs);

                            // The window end advances only by the shortfall, count minus the
                            // values already collected, so each pass asks for just enough extra
                            // times to reach the count.
                            numTries = avks.Count;
                            numTimes = nextStart;
                            nextStart = nextStart + (count - numTries);
                        }
                        if (!forward)
                            avks.Reverse();
                        return avks;
                    }
                    // Recorded input values over the table times are fetched and passed through
                    // FillInMissingInputValues; TransposeInputValues then turns them into
                    // inputValuesList, with one input set per evaluation point.
                    inputValues = GetTableInputRecordedValues(timeContext, times, inputAttributes, useRDA);
                    inputValues = FillInMissingInputValues(inputAttributes, inputValues, times);

                    if (null != inputAttributes && inputAttributes.Count > 0)
                    {
                        inputValuesList = TransposeInputValues(inputValues);
                    }

                    AFValues boundaryResultsStart = null;
                    AFValue boundaryResultsEnd = null;
                    AFValues firstInputs = null;
                    AFValues lastInputs = null;
                    // Boundary lookups use the first and last input sets; with no inputs both stay
                    // null.
                    if (inputValuesList != null)
                    {
                        firstInputs = inputValuesList[0];
                        lastInputs = inputValuesList[inputValuesList.Count - 1];
                    }
                    // Interpolated mode puts a start value and, unless the table has a to-time, an
                    // end value into boundaryResultsStart; the merge below places index 0 first
                    // and index 1 last.
                    if (boundaryType == TableBoundaryType.Interpolated) 
                    {
                        boundaryResultsStart = new AFValues();
                        AFValues dummies = null;
                        // The start lookup is called with a count of 1 and forward false. Its
                        // value is restamped to the start time when found at or before the start,
                        // or when the start is not earlier than the table's minimum time. Example:
                        // with table minimum 08:00, start 07:00 and a value found at 08:30,
                        // neither holds, so the missing replacement stamped 07:00 is used instead.
                        AFValue v = GetValue(evalConfig, timeContext.StartTime, inputAttributes, firstInputs, true, ref dummies, 1, false);
                        if (v != null)
                        {
                            if ((v.Timestamp <= timeContext.StartTime) || (timeContext.StartTime >= resolvedConfig.GetMinTableTime(tbl)))
                            {
                                v.Timestamp = timeContext.StartTime;
                                boundaryResultsStart.Add(v);
                            }
                            else
                            {
                                boundaryResultsStart.Add(CreateMissingReplacementValue(resolvedConfig, timeContext.StartTime));
                            }
                        }
                        else
                        {
                            boundaryResultsStart.Add(CreateMissingReplacementValue(resolvedConfig, timeContext.StartTime));
                        }

                        if (!hasToTime)
                        {
                            // The end lookup runs with forward true on the last input set; a found
                            // value is restamped to the end time, otherwise the missing
                            // replacement is used.
                            v = GetValue(evalConfig, timeContext.EndTime, inputAttributes, lastInputs, true, ref dummies, 1, true);
                            if (v != null)
                            {
                                v.Timestamp = timeContext.EndTime;
                                boundaryResultsStart.Add(v);
                            }
                            else
                            {
                                boundaryResultsStart.Add(CreateMissingReplacementValue(resolvedConfig, timeContext.EndTime));
                            }
                        }
                    }
                    // Outside mode brackets the range with the prior and later outside values;
                    // either may be null and is then skipped, so boundaryResultsStart can hold
                    // zero, one or two entries.
                    if (boundaryType == TableBoundaryType.Outside)
                    {
                        boundaryResultsStart = new AFValues();
                        var priorVal = GetPriorOutsideValue(evalConfig, timeContext, inputAttributes, inputValues);
                        var laterVal = GetLaterOutsideValue(evalConfig, timeContext, inputAttributes, inputValues);
                        if (priorVal != null)
                            boundaryResultsStart.Add(priorVal);
                        if (laterVal != null)
                            boundaryResultsStart.Add(laterVal);
                    }
                    AFValues results = new AFValues();
                    AFValues middleResults = new AFValues();
                    // With a count, the no-input lookup is anchored at one time instead of the
                    // whole range: the start for forward reads, the end for backward reads.
                    object readContext = timeContext;
                    if (count > 0)
                    {
                        if (forward) 
                            readContext = timeContext.StartTime;
                        else
                            readContext = timeContext.EndTime;
                    }
                    // Without inputs a single GetValue call fills middleResults through its ref
                    // argument.
                    if (inputValuesList == null || inputValuesList.Count <= 0)
                    {
                        GetValue(evalConfig, readContext, null, null, false, ref middleResults, count, forward);
                    }
                    else
                    {
                        int itemCount = inputValuesList.Count;

                        // Caller-supplied inputTimes are used as evaluation times only when they
                        // line up one-to-one with the input sets.
                        bool inputTimesSizeMatch = (null != inputTimes && inputTimes.Count == itemCount);
                        var inputRanges = GetInputTimeRanges(timeContext, inputValues, inputTimes);
                      
                        for (int i = 0; i < itemCount; i++)
                        {
                            var subInputs = inputValuesList[i];
                          
                            AFTimeRange? searchRange=null;
                            // A reversed search range is swapped so its start never lies after its
                            // end.
                            if (null != inputRanges && inputRanges.Count > i)
                            {
                                searchRange = inputRanges[i];
                                if (searchRange.Value.StartTime > searchRange.Value.EndTime)
                                    searchRange = new AFTimeRange(searchRange.Value.EndTime, searchRange.Value.StartTime);
                            }
                            AFTime valueTime = AFTime.MinValue;
                            if (inputTimesSizeMatch)
                            {
                                valueTime = inputTimes[i];
                            }
                            else
                            {
                                // Without matching inputTimes, the evaluation time is the
                                // timestamp of the last good value in this input set; if none is
                                // good it stays AFTime.MinValue, and the result is then kept only
                                // if the range reaches back to it.
                                foreach (AFValue av in subInputs)
                                {
                                    if (av.IsGood)
                                        valueTime = av.Timestamp;
                                }
                            }
                            AFValues sc = null;
                            // The looked-up value is restamped to the evaluation time and kept
                            // only when that time lies within the closed range, both ends
                            // included.
                            AFValue v = GetValue(evalConfig, valueTime, inputAttributes, subInputs, true, ref sc,
                            0, null, null, searchRange, null, null);
                            if (v != null)
                                v.Timestamp = valueTime;
                            if (v != null && v.Timestamp >= timeContext.StartTime && v.Timestamp <= timeContext.EndTime)
                                middleResults.Add(v);
                        }
                    }

                    // usedTimes gives one result per timestamp during the merge: the first
                    // boundary value goes first, then the middle values, then the second boundary
                    // value unless its time is already taken.
                    var usedTimes = new HashSet<AFTime>();
                    if (null != boundaryResultsStart && boundaryResultsStart.Count > 0 && boundaryType != TableBoundaryType.Inside)
                    {
                        results.Add(boundaryResultsStart[0]);
                        usedTimes.Add(boundaryResultsStart[0].Timestamp);
                    }

                    if (null != boundaryResultsEnd & forward)
                    {
                        results.Add(boundaryResultsEnd);
                        usedTimes.Add(boundaryResultsEnd.Timestamp);
                    }

                    foreach (AFValue n in middleResults)
                    {
                        // The condition parses as (strictly inside the range and timestamp not yet
                        // used) or Inside mode. Example: for a 10:00 to 11:00 range in Outside
                        // mode, a middle value at 10:00 is dropped and so is a second one at
                        // 10:30, while Inside mode keeps every middle value, endpoints and repeats
                        // included.
                        if ((n.Timestamp > timeContext.StartTime) && (n.Timestamp < timeContext.EndTime) && usedTimes.Add(n.Timestamp) ||
                            boundaryType == TableBoundaryType.Inside)
                            results.Add(n);
                    }

                    // The second boundary entry, when present, closes the result unless a middle
                    // value already occupies its timestamp.
                    if (null != boundaryResultsStart && boundaryResultsStart.Count > 1 && boundaryType != TableBoundaryType.Inside && !usedTimes.Contains(boundaryResultsStart[1].Timestamp))
                    {
                        results.Add(boundaryResultsStart[1]);
                    }

                    if (null != boundaryResultsEnd && !forward && !usedTimes.Contains(boundaryResultsEnd.Timestamp))
                    {
                        results.Add(boundaryResultsEnd);
                    }
                    return results;
                }
            }
            catch
            {
                // On any failure UnloadParameters runs before the exception propagates unchanged;
                // the finally block then clears the thread marker so a later call is not mistaken
                // for a circular reference.
                UnloadParameters();

                // rethrow
                throw;
            }
            finally
            {
                // Must reset before leaving this method.
                inGetValuesThread = null;
            }
        }

        /// <summary>
        /// The null replacement value parser
        /// </summary>
        /// <param name="resolvedConfig"></param>
        /// <param name="timestamp"></param>
        /// <param name="timeContext"></param>
        /// <returns></returns>
        private AFValue CreateNullReplacementValue(TableLookupResolvedConfiguration resolvedConfig, AFTime timestamp, object timeContext = null)
        {
            // An unset null replacement yields DBNull at the timestamp; any other text goes
            // through the token matching and substitution in CreateReplacementValue.
            if (string.IsNullOrEmpty(resolvedConfig.Config.NullReplacement))
            {
              return CreateDBNullValue(timestamp);
            }
            else
            {
                return CreateReplacementValue(resolvedConfig, resolvedConfig.Config.NullReplacement, timestamp, timeContext);
            }
        }

        /// <summary>
        /// Built with no unit of measure and the default status.
        /// </summary>
        private static AFValue CreateDBNullValue(AFTime timestamp)
        {
            AFValue val = new AFValue(System.DBNull.Value, timestamp, null, default(AFValueStatus));
            return val;
        }

        private static AFValue CreateEmptyStringValue(AFTime timestamp)
        {
            AFValue val = new AFValue(string.Empty, timestamp, null, default(AFValueStatus));
            return val;
        }

        private AFValue SafeCreateSystemNoDataValue(AFTime timestamp)
        {
            // The static flag starts true and is switched off by the first MissingMethodException,
            // so later calls go straight to the fallback without another failed attempt.
            if (_canUseAFValueCreateSystemNoDataFound)
            {
                try
                {
                    return UnsafeCreateSystemNoData(timestamp);
                }
                catch (MissingMethodException)
                {
                    // AFValue.CreateSystemNoDataFound is only available in AF 2.10 and up
                    _canUseAFValueCreateSystemNoDataFound = false;
                }
            }
            // The fallback creates the system state named by kNoData and marks the value not good.
            return SafeCreateSystemStateValue(timestamp, kNoData,
                248, false);
        }

        /// <summary>
        /// Keeping the SDK call in its own method means a MissingMethodException raised when this
        /// method is compiled is thrown at the call site inside the caller's try block, not when
        /// the caller itself is compiled.
        /// </summary>
        private AFValue UnsafeCreateSystemNoData(AFTime timestamp)
        {
            return AFValue.CreateSystemNoDataFound(Attribute, timestamp);
        }


        /// <summary>
        /// Synchronized holds a lock on this instance for the whole call, so concurrent
        /// replacements on one data reference, including their SubstituteValue calls, run one at a
        /// time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private AFValue CreateReplacementValue(TableLookupResolvedConfiguration resolvedConfig, string replacement, AFTime timestamp, object timeContext = null )
        {
            string token;

            // Matching uses the trimmed, lowercased text: " Empty String " gives an empty string
            // value, "dbnull" gives DBNull, and "NO DATA" gives the no-data state.
            token = replacement.Trim().ToLowerInvariant();
            if (token == lcEmptyString)
            {
                return CreateEmptyStringValue(timestamp);
            }
            else if (token == lcDBNull)
            {
                return CreateDBNullValue(timestamp);
            }
            else if (token == lcNoData)
            {
                return SafeCreateSystemNoDataValue(timestamp);
            }
            else
            {
                // Any other text is passed untrimmed to SubstituteValue, which resolves it against
                // the time context when one was given and against the timestamp otherwise; the
                // result carries the timestamp.
                AFValue val = new AFValue(
                    SubstituteValue(resolvedConfig, replacement, timeContext ?? timestamp), 
                    timestamp);

                return val;
            }
        }

        private AFValue CreateMissingReplacementValue(TableLookupResolvedConfiguration resolvedConfig, AFTime timestamp, object timeContext = null)
        {
            // An unset missing replacement produces the no-data state; otherwise the configured
            // text is parsed the same way as a null replacement.
            if (string.IsNullOrEmpty(resolvedConfig.Config.MissingReplacement))
            {
                return SafeCreateSystemNoDataValue(timestamp);
            }
            else
            {
                return CreateReplacementValue(resolvedConfig, resolvedConfig.Config.MissingReplacement, timestamp, timeContext);
            }
        }

        /// <summary>
        /// Both flags are static, so one MissingMethodException switches every instance to the
        /// fallback for the rest of the process; they are only ever set to false.
        /// </summary>
        private static bool _canUseEnumerationValuesAsDigitalState = true;
        private static bool _canUseAFValueCreateSystemNoDataFound = true;

        internal static AFValue SafeCreateSystemStateValue(AFTime timestamp, string stateName, int code,
            bool isGood)
        {
            // In AF SDK 2.10 the ability to create EnumerationValues as digital states and as NoDataFound was added
            AFValue val = new AFValue(SafeCreateSystemState(stateName, code), timestamp);
            // The value is marked bad only when isGood is false; otherwise IsGood keeps whatever
            // the AFValue constructor set.
            if (!isGood)
            {
                val.IsGood = false;
            }
            return val;
        }

        internal static object SafeCreateSystemState(string stateName, int code)
        {
            // Enumeration values are tried first; once that path throws MissingMethodException the
            // legacy digital state is used from then on.
            if (_canUseEnumerationValuesAsDigitalState)
            {
                try
                {
                    return UnsafeCreateSystemEnumerationValue(stateName, code);
                }
                catch (MissingMethodException)
                {
                    _canUseEnumerationValuesAsDigitalState = false;
                }
            }
            return LegacyCreateSystemDigitalState(stateName, code);
        }

        private static object UnsafeCreateSystemEnumerationValue(string stateName, int code)
        {
            // A name found in the system state set returns that set's own entry. An unknown name
            // with a negative code comes back as the plain string, while a zero or positive code
            // builds a new enumeration value from the name and code.
            AFEnumerationValue eval = AFEnumerationSet.SystemStateSet[stateName];
            if (eval == null)
            {
                if (code < 0)
                {
                    return stateName;
                }
                else
                {
                    return new AFEnumerationValue(stateName, code);
                }
            }
            else
            {
                return eval;
            }
        }

        private static object LegacyCreateSystemDigitalState(string stateName, int stateCode)
        {
            // Factory string: "{177B83A0-9179-48A7-9518-2274E59448CD} \1\No Data\-3\1"
            string objectId = "{177B83A0-9179-48A7-9518-2274E59448CD}";
            // The object id, state name and code are formatted with the invariant culture, and the
            // text is then prefixed with its own total length.
            string serializedObj = AFBackwardCompatibility.Format(CultureInfo.InvariantCulture, " {0} \\1\\{1}\\{2}\\1", objectId, stateName, stateCode);
            // The prefix counts its own digits: if the formatted text is 95 characters, the first
            // estimate is 95 + 2 = 97, the second is 2 + 95 = 97, and "97" followed by the text is
            // indeed 97 characters long.
            int size = (serializedObj.Length + serializedObj.Length.ToString(CultureInfo.InvariantCulture).Length);
            size = size.ToString(CultureInfo.InvariantCulture).Length + serializedObj.Length;

            serializedObj = size.ToString(CultureInfo.InvariantCulture) + serializedObj;

            // AFGlobalRestorer rebuilds the object from the length-prefixed text, and the rebuilt
            // object is returned untyped.
            var obj = AFGlobalRestorer.RestoreObject(serializedObj, null);
            return obj;
        }

        #endregion Snapshot & Archive Value

        #region ITableLookupContext

        /// <summary>
        /// These members expose this data reference to the table lookup code; Element is null
        /// without an attribute, and ValueType then falls back to the template's type.
        /// </summary>
        PISystem ITableLookupContext.PISystem
        {
            get { return GetPISystemSafe(); }
        }

        AFDatabase ITableLookupContext.Database
        {
            get { return this.Database; }
        }

        IAFTransactable ITableLookupContext.Element
        {
            get { return this.Attribute != null ? this.Attribute.Element as IAFTransactable : null; }
        }

        Type ITableLookupContext.ValueType
        {
            get { return this.Attribute != null ? Attribute.Type : this.Template.Type; }
        }

        string ITableLookupContext.Resolve(string input, Object context, Object timeContext, AFTimeZone timeZone)
        {
            return SubstituteTimeParameters(input, context, timeContext, timeZone);
        }

        void ITableLookupContext.ResolveInputs(string filter, out string filterExpression, out AFAttributeList inputParameters, out object[] inputParameterUOMs)
        {
            // Without an attribute the filter is returned unchanged with an empty input list and
            // no units of measure; with one, its parameters are substituted and collected.
            if (this.Attribute == null)
            {
                filterExpression = filter;
                inputParameters = new AFAttributeList();
                inputParameterUOMs = null;
            }
            else
            {
                filterExpression = SubstituteFilterParametersInstance(filter, out inputParameters, out inputParameterUOMs);
            }
        }

        string ITableLookupContext.Path
        {
            get { return base.Path; }
        }

        AFAttribute ITableLookupContext.GetAttribute(string path)
        {
            return this.GetAttribute(path);
        }

        /// <summary>
        /// Chooses how GetValues treats the range edges: Inside keeps only lookups found within the
        /// range, Outside adds the prior and later outside values, and Interpolated adds values
        /// computed at the range start and end.
        /// </summary>
        private enum TableBoundaryType
        {
            Inside,
            Outside,
            Interpolated
        }
        #endregion ITableLookupContext

        #region TblTimeBasePipe

        /// <summary>
        /// Time-based pipe source that groups signed-up attributes by their lookup table and
        /// rereads a table's attributes only when that table's buffer, interval or change count
        /// calls for it.
        /// </summary>
        private class TblTimeBasePipe : AFTimeBasedEventSource
        {
            /// <summary>
            /// The refresh time captured by NeedDataRetrieval, because GetDataFromSource and
            /// GetEOSDataFromSource receive a range or a next refresh time but must repeat the same
            /// per-table check.
            /// </summary>
            private AFTime _bufferRefreshTime;

            /// <summary>
            /// One record per table, shared by all attributes that look up in it; a record is
            /// created on the first signup and removed with the last.
            /// </summary>
            private Dictionary<AFTable ,TablePipeRecord> _tables = new Dictionary<AFTable, TablePipeRecord>();

            public TblTimeBasePipe()
          : base()
            {

            }

            /// <summary>
            /// Check if the buffer needs to be refreshed for this cycle, based on new points needed, and check if the underlying table has been refreshed.
            /// </summary>
            /// <param name="bufferRefreshTime"></param>
            /// <returns></returns>
            protected override bool NeedDataRetrieval(AFTime bufferRefreshTime)
            {
                // The base check runs first; otherwise any single due table triggers a retrieval
                // cycle, and the retrieval methods repeat the per-table check so tables that are
                // not due are skipped.
                _bufferRefreshTime = bufferRefreshTime;
                // Logic for new time span, or next sample is ready
                if (base.NeedDataRetrieval(bufferRefreshTime))
                    return true;

                foreach (TablePipeRecord tpr in _tables.Values)
                {
                    if (tpr.NeedDataRetrieval(bufferRefreshTime))
                        return true;
                }
                return false;
            }
            /// <summary>
            /// For each Lookup table, find needed values and publish them to appropriate attributes
            /// </summary>
            /// <param name="range"></param>
            protected override void GetDataFromSource(AFTimeRange range)
            {
                using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.GetDataFromSource"))
                {
                    // For each due table, every signed-up attribute's cache is populated for the
                    // range, then the table's buffer end moves to the range end and its change
                    // count resets.
                    foreach (TablePipeRecord tpr in _tables.Values)
                    {
                        if (tpr.NeedDataRetrieval(_bufferRefreshTime))
                        {
                            foreach (AFAttribute att in tpr.Signups)
                            {
                                PopulateCacheWithSourceData(att, range);
                            }
                            tpr.UpdateRetrievalStatistic(range.EndTime);
                        }
                    }
                }
            }

            protected override void GetEOSDataFromSource(AFTime nextRefreshTime)
            {
                using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.GetEOSDataFromSource"))
                {
                    // Uses the same per-table check as GetDataFromSource, but publishes
                    // end-of-stream data per attribute and sets the buffer end to the next refresh
                    // time.
                    foreach (TablePipeRecord tpr in _tables.Values)
                    {
                        // We don't have a timespan, but the attribute could have been refreshed at the source anytime before now
                        if (tpr.NeedDataRetrieval(_bufferRefreshTime))
                        {
                            foreach (AFAttribute att in tpr.Signups)
                            {
                                PublishEOSDataForOneItem(att);
                            }
                            tpr.UpdateRetrievalStatistic(nextRefreshTime);
                        }
                    }
                }
            }

            /// <summary>
            /// Failures are returned as exceptions rather than thrown, and null accepts the signup.
            /// Rejected are attributes not using this data reference, lookups without a time
            /// column, and lookups without a table.
            /// </summary>
            protected override Exception AddSignup(AFAttribute stream)
            {
                using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.AddSignup: {0}", stream.Name))
                {
                    TableLookupDR tlr = stream.DataReference as TableLookupDR;
                    if (tlr == null)
                    {
                        InvalidOperationException ex = new InvalidOperationException("Attribute not TableLookupDR");
                        return ex;
                    }

                    if (!tlr.IsTimeColumnConfigured)
                    {
                        NotSupportedException ex = new NotSupportedException("Table lookup only supports data pipe when time column or inputs are configured.");
                        return ex;
                    }

                    // Attributes whose lookups resolve to the same AFTable share one record, so
                    // the table's refresh state is tracked once for all of them.
                    AFTable table = tlr.GetTableForPipe();
                    if (table == null)
                    {
                        InvalidOperationException ex = new InvalidOperationException("Null AFTable in TableLookupDR");
                        return ex;
                    }

                    // Lookup table in dictionary
                    TablePipeRecord tpr = null;
                    if (!_tables.TryGetValue(table, out tpr))
                    {
                        tpr = new TablePipeRecord(table, RetrievalSpan);
                        _tables.Add(table, tpr);
                    }
                    tpr.AddSignup(stream);
                    return null;
                }
            }

            protected override void RemoveSignup(AFAttribute stream)
            {
                using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.RemoveSignup: {0}", stream.Name))
                {
                    // Removal ignores attributes that are not table lookups or have no table, and
                    // drops the table's record once its last attribute is gone.
                    TableLookupDR tlr = stream.DataReference as TableLookupDR;
                    if (tlr == null)
                    {
                        return;
                    }
                    AFTable table = tlr.GetTableForPipe();
                    if (table == null)
                    {
                        return;
                    }

                    // Lookup table in dictionary
                    TablePipeRecord tpr = null;
                    if (_tables.TryGetValue(table, out tpr))
                    {
                        tpr.RemoveSignup(stream);
                        if (tpr.Signups.Count == 0)
                        {
                            // If no streams use the table, unregister the reference
                            _tables.Remove(table);
                        }
                    }
                }
            }

            /// <summary>
            /// Record all attributes for a table
            /// </summary>
            private class TablePipeRecord
            {
                /// <summary>
                /// _bufferEndTime is the end of the data already retrieved, _lastRetrievalTime is
                /// when the table was last read, and _tableRefreshCount counts table changes seen
                /// since then.
                /// </summary>
                public readonly AFTable Table;
                private List<AFAttribute> _attlist = new List<AFAttribute>();
                private AFTime _lastRetrievalTime;
                private AFTime _bufferEndTime;
                private TimeSpan _retrievalInterval;
                private int _tableRefreshCount;
                /// <summary>
                /// Record all attributes for a table, and determine the retrieval interval for this table
                /// </summary>
                /// <param name="table">Lookup table</param>
                /// <param name="retrievalInterval">Retrieval interval used when the table has no cache interval.</param>
                public TablePipeRecord(AFTable table, TimeSpan retrievalInterval)
                {
                    this.Table = table;
                    // A table with a cache interval is rechecked on that interval. Otherwise the
                    // pipe's retrieval span is used, and the table's Changed event marks it for
                    // refresh so changes are picked up before the interval elapses.
                    if (table.CacheInterval > TimeSpan.Zero)
                    {
                        // Use pipe interval if it's set
                        _retrievalInterval = table.CacheInterval;
                    }
                    else
                    {
                        _retrievalInterval = retrievalInterval;
                        EventHandler<AFChangedEventArgs> changeEH = new EventHandler<AFChangedEventArgs>(ChangeHandler);
                        table.Changed += changeEH;
                    }
                }

                public void AddSignup(AFAttribute att)
                {
                    _attlist.Add(att);
                }

                public void RemoveSignup(AFAttribute att)
                {
                    _attlist.Remove(att);
                }

                /// <summary>
                /// Due when the refresh time passes the buffered end, when more than the retrieval
                /// interval has passed since the last read, or when the table changed. Example:
                /// with a 10 minute interval and a read 12 minutes ago the table is due even if the
                /// buffer still covers the refresh time.
                /// </summary>
                public bool NeedDataRetrieval(AFTime BufferRefreshTime)
                {
                    // Time for more points in buffer?
                    if (BufferRefreshTime > _bufferEndTime)
                        return true;

                    // Time to recheck table based on cache interval
                    if ((AFTime.Now - _lastRetrievalTime) > _retrievalInterval)
                        return true;

                    // Table changed
                    if (_tableRefreshCount > 0)
                        return true;

                    return false;
                }

                /// <summary>
                /// Called after each retrieval; resetting the change count here treats changes
                /// reported before this point as covered by the read just made.
                /// </summary>
                public void UpdateRetrievalStatistic(AFTime retrievalEndTime)
                {
                    _bufferEndTime = retrievalEndTime;
                    _lastRetrievalTime = AFTime.Now;
                    _tableRefreshCount = 0;
                }

                /// <summary>
                /// Returns the live list, not a copy, so callers see every later add and remove.
                /// </summary>
                public IList<AFAttribute> Signups
                {
                    get { return _attlist; }
                }

                public void ChangeHandler(object sender, AFChangedEventArgs e)
                {
                    // Only removals and changes mark the table for refresh, and the counter is
                    // incremented atomically so no increment is lost to a concurrent update.
                    if (e.Action == AFChangeAction.Removed || e.Action == AFChangeAction.Change)
                        Interlocked.Increment(ref _tableRefreshCount); // refresh buffer after next UpdateRetrievalStatistic
                }
            }
        }
        #endregion TblTimeBasePipe

        #region DirectEventPipe

        /// <summary>
        /// Polling event source that publishes newly recorded values of each signed-up attribute,
        /// tracking a read cursor per attribute in _lastTimes.
        /// </summary>
        private class DirectEventPipe : AFEventSource
        {
            private DateTime _startTime;
            private Dictionary<AFAttribute, AFTime> _lastTimes = new Dictionary<AFAttribute, AFTime>();
            public DirectEventPipe()
          : base()
            {
                // The construction time in UTC is the starting cursor for attributes with no
                // earlier position, so the first poll reports values recorded since the pipe was
                // created.
                _startTime = DateTime.UtcNow;
            }

            protected override bool GetEvents()
            {
                if (AFTrace.IsTraced(AFTraceSwitchLevel.Verbose))
                {
                    AFTrace.TraceDetail("TableLookupDR.DirectEventPipe.GetEvents", AFBackwardCompatibility.EmptyArray);
                }
                AFTime now = AFTime.Now;
                IEnumerable<AFAttribute> enumerable = this.Signups;
                foreach (AFAttribute att in enumerable)
                {
                    if (att == null)
                        continue;
                    // In case we had an error adding the start time
                    if (!_lastTimes.ContainsKey(att))
                        _lastTimes.Add(att, _startTime);

                    // Reads recorded values from the cursor to now in the attribute's default
                    // unit. Each value later than the old cursor moves the cursor one tick past
                    // its timestamp, so the next range starts after it. Example: a cursor at
                    // 10:00:00 and values at 10:00:02 and 10:00:05 leave the cursor at 10:00:05
                    // plus one tick.
                    AFTimeRange range = new AFTimeRange(_lastTimes[att], now);
                    AFValues values = att.Data.RecordedValues(range, AFBoundaryType.Inside, att.DefaultUOM, null, false, 0);
                    AFTime lastTime = _lastTimes[att];
                    foreach (AFValue v in values)
                    {
                        if (v.Timestamp > lastTime)
                            _lastTimes[att] = v.Timestamp + TimeSpan.FromTicks(1);
                        // Every returned value is published as an Update event, including one
                        // stamped exactly at the old cursor.
                        AFDataPipeEvent dpe = new AFDataPipeEvent(AFDataPipeAction.Update, v);
                        PublishEvent(att, dpe);
                    }
                }

                return false;
            }

            protected override void AddSignups(IList<AFAttribute> streams, bool getInitialEvents)
            {
                using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.DirectEventPipe.AddSignups: {0}", streams.Count.ToString()))
                {
                    AFTime now = AFTime.Now;
                    foreach (AFAttribute att in streams)
                    {
                        if (att == null)
                            continue;

                        // New attributes start at the pipe's creation time. With initial events,
                        // the value at or before now is published and the cursor is set to its
                        // timestamp.
                        if (!_lastTimes.ContainsKey(att))
                            _lastTimes.Add(att, _startTime);

                        if (getInitialEvents)
                        {
                            AFValue v = att.Data.RecordedValue(now, AFRetrievalMode.AtOrBefore, att.DefaultUOM);
                            _lastTimes[att] = v.Timestamp;
                            AFDataPipeEvent dpe = new AFDataPipeEvent(AFDataPipeAction.Update, v);
                            PublishEvent(att, dpe);
                        }
                    }
                }
            }
            /// <summary>
            /// Release the tracked attribute times
            /// </summary>
            /// <param name="disposing"></param>
            protected override void Dispose(bool disposing)
            {
                _lastTimes = null;
            }
        }
        #endregion DirectEventPipe

    }
}
