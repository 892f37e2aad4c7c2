/*
 * WPF value converter returning true only when the bound value is a DataType equal to
 * EnumeratedSet; null, any other type or any other DataType gives false, and converting back
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using OSIsoft.PIDataServices.DataAccess;

namespace OSIsoft.PISymbols.DataAccess
{
	/// <summary>
	/// Identify if a PIData type is a digital state
	/// </summary>
    public class IsDigitalDataType : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The exact type check means an integer holding the same number as EnumeratedSet still
            // returns false.
            if (value != null && value.GetType() == typeof(DataType))
            {
                if ((DataType)value == DataType.EnumeratedSet)
                    return true;
                else
                    return false;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
