/*
 * WPF value converters that turn a bool-like binding value into a Visibility. The base class
 * reduces the input to a Boolean and passes it to ConvertBool, which each subclass overrides to
 * choose which truth value shows the element; converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using OSIsoft.Context.Cog;

namespace OSIsoft.PISymbols.DataAccess
{
    public abstract class BoolToVisibilityConverter : IValueConverter
    {
        public abstract Visibility ConvertBool(Boolean value);

        #region IValueConverter Members

        /// <summary>
        /// Matches the exact runtime type, so only Boolean, String and Int32 are recognised;
        /// strings are tried as "true"/"false" first and then as integers, so "0" maps to false and
        /// "5" to true. Null, unparsable strings and other types such as Int64 never reach
        /// ConvertBool.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returned for every unrecognised input, even by FalseToVisibilityConverter.
            Visibility returnVisibility = Visibility.Collapsed;

            if (value != null)
            {
                if (value.GetType() == typeof(Boolean))
                {
                    Boolean valueBool = (Boolean)value;
                    return ConvertBool(valueBool);
                }
                else if (value.GetType() == typeof(String))
                {
                    String valueString = (String)value;
                    Boolean parsedBool = false;
                    if (Boolean.TryParse(valueString, out parsedBool))
                    {
                        return ConvertBool(parsedBool);
                    }
                    else
                    {
                        Int32 parsedInt = 0;
                        if (Int32.TryParse(valueString, out parsedInt))
                        {
                            return ConvertBool(parsedInt == 0 ? false : true);
                        }
                    }
                }
                else if (value.GetType() == typeof(Int32))
                {
                    Int32 valueInt = (Int32)value;
                    return ConvertBool(valueInt == 0 ? false : true);
                }
            }

            return returnVisibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IValueConverter Members
    }

    public class TrueToVisibilityConverter : BoolToVisibilityConverter
    {
        public override Visibility ConvertBool(bool value)
        {
            if (value == true)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Inverse mapping: the element is shown only when the value is false.
    /// </summary>
    public class FalseToVisibilityConverter : BoolToVisibilityConverter
    {
        public override Visibility ConvertBool(bool value)
        {
            if (value == true)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }
    }
}
