/*
 * Wraps AF SDK reads so that values failing with a retryable error are read again a bounded number
 * of times. Single-attribute reads go through InvokeWithRetry, which re-invokes the whole call.
 * The bulk list read splits each result set into successes and retryable failures with
 * RetryBulkRecordedValues and re-reads only the failed attributes. IsErrorAndRetryable and
 * IsRetryableSafe decide what counts as a retryable failure, and a MissingMethodException from the
 * SDK's retry check is treated as not retryable and stops further retries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF;

namespace OSIsoft.AN
{
	// These Retry methods are patch arounds other SDK methods that work on multiple PI points. 
	// if a single PI point fails, it is moved to a disconnected attribute list. These methods will retry individual PI points
	// that fail, and append the successes to the results. 
    internal static class ANRetryOperationHelper
    {

		/// <summary>
		/// Returns whether a result is a retryable error; isMissingMethod reports that the SDK's
		/// retry check itself is unavailable.
		/// </summary>
		public delegate bool IsErrorAndRetryableFunc(AFValues a, out bool isMissingMethod);
		
		public static IEnumerable<AFValues> RecordedValuesWithRetry(this AFListData data, AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig, int maxCount = 0, int maxRetry = 2)
		{
			var retryCount = 0;
			// With ten attributes where three fail retryably, seven results are kept and three are
			// re-read; if one still fails on the next pass, two more are kept and one is re-read,
			// and at maxRetry 2 that last read is appended as it is.
			var recordedValues = data.RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, pagingConfig, maxCount);
			var valueResults = new List<AFValues>();
			do
			{
				// Filter out non-retryable items, and return retryable attributes
				var retryAttributes = RetryBulkRecordedValues(recordedValues, out IEnumerable<AFValues> results, out bool isMissingMehod);
				// When the retry check is missing, results holds the whole unsplit set, so it is
				// added as is and nothing is re-read.
				if (retryAttributes.Count == 0 || isMissingMehod)
				{
					valueResults.AddRange(results);
					recordedValues = null;
					break;
				}
				// Only the attributes that failed are read again; their results are sorted on the
				// next pass, or added as read after the last one.
				var retryIteration = retryAttributes.Data.RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, pagingConfig, maxCount);
                valueResults.AddRange(results);
				recordedValues = retryIteration;
				retryCount++;
			} while (retryCount < maxRetry);
			// Null means the last pass already added everything; otherwise the final re-read is
			// appended unchecked, including values that still hold errors.
			if (recordedValues != null)
			{
				valueResults.AddRange(recordedValues);
			}
			// Successes come out grouped by pass, so their order may differ from the original
			// attribute list.
			return valueResults;
		}
		public static IDictionary<AFSummaryTypes, AFValue> SummaryWithRetry(this AFData data, AFTimeRange timeRange, AFSummaryTypes summaryType,
			AFCalculationBasis calcBasis, AFTimestampCalculation timeType, int maxRetry = 2)
		{
			var dictionary = data.Summary(timeRange, summaryType, calcBasis, timeType);
			var retryCount = 0;
			do
			{
				// Any summary value holding a retryable exception causes the whole summary to be
				// requested again; a missing retry check counts as not retryable.
				var errors = dictionary.Values.Where(v => v.Value is Exception e && IsRetryableSafe(e, out bool missingMethod));
				if (errors == null || !errors.Any()) break;
				dictionary = data.Summary(timeRange, summaryType, calcBasis, timeType);
				retryCount++;
			} while (retryCount < maxRetry);
			return dictionary;
		}
		private static bool IsRetryableSafe(Exception exception, out bool isMissingMethod)
		{
			isMissingMethod = false;
			try
            {
                var isRetryable = exception.IsRetryableUnSafe();
				if (isRetryable.HasValue)
				{
                    isRetryable = exception.IsRetryableUnSafe();
                    if (isRetryable.GetValueOrDefault() == true && isRetryable.HasValue)
                    {
						return true;
                    }
                }
            }
			catch (MissingMethodException)
			{
				isMissingMethod = true;
			}
            return false;
		}

		private static bool? IsRetryableUnSafe(this Exception e)
		{
			return e.IsRetryable();
		}
		public static AFValues RecordedValuesByCountWithRetry(this AFData data, AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, UOM desiredUOM, string filterExpression, bool includeFilteredValues, int maxRetry = 2)
		{
			return InvokeWithRetry(() => data.RecordedValuesByCount(startTime, count, forward, boundaryType, desiredUOM, filterExpression, includeFilteredValues), IsErrorAndRetryable, maxRetry);
		}
		public static AFValues RecordedValuesWithRetry(this AFData data, AFTimeRange timeRange, AFBoundaryType boundaryType, UOM desiredUOM, string filterExpression, bool includeFilteredValues = false, int maxCount = 0, int maxRetry = 2)
		{
			return InvokeWithRetry(() => data.RecordedValues(timeRange, boundaryType, desiredUOM, filterExpression, includeFilteredValues, maxCount), IsErrorAndRetryable, maxRetry);
		}

		public static AFValues RecordedValuesAtTimesWithRetry(this AFData data, IList<AFTime> times, AFRetrievalMode mode = AFRetrievalMode.Auto, UOM desiredUOM = null, int maxRetry = 2)
		{
			return InvokeWithRetry(() => data.RecordedValuesAtTimes(times, mode, desiredUOM), IsErrorAndRetryable, maxRetry);
		}

		public static AFValues InterpolatedValuesWithRetry(this AFData data, AFTimeRange timeRange, AFTimeSpan interval, UOM desiredUOM, string filterExpression, bool includeFilteredValues, int maxRetry = 2)
		{
			return InvokeWithRetry(() => data.InterpolatedValues(timeRange, interval, desiredUOM, filterExpression, includeFilteredValues),IsErrorAndRetryable, maxRetry);
		}
		public static AFValues GetValuesWithRetry(this AFAttribute attribute, AFTimeRange timeRange, int numberOfValues, UOM desiredUOM, int maxRetry = 2)
		{
			return InvokeWithRetry(() => attribute.GetValues(timeRange, numberOfValues, desiredUOM), IsErrorAndRetryable, maxRetry);
		}

		internal static AFAttributeList RetryBulkRecordedValues(IEnumerable<AFValues> recordedValues, out IEnumerable<AFValues> nonErrorrecordedValues, out bool isMissingMethod)
		{
			isMissingMethod = false;
			AFAttributeList retryableAttributes = new AFAttributeList();
			var results = new List<AFValues>();
			foreach (var recorded in recordedValues)
			{
				if (IsErrorAndRetryable(recorded, out isMissingMethod))
				{
					// Each failed set is a single value whose Attribute identifies what to
					// re-read.
					retryableAttributes.Add(recorded[0].Attribute);
				}
				else
				{
					// A missing retry check ends the split: the caller gets the original sequence
					// unchanged plus any attributes gathered before it.
					if (isMissingMethod)
                    {
						nonErrorrecordedValues = recordedValues;
						return retryableAttributes; // return existing retry attributes. No need to retry again
					}
					results.Add(recorded);
				}
			}
			nonErrorrecordedValues = results;
			return retryableAttributes;
		}
		internal static bool IsErrorAndRetryable(AFValues values, out bool isMissingMethod)
		{
			isMissingMethod = false;
			// An error comes back as a set of exactly one value holding an exception; sets with
			// more values are never treated as errors.
			if (values.Count == 1 && values[0].Value is Exception ex &&
                IsRetryableSafe(ex, out isMissingMethod))
			{
				return true;
			}
			return false;
		}
		internal static T InvokeWithRetry<T>(Func<T> func, IsErrorAndRetryableFunc isErrorandRetryable, int maxRetry)
		{
			int iterations = 0;
			var result = func.Invoke();
			bool isMissingMethod = false;
			do
			{
				// The first call always runs; each further call happens only when the previous
				// result is a retryable error, up to maxRetry more calls, and at least one even
				// when maxRetry is zero.
				if (!isErrorandRetryable.Invoke(result as AFValues, out isMissingMethod))
				{
					break;
				}

				result = func.Invoke(); // second pass
				if (isMissingMethod) // Do not retry again if missing method
                {
					break;// retry would never succeed, so just return
                }
				iterations++;
			} while (iterations < maxRetry);
			// The returned result may still be an error if every attempt failed.
			return result;
		}
    }
}
