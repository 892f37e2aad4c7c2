/*
 * Turns a raw cell value into display text using the column's format string. Example: values
 * ["F2", 3.14159] gives "3.14" for the given culture. A format the value rejects with
 * FormatException falls back to its plain ToString. A null format, or a value that is not
 * IFormattable, also gives plain ToString.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The format converter is used to convert the raw values to appropriate displayable
    /// strings based on a fixed format string.
    /// </summary>
    internal class FormatConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null)
                return DependencyProperty.UnsetValue;

            if (values.Length >= 2 && values[0] is string && values[1] is IFormattable)
            {
                var format = (string)values[0];
                var fmtVal = (IFormattable)values[1];

                try
                {
                    return fmtVal.ToString(format, culture);
                }
                catch (FormatException)
                {
                    return fmtVal.ToString();
                }
            }

            if (values.Length >= 2 && values[1] != null)
            {
                // UnsetValue is passed through rather than turned into text, so the binding can
                // fall back to its default handling.
                if (values[1] == DependencyProperty.UnsetValue)
                    return values[1];

                return values[1].ToString();
            }

            // Also reached when fewer than two values arrive or the value is null.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
