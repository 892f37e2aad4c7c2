using System;
using System.Globalization;
using System.Windows;
using OSIsoft.PISymbols.Utilities;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Represents a scale that measures values linearly.
    /// </summary>
    public abstract class LinearScale : Scale
    {
        #region DependencyProperties
        /// <summary>
        /// Identifies the <see cref="ValuePosition"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValuePositionProperty =
            DependencyProperty.Register("ValuePosition", typeof(double), typeof(LinearScale),
            new PropertyMetadata(DEFAULT_VALUE_POSITION, ValuePositionPropertyChangedCallback));

        /// <summary>
        /// Identifies the <see cref="ValueLength"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueLengthProperty =
            DependencyProperty.Register("ValueLength", typeof(double), typeof(LinearScale),
            new PropertyMetadata(DEFAULT_VALUE_LENGTH, ValueLengthPropertyChangedCallback));
        #endregion

        #region ValuePosition
        private const double DEFAULT_VALUE_POSITION = 0.0;
        private double _ValuePosition = DEFAULT_VALUE_POSITION;

        /// <summary>
        /// Gets where the value should be placed on the sale.
        /// </summary>
        public double ValuePosition
        {
            get { return (double)GetValue(ValuePositionProperty); }
            // The field is written before SetValue so that the change callback, which reads this
            // field through its lambda, sees the new value.
            private set
            {
                _ValuePosition = value;
                SetValue(ValuePositionProperty, value);
            }
        }
        /// <summary>
        /// <see cref="PropertyChangedCallback"/> for <see cref="ValuePosition"/> dependency property.
        /// </summary>
        protected static void ValuePositionPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            // The lambda hands the handler the backing field, so the private field stays the
            // source the handler checks the property against.
            Utility.ReadOnlyPropertyChangedHandler<Scale>(dependencyObject, ValuePositionProperty, () => ((LinearScale)dependencyObject)._ValuePosition,
                                           "ValuePosition");
        }
        #endregion

        #region ValueLength
        private const double DEFAULT_VALUE_LENGTH = 0.0;
        /// <summary>
        /// The value is 0.0 either way, so both fields start at zero.
        /// </summary>
        private double _ValueLength = DEFAULT_VALUE_POSITION;

        /// <summary>
        /// Gets the length of the value gutter.
        /// </summary>
        public double ValueLength
        {
            get { return (double)GetValue(ValueLengthProperty); }
            private set
            {
                _ValueLength = value;
                SetValue(ValueLengthProperty, value);
            }
        }
        /// <summary>
        /// <see cref="PropertyChangedCallback"/> for <see cref="ValueLength"/> dependency property.
        /// </summary>
        protected static void ValueLengthPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            Utility.ReadOnlyPropertyChangedHandler<Scale>(dependencyObject, ValueLengthProperty, () => ((LinearScale)dependencyObject)._ValueLength,
                                           "ValueLength");
        }
        #endregion

        /// <summary>
        /// Clamps a position that falls off the scale to the outer edge of the gutter. With
        /// ScaleLength 200 and a gutter of 20, -35 becomes -20 and 250 becomes 220. NaN passes
        /// through unchanged.
        /// </summary>
        internal override double GetScalePosition(DataAccess.EventDataVisual data)
        {
            double position = base.GetScalePosition(data);

            if (!Double.IsNaN(position))
            {
                if (position < 0.0)
                    position = -GutterLength;
                else if (position > Calculations.ScaleLength)
                    position = Calculations.ScaleLength + GutterLength;
            }

            return position;
        }

        /// <summary>
        /// <see cref="EventDataSetChanged"/> event handler for the master data object.
        /// </summary>
        protected override void ItemSourceEventDataSetChanged()
        {
            // With no ItemSource nothing is recalculated, not even the base handler, and
            // ValuePosition and ValueLength keep their last values.
            if (ItemSource != null)
            {
                base.ItemSourceEventDataSetChanged();

                double position = GetScalePosition(ItemSource.LatestValue);

                // A NaN position, such as a non-positive value on a log scale, leaves the previous
                // marker in place.
                if (!Double.IsNaN(position))
                {
                    ValuePosition = position;

                    // Length is measured from the low-end gutter edge. When flipped it is measured
                    // from the opposite end. With ScaleLength 200, gutter 20 and position 50, this
                    // gives 70, or 200 + 40 - 70 = 170 when flipped.
                    double gutter = position + GutterLength;

                    if (Calculations.Flip)
                        gutter = ScaleLength + (GutterLength * 2.0) - gutter;

                    ValueLength = gutter;
                }
            }
        }

        /// <summary>
        /// The actual calculated gutter length.
        /// </summary>
        protected double GutterLength
        {
            // With ScaleLength 200, a factor of 0.1 gives 20 and a factor of 5 gives 5. Exactly
            // 1.0 is still treated as a factor, giving the whole length of 200.
            get
            {
                if (GutterFactor > 1.0)
                    return GutterFactor;
                else
                    return Calculations.ScaleLength * GutterFactor;
            }
        }

        /// <summary>
        /// Gets or sets how far off of the ends of the scale the value marker extends.  If GutterFactor is greater than one, it is an absolute value, otherwise it is a factor.
        /// </summary>
        public double GutterFactor
        {
            get { return (double)GetValue(GutterFactorProperty); }
            set { SetValue(GutterFactorProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="GutterFactor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GutterFactorProperty =
            DependencyProperty.Register("GutterFactor", typeof(double), typeof(LinearScale), new PropertyMetadata(0.0, new PropertyChangedCallback(GutterFactorPropertyChangedCallback)));
        /// <summary>
        /// A negative factor throws. Zero is allowed and means markers stop exactly at the scale
        /// ends.
        /// </summary>
        private static void GutterFactorPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                double gutterFactor = (double)e.NewValue;

                if (gutterFactor < 0)
                    throw new ArgumentOutOfRangeException(nameof(GutterFactor), string.Format(CultureInfo.CurrentUICulture, Properties.Resources.PROPERTY_OUTOFRANGE_TOOLOW, gutterFactor, 0));
            }
        }
    }
}
