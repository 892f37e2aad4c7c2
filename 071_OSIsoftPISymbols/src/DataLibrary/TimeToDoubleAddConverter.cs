/*
 * Converter that turns a time value into seconds plus a numeric offset taken from the converter
 * parameter, and turns seconds back into an RFC3339 string.
 */
using System;
using System.Windows.Data;
using OSIsoft.Context.Cog;
using System.Globalization;

namespace OSIsoft.PISymbols.DataLibrary
{
    public class TimeToDoubleAddConverter : IValueConverter
    {        
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double result = 0;
            if (value != null)
            {
                // Numeric text is used as seconds directly; e.g. value "100" with parameter "5"
                // gives 105, while a non-numeric parameter returns 100 unchanged.
                if (double.TryParse(value.ToString(), out result))
                {
                    if (parameter != null)
                    {
                        // Try to parse the parameter (Value could be MinDouble which is overflow from long -
                        // so test that first.
                        double adder;
                        if (double.TryParse(parameter.ToString(), out adder))
                            return adder + result;
                    }
                    return result;
                }
                else
                {
                    // Try to convert a string
                    string resultString = value.ToString();
                    // Non-numeric text is parsed as a time; the parsed seconds get the offset only
                    // when the parameter parses as a double, and are returned without it when the
                    // parameter is null or non-numeric.
                    if(!string.IsNullOrEmpty(resultString) && TimeUtilities.TryParse(resultString, out result) && parameter != null)
                    {
                        double adder;
                        if (double.TryParse(parameter.ToString(), out adder))
                            return adder + result;
                    }
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or non-numeric input yields an empty string.
            object result = "";
            if (value != null)
            {
                double doubleValue = 0;
                if (double.TryParse(value.ToString(), out doubleValue))
                {
                    result = ContextBase.ParseToRfc3339Format(TimeUtilities.FromUtcSeconds(doubleValue));
                }
            }
            return result;
        }

        #endregion IValueConverter Members
    }
}
