namespace OSIsoft.AF.Time
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using OSIsoft.AF;
    using OSIsoft.AF.PI;

    /// <summary>
    /// The AF time rule's trigger event.
    /// </summary>
    public sealed class AFTimeRuleEvent : IAFTimePeriod, IComparable, IComparable<AFTimeRuleEvent>, IEquatable<AFTimeRuleEvent>
    {
        /// <summary>
        /// Start and end change only through the constructors and the two Set methods. Equality,
        /// the hash code and the sort order all come from these two fields, so changing them while
        /// the event sits in a hash set, dictionary or sorted list leaves it in the wrong place.
        /// </summary>
        private AFTime _startTime;
        private AFTime _endTime;
        /// <summary>
        /// Every constructor except the three-argument one keeps this empty list. That one replaces
        /// it with a list holding exactly one entry.
        /// </summary>
        private List<object> _additionalInfo = new List<object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRuleEvent"/> class.
        /// </summary>
        public AFTimeRuleEvent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRuleEvent"/> class.
        /// </summary>
        /// <param name="startTime">Start time.</param>
        public AFTimeRuleEvent(AFTime startTime)
        {
            // A single time gives a zero-length event: start and end are equal and Duration is
            // zero.
            this._startTime = startTime;
            this._endTime = startTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRuleEvent"/> class.
        /// </summary>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        public AFTimeRuleEvent(AFTime startTime, AFTime endTime)
        {
            this._startTime = startTime;
            this._endTime = endTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRuleEvent"/> class.
        /// </summary>
        /// <param name="timePeriod">Time period.</param>
        public AFTimeRuleEvent(IAFTimePeriod timePeriod)
        {
            // A null period is accepted and leaves both times at the AFTime default instead of
            // throwing.
            if (timePeriod != null)
            {
                this._startTime = timePeriod.StartTime;
                this._endTime = timePeriod.EndTime;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRuleEvent"/> class.
        /// </summary>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        /// <param name="additionalInfo">Additional information.</param>
        public AFTimeRuleEvent(AFTime startTime, AFTime endTime, object additionalInfo)
        {
            this._startTime = startTime;
            this._endTime = endTime;
            // Additional Info can be anything
            this._additionalInfo = new List<object>();
            // The item is added even when it is null, so AdditionalInfo then has a count of one.
            this._additionalInfo.Add(additionalInfo);
        }

        /// <summary>
        /// The start time of the <see cref="AFTimeRuleEvent"/> object.
        /// </summary>
        public AFTime StartTime
        {
            [DebuggerStepThrough]
            get
            {
                return this._startTime;
            }
        }

        /// <summary>
        /// The end time of the <see cref="AFTimeRuleEvent"/> object.
        /// </summary>
        public AFTime EndTime
        {
            [DebuggerStepThrough]
            get
            {
                return this._endTime;
            }
        }

        /// <summary>
        /// The time range of the <see cref="AFTimeRuleEvent"/> object.
        /// </summary>
        public AFTimeRange TimeRange
        {
            [DebuggerStepThrough]
            get
            {
                // A new struct is built on every read, so changing the returned value does not
                // alter this event.
                return new AFTimeRange(this.StartTime, this.EndTime);
            }
        }

        /// <summary>
        /// The duration of the <see cref="AFTimeRuleEvent"/> object.
        /// </summary>
        public AFTimeSpan Duration
        {
            [DebuggerStepThrough]
            get
            {
                // Not clamped: when the end is before the start, the span is negative.
                return new AFTimeSpan(this.EndTime.UtcTime - this.StartTime.UtcTime);
            }
        }

        /// <summary>
        /// Set the start time of this <see cref="AFTimeRuleEvent"/> object
        /// </summary>
        /// <param name="startTime">The start time of the trigger event</param>
        public void SetStartTime(object startTime)
        {
            // Accepts any value AFTime.ResolveTime accepts. The end time is left as it was, so
            // after this call an event can end before it starts.
            this._startTime = AFTime.ResolveTime(startTime, AFTime.MaxValue);
        }

        /// <summary>
        /// Sets the end time of this <see cref="AFTimeRuleEvent"/> object.
        /// </summary>
        /// <param name="endTime">The end time of the trigger event</param>
        public void SetEndTime(object endTime)
        {
            // Same as SetStartTime. The start is not revisited, so no order between start and end
            // is kept.
            this._endTime = AFTime.ResolveTime(endTime, AFTime.MaxValue);
        }

        /// <summary>
        /// The object's additional information.
        /// </summary>
        public List<object> AdditionalInfo
        {
            get
            {
                // The live list is returned, not a copy, and callers add to it directly. Its
                // content plays no part in Equals, GetHashCode or CompareTo.
                return this._additionalInfo;
            }
        }

        #region IComparable implementation

        /// <summary>
        /// Comparates two AFTimeRuleEvent objects by their times.
        /// </summary>
        /// <param name="obj">AFTimeRuleEvent to be compared to.</param>
        /// <returns>
        ///     Less than zero if this object is &lt; obj,
        ///     zero if this object is == obj,
        ///     greater than zero if this object is &gt; obj</returns>
        public int CompareTo(object obj)
        {
            // null is always smaller than anything else
            if (obj == null)
            {
                return 1;
            }

            // Types outside this class's hierarchy throw ArgumentException instead of being
            // compared.
            if (this.GetType() != obj.GetType() && !this.GetType().IsSubclassOf(obj.GetType()) && !obj.GetType().IsSubclassOf(this.GetType()))
            {
                throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), this.GetType()), "obj");
            }

            return this.CompareTo(obj as AFTimeRuleEvent);
        }

        /// <summary>
        /// Comparates two AFTimeRuleEvent objects by their times.
        /// </summary>
        /// <param name="obj">AFTimeRuleEvent to be compared to.</param>
        /// <returns>
        ///     Less than zero if this object is &lt; obj,
        ///     zero if this object is == obj,
        ///     greater than zero if this object is &gt; obj</returns>
        public int CompareTo(AFTimeRuleEvent obj)
        {
            // null is always smaller than anything else
            if (obj == null)
            {
                return 1;
            }

            // Events are ordered by start time first, and the end time only breaks ties. For
            // example, [1:00, 3:00] sorts before [2:00, 2:30], and [1:00, 2:00] sorts before
            // [1:00, 3:00].
            int result = this.StartTime.CompareTo(obj.StartTime);
            if (result == 0)
            {
                result = this.EndTime.CompareTo(obj.EndTime);
            }

            return result;
        }
        #endregion IComparable implementation

        #region Equality

        /// <summary>
        /// Determines whether the given AFTimeRuleEvent instance is equal to the current instance.
        /// </summary>
        /// <param name="obj">
        /// The AFTimeRuleEvent instance to be compared with the current instance.</param>
        /// <returns>
        /// True if specified AFTimeRuleEvent objects are equal, otherwise false.
        /// </returns>
        [DebuggerStepThrough]
        public bool Equals(AFTimeRuleEvent obj)
        {
            // Only the two times count, so two events with different AdditionalInfo are equal.
            return obj != null && obj.StartTime == this.StartTime && obj.EndTime == this._endTime;
        }

        /// <summary>
        /// Determines whether the given AFTimeRuleEvent instance is equal to the current instance.
        /// </summary>
        /// <param name="obj">
        /// The AFTimeRuleEvent instance to be compared with the current instance.</param>
        /// <returns>
        /// True if specified AFTimeRuleEvent objects are equal, otherwise false.
        /// </returns>
        [DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            return this.Equals(obj as AFTimeRuleEvent);
        }

        /// <summary>
        /// Serves as a hash function for AFTimeRuleEvent type.
        /// </summary>
        /// <returns>A hash code for the current AFTimeRuleEvent.</returns>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // Built from the same two times as Equals, so equal events hash alike.
            return AFSupport.CombineHashCodes(this.StartTime.GetHashCode(), this.EndTime.GetHashCode());
        }

        /// <summary>
        /// Determines whether the specified AFTimeRuleEvent instances are considered equal.
        /// </summary>
        /// <param name="lhs">The left-hand side (i.e. first) AFTimeRuleEvent instance to be compared.</param>
        /// <param name="rhs">The right-hand side (i.e. second) AFTimeRuleEvent instance to be compared.</param>
        /// <returns>
        /// True if the specified AFTimeRuleEvent instances are equal, otherwise false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator ==(AFTimeRuleEvent lhs, AFTimeRuleEvent rhs)
        {
            // If the left side is null, equal only when the right side is null too.
            if ((object)lhs == null)
            {
                // null == null is true, and null never equals an event.
                return (object)rhs == null;
            }

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Determines whether two specified AFTimeRuleEvent instances are considered to be unequal.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) AFTimeRuleEvent instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) AFTimeRuleEvent instance to be compared.
        /// </param>
        /// <returns>
        /// True if lhs and rhs are not equal; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator !=(AFTimeRuleEvent lhs, AFTimeRuleEvent rhs)
        {
            if ((object)lhs == null)
            {
                return (object)rhs != null;
            }

            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Determines whether the AFTimeRuleEvent instance on the left side is less than
        /// the AFTimeRuleEvent instance on the right side.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) AFTimeRuleEvent instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) AFTimeRuleEvent instance to be compared.
        /// </param>
        /// <returns>
        /// True if lhs is less than the rhs instance; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator <(AFTimeRuleEvent lhs, AFTimeRuleEvent rhs)
        {
            // Null sorts before any event, which matches CompareTo returning 1 for a null
            // argument.
            if ((object)lhs == null)
            {
                return (object)rhs != null;
            }

            return lhs.CompareTo(rhs) < 0;
        }

        /// <summary>
        /// Determines whether the AFTimeRuleEvent instance on the left side is less than or equal to
        /// the AFTimeRuleEvent instance on the right side.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) AFTimeRuleEvent instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) AFTimeRuleEvent instance to be compared.
        /// </param>
        /// <returns>
        /// True if lhs is less than or equal to the rhs instance; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator <=(AFTimeRuleEvent lhs, AFTimeRuleEvent rhs)
        {
            // Null is less than or equal to everything, including null.
            if ((object)lhs == null)
            {
                // nulls are less than everything else
                return true;
            }

            return lhs.CompareTo(rhs) <= 0;
        }

        /// <summary>
        /// Determines whether the AFTimeRuleEvent instance on the left side is greater than
        /// the AFTimeRuleEvent instance on the right side.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) AFTimeRuleEvent instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) AFTimeRuleEvent instance to be compared.
        /// </param>
        /// <returns>
        /// True if lhs is greater than the rhs instance; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator >(AFTimeRuleEvent lhs, AFTimeRuleEvent rhs)
        {
            if ((object)lhs == null)
            {
                // Null is never greater than anything.
                return false;
            }

            return lhs.CompareTo(rhs) > 0;
        }

        /// <summary>
        /// Determines whether the AFTimeRuleEvent instance on the left side is greater than or equal to
        /// the AFTimeRuleEvent instance on the right side.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) AFTimeRuleEvent instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) AFTimeRuleEvent instance to be compared.
        /// </param>
        /// <returns>
        /// True if lhs is greater than or equal to the rhs instance; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator >=(AFTimeRuleEvent lhs, AFTimeRuleEvent rhs)
        {
            if ((object)lhs == null)
            {
                // Null is greater than or equal only to null.
                return (object)rhs == null;
            }

            return lhs.CompareTo(rhs) >= 0;
        }
        #endregion Equality

        #region ToString

        /// <summary>
        /// Get printable formatted string of the AFTimeRuleEvent
        /// </summary>
        /// <returns>The formatted string</returns>
        public override string ToString()
        {
            // Delegates to AFTimeRange, so the text shows both times in local time.
            return this.TimeRange.ToString();
        }
        #endregion ToString
    }
}
