/*
 * Holds a serializable context record: string attributes Priority, Symbol, Group, Datasource and
 * Element, plus an optional DatasourceContent, written through both DataContract and XML
 * serialization. Equality, hashing and ToString use those six values, and CopyTo copies them onto
 * another instance, giving it its own DatasourceContent. PriorityValue turns the Priority text
 * into a number, where a smaller number means higher priority. Static helpers normalize time
 * strings: absolute times and epoch seconds become UTC RFC 3339 text, times of day become
 * invariant HH:mm:ss text, and anything else goes to AFTime.ConvertString to be converted between
 * cultures.
 */
using System;
using System.Collections.Generic;

using System.Globalization;
using System.Xml.Serialization;




using OSIsoft.AF.Data;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// The KnownType and XmlInclude lists name the derived context types, so both serializers
    /// accept them wherever a ContextBase is declared.
    /// </summary>
    [DataContract]
    [XmlTypeAttribute(Namespace = "http://xml.vendor.example/context/cog")]
    [KnownType(typeof(OSIsoft.Context.Cog.Element))]
    [KnownType(typeof(OSIsoft.Context.Cog.Parameters))]
    [KnownType(typeof(OSIsoft.Context.Cog.Time))]
    [KnownType(typeof(OSIsoft.Context.Cog.Uom))]
    [KnownType(typeof(OSIsoft.Context.Cog.Range))]
    [KnownType(typeof(OSIsoft.Context.Cog.AFAttributeParameter))]
    [XmlInclude(typeof(OSIsoft.Context.Cog.Element))]
    [XmlInclude(typeof(OSIsoft.Context.Cog.Parameters))]
    [XmlInclude(typeof(OSIsoft.Context.Cog.Time))]
    [XmlInclude(typeof(OSIsoft.Context.Cog.Uom))]
    [XmlInclude(typeof(OSIsoft.Context.Cog.Range))]
    [XmlInclude(typeof(OSIsoft.Context.Cog.AFAttributeParameter))]
    public class ContextBase
    {
        /// <summary>
        /// Invariant time-of-day layout used for every time-only string that TryParseHHMM produces;
        /// FFFFFFF writes up to seven fractional digits and omits trailing zeros.
        /// </summary>
        private const string HHMMSSDecimalsFormat = "HH':'mm':'ss'.'FFFFFFFK";
        /// <summary>
        /// Absolute times are always written with this layout, and only after conversion to UTC; K
        /// then writes the UTC designator.
        /// </summary>
        private const string Rfc3339Format = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK";

        /// <summary>
        /// Optional nested data source; EmitDefaultValue false leaves it out of the DataContract
        /// output when it is null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DatasourceBase DatasourceContent
        {
            get;
            set;
        }

        #region attributes

        /// <summary>
        /// Stored as text; PriorityValue reads it as a number, and any value that does not parse
        /// counts as 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlAttribute]
        public string Priority
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        [XmlAttribute]
        public string Symbol
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        [XmlAttribute]
        public string Group
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        [XmlAttribute]
        public string Datasource
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        [XmlAttribute]
        public string Element
        {
            get;
            set;
        }

        #endregion

        #region Equality
        /// <summary>
        /// Value equality compares the five attribute strings ordinally, then DatasourceContent
        /// through DatasourceBase's operator, which compares only Ref. ClockSourceAdjustment is not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null)) return false;

            ContextBase o = obj as ContextBase;

            // Contents equality compare
            if (o == null ||
                this.Priority != o.Priority) { return false; }

            if (this.Symbol != o.Symbol) { return false; }

            if (this.Group != o.Group) { return false; }

            if (this.Datasource != o.Datasource) { return false; }

            if (this.Element != o.Element) { return false; }
            
            // Uses DatasourceBase's operator, so two null contents are equal, and two different
            // instances with the same Ref are also equal.
            if (this.DatasourceContent != o.DatasourceContent) { return false; }
            
            return true;
        }

        /// <summary>
        /// The null check must use ReferenceEquals; writing context1 == null here would call this
        /// operator again and recurse forever.
        /// </summary>
        public static bool operator ==(ContextBase context1, ContextBase context2)
        {
            if (object.ReferenceEquals(context1, null))
            {
                return (object.ReferenceEquals(context2, null));
            }

            return context1.Equals(context2);
        }

        public static bool operator !=(ContextBase context1, ContextBase context2)
        {
            return !(context1 == context2);
        }

        /// <summary>
        /// Each non-empty value is placed in front of the text built so far, so the output runs in
        /// reverse call order: Priority "1" and Symbol "S" give "S, 1".
        /// </summary>
        public override string ToString()
        {
            string context = string.Empty;

            PreppendToStringParameter(ref context, this.Priority);
            PreppendToStringParameter(ref context, this.Datasource);
            PreppendToStringParameter(ref context, this.Element);
            PreppendToStringParameter(ref context, this.Group);
            PreppendToStringParameter(ref context, this.Symbol);

            return context;
        }

        public override int GetHashCode()
        {
            // XOR of the same six values that Equals compares, so equal contexts get equal hashes;
            // a null value adds 0.
            return 
                HashCodeUtility.GetHashCodeOrZero(this.Priority)
                ^ HashCodeUtility.GetHashCodeOrZero(this.Symbol)
                ^ HashCodeUtility.GetHashCodeOrZero(this.Group)
                ^ HashCodeUtility.GetHashCodeOrZero(this.Datasource)
                ^ HashCodeUtility.GetHashCodeOrZero(this.Element)
                ^ HashCodeUtility.GetHashCodeOrZero(this.DatasourceContent);
        }
        #endregion

        #region Copy
        /// <summary>
        /// The base class has no copy of its own and throws, so only types that override this
        /// method can be copied.
        /// </summary>
        public virtual ContextBase Copy()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A null target is ignored. DatasourceContent is copied into a new instance, so later
        /// changes to one context's content do not reach the other.
        /// </summary>
        public virtual void CopyTo(ContextBase obj)
        {
            if (obj != null)
            {
                obj.Priority = this.Priority;
                obj.Symbol = this.Symbol;
                obj.Group = this.Group;
                obj.Datasource = this.Datasource;
                obj.Element = this.Element;

                obj.ClockSourceAdjustment = this.ClockSourceAdjustment;

				if (this.DatasourceContent != null)
				{
					DatasourceBase datasourceContent = this.DatasourceContent.Copy();
					obj.DatasourceContent = datasourceContent;
				}
				else
				{
					obj.DatasourceContent = null;
				}
            }
        }

        #endregion

        #region Priority

        /// <summary>
        /// Double.TryParse here uses the current culture, so how a decimal priority is read depends
        /// on that culture; empty or unparsable text gives 0.
        /// </summary>
        public double PriorityValue
		{
			get
			{
				if (!string.IsNullOrEmpty(this.Priority))
				{
					double result = Double.NaN;
					if (Double.TryParse(this.Priority, out result))
					{
						return result;
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// A smaller PriorityValue ranks higher: 1 beats 5. Equal values and a null compare both
		/// return false.
		/// </summary>
		public bool HasHigherPriority(ContextBase compare)
		{
			if (compare != null)
            {
                if (this.PriorityValue < compare.PriorityValue)
                {
                    return true;
                }
            }

            return false;
		}
		#endregion

		#region Cog Snapshot Synchronization related properties & methods

        /// <summary>
        /// Only runtime state: XmlIgnore keeps it out of XML, and without DataMember the
        /// DataContract serializer skips it too. CopyTo still copies it.
        /// </summary>
        [XmlIgnore]
		public bool ClockSourceAdjustment
		{
			get;
			set;
		}

        #region Validation

        [XmlIgnore]
        public bool HasSymbolRef
        {
            get { return !string.IsNullOrEmpty(this.Symbol); }
        }
        [XmlIgnore]
        public bool HasGroupRef
        {
            get { return !string.IsNullOrEmpty(this.Group); }
        }
        [XmlIgnore]
        public bool HasDatasourceRef
        {
            get { return !string.IsNullOrEmpty(this.Datasource); }
        }
        [XmlIgnore]
        public bool HasElementRef
        {
            get { return !string.IsNullOrEmpty(this.Element); }
        }
        [XmlIgnore]
        public bool HasContextRef
        {
            // Element is not counted as a context reference here; only Datasource, Group and
            // Symbol are.
            get { return HasDatasourceRef || HasGroupRef || HasSymbolRef; }
        }

        /// <summary>
        /// Clear all context references
        /// </summary>
        public void ClearContextRefs()
        {
            // Element and DatasourceContent are left as they are, matching the set of values
            // HasContextRef checks.
            this.Group = null;
            this.Datasource = null;
            this.Symbol = null;
        }
        #endregion

        #endregion

        #region Helper functions

        /// <summary>
        /// The ref string accumulates the result; an empty or null parameter leaves it unchanged.
        /// </summary>
        internal static void PreppendToStringParameter(ref string tostring, string parameter)
        {
            if (!string.IsNullOrEmpty(parameter))
            {
                if (string.IsNullOrEmpty(tostring))
                {
                    tostring = parameter;
                }
                else
                {
                    tostring = string.Format(CultureInfo.InvariantCulture, "{0}, {1}", parameter, tostring);
                }
            }
        }

		/// <summary>
		/// With providerFrom null, any AF time expression is read with the invariant culture first.
		/// Only the string result is returned; the parsed DateTime is dropped.
		/// </summary>
		protected static string CoerceTimeForXmlSerialization(object dateTime, string time)
		{
			CoerceTime(ref dateTime, ref time, CultureInfo.InvariantCulture, null);
			return time;
		}

		/// <summary>
		/// Reads serialized text as invariant and renders it in the current culture; if the
		/// invariant read throws FormatException, the same text is tried again as current-culture
		/// input.
		/// </summary>
		protected static string CoerceTimeFromXmlSerialization(object dateTime, string time)
		{
			try
			{
				CoerceTime(ref dateTime, ref time, CultureInfo.CurrentCulture, CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				CoerceTime(ref dateTime, ref time, CultureInfo.CurrentCulture, CultureInfo.CurrentCulture);
			}

			return time;
		}

		public static string ConvertDateTimeKindUnspecifiedError { get { return Resources.Resource.ConvertDateTimeKindUnspecified; } }

		/// <summary>
		/// Rejects a missing provider or a provider with no TimeZone before any parsing, so later
		/// AFTime calls always get a usable zone.
		/// </summary>
		[CLSCompliant(false)]
		protected static void ValidateFormatProvider(OSIsoft.AF.Time.AFTimeZoneFormatProvider provider)
		{
			if (object.ReferenceEquals(provider, null))
			{
				throw new ArgumentException("AFTimeZoneFormatProvider can not be null");
			}

			if (object.ReferenceEquals(provider.TimeZone, null))
			{
				throw new ArgumentException("AFTimeZoneFormatProvider.AFTime can not be null");
			}
		}

		/// <summary>
		/// Resolves timeStr in this order: a DateTime with an explicit zone or offset, then a plain
		/// number, then a time of day, and last an AF time expression. dateTime is set to the
		/// parsed value only for absolute times; otherwise it is null. Empty input returns at once
		/// with timeStr unchanged.
		/// </summary>
		protected static void CoerceTime(ref object dateTime, ref string timeStr, IFormatProvider providerTo, IFormatProvider providerFrom)
        {
			bool isHHMM = false;
			dateTime = null;

            if (string.IsNullOrEmpty(timeStr))
            {
                return;
            }

            DateTime time;
            // Parsing with the invariant culture keeps the result independent of the user's
            // regional settings.
            bool isDateTime = DateTime.TryParse(timeStr, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AllowWhiteSpaces, out time);
            // Only strings carrying a zone or offset, such as a trailing Z or +02:00, get a Local
            // or Utc kind and can be converted to UTC here.
            if (isDateTime && time.Kind != DateTimeKind.Unspecified)
            {
                // convert to UTC and render as RFC 3339
                time = TimeZoneInfo.ConvertTime(time, TimeZoneInfo.Utc);

                timeStr = ParseToRfc3339Format(time);
                dateTime = time;
            }
            else
            { 
                // A numeric string stops all further steps, whether it became an epoch time or was
                // left as a small number.
                if (TryParseDouble(ref timeStr, ref dateTime))
                {
                    return;
                }

				// A recognized time of day is rewritten to invariant HH:mm:ss text and keeps
				// dateTime null; isHHMM stops it from reaching the AF conversion below.
				isHHMM = TryParseHHMM(ref dateTime, ref timeStr);
            }

			// Reached when nothing produced an absolute time or a time of day.
			if (object.ReferenceEquals(null, dateTime) && !isHHMM)
			{
				// a date time without a time zone kind cannot be converted to UTC
				if (isDateTime && time.Kind == DateTimeKind.Unspecified)
				{
					throw new InvalidOperationException(ConvertDateTimeKindUnspecifiedError);
				}

				// Otherwise, using AF time parser to convert it. 
				timeStr = ConvertAFTimeString(timeStr, providerTo, providerFrom);
			}
		}
        
        /// <summary>
        /// Variant of CoerceTime that reads the input in the formatter's time zone. Zone-less dates
        /// are accepted here, because AFTime.Parse resolves them with the formatter's zone.
        /// </summary>
        [CLSCompliant(false)]
        protected static void CoerceTimeByTimeZone(ref object datetime, ref string time, OSIsoft.AF.Time.AFTimeZoneFormatProvider formatter)
        {
            ValidateFormatProvider(formatter);

			DateTime tryTimeDatePart;

			// Three attempts with the formatter, with and without whitespace flags, and then with
			// the invariant culture. NoCurrentDateDefault makes a time-only string parse to the
			// date 0001-01-01.
			bool isDateTime = DateTime.TryParse(time, formatter, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out tryTimeDatePart) ||
                              DateTime.TryParse(time, formatter, DateTimeStyles.NoCurrentDateDefault, out tryTimeDatePart) ||
                              DateTime.TryParse(time, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out tryTimeDatePart);
            if (isDateTime)
            {
				// A date equal to MinValue means the text held only a time, so it is kept as a
				// time of day instead of being bound to a date.
				if (tryTimeDatePart.Date == DateTime.MinValue && TryParseHHMM(ref datetime, ref time))
				{
					return;
				}
                OSIsoft.AF.Time.AFTime afTime;
                // AFTime.Parse reads the text with the formatter's zone; the result is stored and
                // written as UTC.
                afTime = OSIsoft.AF.Time.AFTime.Parse(time, formatter);
				datetime = afTime.UtcTime;
				time = ParseToRfc3339Format(afTime.UtcTime);
            }
            else
            {
				// Numbers and then times of day are handled as in CoerceTime before anything is
				// treated as an AF expression.
				if (TryParseDouble(ref time, ref datetime))
				{
					return;
				}


				if (TryParseHHMM(ref datetime, ref time))
				{
					return;
				}


                bool tryConvert = true;

                try
                {
                    // The first attempt reads and writes with the formatter; tryConvert stays true
                    // only if this throws.
                    time = OSIsoft.AF.Time.AFTime.ConvertString(time, formatter, formatter, true);
                    tryConvert = false;
                }
                catch (Exception)
                {
                }


                if (tryConvert)
                {
                    // Fallback that reads the text as invariant; an exception here is not caught
                    // and reaches the caller.
                    time = OSIsoft.AF.Time.AFTime.ConvertString(time, CultureInfo.InvariantCulture, formatter, true);
                }
            }
        }

		/// <summary>
		/// This method does the following: 
		///   - check the input timeStr to see if it is number; 
		///   - if it is a whole number in range 1-31 or with 4/6/8 digits, then it is left as it is;
		///   - otherwise, it assumes it is a seconds since Jan. 1st 1970, then converts the seconds to a valid DateTime.
		/// </summary>
		/// <param name="timeStr">To store AF Time string format</param>
		/// <param name="dateTime">To store the DateTime parsed</param>
		/// <returns>true if the time string is a number, false otherwise</returns>
		private static bool TryParseDouble(ref string timeStr, ref object dateTime)
		{
			double seconds;
			// Check to see if the timestr is a number.
			if (double.TryParse(timeStr, out seconds))
			{
				// split the seconds with '.' and check the length of the integral part
				string[] parts = seconds.ToString(CultureInfo.InvariantCulture).Split('.');
				int firstPartLength = parts[0].Length;

				// Kept as written: whole numbers from 1 to 31, and whole numbers with 4, 6 or 8
				// integral digits, so "15" and "2015" stay as they are. Any fraction, or another
				// length, such as the 10 digits of "1444691295", is read as epoch seconds.
				if (parts.Length > 1 || 
					(seconds < 1 || seconds > 31) &&
					(firstPartLength != 4) &&
					(firstPartLength != 6) &&
					(firstPartLength != 8))
				{
					// Assume the datetime is seconds since UTC epoch (Jan 1st 1970)  
					// eg for 1444691295, it would convert to October 12, 2015 23:08:15 UTC
					dateTime = TimeUtilities.FromUtcSeconds(seconds);
					// The result has the UTC layout, so timeStr now holds an absolute UTC time.
					timeStr = ParseToRfc3339Format((DateTime)dateTime);
				}
				return true;
			}

			return false;
		}

		/* This assists with conversion of AF Time strings between culture formats, for example:
		 *   - "now"
		 *   - "now + 20 s"
		 *   - "today +8hour"
		 */ 
		private static string ConvertAFTimeString(string timeStr, IFormatProvider providerTo, IFormatProvider providerFrom)
		{
			// Without a source provider, the invariant culture is tried first; if that throws,
			// null is passed as the source instead.
			if (providerFrom == null)          // when the serialized time is not RFC3339 format.
			{
				try
				{
					timeStr = OSIsoft.AF.Time.AFTime.ConvertString(timeStr, CultureInfo.InvariantCulture, providerTo, true);
				}
				catch (Exception)
				{
					timeStr = OSIsoft.AF.Time.AFTime.ConvertString(timeStr, null, providerTo, true);
				}
			}
			else
			{
				timeStr = OSIsoft.AF.Time.AFTime.ConvertString(timeStr, providerFrom, providerTo, true);
			}

			return timeStr;
		}

		// check if this is a time without a date in the current culture, a time span,
		// or a time with decimal seconds using the culture's decimal separator
		private static bool TryParseHHMM(ref object dateTime, ref string timeStr)
		{
			bool hhmm = false;
			DateTime tryTime;
			TimeSpan tryTimeSpan;

			// Time-only text in the current culture parses to the date 0001-01-01, which the next
			// check uses to tell it from a full date.
			if (DateTime.TryParse(timeStr, CultureInfo.CurrentCulture, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out tryTime))
			{
				if (tryTime.Date == DateTime.MinValue.Date)
				{
					timeStr = tryTime.ToString(HHMMSSDecimalsFormat, CultureInfo.InvariantCulture);
					hhmm = true;
				}
			}
			else if (TimeSpan.TryParse(timeStr, out tryTimeSpan))
			{
				// Only the hour, minute, second and millisecond parts are used: "1.02:00:00" loses
				// its day and becomes 02:00:00, and ticks finer than a millisecond are dropped.
				tryTime = DateTime.MinValue;
				tryTime = tryTime.AddHours(tryTimeSpan.Hours);
				tryTime = tryTime.AddMinutes(tryTimeSpan.Minutes);
				tryTime = tryTime.AddSeconds(tryTimeSpan.Seconds);
				tryTime = tryTime.AddMilliseconds(tryTimeSpan.Milliseconds);
				timeStr = tryTime.ToString(HHMMSSDecimalsFormat, CultureInfo.InvariantCulture);
				hhmm = true;
			}
			else
			{
				// This branch covers cultures with a decimal separator other than '.', where
				// DateTime.TryParse failed on a time with a fraction of a second.
				string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
				if (decimalSeparator != ".")
				{
					// The ':' custom specifier writes the culture's time separator; formatting it
					// with a trailing space and then cutting the last character leaves only the
					// separator.
					string timeSeparator = DateTime.MinValue.ToString(": ", CultureInfo.CurrentCulture);
					timeSeparator = timeSeparator.Substring(0, timeSeparator.Length - 1);

					double digits;
					int firstSeparator = timeStr.IndexOf(timeSeparator, 0, StringComparison.CurrentCulture);
					// The steps check a digit before the first separator, minute digits between
					// the two separators, and second digits before the decimal separator.
					if (firstSeparator > 0 && double.TryParse(timeStr.Substring(firstSeparator - 1, 1), out digits))
					{
						int secondSeparator = timeStr.IndexOf(timeSeparator, firstSeparator + 1, StringComparison.CurrentCulture);
						if (secondSeparator > firstSeparator + 1 && double.TryParse(timeStr.Substring(firstSeparator + 1, secondSeparator - firstSeparator - 1), out digits))
						{
							int decimalPosition = timeStr.IndexOf(decimalSeparator, secondSeparator + 1, StringComparison.CurrentCulture);
							if (decimalPosition > secondSeparator + 1 && double.TryParse(timeStr.Substring(secondSeparator + 1, decimalPosition - secondSeparator - 1), out digits))
							{
								// Starts at 1 so that the decimal separator is counted together
								// with the digits after it.
								int fractionLength = 1;
								int position = decimalPosition + 1;
								while (position < timeStr.Length && double.TryParse(timeStr.Substring(position, 1), out digits))
								{
									position++;
									fractionLength++;
								}

								if (fractionLength > 1)
								{
									// Example with ',' as decimal separator and ':' as time
									// separator: "10:30:15,25" gives fraction ",25" and remaining
									// text "10:30:15".
									string fraction = timeStr.Substring(decimalPosition, fractionLength);
									string timeWithoutFraction = timeStr.Remove(decimalPosition, fractionLength);
									if (DateTime.TryParse(timeWithoutFraction, CultureInfo.CurrentCulture, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out tryTime) &&
										tryTime.Date == DateTime.MinValue.Date)
									{
										double fractionSeconds;
										if (double.TryParse(fraction, out fractionSeconds))
										{
											// ",25" read in the current culture is 0.25, which
											// adds 2,500,000 ticks, so the result is written as
											// "10:30:15.25".
											tryTime = new DateTime(tryTime.Ticks + (long)(fractionSeconds * TimeSpan.TicksPerSecond));
										}

										timeStr = tryTime.ToString(HHMMSSDecimalsFormat, CultureInfo.InvariantCulture);
										hhmm = true;
									}
								}
							}
						}
					}
				}
			}

			// A time of day is not an absolute time, so any earlier dateTime value is cleared.
			if (hhmm)
			{
				dateTime = null;
			}

			return hhmm;
		}

		public static string ParseToRfc3339Format(DateTime dateTime)
		{
            // Local times are converted to UTC, Unspecified throws because its offset is unknown,
            // and Utc is kept unchanged.
            switch (dateTime.Kind)
            {
                case DateTimeKind.Local:
                    dateTime = TimeZoneInfo.ConvertTime(dateTime, TimeZoneInfo.Utc);
                    break;
                case DateTimeKind.Unspecified:
                    throw new InvalidOperationException(ConvertDateTimeKindUnspecifiedError);
                case DateTimeKind.Utc:
                default:
                    break;
            }

            string time = dateTime.ToString(Rfc3339Format, CultureInfo.InvariantCulture);
            return time;
		}

        /// <summary>
        /// Convert a time string in invariant format to the user's current long time format.
        /// Sub-second digits are added to the format when the time has a fraction of a second.
        /// </summary>
        /// <param name="time">time string in invariant format</param>
        /// <returns>the localized time, or the input when it cannot be parsed</returns>
        public static string LocalizeHHMMTime(string time)
        {
            DateTime dt;
            // A null time, or text that does not parse with the invariant culture, is returned
            // unchanged.
            if (time != null && DateTime.TryParse(time, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out dt))
            {
                string format = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                // if there are fractions of a second, add them to the format
                long milliseconds = dt.Ticks % TimeSpan.TicksPerSecond;
                // Holds the remainder in ticks, not in milliseconds; any value above zero means
                // the time has a fraction of a second.
                if (milliseconds > 0)
                {
                    format = GenerateSubSecondsFormat(format, "FFFFFFF");
                }

                time = dt.ToString(format, CultureInfo.CurrentCulture);
            }
            return time;
        }

        /// <summary>
        /// Build a .NET format with fractional seconds. Reuse the long time format in current
        /// culture setting; if it already has fractional seconds they are replaced by the given fraction,
        /// otherwise the fraction is inserted after the seconds.
        /// </summary>
        /// <param name="longTimePattern">the time pattern; the current culture's long time pattern when empty</param>
        /// <param name="fraction">the fractional seconds format characters</param>
        /// <returns></returns>
        public static string GenerateSubSecondsFormat(string longTimePattern, string fraction)
        {
            // An empty pattern falls back to the culture's long time pattern, and an empty
            // fraction returns that pattern unchanged.
            if (longTimePattern == null || longTimePattern.Length == 0)
            {
                longTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            }

            if (fraction == null || fraction.Length == 0)
            {
                return longTimePattern;
            }

            string format = "";

			// Search the pattern for the decimal separator, "." or "," followed by f,
			// and otherwise for the first f.
			int decimalIndex = longTimePattern.LastIndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "f", StringComparison.OrdinalIgnoreCase);
            // The separator written before the fraction; it changes to '.' or ',' when the
            // pattern's own separator is found, and stays as the culture's separator when only a
            // bare f is found.
            string subelement = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

			// Searches use OrdinalIgnoreCase, so F specifiers are found as well as f.
			if (decimalIndex < 0)
			{
				decimalIndex = longTimePattern.LastIndexOf(".f", StringComparison.OrdinalIgnoreCase);

				if (decimalIndex < 0)
				{
					decimalIndex = longTimePattern.LastIndexOf(",f", StringComparison.OrdinalIgnoreCase);

					if (decimalIndex < 0)
					{
						decimalIndex = longTimePattern.IndexOf("f", StringComparison.OrdinalIgnoreCase);
					}
					else
					{
						subelement = ",";
					}
				}
				else
				{
					subelement = ".";
				}
			}

			// No fraction in the pattern: the separator and fraction go after the first "ss", or
			// else the first "s". "h:mm:ss tt" with '.' and "FFFFFFF" becomes "h:mm:ss.FFFFFFF
			// tt". Without any s, the pattern is returned unchanged.
			if (decimalIndex < 0)
			{
				string subelement_s = "ss";
				int s = longTimePattern.IndexOf(subelement_s, 0, StringComparison.OrdinalIgnoreCase);

				if (s < 0)
				{
					subelement_s = "s";
					s = longTimePattern.IndexOf(subelement_s, 0, StringComparison.OrdinalIgnoreCase);
				}
				if (s >= 0)
				{
					format = longTimePattern.Substring(0, (s + subelement_s.Length)) + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + fraction + ((longTimePattern.Length > s + subelement_s.Length) ? longTimePattern.Substring(s + subelement_s.Length) : "");
				}
				else
				{
					format = longTimePattern;
				}
			}
			else
			{
                // Text after the last f, such as a designator, is kept after the new fraction.
                int lastf = longTimePattern.LastIndexOf("f", StringComparison.OrdinalIgnoreCase);
                string extension = "";
                if (lastf >= 0)
                {
                    if (longTimePattern.Length > lastf + 1)
                    {
                        extension = longTimePattern.Substring(lastf + 1);
                    }
                }
                // "HH:mm:ss.fff" gives decimalIndex 8 and an empty extension, so the result is
                // "HH:mm:ss.FFFFFFF".
                format = longTimePattern.Substring(0, decimalIndex) + subelement + fraction + extension;
            }

            return format;
        }

        #endregion
    }
}
