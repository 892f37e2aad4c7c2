using System;
using System.Globalization;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Calculates One value minus remaining values in the array
    /// </summary>
    public class SizeDifferenceConverter : IMultiValueConverter
    {
        /// <summary>
        /// Calculates the difference between the first value and the sum of the remaining ones in values.
        /// The first value in values is meant to the the parent size, and the second value is the offset.
        /// </summary>
        /// <param name="values">A value such as parent size and other size </param>
        /// <param name="targetType">Not Used</param>
        /// <param name="parameter">An optionnal double value added to the second size before doing calculation.</param>
        /// <param name="culture">Not Used</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs at least one value, which is the parent size.
            if (values == null || values.Length == 0)
            {
                throw new ArgumentException("Incorrect number of values");
            }


            // The first value must parse as a double that is not NaN; a null first value throws
            // NullReferenceException from ToString.
            if (!double.TryParse(values[0].ToString(), out double size) || double.IsNaN(size))
            {
                throw new ArgumentException("Invalid first value: NaN");
            }

            double offsets = 0;

            for (int i = 1; i < values.Length; i++)
            {
                // Values that do not parse or are NaN are skipped rather than failing the
                // conversion.
                if (double.TryParse(values[i].ToString(), out double otherValue) && !double.IsNaN(otherValue))
                {
                    offsets += otherValue;
                }
            }

            // The parameter only affects the check for a negative result and is never subtracted.
            if (parameter == null || !double.TryParse(parameter.ToString(), out double parameterValue) || double.IsNaN(parameterValue))
            {
                parameterValue = 0.0;
            }

            // Returns 0 when the offsets plus the parameter exceed the size, otherwise size minus
            // offsets. Example: 200, 50 and 30 with parameter 10 gives 120; with parameter 150,
            // 80+150>200 gives 0. The literal 0 converts to double in the conditional, so the
            // result is always a boxed double.
            return offsets + parameterValue > size ? 0 : size - offsets;
        }

        /// <summary>
        /// Not Supported
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
