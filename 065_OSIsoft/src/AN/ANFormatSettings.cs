using System;
using System.Text;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF;

namespace OSIsoft.AN
{
    /// <summary>
    /// This class instructs AN how to format certain items.
    /// </summary>
    public class ANFormatSettings
    {
        //Public Global Static Variable
        /// <summary>
        /// The system default settings for ANFormatSettings.
        /// </summary>
        public static readonly ANFormatSettings DefaultSettings = new ANFormatSettings();
        
        //Local Variables
        private ANFormatSettings _parent = null;
        /// <summary>
        /// Each field below uses null to mean "not set here"; the getter then asks the parent. The
        /// parent chain must end, because a chain that loops back on itself makes the getters
        /// recurse without end.
        /// </summary>
        private IFormatProvider _linkFormatProvider = null;
        private IFormatProvider _imageFormatProvider = null;
        private IFormatProvider _exceptionFormatProvider = null;
        private string _linkFormatString = null;
        private string _imageFormatString = null;
        private string _exceptionFormatString = null;
        private string _integerFormatString = null;
        private string _doubleFormatString = null;
        private string _timeFormatString = null;
        
        /// <summary>
        /// Creates a new instance of ANFormatSettings.
        /// </summary>
        /// <param name="parent">The parent formatter to use if we do not have an option to format the content.</param>
        public ANFormatSettings(ANFormatSettings parent)
        {
            // The parent is held, not copied, so later changes to it, including changes to the
            // shared DefaultSettings, show through this object. A null parent makes this object
            // stand alone.
            _parent = parent;
        }

        /// <summary>
        /// Creates a new instance of ANFormatSettings with no parent.
        /// </summary>
        public ANFormatSettings()
        {
        }

        //Static Methods

        /// <summary>
        /// Gets the global format settings and timeformat settings stored in the PIConfigSettings
        /// </summary>
        /// <param name="piSystem">The PISystem.</param>
        /// <returns>The new ANFormatSettings.</returns>
        public static ANFormatSettings GetGlobalFormatSettings(PISystem piSystem)
        {
            // Create a new deliveryformatsettings object.
            ANFormatSettings fs = new ANFormatSettings(ANFormatSettings.DefaultSettings);
            // Get the integerformat string from the PIConfigSettings. If an exception is thrown, catch it and carry on.
            try
            {
                // Each setting is read in its own try block so that one missing or failing
                // attribute does not lose the others. A setting that fails stays null and is then
                // inherited from DefaultSettings.
                fs.IntegerFormatString = ANConfigurationManager.GetString(piSystem, OSIsoft.AN.Constant.DeliveryFormatParameters.IntegerFormat);
            }
            catch { }
            // Get the doubleformat string from the PIConfigSettings. If an exception is thrown, catch it and carry on.
            try
            {
                fs.DoubleFormatString = ANConfigurationManager.GetString(piSystem, OSIsoft.AN.Constant.DeliveryFormatParameters.DoubleFormat);
            }
            catch { }
            // Get the timeformat string from the PIConfigSettings. If an exception is thrown, catch it and carry on.
            try 
            {
                string timeFormat = ANConfigurationManager.GetString(piSystem, OSIsoft.AN.Constant.DeliveryFormatParameters.TimeFormat);
                // GetTimeString treats any non-null string, even an empty one, as this object's
                // own format. Turning empty into null lets the lookup fall through to the parent
                // and then to the default time text.
                if (String.IsNullOrEmpty(timeFormat))
                    timeFormat = null;
                fs.TimeFormatString = timeFormat;
            }
            catch { }
            // Return our new object.
            return fs;
        }

        // Properties

        /// <summary>
        /// Gets or sets the format provider to use when formatting links.
        /// </summary>
        public IFormatProvider LinkFormatProvider
        {
            get
            {
                // Only null defers to the parent. An empty string counts as a set value and stops
                // the lookup. The other getters follow the same rule.
                if (_linkFormatProvider == null && _parent != null)
                    return _parent.LinkFormatProvider;
                else
                    return _linkFormatProvider;
            }
            set { _linkFormatProvider = value; }
        }

        /// <summary>
        /// Gets or sets the format provider to use when formatting images.
        /// </summary>
        public IFormatProvider ImageFormatProvider
        {
            get
            {
                if (_imageFormatProvider == null && _parent != null)
                    return _parent.ImageFormatProvider;
                else
                    return _imageFormatProvider;
            }
            set { _imageFormatProvider = value; }
        }

        /// <summary>
        /// Gets or sets the format provider to use when formatting exceptions.
        /// </summary>
        public IFormatProvider ExceptionFormatProvider
        {
            get
            {
                if (_exceptionFormatProvider == null && _parent != null)
                    return _parent.ExceptionFormatProvider;
                else
                    return _exceptionFormatProvider;
            }
            set { _exceptionFormatProvider = value; }
        }

