/*
 * WPF value converter that turns a bool into a Visibility according to a behavior name passed as
 * the converter parameter, and back again. Both directions parse the parameter the same way and
 * fall back to CollapsedWhenFalse when it is missing or names no member.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.AF.UI
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strValue = parameter as string;
            BooleanToVisibilityBehavior behavior;
            try
            {
                // Parsing is case-sensitive. A null parameter or an unknown name throws an
                // ArgumentException (ArgumentNullException derives from it), so either lands on
                // the fallback; a numeric string such as "9" parses without error and reaches the
                // throwing default case.
                behavior = (BooleanToVisibilityBehavior)Enum.Parse(typeof(BooleanToVisibilityBehavior), strValue, false);
            }
            catch (ArgumentException)
            {
                behavior = BooleanToVisibilityBehavior.CollapsedWhenFalse;
            }

            // The bound value must be a boxed bool; null or any other type throws here.
            bool trueOrFalse = (bool)value;

            switch (behavior)
            {
                case BooleanToVisibilityBehavior.CollapsedWhenFalse:
                    return (trueOrFalse) ? Visibility.Visible : Visibility.Collapsed;

                case BooleanToVisibilityBehavior.CollapsedWhenTrue:
                    return (trueOrFalse) ? Visibility.Collapsed : Visibility.Visible;

                case BooleanToVisibilityBehavior.HiddenWhenFalse:
                    return (trueOrFalse) ? Visibility.Visible : Visibility.Hidden;

                case BooleanToVisibilityBehavior.HiddenWhenTrue:
                    return (trueOrFalse) ? Visibility.Hidden : Visibility.Visible;

                default:
                    throw new ArgumentException("parameter '" + strValue + "' not recognized");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strValue = parameter as string;
            BooleanToVisibilityBehavior behavior;
            try
            {
                behavior = (BooleanToVisibilityBehavior)Enum.Parse(typeof(BooleanToVisibilityBehavior), strValue, false);
            }
            catch (ArgumentException)
            {
                behavior = BooleanToVisibilityBehavior.CollapsedWhenFalse;
            }

            Visibility visibility = (Visibility)value;
            // Hidden and Collapsed both read as false, so with HiddenWhenTrue a Hidden control
            // gives true and a Visible one false.
            bool trueOrFalse = visibility == Visibility.Visible;

            switch (behavior)
            {
                case BooleanToVisibilityBehavior.HiddenWhenFalse:
                case BooleanToVisibilityBehavior.CollapsedWhenFalse:
                    return trueOrFalse;

                case BooleanToVisibilityBehavior.HiddenWhenTrue:
                case BooleanToVisibilityBehavior.CollapsedWhenTrue:
                    return !trueOrFalse;

                default:
                    throw new ArgumentException("parameter '" + strValue + "' not recognized");
            }
        }
    }
}
