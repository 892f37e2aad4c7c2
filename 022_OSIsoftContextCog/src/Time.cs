/*
 * Represents a single time instant. It is held either as a DateTime, with an RFC 3339 string
 * derived from it, or as raw text that CoerceTime may resolve into a parsed value. A Pinned flag
 * travels with the instant through equality, hashing, Compare, ToString and copying. The ordering
 * operators only order two DateTime instants that have no datasource content and return false
 * otherwise, so Compare falls back to 0 or uses Pinned as a tie-breaker. The absolute and relative
 * tests reuse Range's static helpers on the same two fields.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using OSIsoft.AF.Time;
using System.Globalization;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    [DataContract]
    public class Time : ContextBase
    {
        /// <summary>
        /// This flag travels with the instant: it takes part in equality and breaks ties in
        /// Compare.
        /// </summary>
        private bool pinned;
        /// <summary>
        /// Holds the parsed value: a DateTime marks an absolute time, and null means only the text
        /// form is known.
        /// </summary>
        private object itemField = null;
        /// <summary>
        /// Holds the text form, which is kept in step with itemField whenever a DateTime is
        /// assigned.
        /// </summary>
        private string timeString = null;

        public Time()
        {
            // With no content, equality compares the time fields directly.
            DatasourceContent = null;
        }

        public Time(string time)
        {
            timeString = time;
            // Both fields are passed by reference, so CoerceTime may fill itemField and rewrite
            // the stored text.
            CoerceTime(ref itemField, ref timeString, CultureInfo.CurrentCulture, null);
        }

        public Time(DateTime time)
        {

            // The value is routed through TimeItem so that the RFC 3339 text is derived at once.
            TimeItem = time;

        }

        [XmlIgnore]
        public object TimeItem
        {
            get
            {
                return itemField;
            }
            set
            {

                // Only DateTime values are accepted. Null, a string or any other type leaves both
                // fields unchanged, so TimeItem = "*" has no effect.
                if (value != null && value is DateTime)
                {
                    itemField = value;
                    timeString = ParseToRfc3339Format((DateTime)value);
                }
            }
        }

        [DataMember(Name = "Instant", EmitDefaultValue = false)]
        [XmlAttribute(AttributeName = "Instant")]

        public string InstantInvariant
        {
            get
            {
                // The value is serialized under the name Instant. The setter reuses Instant's
                // parsing, so deserialized text goes through the same steps as assigned text.
                return CoerceTimeForXmlSerialization(itemField, timeString);
            }
            set
            {
                Instant = value;
            }
        }

        [XmlIgnore]
        public string Instant
        {
            get
            {
                // A DateTime is always rendered as RFC 3339; otherwise the stored text goes
                // through LocalizeHHMMTime.
                if (itemField != null)
                {
                    return GetTime();
                }
                else
                {
                    return LocalizeHHMMTime(timeString);
                }
            }
            set
            {
                timeString = value;
                CoerceTime(ref itemField, ref timeString, CultureInfo.CurrentCulture, null);
            }
        }

        /// <summary>
        /// Gets the stored DateTime as a string in RFC 3339 format.
        /// </summary>
        /// <returns>The RFC 3339 representation of the stored DateTime.</returns>
        private string GetTime()
        {
            // This is reached only from the Instant getter, after itemField has been checked for
            // null.
            return ParseToRfc3339Format((DateTime)itemField);
        }


        /// <summary>
        /// Determines if absolute time is being used.
        /// Absolute times are always DateTime values.
        /// </summary>
        /// <returns>True if Time is absolute</returns>
        public bool IsAbsolute()
        {
            return Range.IsAbsolute(this.itemField);
        }

        public bool IsRelative() {
            // A DateTime is never relative. Otherwise the text counts as relative when its first
            // non-blank character is '*', '+' or '-', as in "*-1d".
            if (Range.IsAbsolute(this.itemField)) {
                return false;
            }
            return Range.IsRelative(this.timeString);
        }

        public override bool Equals(object obj)
        {
            // Here obj == null is a reference test on object, and a null argument is unequal.
            if (obj == null && (object)this != null)
                return false;

            // This is an exact type check, so subclasses are never equal to a Time.
            if (obj.GetType() != typeof(Time))
                return false;

            Time typedObj = obj as Time;
            if (typedObj == null)
                return false;

            if (this.Pinned != typedObj.Pinned)
                return false;

            if (this.DatasourceContent == null && typedObj.DatasourceContent == null)
            {
                if (this.itemField == null && typedObj.itemField == null)
                {
                    // Neither side has a parsed value or any text, so the inherited state decides.
                    if (this.timeString == null && typedObj.timeString == null)
                        return base.Equals(obj);

                    // Text forms are compared ordinal and case-insensitive, so "*-1D" equals
                    // "*-1d".
                    if (String.Compare(this.timeString, typedObj.timeString, StringComparison.OrdinalIgnoreCase) != 0)
                        return false;

                    return true;
                }

                // At least one side is parsed here. Boxed DateTime values compare by value, and a
                // parsed side against an unparsed one is unequal.
                return object.Equals(this.itemField, typedObj.itemField);
            }

            // When either side has datasource content, only the inherited state is compared.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // timeString is left out of the hash, so texts that differ only in letter case still
            // hash alike.
            return
                HashCodeUtility.GetHashCodeOrZero(this.DatasourceContent) ^
                HashCodeUtility.GetHashCodeOrZero(this.itemField) ^
                HashCodeUtility.GetHashCodeOrZero(this.Pinned) ^
                base.GetHashCode();
        }

        public static bool operator ==(Time time1, Time time2)
        {
            if (ReferenceEquals(time1, null))
            {
                return ReferenceEquals(time2, null);
            }

            if (ReferenceEquals(time2, null))
            {
                return false;
            }

            return time1.Equals(time2);
        }

        public static bool operator !=(Time time1, Time time2)
        {
            return !(time1 == time2);
        }

        public static bool operator >(Time time1, Time time2)
        {
            // Null operands, missing parsed values, differing value types or any datasource
            // content make every ordering operator return false. For such pairs neither < nor >=
            // holds.
            if (ReferenceEquals(time1, null) || ReferenceEquals(time2, null) || time1.itemField == null || time2.itemField == null)
            {
                return false;
            }

            if (time1.itemField.GetType() != time2.itemField.GetType())
            {
                return false;
            }

            return time1.itemField.GetType() == typeof(DateTime)
                && time1.DatasourceContent == null
                && time2.DatasourceContent == null
                && (DateTime)time1.itemField > (DateTime)time2.itemField;
        }

        public static bool operator <(Time time1, Time time2)
        {
            if (ReferenceEquals(time1, null) || ReferenceEquals(time2, null) || time1.itemField == null || time2.itemField == null)
            {
                return false;
            }

            if (time1.itemField.GetType() != time2.itemField.GetType())
            {
                return false;
            }

            return time1.itemField.GetType() == typeof(DateTime)
                && time1.DatasourceContent == null
                && time2.DatasourceContent == null
                && (DateTime)time1.itemField < (DateTime)time2.itemField;
        }

        public static bool operator >=(Time time1, Time time2)
        {
            if (ReferenceEquals(time1, null) || ReferenceEquals(time2, null) || time1.itemField == null || time2.itemField == null)
            {
                return false;
            }

            if (time1.itemField.GetType() != time2.itemField.GetType())
            {
                return false;
            }

            return time1.itemField.GetType() == typeof(DateTime)
                && time1.DatasourceContent == null
                && time2.DatasourceContent == null
                && (DateTime)time1.itemField >= (DateTime)time2.itemField;
        }

        public static bool operator <=(Time time1, Time time2)
        {
            if (ReferenceEquals(time1, null) || ReferenceEquals(time2, null) || time1.itemField == null || time2.itemField == null)
            {
                return false;
            }

            if (time1.itemField.GetType() != time2.itemField.GetType())
            {
                return false;
            }

            return time1.itemField.GetType() == typeof(DateTime)
                && time1.DatasourceContent == null
                && time2.DatasourceContent == null
                && (DateTime)time1.itemField <= (DateTime)time2.itemField;
        }

        public static int Compare(Time time1, Time time2)
        {
            int compareResult = 0;

            // Nulls sort first: Compare(null, t) is -1 and Compare(t, null) is 1.
            if (time2 == null && time1 == null)
            {
                return compareResult;
            }
            else if (time1 == null)
            {
                compareResult = -1;
            }
            else if (time2 == null)
            {
                compareResult = 1;
            }
            else if (time1 < time2)
            {
                compareResult = -1;
            }
            else if (time1 > time2)
            {
                compareResult = 1;
            }
            else if (time1.Pinned != time2.Pinned)
            {
                // Equal or non-orderable instants fall back to Pinned, with a pinned time sorting
                // after an unpinned one. Two 10:00 DateTimes where only time1 is pinned give 1.
                compareResult = time1.Pinned ? 1 : -1;
            }
            return compareResult;
        }

        public override string ToString()
        {
            string itemsString = base.ToString();
            ContextBase.PreppendToStringParameter(ref itemsString, this.Instant);
            ContextBase.PreppendToStringParameter(ref itemsString, this.Pinned.ToString());
            return itemsString;
        }

        public override ContextBase Copy()
        {
            Time objCopy = new Time();
            this.CopyTo(objCopy);
            return objCopy;
        }

        public override void CopyTo(ContextBase obj)
        {
            base.CopyTo(obj);
            var typedObj = obj as Time;

            if (typedObj != null)
            {
                typedObj.timeString = this.timeString;
                // The boxed DateTime is shared between the two objects; DateTime is immutable, so
                // the copy cannot be changed through it.
                typedObj.itemField = this.itemField;
                typedObj.Pinned = this.Pinned;
            }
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
    }
}