        /// <summary>
        /// Gets or sets the format to use when formatting links.
        /// The string value "{0}" is replaced by the name to display.  The string value {1} is replaced by the link value.
        /// </summary>
        public string LinkFormatString
        {
            get
            {
                if (_linkFormatString == null && _parent != null)
                    return _parent.LinkFormatString;
                else
                    return _linkFormatString;
            }
            set { _linkFormatString = value; }
        }

        /// <summary>
        /// Gets or sets the format to use when formatting images.
        /// The string value "{0}" is replaced by the URI of the image.
        /// </summary>
        public string ImageFormatString
        {
            get
            {
                if (_imageFormatString == null && _parent != null)
                    return _parent.ImageFormatString;
                else
                    return _imageFormatString;
            }
            set { _imageFormatString = value; }
        }

        /// <summary>
        /// Gets or sets the format to use when formatting exceptions.
        /// The string value "{0}" is replaced by the exception.
        /// </summary>
        public string ExceptionFormatString
        {
            get
            {
                if (_exceptionFormatString == null && _parent != null)
                    return _parent.ExceptionFormatString;
                else
                    return _exceptionFormatString;
            }
            set { _exceptionFormatString = value; }
        }

        /// <summary>
        /// Gets or sets the format to use when formatting integers.
        /// </summary>
        public string IntegerFormatString
        {
            get
            {
                if (_integerFormatString == null && _parent != null)
                    return _parent.IntegerFormatString;
                else
                    return _integerFormatString;
            }
            set { _integerFormatString = value; }
        }

        /// <summary>
        /// Gets or sets the format to use when formatting doubles.
        /// </summary>
        public string DoubleFormatString
        {
            get
            {
                if (_doubleFormatString == null && _parent != null)
                    return _parent.DoubleFormatString;
                else
                    return _doubleFormatString;
            }
            set { _doubleFormatString = value; }
        }

        /// <summary>
        /// Gets or sets the format to use when formatting time.
        /// </summary>
        public string TimeFormatString
        {
            get
            {
                if (_timeFormatString == null && _parent != null)
                    return _parent.TimeFormatString;
                else
                    return _timeFormatString;
            }
            set { _timeFormatString = value; }
        }
        
        // Methods

        /// <summary>
        /// Gets the string to display for a link.
        /// </summary>
        /// <param name="name">The name to give the link.</param>
        /// <param name="url">The URL of the link.</param>
        /// <returns>The string with which to display the link.</returns>
        public string GetLinkString(string name, string url)
        {
            // Format item {0} takes the name and {1} the URL. An item numbered above 1 makes
            // String.Format throw FormatException. Without a format, only the URL is shown and the
            // name is dropped.
            if (!String.IsNullOrEmpty(this.LinkFormatString))
                return String.Format(this.LinkFormatProvider, this.LinkFormatString, name, url);
            else
                return url;
        }

        /// <summary>
        /// Gets the string to display for a link using the specified formatSettings.
        /// </summary>
        /// <param name="name">The name to display for the link.</param>
        /// <param name="url">The URL of the link.</param>
        /// <param name="formatSettings">The format settings to use.</param>
        /// <returns>The string to display for a link.</returns>
        public static string FormatLink(string name, string url, ANFormatSettings formatSettings)
        {
            // A null settings object gives the same result as settings with no link format: the
            // URL alone.
            if (formatSettings != null)
                return formatSettings.GetLinkString(name, url);
            else
                return url;
        }

        /// <summary>
        /// Gets the string to display for an image.
        /// </summary>
        /// <param name="file">The ContentFile Image to be displayed as a string.</param>
        /// <returns>The string with which to display the image.</returns>
        public string FormatImage(ContentFile file)
        {
            // file must not be null. Files that are not images always show the plain file name,
            // whatever the format string.
            if (!String.IsNullOrEmpty(this.ImageFormatString) && file.IsImageType)
                return String.Format(this.ImageFormatProvider, this.ImageFormatString, file.FileName);
            else
                return file.FileName;
        }

        /// <summary>
        /// Gets the string to display for a time.
        /// </summary>
        /// <param name="time">The time in question.</param>
        /// <returns>The string with which to display the time.</returns>
        public string GetTimeString(AFTime time)
        {
            // This walks the parent chain itself, so the object at the end of the chain supplies
            // the default text. Only a null format moves the lookup up the chain.
            if (_timeFormatString != null)
                return  time.ToString(_timeFormatString, null);
            else if (_parent != null)
                return _parent.GetTimeString(time);
            else
                return GetDefaultTimeString(time);
        }

