using System.Windows.Controls;
using System.Globalization;
using System.Runtime.InteropServices;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Implements a ValidationRule to check the string value can be paresed into a positive integer.
    /// </summary>
    [ComVisible(false)]
    public class PositiveIntRule : ValidationRule
    {
        /// <summary>
        /// The message to return when the the value cannot be parsed to a positive integer. The message will not be displayed anywhere in the UI. 
        /// WPF Databinding requires this to be set on the ValidationRule so an error message can be constructed.
        /// </summary>
        public string ValueMustBeIntegerGreaterThanZeroMessage { get; set; }

        /// <summary>
        /// Valididates value can be parsed into a positive integer.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null, non-integer text (including "1.5" or values beyond int range) and zero or
            // negative numbers all get the same message. For example, "0" fails and "1" passes.
            int numValue;
            if(value == null || !int.TryParse(value.ToString(), out numValue) || numValue <=0)
            {
                return new ValidationResult(false, ValueMustBeIntegerGreaterThanZeroMessage);
            }

            return new ValidationResult(true, null);
        }
    }
}
