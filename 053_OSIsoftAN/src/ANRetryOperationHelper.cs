/*
 * Re-reads AF data a bounded number of times when a result comes back as a retryable error. Such
 * an error is a single value holding an Exception for which IsRetryable reports true. Bulk reads
 * re-query only the failing attributes, single-attribute reads go through InvokeWithRetry, and
 * summaries re-read every type. A MissingMethodException from the retryability check is caught and
 * signalled through an out flag, and no further retries follow.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Generic;
using System.Linq;


namespace OSIsoft.AN
{
    internal static class ANRetryOperationHelper
    {
        /// <summary>
        /// The out flag reports whether the retryability check hit a MissingMethodException.
        /// </summary>
        public delegate bool IsErrorAndRetryableFunc(AFValues a, out bool b);

        /// <summary>
        /// Each pass keeps the successful results and re-reads only the attributes that failed with
        /// a retryable error. Results from the last retry pass are added as read, including any
        /// failures that persist after maxRetry passes.
        /// </summary>
        public static IEnumerable<AFValues> RecordedValuesWithRetry(this AFListData data, AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig, int maxCount = 0, int maxRetry = 2)
        {
            // The do-while body always runs once, so even with maxRetry 0 a failing bulk read gets
            // one re-read. With the default of 2, at most two re-reads follow the initial read.
            var retry = 0;
            var values = data.RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, pagingConfig, maxCount);

            var ret = new List<AFValues>();
            do
            {
                bool isMissingMethod;
                var attList = RetryBulkRecordedValues(values, out IEnumerable<AFValues> nonErrorValues, out isMissingMethod);
                if (attList.Count == 0 || isMissingMethod)
                {
                    ret.AddRange(nonErrorValues);
                    // Clearing values stops the AddRange after the loop from adding these results
                    // twice. On the MissingMethodException path, nonErrorValues is the whole
                    // input, errors included.
                    values = null;
                    break;
                }

                var retvals = attList.Data.RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, pagingConfig, maxCount);
                // Successes are appended pass by pass, so the output lists earlier passes'
                // successes first rather than keeping input order.
                ret.AddRange(nonErrorValues);
                values = retvals;
                retry++;


            } while (retry < maxRetry);

            // This runs when the passes are used up. The last re-read is added unchecked, so any
            // errors that persist stay in the result.
            if (values != null)
            {
                ret.AddRange(values);
            }

            return ret;
        }

        public static IDictionary<AFSummaryTypes, AFValue> SummaryWithRetry(this AFData data, AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType, int maxRetry = 2)
        {
            // Any retryable error among the summary types repeats the whole Summary call,
            // including types that succeeded. At least one and at most maxRetry re-reads follow
            // the first call.
            var retVal = data.Summary(timeRange, summaryType, calcBasis, timeType);

            var retry = 0;
            do
            {
                var q = retVal.Values.Where(v => v.Value is Exception && IsRetryableSafe((Exception)v.Value, out var _));
                if (q == null || !q.Any())
                {
                    break;
                }
                retVal = data.Summary(timeRange, summaryType, calcBasis, timeType);
                retry++;

            } while (retry < maxRetry);

            return retVal;
        }

        public static AFValues RecordedValuesByCountWithRetry(this AFData data, AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, UOM desiredUOM, string filterExpression, bool includeFilteredValues, int maxRetry = 2)
        {
            return InvokeWithRetry(() => data.RecordedValuesByCount(startTime, count, forward, boundaryType, desiredUOM, filterExpression, includeFilteredValues), IsErrorAndRetryable, maxRetry);
        }

        public static AFValues RecordedValuesWithRetry(this AFData data, AFTimeRange timeRange, AFBoundaryType boundaryType, UOM desiredUOM, string filterExpression, bool includeFilteredValues, int maxCount = 0, int maxRetry = 2)
        {
            return InvokeWithRetry(() => data.RecordedValues(timeRange, boundaryType, desiredUOM, filterExpression, includeFilteredValues, maxCount), IsErrorAndRetryable, maxRetry);
        }

        public static AFValues RecordedValuesAtTimesWithRetry(this AFData data, IList<AFTime> times, AFRetrievalMode mode, UOM desiredUOM, int maxRetry = 2)
        {
            return InvokeWithRetry(() => data.RecordedValuesAtTimes(times, mode, desiredUOM), IsErrorAndRetryable, maxRetry);
        }

        public static AFValues InterpolatedValuesWithRetry(this AFData data, AFTimeRange timeRange, AFTimeSpan interval, UOM desiredUOM, string filterExpression, bool includeFilteredValues, int maxRetry = 2)
        {
            return InvokeWithRetry(() => data.InterpolatedValues(timeRange, interval, desiredUOM, filterExpression, includeFilteredValues), IsErrorAndRetryable, maxRetry);
        }

        public static AFValues GetValuesWithRetry(this AFAttribute attribute, AFTimeRange timeRange, int numberOfValues, UOM desiredUOM, int maxRetry = 2)
        {
            return InvokeWithRetry(() => attribute.GetValues(timeRange, numberOfValues, desiredUOM), IsErrorAndRetryable, maxRetry);
        }

        /// <summary>
        /// Splits a bulk result into the attributes of retryable failures, each taken from the
        /// first value of its list, and the remaining lists. A MissingMethodException stops the
        /// loop early; the full input is then returned as the non-error results.
        /// </summary>
        internal static AFAttributeList RetryBulkRecordedValues(IEnumerable<AFValues> recordedValues, out IEnumerable<AFValues> nonErrorrecordedValues, out bool isMissingMethod)
        {
            isMissingMethod = false;
            var attabutes = new AFAttributeList();
            var retVal = new List<AFValues>();
            foreach (var values in recordedValues)
            {
                if (IsErrorAndRetryable(values, out isMissingMethod))
                {
                    attabutes.Add(values[0].Attribute);
                }
                else
                {
                    if (isMissingMethod)
                    {
                        nonErrorrecordedValues = recordedValues;
                        return attabutes;
                    }

                    retVal.Add(values);
                }
            }
            nonErrorrecordedValues = retVal;
            return attabutes;
        }

        internal static bool IsErrorAndRetryable(AFValues values, out bool isMissingMethod)
        {
            isMissingMethod = false;
            // Only a list of exactly one value holding an Exception qualifies. Lists that mix data
            // and errors, and empty lists, are never retried.
            if (values.Count == 1 && values[0].Value is Exception && IsRetryableSafe((Exception)values[0].Value, out isMissingMethod))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calls func once, then calls it again while the latest result is a retryable error; the
        /// final result is returned unchecked. With maxRetry 2 this makes at most three calls.
        /// Every caller here passes a read returning AFValues, which the cast below relies on.
        /// </summary>
        internal static T InvokeWithRetry<T>(Func<T> func, IsErrorAndRetryableFunc isErrorandRetryable, int maxRetry)
        {

            var retry = 0;
            var isMissingMethod = false;
            var retVal = func();
            do
            {
                var err = retVal as AFValues;
                if (!isErrorandRetryable(err, out isMissingMethod))
                {
                    break;
                }

                retVal = func();
                if (isMissingMethod)
                {
                    break;
                }

                retry++;

            } while (retry < maxRetry);

            return retVal;

        }

        private static bool IsRetryableSafe(Exception exception, out bool isMissingMethod)
        {
            isMissingMethod = false;
            try
            {
                // A null from IsRetryable counts as not retryable; only an explicit true triggers
                // a retry.
                var retryable = exception.IsRetryableUnSafe();
                if (retryable != null && exception.IsRetryableUnSafe() == true)
                {
                    return true;
                }
            }
            catch (MissingMethodException)
            {
                isMissingMethod = true;
            }
            return false;
        }

        /// <summary>
        /// Keeping the IsRetryable call in its own method means a MissingMethodException from
        /// binding that call is raised when this method is entered, inside the caller's try block.
        /// </summary>
        private static bool? IsRetryableUnSafe(this Exception e)
        {
            return e.IsRetryable();
        }
    }
}
