/*
 * Stores one value per member of the enum TEnum in an object array, using each member's integer
 * value as the slot index. The enum's underlying type must be int, because (int)(object) unboxing
 * throws for any other type. GetData pairs each member name with its slot and wraps the pairs in
 * an ANReportData. ReportFromTelemetryData builds a report back from such data by matching the
 * names. Subclasses fill the slots through the protected setters or through AddRange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;


namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Object for sending telemetry data for improvement and measurement
    /// </summary>
    internal abstract class ANTelemetryReport<TEnum>
        where TEnum : struct
    {
        private object[] _values;
        private string _sourcePostFix;

        /// <summary>
        /// default constructor
        /// </summary>
        protected ANTelemetryReport()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Constructor allowing path overriding
        /// </summary>
        protected ANTelemetryReport(string path)
        {
            // The array length is the largest member value plus one, so members with values 0, 2
            // and 5 give six slots, three of them unused; a negative member value makes its slot
            // index invalid.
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

        /// <summary>
        /// Indexer property to allow use of enum as index
        /// </summary>
        public object this[TEnum enumKey]
        {
            get
            {
                return _values[(int)(object)enumKey];
            }

            protected set
            {
                _values[(int)(object)enumKey] = value;
            }
        }

        /// <summary>
        /// Allow use of numeric values as index to allow ease of iteration in backend
        /// </summary>
        public object this[int enumValue]
        {
            get
            {
                return _values[enumValue];
            }

            protected set
            {
                _values[enumValue] = value;
            }
        }

        /// <summary>
        /// Static initializers run in textual order, and each of these four fields reads the one
        /// above it, so they must keep this order.
        /// </summary>
        private static readonly TEnum[] EnumValues = Enum.GetValues(typeof(TEnum)).OfType<TEnum>().ToArray();
        private static readonly string[] EnumValueStrings = EnumValues.Select(v => v.ToString()).ToArray();
        private static readonly int[] EnumIntValue = EnumValues.Select(v => (int)(object)v).ToArray();
        private static readonly int MaxEnumValue = EnumIntValue.Max();

        public ANReportData GetData()
        {
            // For enum Foo with path "X", the source name is "FooX"; names that share a value read
            // the same slot.
            return new ANReportData(
                typeof(TEnum).Name + _sourcePostFix,
                _sourcePostFix,
                Enumerable.Range(0, EnumValues.Length).Select(i => new KeyValuePair<string, object>(EnumValueStrings[i], _values[EnumIntValue[i]])));
        }

        internal static TReport ReportFromTelemetryData<TReport>(ANReportData data)
            where TReport : ANTelemetryReport<TEnum>
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // TReport needs a public parameterless constructor, or this call throws.
            TReport report = Activator.CreateInstance<TReport>();
            List<string> names = Enum.GetNames(typeof(TEnum)).ToList();

            foreach (KeyValuePair<string, object> item in data.NamedValues)
            {
                // Enum.GetNames returns names in the same order as Enum.GetValues, so this
                // position also indexes EnumIntValue; keys that match no name are skipped.
                int index = names.IndexOf(item.Key);

                if (index != -1)
                {
                    report._values[EnumIntValue[index]] = item.Value;
                }
            }

            return report;
        }

        /// <summary>
        /// Keys are raw slot numbers and are not checked against the enum's members, so a key above
        /// MaxEnumValue throws, and a repeated key keeps its last value.
        /// </summary>
        protected void AddRange(IEnumerable<KeyValuePair<int, object>> itemsToAdd)
        {
            foreach (var newItem in itemsToAdd)
            {
                _values[newItem.Key] = newItem.Value;
            }
        }
    }
}
