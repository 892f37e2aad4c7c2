/*
 * Binding converter from a double to a pixel GridLength. A null value passes through as null and a
 * non-double value fails the cast. ConvertBack throws, so only one-way bindings work.
 */
namespace OSIsoft.PISymbols.Symbols
{
    using System;
    using System.Globalization;

    using System.Windows;

    using System.Windows.Controls;

    using System.Windows.Data;

    public sealed class GridLengthConverter : IValueConverter
    {
        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            return new GridLength((double)value);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
