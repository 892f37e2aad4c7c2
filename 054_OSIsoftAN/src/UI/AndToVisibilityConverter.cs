using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// This class provides functionality for converting boolean values to <see cref="System.Windows.Visibility"/>.
    /// </summary>
    public class AndToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Possible behaviors for <see cref="AndToVisibilityConverter"/>.
        /// </summary>
        internal enum BooleanToVisibilityBehavior
        {
            /// <summary>
            /// Specifies that the associated element will be <see cref="System.Windows.Visibility.Hidden"/>
            /// when the boolean value is <see langword="true" /> and visible
            /// when the boolean value is <see langword="false" />.
            /// </summary>
            HiddenWhenTrue = 0,

            /// <summary>
            /// Specifies that the associated element will be <see cref="System.Windows.Visibility.Hidden"/>
            /// when the boolean value is <see langword="false" /> and visible
            /// when the boolean value is <see langword="true" />.
            /// </summary>
            HiddenWhenFalse = 1,

            /// <summary>
            /// Specifies that the associated element will be <see cref="System.Windows.Visibility.Collapsed"/>
            /// when the boolean value is <see langword="true" /> and visible
            /// when the boolean value is <see langword="false" />.
            /// </summary>
            CollapsedWhenTrue = 2,

            /// <summary>
            /// Specifies that the associated element will be <see cref="System.Windows.Visibility.Collapsed"/>
            /// when the boolean value is <see langword="false" /> and visible
            /// when the boolean value is <see langword="true" />.
            /// </summary>
            CollapsedWhenFalse = 3,
        }

        /// <summary>
        /// Converts a set of boolean values to a <see cref="System.Windows.Visibility"/> value using a specified behavior and true/false values.
        /// If all of the values are interpreted as true, apply the output from the true visibility options.
        /// Otherwise, apply the output from the false visibility options.
        /// </summary>
        /// <param name="values">The boolean values to evaluate.</param>
        /// <param name="targetType">The type of the binding target property. Must be <see cref="System.Windows.Visibility"/>.</param>
        /// <param name="parameter">The conversion behavior. Must be one of the following <see cref="AndToVisibilityConverter.BooleanToVisibilityBehavior"/> values.</param>
        /// <param name="culture">The culture to use in the converter. This value is not supported by this operator and is ignored.</param>
        /// <returns>A <see cref="System.Windows.Visibility"/> value.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Starts true so an empty values array counts as all true and yields the "true"
            // visibility.
            bool? temp = true;
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            for (int i = 0; i < values.Length; i++)
            {
                // A value that is null, not a bool, or false makes the whole result false and
                // stops the scan.
                temp = values[i] as bool?;
                if (temp != true)
                {
                    temp = false;
                    break;
                }
            }

            // A non-string parameter makes this cast throw InvalidCastException; a null parameter
            // fails TryParse and falls back to CollapsedWhenFalse.
            string parameterString = (string)parameter;
            BooleanToVisibilityBehavior parameterValue;
            // The parse is case-sensitive. A numeric string also parses, and one outside 0 to 3
            // reaches the default case and throws.
            if (!Enum.TryParse((string)parameter, out parameterValue))
            {
                parameterValue = BooleanToVisibilityBehavior.CollapsedWhenFalse;
            }

            bool flag = temp.Value;
            switch (parameterValue)
            {
                case BooleanToVisibilityBehavior.CollapsedWhenFalse:
                    return flag ? Visibility.Visible : Visibility.Collapsed;
                case BooleanToVisibilityBehavior.CollapsedWhenTrue:
                    return flag ? Visibility.Collapsed : Visibility.Visible;
                case BooleanToVisibilityBehavior.HiddenWhenFalse:
                    return flag ? Visibility.Visible : Visibility.Hidden;
                case BooleanToVisibilityBehavior.HiddenWhenTrue:
                    return flag ? Visibility.Hidden : Visibility.Visible;
                default:
                    throw new ArgumentException("parameter '" + parameterString + "' not recognized");
            }
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">Value produced by the binding target.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter. This value is not supported by this operator and is ignored.</param>
        /// <returns>Never returns; a <see cref="NotSupportedException"/> is always thrown.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
