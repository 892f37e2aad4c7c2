/*
 * Holds layered format settings in which every unset value falls back to a parent, ending at
 * DefaultSettings, whose only explicit value is a single-space array separator. GetValueString
 * converts any value to text by checking its type and routing it to the matching formatter. Arrays
 * are rendered element by element through that same dispatch. Numbers go through a formatter
 * chosen by NumericFormatSelector for the current SDK version. GetGlobalFormatSettings builds a
 * child of the defaults from a PI System's delivery format parameters.
 */
using System;
using System.Linq;
using System.Text;
using OSIsoft.AN;
using OSIsoft.AN.Constant;
using OSIsoft.AF;
using OSIsoft.PINotifications.Internal.Legacy;

namespace OSIsoft.PINotifications.Formatting
{
    public class FormatStringSettings
    {
        private const string DefaultArraySeparator = " ";

        /// <summary>
        /// Built once from the SDK version in use, and given to every instance unless
        /// NumericFormatSelector is replaced afterwards. It is declared before DefaultSettings so
        /// it is already set when the root instance's constructor assigns it.
        /// </summary>
        private static readonly NumericFormatSelector DefaultSelector = new NumericFormatSelector(AFVersionHelper.CurrentSdkVersion);

        /// <summary>
        /// While this initializer runs, DefaultSettings is still null, so the root gets a null
        /// parent. That null parent ends every fallback chain; no other instance can have a null
        /// parent.
        /// </summary>
        public static FormatStringSettings DefaultSettings { get; } = new FormatStringSettings
        {
            ArrayValueSeparator = DefaultArraySeparator
        };

        private readonly FormatStringSettings _parent;

        private IFormatProvider _linkFormatProvider;
        private IFormatProvider _imageFormatProvider;
        private IFormatProvider _exceptionFormatProvider;
        private string _linkFormatString;
        private string _imageFormatString;
        private string _exceptionFormatString;
        private string _integerFormatString;
        private string _doubleFormatString;
        private string _timeFormatString;
        private string _arrayValueSeparator;

        /// <summary>
        /// A null parent is replaced by DefaultSettings. For example, new
        /// FormatStringSettings(null).ArrayValueSeparator returns " " from the root.
        /// </summary>
        public FormatStringSettings(FormatStringSettings parent)
        {
            _parent = parent ?? DefaultSettings;
            NumericFormatSelector = DefaultSelector;
        }

        public FormatStringSettings() : this(DefaultSettings)
        {
        }

        public INumericFormatSelector NumericFormatSelector { get; set; }

        /// <summary>
        /// Each format property below follows the same rule: a null field means inherit from the
        /// parent, and any non-null value, including an empty string, overrides it. Setting a
        /// property back to null restores inheritance.
        /// </summary>
        public IFormatProvider LinkFormatProvider
        {
            get
            {
                if (_linkFormatProvider == null && _parent != null)
                {
                    return _parent.LinkFormatProvider;
                }
                return _linkFormatProvider;
            }
            set
            {
                _linkFormatProvider = value;
            }
        }

        public IFormatProvider ImageFormatProvider
        {
            get
            {
                if (_imageFormatProvider == null && _parent != null)
                {
                    return _parent.ImageFormatProvider;
                }
                return _imageFormatProvider;
            }
            set
            {
                _imageFormatProvider = value;
            }
        }

        public IFormatProvider ExceptionFormatProvider
        {
            get
            {
                if (_exceptionFormatProvider == null && _parent != null)
                {
                    return _parent.ExceptionFormatProvider;
                }
                return _exceptionFormatProvider;
            }
            set
            {
                _exceptionFormatProvider = value;
            }
        }

        public string LinkFormatString
        {
            get
            {
                if (_linkFormatString == null && _parent != null)
                {
                    return _parent.LinkFormatString;
                }
                return _linkFormatString;
            }
            set
            {
                _linkFormatString = value;
            }
        }

        public string ImageFormatString
        {
            get
            {
                if (_imageFormatString == null && _parent != null)
                {
                    return _parent.ImageFormatString;
                }
                return _imageFormatString;
            }
            set
            {
                _imageFormatString = value;
            }
        }

        public string ExceptionFormatString
        {
            get
            {
                if (_exceptionFormatString == null && _parent != null)
                {
                    return _parent.ExceptionFormatString;
                }
                return _exceptionFormatString;
            }
            set
            {
                _exceptionFormatString = value;
            }
        }

        public string IntegerFormatString
        {
            get
            {
                if (_integerFormatString == null && _parent != null)
                {
                    return _parent.IntegerFormatString;
                }
                return _integerFormatString;
            }
            set
            {
                _integerFormatString = value;
            }
        }

        public string DoubleFormatString
        {
            get
            {
                if (_doubleFormatString == null && _parent != null)
                {
                    return _parent.DoubleFormatString;
                }
                return _doubleFormatString;
            }
            set
            {
                _doubleFormatString = value;
            }
        }

