/*
 * Makes a binding hand its target a copy of any Freezable value, such as a brush, so the target
 * never shares the source instance; the conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.PISymbols.Symbols
{
    public class FreezableObjectCloneConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Freezable)
            {
                // Clone returns a modifiable deep copy even when the source is frozen. Values that
                // are not Freezable, including null, pass through unchanged.
                value = (value as Freezable).Clone();
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
