using System;
using System.Runtime.Serialization;
using System.Xml;
using OSIsoft.AF.Time;
using System.Xml.Serialization;
using System.Globalization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// A time range whose boundaries are each held twice: as the original string (start/end) and,
    /// when the string coerces to an absolute time, as a boxed DateTime (startobject/endobject).
    /// Both copies are compared by Equals, so setters must keep them consistent.
    /// </summary>
    [DataContract]
    public class Range : ContextBase
    {
        // Summary:
        //     ISO 8601 compliant date format of "basic" (e.g., "1995-02-23T03:05:00.0000Z")
        public const string PIServerTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK";
        //
        // Summary:
        //     ISO 8601 compliant time-only format (e.g., T03:05:00.0000Z")
        public const string PIServerTimeOnlyFormat = "HH':'mm':'ss'.'FFFFFFFK";

        /// <summary>
        /// Null whenever the boundary is relative or unparsed; every code path that casts this
        /// field to DateTime first checks it for null.
        /// </summary>
        object startobject = null; // Can be DateTime or null
        object endobject = null;
        string start = null;
        string end = null;
        /// <summary>
        /// Pinned takes part in Equals, GetHashCode and ToString, so two otherwise identical ranges
        /// differ when only one is pinned.
        /// </summary>
        bool pinned = false;

        public Range()
        {
            DatasourceContent = null;
        }

        public Range(DateTime startTime, DateTime endTime)
        {
            SetTimeRange(startTime, endTime);
        }

        public Range(string startTime, string endTime)
        {
            SetTimeRange(startTime, endTime);
        }

        [CLSCompliant(false)]
        public Range(string startTime, string endTime, AFTimeZoneFormatProvider formatter)
        {
            SetTimeRange(startTime, endTime, formatter);
        }

        /// <summary>
        /// Builds a Range object for a Sqaure Type Range ( a range in which the start date equals the end date
        /// based off on the start date's and end date's timezonified time given the timeZoneInfo provided, 
        /// and the UI starting time(t), and end time(t+1) provided.
        /// </summary>
        /// <param name="startTime">The starting time in string format of the range.</param>
        /// <param name="endTime">The ending time in string format of the range.</param>
        /// <param name="timeZoneInfo">Time zoneInfo.</param>
        /// <returns>The Range object that contains the information provided into squared range values.</returns>
        public static Range CreateRangeForTimeZoneInfo(string startTime, string endTime, TimeZoneInfo timeZoneInfo)
        {
            // Checked before any AF call so a null surfaces as ArgumentNullException naming the
            // parameter rather than a NullReferenceException from the property reads below.
            if (object.ReferenceEquals(timeZoneInfo, null))
            {
                throw new ArgumentNullException("timeZoneInfo");
            }

            // The custom AF zone copies the system zone's adjustment rules, so daylight saving
            // shifts follow the given TimeZoneInfo rather than the local machine zone.
            AFTimeZone timeZone = AFTimeZone.CreateCustomTimeZone(
                timeZoneInfo.DisplayName,
                timeZoneInfo.BaseUtcOffset,
                timeZoneInfo.DisplayName,
                timeZoneInfo.StandardName,
                timeZoneInfo.DaylightName,
                timeZoneInfo.GetAdjustmentRules(),
                false);
            AFTimeZoneFormatProvider formatProvider = new AFTimeZoneFormatProvider(timeZone, CultureInfo.CurrentCulture);

            Range retRange = new Range();

            // The format provider carries both the zone and the current culture, so the same
            // strings can parse differently for callers with different cultures.
            retRange.SetTimeRange(startTime, endTime, formatProvider);

            return retRange;
        }

		/// <summary>
		/// Override of Copy function.
		/// </summary>
		/// <returns>A copy of the Range object.</returns>
        public override ContextBase Copy()
        {
            Range obj = new Range();
            this.CopyTo(obj);
            return obj;
        }

        /// <summary>
        /// This function is called when Range is being copied in Contextbase Refval 
        /// </summary>
        /// <param name="obj">Contextbase object which should be of type Range</param>
        public void CopyRefTo(ContextBase obj)
        {
            // Copies only the ContextBase state; the time strings, parsed DateTimes, Pinned and
            // range details are left untouched on the target.
            base.CopyTo(obj);
        }

        public override void CopyTo(ContextBase obj)
        {
            base.CopyTo(obj);
            var typedTarget = obj as Range;
            if(typedTarget != null)
            {
                typedTarget.start = this.start;
                typedTarget.end = this.end;
                typedTarget.startobject = this.startobject;
                typedTarget.endobject = this.endobject;
                typedTarget.Pinned = this.Pinned;
                
                // When details exist they attach a copy to the target; otherwise the target's own
                // details are refreshed so they do not keep state from before the copy.
                if(!object.ReferenceEquals(this.ActualRangeDetails, null))
                {
                    this.ActualRangeDetails.AttachCopy(typedTarget);
                }
                else
                {
                    //Force to default invalid value or if someone
                    //attached a datetime time (absolute) to startobject/endobject
                    typedTarget.RefreshActualRangeDetails();
                }
            }
        }

        /// <summary>
        /// Is an absolute time.
        /// </summary>
        /// <param name="time">Time value</param>
        /// <returns></returns>
        public static bool IsAbsolute(object time)
        {
            // Absolute time is defined by DateTime
            if ((time != null) && (time.GetType() == typeof(DateTime)))
            {
                return true;
            }
            else
            {
                return false; // Is not an absolute time if it is NOT a DateTime
            }
        }

        /// <summary>
        /// Relative means the trimmed text starts with '*', '+' or '-'. Null, empty and
        /// all-whitespace input return false.
        /// </summary>
        public static bool IsRelative(string time)
        {
            if ((time != null) && (time.Length > 0))
            {
                string tTime = time.Trim(); // remove whitespace pads
                if ((tTime.Length > 0) && ((tTime[0] == '*') || (tTime[0] == '+') || (tTime[0] == '-')))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Updating means "*" alone or "*" followed, after optional spaces, by '+'. For example "*
        /// + 1h" is updating, while "*-1h" and "+1h" are not.
        /// </summary>
        public static bool IsUpdating(string time)
        {
            if ((time != null) && (time.Length > 0))
            {
                string tTime = time.Trim(); // remove whitespace pads
                if (tTime.Length > 0)
                {
                    if (tTime[0] == '*') // Is at least a wildcard
                    {
                        if (tTime.Length == 1)
                        {
                            return true;
                        }
                        else // Is a wildcard, remove it and the whitespace pads and see if there is a plus sign
                        {
                            // TrimStart removes every leading '*', so "** +1h" is also treated as
                            // updating.
                            tTime = tTime.TrimStart(new char[] { '*' }).Trim();
                            if (tTime.Length > 0)
                            {
                                if (tTime[0] == '+')
                                {
                                    // Wildcard has a plus sign meaning updating data
                                    return true;

                                    // NOTES: We are are assuming full resolve relative time in this code.
                                    // We could check to see if the time has more info after this "+",
                                    // but with full resolve, if it has a "+" it is updating.
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets a valid DateTime StartTime value and updates the start string, converted
        /// to the desired format (i.e. RFC3339).
        /// </summary>
        /// <param name="startTime">The desired start time in DateTime format.</param>
        public void SetStartTime(DateTime startTime)
        {
            // The DateTime and its string form are set together so the absolute and string
            // representations agree.
            startobject = startTime;
            start = ParseToRfc3339Format(startTime);
            RefreshActualRangeDetails();
        }

        /// <summary>
        /// Sets a valid DateTime EndTime value and updates the end string.
        /// </summary>
        /// <param name="endTime">The desired end time in DateTime format.</param>
        public void SetEndTime(DateTime endTime)
        {
            endobject = endTime;
            end = ParseToRfc3339Format(endTime);
            RefreshActualRangeDetails();
        }

        /// <summary>
        /// Sets a valid DateTime time range.
        /// </summary>
        /// <param name="startTime">The desired start time.</param>
        /// <param name="endTime">The desired end time.</param>
        public void SetTimeRange(DateTime startTime, DateTime endTime)
        {
            // ensure that end time is at or after start time
            if (startTime <= endTime)
            {
                // The start is set before the end, and each setter refreshes the range details, so
                // the details are refreshed twice and see the new start with the old end in
                // between.
                SetStartTime(startTime);
                SetEndTime(endTime);
            }
        }

        /// <summary>
        /// Gets the underlying DateTime values of the time range.
        /// </summary>
        /// <param name="startTime">DateTime value for the start of the range, if set</param>
        /// <param name="endTime">DateTime value for the end of the range, if set</param>
        /// <returns>Returns true if both start and end times are set in DateTime format</returns>
        /// <remarks>
        /// <para>If both start and end boundaries are DateTime (i.e. have no relative
        /// time components), startTime and endTime will both be set, and True will be
        /// returned. Otherwise, False will be returned and any boundary that is not
        /// a DateTime is output as DateTime.MinValue.</para>
        /// </remarks>
        public bool GetTimeRange(out DateTime startTime, out DateTime endTime)
        {
            // Any boundary that is not an absolute DateTime comes out as DateTime.MinValue, and
            // the method then returns false.
            startTime = endTime = DateTime.MinValue;
            bool ret = true;

            // Output start time, if set
            if (startobject != null)
            {
                // The cast is valid only because startobject only ever holds a DateTime or null.
                startTime = (DateTime)startobject;
            }
            else
            {
                ret = false;
            }

            // Output end time, if set
            if (endobject != null)
            {
                endTime = (DateTime)endobject;
            }
            else
            {
                ret = false;
            }

            // Return true if both times were DateTime
            return (ret);
        }

        /// <summary>
        /// Sets a new time range (string). The times are validated and new parsed
        /// objects are set if the times are valid. 
        /// </summary>
        /// <param name="startTime">The new start time.</param>
        /// <param name="endTime">The new end time.</param>
        public void SetTimeRange(string startTime, string endTime)
        {
            // Both parsed values are cleared first so a boundary whose string does not coerce to
            // an absolute time is not left holding a stale DateTime.
            startobject = null;
            endobject = null;
            start = startTime;
            end = endTime;

            // Parsing uses the current culture, so the same strings can give different DateTimes
            // on machines with different culture settings.
            CoerceTime(ref startobject, ref start, CultureInfo.CurrentCulture, null);
            CoerceTime(ref endobject, ref end, CultureInfo.CurrentCulture, null);
            RefreshActualRangeDetails();
        }

        /// <summary>
        /// Sets a new time range (string) with the specified AFTimeZoneFormatProvider.
        /// </summary>
        /// <param name="startTime">The start time. May be an absolute time or relative string value.</param>
        /// <param name="endTime">The end time. May be an absolute time or relative string value.</param>
        /// <param name="formatter">The time zone-specific format provider.</param>
        [CLSCompliant(false)]
        public void SetTimeRange(string startTime, string endTime, AFTimeZoneFormatProvider formatter)
        {
            // Each half refreshes the range details on its own; unlike the DateTime overload,
            // start is not checked against end.
            this.SetStartTime(startTime, formatter);
            this.SetEndTime(endTime, formatter);
        }

        /// <summary>
		/// Sets a new start time (string). The time is validated and a new parsed
		/// object is set if the time is valid. 
		/// </summary>
		/// <param name="startTime">The start time. May be an absolute time or relative string value.</param>
        /// <param name="formatter">The time zone-specific format provider.</param>
        [CLSCompliant(false)]
        public void SetStartTime(string startTime, AFTimeZoneFormatProvider formatter)
        {
            startobject = null;
            start = startTime;
            CoerceTimeByTimeZone(ref startobject, ref start, formatter);
            RefreshActualRangeDetails();
        }

		/// <summary>
		/// Sets a new end time (string). The time is validated and a new parsed
		/// object is set if the time is valid. 
		/// </summary>
		/// <param name="endTime">The end time. May be an absolute time or relative string value.</param>
		/// <param name="formatter">The time zone-specific format provider.</param>
		[CLSCompliant(false)]
        public void SetEndTime(string endTime, AFTimeZoneFormatProvider formatter)
        {
            endobject = null;
            end = endTime;
            CoerceTimeByTimeZone(ref endobject, ref end, formatter);
            RefreshActualRangeDetails();
        }

        /// <summary>
        /// The serialized form goes through the invariant coercion helpers, so XML and
        /// data-contract output does not depend on the current culture.
        /// </summary>
        [XmlAttribute(AttributeName = "StartTime")]
        [DataMember(Name = "StartTime", EmitDefaultValue = false)]
        public string StartTimeInvariant
        {
            get
            {
                return CoerceTimeForXmlSerialization(startobject, start);
            }
            set
            {
                // Goes through the StartTime setter so the DateTime is re-derived from the string;
                // the extra refresh repeats the one that setter already performs.
                StartTime = CoerceTimeFromXmlSerialization(null, value);
                RefreshActualRangeDetails();
            }
        }

        [XmlIgnore]
        public string StartTime
        {
            get
            {
                if (startobject != null)
                {
                    // Absolute boundaries are always rendered as RFC 3339 text, whatever string
                    // was originally assigned.
                    return GetTime((DateTime)startobject);
                }
                else
                {
                   return LocalizeHHMMTime(start); 
                }
            }
            set
            {
                // Unlike SetTimeRange, startobject is not cleared first; it is passed by ref to
                // CoerceTime along with the new string.
                start = value;
                CoerceTime(ref startobject, ref start, CultureInfo.CurrentCulture, null);
                RefreshActualRangeDetails();
            }
        }

        [XmlAttribute(AttributeName = "EndTime")]
        [DataMember(Name = "EndTime", EmitDefaultValue = false)]
        public string EndTimeInvariant
        {
            get
            {
                return CoerceTimeForXmlSerialization(endobject, end);
            }
            set
            {              
                // Routed through the EndTime setter for the same reason as StartTimeInvariant, so
                // the string and DateTime stay in step.
                EndTime = CoerceTimeFromXmlSerialization(null, value);
                RefreshActualRangeDetails();
            }
        }

        [XmlIgnore]
        public string EndTime
        {
            get
            {
                if (endobject != null)
                {
                    return GetTime((DateTime)endobject);
                }
                else
                {
                    return LocalizeHHMMTime(end);
                }
            }
            set
            {
                end = value;
                CoerceTime(ref endobject, ref end, CultureInfo.CurrentCulture, null);
                RefreshActualRangeDetails();
            }
        }

        /// <summary>
        /// Gets the given DateTime as a string in RFC 3339 format.
        /// </summary>
        /// <param name="dtg">The DateTime to format.</param>
        /// <returns>The RFC 3339 representation of the given DateTime.</returns>
        private static string GetTime(DateTime dtg)
        {
            return ParseToRfc3339Format(dtg);
        }

        /// <summary>
        /// Once range details are attached they take precedence; only without them is the updating
        /// state worked out from the EndTime string.
        /// </summary>
        public virtual bool IsEndTimeUpdating()
        {
            if(!object.ReferenceEquals(this.ActualRangeDetails, null))
            {
                return this.ActualRangeDetails.IsEndTimeUpdating();
            }
            else
            {
                return IsUpdating(this.EndTime);
            }
        }

        public bool IsStartAbsolute()
        {
            return IsAbsolute(startobject);
        }

        public bool IsEndAbsolute()
        {
            return IsAbsolute(endobject);
        }

        /// <summary>
        /// A DateTime end is never relative, whatever its string form looks like.
        /// </summary>
        public bool IsEndRelative()
        {
            if (this.IsEndAbsolute())
            {
                return false;
            }
            return IsRelative(this.EndTime);
        }

        public bool IsStartRelative()
        {
            if (this.IsStartAbsolute())
            {
                return false;
            }
            return IsRelative(this.StartTime);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Range typedObj = obj as Range;
            if (typedObj == null)
            {
                return false;
            }
            
            // The DateTimes and the raw strings are both compared, so "*" and an equivalent
            // absolute time are never equal.
            if (!object.Equals(this.startobject, typedObj.startobject))
                return false;

            if (!object.Equals(this.endobject, typedObj.endobject))
                return false;

            if (!object.Equals(this.start, typedObj.start))
                return false;

            if (!object.Equals(this.end, typedObj.end))
                return false;

            if (this.pinned != typedObj.Pinned)
                return false;

            // Updating and resolved states are compared only when both sides carry range details;
            // if only one side has them, they are ignored.
            if (!object.ReferenceEquals(this.ActualRangeDetails, null) && !object.ReferenceEquals(typedObj.ActualRangeDetails, null))
            {
                if (this.IsEndTimeUpdating() != typedObj.IsEndTimeUpdating())
                    return false;

                if (this.ActualRangeDetails.IsResolved != typedObj.ActualRangeDetails.IsResolved)
                    return false;
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Range details are left out of the hash, which matches Equals skipping them whenever
        /// either side lacks details.
        /// </summary>
        public override int GetHashCode()
        {
            return
                HashCodeUtility.GetHashCodeOrZero(this.startobject) ^
                HashCodeUtility.GetHashCodeOrZero(this.endobject) ^
                HashCodeUtility.GetHashCodeOrZero(this.start) ^
                HashCodeUtility.GetHashCodeOrZero(this.end) ^
                HashCodeUtility.GetHashCodeOrZero(this.pinned) ^
                base.GetHashCode();
        }

        public static bool operator ==(Range range1, Range range2)
        {
            if (ReferenceEquals(range1, null))
            {
                return ReferenceEquals(range2, null);
            }

            return range1.Equals(range2);
        }

        public static bool operator !=(Range range1, Range range2)
        {
            return !(range1 == range2);
        }

        /// <summary>
        /// Ordering uses only the end boundary. Any null, non-absolute end, or datasource-bound
        /// range returns false, so a range can be neither less than, greater than nor equal to
        /// another.
        /// </summary>
        public static bool operator >(Range range1, Range range2)
        {
            if (ReferenceEquals(range1, null) || ReferenceEquals(range2, null))
            {
                return false;
            }

            return range1.endobject != null
                && range2.endobject != null
                && range1.DatasourceContent == null
                && range2.DatasourceContent == null
                && (DateTime)range1.endobject > (DateTime)range2.endobject;
        }
        
        public static bool operator >=(Range range1, Range range2)
        {
            if (ReferenceEquals(range1, null) || ReferenceEquals(range2, null))
            {
                return false;
            }

            return range1.endobject != null
                && range2.endobject != null
                && range1.DatasourceContent == null
                && range2.DatasourceContent == null
                && (DateTime)range1.endobject >= (DateTime)range2.endobject;
        }

        public static bool operator <(Range range1, Range range2)
        {
            if (ReferenceEquals(range1, null) || ReferenceEquals(range2, null))
            {
                return false;
            }

            return range1.endobject != null
                && range2.endobject != null
                && range1.DatasourceContent == null
                && range2.DatasourceContent == null
                && (DateTime)range1.endobject < (DateTime)range2.endobject;
        }

        public static bool operator <=(Range range1, Range range2)
        {
            if (ReferenceEquals(range1, null) || ReferenceEquals(range2, null))
            {
                return false;
            }

            return range1.endobject != null
                && range2.endobject != null
                && range1.DatasourceContent == null
                && range2.DatasourceContent == null
                && (DateTime)range1.endobject <= (DateTime)range2.endobject;
        }

        /// <summary>
        /// Returns 0 both for equal end times and for ranges that cannot be ordered at all, so 0
        /// does not mean Equals is true.
        /// </summary>
        public static int Compare(Range range1, Range range2)
        {
            int compareResult = 0;

            if (range1 < range2)
            {
                compareResult = -1;
            }
            else if (range1 > range2)
            {
                compareResult = 1;
            }
            return compareResult;
        }

        public override string ToString()
        {
            string itemsString = base.ToString();

            if (this.Pinned)
            {
                ContextBase.PreppendToStringParameter(ref itemsString, "pinned");
            }
            // Start is prepended last so it ends up first in the output: start, end, then
            // "pinned".
            ContextBase.PreppendToStringParameter(ref itemsString, this.EndTime);
            ContextBase.PreppendToStringParameter(ref itemsString, this.StartTime);
            return itemsString;
        }

        /// <summary>
        /// Swaps only the parsed DateTimes. The start/end strings keep their old values, and the
        /// range details are not refreshed.
        /// </summary>
        public bool SwapIfStartTimeIsLaterThanEndTime()
        {
            if (this.startobject != null &&
                this.endobject != null &&
                DateTime.Compare((DateTime)this.startobject, (DateTime)this.endobject) > 0)
            {
                var start = this.startobject;
                this.startobject = this.endobject;
                this.endobject = start;
                return true;
            }
            return false;
        }
        [XmlIgnore]
        public bool Pinned
        {
            get
            {
                return this.pinned;
            }
            set
            {
                this.pinned = value;
            }
        }

        /// <summary>
        /// Gets a unique object that contains detailed information about how
        /// the given range was evaluated against a particular datasource.
        /// This property enumerates information like:
        /// - The start time for the resolved range
        /// - The end time for the resolved range
        /// - Whether the range is updating or not
        /// - The feed start time for CoG sourced as a result of a signal processing operation.
        /// </summary>
        [XmlIgnore]
        public ActualRangeDetails ActualRangeDetails { get; internal set; }

        /// <summary>
        /// Refreshes the refresh the actual range data as
        /// a result of range data related to changing due to reassignment.
        /// </summary>
        private void RefreshActualRangeDetails()
        {
            // Ranges that were never evaluated have no details, and a change of boundary then
            // needs no refresh.
            if(!object.ReferenceEquals(this.ActualRangeDetails, null))
            {
                this.ActualRangeDetails.Refresh();
            }
        }

        /// <summary>
        /// Indicates whether the range instance is evaluated against a datasource, be it either
        /// successfully or unsuccessfully.
        /// </summary>
        /// <returns>True if the range has been evaluated against a datasource, be it either
        /// successfully or unsuccessfully; otherwise, false.</returns>
        public bool IsResolved()
        {
            // Without attached details a range counts as not resolved.
            return (!object.ReferenceEquals(this.ActualRangeDetails, null) && this.ActualRangeDetails.IsResolved);
        }
    }
}
