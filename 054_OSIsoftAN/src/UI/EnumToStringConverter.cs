using System;
using System.ComponentModel;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Converts between Enums and Strings via WPF Binding API
    /// </summary>
    [ValueConversion(typeof(object), typeof(string))]
    class EnumToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts value of type Enum to type String
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                // Null becomes an empty string rather than an error.
                return string.Empty;
            }

            Type type = value.GetType();

            if (!type.IsEnum)
            {
                // Non-enum values throw during binding instead of being shown as text.
                throw new ArgumentException("Value must be an Enum.", "value");
            }
            
            // TypeDescriptor picks up any TypeConverter declared on the enum type, otherwise the
            // standard enum name conversion.
            return TypeDescriptor.GetConverter(type).ConvertToString(value);
        }

        /// <summary>
        /// Converts value of type String to type Enum
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is string))
            {
                // Null also fails this test and throws.
                throw new ArgumentException("Value must be a string.", "value");
            }

            // Parsing uses targetType's converter, so a string that names no member of an enum
            // target throws.
            return TypeDescriptor.GetConverter(targetType).ConvertFromString((string)value);
        }
    }
}
