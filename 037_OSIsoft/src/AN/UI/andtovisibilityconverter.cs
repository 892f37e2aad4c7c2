using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// And ValueConverter - ANDs the supplied boolean parameters and returns within a visibility enumeration.
    /// Uses a parameter to determine how to determine visibility.
    /// </summary>
    public class AndToVisibilityConverter : IMultiValueConverter
    {
        internal enum BooleanToVisibilityBehavior
        {
            HiddenWhenTrue,
            HiddenWhenFalse,
            CollapsedWhenTrue,
            CollapsedWhenFalse
        }

        /// <summary>
        /// ''AND's the supplied boolean values and converts this to a visibility enumeration
        /// </summary>
        /// <param name="values">Boolean parameters to AND together</param>
        /// <param name="targetType">target type - should be <see cref="System.Windows.Visibility"/>.</param>
        /// <param name="parameter">Determines the Visibility</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty values array leaves this true, so no inputs means Visible under the default
            // behaviour.
            bool? result = true;
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            for (int i = 0; i < values.Length; i++)
            {
                // A value that is not a bool, such as UnsetValue during binding setup, counts as
                // false and ends the loop.
                result = values[i] as bool?;
                // If no value for boolean
                if (result != true)
                {
                ////    Or the boolean value is false - return false
                    result = false;
                    break;
                }
            }

            // A parameter that is not a string throws InvalidCastException here before the
            // fallback applies.
            string strParam = (string)parameter;
            BooleanToVisibilityBehavior viz;
            // Matches names case-sensitively. A null or unknown parameter falls back to
            // CollapsedWhenFalse, so the default branch below is never reached with a parsed
            // value.
            if (!Enum.TryParse((string)parameter, out viz))
            {
                viz = BooleanToVisibilityBehavior.CollapsedWhenFalse;
            }

            //// Must be either 'hidden' or 'collapsed' visible scenarios
            //// Now convert to visibility

            bool resValue = result.Value;

            switch (viz)
            {
                case BooleanToVisibilityBehavior.CollapsedWhenFalse:
                    return resValue ? Visibility.Visible : Visibility.Collapsed;

                case BooleanToVisibilityBehavior.CollapsedWhenTrue:
                    return resValue ? Visibility.Collapsed : Visibility.Visible;

                case BooleanToVisibilityBehavior.HiddenWhenFalse:
                    return resValue ? Visibility.Visible : Visibility.Hidden;
                
                case BooleanToVisibilityBehavior.HiddenWhenTrue:
                    return resValue ? Visibility.Hidden : Visibility.Visible;

                default:
                    throw new ArgumentException("parameter '" + strParam + "' not recognized");
            }
        }

        /// <summary>
        /// The multi-value converter is one-way only and this method is not implemented.
        /// </summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns <see langword="null"/>, the valid null value is used. <see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> if it is available, or else will use the default value. <see cref="F:System.Windows.Data.Binding.DoNothing"/> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> or the default value.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
