using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Value to Visibility converter
    /// </summary>
    [ValueConversion(typeof(int), typeof(Visibility))]
    public class IntToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert  integer to System.Windows.Visibility
        /// </summary>
        /// <param name="value">The type of this value must be convertible with int, otherwise an exception is thrown</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">If Boolean true the check value >  0 is reversed</param>
        /// <param name="culture">Not used</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unparsable or empty parameters leave the default non-reversed conversion in place.
            Visibility result = Visibility.Collapsed;
            bool reverseConversion = false;

            // check if any special parameter has been passed
            if (parameter != null)
            {
                if (parameter is string && (parameter as string).Length > 0)
                {
                    // the parameter is a string that can be converted to a bool, set the
                    // reverseConversion property to the result of it
                    try
                    {
                        // Only "true" or "false" strings, in any case, are accepted; other text is
                        // ignored by the FormatException catch.
                        reverseConversion = bool.Parse(parameter as string);
                        if (reverseConversion)
                        {
                            // default to Visible when reversed
                            result = Visibility.Visible;
                        }
                    }
                    catch (FormatException)
                    {
                    }
                }
            }
            // check whether the value is an integer greater than zero
            if (value is int)
            {
                // Only a boxed int is tested; any other value type returns the default, Collapsed,
                // or Visible when reversed.
                if (!reverseConversion)
                {
                    // Zero and negative numbers count as empty.
                    result = (int)(value) > 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    result = (int)(value) > 0 ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            return result;
        }

        /// <summary>
        /// Currently not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
