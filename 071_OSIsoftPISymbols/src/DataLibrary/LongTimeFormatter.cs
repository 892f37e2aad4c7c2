/*
 * Culture-based variants of DateTimeBaseFormatter. Each default constructor sets Format from the
 * current culture's DateTimeFormatInfo at construction, each copy constructor copies only Format,
 * and each DeepClone returns the same subclass. Most override ConvertToDefault to format through
 * PITimeZoneInfo; the 24-hour and 12-hour formatters keep the base behaviour. Because Format is
 * non-empty after default construction, the base Convert uses Format with Duration and reaches
 * ConvertToDefault only once Format is cleared.
 */
using System;
using System.Globalization;


namespace OSIsoft.PISymbols.DataLibrary
{
    public class LongTimeFormatter : DateTimeBaseFormatter
    {
        /// <summary>
        /// The culture's long time pattern is captured once here; a later culture change does not
        /// update it.
        /// </summary>
        public LongTimeFormatter()
        {
            DateTimeFormatInfo dateFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;

            Format = dateFormatInfo.LongTimePattern;
        }

        /// <summary>
        /// The base default constructor runs first, so the copy's Duration is 0 and its Format is
        /// empty when copy is null.
        /// </summary>
        public LongTimeFormatter(LongTimeFormatter copy)
        {
            if (copy != null)
            {
                this.Format = copy.Format;
            }
        }

        public override DateTimeBaseFormatter DeepClone()
        {
            return new LongTimeFormatter(this);
        }

        /// <summary>
        /// Reached only when Format is empty; formatting goes through PITimeZoneInfo instead of the
        /// culture pattern.
        /// </summary>
        protected override string ConvertToDefault(DateTime dt)
        {
            return PITimeZoneInfo.FormatLongTime(dt);
        }
    }




    /// <summary>
    /// Same scheme as LongTimeFormatter, using the short time pattern.
    /// </summary>
    public class ShortTimeFormatter : DateTimeBaseFormatter
    {
        public ShortTimeFormatter()
        {
            DateTimeFormatInfo dateFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;

            Format = dateFormatInfo.ShortTimePattern;
        }

        public ShortTimeFormatter(ShortTimeFormatter copy)
        {
            if (copy != null)
            {
                this.Format = copy.Format;
            }
        }

        public override DateTimeBaseFormatter DeepClone()
        {
            return new ShortTimeFormatter(this);
        }

        protected override string ConvertToDefault(DateTime dt)
        {
            return PITimeZoneInfo.FormatShortTime(dt);
        }
    }


    /// <summary>
    /// Same scheme, using the short date pattern.
    /// </summary>
    public class ShortDateFormatter : DateTimeBaseFormatter
    {
        public ShortDateFormatter()
        {
            DateTimeFormatInfo dateFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;

            Format = dateFormatInfo.ShortDatePattern;
        }

        public ShortDateFormatter(ShortDateFormatter copy)
        {
            if (copy != null)
            {
                this.Format = copy.Format;
            }
        }

        public override DateTimeBaseFormatter DeepClone()
        {
            return new ShortDateFormatter(this);
        }

        protected override string ConvertToDefault(DateTime dt)
        {
            return PITimeZoneInfo.FormatShortDate(dt);
        }
    }


    /// <summary>
    /// Same scheme, using the long date pattern.
    /// </summary>
    public class LongDateFormatter : DateTimeBaseFormatter
    {
        public LongDateFormatter()
        {
            DateTimeFormatInfo dateFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;

            Format = dateFormatInfo.LongDatePattern;
        }

        public LongDateFormatter(LongDateFormatter copy)
        {
            if (copy != null)
            {
                this.Format = copy.Format;
            }
        }

        public override DateTimeBaseFormatter DeepClone()
        {
            return new LongDateFormatter(this);
        }

        protected override string ConvertToDefault(DateTime dt)
        {
            return PITimeZoneInfo.FormatLongDate(dt);
        }
    }

