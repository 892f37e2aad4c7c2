/*
 * Maps BufferSettings.OnOff to a combo box index and back, with On at index 0 and Off at index 1.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OSIsoft.SMT.Buffering
{
    class OnOffToComboBoxValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, a value that is not OnOff, or any other enum value all select index 0, so the
            // box shows On.
            if (value == null) { return 0; }

            if (value is BufferSettings.OnOff)
            {
                BufferSettings.OnOff on_off = (BufferSettings.OnOff)value;
                if (on_off == BufferSettings.OnOff.On)
                {
                    return 0;
                }
                else if (on_off == BufferSettings.OnOff.Off)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only index 1 gives Off. Index 0, any other index or a non-int value gives On, so an
            // unrecognised setting read in as On is written back as On.
            if (value is int)
            {
                int cbx_selected_index = (int)value;
                if(cbx_selected_index == 0)
                {
                    return BufferSettings.OnOff.On;
                }
                else if (cbx_selected_index == 1)
                {
                    return BufferSettings.OnOff.Off;
                }
                else
                {
                    return BufferSettings.OnOff.On;
                }
            }
            return BufferSettings.OnOff.On;
        }
    }
}
