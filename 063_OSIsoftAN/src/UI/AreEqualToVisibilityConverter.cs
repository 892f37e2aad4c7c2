using System;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Convert multiple values to Visibility
    /// </summary>
    public class AreEqualToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Specifies boolean to visibility conversion behavior
        /// </summary>
        internal enum BooleanToVisibilityBehavior
        {
            /// <summary>
            /// returns HiddenWhenTrue=true->Visibility.Hidden, false->Visibility.Visible
            /// </summary>
            HiddenWhenTrue,

            /// <summary>
            /// returns HiddenWhenTrue=true->Visibility.Visible, false->Visibility.Hidden
            /// </summary>
            HiddenWhenFalse,

            /// <summary>
            /// returns HiddenWhenTrue=true->Visibility.Collapsed, false->Visibility.Visible
            /// </summary>
            CollapsedWhenTrue,

            /// <summary>
            /// returns HiddenWhenTrue=true->Visibility.Visible, false->Visibility.Collapsed
            /// </summary>
            CollapsedWhenFalse,
        }

        /// <param name="values">The values produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null array throws, but an empty array is treated as all equal, so it counts as
            // equal.
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // The first element becomes the value every other one is compared against; the first
            // pass compares it with itself and always matches.
            object controlValue = null;
            bool valuesAreEqual = true;
            for (int i = 0; i < values.Length; ++i)
            {
                if (i == 0)
                    controlValue = values[i];
                // Object.Equals handles null on either side, so two null values count as equal and
                // a null beside a non-null does not.
                if (!Object.Equals(controlValue, values[i]))
                {
                    //multivalue not equal? exit
                    valuesAreEqual = false;
                    // One mismatch settles the result, so the remaining values are not examined.
                    break;
                }
            }

            // A non-string parameter throws InvalidCastException here. A null parameter or an
            // unknown name falls back to CollapsedWhenFalse instead of throwing.
            string parameterString = (string)parameter;
            BooleanToVisibilityBehavior visibilityBehavior;
            // Enum.TryParse also accepts numeric text, so "7" parses to an undefined value and
            // reaches the default branch below.
            if (!Enum.TryParse<BooleanToVisibilityBehavior>(parameterString, out visibilityBehavior))
                visibilityBehavior = BooleanToVisibilityBehavior.CollapsedWhenFalse;

            // The WhenTrue or WhenFalse suffix names the equality result that hides the element;
            // Hidden keeps its layout space, Collapsed frees it.
            switch (visibilityBehavior)
            {
                case BooleanToVisibilityBehavior.CollapsedWhenFalse:
                    return valuesAreEqual ? Visibility.Visible : Visibility.Collapsed;
                case BooleanToVisibilityBehavior.CollapsedWhenTrue:
                    return valuesAreEqual ? Visibility.Collapsed : Visibility.Visible;
                case BooleanToVisibilityBehavior.HiddenWhenFalse:
                    return valuesAreEqual ? Visibility.Visible : Visibility.Hidden;
                case BooleanToVisibilityBehavior.HiddenWhenTrue:
                    return valuesAreEqual ? Visibility.Hidden : Visibility.Visible;
                default:
                    // Only numeric parameter text outside the four defined values gets here,
                    // because unknown names were already replaced by the default.
                    throw new ArgumentException(String.Format("parameter '{0}' not recognized", parameterString));
            }
        }

        ///<summary>
        ///This can be used to convert the target data to the source data. The converter uses the type of the last parameter to determine whether it can convert the type to be converted.
        ///</summary>
        ///<returns>
        ///An array of values that have been converted from the target value back to the source values.
        ///</returns>
        ///<param name="value">The value that is produced by the binding target.</param>
        ///<param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        ///<param name="parameter">The converter parameter to use.</param>
        ///<param name="culture">The culture to use in the converter.</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way only; a two-way binding fails when it writes back.
            throw new NotSupportedException();
        }
    }
}
