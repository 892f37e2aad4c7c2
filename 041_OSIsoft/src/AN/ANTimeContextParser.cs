using OSIsoft.AF.Time;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace OSIsoft.AN
{
	/// <summary>
	/// Provides information on how a time is specified in an output mapping.
	/// </summary>
	internal static class ANTimeContextParser
	{
		#region Fields

		// string constants used in state based analysis mode.

		public static readonly string ExecutionTime = "ExecutionTime";
		public static readonly string VariableTimeStr = "Variable:";
		private static readonly TimeSpan RegexTimeout = TimeSpan.FromMilliseconds(500);

		#endregion

		#region Static Methods

		/// <summary>
		/// Parses a string into ANTimeBasis value.
		/// </summary>
		public static ANTimeContext GetTimeContext(string timeString)
		{
			// Null, blank and "*" all mean trigger time.
			if (timeString == null)
			{
				return ANTimeContext.TriggerTime;
			}

			timeString = timeString.Trim();
			if (string.IsNullOrEmpty(timeString))
			{
				return ANTimeContext.TriggerTime;
			}

			if ("*".Equals(timeString))
			{
				// '*' is a special case. It is accepted as triggertime even though it doesn't pass AFTime validation.
				return ANTimeContext.TriggerTime;
			}

			if (ExecutionTime.Equals(timeString, StringComparison.OrdinalIgnoreCase))
			{
				return ANTimeContext.ExecutionTime;
			}

			// The "Variable:" prefix is tested before AFTime parsing because such strings are not
			// valid time expressions.
			if (TryGetOutputTimeFromVariableOverride(timeString, out _))
			{
				return ANTimeContext.Dynamic;
			}

			// Every case past this point is a parseable AFTime expression.
			if (!AFTime.TryParse(timeString, out _))
			{
				return ANTimeContext.Invalid;
			}

			try
			{
				// check if its a fixed past or future offset
				if (Regex.IsMatch(timeString, @"^(\*?\s*\-)", RegexOptions.IgnoreCase, RegexTimeout))
				{
					return ANTimeContext.FixedNegativeOffset;
				}

				// can encounter a period following an absolute time and reference time
				if (Regex.IsMatch(timeString, @"^(\*?\s*\+)|^\*\s*\d", RegexOptions.IgnoreCase, RegexTimeout))
				{
					return ANTimeContext.FixedPositiveOffset;
				}

				// check if its past or present variable time type with possible negative offset
				if (Regex.IsMatch(timeString, @"^(t\s*(\-.*)?)$|^(y\s*(\-.*)?)$", RegexOptions.IgnoreCase, RegexTimeout))
				{
					return ANTimeContext.VariableNegativeOffset;
				}
			}
			catch (RegexMatchTimeoutException)
			{
				// A match that times out is treated as an ambiguous but valid time instead of
				// failing.
				return ANTimeContext.ValidOtherTime;
			}

			return ANTimeContext.ValidOtherTime;
		}

		/// <summary>
		/// Indicates if it is a valid anytime.
		/// </summary>
		public static bool IsValid(this ANTimeContext timeContext)
		{
			return timeContext != ANTimeContext.Invalid;
		}

		/// <summary>
		/// Indicates if it is a trigger time.
		/// </summary>
		public static bool IsTriggerTime(this ANTimeContext timeContext)
		{
			return timeContext == ANTimeContext.TriggerTime;
		}

		/// <summary>
		/// Indicates if it is a dynamic time.
		/// </summary>
		public static bool IsDynamicTime(this ANTimeContext timeContext)
		{
			return timeContext == ANTimeContext.Dynamic;
		}

		/// <summary>
		/// Indicates if it is an execution time.
		/// </summary>
		public static bool IsExecutionTime(this ANTimeContext timeContext)
		{
			return timeContext == ANTimeContext.ExecutionTime;
		}

		/// <summary>
		/// Indicates if it is a trigger time or execution time or past fixed negative offset time or variableNegative offset time.
		/// </summary>
		public static bool IsPastOrPresent(this ANTimeContext timeContext)
		{
			return timeContext == ANTimeContext.TriggerTime ||
					timeContext == ANTimeContext.ExecutionTime ||
						timeContext == ANTimeContext.FixedNegativeOffset ||
							timeContext == ANTimeContext.VariableNegativeOffset;
		}

		/// <summary>
		/// Indicates if it is a future fixed offset time.
		/// </summary>
		public static bool IsFuture(this ANTimeContext timeContext)
		{
			return timeContext == ANTimeContext.FixedPositiveOffset;
		}

		/// <summary>
		/// Indicates if it is future or ambiguous (can be past or future) time.
		/// </summary>
		public static bool IsFutureAmbiguous(this ANTimeContext timeContext)
		{
			return timeContext == ANTimeContext.ValidOtherTime;
		}

		/// <summary>
		/// Indicates if it is future or ambiguous (can be past or future) time, and doesn't have any offset.
		/// </summary>
		public static bool IsFutureAmbiguousOrVariablePastOffset(this ANTimeContext timeContext)
		{
			return timeContext == ANTimeContext.ValidOtherTime ||
				timeContext == ANTimeContext.VariableNegativeOffset;
		}

		/// <summary>
		/// Validates whether given non-relative time instances are increasing with year.
		/// </summary>
		/// <param name="timeString">time string to be validated for monotonically increasing.</param>
		public static bool IsMonotonicallyIncreasing(string timeString)
		{
			const int daysInLeapYear = 366;
			var start = new AFTime("t");

			// this extra condition check is needed maintain consistency between Timeformatconvertor and AFAttributeOutputTime class.
			// while, validating the timeformat string (while user defines the output mapping)
			// it throws exception with below error message (i.e. this is not monotonically increasing statement, since today and tomorrow produces same result.)
			// whereas, it just shows disclaimer the tool-tip for the same scenario, it doesn't produces exception.
			if (GetTimeContext(timeString) != ANTimeContext.ValidOtherTime)
			{
				// render current timestring without validations
				return true;
			}

			if (!AFTime.TryParse(timeString, start, out AFTime prevDateTime))
			{
				// first 'Now' point is not parsable
				return false;
			}

			// validate next 366 days in advance
			var testcases = Enumerable.Range(1, daysInLeapYear).Select(i => start + TimeSpan.FromDays(i)); // incremental by single day, along with regards to leap-year

			foreach (var cycletime in testcases)
			{
				if (!AFTime.TryParse(timeString, cycletime, out AFTime newDateTime) || // parsing of timestring has failed at this cycletime
					newDateTime < prevDateTime)                                        // newtime is before than earlierone, and this is not allowed behavior
				{
					return false;
				}

				prevDateTime = newDateTime;
			}

			return true;
		}

		/// <summary>
		/// Returns true if given time string is dynamic output string otherwise false.
		/// </summary>
		/// <param name="timeString">timestring metadata which is to be evaluated.</param>
		/// <param name="outputTime"></param>
		public static bool TryGetOutputTimeFromVariableOverride(string timeString, out string outputTime)
		{
			outputTime = string.Empty;
			// Whitespace-only input is rejected, but the prefix test below uses the untrimmed
			// string, so leading spaces make the match fail.
			if ((timeString?.Trim().Length ?? 0) < VariableTimeStr.Length)
			{
				return false;
			}

			if (timeString.Substring(0, VariableTimeStr.Length).Equals(VariableTimeStr, StringComparison.InvariantCultureIgnoreCase))
			{
				// The remainder is returned as is and is not trimmed. The bare prefix "Variable:"
				// returns false even though the prefix matched.
				outputTime = timeString.Substring(VariableTimeStr.Length);

				// "Variable:"
				// this should break evaluation, since there is no test case eligibility testcase for this.
				if (string.IsNullOrEmpty(outputTime))
				{
					return false;
				}

				return true;
			}

			return false;
		}

		public static string FormVariableOutputTimeOverride(string outputTime)
		{
			return $"{VariableTimeStr}{outputTime}";
		}

		#endregion
	}
}
