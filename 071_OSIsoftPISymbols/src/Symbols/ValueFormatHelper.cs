using OSIsoft.PISymbols.DataAccess;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using OSIsoft.PISymbols.DataLibrary;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Used to convert a double value into a formatted string. Formatting is applied using 
    /// <see cref="BaseFormatter"/>.  If a null value is specified, the value is converted to a string
    /// using the current culture.
    /// </summary>
    public class ValueFormatHelper : FrameworkElement
    {
        #region Dependency Properties
        /// <summary>
        /// Data Range to be applied to the DateTime formatter (e.g. date time strings will get some precision)
        /// </summary>
        public static readonly DependencyProperty DataRangeProperty =
            DependencyProperty.Register("DataRange",
                                            typeof(double),
                                            typeof(ValueFormatHelper),
                                            new PropertyMetadata(0.0, DoubleValuePropertyChangedCallback));
        /// <summary>
        /// Data Range to be applied to the DateTime formatter (e.g. date time strings will get some precision)
        /// </summary>
        public double DataRange
        {
            get { return (double)GetValue(DataRangeProperty); }
            set { SetValue(DataRangeProperty, value); }
        }
        /// <value>
        /// The underlying value to be converted
        /// </value>
        public static readonly DependencyProperty DoubleValueProperty =
            DependencyProperty.Register("DoubleValue",
                                            typeof(double),
                                            typeof(ValueFormatHelper),
                                            new PropertyMetadata(0.0, DoubleValuePropertyChangedCallback));

        public double DoubleValue
        {
            get { return (double)GetValue(DoubleValueProperty); }
            set { SetValue(DoubleValueProperty, value); }
        }

        /// <summary>
        /// Both DataRange and DoubleValue use this callback, so a change to either reformats the
        /// value.
        /// </summary>
        protected static void DoubleValuePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var element = dependencyObject as ValueFormatHelper;
            if (element != null)
                element.Convert();
        }

        /// <summary>
        /// Stores the value after it has been converted into a string.
        /// </summary>
        protected void Convert()
        {
            // If a valid custom converter is applied, use it to convert the value
            if (_InternalCopy != null)
            {
                // The time formatter's Duration is set from DataRange before every conversion, so
                // time output follows the current range.
                if (_InternalCopy.TimeFormatter != null)
                {
                    DateTimeBaseFormatter dtf = _InternalCopy.TimeFormatter as DateTimeBaseFormatter;
                    if (dtf != null)
                        dtf.Duration = DataRange;
                }
                // This converts through a private deep copy of the formatter, so changing Duration
                // does not affect a formatter shared by other bindings.
                FormattedValue = _InternalCopy.Convert(DoubleValue, typeof(string), null, CultureInfo.CurrentCulture) as string;
            }
            // Otherwise, use the current culture to convert the value into a string
            else
            {
                // Without a formatter the current culture is used, for example 1234.5 becomes
                // "1234,5" under a comma-decimal culture.
                FormattedValue = DoubleValue.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Stores the value after it has been converted into a string.
        /// </summary>
        public static readonly DependencyProperty FormattedValueProperty =
            DependencyProperty.Register("FormattedValue",
                                            typeof(string),
                                            typeof(ValueFormatHelper),
                                            new PropertyMetadata("", FormattedValueChangedCallback));

        public string FormattedValue
        {
            get { return (string)GetValue(FormattedValueProperty); }
            // The field is written before SetValue because the change callback reads the field to
            // enforce the read-only behaviour.
            private set
            {
                _FormattedValue = value;
                SetValue(FormattedValueProperty, value);
            }
        }

        protected static void FormattedValueChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            Utility.ReadOnlyPropertyChangedHandler<ValueFormatHelper>(dependencyObject, FormattedValueProperty, delegate { return ((ValueFormatHelper)dependencyObject)._FormattedValue; }, "FormattedValue");
        }

        public static readonly DependencyProperty BaseFormatterProperty =
            DependencyProperty.Register("BaseFormatter",
                                            typeof(IValueConverter),
                                            typeof(ValueFormatHelper),
                                            new PropertyMetadata(null, BaseFormatterChangedCallback));

        /// <summary>
        /// The converter that will be used to convert a double data value
        /// into a human readable string.  If this converter is null, the
        /// value will be converted using the current culture.
        /// </summary>
        public IValueConverter BaseFormatter
        {
            get { return (IValueConverter)GetValue(BaseFormatterProperty); }
            set { SetValue(BaseFormatterProperty, value); }
        }

        protected static void BaseFormatterChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var element = dependencyObject as ValueFormatHelper;
            if (element != null)
            {
                // A non-null converter that is not a BaseFormatter is ignored: the previous copy
                // and formatted text are kept.
                if (eventArgs.NewValue != null)
                {
                    var formatter = eventArgs.NewValue as BaseFormatter;
                    if (formatter != null)
                    {
                        // A deep copy is taken so that this helper's Duration changes stay local
                        // to it.
                        element._InternalCopy = formatter.DeepCopy();
                        element.Convert();
                    }
                }
                else
                {
                    element._InternalCopy = null;
                    element.Convert();
                }
            }
        }
        #endregion

        private BaseFormatter _InternalCopy = null;
        private string _FormattedValue = "";

        /// <summary>
        /// Constructor
        /// </summary>
        public ValueFormatHelper()
        {
            // The control is collapsed because it only computes FormattedValue for bindings and
            // never renders. Convert runs once so FormattedValue starts as the culture text of 0.
            base.Visibility = Visibility.Collapsed;
            Convert();
        }
    }
}
