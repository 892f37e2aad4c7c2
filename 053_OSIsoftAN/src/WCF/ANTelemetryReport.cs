/*
 * Base for telemetry reports keyed by an enum, where each enum member owns one slot in an object
 * array indexed by the member's integer value. Derived reports fill slots through the protected
 * indexers or AddRange. GetData turns the slots into a named ANReportData, and
 * ReportFromTelemetryData rebuilds a report from such data by matching member names.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace OSIsoft.AN.WCF
{
    internal abstract class ANTelemetryReport<TEnum> where TEnum : struct
    {
        /// <summary>
        /// Computed once per closed generic type. The cast through object unboxes each member as
        /// int, which requires int as the enum's underlying type.
        /// </summary>
        private static readonly TEnum[] EnumValues = Enum.GetValues(typeof (TEnum)).OfType<TEnum>().ToArray();
        private static readonly string[] EnumValueStrings = EnumValues.Select(v => v.ToString()).ToArray();
        private static readonly int[] EnumIntValue = EnumValues.Select(v => ((int) ((object) v))).ToArray();
        private static readonly int MaxEnumValue = EnumIntValue.Max();

        private object[] _values;
        private string _sourcePostFix;

        protected ANTelemetryReport() : this(string.Empty) { }

        protected ANTelemetryReport(string path)
        {
            // One slot per integer from 0 to the largest member value, so members must be
            // non-negative; gaps in the enum leave unused slots.
            _values = new object[MaxEnumValue + 1];
            if (string.IsNullOrEmpty(path))
            {
                _sourcePostFix = string.Empty;
            }
            else
            {
                _sourcePostFix = path;
            }
        }

        public object this[TEnum enumKey]
        {
            get { return _values[((int) ((object) enumKey))]; }
            protected set { _values[(int) ((object) enumKey)] = value; }
        }

        public object this[int enumValue]
        {
            get { return _values[enumValue]; }
            protected set { _values[enumValue] = value; }
        }

        public ANReportData GetData()
        {
            // The report name is the enum type name followed by the path, e.g. enum Foo with path
            // "X" gives "FooX". Each pair is a member name and its slot value.
            return new ANReportData(typeof (TEnum).Name + _sourcePostFix, _sourcePostFix,
                Enumerable.Range(0, EnumValues.Length).Select(i => new KeyValuePair<string, object>(EnumValueStrings[i], _values[EnumIntValue[i]])));
        }

        internal static TReport ReportFromTelemetryData<TReport>(ANReportData data) where TReport : ANTelemetryReport<TEnum>
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // TReport needs a public parameterless constructor, and its path comes from that
            // constructor, not from data.
            var retVal = (Activator.CreateInstance<TReport>());
            var enumValueNames = Enum.GetNames(typeof(TEnum)).ToList();

            foreach (var vp in data.NamedValues)
            {
                // Unknown names are dropped. The name's position is mapped to the member's integer
                // value, which gives the slot.
                var idx = enumValueNames.IndexOf(vp.Key);
                if (idx != -1)
                {
                    retVal._values[EnumIntValue[idx]] = vp.Value;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Keys are raw slot indexes, in the form Histogram.GetValuesToWrite yields them. A later
        /// item with the same key overwrites an earlier one.
        /// </summary>
        protected void AddRange(IEnumerable<KeyValuePair<int, object>> itemsToAdd)
        {
            foreach (var item in itemsToAdd)
            {
                _values[item.Key] = item.Value;
            }
        }
    }
}
