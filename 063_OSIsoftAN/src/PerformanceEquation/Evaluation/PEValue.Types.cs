using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    internal sealed partial class PEValue
    {
        /// <summary>Value types (see PELexClass.Codes).</summary>
        internal const int NUMBER = PELexClass.FLOAT;
        internal const int STRING = PELexClass.STR;
        internal const int TIME = PELexClass.TIME;
        internal const int INTERVAL = PELexClass.TIME_SPAN;
        internal const int ENUM = PELexClass.ENUMERATION;
        internal const int ARRAY = PELexClass.VALUEARRAY;

        /// <summary>A comparison of values that cannot be compared.</summary>
        internal const int InconsistentResult = IncompatibleTypes;

        /// <summary>
        /// A boolean value tests as its value (comparisons give boolean values, also with null).
        /// </summary>
        public static bool operator true(PEValue value)
        {
            return (object)value != null && value._type == PELexClass.BOOL && (bool)value._value;
        }

        public static bool operator false(PEValue value)
        {
            return (object)value == null || value._type != PELexClass.BOOL || !(bool)value._value;
        }

        /// <summary>Value types by kind.</summary>
        internal static class PEValueType
        {
            internal const int Double = PELexClass.FLOAT;
            /// <summary>No value is of this type: all numbers are held as Double.</summary>
            internal const int Int = PELexClass.TokenInt;
            internal const int Boolean = PELexClass.BOOL;
            internal const int Date = PELexClass.TIME;
            internal const int Duration = PELexClass.TIME_SPAN;
            internal const int UOM = PELexClass.UOM;
            internal const int Array = PELexClass.VALUEARRAY;
            /// <summary>No value is of this type: NoResults is a bad enumeration value.</summary>
            internal const int NoResult = 313;
        }
    }
}
