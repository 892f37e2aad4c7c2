/*
 * Turns several bound values into one Visibility: the result is true only when every value is the
 * boolean true, and a string parameter naming a behavior chooses whether the true or the false
 * result hides or collapses the target.
 */
namespace OSIsoft.AN.UI
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    public class AndToVisibilityConverter : IMultiValueConverter
    {
        internal enum BooleanToVisibilityBehavior
        {
            HiddenWhenTrue,
            HiddenWhenFalse,
            CollapsedWhenTrue,
            CollapsedWhenFalse
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no values the result stays true, so an empty array counts as all true.
            bool? result = true;

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            for (int index = 0; index < values.Length; index++)
            {
                // The as bool? cast gives null for anything that is not a boolean, such as an
                // unset binding, so such a value counts as false; for example {true, "x"} yields
                // false.
                result = values[index] as bool?;

                if (result != true)
                {
                    result = false;
                    // Stops at the first value that is not true, since later values cannot change
                    // the AND.
                    break;
                }
            }

            string str = (string)parameter;
            // A null or unrecognized parameter falls back to CollapsedWhenFalse, but Enum.TryParse
            // also accepts numeric text, so a parameter such as "9" parses to an undefined value
            // that matches no case and reaches the exception below.
            if (!Enum.TryParse(parameter as string, out BooleanToVisibilityBehavior enumParameter))
            {
                enumParameter = BooleanToVisibilityBehavior.CollapsedWhenFalse;
            }

            // Safe to read Value because the result is always true or false by now.
            bool resValue = result.Value;
            switch (enumParameter)
            {
                case BooleanToVisibilityBehavior.CollapsedWhenFalse:
                    return resValue ? Visibility.Visible : Visibility.Collapsed;

                case BooleanToVisibilityBehavior.CollapsedWhenTrue:
                    return resValue ? Visibility.Collapsed : Visibility.Visible; ;

                case BooleanToVisibilityBehavior.HiddenWhenFalse:
                    return resValue ? Visibility.Visible : Visibility.Hidden;

                case BooleanToVisibilityBehavior.HiddenWhenTrue:
                    return resValue ? Visibility.Hidden : Visibility.Visible;
            }

            throw new ArgumentException("parameter '" + str + "' not recognized");
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotSupportedException();
        }
    }
}
