using System;
using System.Globalization;
using OSIsoft.AF.Time;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Implements a ValidationRule to check a string contains a valid time format.
    /// </summary>
    [ComVisible(false)]
    public class OutputTimeOverrideRule : ValidationRule
    {
        /// <summary>
        /// The message to return when the validation fails. The message will not be displayed anywhere in the UI. 
        /// WPF Databinding requires this to be set on the ValidationRule so an error message can be constructed.
        /// </summary>
        public string IncorrectTimeFormat { get; set; }
      
        /// <summary>
        /// Validates the value paramter is a AFTime
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            // Null, blank and unparseable input all fail with the same message. Leading and
            // trailing spaces are trimmed before AFTime parsing, so " *-1h " is accepted.
            if (value == null)
            {
                return new ValidationResult(false, IncorrectTimeFormat);
            }

            string valueTrimmed = value.ToString().Trim();
            if (string.IsNullOrEmpty(valueTrimmed))
            {
                return new ValidationResult(false, IncorrectTimeFormat);
            }

            AFTime validTime;
            if (!AFTime.TryParse(valueTrimmed, out validTime))
            {
                return new ValidationResult(false, IncorrectTimeFormat);
            }
            return ValidationResult.ValidResult;
        }
    }
}
