/*
 * Lets a checkable control bind to one enum value. Convert is true when the value's text equals
 * the ConverterParameter, ignoring case. ConvertBack hands back the parameter only when the
 * control becomes checked.
 */
namespace SetupDialogs
{
    using System;
    using System.Windows.Data;

    public class EnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // A null value or parameter reads as unchecked.
            if (value == null || parameter == null)
            {
                return false;
            }

            var checkValue = value.ToString();
            var targetValue = parameter.ToString();
            return checkValue.Equals(targetValue,
                     StringComparison.InvariantCultureIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (!value.Equals(true))
            {
                // Unchecking returns Binding.DoNothing, so clearing one choice leaves the source
                // value unchanged.
                return Binding.DoNothing;
            }

            return parameter;
        }
    }
}
