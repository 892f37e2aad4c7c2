/*
 * Turns a service connection status into the brush shown for it: dark green when connected, gold
 * when there is no status yet or the connection is not ready, and dark red otherwise.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace OSIsoft.PINotifications.UI
{
    [ValueConversion(sourceType: typeof(ServiceConnectionStatus), targetType: typeof(Brush))]
    public class ConnectionStatusToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ServiceConnectionStatus)
            {
                switch ((ServiceConnectionStatus)value)
                {
                    case ServiceConnectionStatus.Connected:
                        return Brushes.DarkGreen;
                    case ServiceConnectionStatus.NoStatus:
                    case ServiceConnectionStatus.ConnectedButNotReady:
                        return Brushes.Gold;
                    case ServiceConnectionStatus.Disconnected:
                    default:
                        return Brushes.DarkRed;
                }
            }
            // Null, or a value of any other type, also shows as disconnected.
            return Brushes.DarkRed;
        }

        /// <summary>
        /// The converter is one-way only; a two-way binding would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
