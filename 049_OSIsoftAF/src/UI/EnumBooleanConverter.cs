/*
 * Tells whether an enum value equals the member named in the converter parameter, as used to bind
 * radio buttons to one enum property.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.AF.UI
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = parameter as string;
            if (str == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // A null or undefined enum value yields UnsetValue rather than a comparison.
            if (value == null || !Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }
            // The parameter is parsed against the value's own type, case-sensitively; a name that
            // is not a member of it throws.
            object enumValue = Enum.Parse(value.GetType(), str);
            return enumValue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string s = parameter as string;
            if (s == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // Only a checked button (true) converts back to the member named by parameter; an
            // unchecked one leaves the source alone.
            return true.Equals(value) ? Enum.Parse(targetType, s) : Binding.DoNothing;
        }
    }
}
