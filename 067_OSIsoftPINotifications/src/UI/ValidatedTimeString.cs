/*
 * Holds a time either as text typed by the user or as a DateTime, and reports whether it resolves
 * to a valid time. The last setter used decides which form is stored: each setter swaps in a
 * StringBehavior or a DateTimeBehavior, and the other form is derived from it when read. Both
 * setters raise change notifications for all four dependent properties, so bindings on the text,
 * the parsed value and the two validity flags refresh together. Equality and hash codes compare
 * the text with spaces removed and case ignored.
 */
using OSIsoft.AF.Notification;
using OSIsoft.AN;
using System;

namespace OSIsoft.PINotifications.UI
{
    public class ValidatedTimeString : ANNotifyPropertyChanged
    {
        /// <summary>
        /// The only state behind both getters; every set replaces it with a new object instead of
        /// changing it.
        /// </summary>
        ITimeStringBehavior _behavior;

        public ValidatedTimeString(string time)
        {
            this.TimeString = time;
        }

        public ValidatedTimeString(DateTime time)
        {
            this.DateTime = time;
        }

        public string TimeString
        {
            get
            {
                // Text from a StringBehavior comes back exactly as it was set; text from a
                // DateTimeBehavior is formatted by ANTimeConversionHelper.
                return _behavior.TimeString;
            }
            set
            {
                _behavior = new StringBehavior(value);
                OnPropertyChanged("TimeString");
                OnPropertyChanged("DateTime");
                OnPropertyChanged("IsValid");
                OnPropertyChanged("IsInvalidAndTimeStringNotNull");
            }
        }

        public DateTime? DateTime
        {
            get
            {
                return _behavior.DateTime;
            }
            // Only code in the same assembly can store a DateTime directly; other callers go
            // through TimeString.
            internal set
            {
                _behavior = new DateTimeBehavior(value);
                OnPropertyChanged("TimeString");
                OnPropertyChanged("DateTime");
                OnPropertyChanged("IsValid");
                OnPropertyChanged("IsInvalidAndTimeStringNotNull");
            }
        }

        public bool IsValid
        {
            get
            {
                // For text, this means the text parses to a time; for an instance built from a
                // DateTime, it means a value was given.
                return this.DateTime.HasValue;
            }
        }

        public bool IsInvalidAndTimeStringNotNull
        {
            get
            {
                // Empty text is not reported as invalid, so an untouched field is not flagged. For
                // example, "" gives false, while text that fails to parse gives true.
                return (!IsValid && !string.IsNullOrEmpty(TimeString));
            }
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// True if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            ValidatedTimeString vts = obj as ValidatedTimeString;
            if (vts == null)
                return false;

            // Spaces are removed from both sides, and the validity flags must also match. For
            // example, "y + 1h" and "Y+1H" both become "y+1h" once case is ignored, so they
            // compare equal.
            string s1 = this.TimeString.Replace(" ", string.Empty);
            string s2 = vts.TimeString.Replace(" ", string.Empty);

            return (this.IsValid == vts.IsValid)
                && (string.Compare(s1, s2, true) == 0);
        }

        public override string ToString()
        {
            return this.TimeString;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current object.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the text as Equals compares it: spaces removed and case ignored.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(this.TimeString.Replace(" ", string.Empty));
        }

        /// <summary>
        /// Parses the text again on every DateTime read instead of caching the result; only the out
        /// value of TryParse is used, not its return value.
        /// </summary>
        class StringBehavior : ITimeStringBehavior
        {
            string _timeString;

            public StringBehavior(string timeString)
            {
                _timeString = timeString;
            }

            public string TimeString
            {
                get
                {
                    return _timeString;
                }
            }

            public DateTime? DateTime
            {
                get
                {
                    DateTime? dateTime;
                    ANTimeConversionHelper.TryParse(this.TimeString, out dateTime);
                    return dateTime;
                }
            }
        }

        class DateTimeBehavior : ITimeStringBehavior
        {
            DateTime? _dateTime;

            public DateTimeBehavior(DateTime? dateTime)
            {
                _dateTime = dateTime;
            }

            public string TimeString
            {
                get
                {
                    // A null date gives empty text, which keeps IsInvalidAndTimeStringNotNull
                    // false.
                    if (!_dateTime.HasValue)
                        return string.Empty;
                    else
                        return ANTimeConversionHelper.DateTimeToString(_dateTime.Value);
                }
            }

            public DateTime? DateTime
            {
                get
                {
                    return _dateTime;
                }
            }
        }
    }
}
