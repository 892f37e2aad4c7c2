/*
 * WPF converter between time values and display strings. Convert reduces the input to a DateTime,
 * shifts it into the PI time zone, then formats it with the converter parameter, else Format with
 * Duration, else ConvertToDefault, in that priority. ConvertBack parses text or seconds back to
 * UTC and shapes the result by target type. Subclasses set the initial Format and override
 * ConvertToDefault, and DeepClone copies through the copy constructor.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using OSIsoft.Context.Cog;


namespace OSIsoft.PISymbols.DataLibrary
{
    public class DateTimeBaseFormatter : IValueConverter
    {
        #region Constructors
        public DateTimeBaseFormatter()
        {
            this.Format = "";
            this.Duration = 0.0;
        }

        public DateTimeBaseFormatter(string format)
        {
            this.Format = format;
            this.Duration = 0.0;
        }

        /// <summary>
        /// A null copy leaves Format and Duration at their type defaults, so Format is null rather
        /// than empty.
        /// </summary>
        public DateTimeBaseFormatter(DateTimeBaseFormatter copy)
        {
            if (copy != null)
            {
                this.Format = copy.Format;
                this.Duration = copy.Duration;
            }
        }
        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Subclasses override this so the clone keeps their runtime type and ConvertToDefault
        /// behaviour.
        /// </summary>
        public virtual DateTimeBaseFormatter DeepClone()
        {
            return new DateTimeBaseFormatter(this);
        }

        #endregion Public Methods

        #region Public Properties
        /// <summary>
        /// Passed to TimeUtilities.FormatTimeValue with a non-empty Format, and read by subclasses
        /// that choose a pattern from it.
        /// </summary>
        public double Duration { get; set; }
        public string Format { get; set; }
        #endregion Public Properties

        #region Private Functions

        internal static string CurrentTimeSeparator
        {
            get
            {
                return TimeUtilities.GetTimeSeparator(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// DateTime values pass through; anything whose text parses as a double is taken as UTC
        /// seconds, and other text goes to TimeUtilities.TryParse. Null or unparsable input gives
        /// null.
        /// </summary>
        protected static DateTime? ConvertTimeFromObject(object value)
        {
            double valueDouble = 0.0;
            if (value != null)
            {
                if (value.GetType() == typeof(DateTime))
                {
                    return (DateTime)value;
                }
                else if (!double.TryParse(value.ToString(), out valueDouble))
                {
                    // See if the value is a string we can convert.
                    // Either TimeStamp or a RFC3339 string
                    if (!TimeUtilities.TryParse(value.ToString(), out valueDouble))
                    {
                        return null;
                    }
                    else
                    {
                        return TimeUtilities.FromUtcSeconds(valueDouble);
                    }
                }
                else
                {
                    return TimeUtilities.FromUtcSeconds(valueDouble);
                }
            }
            return null;
        }

        /// <summary>
        /// Only a string parameter counts; any other type, including null, gives an empty string,
        /// which Convert treats as no override.
        /// </summary>
        protected static string ConvertFormatParameter(object parameter)
        {
            string tempFormat = "";
            if (parameter != null)
            {
                if(parameter is String)
                {
                    tempFormat = parameter.ToString();
                }
            }
            return tempFormat;
        }

        /// <summary>
        /// Uses Format when non-empty, otherwise the culture's general date-time string; Convert
        /// only reaches this when Format is null or empty.
        /// </summary>
        protected virtual string ConvertToDefault(DateTime dt)
        {
            CultureInfo ci = CultureInfo.CurrentCulture;
            if (null != Format && Format.Length > 0)
            {
                return dt.ToString(Format, ci);
            }
            return dt.ToString(ci);
        } // End of ConvertToDefault()

        #endregion Private Functions

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime? time = ConvertTimeFromObject(value);
            if (!time.HasValue)
            {
                // putting value here prevents the settings of a bad workspace from preventing the application from loading
                return value;
            }

            DateTime dt = time.Value;
            string converterParameter = ConvertFormatParameter(parameter);
            string localFormat = this.Format;
            bool overrideFormat = false;
            if (!string.IsNullOrEmpty(converterParameter))
            {
                localFormat = converterParameter;
                overrideFormat = true;
            }
            // A double target gets UTC seconds before any time-zone shift or formatting, so the
            // parameter and Format are ignored for numeric bindings.
            if (targetType == typeof(double))
            {
                return TimeUtilities.ToUtcSeconds(dt);
            }

            // Unspecified-kind values are formatted as they are; Utc and Local ones are shifted
            // into the PI time zone first.
            if (PITimeZoneInfo.Instance != null && dt.Kind != DateTimeKind.Unspecified)
            {
                dt = PITimeZoneInfo.Instance.ConvertToPITimeZone(dt);
            }
            // Priority: parameter format with the current culture, then Format with Duration
            // through TimeUtilities, then ConvertToDefault.
            if (overrideFormat)
            {
                return dt.ToString(localFormat, CultureInfo.CurrentCulture);
            }
            else if (null != Format && Format.Length > 0)
            {
                return TimeUtilities.FormatTimeValue(Format, Duration, dt);
            }
            return ConvertToDefault(dt);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Don't use the culture that comes from WPF.  It's always InvariantCulture
            culture = CultureInfo.CurrentCulture;
            DateTime? convertBack = ConvertBackToDateTime(value, parameter, culture);
            // DateTime targets get the nullable result; string targets get an RFC3339 instant or
            // the original text when parsing failed; other value types get UTC seconds through
            // ChangeType. Any other target, or a failed parse for a value type, throws.
            if (targetType == typeof(DateTime))
            {
                return convertBack;
            }
            else if (targetType == typeof(string))
            {
                if (convertBack.HasValue)
                {
                    // We use the InstantInvariant to make sure we get an RFC3339 format
                    return new Context.Cog.Time(convertBack.Value).InstantInvariant;
                }
                else
                {
                    if (null != value)
                    {
                        return value.ToString();
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else if (null != targetType && targetType.IsValueType && convertBack.HasValue)
            {
                return System.Convert.ChangeType(TimeUtilities.ToUtcSeconds(convertBack.Value), targetType, CultureInfo.InvariantCulture);
            }
            throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "target type {0} not handled", null == targetType ? "null" : targetType.ToString()));
        }

        /// <summary>
        /// Strings are tried with the exact parameter format, then a lenient parse that rejects
        /// time-only text, then a plain parse only if the lenient one failed; e.g. "14:30" parses
        /// to day 01/01/0001 under NoCurrentDateDefault, so null is returned. Parsed values go to
        /// UTC through PITimeZoneInfo; doubles are read as UTC seconds.
        /// </summary>
        private static DateTime? ConvertBackToDateTime(object value, object parameter, CultureInfo culture)
        {
            if (value is String)
            {
                string valueString = value as string;
                string paramString = parameter as string;
                DateTime tryDate;
                if (paramString != null && DateTime.TryParseExact(valueString, paramString, culture, DateTimeStyles.AllowWhiteSpaces, out tryDate))
                {
                    return PITimeZoneInfo.Instance.ConvertToUtc(tryDate);
                }

                if (DateTime.TryParse(valueString, culture, DateTimeStyles.AllowTrailingWhite |
                    DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.NoCurrentDateDefault, out tryDate))
                {
                    if (tryDate.Date == DateTime.MinValue.Date)
                    {
                        // No date was given, so don't do any conversion of the time
                        return null;
                    }
                    return PITimeZoneInfo.Instance.ConvertToUtc(tryDate);
                }
                else if (DateTime.TryParse(valueString, culture, DateTimeStyles.None, out tryDate))
                {
                    return PITimeZoneInfo.Instance.ConvertToUtc(tryDate);
                }
                else
                {
                    return null;
                }
            }
            else if (value is Double)
            {
                return TimeUtilities.FromUtcSeconds((Double)value);
            }
            else
            {
                return null;
            }
        }
        #endregion IValueConverter Members
    } // End of class DateTimeBaseFormatter
}