        public string TimeFormatString
        {
            get
            {
                if (_timeFormatString == null && _parent != null)
                {
                    return _parent.TimeFormatString;
                }
                return _timeFormatString;
            }
            set
            {
                _timeFormatString = value;
            }
        }

        public string ArrayValueSeparator
        {
            get
            {
                if (_arrayValueSeparator == null && _parent != null)
                {
                    return _parent.ArrayValueSeparator;
                }
                return _arrayValueSeparator;
            }
            set
            {
                _arrayValueSeparator = value;
            }
        }

        public static FormatStringSettings GetGlobalFormatSettings(PISystem piSystem)
        {
            var settings = new FormatStringSettings(DefaultSettings);

            try
            {
                // Each parameter is read in its own try block, so a failed read leaves only that
                // setting unset and inherited from the defaults while the others still load. A
                // null result also inherits.
                settings.IntegerFormatString = ANConfigurationManager.GetString(piSystem, DeliveryFormatParameters.IntegerFormat);
            }
            catch
            {
            }
            try
            {
                settings.DoubleFormatString = ANConfigurationManager.GetString(piSystem, DeliveryFormatParameters.DoubleFormat);
            }
            catch
            {
            }
            try
            {
                var timeFormat = ANConfigurationManager.GetString(piSystem, DeliveryFormatParameters.TimeFormat);
                // An empty time format is turned into null so it inherits, which makes
                // GetTimeString fall through to the default time text rather than format with an
                // empty pattern.
                if (string.IsNullOrEmpty(timeFormat))
                {
                    timeFormat = null;
                }
                settings.TimeFormatString = timeFormat;
            }
            catch
            {
            }
            try
            {
                // Unlike the time format, an empty separator read here is kept and overrides the
                // single space, so array items are then joined with nothing between them.
                settings.ArrayValueSeparator = ANConfigurationManager.GetString(piSystem, DeliveryFormatParameters.ArrayValueSeparator);
            }
            catch
            {
            }

            return settings;
        }

        public string GetLinkString(string name, string url)
        {
            // Uses this instance's format string or an inherited one; without it the URL alone
            // is returned. Argument {0} is the name and {1} the URL.
            if (!string.IsNullOrEmpty(LinkFormatString))
            {
                // A null LinkFormatProvider makes string.Format use the current culture.
                return string.Format(LinkFormatProvider, LinkFormatString, name, url);
            }
            return url;
        }

        public string FormatImage(ContentFile file)
        {
            // Uses this instance's image format string or an inherited one, and only for image
            // files; otherwise the bare file name is returned.
            if (!string.IsNullOrEmpty(ImageFormatString) && file.IsImageType)
            {
                return string.Format(ImageFormatProvider, ImageFormatString, file.FileName);
            }
            return file.FileName;
        }

        /// <summary>
        /// Walks the parent chain by itself rather than through a property. The first level with a
        /// time format wins, and the root, having none, ends in GetDefaultTimeString. The format is
        /// applied with a null provider.
        /// </summary>
        public string GetTimeString(AF.Time.AFTime time)
        {
            if (_timeFormatString != null)
            {
                return time.ToString(_timeFormatString, null);
            }
            if (_parent != null)
            {
                return _parent.GetTimeString(time);
            }
            return GetDefaultTimeString(time);
        }

        /// <summary>
        /// When no level sets an integer format, ToString(null) gives the general format, for
        /// example 42 becomes "42".
        /// </summary>
        public string FormatInt32(int value)
        {
            return value.ToString(IntegerFormatString);
        }

        /// <summary>
        /// A new formatter is created on each call from the inherited double format string. The
        /// display-digits count is passed on, and the legacy formatter ignores it.
        /// </summary>
        public string FormatDouble(double value, int? displayDigits)
        {
            return NumericFormatSelector
                .GetFormatter(DoubleFormatString)
                .FormatDouble(value, displayDigits);
        }

        /// <summary>
        /// Floats and decimals also receive DoubleFormatString; the legacy formatter ignores it for
        /// these types and uses plain ToString.
        /// </summary>
        public string FormatSingle(float value, int? displayDigits)
        {
            return NumericFormatSelector
                .GetFormatter(DoubleFormatString)
                .FormatSingle(value, displayDigits);
        }

        public string FormatDecimal(decimal value, int? displayDigits)
        {
            return NumericFormatSelector
                .GetFormatter(DoubleFormatString)
                .FormatDecimal(value, displayDigits);
        }

        public string FormatException(Exception exception)
        {
            // Uses this instance's exception format string or an inherited one; without it the
            // full exception text is returned.
            if (!string.IsNullOrEmpty(ExceptionFormatString))
            {
                return string.Format(ExceptionFormatProvider, ExceptionFormatString, exception);
            }
            return exception.ToString();
        }

