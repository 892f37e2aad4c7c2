// Stand-in for the COM client library's time server (PITimeServer): the classes the callers
// create behind the interop declarations of PITimeServer.cs. Times are seconds since 1970 UTC,
// shown in a time zone (this machine's unless one is set), and typed in the time syntax: a start
// ("*" now, "t" today, "y" yesterday, or a date and time) with offsets such as "-1d" or "+8h".
namespace PITimeServer
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;

    [ClassInterface(ClassInterfaceType.None)]
    public class PITimeZoneInfoClass : PITimeZoneInfo
    {
        public PITimeZoneInfoClass()
            : this(System.TimeZoneInfo.Local)
        {
        }

        internal PITimeZoneInfoClass(System.TimeZoneInfo zone)
        {
            Zone = zone;
        }

        internal System.TimeZoneInfo Zone { get; private set; }

        public string Name
        {
            get { return Zone.Id; }
        }

        public string StandardShortName
        {
            get { return Zone.StandardName; }
        }

        public int Bias
        {
            get { return -(int)Zone.BaseUtcOffset.TotalMinutes; }
        }

        internal static System.TimeZoneInfo ZoneOf(PITimeZoneInfo info)
        {
            PITimeZoneInfoClass known = info as PITimeZoneInfoClass;
            return known != null ? known.Zone : System.TimeZoneInfo.Local;
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public class PITimeClass : PITime
    {
        internal static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private double _utcSeconds;

        public virtual double UTCSeconds
        {
            get { return _utcSeconds; }
            set { _utcSeconds = value; }
        }

        public DateTime LocalDate
        {
            get { return System.TimeZoneInfo.ConvertTimeFromUtc(Epoch.AddSeconds(UTCSeconds), Zone); }
            set { UTCSeconds = ToSeconds(System.TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), Zone)); }
        }

        public PITimeZoneInfo TimeZoneInfo { get; set; }

        public void SetToCurrent()
        {
            UTCSeconds = ToSeconds(DateTime.UtcNow);
        }

        internal System.TimeZoneInfo Zone
        {
            get { return PITimeZoneInfoClass.ZoneOf(TimeZoneInfo); }
        }

        internal static double ToSeconds(DateTime utc)
        {
            return (utc - Epoch).TotalSeconds;
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public class PITimeFormatClass : PITimeClass, PITimeFormat
    {
        private const string DefaultFormat = "dd-MMM-yy HH:mm:ss";

        private string _inputString = "";

        public string InputString
        {
            get { return _inputString; }
            set
            {
                // null clears the text (a dynamic time then keeps its last or reference time); "" is no time.
                if (value != null)
                    UTCSeconds = ToSeconds(TimeSyntax.Parse(value, NowUtc(), NowUtc(), Zone));
                _inputString = value ?? "";
            }
        }

        public virtual string OutputString
        {
            get
            {
                CultureInfo culture = LocaleIndependent ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
                return LocalDate.ToString(string.IsNullOrEmpty(FormatString) ? DefaultFormat : FormatString, culture);
            }
        }

        public string FormatString { get; set; }

        public bool LocaleIndependent { get; set; }

        internal virtual DateTime NowUtc()
        {
            return DateTime.UtcNow;
        }
    }

    /// <summary>A time kept as typed: relative times count again from "now" (or the reference) at each read.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DynamicTimeClass : PITimeFormatClass, DynamicTime
    {
        private IClockSource _clock;

        public PITime ReferenceTime { get; set; }

        public void SetClockSource(IClockSource pClockSource)
        {
            _clock = pClockSource;
        }

        public override double UTCSeconds
        {
            get
            {
                if (string.IsNullOrEmpty(InputString))
                    return ReferenceTime != null ? ReferenceTime.UTCSeconds : base.UTCSeconds;
                DateTime reference = ReferenceTime != null ? Epoch.AddSeconds(ReferenceTime.UTCSeconds) : NowUtc();
                return ToSeconds(TimeSyntax.Parse(InputString, NowUtc(), reference, Zone));
            }
            set { base.UTCSeconds = value; }
        }

        internal override DateTime NowUtc()
        {
            return _clock != null ? Epoch.AddSeconds(_clock.CurrentUTCSeconds) : DateTime.UtcNow;
        }
    }

    /// <summary>The time syntax of the library.</summary>
    internal static class TimeSyntax
    {
        private static readonly Regex Form = new Regex(
            @"^\s*(?<start>.*?)(?<offsets>(\s*[+-]\s*\d+(\.\d+)?\s*(seconds?|secs?|s|minutes?|mins?|m|hours?|hrs?|h|days?|d|weeks?|w|months?|mo|years?|y))*)\s*$",
            RegexOptions.IgnoreCase);

        private static readonly Regex Offset = new Regex(@"([+-])\s*(\d+(\.\d+)?)\s*([a-z]+)", RegexOptions.IgnoreCase);

        private static readonly string[] DateFormats =
        {
            "dd-MMM-yy HH:mm:ss", "dd-MMM-yy HH:mm", "dd-MMM-yy", "dd-MMM-yyyy HH:mm:ss", "dd-MMM-yyyy HH:mm", "dd-MMM-yyyy",
            "d-MMM-yy HH:mm:ss", "d-MMM-yyyy HH:mm:ss", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd",
        };

        /// <summary>The UTC time <paramref name="text"/> names; offsets without a start count from <paramref name="referenceUtc"/>.</summary>
        internal static DateTime Parse(string text, DateTime nowUtc, DateTime referenceUtc, System.TimeZoneInfo zone)
        {
            Match form = Form.Match(text ?? "");
            string start = form.Groups["start"].Value.Trim();
            DateTime local = System.TimeZoneInfo.ConvertTimeFromUtc(nowUtc, zone);
            DateTime result;
            switch (start.ToLowerInvariant())
            {
                case "":
                    result = System.TimeZoneInfo.ConvertTimeFromUtc(referenceUtc, zone);
                    break;
                case "*":
                    result = local;
                    break;
                case "t":
                case "today":
                    result = local.Date;
                    break;
                case "y":
                case "yesterday":
                    result = local.Date.AddDays(-1);
                    break;
                default:
                    if (!DateTime.TryParseExact(start, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result)
                        && !DateTime.TryParse(start, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out result)
                        && !DateTime.TryParse(start, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result))
                        throw new COMException("Not a time: " + text, unchecked((int)0x80070057));
                    break;
            }
            if (string.IsNullOrWhiteSpace(text))
                throw new COMException("Not a time: an empty string", unchecked((int)0x80070057));

            DateTime utc = System.TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(result, DateTimeKind.Unspecified), zone);
            foreach (Match offset in Offset.Matches(form.Groups["offsets"].Value))
            {
                double amount = double.Parse(offset.Groups[2].Value, CultureInfo.InvariantCulture) * (offset.Groups[1].Value == "-" ? -1 : 1);
                string unit = offset.Groups[4].Value.ToLowerInvariant();
                if (unit.StartsWith("mo"))
                    utc = InZone(utc, zone, l => l.AddMonths((int)amount));
                else if (unit.StartsWith("y"))
                    utc = InZone(utc, zone, l => l.AddYears((int)amount));
                else if (unit.StartsWith("w"))
                    utc = InZone(utc, zone, l => l.AddDays(7 * amount));
                else if (unit.StartsWith("d"))
                    utc = InZone(utc, zone, l => l.AddDays(amount));
                else if (unit.StartsWith("h"))
                    utc = utc.AddHours(amount);
                else if (unit.StartsWith("m"))
                    utc = utc.AddMinutes(amount);
                else
                    utc = utc.AddSeconds(amount);
            }
            return utc;
        }

        private static DateTime InZone(DateTime utc, System.TimeZoneInfo zone, Func<DateTime, DateTime> change)
        {
            DateTime local = change(System.TimeZoneInfo.ConvertTimeFromUtc(utc, zone));
            return System.TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), zone);
        }
    }
}
