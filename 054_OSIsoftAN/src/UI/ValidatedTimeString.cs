/*
 * Holds a time in one of two forms and derives the other on each read. Setting TimeString or
 * DateTime swaps in a new private behavior object, so only the last form set counts. IsValid is
 * just whether the current behavior yields a DateTime. Every set raises notifications for all four
 * dependent properties, and Equals and GetHashCode compare the text with spaces removed and case
 * ignored.
 */
using System;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// A time that is entered either as text or as a <see cref="System.DateTime"/>
    /// and reports whether it can be converted to a valid time.
    /// </summary>
    internal class ValidatedTimeString : ANNotifyPropertyChanged
    {
        /// <summary>
        /// Never null after construction, because both constructors go through a setter; every
        /// property reads through it with no null check.
        /// </summary>
        private ITimeStringBehavior _behavior;

        public ValidatedTimeString(string time)
        {
            TimeString = time;
        }

        public ValidatedTimeString(DateTime time)
        {
            DateTime = time;
        }

        public string TimeString
        {
            get
            {
                return _behavior.TimeString;
            }
            set
            {
                // Replaces any DateTime set earlier. The text is kept as given and parsed again on
                // each DateTime read, which is why DateTime, IsValid and the flag below are all
                // notified.
                _behavior = new StringBehavior(value);
                OnPropertyChanged(nameof(TimeString));
                OnPropertyChanged(nameof(DateTime));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsInvalidAndTimeStringNotNull));
            }
        }

        public DateTime? DateTime
        {
            get
            {
                return _behavior.DateTime;
            }
            // Only this assembly can set a DateTime directly. Setting null is allowed: TimeString
            // then becomes empty and IsValid becomes false.
            internal set
            {
                _behavior = new DateTimeBehavior(value);
                OnPropertyChanged(nameof(TimeString));
                OnPropertyChanged(nameof(DateTime));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsInvalidAndTimeStringNotNull));
            }
        }

        public bool IsValid
        {
            get { return DateTime.HasValue; }
        }

        public bool IsInvalidAndTimeStringNotNull
        {
            // For an empty entry, IsValid is false but this is false too, so nothing is flagged.
            // Text rejected by TryParse gives true.
            get { return !IsValid && !string.IsNullOrEmpty(TimeString); }
        }

        public override bool Equals(object obj)
        {
            var other = obj as ValidatedTimeString;
            if (other == null)
            {
                return false;
            }

            // Strips spaces and compares with current-culture case folding, so "T - 1d" and "t-1D"
            // match when their IsValid values also match. The DateTime values are never compared
            // directly.
            var thisTime = (TimeString ?? string.Empty).Replace(" ", string.Empty);
            var otherTime = (other.TimeString ?? string.Empty).Replace(" ", string.Empty);
            return IsValid == other.IsValid && string.Compare(thisTime, otherTime, true) == 0;
        }

        public override string ToString()
        {
            // Returns null for an instance built from a null string, but an empty string for a
            // DateTime instance that holds no value.
            return TimeString;
        }

        public override int GetHashCode()
        {
            var thisTime = (TimeString ?? string.Empty).Replace(" ", string.Empty);
            // Uses the same space stripping and current-culture case-insensitive rule as Equals,
            // so equal instances hash alike.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(thisTime);
        }

        /// <summary>
        /// Keeps the entered text and parses it on demand.
        /// </summary>
        private class StringBehavior : ITimeStringBehavior
        {
            private string _timeString;

            public StringBehavior(string timeString)
            {
                _timeString = timeString;
            }

            public string TimeString
            {
                get { return _timeString; }
            }

            public DateTime? DateTime
            {
                get
                {
                    DateTime? parsedTime;
                    // The bool returned by TryParse is discarded and the out value is returned as
                    // is; nothing is cached, so every read parses again.
                    ANTimeConversionHelper.TryParse(TimeString, out parsedTime);
                    return parsedTime;
                }
            }
        }

        /// <summary>
        /// Keeps a time value and formats it on demand.
        /// </summary>
        private class DateTimeBehavior : ITimeStringBehavior
        {
            private DateTime? _dateTime;

            public DateTimeBehavior(DateTime? dateTime)
            {
                _dateTime = dateTime;
            }

            public string TimeString
            {
                get
                {
                    // A missing value gives empty text rather than null, so
                    // IsInvalidAndTimeStringNotNull stays false for it.
                    if (!_dateTime.HasValue)
                    {
                        return string.Empty;
                    }

                    return ANTimeConversionHelper.DateTimeToString(_dateTime.Value);
                }
            }

            public DateTime? DateTime
            {
                get { return _dateTime; }
            }
        }
    }
}
