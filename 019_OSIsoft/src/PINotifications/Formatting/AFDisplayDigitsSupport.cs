using System;
using System.Globalization;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Formatter used from SDK 2.10.0 on: a value with display digits is rounded as the attribute
    /// asks (a positive count gives that many decimals, a negative one that many significant
    /// digits); without display digits it is formatted as the legacy formatter does.
    /// </summary>
    public class AFDisplayDigitsSupport : INumericFormatter
    {
        public AFDisplayDigitsSupport(string doubleFormatString)
        {
            DoubleFormatString = doubleFormatString;
        }

        public string DoubleFormatString { get; set; }

        public string FormatDouble(double value, int? displayDigits)
        {
            if (displayDigits == null || double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString(DoubleFormatString);
            return Format(value, displayDigits.Value);
        }

        public string FormatSingle(float value, int? displayDigits)
        {
            if (displayDigits == null || float.IsNaN(value) || float.IsInfinity(value))
                return value.ToString();
            return Format(value, displayDigits.Value);
        }

        public string FormatDecimal(decimal value, int? displayDigits)
        {
            if (displayDigits == null)
                return value.ToString();
            return Format((double)value, displayDigits.Value);
        }

        private static string Format(double value, int displayDigits)
        {
            if (displayDigits >= 0)
                return value.ToString("F" + displayDigits, CultureInfo.CurrentCulture);

            // Significant digits: the general format rounds to that many and drops trailing zeros.
            return value.ToString("G" + (-displayDigits), CultureInfo.CurrentCulture);
        }
    }
}
