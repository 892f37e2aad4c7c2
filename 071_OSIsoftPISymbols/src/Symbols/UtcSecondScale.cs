using OSIsoft.PISymbols.DataAccess;
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using OSIsoft.Context.Cog;
using System.Windows.Markup;
using System.Collections.Generic;
using static OSIsoft.Context.Cog.TimeUtilities;
using OSIsoft.PISymbols.DataLibrary;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// TimeScale object takes in a StartTime and EndTime and convert that into a list of posedTimes based the 
    ///  the parameter WantedTickCount
    /// </summary>
    public class UtcSecondScale : LinearScale
    {
        private double utcRange;

        /// <summary>The utc range property</summary>
        public static readonly DependencyProperty UtcRangeProperty =
            DependencyProperty.Register("UtcRange", typeof (double), typeof (UtcSecondScale),
                new PropertyMetadata(Double.NaN, UtcRangePropertyChangedCallback));

        private readonly DateTimeBaseFormatter ShortDateLongTimeFormatter = new ShortDateLongTimeFormatter();
        private readonly DateTimeBaseFormatter DateFormatter = new LongDateFormatter();
        private readonly DateTimeBaseFormatter TimeFormatter = new LongTimeFormatter();

        /// <summary>Initializes a new instance of the <see cref="UtcSecondScale"/> class.</summary>
        public UtcSecondScale()
        {
            Calculations = new UTCSecondScaleCalc();
            DefaultStyleKey = typeof (UtcSecondScale);

            Loaded += UTCSecondScale_Loaded;
        }

        /// <summary>
        /// Creates a UtcSecondScale with its Style using bindings to the theme including
        /// any changes from the TrendWebPart menu options.
        /// </summary>
        /// <returns></returns>
        public static UtcSecondScale CreateWithDefaultTrendStyleBinding()
        {
            var utcSecondScale = new UtcSecondScale();
            utcSecondScale.SetDefaultTrendStyleBinding();
            return utcSecondScale;
        }

        /// <summary>
        /// Handle the Loaded event of the UTCSecondScale control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void UTCSecondScale_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs again on Loaded so a style set after construction but before load is kept, and
            // the theme binding applies only when none was set.
            SetDefaultTrendStyleBinding();
        }

        /// <summary>
        /// If the style has not been set manually, they use a binding to the
        /// theme's scale style which has the correct default visibility properties.
        /// </summary>
        private void SetDefaultTrendStyleBinding()
        {
            // A style set explicitly is left in place; only a missing style is bound to
            // FullTimeScaleStyle.
            if (Style == null)
            {
                var binding = new Binding();
                // The binding has no Source, so it resolves FullTimeScaleStyle on the DataContext
                // the scale inherits.
                binding.Path = new PropertyPath("FullTimeScaleStyle");
                SetBinding(StyleProperty, binding);
            }
        }

        /// <summary>
        /// Creates the scale calculations.
        /// </summary>
        public override ScaleCalc CreateScaleCalc()
        {
            return new UTCSecondScaleCalc();
        }

        /// <summary>
        /// Sets the scale range from positions.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        /// <returns></returns>
        public override Range SetScaleRangeFromPositions(Point min, Point max)
        {
            // Both ends are rounded to data values and swapped when needed, so a selection dragged
            // in either direction gives start before end.
            var dataMin = GetRoundedDataValueFromScalePosition(min);
            var dataMax = GetRoundedDataValueFromScalePosition(max);

            // Equal ends are kept as they are, giving a zero-length range.
            if (dataMax < dataMin)
            {
                var temp = dataMax;
                dataMax = dataMin;
                dataMin = temp;
            }

            var newRange = new Range();
            //Subtract Epoch back off.
            DateTime start = FromUtcSeconds(dataMin);
            DateTime end = FromUtcSeconds(dataMax);
            newRange.SetTimeRange(start, end);

            // Also pushes the same range into all calcs, so the returned Range and the scale stay
            // in step.
            Calculations.SetDesiredDataRangeAllCalcs(dataMin, dataMax);
            return newRange;
        }

        /// <summary>
        /// Specify UtcSecondScale's priority</summary>
        /// <returns>the priority</returns>
        protected override Priorities MajorPriority()
        {
            // The highest priority makes this scale's major positions win over those of other
            // scales.
            return Priorities.PriorityHighest;
        }

        private string FormatFullTime(double utcseconds)
        {
            // Duration is set before each format so the text detail follows the current span. The
            // same applies to the date and time formatters.
            ShortDateLongTimeFormatter.Duration = RangeValue;
            return ShortDateLongTimeFormatter.Convert(utcseconds, typeof (string), null,
                    Thread.CurrentThread.CurrentCulture) as string;
        }

        private string FormatDate(double utcseconds)
        {
            DateFormatter.Duration = RangeValue;
            return DateFormatter.Convert(utcseconds, typeof(string), null,
                Thread.CurrentThread.CurrentCulture) as string;
        }

        private string FormatTime(double utcseconds)
        {
            TimeFormatter.Duration = RangeValue;
            return TimeFormatter.Convert(utcseconds, typeof(string), null,
                Thread.CurrentThread.CurrentCulture) as string;
        }

        /// <summary>
        /// Gets time string of the dataset start time.
        /// </summary>
        protected virtual string DetermineStartTime
        {
            get
            {
                var utc = Calculations as UTCSecondScaleCalc;
                if (utc != null && utc.ActualDataRangeValid)
                {
                    return FormatTime(utc.ActualDataMinimum);
                }
                // Gives an empty string while no valid data range exists, so labels stay blank and
                // are never stale.
                return "";
            }
        }

        /// <summary>
        /// Gets date string of the dataset start time.
        /// </summary>
        protected virtual string DetermineStartDate
        {
            get
            {
                var utc = Calculations as UTCSecondScaleCalc;
                if (utc != null && utc.ActualDataRangeValid)
                {
                    return FormatDate(utc.ActualDataMinimum);
                }
                return "";
            }
        }

        /// <summary>
        /// Gets the time from the dataset end time.
        /// </summary>
        protected virtual string DetermineEndTime
        {
            get
            {
                var utc = Calculations as UTCSecondScaleCalc;
                if (utc != null && utc.ActualDataRangeValid)
                {
                    return FormatTime(utc.ActualDataMaximum);
                }
                return "";
            }
        }

        /// <summary>
        /// Gets the date from the dataset end time.
        /// </summary>
        protected virtual string DetermineEndDate
        {
            get
            {
                var utc = Calculations as UTCSecondScaleCalc;
                if (utc != null && utc.ActualDataRangeValid)
                {
                    return FormatDate(utc.ActualDataMaximum);
                }
                return "";
            }
        }

        /// <summary>
        /// Gets the range, aka the duration, of the current scale.
        /// </summary>
        /// <value>The duration.</value>
        public double UtcRange
        {
            get { return (double) GetValue(UtcRangeProperty); }
            // Writes the backing field before SetValue because the read-only change handler reads
            // utcRange to decide whether the change came from here.
            private set
            {
                utcRange = value;
                SetValue(UtcRangeProperty, utcRange);
            }
        }

        // Change callback method for UtcRangeProperty.
        private static void UtcRangePropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            // Uses the backing field as the allowed value, so the property only accepts changes
            // made through the private setter.
            Utility.ReadOnlyPropertyChangedHandler<UtcSecondScale>(dependencyObject, UtcRangeProperty,
                () => ((UtcSecondScale) dependencyObject).utcRange, "UtcRange");
        }

        /// <summary>
        /// Utc Calculation of Duration
        /// </summary>
        protected override string DetermineRangeLabel
        {
            get
            {
                var utc = Calculations as UTCSecondScaleCalc;
                if (utc != null && utc.ActualDataRangeValid)
                {
                    return UtcSecondScaleInterval.CalcDuration(utc);
                }
                return "";
            }
        }

        /// <summary>
        /// Format the current time for use by the title. If the CurrentTime is
        /// 'Nan' then return an empty string.
        /// </summary>
        protected override string DetermineTitleTimeContext
        {
            get
            {
                string currentFormattedTime;

                var calc = Calculations as UTCSecondScaleCalc;
                // The title time is left empty for the TimeScaleOnly format and while the data
                // range is invalid.
                if (calc != null && (calc.ActualDataRangeValid && calc.Format != TimeScaleFormat.TimeScaleOnly))
                {
                    // Clamps the current time into the data range, so the title never shows a time
                    // outside the plotted span.
                    if (calc.CurrentTime < calc.ActualDataMinimum)
                    {
                        currentFormattedTime = FormatFullTime(calc.ActualDataMinimum);
                    }
                    else if(calc.CurrentTime > calc.ActualDataMaximum)
                    {
                        currentFormattedTime = FormatFullTime(calc.ActualDataMaximum);
                    }
                    else
                    {
                        currentFormattedTime = FormatFullTime(calc.CurrentTime);
                    }
                }
                else
                {
                    currentFormattedTime = "";
                }
                return currentFormattedTime;
            }
        }

        /// <summary>
        /// Overriding the DefaultScaleTitle with the unique UTCSecondScaleCalc.ScaleTitle.
        /// If the dataset is invalid, the default is an empty string.
        /// </summary>
        public override string DefaultScaleTitle
        {
            get
            {
                var utc = Calculations as UTCSecondScaleCalc;
                if(utc != null && utc.ActualDataRangeValid)
                {
                    return utc.ScaleTitle;
                }
                return "";
            }
        }

		/// <summary>Gets or sets the format.</summary>
		public TimeScaleFormat Format
        {
            get
            {
                var res = GetValue(FormatProperty) as TimeScaleFormat?;
                // Gives FullTimeScale when the stored value is not a TimeScaleFormat, which
                // matches the registered default.
                return res == null ? TimeScaleFormat.FullTimeScale : (TimeScaleFormat)res;
            }
            set
            {
				// Also sets the calc's Format straight away; the property-changed callback does
				// the same when the value arrives by binding or style.
				SetValue(FormatProperty, value);
				((Calculations as UTCSecondScaleCalc)).Format = value;
			}
        }

        /// <summary>
        /// Handles Format Property changes.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void FormatPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var utcScale = obj as UtcSecondScale;
            if (utcScale != null)
            {
                (utcScale.Calculations as UTCSecondScaleCalc).Format = (TimeScaleFormat)e.NewValue;
            }
        }

        /// <summary>
        /// The Value accesor for <see cref="IntervalRules" />.
        /// </summary>
        public UtcSecondIntervalRuleCollection IntervalRules
        {
            get { return GetValue(IntervalRulesProperty) as UtcSecondIntervalRuleCollection; }
            set { SetValue(IntervalRulesProperty, value); }
        }

        /// <summary>
        /// Handle IntervalRules Property changes.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void OnIntervalRulesPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var utcScale = obj as UtcSecondScale;
            if (utcScale != null)
            {
                (utcScale.Calculations as UTCSecondScaleCalc).IntervalRules = e.NewValue as UtcSecondIntervalRuleCollection;
            }
        }

        /// <summary>
        /// The Value accesor for <see cref="MinorFormatRules" />.
        /// </summary>
        public MinorIntervalFormatRules MinorFormatRules
        {
            get { return GetValue(MinorFormatRulesProperty) as MinorIntervalFormatRules; }
            set { SetValue(MinorFormatRulesProperty, value); }
        }

        /// <summary>The interval rules property</summary>
        public static readonly DependencyProperty IntervalRulesProperty =
            DependencyProperty.Register("IntervalRules", typeof (UtcSecondIntervalRuleCollection), typeof (UtcSecondScale), new PropertyMetadata(null, OnIntervalRulesPropertyChanged));

        public static readonly DependencyProperty FormatProperty =
			DependencyProperty.Register("Format", typeof(TimeScaleFormat), typeof(UtcSecondScale), new PropertyMetadata(TimeScaleFormat.FullTimeScale, FormatPropertyChanged));

		/// <summary>The minor format rules property</summary>
		public static readonly DependencyProperty MinorFormatRulesProperty =
            DependencyProperty.Register("MinorFormatRules", typeof (MinorIntervalFormatRules), typeof (UtcSecondScale), new PropertyMetadata(null, OnMinorRulesPropertyChanged));

        /// <summary>
        /// Handle MinorRules Property changes.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void OnMinorRulesPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var utcScale = obj as UtcSecondScale;
            if (utcScale != null)
            {
                (utcScale.Calculations as UTCSecondScaleCalc).IntervalFormatRules = e.NewValue as MinorIntervalFormatRules;
            }
        }

        /// <summary>
        /// UTC overrided method to System.Double.ToString value should be converted to string
        /// </summary>
        public override string FormatScaleValue(ScalePosition info)
        {
            if (Calculations != null)
                return Calculations.FormatScaleValue(info);
            // if that didn't work, then just return the value with the default format
            return info == null ? string.Empty : info.ScaleValue.ToString(CultureInfo.CurrentCulture);
        }

        protected override void ScaleCalcScalePositionsChanged()
        {
            // Resets the skipped gridline before redrawing; RunningAxis_Draw sets it again only
            // when the current time sits away from the data end.
            SkipGridLinePosition = -1;
            DrawEndTimeAxis();
            base.ScaleCalcScalePositionsChanged();
        }

        /// <summary>
        /// Gets the list of positions where gridlines should be drawn.
        /// UtcSecondScale will skip the position that corresponds
        /// to the running time axis if running is enabled.
        /// </summary>
        protected override List<ScalePosition> GridlinePositions
        {
            get
            {
                if (Calculations.ScalePositions != null)
                {
                    var scalePositionsToDraw = Calculations.ScalePositions;

                    // The list is only copied and filtered when a skip position is set; otherwise
                    // the calc's own list is returned as is.
                    if (SkipGridLinePosition != -1 && GridLinesArea != null && scalePositionsToDraw.Count > 0)
                    {
                        scalePositionsToDraw = new List<ScalePosition>();

                        for (int scalePositionCounter = 0; scalePositionCounter < Calculations.ScalePositions.Count; scalePositionCounter++)
                        {
                            var scalePosition = Calculations.ScalePositions[scalePositionCounter];

                            // Skips every gridline within one unit either side of the running
                            // axis, so a gridline does not draw over or just beside the running
                            // marker. With SkipGridLinePosition at 120, positions from 119 to 121
                            // are dropped.
                            if (scalePosition.Position < (SkipGridLinePosition - 1) ||
                                scalePosition.Position > (SkipGridLinePosition + 1))
                            {
                                scalePositionsToDraw.Add(scalePosition);
                            }
                        }
                    }
                    return scalePositionsToDraw;
                }
                return null;
            }
        }

        /// <summary>Gets or sets the end time axis area.</summary>
        public Grid EndTimeAxisArea
        {
            get { 
                return GetValue(EndTimeAxisAreaProperty) as Grid; }
            set 
            { 
                SetValue(EndTimeAxisAreaProperty, value);}
        }

        ///<summary>
        ///The dependency property that contains the EndTimeAxisArea.
        ///</summary>
        public static readonly DependencyProperty EndTimeAxisAreaProperty =
            DependencyProperty.Register("EndTimeAxisArea",
                typeof(Grid), typeof(UtcSecondScale), new PropertyMetadata(null, EndTimeAxisAreaPropertyChangedCallback));

        private static void EndTimeAxisAreaPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var utcSecondScale = d as UtcSecondScale;
            if (utcSecondScale != null)
            {
                var oldgrid = e.OldValue as Grid;
                if (oldgrid != null)
                {
                    // Empties the old grid and unhooks its size handler, so the old grid neither
                    // keeps this scale's elements nor triggers redraws.
                    oldgrid.Children.Clear();
                    oldgrid.SizeChanged -= utcSecondScale.EndTimeAxisArea_SizeChanged;
                }

                var newgrid = e.NewValue as Grid;
                if (newgrid != null)
                {
                    newgrid.SizeChanged += utcSecondScale.EndTimeAxisArea_SizeChanged;
                }
            }

        }

        private void EndTimeAxisArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DrawEndTimeAxis();
        }

        private string EndTimeAxisAreaName = "EndTimeAxisArea";

        /// <summary>
        /// The running axis displays a line at the end of a running axis to distinguish the start of the running area.
        /// </summary>
        public Style RunningAxisStyle
        {
            get
            {
                return GetValue(RunningAxisStyleProperty) as Style;
            }
            set
            {
                SetValue(RunningAxisStyleProperty, value);
            }
        }

        /// <summary>
        /// static dependancy property.
        /// </summary>
        public static readonly DependencyProperty RunningAxisStyleProperty =
            DependencyProperty.Register("RunningAxisStyle",
                typeof(Style), typeof(Scale), new PropertyMetadata(null, RunningAxisStylePropertyChangedCallback));

        private static void RunningAxisStylePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var utcSecondScale = d as UtcSecondScale;
            if (utcSecondScale != null)
            {
                var newStyle = e.NewValue as Style;
                if (newStyle != null)
                {
                    if (utcSecondScale.RunningAxisCtrl != null)
                    {
                        // Unhooks the old control before replacing it, so the discarded control
                        // can no longer trigger redraws.
                        utcSecondScale.RunningAxisCtrl.Loaded -= utcSecondScale.RunningAxisCtrl_Loaded;
                    }
                    utcSecondScale.RunningAxisCtrl = new ContentControl();
                    utcSecondScale.RunningAxisCtrl.Style = newStyle;
                    utcSecondScale.RunningAxisCtrl.Loaded += utcSecondScale.RunningAxisCtrl_Loaded;

                    // The border line is rebuilt together with the running control, so
                    // RunningAxis_Draw always has both to add.
                    utcSecondScale.PlotBorderLine = new Line();
                    utcSecondScale.PlotBorderLine.Style = utcSecondScale.MajorGridStyle;

                    if (utcSecondScale.EndTimeAxisArea != null)
                    {
                        var utcCalcs = utcSecondScale.Calculations as UTCSecondScaleCalc;
                        // The area is only filled while data is updating; otherwise the
                        // non-running line belongs there and DrawEndTimeAxis decides.
                        if ((utcCalcs != null) && utcCalcs.IsUpdating)
                        {
                            utcSecondScale.EndTimeAxisArea.Children.Clear();
                            utcSecondScale.EndTimeAxisArea.Children.Add(utcSecondScale.RunningAxisCtrl);
                            utcSecondScale.EndTimeAxisArea.Children.Add(utcSecondScale.PlotBorderLine);
                        }
                    }                    
                }
                // Always redraws, so setting the style to null still refreshes the end-time area.
                utcSecondScale.DrawEndTimeAxis();
            }            
        }

        private void RunningAxisCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            DrawEndTimeAxis();
        }

        /// <summary>
        /// The nonconnect entity end time line displays a line at the end of non running entities
        /// (e.g. event frames) to indicate their stop time (or lack thereof, once they are updated).
        /// </summary>
        public Style NonRunningEndTimeAxisStyle
        {
            get
            {
                return GetValue(NonRunningEndTimeAxisStyleProperty) as Style;
            }
            set
            {
                SetValue(NonRunningEndTimeAxisStyleProperty, value);
            }
        }

        /// <summary>
        /// static dependancy property.
        /// </summary>
        public static readonly DependencyProperty NonRunningEndTimeAxisStyleProperty =
            DependencyProperty.Register("NonRunningEndTimeAxisStyle",
                typeof(Style), typeof(UtcSecondScale), new PropertyMetadata(null, NonRunningEndTimeAxisStylePropertyChangedCallback));
        

        private static void NonRunningEndTimeAxisStylePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var utcSecondScale = d as UtcSecondScale;
            if (utcSecondScale != null)
            {
                var newStyle = e.NewValue as Style;
                if (newStyle != null)
                {
                    utcSecondScale.NonRunningEndTimeAxisLine = new Line();
                    utcSecondScale.NonRunningEndTimeAxisLine.Style = newStyle;

                    if (utcSecondScale.EndTimeAxisArea != null)
                    {
                        var utcCalcs = utcSecondScale.Calculations as UTCSecondScaleCalc;
                        if ((utcCalcs != null) && utcCalcs.IsUpdating)
                        {
                            utcSecondScale.EndTimeAxisArea.Children.Clear();
                            utcSecondScale.EndTimeAxisArea.Children.Add(utcSecondScale.NonRunningEndTimeAxisLine);
                        }
                    }
                }
                utcSecondScale.DrawEndTimeAxis();
            }
        }

        double SkipGridLinePosition;

        // translation used moving the running axis around the X axis
        private System.Windows.Media.TranslateTransform translateAxis = new TranslateTransform();


        private void RunningAxis_Draw()
        {
            if ((EndTimeAxisArea == null) || (RunningAxisCtrl == null))
                return;

            if ((EndTimeAxisArea != null) && (RunningAxisCtrl != null))
            {
                int numendAxisChildren = EndTimeAxisArea.Children.Count;
                if (numendAxisChildren > 0)
                {
                    // Clears unless the area holds exactly the running control first plus one
                    // other child, so a leftover end-time line or stale children are dropped
                    // before re-adding the running control and PlotBorderLine in that order.
                    if ((EndTimeAxisArea.Children[0] != RunningAxisCtrl) || (numendAxisChildren != 2))
                        EndTimeAxisArea.Children.Clear();
                }

                if (EndTimeAxisArea.Children.Count == 0)
                {
                    EndTimeAxisArea.Children.Add(RunningAxisCtrl);
                    EndTimeAxisArea.Children.Add(PlotBorderLine);
                }
            }

            // assume that there is no x axis translation
            translateAxis.X = translateAxis.Y = 0;

            // get the length of the current time position
            double CurrentTimePosition = Calculations.GetScalePosition(Calculations.CurrentTime);
            // get the end of the data set
            double EndTimePosition = Calculations.GetScalePosition(Calculations.ActualDataMaximum);

            // if the current time axis position differs from the end of the data set
            if (RoundToPIServerPrecision(CurrentTimePosition) != RoundToPIServerPrecision(EndTimePosition))
            {
                // if we have a GridLines area defined
                if (GridLinesArea != null)
                {
                    // we skip drawing gridlines for any position equals to CurretnTimePosition
                    SkipGridLinePosition = CurrentTimePosition;
                }

                if ((MajorGridStyle != null) && (PlotBorderLine != null))
                {

                    if (PlotBorderLine.Style != MajorGridStyle)
                        PlotBorderLine.Style = MajorGridStyle;


                    if (PlotBorderLine.Visibility != Visibility.Visible)
                    {
                        PlotBorderLine.Visibility = Visibility.Visible;
                    }

                    // Puts the border line at the end of the data, marking where recorded data
                    // stops while the running axis moves on.
                    SetGridLinePosition(PlotBorderLine, EndTimePosition, EndTimeAxisArea.ActualWidth,
                            EndTimeAxisArea.ActualHeight, true);
                }
            }
            // hide the PlotBorderLine
            else if (PlotBorderLine != null && PlotBorderLine.Visibility == Visibility.Visible)
            {
                PlotBorderLine.Visibility = Visibility.Collapsed;
               
            }

            // if this is a HorizontalScale
            if (Orientation == ScaleOrientation.Horizontal)
            {
                // then set the TranslateTransform to translate in the X direction
                translateAxis.X = CurrentTimePosition;

                // set the running axis control height
                RunningAxisCtrl.Height = EndTimeAxisArea.ActualHeight;
            }
            else if (Orientation == ScaleOrientation.Vertical)
            {
                // then set the TranslateTransform to translate in the Y direction
                translateAxis.Y = CurrentTimePosition;

                // set the running axis control Width
                RunningAxisCtrl.Width = EndTimeAxisArea.ActualWidth;
            }
            // The same transform instance is reused and moves the running control by the current
            // time position along the scale's orientation.
            RunningAxisCtrl.RenderTransform = translateAxis;

        }

        private void NonRunningEndTimeAxis_Draw()
        {
            if ((EndTimeAxisArea == null) || (NonRunningEndTimeAxisLine == null))
                return;

            if ((EndTimeAxisArea != null) && (NonRunningEndTimeAxisLine != null))
            {
                int numendAxisChildren = EndTimeAxisArea.Children.Count;
                if (numendAxisChildren > 0)
                {
                    // Clears unless the only child is the non-running end-time line, so the
                    // running control and PlotBorderLine left from running mode are removed.
                    if ((EndTimeAxisArea.Children[0] != NonRunningEndTimeAxisLine) || (numendAxisChildren > 1))
                    EndTimeAxisArea.Children.Clear();
                }

                if (EndTimeAxisArea.Children.Count == 0)
                {
                    EndTimeAxisArea.Children.Add(NonRunningEndTimeAxisLine);
                }
            }

            // get the end of the data set
            double EndTimePosition = Calculations.GetScalePosition(Calculations.ActualDataMaximum);
            // Marks the end of the data with a gridline-style line spanning the whole area.
            SetGridLinePosition(NonRunningEndTimeAxisLine, EndTimePosition, EndTimeAxisArea.ActualWidth,
                            EndTimeAxisArea.ActualHeight, true);
        }

        private bool bIsUpdating_Previous_Value = false;
        private void DrawEndTimeAxis()
        {
            if (Calculations != null)
            {
                // Assumes Calculations is a UTCSecondScaleCalc; any other calc type makes utcCalcs
                // null and the next line throws.
                var utcCalcs = Calculations as UTCSecondScaleCalc;
                // Nothing is drawn until an event data set exists, so the end-time area stays as
                // it was when there is no data set.
                if (utcCalcs.EventDataSet!= null)
                {
                    // When the updating state flips, the area is emptied so the draw method for
                    // the new mode starts from no children instead of the other mode's elements.
                    if (bIsUpdating_Previous_Value != utcCalcs.IsUpdating)
                    {
                        if (EndTimeAxisArea != null)
                        {
                            EndTimeAxisArea.Children.Clear();
                        }

                        bIsUpdating_Previous_Value = utcCalcs.IsUpdating;
                    }

                    // Zooming shows the fixed end-time line even while data is updating, since the
                    // running marker only applies to the live range.
                    if (utcCalcs.IsUpdating && !ScaleInZoom)
                    {
                        RunningAxis_Draw();
                    }
                    else
                    {
                        NonRunningEndTimeAxis_Draw();
                    }
                }
            }
        }

        public override void SetEndTimeAxisGrid(Trend trend)
        {
            if (trend != null)
            {
                // The grid comes from the trend template by name; if the part is missing or not a
                // Grid the area becomes null, which turns off end-time drawing.
                EndTimeAxisArea = (trend.GetTemplateChildAccessor(EndTimeAxisAreaName) as Grid);
            }
        }

        protected override void SetPlotBorderLineStyle(Style majorGridStyle)
        {
            if (PlotBorderLine != null)
            {
                PlotBorderLine.Style = majorGridStyle;
            }
        }
        protected override void ScaleCalcOnScaleCalcChanged()
        {
            // Runs the base handling first so the actual data range is current before the duration
            // is read.
            base.ScaleCalcOnScaleCalcChanged();
            var utcSecondScaleCalc = Calculations as UTCSecondScaleCalc;
            if (utcSecondScaleCalc != null)
            {
                // The duration is in seconds, because ActualDataMinimum and ActualDataMaximum are
                // UTC seconds. It is rounded before it becomes UtcRange.
                var duration = utcSecondScaleCalc.ActualDataMaximum - utcSecondScaleCalc.ActualDataMinimum;
                UtcRange = utcSecondScaleCalc.RoundDuration(duration);

            }

        }

        protected override void CalculationsOnUpdatingChanged(object sender, EventArgs e)
        {
            DrawEndTimeAxis();
        }

        Line PlotBorderLine;
        Line NonRunningEndTimeAxisLine;
        ContentControl RunningAxisCtrl;
    }
}
