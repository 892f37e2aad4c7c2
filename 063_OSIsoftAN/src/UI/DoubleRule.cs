using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// A simple double field with no units or symbol, validated against a range.
    /// </summary>
    [ComVisible(false)]
    public class DoubleRule : ValidationRule
    {
        /// <summary>
        /// Default contructor.
        /// </summary>
        public DoubleRule()
        {
            // These defaults accept every finite value, but positive or negative infinity still
            // fails the range checks below.
            Min = double.MinValue;
            Max = double.MaxValue;
        }

        /// <summary>
        /// Minimum acceptable value.
        /// </summary>
        public double Min { get; set; }

        /// <summary>
        /// Maximum acceptable value.
        /// </summary>
        public double Max { get; set; }

        /// <summary>
        /// Error message for value less than Min.
        /// </summary>
        public string BelowMinMessage { get; set; }

        /// <summary>
        /// Error message for value greater than Max.
        /// </summary>
        public string AboveMaxMessage { get; set; }

        /// <summary>
        /// Error message not a number.
        /// </summary>
        public string NotADoubleMessage { get; set; }

        /// <summary>
        /// Validates the specified value with the limits of the range.
        /// </summary>
        /// <param name="value">The double value</param>
        /// <param name="cultureInfo">The culture</param>
        /// <returns>Validation Result</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double dValue;
            // A boxed double skips parsing, so a NaN double reaches the NaN check directly.
            if (value is double)
            {
                dValue = (double)value;
            }
            else if (value == null || !double.TryParse(value.ToString(), out dValue))
            {
                // Null and unparseable text both become NaN so that one check reports
                // NotADoubleMessage.
                dValue = double.NaN;
            }

            // This check must come before the range checks, since every comparison with NaN is
            // false and NaN would otherwise pass as valid.
            if (double.IsNaN(dValue))
            {
                return new ValidationResult(false, NotADoubleMessage);
            }
            // Both limits are inclusive, so with Min at 0 a value of 0 is accepted.
            if (dValue < Min)
            {
                return new ValidationResult(false, BelowMinMessage);
            }
            if (dValue > Max)
            {
                return new ValidationResult(false, AboveMaxMessage);
            }
            return ValidationResult.ValidResult;
        }
    }
}