        /// <summary>
        /// The display digits come from the value's own attribute and are null when the value has
        /// no attribute. A null value gives an empty string.
        /// </summary>
        public string FormatAFValue(AF.Asset.AFValue value)
        {
            if (value != null)
            {
                return GetValueString(value.Value, value?.Attribute?.DisplayDigits);
            }
            return string.Empty;
        }

        /// <summary>
        /// Each item goes back through GetValueString, so nested arrays use the same separator. A
        /// separator is appended after every item and the last one is cut off afterwards. For
        /// example, [1,2,3] with ", " builds "1, 2, 3, ", whose length drops by 2 to give "1, 2,
        /// 3". The initial capacity is at least 16; with 10 items and " ", it is (1+1)*10 = 20.
        /// </summary>
        public string FormatArray(Array array, int? displayDigits)
        {
            var valueSeparator = ArrayValueSeparator;
            var valueSeparatorLength = valueSeparator?.Length ?? 0;
            var stringBuilder =
                new StringBuilder(Math.Max(16,(valueSeparatorLength+1) * array.Length));

            foreach (var item in array)
            {
                var valueString = GetValueString(item, displayDigits);
                stringBuilder.Append(valueString)
                             .Append(valueSeparator);
            }

            //remove final -separator
            if (valueSeparator.Length > 0 && stringBuilder.Length >= valueSeparatorLength)
            {
                stringBuilder.Length -= valueSeparatorLength;
            }
            return stringBuilder.ToString();
        }

        public string FormatObject(object obj, int? displayDigits = null)
        {
            return GetValueString(obj, displayDigits);
        }

        /// <summary>
        /// Builds local-time text, then the local zone's daylight or standard name, then the
        /// resource's GMT label plus the offset in brackets. A positive offset gets an explicit
        /// "+", so +2h prints "+02:00:00". A negative TimeSpan prints its own "-", as in
        /// "-05:00:00", and a zero offset has no sign.
        /// </summary>
        private static string GetDefaultTimeString(AF.Time.AFTime time)
        {
            var timeString = string.Empty;
            var tmz = TimeZone.CurrentTimeZone;
            var timeSpan = tmz.GetUtcOffset(time.LocalTime);
            string timeOffset = string.Empty;
            
            if (timeSpan.TotalSeconds > 0)
            {
                timeOffset = " (" + Resources.N_GreenwichMeanTime + "+" + timeSpan + ")";
            }
            else
            {
                timeOffset = " (" + Resources.N_GreenwichMeanTime + timeSpan + ")";
            }

            if (tmz.IsDaylightSavingTime(time.LocalTime))
            {
                timeString = time + " " + tmz.DaylightName + timeOffset;
            }
            else
            {
                timeString = time + " " + tmz.StandardName + timeOffset;
            }
            return timeString;
        }

        /// <summary>
        /// The order of checks decides the formatter. Only int gets the integer format, while long,
        /// short and other types fall through to ToString. An AFValue uses its attribute's display
        /// digits and ignores the ones passed in. A DateTime is converted to AFTime so it uses the
        /// same time settings as AFTime. Null gives an empty string.
        /// </summary>
        private string GetValueString(object value, int? displayDigits)
        {
            if (value == null)
            {
                return string.Empty;
            }
            else
            {
                string s1;
                if ((s1 = (value as string)) != null)
                {
                    return s1;
                }

                Array array;
                if ((array = (value as Array)) != null)
                {
                    return FormatArray(array, displayDigits);
                }
                int int32;
                if (value is int)
                {
                    int32 = (int)value;
                    return FormatInt32(int32);
                }
                decimal dec;
                if (value is decimal)
                {
                    dec = (decimal)value;
                    return FormatDecimal(dec, displayDigits);
                }
                float singl;
                if (value is float)
                {
                    singl = (float)value;
                    return FormatSingle(singl, displayDigits);
                }
                double dbl;
                if (value is double)
                {
                    dbl = (double)value;
                    return FormatDouble(dbl, displayDigits);
                }
                AF.Time.AFTime time;
                if (value is AF.Time.AFTime)
                {
                    time = (AF.Time.AFTime)value;
                    return GetTimeString(time);
                }
                AF.Asset.AFValue value2;
                if ((value2 = (value as AF.Asset.AFValue)) != null)
                {
                    return FormatAFValue(value2);
                }
                DateTime time1;
                if (value is DateTime)
                {
                    time1 = (DateTime)value;
                    return GetTimeString((AF.Time.AFTime)time1);
                }
                Exception exception;
                if ((exception = (value as Exception)) != null)
                {
                    return FormatException(exception);
                }
                ContentFile file;
                if ((file = (value as ContentFile)) != null)
                {
                    return FormatImage(file);
                }
                ContentLink link;
                if ((link = (value as ContentLink)) != null)
                {
                    return GetLinkString(link.DisplayName, link.Link);
                }
                return value.ToString();
            }
        }
    }
}
