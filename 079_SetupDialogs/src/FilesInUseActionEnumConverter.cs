/*
 * Works the same way as EnumToBoolConverter. Convert is true when the value's text equals the
 * parameter, ignoring case, and ConvertBack returns the parameter for true and Binding.DoNothing
 * otherwise. This lets each files-in-use action choice bind to one enum property.
 */
namespace SetupDialogs
{
    using System;
    using System.Windows.Data;

    class FilesInUseActionEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                // A null value or parameter reads as not selected.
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
                return Binding.DoNothing;
            }

            return parameter;
        }
   }
}
