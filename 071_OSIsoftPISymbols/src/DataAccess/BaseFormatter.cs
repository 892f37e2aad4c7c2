using System;
using System.Globalization;
using System.Windows.Data;
using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.DataLibrary;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// Turns a data set's values into text: numbers by FormatType (General, Database and
    /// EnhancedDatabase with the set's display digits, Custom by Format), digital states by their
    /// state names, times through TimeFormatter and text as it is. Each data set works on its own
    /// copy (DeepCopy) tied to it through EventDataSet; ScaleFormatter is the formatter its scale
    /// labels use.
    /// </summary>
    public class BaseFormatter : IValueConverter
    {
        public BaseFormatter()
        {
            FormatType = FormatType.General;
        }

        public BaseFormatter(BaseFormatter copy)
        {
            if (copy != null)
            {
                FormatType = copy.FormatType;
                Format = copy.Format;
                DisplayDigits = copy.DisplayDigits;
                ScaleFormatter = copy.ScaleFormatter != null ? copy.ScaleFormatter.DeepCopy() : null;
                DateTimeBaseFormatter timeFormatter = copy.TimeFormatter as DateTimeBaseFormatter;
                TimeFormatter = timeFormatter != null ? timeFormatter.DeepClone() : copy.TimeFormatter;
            }
        }

        public FormatType FormatType { get; set; }

        /// <summary>The mask of the Custom format (and of General for very large or small numbers).</summary>
        public string Format { get; set; }

        /// <summary>The display digits to use when no data set gives them.</summary>
        public int? DisplayDigits { get; set; }

        /// <summary>The data set whose values this formatter shows.</summary>
        public SymbolEventDataSet EventDataSet { get; set; }

        /// <summary>The formatter of the scale labels of the same data.</summary>
        public BaseFormatter ScaleFormatter { get; set; }

        /// <summary>The converter of time values (seconds since 1970 UTC).</summary>
        public IValueConverter TimeFormatter { get; set; }

        /// <summary>A copy not tied to any data set, with copies of the scale and time formatters.</summary>
        public virtual BaseFormatter DeepCopy()
        {
            return new BaseFormatter(this);
        }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            string text = value as string;
            if (text != null)
            {
                return text;
            }

            if (!(value is IConvertible))
            {
                return value.ToString();
            }

            double number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            SymbolEventDataSet set = EventDataSet;
            if (set != null)
            {
                string stateName;
                if (set.DataType == DataType.Digital && set.GetStateName(number, out stateName))
                {
                    return stateName;
                }

                if (set.DataType.HasTimeValue() && TimeFormatter != null)
                {
                    return TimeFormatter.Convert(number, typeof(string), parameter, culture);
                }
            }

            int digits = DisplayDigits ?? (set != null ? set.DisplayDigits : -5);
            return NumberFormatter.FormatNumber(number, FormatType, Format ?? "G", digits);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
