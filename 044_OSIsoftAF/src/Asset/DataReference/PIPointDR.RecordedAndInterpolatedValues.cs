/*
 * Reads the values of a single PI point for this data reference: interval summaries, plot values,
 * interpolated values, recorded values and annotations. Most public overrides follow the same
 * path. They resolve the single configuration and validate the PI point, shift the requested time
 * or range through CheckRelativeConfig when the configuration is relative, call the matching
 * PIPoint method, and move result timestamps back by the offset. On PIPointInvalidException they
 * call HandleInvalidPtID once, which replaces the resolved configuration, point and UOM, and then
 * retry the same read once. The two private GetValues helpers and the Internal helpers hold the
 * shared logic, and GenerateAdjustedTimes builds the shifted time lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using Asset = OSIsoft.AF.Asset;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using P = OSIsoft.AF.Asset.DataReference.Properties;


namespace OSIsoft.AF.Asset.DataReference
{
	/// <summary>
	/// Data reference to natively read and write values to PI Points.
	/// </summary>
	// Attributes, SinglePIPointConfiguration, Zero and PIPoint: see PIPointDR.cs, PIPointDR.Configuration.cs and PIPointDR.SummariesAndUpdates.cs.
	public partial class PIPointDR : PIBaseDR
	{

		/// <summary>
		/// Builds one summary value per interval from pt.Summaries together with PercentGood.
		/// Intervals whose percent good is too low become error values, good values are scaled for
		/// rate conversion when it applies, and values past the edge of timeContext are dropped.
		/// Returns null when the point cannot be validated, a one-value list in the single-value
		/// cases, and an empty list when the summary results are missing or differ in count.
		/// </summary>
		private AFValues GetValuesSummary(SinglePIPointResolvedConfiguration resolvedConfig, object context, AFTimeRange timeContext, int numberOfValues, AFAttributeList inputAttributes)
		{
			// Stays 0 unless an interval length is computed below; a zero length turns off the
			// rate-basis scaling further down.
			double relativeInSeconds = 0;
			string workingRelativeTime = resolvedConfig.GetWorkingRelativeTime(context as AFCase, null);
			bool isPositiveDuration = IsPositiveDuration(workingRelativeTime);

			SinglePIPointConfiguration spiConfig = resolvedConfig.SinglePIPointConfiguration;
			RangeRetrievalType type = spiConfig.TimeRangeMethod;
			CalculationBasis basis = spiConfig.TimeRangeBasis;

			// If the rate conversion is needed, then the raw data is required. Set the summary type to Average to get raw data.
			if (resolvedConfig.UseRateConversion && resolvedConfig.RateUOM != null && ValidRateConversion(type, basis))
			{
				// Rate scaling needs the average over each interval, so the configured retrieval
				// type is replaced here. Only type changes; spiConfig.TimeRangeMethod keeps the
				// configured value.
				type = RangeRetrievalType.Average;
			}

			// Convert RangeRetrievalType to AFSummaryTypes only, without modifier
			AFSummaryTypes sumType = ConvertToSummaryType(type);
			
			// This summary contains the PercentGood calculation
			AFSummaryTypes sumType2 = sumType | AFSummaryTypes.PercentGood;
			
			AFTimestampCalculation tsType;
			// Minimum is tested on the configured method, but Maximum is tested on type, which may
			// have been changed to Average above. Auto applies only to the interval (non-negative
			// count) path; otherwise the timestamp follows the direction of the working relative
			// time.
			if ((spiConfig.TimeRangeMethod == RangeRetrievalType.Minimum || type == RangeRetrievalType.Maximum) && numberOfValues >= 0)
			{
				tsType = AFTimestampCalculation.Auto;
			}
			else if (isPositiveDuration)
			{
				tsType = AFTimestampCalculation.EarliestTime;
			}
			else
			{
				tsType = AFTimestampCalculation.MostRecentTime;
			}

			// Prepare the UOM converter if the rate-basis conversion needs to be applied.
			UOM secondUom = null;
			if (resolvedConfig.UseRateConversion && resolvedConfig.RateUOM != null)
			{
				// The seconds unit must exist in the same UOM database as the rate unit, because
				// the interval length is converted against it below.
				secondUom = resolvedConfig.RateUOM.Database.UOMs["s"];

				if (secondUom == null)
				{
					// throw special exception of failure to find seconds
					throw new InvalidOperationException(string.Format(P.Resources.Culture, P.Resources.ERR_UOMSecondNotFound, Path));
				}
			}

			AFValues rawValues = null;
			AFValues pgValues = null;
			PIPoint pt;
			UOM uom;
			// Retrieve the points and the destination UOM
			if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
			{
                // Point could not be resolved or validated; callers get null rather than an empty
                // list.
                return null;
			}

			if (numberOfValues < 0)
			{
				// Compute an adjusted time range based on the requested number of plot values
				if (numberOfValues == -1)
				{
					// A count of -1 asks for one value, read at the start time for a positive
					// duration and at the end time otherwise, and always stamped with the start
					// time.
					AFValue value;
					if (isPositiveDuration)
					{
						value = GetValueHandleException(context, timeContext.StartTime, inputAttributes);
					}
					else
					{
						value = GetValueHandleException(context, timeContext.EndTime, inputAttributes);
					}

					AFValues rtn = new AFValues();
					value.Timestamp = timeContext.StartTime;
					rtn.Add(value);
					return rtn;
				}

				// Interval length in seconds for |n| points across the range. Example: a range of
				// 0 to 100 s with numberOfValues = -5 gives 100 / 4 = 25 s.
				relativeInSeconds = (timeContext.EndTime.UtcSeconds - timeContext.StartTime.UtcSeconds) / (Math.Abs(numberOfValues)-1);

				AFTime start;
				AFTime end;
				if (isPositiveDuration)
				{
					start = timeContext.StartTime;
					// With the 25 s example, a positive duration gives the range 0..125 s, so five
					// 25 s intervals start at 0, 25, 50, 75 and 100.
					end = new AFTime(timeContext.EndTime.UtcSeconds + relativeInSeconds);
				}
				else
				{
					// With the 25 s example, a negative duration gives the range -25..100 s, so
					// five intervals end at 0, 25, 50, 75 and 100.
					start = new AFTime(timeContext.StartTime.UtcSeconds - relativeInSeconds);
					end = timeContext.EndTime;
				}
				var range = new AFTimeRange(start, end);
				// The negated count is the positive number of intervals for the adjusted range.
				var timeInterval = new AFTimeIntervalDefinition(range, -numberOfValues);
				var timeList = new List<AFTimeIntervalDefinition>();
				timeList.Add(timeInterval);
				
				IDictionary<AFSummaryTypes, AFValues> values = pt.Summaries(timeList, false, sumType2, (AFCalculationBasis)basis, tsType);
				// Either result may be missing from the dictionary, leaving it null; the check
				// after the branches then yields an empty list.
				values.TryGetValue(sumType, out rawValues);
				values.TryGetValue(AFSummaryTypes.PercentGood, out pgValues);
			}
			else
			{
				AFTimeRange range;
				AFTimeSpan timespan;
				// A false result means no usable summary range exists, and a single value at the
				// end time is returned instead.
				if (AdjustSummaryTimeRange(timeContext, workingRelativeTime, isPositiveDuration, out range, out timespan))
				{
					IDictionary<AFSummaryTypes, AFValues> values = pt.Summaries(range, timespan, sumType2, (AFCalculationBasis)basis, tsType);
					values.TryGetValue(sumType, out rawValues);
					values.TryGetValue(AFSummaryTypes.PercentGood, out pgValues);
				}
				else
				{
					// This call does not pass inputAttributes, unlike the single-value case above.
					AFValue value = GetValueHandleException(context, timeContext.EndTime); //attributes can be overridden by the config class

					AFValues rtn = new AFValues();
					rtn.Add(value);
					return rtn;
				}
				// Negative here and positive in the count branch; only its absolute value is used
				// for the rate factor.
				relativeInSeconds = -timespan.ToTimeSpan().TotalSeconds;
			}

			AFValues rtnVal = new AFValues();

			// PercentGood is matched to the summary by index, so both lists must exist and have
			// equal length; otherwise rtnVal stays empty.
			if (rawValues != null && pgValues != null && rawValues.Count == pgValues.Count)
			{
				// A minimum of 0 or less turns off the percent-good check.
				double percentGoodMin = TimeRangeMinPercentGood;
				double relativeInSecondConverted = 0;
				bool applyRateBasis = false;

				if (resolvedConfig.UseRateConversion && resolvedConfig.RateUOM != null && relativeInSeconds != 0)
				{
					// The absolute interval length goes through RateUOM.Convert against seconds,
					// and the result is the factor applied to every good value below.
					relativeInSecondConverted = resolvedConfig.RateUOM.Convert(Math.Abs(relativeInSeconds), secondUom);
					applyRateBasis = true;
				}

				int cnt = rawValues.Count;
				for (int i = 0; i < cnt; i++)
				{
					AFValue val = rawValues[i];
					if (percentGoodMin > 0 && val.IsGood)
					{
						AFValue pgValue = pgValues[i];
						if (pgValue.IsGood)
						{
							double pgDbl = Convert.ToDouble(pgValue.Value, CultureInfo.CurrentCulture);
							// Only a percent good strictly between 0 and the minimum marks the
							// interval as bad. Example: with a minimum of 80, 50 becomes an error
							// value, while 0 and 85 keep the summary.
							if (pgDbl > 0 && pgDbl < percentGoodMin)
							{
								Exception ex = new ArgumentOutOfRangeException(PercentGood, pgDbl, string.Format(P.Resources.Culture, P.Resources.ERR_PercentGoodInsufficient, percentGoodMin, Path));
								val = new AFValue(ex, val.Timestamp);
							}
						}
					}

					// Perform rate basis conversion if needed
					if (applyRateBasis && val.IsGood)
					{
						object convVal = val.Value;
						// Scalars are multiplied and re-wrapped in the destination UOM with their
						// original status.
						if (!convVal.GetType().IsArray)
						{
							convVal = relativeInSecondConverted * Convert.ToDouble(convVal, CultureInfo.CurrentCulture);
							val = new AFValue(convVal, val.Timestamp, uom, val.Status);
						}
						else
						{
							// Array elements are scaled one by one and converted back to each
							// element's own type, and the same array object is written in place
							// before it is wrapped in a new AFValue.
							Array valArray = convVal as Array;
							for (int j = 0; j < valArray.Length; j++)
							{
								object curVal = valArray.GetValue(j);
								valArray.SetValue(Convert.ChangeType(
									relativeInSecondConverted * Convert.ToDouble(curVal, CultureInfo.CurrentCulture), 
									curVal.GetType(), 
									CultureInfo.CurrentCulture), j);
							}
							val = new AFValue(valArray, val.Timestamp, uom, val.Status);
						}
					}

					// Remove any potentially erroneously added values at the edge
					AFTime ts = val.Timestamp;
					// Widening the range by one interval can produce a value outside timeContext.
					// Values before StartTime are dropped for a negative duration, and values
					// after EndTime are dropped for a positive duration.
					if (!isPositiveDuration && ts < timeContext.StartTime)
					{
						continue;
					}

					if (isPositiveDuration && ts > timeContext.EndTime)
					{
						continue;
					}

					rtnVal.Add(val);
				}
			}
			
			// Holds the filtered, converted values in the order of the summary results.
			return rtnVal;
		}

		/// <summary>
		/// Reads raw or interpolated data without summaries. A positive count returns plot values.
		/// A negative count returns interpolated values by count, and -1 returns a single value. A
		/// zero count returns recorded values: inside-boundary values padded with NoData markers
		/// when ExactTime is set, interpolated-boundary values otherwise. The relative offset is
		/// then applied to the timestamps.
		/// </summary>
		private AFValues GetValuesNoSummary(SinglePIPointResolvedConfiguration resolvedConfig, object context, AFTimeRange timeContext, int numberOfValues, AFAttributeList inputAttributes)
		{
			SinglePIPointConfiguration spiConfig = resolvedConfig.SinglePIPointConfiguration;

			AFValues rtnVal = null;
			bool exactTime = spiConfig.TimeMethod == RetrievalType.ExactTime;

			// Retrieve the points and the destination UOM
			PIPoint pt;
			UOM uom;
			if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
			{
                return null;
			}

			bool reldataRef = false;
			AFTimeSpan offset;
			// Shifts timeContext when the configuration is relative and reports the flag and
			// offset that are used again at the end.
			var localTimeContext = (AFTimeRange) CheckRelativeConfig(resolvedConfig.Configuration, out reldataRef, out offset, timeContext, context as AFCase, false);

			if (numberOfValues > 0)
			{
				rtnVal = pt.PlotValues(localTimeContext, numberOfValues);

				int cnt = rtnVal.Count;
				// Remove the trailing No Data status value.
				if (cnt > 1)
				{
					// The final plot value is removed only if it is a bad NoData enumeration value
					// and at least one other value remains.
					var value = rtnVal[cnt - 1].Value as AFEnumerationValue;
					if (value != null && value.Value == (int)AFSystemStateCode.NoData && !rtnVal[cnt - 1].IsGood)
					{
						rtnVal.RemoveAt(cnt - 1);
					}
				}
			}
			else if (numberOfValues < 0)
			{
				// Compute an adjusted time range based on the requested number of plot values
				if (numberOfValues == -1)
				{
					// Unlike the summary path, -1 always reads at the end time, but the value is
					// still stamped with the start time.
					AFValue value = GetValueHandleException(context, timeContext.EndTime, inputAttributes);
					AFValues rtn = new AFValues();
					value.Timestamp = timeContext.StartTime;
					rtn.Add(value);
					return rtn;
				}
				
				// The negated count is the positive number of evenly spaced interpolated values.
				rtnVal = pt.InterpolatedValuesByCount(localTimeContext, -numberOfValues, null, false);

			}
			else if (exactTime)
			{
				rtnVal = pt.RecordedValues(localTimeContext, OSIsoft.AF.Data.AFBoundaryType.Inside, null, false, 0);
				AFEnumerationValue noResults = AFEnumerationSet.GetBySystemStateCode(AFSystemStateCode.NoData);

				// If all values are before the start time then add the NoResults
				if (rtnVal.Count == 0 || rtnVal[0].Timestamp > localTimeContext.StartTime)
				{
					AFValue noResultsVal = new AFValue(noResults, localTimeContext.StartTime);
					rtnVal.Insert(0, noResultsVal);
				}

				// If all values are after the end time then add the NoResults
				if (rtnVal[rtnVal.Count - 1].Timestamp < localTimeContext.EndTime)
				{
					// This also runs after the empty case above. An empty result therefore becomes
					// two NoData values, at StartTime and at EndTime, whenever StartTime is
					// earlier than EndTime.
					AFValue noResultsVal = new AFValue(noResults, localTimeContext.EndTime);
					rtnVal.Add(noResultsVal);
				}
			}
			else
			{
				// Interpolated boundaries give values at both ends of the range.
				rtnVal = pt.RecordedValues(localTimeContext, OSIsoft.AF.Data.AFBoundaryType.Interpolated, null, false, 0);
			}

			// Moves the timestamps by the offset that CheckRelativeConfig returned for the shifted
			// range.
			if (reldataRef) { ApplyRelativeTimeToValues(rtnVal, offset); }

			return rtnVal;
		}

		/// <summary>
		/// Overridden: see <see cref="AFDataReference.GetAnnotation" />.
		/// </summary>
		/// <exception cref="System.Security.SecurityException">No equivalent PI Identity exists for the caller on the target PI Server.</exception>
		/// <exception cref="System.InvalidOperationException">Throws an InvalidOperationException if the PIPoint object can't be resolved.</exception> 
		public override object GetAnnotation(AFValue value)
		{
			PIPoint pt;
			UOM destUom;

			// Resolve the single instance
			var resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

			// Retrieve the points and the destination UOM
			if (!resolvedConfig.GetPIPointValidated(out pt, out destUom))
			{
                return null;
			}

			object rtnVal;
			try
			{
				rtnVal = pt.GetAnnotation(value);
			}
			catch (PIPointInvalidException)
			{
				// HandleInvalidPtID replaces resolvedConfig, pt and destUom; a second
				// invalid-point failure on the retry is not caught.
				if (!HandleInvalidPtID(out resolvedConfig, out pt, out destUom))
				{
					return null;
				}
				rtnVal = pt.GetAnnotation(value);
			}

			return rtnVal;
		}

		/// <summary>
		/// Overridden: see <see cref="AFDataReference.SetAnnotation(AFValue, Object)" />.
		/// </summary>
		/// <exception cref="System.Security.SecurityException">No equivalent PI Identity exists for the caller on the target PI Server.</exception>
		/// <exception cref="System.InvalidOperationException">Throws an InvalidOperationException if the PIPoint object can't be resolved.</exception>
		public override void SetAnnotation(AFValue value, object annotation)
		{
			PIPoint pt;
			UOM destUom;

			// Resolve the single instance
			var resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

			// Retrieve the points and the destination UOM
			if (!resolvedConfig.GetPIPointValidated(out pt, out destUom))
			{
				return;
			}

			try
			{
				pt.SetAnnotation(value, annotation);
			}
			catch (PIPointInvalidException)
			{
				// Same single retry as GetAnnotation; if re-resolving fails, the annotation is
				// silently not written.
				if (!HandleInvalidPtID(out resolvedConfig, out pt, out destUom))
				{
					return;
				}
				pt.SetAnnotation(value, annotation);
			}
		}

		/// <summary>
		/// Overridden: see <see cref="AFDataReference.InterpolatedValue(AFTime, AFAttributeList, AFValues)" />.
		/// </summary>
		public override AFValue InterpolatedValue(AFTime time, AFAttributeList inputAttributes, AFValues inputValues)
		{
			// Resolve the single instance
			var resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

			AFValue rtnVal;
			// Without the Simple flag the value comes from GetValue, with no point validation and
			// no retry, and it is re-stamped with the requested time.
			if ((resolvedConfig.Configuration.ConfigurationType & ConfigurationType.Simple) == 0)
			{
				rtnVal = GetValue(null, time, inputAttributes, null);
				rtnVal.Timestamp = time;
				return rtnVal;
			}

			// Retrieve the points and the destination UOM.
			PIPoint pt;
			UOM destUom;
			if (!resolvedConfig.GetPIPointValidated(out pt, out destUom))
			{
                return null;
			}

			bool relativeOverride = (resolvedConfig.Configuration.ConfigurationType & ConfigurationType.Relative) != 0;
			AFTimeSpan offset;
			// The out parameter overwrites relativeOverride, so the flag used below is the one
			// CheckRelativeConfig reports.
			time = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out relativeOverride, out offset, time);

			try
			{
				rtnVal = pt.InterpolatedValue(time);
			}
			catch (PIPointInvalidException)
			{
				if (!HandleInvalidPtID(out resolvedConfig, out pt, out destUom))
				{
					return null;
				}
				rtnVal = pt.InterpolatedValue(time);
			}
			// Moves the timestamp by the offset reported for the shifted time.
			if (relativeOverride) { rtnVal.Timestamp = rtnVal.Timestamp + offset; }

			return rtnVal;
		}

		/// <summary>
		/// Overridden: see <see cref="AFDataReference.RecordedValue(AFTime, AFRetrievalMode, AFAttributeList, AFValues)" />.
		/// </summary>
		public override AFValue RecordedValue(AFTime time, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues inputValues)
		{
			// Resolve the single instance
			var resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

			// Retrieve the points and the destination UOM
			PIPoint pt;
			UOM destUom;
			if (!resolvedConfig.GetPIPointValidated(out pt, out destUom))
			{
                return null;
			}

			bool relativeOverride = (resolvedConfig.Configuration.ConfigurationType & ConfigurationType.Relative) != 0;
			AFTimeSpan offset;
			time = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out relativeOverride, out offset, time);

			AFValue rtnVal = null;

			// Only the combination of AFTime.MaxValue and AtOrBefore is routed to TryGetEOSValue;
			// every other time and mode goes to pt.RecordedValue.
			bool isEOSTime = ((time == AFTime.MaxValue) && (mode == AFRetrievalMode.AtOrBefore));

			try
			{
				if (isEOSTime)
				{
					// The same split is repeated in the retry below.
					rtnVal = TryGetEOSValue(pt);
				}
				else
				{
					rtnVal = pt.RecordedValue(time, mode);				
				}
			}
			catch (PIPointInvalidException)
			{
				if (!HandleInvalidPtID(out resolvedConfig, out pt, out destUom))
				{
					return null;
				}

				if (isEOSTime)
				{
					rtnVal = TryGetEOSValue(pt);
				}
				else
				{
					rtnVal = pt.RecordedValue(time, mode);
				}
			}

			if (relativeOverride) { rtnVal.Timestamp = rtnVal.Timestamp + offset; }

			return rtnVal;
		}

		/// <summary>
		/// Changes each value's timestamp in place by adding the given span; the list itself is not
		/// copied.
		/// </summary>
		private static void ApplyRelativeTimeToValues(AFValues values, AFTimeSpan negatedOffset)
		{
			foreach (var val in values) { val.Timestamp = val.Timestamp + negatedOffset; }
		}
		
		/// <summary>
		/// Overridden: see <see cref="AFDataReference.RecordedValues(AFTimeRange, BoundaryType, string, bool, AFAttributeList, AFValues[], List{AFTime}, int)" />.
		/// </summary>
		public override AFValues RecordedValues(
			AFTimeRange timeRange, 
			OSIsoft.AF.Data.AFBoundaryType boundaryType, 
			string filterExpression, 
			bool includeFilteredValues, 
			AFAttributeList inputAttributes, 
			AFValues[] inputValues,
			List<AFTime> inputTimes,
			int maxCount = 0)
		{
			// Resolve the single instance
			var resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

			// Retrieve the points and the destination UOM
			PIPoint pt;
			UOM destUom;
			if (!resolvedConfig.GetPIPointValidated(out pt, out destUom))
			{
                return null;
			}

			// Convert the string filter to PI Server specific filter string
			string filter = ConvertFilter(pt.Server, filterExpression);

			AFTimeSpan offset;
			
			bool reldataRef = false;
			// The filter is converted before the shift and does not depend on the time range.
			timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out reldataRef, out offset, timeRange);

			AFValues values;
			try
			{
				values = pt.RecordedValues(timeRange, boundaryType, filter, includeFilteredValues, maxCount);
			}
			catch (PIPointInvalidException)
			{
				// The retry reuses the filter converted for the first point's server, not the
				// re-resolved one.
				if (!HandleInvalidPtID(out resolvedConfig, out pt, out destUom))
				{
					return null;
				}
				values = pt.RecordedValues(timeRange, boundaryType, filter, includeFilteredValues, maxCount);
			}
			if (reldataRef) { ApplyRelativeTimeToValues(values, offset); }

			return values;
		}

		/// <summary>
		/// Overridden: see <see cref="AFDataReference.RecordedValuesByCount(AFTime, int, bool, AFBoundaryType, string, bool, AFAttributeList, AFValues[], List{AFTime})" />.
		/// </summary>
		public override AFValues RecordedValuesByCount(
			AFTime startTime, 
			int count, 
			bool forward, 
			OSIsoft.AF.Data.AFBoundaryType boundaryType, 
			string filterExpression, 
			bool includeFilteredValues, 
			AFAttributeList inputAttributes, 
			AFValues[] inputValues,
			List<AFTime> inputTimes)
		{
			// Resolve the single instance
			var resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

			// Retrieve the points and the destination UOM
			PIPoint pt;
			UOM destUom;
			if (!resolvedConfig.GetPIPointValidated(out pt, out destUom))
			{
                return null;
			}

			// Convert the string filter to PI Server specific filter string
			string filter = ConvertFilter(pt.Server, filterExpression);

			bool reldataRef = false;
			AFTimeSpan offset;
			// Only the start time is shifted; count, direction and boundary type pass through
			// unchanged.
			startTime = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out reldataRef, out offset, startTime);

			AFValues values;
			try
			{
				values = pt.RecordedValuesByCount(startTime, count, forward, boundaryType, filter, includeFilteredValues);
			}
			catch (PIPointInvalidException)
			{
				if (!HandleInvalidPtID(out resolvedConfig, out pt, out destUom))
				{
					return null;
				}
				values = pt.RecordedValuesByCount(startTime, count, forward, boundaryType, filter, includeFilteredValues);
			}
			if (reldataRef) { ApplyRelativeTimeToValues(values, offset); }

			return values;
		}

		/// <summary>
		/// Overridden: see <see cref="AFDataReference.RecordedValuesAtTimes(IList{AFTime}, AFRetrievalMode, AFAttributeList, AFValues[])" />.
		/// </summary>
		public override AFValues RecordedValuesAtTimes(
			IList<AFTime> times, 
			AFRetrievalMode mode, 
			AFAttributeList inputAttributes, 
			AFValues[] inputValues)
		{
			var resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

			AFValues rtnVals = null;

			try
			{
				// The Internal method resolves and validates the point itself, so this wrapper
				// only supplies the retry.
				rtnVals = RecordedValuesAtTimesInternal(resolvedConfig, times, mode, inputAttributes, inputValues);
			}
			catch (PIPointInvalidException)
			{
				PIPoint pt;
				UOM destUom;
				// pt and destUom are needed only as out targets; the retry passes the replaced
				// resolvedConfig.
				if (!HandleInvalidPtID(out resolvedConfig, out pt, out destUom))
				{
					return null;
				}
				rtnVals = RecordedValuesAtTimesInternal(resolvedConfig, times, mode, inputAttributes, inputValues);
			}

			return rtnVals;
		}

		/// <summary>
		/// Reads recorded values at the given times, shifting the times when the configuration is
		/// relative. Returns null if the point cannot be validated.
		/// </summary>
		private AFValues RecordedValuesAtTimesInternal(SinglePIPointResolvedConfiguration resolvedConfig, IList<AFTime> inTimes, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues[] inputValues)
		{
			PIPoint pt;
			UOM destUom;
			if (!resolvedConfig.GetPIPointValidated(out pt, out destUom))
			{
                return null;
			}

			AFValues rtnVal = new AFValues();

			bool reldataRef = (resolvedConfig.Configuration.ConfigurationType & ConfigurationType.Relative) != 0;
			AFTimeSpan offset;
			// May clear reldataRef through ref when CheckRelativeConfig reports no relative shift.
			var adjustedTimes = GenerateAdjustedTimes(resolvedConfig, inTimes, ref reldataRef, out offset);

			rtnVal = pt.RecordedValuesAtTimes(adjustedTimes, mode);
			
			if (reldataRef)
			{
				// Restores the caller's times by index, so this relies on the server returning one
				// value per requested time in the same order.
				for (int i = 0; i < rtnVal.Count; i++) { rtnVal[i].Timestamp = inTimes[i]; }
			}

			return rtnVal;
		}

		/// <summary>
		/// Overridden: see <see cref="AFDataReference.PlotValues(AFTimeRange, int, AFAttributeList, AFValues[], List{AFTime})" />.
		/// </summary>
		public override AFValues PlotValues(
			AFTimeRange timeRange, 
			int intervals, 
			AFAttributeList inputAttributes, 
			AFValues[] inputValues,
			List<AFTime> inputTimes)
		{
			// Resolve the single instance
			var resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

			// Retrieve the points and the destination UOM
			PIPoint pt;
			UOM destUom;
			if (!resolvedConfig.GetPIPointValidated(out pt, out destUom))
			{
                return null;
			}

			AFValues rtnVal;

			bool relative = false;
			AFTimeSpan offset;
			timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out relative, out offset, timeRange);

			try
			{
				rtnVal = pt.PlotValues(timeRange, intervals);
			}
			catch (PIPointInvalidException)
			{
				if (!HandleInvalidPtID(out resolvedConfig, out pt, out destUom))
				{
					return null;
				}
				rtnVal = pt.PlotValues(timeRange, intervals);
			}
			
			if (relative)
			{ 
				ApplyRelativeTimeToValues(rtnVal, offset); 
			}

			return rtnVal;
		}

		/// <summary>
		/// Overridden: see <see cref="AFDataReference.InterpolatedValuesByCount(AFTimeRange, int, string, bool, AFAttributeList, AFValues[])" />.
		/// </summary>
		public override AFValues InterpolatedValuesByCount(
			AFTimeRange timeRange, 
			int numberOfValues, 
			string filterExpression, 
			bool includeFilteredValues, 
			AFAttributeList inputAttributes, 
			AFValues[] inputValues)
		{
			// Resolve the single instance
			var resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

			// Retrieve the points and the destination UOM
			PIPoint pt;
			UOM destUom;
			if (!resolvedConfig.GetPIPointValidated(out pt, out destUom))
			{
                return null;
			}

			AFValues rtnVal;
			try
			{
				// In simple case we can natively retrieve the values
				if (resolvedConfig.Configuration.ConfigurationType == ConfigurationType.Simple)
				{
					// Only a configuration equal to Simple alone uses the native count call; any
					// other combination goes through the at-times path.
					rtnVal = pt.InterpolatedValuesByCount(timeRange, numberOfValues,
												 ConvertFilter(pt.Server, filterExpression),
												 includeFilteredValues);
				}
				else
				{
					int count0 = numberOfValues;
					// Guards the subtraction: int.MinValue - 1 would overflow, so that value is
					// passed unchanged.
					if (numberOfValues > int.MinValue)
					{
						count0 = count0 - 1;
					}
					// The raw filter expression is passed on, because
					// InterpolatedValuesAtTimesInternal converts it for the server itself.
					rtnVal = InterpolatedValuesAtTimesInternal(resolvedConfig, GenerateEvenTimestamps(timeRange, count0), filterExpression,
														   includeFilteredValues, inputAttributes, inputValues);
				}
			}
			catch (PIPointInvalidException)
			{
				if (!HandleInvalidPtID(out resolvedConfig, out pt, out destUom))
				{
					return null;
				}

				// In simple case we can natively retrieve the values
				if (resolvedConfig.Configuration.ConfigurationType == ConfigurationType.Simple)
				{
					rtnVal = pt.InterpolatedValuesByCount(timeRange, numberOfValues,
														 ConvertFilter(pt.Server, filterExpression),
														 includeFilteredValues);
				}
				else
				{
					int count0 = numberOfValues;
					if (numberOfValues > int.MinValue)
					{
						count0 = count0 - 1;
					}
					rtnVal = InterpolatedValuesAtTimesInternal(resolvedConfig, GenerateEvenTimestamps(timeRange, count0),
															   filterExpression,
															   includeFilteredValues, inputAttributes, inputValues);
				}
			}

			return rtnVal;
		}

		/// <summary>
		/// Overridden: see <see cref="AFDataReference.InterpolatedValuesAtTimes(IList{AFTime}, string, bool, AFAttributeList, AFValues[])" />.
		/// </summary>
		public override AFValues InterpolatedValuesAtTimes(
			IList<AFTime> times, 
			string filterExpression, 
			bool includeFilteredValues, 
			AFAttributeList inputAttributes, 
			AFValues[] inputValues)
		{
			var resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

			AFValues rtnVals = null;

			try
			{
				rtnVals = InterpolatedValuesAtTimesInternal(resolvedConfig, times, filterExpression, includeFilteredValues, inputAttributes, inputValues);
			}
			catch(PIPointInvalidException)
			{
				PIPoint pt;
				UOM destUom;
				if (!HandleInvalidPtID(out resolvedConfig, out pt, out destUom))
				{
					return null;
				}
				rtnVals = InterpolatedValuesAtTimesInternal(resolvedConfig, times, filterExpression, includeFilteredValues, inputAttributes, inputValues);
			}

			return rtnVals;
		}

		private AFValues InterpolatedValuesAtTimesInternal(
			SinglePIPointResolvedConfiguration resolvedConfig, 
			IList<AFTime> inTimes, 
			string filter, 
			bool includeFilteredValues, 
			AFAttributeList inputAttributes, 
			AFValues[] inputValues)
		{
			SinglePIPointConfiguration spiConfig = resolvedConfig.SinglePIPointConfiguration;

			// Retrieve the points.
			PIPoint pt;
			UOM destUom;
			if (!resolvedConfig.GetPIPointValidated(out pt, out destUom))
			{
                return null;
			}

			// Convert the string filter to PI Server specific filter string
			string pifilter = ConvertFilter(pt.Server, filter);

			// Timestamps are restored afterwards only for relative configurations without either
			// TimeRange relative flag. In the TimeRange cases below, each value already carries
			// the caller's time.
			var adjustTimes = (resolvedConfig.Configuration.ConfigurationType & ConfigurationType.Relative) != 0
				&& ((resolvedConfig.Configuration.ConfigurationType & (ConfigurationType.TimeRangeWithRelativeTime | ConfigurationType.TimeRangeOverrideWithRelativeTime))) == 0;

			AFValues rtnVals = new AFValues();
			AFValues bndryVals = null;

			AFTimeSpan negatedOffset;
			var adjustedTimes = GenerateAdjustedTimes(resolvedConfig, inTimes, ref adjustTimes, out negatedOffset);

			// The masked type is matched against the cases below, and any other combination throws
			// NotSupportedException.
			const ConfigurationType basicConfigurationType = (ConfigurationType)251;
			ConfigurationType currentConfigurationType = resolvedConfig.Configuration.ConfigurationType & basicConfigurationType;
			switch (currentConfigurationType)
			{
				case ConfigurationType.Simple:
					rtnVals = pt.InterpolatedValuesAtTimes(adjustedTimes, pifilter, includeFilteredValues);
					break;

				case ConfigurationType.Archive:
				{
					// Calculate the bounds
					if (spiConfig.TimeMethod == RetrievalType.After && adjustedTimes[adjustedTimes.Count - 1] != AFTime.MaxValue)
					{
						// With the After method, the range is widened by one second past the last
						// time, so the value after it can be found. This step is skipped when that
						// time is AFTime.MaxValue.
						bndryVals = pt.RecordedValues(new AFTimeRange(adjustedTimes[0], AFTime.Parse("+1s", adjustedTimes[adjustedTimes.Count - 1])), OSIsoft.AF.Data.AFBoundaryType.Outside, pifilter, includeFilteredValues, 0);
					}
					else if (spiConfig.TimeMethod == RetrievalType.Before && adjustedTimes[0] != AFTime.MinValue)
					{
						// With the Before method, the range starts one second before the first
						// time, so the value before it can be found. This step is skipped when
						// that time is AFTime.MinValue.
						bndryVals = pt.RecordedValues(new AFTimeRange(AFTime.Parse("-1s", adjustedTimes[0]), adjustedTimes[adjustedTimes.Count - 1]), OSIsoft.AF.Data.AFBoundaryType.Outside, pifilter, includeFilteredValues, 0);
					}
					else
					{
						// Outside boundaries add the values just beyond each end. The list is
						// indexed at 0 and Count - 1, so it must not be empty.
						bndryVals = pt.RecordedValues(new AFTimeRange(adjustedTimes[0], adjustedTimes[adjustedTimes.Count - 1]), OSIsoft.AF.Data.AFBoundaryType.Outside, pifilter, includeFilteredValues, 0);
					}

					// Find the best time match based on configured retrieval method.
					rtnVals = TrimValuesBasedOnMode(adjustedTimes, bndryVals, ConvertRetrievalTypeToAFRetrievalMode(spiConfig.TimeMethod));
				}
				break;

				case ConfigurationType.TimeRangeWithRelativeTime:
				case ConfigurationType.TimeRangeOverrideWithRelativeTime:
					{
						// ReSharper disable once ForCanBeConvertedToForeach
						for (int i = 0; i < inTimes.Count; i++)
						{
							// Each value is read through InterpolatedValue at the caller's
							// unshifted time, which applies the configuration per time.
							if (inputAttributes == null || inputAttributes.Count == 0)
							{
								AFValue val = null;
								try
								{
									val = InterpolatedValue(inTimes[i], null, null);
								}
								catch (Exception e)
								{
									// A failure at one time becomes an error value at that time,
									// and the loop continues for the other times.
									val = new AFValue(e, inTimes[i]);
								}
								rtnVals.Add(val);
							}
							else
							{
								AFValues vals = new AFValues();

								for (int k = 0; k < inputAttributes.Count; k++)
								{
									// Assumes inputValues holds one AFValues per input attribute,
									// with entry i aligned to inTimes[i].
									vals.Add(inputValues[k][i]);
								}

								AFValue val = null;
								try
								{
									val = InterpolatedValue(inTimes[i], inputAttributes, vals);
								}
								catch (Exception e)
								{
									val = new AFValue(e, inTimes[i]);
								}

								rtnVals.Add(val);
							}
						}
						break;
					}

				default:
					// Any masked configuration type other than the four handled cases fails here.
					throw new NotSupportedException();
			}

			if (adjustTimes)
			{
				// Index-based restore, which assumes one result per requested time in the same
				// order.
				for (int i = 0; i < rtnVals.Count; i++)
				{
					rtnVals[i].Timestamp = inTimes[i];
				}
			}

			return rtnVals;
		}

		/// <summary>
		/// Returns the time list to query. When applyRelativeTime is true, the first time is
		/// shifted by CheckRelativeConfig, which may also reset the flag and sets the offset. The
		/// remaining times then go through ApplyRelativeTime with the negated offset. Otherwise the
		/// caller's list is returned as is.
		/// </summary>
		private IList<AFTime> GenerateAdjustedTimes(SinglePIPointResolvedConfiguration resolvedConfig, IList<AFTime> inTimes, ref bool applyRelativeTime, out AFTimeSpan offset )
		{
			IList<AFTime> adjustedTimes = new List<AFTime>();

			offset = AFTimeSpan.Zero;

			if (applyRelativeTime)
			{
				// Reads inTimes[0], so the list must not be empty when a relative shift is
				// requested.
				AFTime adjustedTime = (AFTime) CheckRelativeConfig(resolvedConfig.Configuration, out applyRelativeTime, out offset, inTimes[0]);
				adjustedTimes.Add(adjustedTime);

				// The caller receives the negated offset through the out parameter.
				offset = offset.Negate();

				for (int i = 1; i < inTimes.Count; i++)
				{
					adjustedTimes.Add(ApplyRelativeTime(resolvedConfig.Configuration, inTimes[i], offset));	
				}
			}
			else
			{
				// The same list instance is returned, not a copy.
				adjustedTimes = inTimes;
			}

			return adjustedTimes;
		}
	}
}