    /// <summary>
    /// Joins the long date and long time patterns with one space, both in Format and in the
    /// ConvertToDefault fallback.
    /// </summary>
    public class LongDateTimeFormatter : DateTimeBaseFormatter
    {
        public LongDateTimeFormatter()
        {
            DateTimeFormatInfo dateFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;

            Format = dateFormatInfo.LongDatePattern + " " + dateFormatInfo.LongTimePattern;
        }

        public LongDateTimeFormatter(LongDateTimeFormatter copy)
        {
            if (copy != null)
            {
                this.Format = copy.Format;
            }
        }

        public override DateTimeBaseFormatter DeepClone()
        {
            return new LongDateTimeFormatter(this);
        }

        protected override string ConvertToDefault(DateTime dt)
        {
            return PITimeZoneInfo.FormatLongDate(dt) + " " + PITimeZoneInfo.FormatLongTime(dt);
        }
    }
    
    /// <summary>
    /// Long date plus short time, joined by a space in both Format and the fallback.
    /// </summary>
    public class LongDateShortTimeFormatter : DateTimeBaseFormatter
    {
        public LongDateShortTimeFormatter()
        {
            DateTimeFormatInfo dateFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;

            Format = dateFormatInfo.LongDatePattern + " " + dateFormatInfo.ShortTimePattern;
        }

        public LongDateShortTimeFormatter(LongDateShortTimeFormatter copy)
        {
            if(copy != null)
            {
                this.Format = copy.Format;
            }
        }

        public override DateTimeBaseFormatter DeepClone()
        {
            return new LongDateShortTimeFormatter(this);
        }

        protected override string ConvertToDefault(DateTime dt)
        {
            return PITimeZoneInfo.FormatLongDate(dt) + " " + PITimeZoneInfo.FormatShortTime(dt);
        }
    }

    /// <summary>
    /// Short date plus long time; the static DateTimeFormat rereads the current culture on every
    /// access.
    /// </summary>
    public class ShortDateLongTimeFormatter : DateTimeBaseFormatter
    {
        public ShortDateLongTimeFormatter()
        {
            Format = DateTimeFormat;
        }

        public ShortDateLongTimeFormatter(ShortDateLongTimeFormatter copy)
        {
            if (copy != null)
            {
                this.Format = copy.Format;
            }
        }

        public static string DateTimeFormat
        {
            get
            {
                DateTimeFormatInfo dtFormat = CultureInfo.CurrentCulture.DateTimeFormat;
                return dtFormat.ShortDatePattern + " " + dtFormat.LongTimePattern;
            }
        }

        public override DateTimeBaseFormatter DeepClone()
        {
            return new ShortDateLongTimeFormatter(this);
        }

        protected override string ConvertToDefault(DateTime dt)
        {
            return PITimeZoneInfo.FormatShortDate(dt) + " " + PITimeZoneInfo.FormatLongTime(dt);
        }
    }

    /// <summary>
    /// Fixed 24-hour pattern built with the culture's time separator; with no ConvertToDefault
    /// override, an empty Format falls back to the culture's general date-time string.
    /// </summary>
    public class Time24Formatter : DateTimeBaseFormatter
    {
        public Time24Formatter()
        {
            // With separator ":" this gives "HH:mm:ss", shown as e.g. 16:30:30.
            Format = "HH" + CurrentTimeSeparator + "mm" + CurrentTimeSeparator + "ss";
        }

        public Time24Formatter(Time24Formatter copy)
        {
            if (copy != null)
            {
                this.Format = copy.Format;
            }
        }

        public override DateTimeBaseFormatter DeepClone()
        {
            return new Time24Formatter(this);
        }
    }

    /// <summary>
    /// 12-hour counterpart of Time24Formatter with an AM/PM designator and the same base fallback.
    /// </summary>
    public class Time12Formatter : DateTimeBaseFormatter
    {
        public Time12Formatter()
        {
            // Converts to "4:30:30 PM"
            Format = "h" + CurrentTimeSeparator + "mm" + CurrentTimeSeparator 
                + "ss tt";
        }

        public Time12Formatter(Time12Formatter copy)
        {
            if (copy != null)
            {
                this.Format = copy.Format;
            }
        }

        public override DateTimeBaseFormatter DeepClone()
        {
            return new Time12Formatter(this);
        }
    }
}
