using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Integer to visibility converter - Converts an integer value to a visibilty -
    /// Values greater than 0 are converted to visible, else they are collapsed.
    /// </summary>
	[ValueConversion(typeof(int), typeof(Visibility))]
    public class IntToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts integer to visibility 
        /// Values greater than 0 are converted to visible, else they are collapsed.
        /// </summary>
        /// <param name="value">Integer value to convert</param>
        /// <param name="targetType">Target type to convert to</param>
        /// <param name="parameter">Parameter - "true" inverts the conversion</param>
        /// <param name="culture">CultureInfo to convert to</param>
        /// <returns>Visibility</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility isVisible = Visibility.Collapsed;
            bool toConvert = false;

            ////From Parameter - Whether to invert the conversion.
            if (parameter != null && parameter is string && (parameter as string).Length > 0)
            {
                try
                {
                    // Only "true" or "false", ignoring case, are accepted. Any other text is
                    // ignored and the conversion is not inverted.
                    toConvert = bool.Parse(parameter as string);
                    
                    //// Visible by default if toConvert = true
                    if (toConvert)
                    {
                        // When inverted and the value is not an int, the result stays Visible.
                        isVisible = Visibility.Visible;
                    }
                }
                catch (FormatException)
                {
                }
            }

            ////Check specific count
            if (value is int)
            {
                // Not Converting, Visible by default
                if (!toConvert)
                {
                    // Zero and negative numbers collapse. A value that is not an int, including a
                    // boxed long, stays Collapsed when not inverted.
                    isVisible = ((int)value > 0) ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    // Converting, Collapsed by default
                    isVisible = ((int)value > 0) ? Visibility.Collapsed : Visibility.Visible;
                }
            }

            return isVisible;
        }

        /// <summary>
        /// Integer to visibilty converter is read-only, ConvertBack is not supported.
        /// </summary>
        /// <param name="value">This parameter is not used.</param>
        /// <param name="targetType">This parameter is not used.</param>
        /// <param name="parameter">This parameter is not used.</param>
        /// <param name="culture">CultureInfo to use.</param>
        /// <returns>None - will Throw.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
