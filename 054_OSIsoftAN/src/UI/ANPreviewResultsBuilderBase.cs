/*
 * Collects preview result rows and turns them into trend traces for display. BuilderState takes
 * rows one at a time through AddRow and records the first execution time, how many rows carry
 * sub-second timestamps, and whether output timestamps are empty or repeated. Clear empties the
 * rows between batches, and only a completed preview also resets duplicate tracking.
 * GetColumnsToTrend walks the finished rows and routes each trended column into the AFValues trace
 * given by its header's TraceIndex. GetConvertedValue and ColumnNameEqualityComparer are helpers
 * for value display and for removing duplicate columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using NLog;

namespace OSIsoft.AN.UI
{
    internal abstract class ANPreviewResultsBuilderBase
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Abstraction to hold current builder state during Preview
        /// </summary>
        internal class BuilderState
        {
            /// <summary>
            /// Row arrays in the order they were added; GetRowValues copies them out as a new
            /// array.
            /// </summary>
            private List<object[]> _rowValuesList;
            /// <summary>
            /// Every non-empty output time seen so far, used to detect repeats across batches until
            /// a completed Clear.
            /// </summary>
            private HashSet<AFTime> _outputTimes;

            /// <summary>
            /// Initializes a new instance of the <see cref="BuilderState"/> class.
            /// </summary>
            public BuilderState()
            {
                _rowValuesList = new List<object[]>();
                _outputTimes = new HashSet<AFTime>();
            }

            /// <summary>
            /// Gets or sets the millisecond count.
            /// </summary>
            public long MillisecondCount { get; set; }

            /// <summary>
            /// Gets or sets the first time.
            /// </summary>
            public AFTime? FirstTime { get; set; }

            /// <summary>
            /// True if one row (anywhere in the preview results) has an output timestamp equal to the output timestamp of another row. Only valid when IsCompleted.
            /// </summary>
            public bool HasDuplicateOutputTimestamps { get; private set; }

            /// <summary>
            /// Gets or sets a value indicating whether invalid output timestamps were encountered during preview. Pre-System.OutputTime methods use an invalid output timestamp.
            /// </summary>
            public bool HasInvalidOutputTimestamps { get; private set; }

            /// <summary>
            /// Adds a row to the rowValuesList.
            /// </summary>
            /// <param name="executionTime">The execution time.</param>
            /// <param name="outputTime">The output time.</param>
            /// <param name="val">The value.</param>
            public void AddRow(AFTime executionTime, AFTime outputTime, object[] val)
            {
                // An empty output time marks the row as invalid and is kept out of duplicate
                // detection.
                bool isOutputTimeEmpty = outputTime.IsEmpty;

                if (isOutputTimeEmpty)
                {
                    HasInvalidOutputTimestamps = true;
                }

                // Once a duplicate is found, the set stops growing, since the flag cannot turn
                // false again before Clear(true).
                if (!HasDuplicateOutputTimestamps && !isOutputTimeEmpty)
                {
                    bool added = _outputTimes.Add(outputTime);
                    if (!added)
                    {
                        HasDuplicateOutputTimestamps = true;
                    }
                }
                
                // Only the first row's execution time is kept; later rows never replace it.
                if (!FirstTime.HasValue)
                {
                    this.FirstTime = executionTime;
                }

                // Counts rows whose local execution time has a non-zero millisecond part, e.g.
                // 10:00:00.250 counts and 10:00:00.000 does not.
                if (executionTime.LocalTime.Millisecond > 0)
                {
                    this.MillisecondCount++;
                }

                _rowValuesList.Add(val);
            }

            /// <summary>
            /// Gets the row values.
            /// </summary>
            /// <returns></returns>
            public object[][] GetRowValues()
            {
                return _rowValuesList.ToArray();
            }

            /// <summary>
            /// Clears this instance.
            /// </summary>
            public void Clear(bool isCompleted)
            {
                _rowValuesList.Clear();
                this.MillisecondCount = 0;
                this.FirstTime = null;
                // Output times and the duplicate flag survive a partial clear, so repeats are
                // caught across batches of one preview run. HasInvalidOutputTimestamps is not
                // reset here.
                if (isCompleted)
                {
                    _outputTimes.Clear();
                    HasDuplicateOutputTimestamps = false;
                }
            }
        }

        protected ANPreviewResultsBuilderBase() { }
        /// <summary>
        /// Builds one AFValues per trend column header, indexed by TraceIndex. Without a mapped
        /// event frame output, column 0 of a row is its execution time and column 1 its output
        /// time. The first and last rows then give the min and max of the time range, taken from
        /// the output time when it is overridden and from column 0 otherwise. Columns are trended
        /// only when their index is a key of trendColumnHeaderInfoTable.
        /// </summary>
        public static IEnumerable<AFValues> GetColumnsToTrend(ANPreviewResults previewResults, IDictionary<int, TrendColumnHeaderInfo> trendColumnHeaderInfoTable, bool isoutputTimeOveridden, bool hasMappedEFOutput)
        {
            AFStopwatch swTrendColumns = new AFStopwatch();
            List<AFValues> afValuesList = new List<AFValues>();
            for (int j = 0; j < previewResults.TrendColumnHeaders.Count; j++)
            {
                afValuesList.Add(new AFValues());
            }
            // Placeholders only; they are replaced from the first and last rows when there is no
            // mapped event frame output.
            AFTime min = AFTime.Now;
            AFTime max = AFTime.Now;
            int rowCounter = 0;
            int numRows = previewResults.RowValues.Count();
            foreach (object[] objValues in previewResults.RowValues)
            {
                int startIndex = 0;
                if (!hasMappedEFOutput)
                {
                    // An overridden output time that does not parse as an AFTime becomes
                    // AFTime.MinValue; otherwise the raw cell is returned and cast to AFTime
                    // below.
                    object dtValue = IsOutputOverridden(isoutputTimeOveridden, objValues[1]);
                    if (rowCounter == 0)
                    {
                        min = (AFTime)(isoutputTimeOveridden ? dtValue : objValues[0]);
                    }
                    if (rowCounter == numRows - 1)
                    {
                        max = (AFTime)(isoutputTimeOveridden ? dtValue : objValues[0]);
                    }
                    // Skips the execution time cell at index 0.
                    startIndex = 1;
                }

                for (int i = startIndex; i < objValues.Length; i++)
                {
                    if (trendColumnHeaderInfoTable.ContainsKey(i))
                    {
                        if (objValues[i] is AFValue)
                        {
                            // It is not possible to store arrays in trends. So we will not process arrays.
                            if (!DisplayValueHelper.IsArray(objValues[i] as AFValue))
                            {
                                // Several column indexes can share one trace when their header
                                // info has the same TraceIndex.
                                AFValues trendValues = afValuesList[trendColumnHeaderInfoTable[i].TraceIndex];

                                // Avoid duplicate or null/equivalent of previous values.
                                AFValue tmpVal = (objValues[i] as AFValue);
                                // A value is skipped when it repeats both timestamp and value of
                                // the last point already in its trace, or when it shows the "not
                                // available" or "no output" preview text. Two null values count
                                // as equal.
                                if (!(trendValues.Count > 0
                                       && trendValues[trendValues.Count - 1].Timestamp == tmpVal.Timestamp
                                       && object.Equals(trendValues[trendValues.Count - 1].Value, tmpVal.Value))
                                   && !(tmpVal.Value != null && ((tmpVal.Value.ToString() == LocalizedResources.N_NAForPreview) || (tmpVal.Value.ToString() == LocalizedResources.N_NoOutput))))
                                {
                                    trendValues.Add(tmpVal);
                                }
                            }
                        }
                        else if (!hasMappedEFOutput && objValues[i] is AFData && rowCounter == numRows - 1)
                        {
                            AFData tmpData = objValues[i] as AFData;
                            AFValues tmpValues = null;
                            if (ANExtensions.TryIsSupportedDataMethod(tmpData.Attribute, AFDataMethods.RecordedValues))
                            {
                                // Outside boundaries may return one point before min and one after
                                // max; these are trimmed below.
                                tmpValues = ANRetryOperationHelper.RecordedValuesWithRetry(tmpData, new AFTimeRange(min, max), AFBoundaryType.Outside, null, null, true, 0, 2);
                            }
                            else
                            {
                                tmpValues = ANRetryOperationHelper.GetValuesWithRetry(tmpData.Attribute, new AFTimeRange(min, max), 0, null, 2);
                            }
                            if (tmpValues.Count > 0)
                            {
                                // Example: for the range 10:00 to 11:00, with values at 9:55,
                                // 10:10 and 11:05, start becomes 1 and end becomes 1, so only
                                // 10:10 is added.
                                int start = 0;
                                int end = tmpValues.Count - 1;
                                if (tmpValues[start].Timestamp < min)
                                {
                                    start += 1;
                                }
                                if (tmpValues[end].Timestamp > max)
                                {
                                    end -= 1;
                                }
                                afValuesList[trendColumnHeaderInfoTable[i].TraceIndex].AddRange(tmpValues.GetRange(start, end - start + 1));
                            }
                        }
                    }
                }
                rowCounter++;
            }

            // Logs the row count and the elapsed time of the whole pass.
            _Logger.Debug("{0} rows added in {1} ms.", previewResults.RowValues.Count(), swTrendColumns.ElapsedMilliseconds);
            return afValuesList;
        }

        /// <summary>
        /// Null values, values without an attribute, and array values are returned unchanged.
        /// </summary>
        public static AFValue GetConvertedValue(AFValue value)
        {
            AFValue convertedValue = value;
            if (value != null
                && value.Attribute != null
                && !DisplayValueHelper.IsArray(value))
            {
                try
                {
                    convertedValue = value.ConvertForAttribute(value.Attribute);
                }
                catch (Exception ex)
                {
                    // A failed conversion is turned into a value carrying the exception message at
                    // the original timestamp, so the error shows in place of the value and no
                    // exception is thrown to the caller.
                    convertedValue = new AFValue(ex.Message, value.Timestamp);
                }
            }

            return convertedValue;
        }

        /// <summary>
        /// Returns the cell unchanged unless the output time is overridden and the cell text does
        /// not parse as an AFTime.
        /// </summary>
        private static object IsOutputOverridden(bool isoutputTimeOveridden, object rowValue)
        {
            bool set = false;
            if (isoutputTimeOveridden)
            {
                AFTime tmp;
                if (!AFTime.TryParse(rowValue.ToString(), out tmp))
                {
                    set = true;
                }
            }

            if (set)
            {
                return AFTime.MinValue;
            }

            return rowValue;
        }

        /// <summary>
        /// Equality comparision to be used when checking if duplicate columns have to be removed.
        /// </summary>
        internal class ColumnNameEqualityComparer : IEqualityComparer<ANColumnInfo>
        {
            public bool Equals(ANColumnInfo x, ANColumnInfo y)
            {
                if (object.ReferenceEquals(x, y))
                {
                    return true;
                }
                else if (x == null)
                {
                    return false;
                }
                else if (y == null)
                {
                    return false;
                }
                else
                {
                    // Columns count as duplicates when their display names match exactly, which is
                    // an ordinal, case-sensitive comparison.
                    return x.DisplayName == y.DisplayName;
                }
            }

            public int GetHashCode(ANColumnInfo obj)
            {
                // Null columns and null names hash to 0, which matches Equals treating two null
                // names as equal.
                return (obj != null && obj.DisplayName != null) ? obj.DisplayName.GetHashCode() : 0;
            }
        }
    }
}
