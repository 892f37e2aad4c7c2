/*
 * Turns a bound brush into a Color for WPF data binding. A SolidColorBrush gives its own Color,
 * and any other value, including null or a gradient brush, gives black. Converting a Color back
 * into a brush is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Converts a SolidColorBrush to its associated Color
    /// </summary>
    public class ColorFromBrushConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// See https://msdn.microsoft.com/en-us/library/system.windows.data.ivalueconverter.convert(v=vs.110).aspx
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast gives null both for a null value and for any brush that is not solid, so
            // both cases fall through to the black default.
            var brush = value as SolidColorBrush;
            if (brush != null)
                return brush.Color;

            return Colors.Black;
        }

        /// <summary>
        /// See https://msdn.microsoft.com/en-us/library/system.windows.data.ivalueconverter.convertback(v=vs.110).aspx
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
