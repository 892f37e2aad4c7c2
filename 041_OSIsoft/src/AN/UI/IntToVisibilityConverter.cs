/*
 * Maps an integer to Visibility: by default a positive value shows and zero or a negative value
 * collapses, while a parameter of "True" inverts this.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace OSIsoft.AN.UI
{
    [ValueConversion(typeof(int), typeof(Visibility))]
    public class IntToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // A value that is not an int keeps this fallback: Collapsed, or Visible when the
            // parameter parsed as true.
            Visibility retVal = Visibility.Collapsed;
            bool visibleOnZero = false;

            // determine if use wants to show display on no value
            if (parameter != null && parameter is string && (parameter as string).Length > 0) {
                // Boolean.Parse accepts "True" or "False" in any letter case; other text throws
                // FormatException, which is swallowed so the default behavior stays.
                try
                {
                    visibleOnZero = Boolean.Parse(parameter as string);
                    if (visibleOnZero) { retVal = Visibility.Visible; }
                }
                catch (FormatException) { }
            }

            // convert here
            if (value is int)
            {
                if (!visibleOnZero) {
                    retVal = (int)value > 0 ? Visibility.Visible : Visibility.Collapsed;
                } else {
                    retVal = (int)value > 0 ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            return retVal;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