        /// <summary>
        /// Gets the string to display for a time.
        /// </summary>
        /// <param name="time">The time to display.</param>
        /// <param name="formatSettings">The format settings to use.</param>
        /// <returns>The string with which to display the time.</returns>
        public static string FormatTime(AFTime time, ANFormatSettings formatSettings)
        {
            if (formatSettings != null)
                return formatSettings.GetTimeString(time);
            else
                return GetDefaultTimeString(time);
        }

        /// <summary>
        /// Gets the string to display for an Integer.
        /// </summary>
        public string FormatInt32(int value)
        {
            // A null format, which is what an unconfigured chain yields, gives the general format
            // under the current culture, for example 1234 gives "1234".
            return value.ToString(this.IntegerFormatString);
        }
        /// <summary>
        /// Gets the string to display for a double.
        /// </summary>
        public string FormatDouble(double value)
        {
            return value.ToString(this.DoubleFormatString);
        }

        /// <summary>
        /// Gets the string to display for an Integer.
        /// </summary>
        public static string FormatInteger(int value, ANFormatSettings formatSettings)
        {
            if (formatSettings != null)
                return formatSettings.FormatInt32(value);
            else
                return value.ToString();
        }
        /// <summary>
        /// Gets the string to display for a double.
        /// </summary>
        public static string FormatDouble(double value, ANFormatSettings formatSettings)
        {
            if (formatSettings != null)
                return formatSettings.FormatDouble(value);
            else
                return value.ToString();
        }

        /// <summary>
        /// Gets the string to display for an exception.
        /// </summary>
        /// <param name="exception">The exception to display.</param>
        /// <returns>The string with which to display the exception.</returns>
        public string FormatException(Exception exception)
        {
            // exception must not be null when no format applies. For an ANException, ToString
            // returns only the message.
            if (!String.IsNullOrEmpty(this.ExceptionFormatString))
                return String.Format(this.ExceptionFormatProvider, this.ExceptionFormatString, exception);
            else
                return exception.ToString();
        }

        /// <summary>
        /// Gets the string to display for an AFValue.
        /// </summary>
        /// <param name="value">The value in question.</param>
        public string FormatAFValue(AFValue value)
        {
            // The inner value goes through the same type dispatch, so an AFValue holding a double
            // uses DoubleFormatString.
            if (value != null)
                return this.GetValueString(value.Value);
            else
                return String.Empty;
        }

        /// <summary>
        /// Returns the string to display an the uom.
        /// </summary>
        /// <param name="uom">THe uom to display.</param>
        /// <returns>The string to use the display the uom.</returns>
        public string FormatUom(UOM uom)
        {
            return GetDefaultUOM(uom);
        }

        public string FormatObject(object obj)
        {
            return this.GetValueString(obj);
        }

        private static string GetDefaultTimeString(AFTime time)
        {
            string answer = String.Empty;
            TimeZone currentTimeZone = TimeZone.CurrentTimeZone;
            // The offset is taken for that instant's local time, so a summer time and a winter
            // time can show different offsets.
            TimeSpan span = currentTimeZone.GetUtcOffset(time.LocalTime);
            string GMTString = String.Empty;
            // TimeSpan prints its own minus sign but no plus, so one is added here. Two hours east
            // gives "+02:00:00", five hours west gives "-05:00:00", and a zero offset gets no
            // sign.
            if (span.TotalSeconds > 0)
                GMTString = " (" + Resources.N_GreenwichMeanTime + "+" + span + ")";
            else
                GMTString = " (" + Resources.N_GreenwichMeanTime + span + ")";
            // The zone name follows whether that instant falls in daylight saving time, not
            // whether the current moment does.
            if (currentTimeZone.IsDaylightSavingTime(time.LocalTime))
                answer = time.ToString() + " " + currentTimeZone.DaylightName + GMTString;
            else
                answer = time.ToString() + " " + currentTimeZone.StandardName + GMTString;
            return answer;
        }

        private static string GetDefaultUOM(UOM uom)
        {
            if (uom != null)
                return uom.Abbreviation;
            return String.Empty;
        }

        private string GetValueString(object value)
        {
            // int and double must be boxed as exactly those types, so a long or float falls
            // through to plain ToString.
            if (value == null)
                return String.Empty;
            else if (value is int)
                return this.FormatInt32((int)value);
            else if (value is double)
                return this.FormatDouble((double)value);
            else if (value is AFTime)
                return this.GetTimeString((AFTime)value);
            else if (value is AFValue)
                return this.FormatAFValue((AFValue)value);
            else if (value is DateTime)
                return this.GetTimeString((AFTime)(DateTime)value);
            else if (value is Exception)
                return this.FormatException((Exception)value);
            else if (value is ContentFile)
                return this.FormatImage((ContentFile)value);
            else if (value is ContentLink)
            {
                ContentLink link = (ContentLink)value;
                return GetLinkString(link.DisplayName, link.Link);
            }
            else
                return value.ToString();
        }
    }
}
