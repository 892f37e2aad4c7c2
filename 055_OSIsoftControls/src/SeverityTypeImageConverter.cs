/*
 * Converts a severity number from 1 to 5 into a 16 by 16 WPF image made from a standard Windows
 * system icon, for one-way binding. Any other number, or a failure while building the image, gives
 * null.
 */
using System;
using System.Windows.Data;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;

namespace OSIsoft.Controls
{
    class SeverityTypeImageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int; any other type makes the unboxing throw.
            int type = (int)value;
            Icon avalonIcon;
            // 5 maps to the asterisk icon, 4 to information, 3 to warning, and both 2 and 1 to
            // error.
            switch (type)
            {
                case 5:
                    avalonIcon = SystemIcons.Asterisk;
                    break;
                case 4:
                    avalonIcon = SystemIcons.Information;
                    break;
                case 3:
                    avalonIcon = SystemIcons.Warning;
                    break;
                case 2:
                    avalonIcon = SystemIcons.Error;
                    break;
                case 1:
                    avalonIcon = SystemIcons.Error;
                    break;
                default:
                    return null;
            }

            // Create the Avalon Icon
            try
            {
                // Builds a BitmapSource from the icon handle, scaled to 16 by 16 pixels; if this
                // throws, null is returned.
                return Imaging.CreateBitmapSourceFromHIcon(
                    avalonIcon.Handle,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromWidthAndHeight(16, 16));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported; a binding that writes back throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
