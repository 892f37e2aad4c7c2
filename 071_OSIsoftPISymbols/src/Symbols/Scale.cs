/*
 * Maps a data range onto a horizontal, vertical or radial axis and renders it as text labels, tick
 * marks and grid lines, leaving value formatting, titles and calculator creation to subclasses.
 * The range mode, absolute bounds, inversion and orientation properties all pass through
 * AbsoluteRangeOrientationFlipChange, which pushes normalised bounds and a flip flag into the
 * current ScaleCalc. When that calculator reports new positions or a new range, the scale
 * regenerates its ScaleItem labels, redraws the line grids and refreshes its read-only value,
 * label and title properties. Size changes update the calculator's ScaleLength and set
 * IsSizeEventPending, and the next LayoutUpdated pass runs AutoFitScaleItems, which hides
 * overlapping labels by priority and by sampling every 2nd, 5th or 10th label. ItemSource is
 * watched through a weak listener, and its EventDataSet and LatestValue changes are fed back into
 * the calculator.
 */
namespace OSIsoft.PISymbols.Symbols
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using Context.Cog;
    using DataAccess;
    using Properties;
    using Utilities;

    /// <summary>Serves as the base class for all scales</summary>
    public abstract class Scale : Control
    {
        /// <summary>Enumerates the states of a scale's range</summary>
        public enum ScaleRange
        {
            /// <summary>Absolute min/max next/prev values</summary>
            Absolute = 0,

            /// <summary>Autoscaled to data/events</summary>
            Autorange = 1,

            /// <summary>Retrieved from database</summary>
            Database = 2,

            /// <summary>The whole absolute range (the name the time scale uses for Absolute)</summary>
            All = Absolute
        }

        /// <summary>Lets parent component know to create a placeholder for its name</summary>
        /// <param name="scale">scale</param>
        /// <param name="oldPlacementPanelName">the previous name of the placeholder</param>
        public delegate void OnPlacementPanelNameEventHandler(Scale scale, string oldPlacementPanelName);

        #region MinimumRange Property

        /// <summary>This property is used to set part of the range that a scale should have.  If Range is set, then this should be set to Absolute.</summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Specific handler to convey specific data")]
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof (ScaleRange), typeof (Scale), new PropertyMetadata(ScaleRange.Autorange, MinimumPropertyChangedCallback));

        /// <summary>
        /// Holds the listener currently subscribed to ItemSource.PropertyChanged. ItemSourceChanged
        /// detaches it before creating a new one, so this scale has at most one live subscription.
        /// </summary>
        private WeakEventListener<Scale, ShaperResult, System.ComponentModel.PropertyChangedEventArgs> weakArchiveValueDataResultEventListener = null;

        /// <summary>This property is used to set part of the range that a scale should have.  If Range is set, then this should be set to Absolute.</summary>
        public ScaleRange Minimum
        {
            get
            {
                // The nullable cast yields null only if the stored value is not a ScaleRange, and
                // the fallback matches the registered default of Autorange.
                var value = GetValue(MinimumProperty) as ScaleRange?;
                return value == null ? ScaleRange.Autorange : (ScaleRange)value;
            }

            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Copies the new range mode into the calculator and then re-runs normalisation, because
        /// reversed absolute bounds are only swapped when both Minimum and Maximum are Absolute, so
        /// changing either mode can change the outcome.
        /// </summary>
        private static void MinimumPropertyChangedCallback(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as Scale;
            if (obj != null)
            {
                obj.Calculations.Minimum = obj.Minimum;
                obj.AbsoluteRangeOrientationFlipChange();
            }
        }

        #endregion

        #region MinAbsolute Property

        /// <summary>This property is used to set part of the range that a scale should have.  If Range is set, then this should be set to Absolute.</summary>
        public static readonly DependencyProperty MinAbsoluteProperty =
            DependencyProperty.Register("MinAbsolute", typeof (double), typeof (Scale),
                                        new PropertyMetadata(double.NaN, MinMaxAbsoluteChangedCallback));

        /// <summary>This property is used to set part of the range that a scale should have.  If Range is set, then this should be set to Absolute.</summary>
        public double MinAbsolute
        {
            get
            {
                // NaN means no bound has been set. AbsoluteRangeOrientationFlipChange skips NaN
                // bounds, so the calculator keeps whatever minimum it already had.
                var value = GetValue(MinAbsoluteProperty) as double?;
                return value == null ? double.NaN : (double) value;
            }

            set { SetValue(MinAbsoluteProperty, value); }
        }

        #endregion

        #region MaximumRange Property

        /// <summary>This property is used to set part of the range that a scale should have.  If Range is set, then this should be set to Absolute.</summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Specific handler to convey specific data")]
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof (ScaleRange), typeof (Scale), new PropertyMetadata(ScaleRange.Autorange, MaximumPropertyChangedCallback));

        /// <summary>This property is used to set part of the range that a scale should have.  If Range is set, then this should be set to Absolute.</summary>
        public ScaleRange Maximum
        {
            get
            {
                // Same fallback rule as Minimum: a non-ScaleRange value reads as Autorange, the
                // registered default.
                var value = GetValue(MaximumProperty) as ScaleRange?;
                return value == null ? ScaleRange.Autorange : (ScaleRange)value;
            }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Mirrors MinimumPropertyChangedCallback for the upper end: it copies the mode into the
        /// calculator, then re-normalises bounds and flip.
        /// </summary>
        private static void MaximumPropertyChangedCallback(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as Scale;
            if (obj != null)
            {
                obj.Calculations.Maximum = obj.Maximum;
                obj.AbsoluteRangeOrientationFlipChange();
            }
        }

        #endregion

        #region MaxAbsolute Property

        /// <summary>This property is used to set part of the range that a scale should have.  If Range is set, then this should be set to Absolute.</summary>
        public static readonly DependencyProperty MaxAbsoluteProperty =
            DependencyProperty.Register("MaxAbsolute", typeof (double), typeof (Scale),
                                        new PropertyMetadata(double.NaN, MinMaxAbsoluteChangedCallback));

        /// <summary>This property is used to set part of the range that a scale should have.  If Range is set, then this should be set to Absolute.</summary>
        public double MaxAbsolute
        {
            get
            {
                var value = GetValue(MaxAbsoluteProperty) as double?;
                return value == null ? double.NaN : (double) value;
            }
            set { SetValue(MaxAbsoluteProperty, value); }
        }

        /// <summary>
        /// Shared by MinAbsolute and MaxAbsolute. It leaves the range modes alone and only
        /// re-evaluates the swap and flip and pushes the non-NaN bounds into the calculator.
        /// </summary>
        private static void MinMaxAbsoluteChangedCallback(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as Scale;
            if (obj != null)
            {
                obj.AbsoluteRangeOrientationFlipChange();
            }
        }

        #endregion

        #region RangeLabel Property

        /// <summary>The label describing the range of this scale</summary>
        public static readonly DependencyProperty RangeLabelProperty =
            DependencyProperty.Register("RangeLabel", typeof (string), typeof (Scale), new PropertyMetadata(null, RangeLabelPropertyChangedCallback));

        /// <summary>The label describing the range of this scale</summary>
        public string RangeLabel
        {
            get { return (string) GetValue(RangeLabelProperty); }
            // The backing field is written before SetValue so that the change callback, which
            // reads _RangeLabel through its lambda while SetValue runs, sees the value this class
            // is assigning.
            private set
            {
                _RangeLabel = value;
                SetValue(RangeLabelProperty, _RangeLabel);
            }
        }

        /// <summary>
        /// Passes Utility.ReadOnlyPropertyChangedHandler a getter for _RangeLabel together with the
        /// property and its name, so the handler has the value that the private setter last stored.
        /// </summary>
        protected static void RangeLabelPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            Utility.ReadOnlyPropertyChangedHandler<Scale>(dependencyObject, RangeLabelProperty,
                                                          () => ((Scale) dependencyObject)._RangeLabel, "RangeLabel");
        }

        #endregion

        #region TitleTimeContext Property

        /// <summary>The time string describing the time context for this scale</summary>
        public static readonly DependencyProperty TitleTimeContextProperty =
            DependencyProperty.Register("TitleTimeContext", typeof (string), typeof (Scale), new PropertyMetadata(null, TitleTimeContextPropertyChangedCallback));

        /// <summary>The time string describing the time context for this scale</summary>
        public string TitleTimeContext
        {
            get { return (string) GetValue(TitleTimeContextProperty); }
            // Field first, then SetValue, for the same reason as RangeLabel: the callback's lambda
            // reads _TitleTimeContext during SetValue.
            private set
            {
                _TitleTimeContext = value;
                SetValue(TitleTimeContextProperty, _TitleTimeContext);
            }
        }

        protected static void TitleTimeContextPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            Utility.ReadOnlyPropertyChangedHandler<Scale>(dependencyObject, TitleTimeContextProperty,
                                                          () => ((Scale) dependencyObject)._TitleTimeContext, "TitleTimeContext");
        }

        /// <summary>Visibility for the title's time context text</summary>
        public static readonly DependencyProperty TitleTimeContextVisibilityProperty =
            DependencyProperty.Register("TitleTimeContextVisibility", typeof (Visibility), typeof (Scale),
                                        new PropertyMetadata(Visibility.Visible));

        /// <summary>Visibility for the title's time context text</summary>
        public Visibility TitleTimeContextVisibility
        {
            get
            {
                // Falls back to Visible, matching the registered default, when the stored value is
                // not a Visibility.
                var value = GetValue(TitleTimeContextVisibilityProperty) as Visibility?;
                return value == null ? Visibility.Visible : (Visibility) value;
            }

            set { SetValue(TitleTimeContextVisibilityProperty, value); }
        }

        #endregion

        #region ScaleTitle Property

        /// <summary>Default value string to display as the title of the scale</summary>
        public static readonly DependencyProperty ScaleTitleProperty =
            DependencyProperty.Register("ScaleTitle", typeof (string), typeof (Scale), new PropertyMetadata(null, ScaleTitlePropertyChangedCallback));

        /// <summary>Value string to display as the title of the scale</summary>
        public string ScaleTitle
        {
            get { return (string) GetValue(ScaleTitleProperty); }
            // Only ScaleCalcOnScaleCalcChanged and the override callback assign this, and both
            // pass DetermineScaleTitle, so ScaleTitle is the override text when it is non-empty
            // and DefaultScaleTitle otherwise.
            private set
            {
                _ScaleTitle = value;
                SetValue(ScaleTitleProperty, _ScaleTitle);
            }
        }

        protected static void ScaleTitlePropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            Utility.ReadOnlyPropertyChangedHandler<Scale>(dependencyObject, ScaleTitleProperty,
                                                          () => ((Scale) dependencyObject)._ScaleTitle, "ScaleTitle");
        }

        /// <summary>The string used to override the scale's title</summary>
        public static readonly DependencyProperty ScaleTitleOverrideProperty =
            DependencyProperty.Register("ScaleTitleOverride", typeof (string), typeof (Scale), new PropertyMetadata(null, ScaleTitleOverridePropertyChangedCallback));

        /// <summary>
        /// When null or empty, the title falls back to DefaultScaleTitle; any other text replaces
        /// it in ScaleTitle.
        /// </summary>
        public string ScaleTitleOverride
        {
            get { return GetValue(ScaleTitleOverrideProperty) as string; }
            set { SetValue(ScaleTitleOverrideProperty, value); }
        }

        /// <summary>
        /// Recomputes ScaleTitle at once, so an override takes effect without waiting for the next
        /// calculator change.
        /// </summary>
        private static void ScaleTitleOverridePropertyChangedCallback(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as Scale;
            if (obj != null)
            {
                obj.ScaleTitle = obj.DetermineScaleTitle;
            }
        }

        #endregion

        /// <summary>
        /// A plain CLR property rather than a dependency property, so it cannot be bound or styled
        /// and raises no change notification.
        /// </summary>
        public double ScaleItemRelativeAlignment { get; set; }

        /// <summary>Should min/max label be split between beginning and end of scale</summary>
        public bool SplitMinMaxLabel { get; set; }

        /// <summary>Fires when this scale's PlacementPanelName is changed</summary>
        public event OnPlacementPanelNameEventHandler OnPlacementPanelNameChanged;

        /// <summary>Fires the OnPlacementPanelNameChanged event</summary>
        protected void RaiseOnPlacementPanelNameChanged(string oldPlacementPanelName)
        {
            // Skipping the call when there are no subscribers keeps a name change on a standalone
            // scale from doing anything.
            if (OnPlacementPanelNameChanged != null)
            {
                OnPlacementPanelNameChanged(this, oldPlacementPanelName);
            }
        }

        #region PlacementPanelName Property

        /// <summary>This property is used to specify the panel, on a modular scale, that this scale should be placed on</summary>
        public static readonly DependencyProperty PlacementPanelNameProperty =
            DependencyProperty.Register("PlacementPanelName", typeof(string), typeof(Scale), new PropertyMetadata(string.Empty, PlacementPanelNamePropertyChangedCallback));

        /// <summary>This property is used to specify the panel, on a modular scale, that this scale should be placed on</summary>
        public string PlacementPanelName
        {
            get { return GetValue(PlacementPanelNameProperty) as string; }
            set { SetValue(PlacementPanelNameProperty, value); }
        }

        /// <summary>
        /// Handlers get the scale and the old name; the new name is read from
        /// scale.PlacementPanelName. The default is string.Empty rather than null, so the first
        /// change reports an empty old name.
        /// </summary>
        private static void PlacementPanelNamePropertyChangedCallback(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as Scale;
            if (obj != null)
            {
                obj.RaiseOnPlacementPanelNameChanged(e.OldValue as string);
            }
        }

        #endregion

        #region ScaleItemStyle Property

        public static readonly DependencyProperty ScaleItemStyleProperty =
            DependencyProperty.Register("ScaleItemStyle", typeof (Style), typeof (Scale), new PropertyMetadata(null, OnScaleItemStylePropertyChanged));

        public Style ScaleItemStyle
        {
            get { return GetValue(ScaleItemStyleProperty) as Style; }
            set { SetValue(ScaleItemStyleProperty, value); }
        }

        /// <summary>
        /// Restyles only the labels that already exist; labels created later get ScaleItemStyle in
        /// GenerateScaleItems.
        /// </summary>
        private static void OnScaleItemStylePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var scale = obj as Scale;
            if (scale != null)
            {
                scale.ApplyScaleItemsStyle();
            }
        }

        #endregion

        #region Orientation Property

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(ScaleOrientation), typeof(Scale), new PropertyMetadata(ScaleOrientation.Horizontal, FormatScaleOrientationChanged));

        public ScaleOrientation Orientation
        {
            get
            {
                var value = GetValue(OrientationProperty) as ScaleOrientation?;
                return value == null ? ScaleOrientation.Horizontal : (ScaleOrientation) value;
            }

            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// An orientation change affects both the flip, because SetFlip takes the orientation, and
        /// the measured length, because the length comes from height, width or SpanAngle depending
        /// on orientation. So both are recomputed.
        /// </summary>
        private static void FormatScaleOrientationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var scale = obj as Scale;
            if (scale != null)
            {
                scale.AbsoluteRangeOrientationFlipChange();
                scale.SetScaleLength();
            }
        }

        /// <summary>
        /// Returns true only when the calculator's ScaleLength actually changed; a missing
        /// ScaleArea, a NaN size or an equal value give false. Example: vertical, ActualHeight 240,
        /// calculator length 200 gives 240 and true, and ScaleArea_SizeChanged then regenerates
        /// labels and lines.
        /// </summary>
        private bool SetScaleLength()
        {
            switch (Orientation)
            {
                case ScaleOrientation.Vertical:
                    if (ScaleArea != null && !double.IsNaN(ScaleArea.ActualHeight) && Calculations.ScaleLength != ScaleArea.ActualHeight)
                    {
                        Calculations.ScaleLength = ScaleArea.ActualHeight;
                        return true;
                    }
                    break;
                case ScaleOrientation.Horizontal:
                    if (ScaleArea != null && !double.IsNaN(ScaleArea.ActualWidth) && Calculations.ScaleLength != ScaleArea.ActualWidth)
                    {
                        Calculations.ScaleLength = ScaleArea.ActualWidth;
                        return true;
                    }
                    break;
                case ScaleOrientation.Radial:
                    // A radial length is the span in degrees rather than a pixel size, so it comes
                    // from SpanAngle and not from ScaleArea.
                    if (!double.IsNaN(SpanAngle) && UpdateRadialScaleLength())
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        #endregion

        public static readonly DependencyProperty InvertScaleProperty =
            DependencyProperty.Register("InvertScale", typeof(bool), typeof(Scale), new PropertyMetadata(false, InvertScaleChanged));

        public bool InvertScale
        {
            get { return (bool) GetValue(InvertScaleProperty); }
            set { SetValue(InvertScaleProperty, value); }
        }

        /// <summary>
        /// Inversion is not copied directly; it goes through the same normalisation, because
        /// reversed absolute bounds can force a flip regardless of this flag.
        /// </summary>
        private static void InvertScaleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var scale = obj as Scale;
            if (scale != null)
            {
                scale.AbsoluteRangeOrientationFlipChange();
            }
        }

        /// <summary>
        /// Applies normalisation to the scale's current calculator; the overload taking a
        /// calculator lets the same settings be applied to any ScaleCalc passed in.
        /// </summary>
        protected void AbsoluteRangeOrientationFlipChange()
        {
            AbsoluteRangeOrientationFlipChange(Calculations);
        }

        /// <summary>
        /// Example: Minimum and Maximum both Absolute with MinAbsolute 100 and MaxAbsolute 0 gives
        /// the calculator a minimum of 0, a maximum of 100 and a flip of true, so a reversed pair
        /// is shown as a normal range inverted. If InvertScale is already true it stays true;
        /// reversed bounds do not toggle it back.
        /// </summary>
        protected void AbsoluteRangeOrientationFlipChange(ScaleCalc calc)
        {
            // A null calculator is ignored, so property callbacks that fire before a calculator
            // exists change nothing here.
            if (calc == null)
            {
                return;
            }
            bool tempInvertScale = InvertScale;
            double tempMaxAbsolute = MaxAbsolute;
            double tempMinAbsolute = MinAbsolute;

            if (Minimum == ScaleRange.Absolute && Maximum == ScaleRange.Absolute && !double.IsNaN(tempMaxAbsolute) && !double.IsNaN(tempMinAbsolute) &&
                tempMinAbsolute > tempMaxAbsolute)
            {
                tempInvertScale = true;

                tempMaxAbsolute = tempMinAbsolute;
                // tempMinAbsolute was overwritten on the previous line, so the original upper
                // bound is read again from the MaxAbsolute property to finish the swap.
                tempMinAbsolute = MaxAbsolute;
            }

            // NaN bounds are skipped rather than pushed, so an unset bound leaves the calculator's
            // previous value in place.
            if (!double.IsNaN(tempMinAbsolute))
            {
                calc.MinAbsolute = tempMinAbsolute;
            }

            if (!double.IsNaN(tempMaxAbsolute))
            {
                calc.MaxAbsolute = tempMaxAbsolute;
            }

            calc.SetFlip(tempInvertScale, Orientation);
        }

        #region Interval Properties Property

        /// <summary>
        /// Hook for subclasses that support tick intervals. The base does nothing. It receives a
        /// non-negative value, or null when the new value is not a double.
        /// </summary>
        protected virtual void SetMinorInterval(double? interval)
        {
        }

        protected virtual void SetMajorInterval(double? interval)
        {
        }

        /// <summary>Property for setting the distance between the minor interval ticks on a scale.</summary>
        public double MinorInterval
        {
            get
            {
                var doubleValue = GetValue(MinorIntervalProperty) as double?;
                // Falls back to 0, the registered default, when the stored value is not a double.
                return doubleValue == null ? 0 : (double) doubleValue;
            }

            set { SetValue(MinorIntervalProperty, value); }
        }

        #region MinorIntervalProperty

        public static readonly DependencyProperty MinorIntervalProperty =
            DependencyProperty.Register("MinorInterval", typeof (double), typeof (Scale), new PropertyMetadata((double) 0, MinorIntervalPropertyChanged));

        /// <summary>
        /// Negative intervals are turned into their magnitude before reaching the hook, so -5
        /// arrives as 5. Zero is passed through unchanged.
        /// </summary>
        private static void MinorIntervalPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var scale = obj as Scale;
            if (scale != null)
            {
                var interval = e.NewValue as double?;
                if (interval != null && interval < 0)
                {
                    interval *= -1;
                }

                scale.SetMinorInterval(interval);
            }
        }

        #endregion

        /// <summary>Property for setting the distance between the major interval ticks on a scale.</summary>
        public double MajorInterval
        {
            get
            {
                var doubleValue = GetValue(MajorIntervalProperty) as double?;
                return doubleValue == null ? 0 : (double) doubleValue;
            }
            set { SetValue(MajorIntervalProperty, value); }
        }

        #region MajorIntervalProperty

        public static readonly DependencyProperty MajorIntervalProperty =
            DependencyProperty.Register("MajorInterval", typeof (double), typeof (Scale), new PropertyMetadata((double) 0, MajorIntervalPropertyChanged));

        /// <summary>
        /// Same sign handling as the minor interval: the absolute value goes to SetMajorInterval.
        /// </summary>
        private static void MajorIntervalPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var scale = obj as Scale;
            if (scale != null)
            {
                var interval = e.NewValue as double?;
                if (interval != null && interval < 0)
                {
                    interval *= -1;
                }

                scale.SetMajorInterval(interval);
            }
        }

        #endregion

        /// <summary>This style is used to draw major tick marks using a Line.</summary>
        public Style MajorTickMarkStyle
        {
            get { return GetValue(MajorTickMarkStyleProperty) as Style; }
            set { SetValue(MajorTickMarkStyleProperty, value); }
        }

        #region MajorTickMarkStyleProperty

        /// <summary>
        /// Reuses GridLinesChangedCallback. Because the old and new values are Styles and not
        /// Grids, its Grid branches are skipped and it only redraws both line areas.
        /// </summary>
        public static readonly DependencyProperty MajorTickMarkStyleProperty =
            DependencyProperty.Register("MajorTickMarkStyle", typeof (Style), typeof (Scale), new PropertyMetadata(null, GridLinesChangedCallback));

        #endregion

        /// <summary>This style is used to draw minor tick marks using a Line.</summary>
        public Style MinorTickMarkStyle
        {
            get { return GetValue(MinorTickMarkStyleProperty) as Style; }
            set { SetValue(MinorTickMarkStyleProperty, value); }
        }

        #region MinorTickMarkStyleProperty

        public static readonly DependencyProperty MinorTickMarkStyleProperty =
            DependencyProperty.Register("MinorTickMarkStyle", typeof (Style), typeof (Scale), new PropertyMetadata(null, GridLinesChangedCallback));

        #endregion

        #region ApplicationElements - TickMarksArea

        /// <summary>
        /// The grid that holds tick-mark Lines. GridLinesChangedCallback moves the SizeChanged
        /// subscription when it is replaced and may clear it when a grid-lines area is assigned.
        /// </summary>
        public static readonly DependencyProperty TickMarksAreaProperty =
            DependencyProperty.Register("TickMarksArea", typeof (Grid), typeof (Scale), new PropertyMetadata(null, GridLinesChangedCallback));

        public Grid TickMarksArea
        {
            get { return GetValue(TickMarksAreaProperty) as Grid; }
            set { SetValue(TickMarksAreaProperty, value); }
        }

        #endregion

        #region ApplicationElements - GridLinesMajorStyle

        public static readonly DependencyProperty MajorGridStyleProperty =
            DependencyProperty.Register("MajorGridStyle", typeof (Style), typeof (Scale), new PropertyMetadata(null, MajorGridLinesChangedCallback));

        /// <summary>
        /// A non-null style that differs from the old one is also handed to the
        /// SetPlotBorderLineStyle hook. Clearing the style to null skips the hook but still
        /// redraws.
        /// </summary>
        private static void MajorGridLinesChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scale = d as Scale;
            if (scale != null)
            {
                if (e.NewValue != null && e.NewValue != e.OldValue)
                {
                    var newStyle = e.NewValue as Style;
                    scale.SetPlotBorderLineStyle(newStyle);
                }

                GridLinesChangedCallback(d, e);
            }
        }

        public Style MajorGridStyle
        {
            get { return GetValue(MajorGridStyleProperty) as Style; }
            set { SetValue(MajorGridStyleProperty, value); }
        }

        #endregion

        #region ApplicationElements - GridLinesMinorStyle

        public static readonly DependencyProperty MinorGridStyleProperty =
            DependencyProperty.Register("MinorGridStyle", typeof (Style), typeof (Scale), new PropertyMetadata(null, GridLinesChangedCallback));

        public Style MinorGridStyle
        {
            get { return GetValue(MinorGridStyleProperty) as Style; }
            set { SetValue(MinorGridStyleProperty, value); }
        }

        #endregion

        #endregion

        /// <summary>
        /// The positions used both for drawing lines and for the ScalePositions point list.
        /// Subclasses can supply a different list; the base uses the calculator's positions.
        /// </summary>
        protected virtual List<ScalePosition> GridlinePositions
        {
            get { return Calculations.ScalePositions; }
        }

        /// <summary>
        /// No metadata, so the value is null until RefreshScalePositionsProperty first runs.
        /// </summary>
        public static readonly DependencyProperty ScalePositionsProperty =
            DependencyProperty.Register("ScalePositions", typeof (PointCollection), typeof (Scale), null);

        public PointCollection ScalePositions
        {
            get { return (PointCollection) GetValue(ScalePositionsProperty); }
            set { SetValue(ScalePositionsProperty, value); }
        }

        /// <summary>
        /// Builds a new PointCollection each time instead of changing the old one, so bindings see
        /// a new instance. Example: horizontal positions 0, 50 and 100 give (0,0), (50,0) and
        /// (100,0). Radial positions add no points, and a null position list gives an empty
        /// collection.
        /// </summary>
        protected void RefreshScalePositionsProperty()
        {
            var points = new PointCollection();
            var currentPosition = GridlinePositions;
            if (currentPosition != null)
            {
                foreach (var scalePosition in currentPosition)
                {
                    if (Orientation == ScaleOrientation.Vertical)
                    {
                        points.Add(new Point(0, scalePosition.Position));
                    }
                    else if (Orientation == ScaleOrientation.Horizontal)
                    {
                        points.Add(new Point(scalePosition.Position, 0));
                    }
                }
            }

            ScalePositions = points;
        }

        /// <summary>
        /// Scans only the style's own Setters (not any BasedOn style) and returns a copy of the
        /// last DoubleCollection value found, or null when the style is null or has none. The copy
        /// comes from Trace.CopyDoubleCollection rather than being the setter's own instance.
        /// </summary>
        public static DoubleCollection GetStrokeDashArrayCopy(Style sourceStyle)
        {
            DoubleCollection result = null;

            if (sourceStyle != null)
            {
                foreach (var setter in sourceStyle.Setters.OfType<Setter>())
                {
                    if (setter.Value is DoubleCollection)
                    {
                        result = Trace.CopyDoubleCollection((DoubleCollection) setter.Value);
                    }
                }
            }

            return result;
        }

        #region ApplicationElements - GridLinesArea

        /// <summary>
        /// Makes the grid hold one child per position, then styles and places each line. New Lines
        /// are appended at the end and surplus children are removed from the front; for example, 5
        /// positions and 7 children removes the first two. When drawing is disabled by a positions
        /// controller, or inputs are missing, the grid is emptied instead.
        /// </summary>
        private void GridLines_Draw(Grid GridArea, Style MajorStyle, Style MinorStyle, bool StretchGridLine)
        {
            if (DrawGridlines && Calculations != null && GridArea != null && Calculations.ScalePositions != null)
            {
                int i = 0;
                var gridlinePositions = GridlinePositions; // so we only calculate it once
                while (gridlinePositions.Count > GridArea.Children.Count)
                {
                    var newLine = new Line();
                    GridArea.Children.Add(newLine);
                }
                while (gridlinePositions.Count < GridArea.Children.Count)
                {
                    GridArea.Children.RemoveAt(0);
                }
                for (i = 0; i < GridArea.Children.Count; i++)
                {
                    // Children that are not Lines are skipped for styling, but they still count
                    // toward the child total that is matched to the position count.
                    var line = GridArea.Children[i] as Line;
                    if (line != null)
                    {
                        if (gridlinePositions[i].Major)
                        {
                            // The style is compared before it is assigned, so lines whose major or
                            // minor kind did not change are not restyled on every redraw.
                            if (line.Style != MajorStyle)
                            {
                                line.Style = MajorStyle;
                            }
                        }
                        else
                        {
                            if (line.Style != MinorStyle)
                            {
                                line.Style = MinorStyle;
                            }
                        }
                    }
                }

                for (i = 0; i < gridlinePositions.Count; i++)
                {
                    var line = GridArea.Children[i] as Line;
                    if (line != null)
                    {
                        SetGridLinePosition(line, gridlinePositions[i].Position, GridArea.ActualWidth, GridArea.ActualHeight, StretchGridLine);
                        // Marks a layout pass as pending, so the next Scale_LayoutUpdated re-runs
                        // label fitting and refreshes ScalePositions after the lines move.
                        IsSizeEventPending = true; // PCR400586
                    }
                }
            }
            else
            {
                if (GridArea != null)
                {
                    GridArea.Children.Clear();
                }
            }
        }

        /// <summary>
        /// Horizontal scales get vertical lines at X equal to the position, and vertical scales get
        /// horizontal lines at Y. Stretched lines (grid lines) span the full area from 0 to the
        /// actual size. Unstretched lines (tick marks) keep their other coordinates from the style
        /// and are aligned within the grid instead. Radial scales leave the line untouched.
        /// </summary>
        protected void SetGridLinePosition(Line lineItem, double position, double actualWidth, double actualHeight, bool stretchGridLine)
        {
            if (lineItem == null)
            {
                return;
            }

            if (Orientation == ScaleOrientation.Horizontal)
            {
                lineItem.X1 = lineItem.X2 = position;
                if (stretchGridLine)
                {
                    lineItem.Y1 = 0;
                    lineItem.Y2 = actualHeight;
                }
                else
                {
                    lineItem.VerticalAlignment = VerticalGridlineAlignment;
                }
            }
            else if (Orientation == ScaleOrientation.Vertical)
            {
                lineItem.Y1 = lineItem.Y2 = position;
                if (stretchGridLine)
                {
                    lineItem.X1 = 0;
                    lineItem.X2 = actualWidth;
                }
                else
                {
                    lineItem.HorizontalAlignment = HorizontalGridlineAlignment;
                }
            }
        }

        /// <summary>
        /// The grid that holds full-length grid Lines; its SizeChanged triggers a redraw so lines
        /// keep spanning the area.
        /// </summary>
        public static readonly DependencyProperty GridLinesAreaProperty =
            DependencyProperty.Register("GridLinesArea", typeof (Grid), typeof (Scale), new PropertyMetadata(null, GridLinesChangedCallback));

        public Grid GridLinesArea
        {
            get { return GetValue(GridLinesAreaProperty) as Grid; }
            set { SetValue(GridLinesAreaProperty, value); }
        }

        /// <summary>
        /// Shared by properties of several types, so only Grid values cause unsubscribing and
        /// subscribing. The old grid is emptied and released. A new grid named as an independent or
        /// dependent GridLinesArea clears and drops TickMarksArea, and one named as a TickMarksArea
        /// clears and drops GridLinesArea, so the scale draws into only one of the two. Setting the
        /// other property to null re-enters this callback for that grid.
        /// </summary>
        private static void GridLinesChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scale = d as Scale;
            if (scale != null)
            {
                var oldGrid = e.OldValue as Grid;
                if (oldGrid != null)
                {
                    oldGrid.Children.Clear();
                    oldGrid.SizeChanged -= scale.GridLinesArea_SizeChanged;
                }

                var newGrid = e.NewValue as Grid;
                if (newGrid != null)
                {
                    newGrid.SizeChanged += scale.GridLinesArea_SizeChanged;
                    if (newGrid.Name.Equals("IndependentGridLinesArea") || newGrid.Name.Equals("DependentGridLinesArea"))
                    {
                        if (scale.TickMarksArea != null)
                        {
                            scale.TickMarksArea.Children.Clear();
                            scale.TickMarksArea = null;
                        }
                    }
                    else if (newGrid.Name.Equals("IndependentTickMarksArea") || newGrid.Name.Equals("DependentTickMarksArea"))
                    {
                        if (scale.GridLinesArea != null)
                        {
                            scale.GridLinesArea.Children.Clear();
                            scale.GridLinesArea = null;
                        }
                    }
                }

                // Every path ends with a redraw of both areas, so style and alignment changes take
                // effect at once.
                scale.GridLinesChanged();
            }
        }

        /// <summary>
        /// Redraws only the grid-lines area, with stretching, so full-length lines follow the
        /// grid's new width or height.
        /// </summary>
        private void GridLinesArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            GridLines_Draw(GridLinesArea, MajorGridStyle, MinorGridStyle, true);
        }

        public static readonly DependencyProperty VerticalGridlineAlignmentProperty =
            DependencyProperty.Register("VerticalGridlineAlignment", typeof (VerticalAlignment), typeof (Scale), new PropertyMetadata(VerticalAlignment.Bottom, GridLinesChangedCallback));

        /// <summary>
        /// Used only for unstretched lines, which are tick marks, to place them inside their grid
        /// on a horizontal scale.
        /// </summary>
        public VerticalAlignment VerticalGridlineAlignment
        {
            get
            {
                var value = GetValue(VerticalGridlineAlignmentProperty) as VerticalAlignment?;
                return value == null ? VerticalAlignment.Center : (VerticalAlignment) value;
            }
            set { SetValue(VerticalGridlineAlignmentProperty, value); }
        }

        public static readonly DependencyProperty HorizontalGridlineAlignmentProperty =
            DependencyProperty.Register("HorizontalGridlineAlignment", typeof (HorizontalAlignment), typeof (Scale), new PropertyMetadata(HorizontalAlignment.Left, GridLinesChangedCallback));

        /// <summary>
        /// The counterpart for vertical scales: it places unstretched tick-mark lines horizontally
        /// within their grid.
        /// </summary>
        public HorizontalAlignment HorizontalGridlineAlignment
        {
            get
            {
                var value = GetValue(HorizontalGridlineAlignmentProperty) as HorizontalAlignment?;
                return value == null ? HorizontalAlignment.Center : (HorizontalAlignment) value;
            }
            set { SetValue(HorizontalGridlineAlignmentProperty, value); }
        }

        #endregion

        /// <summary>
        /// Registered with no metadata, so there is no change callback; the value is only stored
        /// for consumers such as the template.
        /// </summary>
        public static readonly DependencyProperty AxisStyleProperty =
            DependencyProperty.Register("AxisStyle", typeof (Style), typeof (Scale), null);

        public Style AxisStyle
        {
            get { return GetValue(AxisStyleProperty) as Style; }
            set { SetValue(AxisStyleProperty, value); }
        }

        /// <summary>
        /// No-op hook; subclasses that lay out time axes override it to adjust grid lines against a
        /// trend.
        /// </summary>
        public virtual void SetEndTimeAxisGrid(Trend trend)
        {
        }

        /// <summary>
        /// No-op hook called with a new major grid style, so subclasses can apply it to a plot
        /// border.
        /// </summary>
        protected virtual void SetPlotBorderLineStyle(Style majorGridStyle)
        {
        }

        /// <summary>
        /// False when there is no calculator; otherwise the calculator's own zoom state is
        /// reported.
        /// </summary>
        public bool ScaleInZoom
        {
            get
            {
                if (Calculations == null)
                {
                    return false;
                }

                return Calculations.CalcInZoom;
            }
        }

        public ShaperResult ItemSource
        {
            get { return GetValue(ItemSourceProperty) as ShaperResult; }
            set { SetValue(ItemSourceProperty, value); }
        }

        #region ItemSourceProperty

        public static readonly DependencyProperty ItemSourceProperty =
            DependencyProperty.Register("ItemSource", typeof (ShaperResult), typeof (Scale), new PropertyMetadata(null, ItemSourcePropertyChangedCallback));

        /// <summary>
        /// Forwards only ShaperResult values; any other type arrives as null and is treated as
        /// clearing the source.
        /// </summary>
        private static void ItemSourcePropertyChangedCallback(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as Scale;
            if (obj != null)
            {
                obj.ItemSourceChanged(e.NewValue as ShaperResult);
            }
        }

        #region GarbageCollectionEvents

        /// <summary>
        /// Static, so the delegate stored on the listener carries no reference to a Scale; the
        /// listener passes the instance in on each call.
        /// </summary>
        private static void WeakEventListenerOnEventAction(Scale instance, object source, System.ComponentModel.PropertyChangedEventArgs eventArgs)
        {
            instance.ItemSource_PropertyChanged(source, eventArgs);
        }

        /// <summary>
        /// Unsubscribes the listener's OnEvent from the source it was attached to; this runs when
        /// the listener is detached.
        /// </summary>
        private static void WeakEventListenerOnOnDetachAction(WeakEventListener<Scale, ShaperResult, System.ComponentModel.PropertyChangedEventArgs> weakEventListener, ShaperResult source)
        {
            source.PropertyChanged -= weakEventListener.OnEvent;
        }

        #endregion

        /// <summary>
        /// Works in two modes. Normally it swaps the subscription and recomputes at once. When
        /// handleItemSourceEvents is false, set just before ScaleCalcOnScaleCalcChanged assigns the
        /// calculator's own ShaperResult, the assignment is neither subscribed nor pushed back into
        /// the calculator. The flag stays false until ItemSource is set to null.
        /// </summary>
        private void ItemSourceChanged(ShaperResult newValue)
        {
            if (handleItemSourceEvents)
            {
                if (weakArchiveValueDataResultEventListener != null)
                {
                    // The old listener is detached before replacement, so a previous source can no
                    // longer call into this scale.
                    weakArchiveValueDataResultEventListener.Detach();
                    weakArchiveValueDataResultEventListener = null;
                }
                if (newValue != null)
                {
                    weakArchiveValueDataResultEventListener = new WeakEventListener<Scale, ShaperResult, System.ComponentModel.PropertyChangedEventArgs>(this, newValue)
                    {
                        OnEventAction = WeakEventListenerOnEventAction,
                        OnDetachAction = WeakEventListenerOnOnDetachAction
                    };
                    // Subscribes the listener's OnEvent rather than a method of this scale, which
                    // leaves the scale reachable only through the listener.
                    newValue.PropertyChanged += weakArchiveValueDataResultEventListener.OnEvent;
                }

                // Also runs when the new value is null; UpdateScaleCalc is then skipped, but the
                // actual data range and length are still refreshed.
                ItemSourceEventDataSetChanged();
            }
            else
            {
                if (newValue == null)
                {
                    handleItemSourceEvents = true;
                }
            }
        }

        private void ItemSource_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these two property names trigger a recompute; all other notifications from the
            // source are ignored.
            if (e.PropertyName == "EventDataSet" || e.PropertyName == "LatestValue")
            {
                ItemSourceEventDataSetChanged();
            }
        }

        /// <summary>
        /// Copies the source's latest value into the multistate target. Nothing happens while the
        /// definition, source or latest value is null, or while source events are suppressed.
        /// </summary>
        private void UpdateMultiStateTarget()
        {
            if (_MultiStateDefinition != null && ItemSource != null && handleItemSourceEvents && ItemSource.LatestValue != null)
            {
                _MultiStateDefinition.Target = ItemSource.LatestValue;
            }
        }

        /// <summary>
        /// Recomputes the calculator from the current ItemSource at the current length, syncs the
        /// multistate target, recomputes the actual range for MasterDatasource, and copies the
        /// resulting length into the read-only ScaleLength. The whole step is skipped while source
        /// events are suppressed.
        /// </summary>
        protected virtual void ItemSourceEventDataSetChanged()
        {
            if (handleItemSourceEvents)
            {
                if (ItemSource != null)
                {
                    _Calculations.UpdateScaleCalc(ItemSource, _Calculations.ScaleLength);
                }

                UpdateMultiStateTarget();
                _Calculations.SetSingleScaleActualDataRange(MasterDatasource);
                ScaleLength = _Calculations.ScaleLength;
            }
        }

        #endregion

        #region ItemSourceAutorange

        public static readonly DependencyProperty AutorangeProperty =
            DependencyProperty.Register("Autorange", typeof (bool), typeof (Scale), new PropertyMetadata(false));

        /// <summary>
        /// Registered with no change callback, so setting it triggers no recompute in this class.
        /// </summary>
        public bool Autorange
        {
            get { return (bool) GetValue(AutorangeProperty); }
            set { SetValue(AutorangeProperty, value); }
        }

        #endregion

        /// <summary>
        /// Assigning a definition immediately gives it the calculator's actual minimum and maximum
        /// and the source's latest value, so it does not wait for the next data change.
        /// </summary>
        internal MultiState MultiStateDefinition
        {
            get { return _MultiStateDefinition; }
            set
            {
                _MultiStateDefinition = value;
                UpdateMultistate();
                UpdateMultiStateTarget();
            }
        }

        #region RadialAngles Property

        /// <summary>
        /// Defaults to 300 degrees. Values are validated to [0, 360) in the change callback.
        /// </summary>
        public static readonly DependencyProperty SpanAngleProperty =
            DependencyProperty.Register("SpanAngle", typeof (double), typeof (Scale), new PropertyMetadata(((double) 300), SpanAnglePropertyChangedCallback));

        public double SpanAngle
        {
            get { return (double) GetValue(SpanAngleProperty); }
            set { SetValue(SpanAngleProperty, value); }
        }

        /// <summary>
        /// Names the data source whose range the calculator treats as primary; a change re-runs
        /// SetSingleScaleActualDataRange.
        /// </summary>
        public string MasterDatasource
        {
            get { return (string) GetValue(MasterDatasourceProperty); }
            set { SetValue(MasterDatasourceProperty, value); }
        }

        public static readonly DependencyProperty MasterDatasourceProperty =
            DependencyProperty.Register("MasterDatasource", typeof (string), typeof (Scale), new PropertyMetadata(null, OnMasterDatasourceChanged));

        /// <summary>
        /// Only the actual data range is recomputed here; labels and lines follow when the
        /// calculator raises its own change events.
        /// </summary>
        private static void OnMasterDatasourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as Scale;

            if (obj != null)
            {
                obj.Calculations.SetSingleScaleActualDataRange(obj.MasterDatasource);
            }
        }

        /// <summary>
        /// Validation throws out of the SetValue call: 360, negative values and NaN are rejected,
        /// while 359.9 is accepted. After validation the radial length is refreshed, which matters
        /// only when Orientation is Radial.
        /// </summary>
        private static void SpanAnglePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as Scale;
            var value = e.NewValue as double?;
            if (value != null && obj != null)
            {
                CheckRadialRange((double) value, "SpanAngle");

                obj.UpdateRadialScaleLength();
            }
        }

        /// <summary>
        /// For radial scales the calculator's length is the span in degrees. Returns true only when
        /// it changed; for example, a span of 300 and a calculator length of 0 set 300 and return
        /// true.
        /// </summary>
        protected virtual bool UpdateRadialScaleLength()
        {
            if (Orientation == ScaleOrientation.Radial && Calculations.ScaleLength != SpanAngle)
            {
                Calculations.ScaleLength = SpanAngle;
                return true;
            }
            return false;
        }

        public double StartAngle
        {
            get { return (double) GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register("StartAngle", typeof (double), typeof (Scale), new PropertyMetadata((double) 0, RadialStartPropertyChangedCallback));

        /// <summary>
        /// StartAngle is only validated here; nothing in this class pushes it into the calculator.
        /// </summary>
        private static void RadialStartPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var value = e.NewValue as double?;
            if (value != null)
            {
                CheckRadialRange((double) value, "StartAngle");
            }
        }

        // Radial scale angle constraint helper
        private static void CheckRadialRange(double value, string popertyName)
        {
            // NaN is tested explicitly because both comparisons are false for NaN. The message is
            // formatted with the current UI culture from a resource that takes the value and the
            // bounds 0 and 360.
            if (value < 0 || value >= 360 || double.IsNaN(value))
                throw new ArgumentOutOfRangeException(
                    popertyName,
                    String.Format(
                        System.Globalization.CultureInfo.CurrentUICulture,
                        Properties.Resources.PROPERTY_OUTOFRANGE,
                        value,
                        0,
                        360));
        }

        #endregion

        #region MinimumProperty

        /// <summary>
        /// Set by ScaleCalcOnScaleCalcChanged. When the calculator is inverted it holds the
        /// calculator's ActualDataMaximum, so it is the value shown at the start of the axis rather
        /// than the smallest value.
        /// </summary>
        public double MinimumValue
        {
            get { return (double) GetValue(MinimumValueProperty); }
            protected set
            {
                _minimumvalue = value;
                SetValue(MinimumValueProperty, value);
            }
        }

        public static readonly DependencyProperty MinimumValueProperty =
            DependencyProperty.Register("MinimumValue", typeof (double), typeof (Scale), new PropertyMetadata((double) 0, MinimumValuePropertyChangedCallback));

        /// <summary>
        /// Passes the handler a getter for _minimumvalue, the value the protected setter stored
        /// just before SetValue.
        /// </summary>
        protected static void MinimumValuePropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            Utility.ReadOnlyPropertyChangedHandler<Scale>(dependencyObject, MinimumValueProperty,
                                                          () => ((Scale) dependencyObject)._minimumvalue, "MinimumValue");
        }

        #endregion

        #region MaximumProperty

        /// <summary>
        /// The value at the end of the axis. Under inversion it holds the calculator's
        /// ActualDataMinimum.
        /// </summary>
        public double MaximumValue
        {
            get { return (double) GetValue(MaximumValueProperty); }
            protected set
            {
                _maximumvalue = value;
                SetValue(MaximumValueProperty, value);
            }
        }

        public static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.Register("MaximumValue", typeof(double), typeof(Scale), new PropertyMetadata((double)0, MaximumValuePropertyChangedCallback));

        /// <summary>
        /// Same pattern as MinimumValue: the handler reads _maximumvalue, which the setter assigned
        /// before SetValue.
        /// </summary>
        protected static void MaximumValuePropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            Utility.ReadOnlyPropertyChangedHandler<Scale>(dependencyObject, MaximumValueProperty,
                                                          () => ((Scale)dependencyObject)._maximumvalue, "MaximumValue");
        }

        #endregion

        #region RangeValueProperty

        /// <summary>
        /// Always the positive span of the data when the calculator's maximum is above its minimum.
        /// Example: data 0 to 100 inverted gives MinimumValue 100, MaximumValue 0 and RangeValue
        /// 100.
        /// </summary>
        public double RangeValue
        {
            get { return (double) GetValue(RangeValueProperty); }
            protected set
            {
                _rangevalue = value;
                SetValue(RangeValueProperty, value);
            }
        }

        public static readonly DependencyProperty RangeValueProperty =
            DependencyProperty.Register("RangeValue", typeof (double), typeof (Scale), new PropertyMetadata((double) 0, RangeValuePropertyChangedCallback));

        /// <summary>
        /// Uses _rangevalue in the same way as the other read-only values; the field is written
        /// first in the setter.
        /// </summary>
        protected static void RangeValuePropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            Utility.ReadOnlyPropertyChangedHandler<Scale>(dependencyObject, RangeValueProperty,
                                                          () => ((Scale) dependencyObject)._rangevalue, "RangeValue");
        }

        #endregion

        #region ScaleLength Property

        /// <summary>The length of the scale</summary>
        public static readonly DependencyProperty ScaleLengthProperty =
            DependencyProperty.Register("ScaleLength", typeof (double), typeof (Scale), new PropertyMetadata((double) 0, ScaleLengthPropertyChangedCallback));

        /// <summary>The length of the scale</summary>
        public double ScaleLength
        {
            get { return (double) GetValue(ScaleLengthProperty); }
            // Written only in ItemSourceEventDataSetChanged, as a mirror of the calculator's
            // length after a recompute.
            private set
            {
                _ScaleLength = value;
                SetValue(ScaleLengthProperty, _ScaleLength);
            }
        }

        /// <summary>
        /// The lambda reads _ScaleLength, assigned just before SetValue, so the handler sees the
        /// length this class set.
        /// </summary>
        protected static void ScaleLengthPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            Utility.ReadOnlyPropertyChangedHandler<Scale>(dependencyObject, ScaleLengthProperty,
                                                          () => ((Scale) dependencyObject)._ScaleLength, "ScaleLength");
        }

        #endregion

        /// <summary>
        /// Set by size changes, line drawing and label generation, and cleared by
        /// Scale_LayoutUpdated, which then fits labels. This defers fitting until after layout,
        /// when label sizes are known.
        /// </summary>
        protected bool IsSizeEventPending { get; set; }

        /// <summary>
        /// Set when a non-label element in the panel changes size along the axis; cleared by
        /// OnframeworkElement_LayoutUpdated, which then fits labels.
        /// </summary>
        protected bool IsElementSizeEventPending { get; set; }

        /// <summary>
        /// False only between ScaleCalcOnScaleCalcChanged assigning the calculator's own
        /// ShaperResult and ItemSource next being set to null.
        /// </summary>
        private bool handleItemSourceEvents = true;
        /// <summary>
        /// Name of the template part looked up as the label panel; changing it through the property
        /// rebinds the panel.
        /// </summary>
        private string _ScaleItemAreaName = "ScaleItemArea";

        /// <summary>
        /// The setter looks the part up at once with GetTemplateChild, so the panel is null if no
        /// applied template has a part with that name.
        /// </summary>
        protected string ScaleItemAreaName
        {
            get { return _ScaleItemAreaName; }
            set
            {
                _ScaleItemAreaName = value;
                ScaleItemPanel = GetTemplateChild(_ScaleItemAreaName) as Grid;
            }
        }

        /// <summary>
        /// The labels this class creates, kept one-to-one and in order with the calculator's
        /// ScalePositions after GenerateScaleItems.
        /// </summary>
        internal ScaleItems ScaleItemsList = new ScaleItems();

        private FrameworkElement _ScaleArea;

        /// <summary>
        /// Moves the SizeChanged subscription from the old element to the new one; assigning the
        /// same element does nothing, so it is never subscribed twice.
        /// </summary>
        private FrameworkElement ScaleArea
        {
            get { return _ScaleArea; }
            set
            {
                if (_ScaleArea != value)
                {
                    if (_ScaleArea != null)
                    {
                        _ScaleArea.SizeChanged -= ScaleArea_SizeChanged;
                    }
                    _ScaleArea = value;
                    if (_ScaleArea != null)
                    {
                        _ScaleArea.SizeChanged += ScaleArea_SizeChanged;
                    }
                }
            }
        }

        /// <summary>
        /// True for elements in the label panel that come from the template rather than from this
        /// class, meaning anything other than ScaleItem and ValueFormatHelper. These are the
        /// elements tracked for size and layout events and checked for overlap.
        /// </summary>
        protected static bool IsValidElement(FrameworkElement frameworkElement)
        {
            return ((frameworkElement != null) && !(frameworkElement is ScaleItem) && !(frameworkElement is ValueFormatHelper));
        }

        private Panel _ScaleItemPanel;

        /// <summary>
        /// Unsubscribes the old panel's template elements and empties ScaleItemsList, then
        /// subscribes the new panel's template elements and regenerates labels into it. With a null
        /// panel the list is left empty.
        /// </summary>
        protected Panel ScaleItemPanel
        {
            get { return _ScaleItemPanel; }
            set
            {
                if (_ScaleItemPanel != null)
                {
                    foreach (var uiElement in _ScaleItemPanel.Children)
                    {
                        var element = uiElement as FrameworkElement;
                        if (IsValidElement(element))
                        {
                            element.SizeChanged -= OnFrameworkElement_SizeChanged;
                            element.LayoutUpdated -= OnframeworkElement_LayoutUpdated;
                            // Removal from eventsFrameworkElement keeps that list matched to the
                            // current subscriptions, which OnApplyTemplate relies on when it
                            // unsubscribes everything.
                            eventsFrameworkElement.Remove(element);
                        }
                    }
                }

                ScaleItemsList.Clear();
                _ScaleItemPanel = value;

                if (_ScaleItemPanel != null)
                {
                    foreach (var uiElement in _ScaleItemPanel.Children)
                    {
                        var element = uiElement as FrameworkElement;
                        if (IsValidElement(element))
                        {
                            element.SizeChanged += OnFrameworkElement_SizeChanged;
                            element.LayoutUpdated += OnframeworkElement_LayoutUpdated;
                            eventsFrameworkElement.Add(element);
                        }
                    }

                    GenerateScaleItems();
                }
            }
        }

        private ScaleItem _LastScaleItem;

        /// <summary>
        /// Subscribes to the last label's LayoutUpdated, so a pending element size event is handled
        /// once the final label has been laid out.
        /// </summary>
        private ScaleItem LastScaleItem
        {
            get { return _LastScaleItem; }
            set
            {
                if (value != _LastScaleItem)
                {
                    if (_LastScaleItem != null)
                    {
                        _LastScaleItem.LayoutUpdated -= OnframeworkElement_LayoutUpdated;
                    }
                    _LastScaleItem = value;
                    if (_LastScaleItem != null)
                    {
                        _LastScaleItem.LayoutUpdated += OnframeworkElement_LayoutUpdated;
                    }
                }
            }
        }

        /// <summary>
        /// Starts with the control itself as ScaleArea so size changes are seen before a template
        /// exists; OnApplyTemplate later switches to the "ScaleArea" part if there is one.
        /// </summary>
        protected Scale()
        {
            IsSizeEventPending = false;
            IsElementSizeEventPending = false;
            // Initialize default properties.
            this.DefaultStyleKey = typeof( Scale );
            LayoutUpdated += Scale_LayoutUpdated;
            ScaleArea = this;
        }

        /// <summary>
        /// Turns two points into rounded data values and orders them so start is not greater than
        /// end before applying them to all calculators. Example: values 80 from min and 20 from max
        /// become start 20 and end 80. The base returns null and leaves any Range result to
        /// overrides.
        /// </summary>
        public virtual Range SetScaleRangeFromPositions(Point min, Point max)
        {
            var start = GetRoundedDataValueFromScalePosition(min);
            var end = GetRoundedDataValueFromScalePosition(max);

            if (end < start)
            {
                var temp = end;
                end = start;
                start = temp;
            }

            Calculations.SetDesiredDataRangeAllCalcs(start, end);

            return null;
        }

        #region SetZoomTimeRangeAllCalcs

        /// <summary>for setting zoom time range for all calculations</summary>
        public virtual void SetZoomTimeRangeAllCalcs(double zoomStartTime, double zoomEndTime)
        {
            // Forwards to the calculator, which applies the zoom window to all of its
            // calculations.
            Calculations.SetZoomTimeRangeAllCalcs(zoomStartTime, zoomEndTime);
        }

        /// <summary>for setting zoom time range for all calculations (PCR400911)</summary>
        public virtual void SetZoomTimeRangeAllCalcs()
        {
            Calculations.SetZoomTimeRangeAllCalcs();
        }

        #endregion

        /// <summary>
        /// If the calculator nominates a different primary calculation, that one becomes
        /// Calculations, which rewires events and refreshes labels through the property setter. It
        /// is then recalculated with its own ShaperResult and length.
        /// </summary>
        public void UpdateCalculationsForMasterDatasource()
        {
            if (Calculations != null)
            {
                var masterCalc = Calculations.ReorderPrimaryCalculation();
                if (masterCalc != null)
                {
                    Calculations = masterCalc;
                    Calculations.UpdateScaleCalc(Calculations.ShaperResult, Calculations.ScaleLength);
                }
            }
        }

        /// <summary>
        /// Horizontal scales read X; vertical and radial scales read Y.
        /// </summary>
        public double GetRoundedDataValueFromScalePosition(Point pt)
        {
            return (Orientation == ScaleOrientation.Horizontal) ? Calculations.GetRoundedDataValueFromScalePosition(pt.X) : Calculations.GetRoundedDataValueFromScalePosition(pt.Y);
        }

        /// <summary>
        /// Does nothing unless the measured length actually changed. Otherwise it queues a fitting
        /// pass, makes template elements visible again, rebuilds labels and lines for the new
        /// length and, unless source events are suppressed, recomputes the calculator.
        /// </summary>
        private void ScaleArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (SetScaleLength())
            {
                IsSizeEventPending = true;    // PCR400586

                ScaleItemsVisible(Visibility.Visible);
                ScaleCalcScalePositionsChanged();
                if (handleItemSourceEvents)
                {
                    ItemSourceEventDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Both flags are cleared before fitting, so anything the fit queues (such as the radial
        /// retry that sets IsSizeEventPending) runs on a later layout pass instead of being lost.
        /// </summary>
        private void Scale_LayoutUpdated(object sender, EventArgs e)
        {
            if (IsSizeEventPending)
            {
                IsElementSizeEventPending = false;
                IsSizeEventPending = false;
                // set ScaleItems
                AutoFitScaleItems();

                RefreshScalePositionsProperty();
            }
        }

        /// <summary>
        /// Priority given to labels on major positions. The base returns the same priority as minor
        /// labels, so majors are not favoured unless a subclass overrides this or CheckVisible
        /// returns true.
        /// </summary>
        protected virtual Priorities MajorPriority()
        {
            return Priorities.PriorityLowest;
        }

        /// <summary>
        /// Returns false if the item's rectangle, built from LeftPoint and ScaleSize, intersects
        /// any visible, non-transparent item in the list. With includeAll it must also clear the
        /// panel's template elements. A hidden or transparent item skips the loop and passes.
        /// </summary>
        protected virtual bool CheckVisibility(ScaleItem item, List<ScaleItem> listVisibleScaleItem, bool includeAll)
        {
            if (item == null || listVisibleScaleItem == null)
            {
                return false;
            }

            bool result = true;
            var itemRect = new Rect(item.LeftPoint.X, item.LeftPoint.Y, item.ScaleSize.Width, item.ScaleSize.Height);

            if (includeAll && !CheckVisibility(item))
            {
                return false;
            }

            for (var i = 0; i < listVisibleScaleItem.Count; ++i)
            {
                if (item.Visibility == Visibility.Visible && listVisibleScaleItem[i].Visibility == Visibility.Visible &&
                    item.Opacity > 0 && listVisibleScaleItem[i].Opacity > 0)
                {
                    var rectToIntersect = new Rect(listVisibleScaleItem[i].LeftPoint.X, listVisibleScaleItem[i].LeftPoint.Y,
                                                   listVisibleScaleItem[i].ScaleSize.Width, listVisibleScaleItem[i].ScaleSize.Height);
                    // Rect.Intersect leaves a zero-size but non-empty rectangle when edges only
                    // touch, so labels that share an edge count as overlapping.
                    rectToIntersect.Intersect(itemRect);
                    if (!rectToIntersect.IsEmpty)
                    {
                        return false;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Compares the element against the panel's other visible, non-transparent template
        /// elements, using rectangles clipped to the panel bounds. ScaleItems are excluded by
        /// IsValidElement, so labels never count here. Elements with an empty rectangle are
        /// ignored.
        /// </summary>
        protected virtual bool CheckVisibility(FrameworkElement item)
        {
            var clipParentRect = new Rect(0, 0, ScaleItemPanel.ActualWidth, ScaleItemPanel.ActualHeight);
            var itemRect = Utility.DetermineElementRect(item, clipParentRect, Orientation);

            foreach (UIElement uiElement in ScaleItemPanel.Children)
            {
                var element = uiElement as FrameworkElement;
                if (IsValidElement(element) && uiElement != item && element.Visibility == Visibility.Visible &&
                    element.Opacity > 0)
                {
                    var rectToIntersect = Utility.DetermineElementRect(element, clipParentRect, Orientation);
                    if (!rectToIntersect.IsEmpty)
                    {
                        rectToIntersect.Intersect(itemRect);
                        if (!rectToIntersect.IsEmpty)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns NaN for missing data rather than asking the calculator.
        /// </summary>
        internal virtual double GetScalePosition(EventDataVisual data)
        {
            return data == null ? double.NaN : Calculations.GetScalePosition(data);
        }

        /// <summary>
        /// Greedy and in list order: an item whose priority shares a bit with the mask, fits the
        /// panel bounds and does not overlap items already accepted is made visible and added.
        /// Every other item, including those whose priority does not match, is set to opacity 0, so
        /// earlier items win conflicts.
        /// </summary>
        protected void AutoFitScaleItemsByPriority(Priorities priority, ref List<ScaleItem> listVisibleScaleItem)
        {
            if (listVisibleScaleItem == null)
            {
                return;
            }
            // The clip is the panel's full actual size at the moment of the call, so this must run
            // after layout.
            var clipParentRect = new Rect(0, 0, ScaleItemPanel.ActualWidth, ScaleItemPanel.ActualHeight);

            for (var i = 0; i < ScaleItemsList.Count; ++i)
            {
                // ScaleItem.CheckVisibility returns Visible when the item fits inside the clip
                // rect, which means keep it.
                if (((ScaleItemsList[i].Priority & (priority)) != 0) && ScaleItemsList[i].CheckVisibility(clipParentRect, Orientation) == Visibility.Visible &&
                    CheckVisibility(ScaleItemsList[i], listVisibleScaleItem, false))
                {
                    ScaleItemsList[i].SetVisibility();
                    listVisibleScaleItem.Add(ScaleItemsList[i]);
                }
                else
                {
                    SetOpacity(ScaleItemsList[i], 0, Orientation);
                }
            }
        }

        protected void AutoFitScaleItems()
        {
            if (ScaleItemPanel != null)
            {
                // A zero-width or zero-height panel has not been laid out, so all labels are
                // hidden rather than fitted against an empty area.
                var clipPoint = new Rect(0, 0, ScaleItemPanel.ActualWidth, ScaleItemPanel.ActualHeight);

                // if the size is zero, which happens during when the application initializes for a second time, return without doing any over calculation.
                if ((clipPoint.Width == 0) || (clipPoint.Height == 0))
                {
                    if ((clipPoint.Width == 0) || (clipPoint.Height == 0))
                    {
                        ScaleItemsOpacity(0);
                        return;
                    }
                }

                // Evaluated only when the panel holds template elements besides the labels. It
                // ends true only if every template element overlaps another; the first one that
                // fits clears it and stops the scan. In that case all labels are hidden.
                var isOpacityZero = false;

                // is opacity of all scaleitems zero
                if (ScaleItemPanel != null && ScaleItemPanel.Children.Count > ScaleItemsList.Count)
                {
                    foreach (var uiElement in ScaleItemPanel.Children)
                    {
                        var element = uiElement as FrameworkElement;
                        if (IsValidElement(element))
                        {
                            if (CheckVisibility(element) == false)
                            {
                                isOpacityZero = true;
                            }
                            else
                            {
                                isOpacityZero = false;
                                break;
                            }
                        }
                    }
                }

                //checking that all items are hidden, by using this scale item will be drawn afresh and thus will consider all the items for
                if (isOpacityZero)
                {
                    ScaleItemsOpacity(0);
                    return;
                }

                if (ScaleItemsList.Count > 0)
                {
                    // For radial scales, equal relative rectangles for the 2nd and 3rd labels, or
                    // for the last two, are taken as a layout that has not settled. All labels are
                    // hidden and another layout pass is requested instead of fitting now. This
                    // needs at least three rectangles.
                    if (Orientation == ScaleOrientation.Radial)
                    {
                        var rectList = new List<Utility.RelativeRectangle>();
                        for (var i = 0; i < ScaleItemsList.Count; ++i)
                        {
                            ScaleItemsList[i].CalcRect(ScaleItemPanel, Orientation);
                            if (ScaleItemsList[i].Rect != null)
                            {
                                rectList.Add(ScaleItemsList[i].Rect);
                            }
                        }
                        if (rectList.Count >= 3)
                        {
                            if (rectList[1].RelativeRect.Equals(rectList[2].RelativeRect) ||
                                rectList[rectList.Count - 1].RelativeRect
                                                            .Equals(rectList[rectList.Count - 2].RelativeRect))
                            {
                                ScaleItemsOpacity(0);
                                IsSizeEventPending = true;
                                return;
                            }
                        }
                    }
                    // Counted before fitting, because the branch tests below treat empty labels as
                    // allowed shortfall among the visible labels.
                    int emptyItems = ScaleItemsList.NumberofEmptyItems();
                    // 1. set all scaleitems visibility to true
                    ScaleItemsOpacity(1);
                    // 2. over rating always first and last indicies by calling
                    var listVisibleScaleItem = new List<ScaleItem>();
                    // The first pass accepts any label with either priority bit, greedily from the
                    // start of the list, and hides the rest.
                    AutoFitScaleItemsByPriority(Priorities.PriorityHighest | Priorities.PriorityLowest,
                                                ref listVisibleScaleItem);

                    // When not even one label fits, the method stops with all labels hidden.
                    if (listVisibleScaleItem.Count == 0)
                    {
                        return;
                    }
                    // The empty-body branches accept the first pass as it is: exactly the first
                    // and last dropped, only one end dropped, or a shortfall explained by empty
                    // labels. Only the final branch falls back to interval elimination. Example:
                    // 11 labels, no empties, 8 accepted with the ends still visible falls through
                    // to interval elimination.
                    if (ScaleItemsList.Count - listVisibleScaleItem.Count == 2 && ScaleItemsList[0].Opacity == 0 &&
                        ScaleItemsList[ScaleItemsList.Count - 1].Opacity == 0)
                    {
                        //if neither high priority nor low priority items are fitting, going to start eliminating
                        // items from the middle
                    }
                    else if (ScaleItemsList.Count - listVisibleScaleItem.Count == 1 && ScaleItemsList[0].Opacity == 0)
                    {
                        // the item at the start is not fitting due to overlap issues
                        //successfully eleminated the item at the end
                    }
                    else if (ScaleItemsList.Count - listVisibleScaleItem.Count == 1 &&
                             ScaleItemsList[ScaleItemsList.Count - 1].Opacity == 0)
                    {
                        // the item at the end is not fitting due to overlap issues
                        //successfully eleminated the item at the start
                    }
                    else if (emptyItems > 0 && listVisibleScaleItem.Count >= ScaleItemsList.Count - emptyItems - 1)
                    {
                        //successfully eleminated 'emptyitems'. So not going to eleminate any items from the middle
                    }
                    else if (listVisibleScaleItem.Count != (ScaleItemsList.Count - emptyItems))
                        //item count is fitting and no empty items
                    {
                        // weird condition, visible items are less than the total available
                        listVisibleScaleItem.Clear();
                        // Candidate steps: keep every 2nd, 5th or 10th label, as done by
                        // ItemsElimination.
                        var testIntervals = new int[] {2, 5, 10};
                        var tempitem = 0;
                        // When majors carry the highest priority, the greedy count of majors that
                        // fit is the baseline, and the step chosen is the one that keeps more
                        // majors than that baseline without failing. Example: a baseline of 3 and
                        // a step of 2 keeping 4 majors picks 2, while a step of 5 keeping 2 does
                        // not replace it.
                        if (MajorPriority() == Priorities.PriorityHighest)
                        {
                            AutoFitScaleItemsByPriority(Priorities.PriorityHighest, ref listVisibleScaleItem);
                            ScaleItemsOpacity(1);

                            var maxitems = listVisibleScaleItem.Count;

                            listVisibleScaleItem.Clear();
                            var retriation = -1;
                            for (var count = 0; count < testIntervals.Length; count++)
                            {
                                ScaleItemsOpacity(1);
                                var returnvalue = ItemsElimination(testIntervals[count], out tempitem);

                                if ((tempitem > maxitems) && (returnvalue > 0))
                                {
                                    retriation = testIntervals[count];
                                    maxitems = tempitem;
                                }
                            }
                            if (maxitems > 0)
                            {
                                ScaleItemsOpacity(1);
                                if (retriation > 0)
                                {
                                    // Each trial overwrote opacities, so the winning step is
                                    // applied again. If it now fails, maxitems becomes 0 and the
                                    // highest-priority greedy fallback below runs.
                                    if (ItemsElimination(retriation, out tempitem) == 0)
                                    {
                                        maxitems = 0;
                                    }
                                }
                                else
                                {
                                    // No step beat the baseline, so only the greedy
                                    // highest-priority set is shown; if that is empty the method
                                    // returns with the labels as that pass left them.
                                    AutoFitScaleItemsByPriority(Priorities.PriorityHighest, ref listVisibleScaleItem);
                                    maxitems = listVisibleScaleItem.Count;
                                    if (maxitems == 0)
                                    {
                                        return;
                                    }
                                }
                            }

                            // Last resort: reset opacities and show only the highest-priority
                            // labels that fit greedily, returning early when none do.
                            if (maxitems == 0)
                            {
                                //46804 - if any high priority item set back to 1, it is overlapping, cancel the high priority ones and wait for the sizing event.
                                ScaleItemsOpacity(1);
                                AutoFitScaleItemsByPriority(Priorities.PriorityHighest, ref listVisibleScaleItem);
                                if (listVisibleScaleItem.Count == 0)
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Without major preference, the first step that succeeds is kept,
                            // which is the smallest one and so the one showing the most labels. If
                            // all three fail, the greedy highest-priority pass decides.
                            var returnValue = 0;
                            for (var count = 0; count < testIntervals.Length; count++)
                            {
                                ScaleItemsOpacity(1);
                                returnValue = ItemsElimination(testIntervals[count], out tempitem);
                                if (returnValue > 0)
                                {
                                    break;
                                }
                            }

                            if (returnValue == 0)
                            {
                                ScaleItemsOpacity(1);
                                AutoFitScaleItemsByPriority(Priorities.PriorityHighest, ref listVisibleScaleItem);
                            }
                        }
                    }

                    //46745 - item 0 and item 2 are overlapping.  Item 1 was found suitable.  Implement check to see that no items are drawn over other items.
                    listVisibleScaleItem.Clear();
                    // Final sweep over labels whose Visibility is Visible. Nothing is added to
                    // listVisibleScaleItem here, so each check compares the label only against the
                    // panel's template elements (includeAll) and hides any label that overlaps
                    // one.
                    for (var i = 0; i < ScaleItemsList.Count; ++i)
                    {
                        if (ScaleItemsList[i].Visibility == Visibility.Visible &&
                            CheckVisibility(ScaleItemsList[i], listVisibleScaleItem, true) == false)
                        {
                            SetOpacity(ScaleItemsList[i], 0, Orientation);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Tries to keep labels at indices k-1, 2k-1, 3k-1 and so on, and hides every other label.
        /// Returns how many were kept, with majorItems counting kept labels whose priority is
        /// exactly PriorityHighest. A target that fails the bounds or overlap test is hidden if it
        /// is the first or last label; any other failing target aborts the whole attempt with 0.
        /// Example: 11 labels with k 5 targets indices 4 and 9.
        /// </summary>
        protected int ItemsElimination(int itemIndex, out int majorItems)
        {
            var listVisibleItems = new List<ScaleItem>();
            var items = itemIndex - 1;
            var returnValue = 0;
            var clipPoint = new Rect(0, 0, ScaleItemPanel.ActualWidth, ScaleItemPanel.ActualHeight);
            majorItems = 0;
            for (var i = 0; i < ScaleItemsList.Count; ++i)
            {
                if (items == i)
                {
                    // Is ith item check in clipping boundaries
                    if (ScaleItemsList[i].CheckVisibility(clipPoint, Orientation) == Visibility.Visible)
                    {
                        // Is ith item overlapping with any other visible items
                        if (CheckVisibility(ScaleItemsList[i], listVisibleItems, false))
                        {
                            // Make item visible and add it to visible items list
                            ScaleItemsList[i].SetVisibility();
                            listVisibleItems.Add(ScaleItemsList[i]);
                            // Only a successful target advances to the next target index, so the
                            // spacing counts from the start of the list rather than from the last
                            // label kept.
                            items = items + itemIndex;
                            returnValue++;
                            if (ScaleItemsList[i].Priority == Priorities.PriorityHighest)
                            {
                                majorItems = majorItems + 1;
                            }
                        }
                        // Ignore First and Last items
                        else if ((i == 0) || (i == (ScaleItemsList.Count - 1)))
                        {
                            // make item invisible
                            SetOpacity(ScaleItemsList[i], 0, Orientation);
                        }
                        else
                        {
                            // Abort leaves earlier opacity changes in place; callers reset with
                            // ScaleItemsOpacity(1) before the next attempt.
                            majorItems = 0;
                            return 0;
                        }
                    }
                    // Ignore First and Last items
                    else if ((i == 0) || (i == (ScaleItemsList.Count - 1)))
                    {
                        // make item invisible
                        SetOpacity(ScaleItemsList[i], 0, Orientation);
                    }
                    else
                    {
                        majorItems = 0;
                        return 0;
                    }
                }
                else
                {
                    // make item invisible
                    SetOpacity(ScaleItemsList[i], 0, Orientation);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Applies only to template elements, since labels are excluded, and only when the panel
        /// holds something besides the labels.
        /// </summary>
        protected virtual void ScaleItemsVisible(Visibility visibility)
        {
            if (ScaleItemPanel != null && ScaleItemPanel.Children.Count > ScaleItemsList.Count)
            {
                foreach (var uiElement in ScaleItemPanel.Children)
                {
                    var element = uiElement as FrameworkElement;
                    if (IsValidElement(element))
                    {
                        element.Visibility = visibility;
                    }
                }
            }
        }

        /// <summary>
        /// Radial labels fade their display element and keep the label's own opacity; other
        /// orientations fade the label itself. A null item or NaN opacity is ignored.
        /// </summary>
        private static void SetOpacity(ScaleItem item, double opacity, ScaleOrientation orientation)
        {
            if (item == null || double.IsNaN(opacity))
            {
                return;
            }
            if (orientation == ScaleOrientation.Radial)
            {
                if (item.ScaleItemDisplayElement != null)
                {
                    item.ScaleItemDisplayElement.Opacity = opacity;
                }
            }
            else
            {
                item.Opacity = opacity;
            }
        }

        /// <summary>
        /// Applies the same opacity to every label, which the fitting code uses to reset between
        /// attempts.
        /// </summary>
        protected virtual void ScaleItemsOpacity(double opacity)
        {
            for (var i = 0; i < ScaleItemsList.Count; ++i)
            {
                SetOpacity(ScaleItemsList[i], opacity, Orientation);
            }
        }
        
        /// <summary>
        /// Pushes the current ScaleItemStyle, which may be null, onto every existing label.
        /// </summary>
        protected virtual void ApplyScaleItemsStyle()
        {
            for (var i = 0; i < ScaleItemsList.Count; ++i)
            {
                ScaleItemsList[i].Style = ScaleItemStyle;
            }
        }

        /// <summary>
        /// Makes the label count equal the position count: new labels are appended to the panel
        /// with the current style, and surplus ones are removed from the front. Each label then
        /// gets its formatted text, position, priority, visibility and orientation-specific
        /// alignment. Hidden positions become collapsed labels with empty text. Without a panel or
        /// positions, the list is emptied.
        /// </summary>
        protected virtual void GenerateScaleItems()
        {
            if (Calculations != null && Calculations.ScalePositions != null)
            {
                // When the subclass's CheckVisible returns true, major labels are raised to
                // PriorityHighest below, whatever MajorPriority returns.
                ScaleItemsList.VisibleItemCheck = CheckVisible();

                if (ScaleItemPanel != null)
                {
                    while (Calculations.ScalePositions.Count > ScaleItemsList.Count)
                    {
                        //if scale items need to be created
                        //create new ones
                        var element = new ScaleItem();
                        ScaleItemsList.Add(element);
                        element.Style = ScaleItemStyle;
                        ScaleItemPanel.Children.Add(element);
                    }
                    while (Calculations.ScalePositions.Count < ScaleItemsList.Count)
                    {
                        //if scale items need to be removed
                        if (ScaleItemPanel != null)
                        {
                            // The label is removed from the panel before the list, while
                            // ScaleItemsList[0] still refers to the same element.
                            ScaleItemPanel.Children.Remove(ScaleItemsList[0]);
                        }
                        ScaleItemsList.Remove(ScaleItemsList[0]);
                    }
                    // set label string
                    // set label in ScalesItem

                    LastScaleItem = ScaleItemsList.Last;
                    for (var i = 0; i < Calculations.ScalePositions.Count; ++i)
                    {
                        ScaleItemsList[i].Visibility = Visibility.Visible;
                        // Vertical labels align to the top at their position and use the control's
                        // horizontal content alignment; horizontal labels align left and use its
                        // vertical content alignment. Radial labels keep their current alignment
                        // and opacity.
                        if (Orientation == ScaleOrientation.Vertical)
                        {
                            SetOpacity(ScaleItemsList[i], 1, Orientation);
                            ScaleItemsList[i].HorizontalAlignment = HorizontalContentAlignment;
                            ScaleItemsList[i].VerticalAlignment = VerticalAlignment.Top;
                        }
                        else if (Orientation == ScaleOrientation.Horizontal)
                        {
                            SetOpacity(ScaleItemsList[i], 1, Orientation);
                            ScaleItemsList[i].HorizontalAlignment = HorizontalAlignment.Left;
                            ScaleItemsList[i].VerticalAlignment = VerticalContentAlignment;
                        }
                        ScaleItemsList[i].ScaleLabel = FormatScaleValue(Calculations.ScalePositions[i]);
                        ScaleItemsList[i].Position = Calculations.ScalePositions[i].Position;
                        // set priority in ScaleItem class
                        if (Calculations.ScalePositions[i].Major)
                        {
                            ScaleItemsList[i].Priority = MajorPriority();
                        }
                        else
                        {
                            ScaleItemsList[i].Priority = Priorities.PriorityLowest;
                        }

                        if (ScaleItemsList.VisibleItemCheck && Calculations.ScalePositions[i].Major)
                        {
                            ScaleItemsList[i].Priority = Priorities.PriorityHighest;
                        }
                        if (Calculations.ScalePositions[i].Visible == false)
                        {
                            ScaleItemsList[i].Visibility = Visibility.Collapsed;
                            ScaleItemsList[i].ScaleLabel = "";
                        }
                        else
                        {
                            ScaleItemsList[i].Visibility = Visibility.Visible;
                        }
                        // Set for each position, so any regenerated position queues a fitting pass
                        // on the next layout; with no positions it stays unchanged.
                        IsSizeEventPending = true;
                    }
                }
                else
                {
                    ScaleItemsList.Clear();
                }
            }
            else
            {
                ScaleItemsList.Clear();
            }
        }

        /// <summary>
        /// Base hook returning false, so major labels only get MajorPriority unless a subclass opts
        /// in.
        /// </summary>
        protected virtual bool CheckVisible()
        {
            return false;
        }

        /// <summary>
        /// Turns a position into label text; used for every label in GenerateScaleItems.
        /// </summary>
        public abstract string FormatScaleValue(ScalePosition info);

        /// <summary>
        /// Every template element currently subscribed for SizeChanged and LayoutUpdated, kept so
        /// OnApplyTemplate can unsubscribe them even after the panel reference is replaced.
        /// </summary>
        private readonly List<FrameworkElement> eventsFrameworkElement = new List<FrameworkElement>();

        /// <summary>
        /// Removes labels from the old panel, drops every tracked subscription, looks up the new
        /// panel (whose setter subscribes and regenerates), picks the ScaleArea part or falls back
        /// to the control, and finally tells the calculator the template is loaded.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (ScaleItemPanel != null)
            {
                // Labels are collected first and removed afterwards, so the Children collection is
                // not modified while it is being enumerated.
                var stack = new Stack<ScaleItem>();

                foreach (UIElement uiElement in ScaleItemPanel.Children)
                {
                    var element = uiElement as ScaleItem;
                    if (element != null)
                    {
                        stack.Push(element);
                    }
                }

                while (stack.Count > 0)
                {
                    ScaleItemPanel.Children.Remove(stack.Pop());
                }
            }

            for (var i = 0; i < eventsFrameworkElement.Count; ++i)
            {
                eventsFrameworkElement[i].SizeChanged -= OnFrameworkElement_SizeChanged;
                eventsFrameworkElement[i].LayoutUpdated -= OnframeworkElement_LayoutUpdated;
            }

            eventsFrameworkElement.Clear();
            ScaleItemPanel = GetTemplateChild(ScaleItemAreaName) as Grid;

            // Get the ScaleArea and register interest when its size changes.
            // If we don't have a ScaleArea we'll default to ourselves as the ScaleArea
            var retVal = GetTemplateChild("ScaleArea") as FrameworkElement;
            if (retVal == null)
            {
                ScaleArea = this;
            }
            else
            {
                ScaleArea = retVal;
            }

            _Calculations.TemplateLoaded = true;
        }

        /// <summary>
        /// Raised by template elements and by the last label. It fits labels only when an element
        /// size event is pending and clears both flags, so Scale_LayoutUpdated does not repeat the
        /// work in the same pass.
        /// </summary>
        private void OnframeworkElement_LayoutUpdated(object sender, EventArgs e)
        {
            if (IsElementSizeEventPending)
            {
                IsElementSizeEventPending = false;
                IsSizeEventPending = false;

                // set ScaleItems
                AutoFitScaleItems();

                RefreshScalePositionsProperty();
            }
        }

        /// <summary>
        /// Reacts only to size changes along the axis: height for vertical scales and width for
        /// horizontal and radial ones. Other changes are ignored to avoid needless regeneration.
        /// </summary>
        private void OnFrameworkElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if ((Orientation == ScaleOrientation.Vertical && e.PreviousSize.Height != e.NewSize.Height)
                || (Orientation == ScaleOrientation.Horizontal && e.PreviousSize.Width != e.NewSize.Width)
                || (Orientation == ScaleOrientation.Radial && e.PreviousSize.Width != e.NewSize.Width))
            {
                IsElementSizeEventPending = true;
                GenerateScaleItems();
            }
        }

        /// <summary>
        /// Assigning the same calculator again unsubscribes and resubscribes, leaving one
        /// subscription, and re-runs both handlers. Assigning null only unsubscribes from the old
        /// calculator.
        /// </summary>
        internal ScaleCalc Calculations
        {
            get { return _Calculations; }
            set
            {
                if (_Calculations != null)
                {
                    _Calculations.OnScaleCalcChanged -= ScaleCalcOnScaleCalcChanged;
                    _Calculations.ScalePositionsChangedEventHandler -= ScaleCalcScalePositionsChanged;
                    _Calculations.OnUpdatingChanged -= CalculationsOnUpdatingChanged;
                }

                _Calculations = value;

                if (_Calculations != null)
                {
                    _Calculations.OnScaleCalcChanged += ScaleCalcOnScaleCalcChanged;
                    _Calculations.ScalePositionsChangedEventHandler += ScaleCalcScalePositionsChanged;
                    // Call immediately to fill in default values, which is needed when new calcs are
                    // passed in through SetCalculations.
                    ScaleCalcScalePositionsChanged();
                    ScaleCalcOnScaleCalcChanged();

                    // OnUpdatingChanged is subscribed only after the two immediate handler calls
                    // have run.
                    _Calculations.OnUpdatingChanged += CalculationsOnUpdatingChanged;
                }
            }
        }


        /// <summary>
        /// No-op hook for subclasses that react when the calculator's updating state changes.
        /// </summary>
        protected virtual void CalculationsOnUpdatingChanged(object sender, EventArgs e)
        {
        }

        private ScaleCalc _Calculations;

        public bool DrawGridlines
        {
            // Grid lines and tick marks are drawn by this class only when the calculator has no
            // positions controller; otherwise GridLines_Draw empties both areas.
            get { return (Calculations.ScalePositionsController == null); }
        }

        protected virtual void UpdateMultistate()
        {
            // Keeps the multistate range equal to the calculator's actual data range; skipped
            // while either is missing.
            if (_MultiStateDefinition != null && Calculations != null)
            {
                _MultiStateDefinition.Minimum = Calculations.ActualDataMinimum;
                _MultiStateDefinition.Maximum = Calculations.ActualDataMaximum;
            }
        }

        /// <summary>
        /// On new positions, labels are regenerated first, then lines redrawn, then the multistate
        /// range refreshed.
        /// </summary>
        protected virtual void ScaleCalcScalePositionsChanged()
        {
            GenerateScaleItems();
            GridLinesChanged();
            UpdateMultistate();
        }

        /// <summary>
        /// Tick marks are drawn unstretched with the tick styles, and grid lines stretched across
        /// their area with the grid styles.
        /// </summary>
        protected void GridLinesChanged()
        {
            GridLines_Draw(TickMarksArea, MajorTickMarkStyle, MinorTickMarkStyle, false);
            GridLines_Draw(GridLinesArea, MajorGridStyle, MinorGridStyle, true);
        }

        /// <summary>
        /// Refreshes the read-only values, range label, time context and title from the calculator.
        /// If no ItemSource is set but the calculator has a ShaperResult, source events are
        /// suppressed first so that assigning it does not subscribe to it or feed it back into the
        /// calculator.
        /// </summary>
        protected virtual void ScaleCalcOnScaleCalcChanged()
        {
            if (Calculations.InvertScale)
            {
                MinimumValue = Calculations.ActualDataMaximum;
                MaximumValue = Calculations.ActualDataMinimum;
                RangeValue = MinimumValue - MaximumValue;
            }
            else
            {
                MinimumValue = Calculations.ActualDataMinimum;
                MaximumValue = Calculations.ActualDataMaximum;
                RangeValue = MaximumValue - MinimumValue;
            }
            RangeLabel = DetermineRangeLabel;
            TitleTimeContext = DetermineTitleTimeContext;
            ScaleTitle = DetermineScaleTitle;

            if (ItemSource == null && Calculations.ShaperResult != null)
            {
                handleItemSourceEvents = false;
                ItemSource = Calculations.ShaperResult;
            }
        }

        /// <summary>
        /// Subclasses supply the calculator type matching their axis.
        /// </summary>
        public abstract ScaleCalc CreateScaleCalc();

        protected abstract string DetermineRangeLabel { get; }

        protected abstract string DetermineTitleTimeContext { get; }

        private string _RangeLabel;
        private string _TitleTimeContext;
        private string _ScaleTitle;
        private MultiState _MultiStateDefinition;

        public abstract string DefaultScaleTitle { get; }

        /// <summary>
        /// Example: an override of "" or null gives DefaultScaleTitle, while "Flow" gives "Flow".
        /// </summary>
        protected string DetermineScaleTitle
        {
            get
            {
                var title = ScaleTitleOverride;
                return string.IsNullOrEmpty(title) ? DefaultScaleTitle : title;
            }
        }

        /// <summary>
        /// Backing copies of the read-only values, written by the protected setters before SetValue
        /// and read by the change callbacks' lambdas.
        /// </summary>
        private double _minimumvalue;
        private double _maximumvalue;
        private double _rangevalue;
        private double _ScaleLength;
    }
}
