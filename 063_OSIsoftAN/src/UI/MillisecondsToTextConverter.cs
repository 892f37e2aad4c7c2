using System;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Convert ElapsedTime in milliseconds to text
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    class MillisecondsToTextConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            double milliseconds;
            // The value is parsed from its string form with the current thread culture, not the
            // culture argument, so a number or numeric string is accepted.
            if (value != null && double.TryParse(value.ToString(), out milliseconds))
            {
                // Minutes start at 9999000 ms, so seconds go up to "9999s"; for example, 9999000
                // gives "166.7min" and 1500 gives "1.5s".
                if (milliseconds >= 9999000)
                    return String.Format("{0}min", Math.Round(TimeSpan.FromMilliseconds(milliseconds).TotalMinutes, 1));
                else if (milliseconds >= 1000)
                    return String.Format("{0}s", Math.Round(TimeSpan.FromMilliseconds(milliseconds).TotalSeconds, 1));
                else
                    return String.Format("{0}ms", Math.Round(milliseconds, 1));
            }
            // Null or non-numeric input produces null, which leaves the target blank.
            return null;
        }

        /// <param name="value">The value produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The formatted text can't be parsed back, so only one-way bindings are supported.
            throw new NotSupportedException();
        }

        #endregion
    }
}
