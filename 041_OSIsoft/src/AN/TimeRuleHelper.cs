using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using System;
using System.Collections;
using System.Linq;

namespace OSIsoft.AN
{
	#region Helper

	internal static class TimeRuleHelper
	{
		private const int CycleLookupCount = 10;

		#region Get Previous Execution Time

		/// <summary>
		/// Finds the latest time at or before (or strictly before) startTime that the time rule
		/// would have run. Only periodic and natural rules are handled; a null rule, any other rule
		/// type, or a failed lookup yields startTime itself.
		/// </summary>
		public static AFTime GetPreviousExecutionTime(AFTimeRule timeRule, AFTime startTime, TimeRuleRetrievalMode retrievalMode, AFAnalysisRuleConfiguration analysisRuleConfiguration = null)
		{
			AFTime? result = null;

			if (timeRule != null)
			{
				if (timeRule.PlugIn.ID == Constants.TimeRuleIDs.Periodic)
				{
					result = GetPreviousExecutionTimePeriodic(timeRule, startTime, retrievalMode);
				}
				else if (timeRule.PlugIn.ID == Constants.TimeRuleIDs.Natural)
				{
					result = GetPreviousExecutionTimeNatural(timeRule, analysisRuleConfiguration, startTime, retrievalMode);
				}
			}

			// if natural or periodic value couldn't be determined, return start time
			return result ?? startTime;
		}

		private static AFTime? GetPreviousExecutionTimePeriodic(AFTimeRule timeRule, AFTime startTime, TimeRuleRetrievalMode retrievalMode)
		{
			try
			{
				// Periods that are zero, negative, longer than one day or unreadable are rejected,
				// so no cycle walk is attempted.
				if (!timeRule.TryGetCharacteristicPeriod(out TimeSpan period))
				{
					return default;
				}

				// jump back to end of last cycle
				AFTime execTime = timeRule.GetNextEvent(startTime).EndTime - period;

				// walk back few cycles till we find the exec time
				for (int i = CycleLookupCount; i > default(int); i--)
				{
					// at or before mode
					if (retrievalMode == TimeRuleRetrievalMode.AtOrBefore)
					{
						if (execTime <= startTime)
						{
							return execTime;
						}
					}
					// before mode
					else if (retrievalMode == TimeRuleRetrievalMode.Before)
					{
						if (execTime < startTime)
						{
							return execTime;
						}
					}

					execTime -= period;
				}

				// value couldn't be determined
				return default;
			}
			catch (Exception ex)
			{
				ANTrace.TraceError(ex);
				return default;
			}
		}

		private static AFTime? GetPreviousExecutionTimeNatural(AFTimeRule timeRule, AFAnalysisRuleConfiguration analysisRuleConfiguration, AFTime startTime, TimeRuleRetrievalMode retrievalMode)
		{
			// MinValue marks that no triggering value was found; the caller turns it into null so
			// startTime is used instead.
			AFTime exectime = AFTime.MinValue;
			System.Collections.Generic.IEnumerable<IAFAttribute> triggeringInputs;
			try
			{
				// call 'GetTriggeringInputs(AFTimeRule timeRule, AFAnalysisRuleConfiguration analysisRuleConfiguration = null) using reflection (method defined as "internal" & "dynamic" causes issues)
				triggeringInputs = ((dynamic)timeRule).GetType().GetMethod("GetTriggeringInputs", new Type[] { typeof(AFTimeRule), typeof(AFAnalysisRuleConfiguration) }).Invoke(timeRule, new object[] { timeRule, analysisRuleConfiguration });
			}
			catch (Exception ex)
			{
				ANTrace.TraceError(ex);
				return default;
			}

			GetExecutionTime(ref startTime, retrievalMode, ref exectime, triggeringInputs);
			if (exectime == AFTime.MinValue)
			{
				return default;
			}
			return exectime;
		}

		/// <summary>
		/// Sets exectime to the newest usable recorded timestamp among the triggering inputs,
		/// leaving it unchanged when none qualifies.
		/// </summary>
		private static void GetExecutionTime(ref AFTime startTime, TimeRuleRetrievalMode retrievalMode, ref AFTime exectime, System.Collections.Generic.IEnumerable<IAFAttribute> triggeringInputs)
		{
			// Only concrete AFAttribute inputs can be put in the list; other IAFAttribute
			// implementations are dropped silently.
			AFAttributeList attribList = new AFAttributeList(triggeringInputs.OfType<AFAttribute>());

			// default is before mode -> Before (exclusive)
			AFRetrievalMode mode = AFRetrievalMode.Before;
			if (retrievalMode == TimeRuleRetrievalMode.AtOrBefore)
			{
				// at or before mode -> AtOrBefore (inclusive)
				mode = AFRetrievalMode.AtOrBefore;
			}

			foreach (AFValue val in attribList.Data.RecordedValue(startTime, mode))
			{
				// ignore system state '248' as it implies a snapshot eval
				// fix for EV-1374
				if (val.Value is AFEnumerationValue enumValue &&
					enumValue.EnumerationSet == AFEnumerationSet.SystemStateSet &&
					enumValue.Value == 248)
				{
					continue;
				}

				// ignore exceptions and older values
				if (!(val.Value is Exception) && val.Timestamp > exectime)
				{
					exectime = val.Timestamp;
				}
			}
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// The analysis's own time rule wins over its template's; null when neither exists.
		/// </summary>
		public static AFTimeRule GetTimeRule(AFAnalysisRule analysisRule)
		{
			if (analysisRule.Analysis != null)
			{
				return analysisRule.Analysis.TimeRule;
			}
			else if (analysisRule.AnalysisTemplate != null)
			{
				return analysisRule.AnalysisTemplate.TimeRule;
			}
			return null;
		}

		public static bool TryGetCharacteristicPeriod(this AFTimeRule timeRule, out TimeSpan period)
		{
			// AFTimeRule.CharacteristicPeriod can throw exception if ...
			// a. TimeRule is not Periodic type.
			// b. SignalCharacteristic plugin doesn't exit in SignalCharacteristics subdirectory of the plugins folder.
			try
			{
				// The call is made late-bound so that every failure, including a missing method,
				// is swallowed by the catch below.
				TimeSpan? charPeriod = (TimeSpan?)((dynamic)timeRule).GetCharacteristicPeriod();

				if (charPeriod != null && charPeriod > TimeSpan.Zero && charPeriod <= TimeSpan.FromDays(1))
				{
					period = charPeriod.Value;
					return true;
				}
			}
			catch { }

			period = TimeSpan.Zero;
			return false;
		}

		#endregion
	}

	#endregion
}
