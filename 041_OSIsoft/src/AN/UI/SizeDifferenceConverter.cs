namespace OSIsoft.AN.UI
{
    using System;
    using System.Windows.Data;

    public class SizeDifferenceConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (null == values || values.Length == 0)
            {
                // We need at least one value for computation.
                throw new ArgumentException("Incorrect number of values");
            }

            // The first value is the max size.
            double maxSize;

            // The value is parsed from its string form, so numbers and numeric strings both work;
            // a null first value throws before the parse.
            if (!double.TryParse(values[0].ToString(), out maxSize) || double.IsNaN(maxSize))
            {
                // We must have a valid size.
                throw new ArgumentException("Invalid first value: NaN");
            }

            // The total size of all values started from values[1] to end. This is very handy if we have more
            // than one values to compute the difference.
            double totalSize = 0;
            for (int i = 1; i < values.Length; ++i)
            {
                double currentSize;

                // Unparsable or NaN entries after the first are skipped instead of failing.
                if (double.TryParse(values[i].ToString(), out currentSize) && !double.IsNaN(currentSize))
                {
                    totalSize += currentSize;
                }
            }

            if (parameter == null ||  !double.TryParse(parameter.ToString(), out var flexibility) || double.IsNaN(flexibility) )
            {
                // The flexibility is not supplied or invalid, so none is assumed.
                flexibility = 0;
            }

            // If the combine size of values is greated than the max size, we return 0 indicating that
            // no difference is left. Otherwise, we return the difference between max size and the total
            // size of values.
            return ((totalSize + flexibility) > maxSize ? 0 : maxSize - totalSize);
        }
                
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
