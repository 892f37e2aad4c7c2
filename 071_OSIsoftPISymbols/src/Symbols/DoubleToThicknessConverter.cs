/*
 * Turns a number bound from XAML into a uniform Thickness, giving the same value on all four
 * sides; the conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.PISymbols.Symbols
{
	public class DoubleToThicknessConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value != null)
			{
				// Strings are parsed with the current culture, and an unparsable string throws
				// FormatException.
				return new Thickness(System.Convert.ToDouble(value, CultureInfo.CurrentCulture));
			}

			// A null value becomes a zero thickness instead of an error.
			return new Thickness(0);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
