using System;
using System.Diagnostics;
using System.Text;
using OSIsoft.AF;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Allows access and manipulation of an AFInputRangeData, a struct containing a start time and an end time.
	/// </summary>
	public struct AFInputRangeData : IEquatable<AFInputRangeData>
	{
		/// <summary>
		/// Null means trigger time, empty means the text did not parse, and anything else is
		/// trimmed, lowercased text that parsed. A default instance has both fields null, so it
		/// counts as a trigger range.
		/// </summary>
		private readonly string _startTime;
		private readonly string _endTime;

		#region "Construction"

		/// <summary>
		/// Initializes a new AFInputRangeData with given StartTime and EndTime
		/// </summary>
		/// <param name="startTime">Desired start time in string format</param>
		/// <param name="endTime">Desired end time in string format</param>
		public AFInputRangeData(string startTime, string endTime)
		{
			// Any number of forms allowed as input
			// standard relative time (could be absolute as well)
			_startTime = startTime?.Trim()?.ToLowerInvariant();
			// Both ends are lowercased here, so equal texts that differ only in case also get
			// equal hash codes.
			_endTime = endTime?.Trim()?.ToLowerInvariant();

			// The trigger test runs on the trimmed, lowercased text. Null input and a trigger
			// marker both end up as null.
			if (AFAnalysisInputRange.IsNullOrTrigger(_startTime))
			{
				_startTime = null;
			}
			else
			{
				// The parsed value is thrown away. Only the original text is kept, not a
				// normalized time.
				if (!AFTime.TryParse(_startTime, out AFTime lTime))
				{
					// Empty is kept apart from null so that an unreadable end is never taken for a
					// trigger.
					_startTime = string.Empty; // Something invalid was entered
				}
			}

			if (AFAnalysisInputRange.IsNullOrTrigger(_endTime))
			{
				_endTime = null;
			}
			else
			{
				if (!AFTime.TryParse(_endTime, out AFTime lTime))
				{
					_endTime = string.Empty; // Something invalid was entered
				}
			}
		}

		/// <summary>
		/// Initializes a new AFInputRangeData with given StartTime and EndTime
		/// </summary>
		/// <param name="startAndEndTime">StartTime in string format, and EndTime is set the same as StartTime in string format</param>
		public AFInputRangeData(string startAndEndTime) : this(startAndEndTime, startAndEndTime)
		{
		}

		#endregion

		#region "Properties"

		/// <summary>
		/// Start time.
		/// </summary>
		public string StartTime => _startTime ?? "*";

		/// <summary>
		/// End time.
		/// </summary>
		public string EndTime => _endTime ?? "*";

		/// <summary>
		/// Range is typically set to "TriggerTime" (a case insensitive string indicating AFInputRangeData of "null").
		/// </summary>
		public bool IsTriggerTime => _startTime == null && _endTime == null;

		/// <summary>
		/// Start time undetermined (the given start time could not be parsed).
		/// </summary>
		public bool IsStartTimeUndetermined => _startTime == string.Empty;

		/// <summary>
		/// End time undetermined (the given end time could not be parsed).
		/// </summary>
		public bool IsEndTimeUndetermined => _endTime == string.Empty;

		/// <summary>
		/// Start time and end time are the same.
		/// </summary>
		public bool IsSingleTime => StartTime.Equals(EndTime);
		#endregion

		#region "method"

		/// <summary>
		/// Provides a simple string representation of object.
		/// </summary>
		/// <returns>string with StartTime and EndTime</returns>
		[DebuggerStepThrough]
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(AFSupport.FormatString("StartTime:{0}", StartTime));
			sb.AppendLine(AFSupport.FormatString("EndTime:{0}", EndTime));
			return sb.ToString();
		}

		#endregion

		#region "Equality Stuff"

		/// <summary>
		/// Determines whether two AFInputRangeData are equal
		/// </summary>
		/// <param name="obj">The other object to compare to</param>
		/// <returns>True if the AFInputRangeData are equal to each other, False otherwise</returns>
		public bool Equals(AFInputRangeData obj)
		{
			if (obj == null)
			{
				return false;
			}

			// Null fields compare equal only to null, so a trigger end never matches an unreadable
			// end.
			StringComparer lComparer = StringComparer.OrdinalIgnoreCase;
			return lComparer.Equals(obj._startTime, this._startTime)
				&& lComparer.Equals(obj._endTime, this._endTime);
		}

		/// <summary>
		/// Determines whether the specified object is considered equal to the current object.
		/// </summary>
		/// <param name="obj">The object compared to the current object.</param>
		/// <returns>True if the object is considered equal to the current object.</returns>
		[DebuggerStepThrough]
		public override bool Equals(object obj)
		{
			// A null or differently typed object gives false without a cast.
			return (obj is AFInputRangeData) && Equals((AFInputRangeData)obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current AFInputRangeData</returns>
		[DebuggerStepThrough]
		public override int GetHashCode()
		{
			// The hash uses the "*" forms of null ends. It relies on the constructor's lowercasing
			// to stay in step with the case-insensitive Equals.
			return AFSupport.CombineHashCodes(this.StartTime, this.EndTime);
		}

		/// <summary>
		/// Equality operator
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public static bool operator ==(AFInputRangeData lhs, AFInputRangeData rhs) => lhs.Equals(rhs);

		/// <summary>
		/// Inequality operator
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public static bool operator !=(AFInputRangeData lhs, AFInputRangeData rhs) => !lhs.Equals(rhs);
		#endregion
	}
} // End of OSIsoft namespace
