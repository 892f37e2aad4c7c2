using System;
using System.Windows.Data;
using System.Windows.Media;
using OSIsoft.AN.Service;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Data binding converter to take the connection status and return a Brush to represent associated color
    /// </summary>
    [ValueConversion(typeof(ANServiceConnectionStatus), typeof(Brush))]
    class ConnectionStatusToBrushConverter : IValueConverter
    {

        /// <summary>
        /// Converter to take the connection status and return a Brush to represent associated color
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ANServiceConnectionStatus)
            {
                // The switch default and the fall-through below both map unknown statuses, null
                // and non-status values to the same red as HasStopped.
                switch ((ANServiceConnectionStatus)value)
                {
                    case ANServiceConnectionStatus.Connected:
                        return Brushes.DarkGreen;
                    case ANServiceConnectionStatus.IsRetrying:
                        return Brushes.Gold;
                    case ANServiceConnectionStatus.Disconnected:
                    default:
                        return Brushes.DarkRed;
                }
            }

            return Brushes.DarkRed;
        }

        /// <summary>
        /// Interface member - not used for this scenario
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bind one-way only; any write-back from the target throws.
            throw new NotImplementedException();
        }
    }
}
