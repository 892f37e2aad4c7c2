using System;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.PISymbols.Symbols
{
    // This converter converts a null object to the collapsed visibility state, whereas
    // any non-null object is converted to the visible state.
    public class PointerToVisibilityConverter : IValueConverter
    {
        // Convert the value to a visibility object
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only null is treated as absent. Any other object, including an empty string or zero,
            // is shown.
            if (value != null)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        // Converting back is not supported.
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This converter is one-way, so a two-way binding that uses it will throw when writing
            // back.
            throw new NotSupportedException();
        }
    }
}
