/*
 * Decides visibility from two bound values: values[0], whether the first load has finished, and
 * values[1], the item to show.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.SMT.Buffering
{
    class MainUIVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool initialDisplayShown = values != null && values.Length > 0 && values[0] is bool && (bool)values[0];
            bool mainUIShown = initialDisplayShown && values.Length > 1 && values[1] != null && values[1] != DependencyProperty.UnsetValue;

            // "Collapsed" inverts the result to show the fallback. Inputs (true, null) give
            // Visible here but Collapsed otherwise, while (false, anything) is Collapsed either
            // way.
            if (string.Equals(parameter as string, "Collapsed"))
            {
                return (initialDisplayShown && !mainUIShown) ? Visibility.Visible : Visibility.Collapsed;
            }
            return mainUIShown ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
