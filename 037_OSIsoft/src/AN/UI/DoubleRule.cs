using System;
using System.Globalization;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Implements a ValidationRule to check the value against a minimum and maximum value.
    /// </summary>
    [ComVisible(false)]
    public class DoubleRule : ValidationRule
    {
        /// <summary>
        /// Defaults leave the range open, so only non-numeric input fails unless Min or Max is set.
        /// </summary>
        public DoubleRule()
        {
            Min = double.MinValue;
            Max = double.MaxValue;
        }

        /// <summary>
        /// The minimum bounded value.
        /// </summary>
        public double Min { get; set; }

        /// <summary>
        /// The maximum bounded value.
        /// </summary>
        public double Max { get; set; }

        /// <summary>
        /// The message to return when the the value is below the minimum value. The message will not be displayed anywhere in the UI. 
        /// WPF Databinding requires this to be set on the ValidationRule so an error message can be constructed.
        /// </summary>
        public string BelowMinMessage { get; set; }

        /// <summary>
        /// The message to return when the the value is above the maximum value. The message will not be displayed anywhere in the UI.
        /// WPF Databinding requires this to be set on the ValidationRule so an error message can be constructed.
        /// </summary> 
        public string AboveMaxMessage { get; set; }

        /// <summary>
        /// The message to return when the value cannot be parsed as a valid Double. The message will not be displayed anywhere in the UI.
        /// </summary> 
        public string NotADoubleMessage { get; set; }

        /// <summary>
        /// Validates value is a Double between the min and max values
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A boxed double is used directly. Anything else is parsed from its string form, and
            // null or unparseable text becomes NaN so that one check rejects it.
            double d;
            if (value is double)
            {
                d = (double)value;
            }
            else if(value == null || !double.TryParse(value.ToString(), out d))
            {
                d = double.NaN;
            }

            // NaN must be tested first, because every comparison with NaN is false and it would
            // otherwise pass the range checks.
            if(double.IsNaN(d))
            {
                return new ValidationResult(false, NotADoubleMessage);
            }
            else if(d < Min)
            {
                return new ValidationResult(false, BelowMinMessage);
            }
            else if (d > Max)
            {
                return new ValidationResult(false, AboveMaxMessage);
            }

            return ValidationResult.ValidResult;
        }
    }
}
