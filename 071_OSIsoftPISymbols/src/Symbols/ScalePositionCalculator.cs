/*
 * Computes a scale position for one EventDataVisual and exposes it as Position. The element is
 * collapsed, so it only serves as a bindable calculator. The position is recomputed when Data or
 * Scale changes, and also whenever the current scale's Calculations raise OnScaleCalcChanged.
 * Scale.GetScalePosition performs the actual mapping, and NaN results are ignored.
 */
using System.Windows;
using OSIsoft.PISymbols.DataAccess;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// ScalePositionCalculator class used to calculate the position of a scale
    /// </summary>
    public class ScalePositionCalculator : FrameworkElement
    {
        #region Properties

        /// <summary>
        /// Written only through the private setter, which also stores the value in the position
        /// field. PositionChangedCallback hands that field to
        /// Utility.ReadOnlyPropertyChangedHandler.
        /// </summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
            "Position", typeof(double), typeof(ScalePositionCalculator),
            new PropertyMetadata(0d, PositionChangedCallback));
        /// <summary>
        /// Each change of the data triggers UpdatePosition.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
            "Data", typeof(EventDataVisual), typeof(ScalePositionCalculator),
            new PropertyMetadata(null, OnEventDataVisualChange));
        /// <summary>
        /// On change, the OnScaleCalcChanged subscription moves from the old scale's Calculations
        /// to the new one's.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(
            "Scale", typeof(Scale), typeof(ScalePositionCalculator),
            new PropertyMetadata(null, OnScaleChange));

        #endregion

        public ScalePositionCalculator()
            : base()
        {
            // Keeps the calculator out of the visual layout.
            Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Backing copy of the last value set through the private setter. The change callback reads
        /// it.
        /// </summary>
        double position;
        #region Position Dependency Property
        public double Position
        {
            get
            {
                return (double)GetValue(PositionProperty);
            }
            private set
            {
                position = value;
                SetValue(PositionProperty, value);
            }
        }
        /// <summary>
        /// Passes the property, a getter for the position field and the property name to the shared
        /// Utility handler.
        /// </summary>
        private static void PositionChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<ScalePositionCalculator>(d, PositionProperty, () => ((ScalePositionCalculator)d).position, "Position");
        }
        #endregion

        #region Scale Dependency Property
        public Scale Scale
        {
            get
            {
                return (Scale)GetValue(ScaleProperty);
            }
            set
            {
                SetValue(ScaleProperty, value);
            }
        }
        #endregion
        #region Data Dependency Property
        public EventDataVisual Data
        {
            get
            {
                return (EventDataVisual)GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }
        private static void OnEventDataVisualChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScalePositionCalculator calc = d as ScalePositionCalculator;
            if (calc != null)
            {
                calc.UpdatePosition();
            }
        }
        #endregion


        #region ScaleChange
        private static void OnScaleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScalePositionCalculator o = d as ScalePositionCalculator;
            if (o != null)
            {
                // Detaching from the old Calculations stops a replaced scale from still driving
                // this calculator. Either scale may be null or lack Calculations, in which case
                // that step is skipped.
                Scale oldScale = e.OldValue as Scale;
                if ((oldScale != null) && (oldScale.Calculations != null))
                {
                    oldScale.Calculations.OnScaleCalcChanged -= o.CalculationsScaleCalcChanged;
                }
                Scale newScale = e.NewValue as Scale;
                if ((newScale != null) && (newScale.Calculations != null))
                {
                    newScale.Calculations.OnScaleCalcChanged += o.CalculationsScaleCalcChanged;
                }
                // Recomputes at once so that Position matches the new scale without waiting for a
                // calculation event.
                o.UpdatePosition();
            }
        }
        void CalculationsScaleCalcChanged()
        {
            UpdatePosition();
        }
        #endregion

        /// <summary>
        /// Does nothing when Scale is null. A NaN result leaves Position at its previous value, so
        /// a failed mapping does not clear the last good position. Data may be null and is passed
        /// through as is.
        /// </summary>
        void UpdatePosition()
        {
            if (Scale != null)
            {
                double newPosition = Scale.GetScalePosition(Data);
                if (!(double.IsNaN(newPosition)))
                {
                    this.Position = newPosition;
                }
            }
        }
    }
}
