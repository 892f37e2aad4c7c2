using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using OSIsoft.PISymbols.DataAccess;
using OSIsoft.PISymbols.Symbols.Properties;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Implementation of Value scale using <see cref="PIScale"/>
    /// </summary>
    public class ValueScale : LinearScale
    {
        /// <summary>
        /// ScaleFactor as a dependency property <see cref="ScaleFactor"/>
        /// </summary>
        public static readonly DependencyProperty ScaleFactorProperty = DependencyProperty.Register(
        "ScaleFactor", typeof(double), typeof(ValueScale), new PropertyMetadata(1.0, ScaleFactorPropertyChangedCallBack));

        /// <summary>
        /// Formatter as a dependency property
        /// </summary>
        public static readonly DependencyProperty FormatterProperty = DependencyProperty.Register(
            "Formatter", typeof(BaseFormatter), typeof(ValueScale), new PropertyMetadata(null, FormatterPropertyChangedCallback));

        private BaseFormatter _InternalFormatter; // Used by FormatterPropertyChangedCallback to retrieve changes to FormatterProperty

        /// <summary>
        /// BaseFormatter as a dependency property
        /// </summary>
        public static readonly DependencyProperty BaseFormatterProperty = DependencyProperty.Register(
            "BaseFormatter", typeof(BaseFormatter), typeof(ValueScale), new PropertyMetadata(null, BaseFormatterPropertyChangedCallback));

        private BaseFormatter _InternalBaseFormatter; // Used by BaseFormatterPropertyChangedCallback to retrieve changes to BaseFormatterProperty

        /// <summary>
        /// DataRange as a dependency property <see cref="DataRange"/>
        /// </summary>
        public static readonly DependencyProperty DataRangeProperty = DependencyProperty.Register(
            "DataRange", typeof(double), typeof(ValueScale), new PropertyMetadata(0.0, DataRangePropertyChangedCallback));

        private double _dDataRange; // Used by DataRangePropertyChangedCallback to retrieve changes to DataRangeProperty

        /// <summary>
        /// DataType dependency property using the DataTypePropertyChangedCallback
        /// </summary>
        public static readonly DependencyProperty XYDataProperty = DependencyProperty.Register(
            "XYData", typeof(XYDataType), typeof(ValueScale), new PropertyMetadata(XYDataType.YData, DataTypePropertyChangedCallback));

        /// <summary>
        /// Dependency property for set the mode of logarithmic for PIScale
        /// </summary>
        public static readonly DependencyProperty LogarithmicProperty = DependencyProperty.Register(
            "Logarithmic", typeof(bool), typeof(ValueScale), new PropertyMetadata(false, LogarithmicPropertyChangedCallback));


        /// <summary>
        /// Initializes a new instance of the <see cref="ValueScale"/> class. 
        /// </summary>
        public ValueScale()
        {
            // Calculations is created here in the constructor, so later code can rely on it
            // existing. Subclasses can change it by overriding CreateScaleCalc.
            Calculations = CreateScaleCalc();

            DefaultStyleKey = typeof(ValueScale);
            // The style binding is applied again on Loaded. The instance is assumed to be in the
            // tree by then, so the binding can resolve against its DataContext.
            Loaded += ValueScaleLoaded;
        }

        /// <summary>
        /// Create a new instance of <see cref="ValueScale"/> and assign the default trend style binding to the
        /// <see cref="Symbol.Style"/>
        /// </summary>
        /// <returns>
        /// A new <see cref="ValueScale"/> control with the default trend style on its style property.
        /// </returns>
        public static ValueScale CreateWithDefaultTrendStyleBinding()
        {
            ValueScale ret = new ValueScale();
            ret.SetDefaultTrendStyleBinding();
            return ret;
        }

        /// <summary>
        /// Run this routine at OnLoaded to set the default trend style binding
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="e">Arguments of the event</param>
        protected virtual void ValueScaleLoaded(object sender, RoutedEventArgs e)
        {
            SetDefaultTrendStyleBinding();
        }

        private void SetDefaultTrendStyleBinding()
        {
            // A Style that is already assigned is never replaced. The binding is set only when no
            // style has been given.
            if (Style == null)
            {
                Binding b = new Binding();
                // The binding has no Source, so it resolves ValueScaleInsideStyle against the
                // DataContext.
                b.Path = new PropertyPath("ValueScaleInsideStyle");
                SetBinding(StyleProperty, b);
            }
        }

        /// <summary>
        /// Create a new instance of <see cref="ValueScaleCalc"/>
        /// </summary>
        /// <returns>A generic <see cref="ScaleCalc"/> object</returns>
        public override ScaleCalc CreateScaleCalc()
        {
            ValueScaleCalc scaleCalc = new ValueScaleCalc();
            // The new calc is set up for range orientation before it is returned.
            AbsoluteRangeOrientationFlipChange(scaleCalc);
            return scaleCalc;
        }

        /// <summary>
        /// Title time context overridden to not show a title
        /// </summary>
        protected override string DetermineTitleTimeContext
        {
            get { return Constants.EMPTY_STRING; }
        }

        /// <summary>
        /// Default title overridden to not show a title
        /// </summary>
        public override string DefaultScaleTitle
        {
            get { return Constants.EMPTY_STRING; }
        }

        /// <summary>
        /// Range label overridden to show the actual data range
        /// </summary>
        protected override string DetermineRangeLabel
        {
            get
            {
                var valueScaleCalc = Calculations as ValueScaleCalc;
                // The range label is the unscaled maximum minus minimum, passed through
                // FormatScaleValue, so ScaleFactor still applies unless the data set has States.
                // It is empty when there is no ValueScaleCalc or the range is invalid.
                return (valueScaleCalc != null && valueScaleCalc.ActualDataRangeValid) ? FormatScaleValue(valueScaleCalc.ActualDataMaximum - valueScaleCalc.ActualDataMinimum) : 
                    Constants.EMPTY_STRING;
            }
        }

        /// <summary>
        /// Called when calculations change. See <see cref="IPIScaleValue.ScaleCalcChanged"/>
        /// </summary>
        protected override void ScaleCalcOnScaleCalcChanged()
        {
            base.ScaleCalcOnScaleCalcChanged();

            // The base handler sets MinimumValue and MaximumValue, and these lines then divide
            // them by ScaleFactor. With a factor of 1000 and a raw maximum of 5000, the scale
            // shows 5. This must run after the base call, or the base call would overwrite the
            // scaled values.
            MinimumValue /= ScaleFactor;
            MaximumValue /= ScaleFactor;
        }

        /// <summary>
        /// Format the scale number properly for value scale
        /// </summary>
        /// <param name="info">Scalepositoin to convert</param>
        /// <returns>string repesentation</returns>
        public override string FormatScaleValue(ScalePosition info)
        {
            return (info == null) ? null : FormatScaleValue(info.ScaleValue);
        }

        /// <summary>
        /// Format the scale number properly for the value scale taking into consideration
        /// and discrete object and the <see cref="ScaleFactor"/>
        /// </summary>
        /// <param name="number">number to format</param>
        /// <returns>String representation of the number</returns>
        public string FormatScaleValue(double number)
        {
            // ScaleFactor is applied only when the event data set has no States. Scaling state
            // codes would make them no longer match their state names. The cast assumes the data
            // set is always an EventDataSetBase<EventDataVisual>; any other type throws
            // InvalidCastException here.
            if (Calculations != null && Calculations.EventDataSet != null && ((OSIsoft.PIDataServices.DataAccess.EventDataSetBase<EventDataVisual>)Calculations.EventDataSet).States == null)
            {
                number /= ScaleFactor;
            }

            // Without a calculation object, the number falls back to the current culture's default
            // numeric format instead of the calc's formatting.
            return Calculations != null ? Calculations.FormatScaleValue(number) : number.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Set the calculation object minor interval
        /// </summary>
        /// <param name="interval">interval to use</param>
        protected override void SetMinorInterval(double? interval)
        {
            // A null interval leaves the current custom minor interval unchanged; it does not
            // clear it.
            if (!interval.HasValue)
            {
                return;
            }

            // This is a direct cast, so a calc that is not a ValueScaleCalc throws
            // InvalidCastException. Only a null Calculations reaches the null check.
            ValueScaleCalc valueScaleCalc = (ValueScaleCalc) Calculations;
            if (valueScaleCalc != null)
            {
                valueScaleCalc.SetCustomMinorInterval(true, interval.Value);
            }
        }

        /// <summary>
        /// Set the calculation object major interval
        /// </summary>
        /// <param name="interval">interval to use</param>
        protected override void SetMajorInterval(double? interval)
        {
            // A null interval leaves the current custom major interval unchanged.
            if (!interval.HasValue)
            {
                return;
            }

            // This is a direct cast, the same as for the minor interval.
            ValueScaleCalc valueScaleCalc = (ValueScaleCalc) Calculations;
            if (valueScaleCalc != null)
            {
                valueScaleCalc.SetCustomMajorInterval(true, interval.Value);
            }
        }

        /// <summary>
        /// Gets or sets the scale factor of the value scale
        /// </summary>
        public double ScaleFactor
        {
            get { return (double)GetValue(ScaleFactorProperty); }

            set { SetValue(ScaleFactorProperty, value); }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "obj is validated with the is")]
        [SuppressMessage("csFile", "S3220", Justification="This callback method is implicitly called by the framework. Since it takes the parameters of the framework, it was not necessary to cast to test dependency property")]
        private static void ScaleFactorPropertyChangedCallBack(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var valScale = obj as ValueScale;
            if (valScale != null)
            {
                var newValue = (double)e.NewValue;
                // Zero, negative, NaN and infinite factors are rejected before the value is used,
                // because every scaled value is divided by ScaleFactor. The exception is raised
                // from inside the property-changed callback.
                if (newValue <= 0 || !ScaleCalc.IsValidDouble(newValue))
                {
                    throw
                        new ArgumentOutOfRangeException("ScaleFactor",
                            string.Format(CultureInfo.CurrentUICulture, Properties.Resources.PROPERTY_OUTOFRANGE_EXCLUDE_MINIMUM, newValue,
                                0, double.MaxValue));
                }
                // The scale items are regenerated first, and then the scaled minimum and maximum
                // are recomputed, so labels and limits both reflect the new factor. This only
                // happens when the calc is a ValueScaleCalc.
                if (valScale.Calculations is ValueScaleCalc)
                {
                    valScale.GenerateScaleItems();
                    valScale.ScaleCalcOnScaleCalcChanged();
                }
            }
        }


        /// <summary>
        /// Formatter as a property of <see cref="ValueScale"/>
        /// </summary>
        public BaseFormatter Formatter
        {
            get { return (BaseFormatter)GetValue(FormatterProperty); }
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Private Setter never used")]
            private set
            {
                // The backing field is written before SetValue. The changed callback reads this
                // field, so a change that arrives through SetValue from anywhere else can be
                // recognized and rejected.
                _InternalFormatter = value;
                SetValue(FormatterProperty, value);
            }
        }

        /// <summary>
        /// Property changed callback for the dependency property <see cref="FormatterProperty"/>
        /// </summary>
        [SuppressMessage("csFile", "S3220", Justification = "This callback method is implicitly called by the framework. Since it takes the parameters of the framework, it was not necessary to cast to test dependency property")]
        protected static void FormatterPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            // This treats Formatter as read-only from outside. The handler compares the incoming
            // value with _InternalFormatter, which only the private setter updates.
            Utility.ReadOnlyPropertyChangedHandler<ValueScale>(dependencyObject, FormatterProperty, () => ((ValueScale)dependencyObject)._InternalFormatter, "Formatter");
        }

        /// <summary>
        /// BaseFormatter as a property of <see cref="ValueScale"/>
        /// </summary>
        public BaseFormatter BaseFormatter
        {
            get { return (BaseFormatter)GetValue(BaseFormatterProperty); }
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Private Setter never used")]
            private set
            {
                _InternalBaseFormatter = value;
                SetValue(BaseFormatterProperty, value);
            }
        }

        /// <summary>
        /// Property changed callback for the dependency property <see cref="BaseFormatterProperty"/>
        /// </summary>
        [SuppressMessage("csFile", "S3220", Justification = "This callback method is implicitly called by the framework. Since it takes the parameters of the framework, it was not necessary to cast to test dependency property")]
        protected static void BaseFormatterPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            // This is the same read-only guard as for Formatter, here using
            // _InternalBaseFormatter.
            Utility.ReadOnlyPropertyChangedHandler<ValueScale>(dependencyObject, BaseFormatterProperty, () => ((ValueScale)dependencyObject)._InternalBaseFormatter, "BaseFormatter");
        }

        /// <summary>
        /// Called when the ScaleCalc.Updating == false indicating that the ScaleCalc has calculated
        /// </summary>
        /// <exception cref="ArgumentNullException">If a parameter is null</exception>
        protected override void CalculationsOnUpdatingChanged(object sender, EventArgs e)
        {
            // A formatter is published only when the calc, its event data set and that set's
            // formatter are all present. In every other case BaseFormatter and Formatter both end
            // up null.
            if (Calculations != null && Calculations.EventDataSet != null && Calculations.EventDataSet.Formatter != null)
            {
                // DataRange keeps its previous value while the calc's actual range is invalid; it
                // is not reset to 0.
                if (Calculations.ActualDataRangeValid)
                {
                    DataRange = Calculations.ActualDataMaximum - Calculations.ActualDataMinimum;
                }

                // This becomes null when the data set's formatter is not a BaseFormatter.
                // Formatter is then cleared at the end of the method.
                BaseFormatter = Calculations.EventDataSet.Formatter as BaseFormatter;
                if (BaseFormatter != null && BaseFormatter.ScaleFormatter != null)
                {
                    Formatter = BaseFormatter.ScaleFormatter;
                    // This returns early so that the null assignment below does not overwrite the
                    // scale formatter that was just set.
                    return;
                }
            }
            else
            {
                BaseFormatter = null;
            }

            // This is reached whenever no ScaleFormatter is available, including the path where
            // BaseFormatter was left non-null.
            Formatter = null;
        }

        /// <summary>
        /// Actual range of the calc
        /// </summary>
        public double DataRange
        {
            get
            {
                return (double)GetValue(DataRangeProperty);
            }
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Private Setter never used")]
            private set
            {
                // The field is written before SetValue, for the same read-only guard used by
                // DataRangePropertyChangedCallback.
                _dDataRange = value;
                SetValue(DataRangeProperty, value);
            }
        }

        /// <summary>
        /// Property changed callback for the DataRange dependency 
        /// </summary>
        [SuppressMessage("csFile", "S3220", Justification = "This callback method is implicitly called by the framework. Since it takes the parameters of the framework, it was not necessary to cast to test dependency property")]
        protected static void DataRangePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            Utility.ReadOnlyPropertyChangedHandler<ValueScale>(dependencyObject, DataRangeProperty, () => ((ValueScale)dependencyObject)._dDataRange, "DataRange");
        }

        /// <summary>
        /// Used to determine how to get the avlue to calculate with
        /// </summary>
        /// <remarks>Generally this property is not used</remarks>
        public XYDataType XYData
        {
            get { return (XYDataType)GetValue(XYDataProperty); }
            set { SetValue(XYDataProperty, value); }
        }

        /// <summary>
        /// Called when XYDataProperty changes. Get the data type from the newEvent
        /// </summary>
        [SuppressMessage("csFile", "S3220", Justification = "This callback method is implicitly called by the framework. Since it takes the parameters of the framework, it was not necessary to cast to test dependency property")]
        protected static void DataTypePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var valScale = dependencyObject as ValueScale;
            if (valScale != null && valScale.Calculations != null)
            {
                // If Calculations is still null, the data type is not passed on, and it is not
                // reapplied later by this class.
                valScale.Calculations.DataType = (XYDataType) eventArgs.NewValue;
            }
        }

        /// <summary>
        /// Mode of logarithmic.
        /// </summary>
        public bool Logarithmic
        {
            get { return (bool) GetValue(LogarithmicProperty); }
            set { SetValue(LogarithmicProperty, value); }
        }

        /// <summary>
        /// Called when LogarithmicProperty changes. 
        /// </summary>
        [SuppressMessage("csFile", "S3220", Justification = "This callback method is implicitly called by the framework. Since it takes the parameters of the framework, it was not necessary to cast to test dependency property")]
        protected static void LogarithmicPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var valScale = dependencyObject as ValueScale;
            if (valScale != null)
            {
                var valueScaleCalc = valScale.Calculations as ValueScaleCalc;
                if (valueScaleCalc != null)
                {
                    // This is passed on only to a ValueScaleCalc; any other calc type ignores the
                    // setting.
                    valueScaleCalc.Logarithmic = (bool) eventArgs.NewValue;
                }
            }
        }

        /// <summary>
        /// Checks if the <see cref="Symbol.Element"/> should be visible.  If the element should, return true, elsel, return false
        /// </summary>
        /// <returns>True if Visible, false if not</returns>
        protected override bool CheckVisible()
        {
            // The element is visible only when both this property and the calc's own Logarithmic
            // flag are true. In linear mode, or without a ValueScaleCalc, it is always hidden.
            if (Logarithmic)
            {
                var valueScaleCalc = Calculations as ValueScaleCalc;
                if (valueScaleCalc != null && valueScaleCalc.Logarithmic)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
