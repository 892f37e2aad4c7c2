using OSIsoft.AF.Time;
using System;
using System.Diagnostics;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Data structure used to data-pipe setup information about the number of events required before and after the event trigger time in order to perform an analysis calculation.
    /// </summary>
    public struct AFInputCountData : IEquatable<AFInputCountData>
    {
        private readonly Int32 _countBefore;
        private readonly Int32 _countAfter;
        private readonly String _timeContext;

        public AFInputCountData(Int32 countBefore, Int32 countAfter, String timeContext = null)
        {
            // Negative counts are clamped, so (-3, 2) stores 0 and 2.
            _countBefore = Math.Max(0, countBefore);
            _countAfter = Math.Max(0, countAfter);
            // Trimming and lowering make " Y " and "y" the same setting for equality and hashing.
            _timeContext = timeContext?.Trim()?.ToLowerInvariant();

            // The time context ends in one of three states: null means relative to the trigger
            // time, empty means undetermined until running, and anything else is a fixed time.
            if (AFAnalysisInputRange.IsNullOrTrigger(_timeContext))
            {
                _timeContext = null;
            }

            // Text that AFTime cannot parse is not rejected here. It is stored as empty, which
            // marks the time as known only while the analysis runs.
            if (_timeContext != null && !AFTime.TryParse(_timeContext, out var time))
            {
                _timeContext = String.Empty;
            }
        }

        /// <summary>
        /// Gets the time context for the event count data.
        /// </summary>
        /// <value>The time context.</value>
        public String TimeContext => _timeContext ?? "*";

        /// <summary>
        /// Gets the number of events required before the event trigger time.
        /// </summary>
        /// <value>The count before the trigger time.</value>
        public Int32 CountBefore => _countBefore;

        /// <summary>
        /// Gets the number of events required after the event trigger time.
        /// </summary>
        /// <value>The count after the trigger time.</value>
        public Int32 CountAfter => _countAfter;

        /// <summary>
        /// Returns a value indicating if the time context is relative to the event trigger time.
        /// </summary>
        public Boolean IsRelativeToTriggerTime => _timeContext == null;

        /// <summary>
        /// Returns a value indicating if the time context cannot be determined 
        /// until the analysis is running (in other words, evaluated by a background analysis).
        /// </summary>
        public Boolean IsTimeContextUndetermined => _timeContext == String.Empty;

        public Boolean Equals(AFInputCountData obj)
        {
            if (Object.ReferenceEquals(obj, null)) return false;
            // Stored contexts are already lowercase, so ignoring case here stays consistent with
            // the hash.
            return
                String.Equals(obj._timeContext, _timeContext, StringComparison.OrdinalIgnoreCase) &&
                obj._countBefore == _countBefore &&
                obj._countAfter == _countAfter;
        }

        /// <summary>
        /// Checks for equality of this object to the given one.
        /// </summary>
        [DebuggerStepThrough]
        public override Boolean Equals(Object obj)
        {
            if (Object.ReferenceEquals(null, obj)) return false;
            return (obj is AFInputCountData) && Equals((AFInputCountData)obj);
        }

        [DebuggerStepThrough]
        public override Int32 GetHashCode()
        {
            // The hash uses TimeContext, which reports null as "*". Equal values always share the
            // same stored context, so they still hash alike.
            return AFSupport.CombineHashCodes((Object)TimeContext, (Object)_countBefore, (Object)_countAfter);
        }

        /// <summary>
        /// Checks if the two given objects are equal.
        /// </summary>
        [DebuggerStepThrough]
        public static Boolean operator ==(AFInputCountData lhs, AFInputCountData rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Checks if the two given objects are not equal.
        /// </summary>
        [DebuggerStepThrough]
        public static Boolean operator !=(AFInputCountData lhs, AFInputCountData rhs)
        {
            return !lhs.Equals(rhs);
        }
    }
}
