using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.DataAccess;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// One result of a trend (TraceDataResults) drawn over the trend's plot area: its events
    /// become line segments and data markers through the point builder, with the x position from
    /// the trace's independent (time) scale calculation and the y position from its dependent
    /// (value) scale calculation. The trend makes these calculations secondaries of its own scales,
    /// so all traces on one scale share its range.
    /// </summary>
    public class Trace : Control, ITrace
    {
        private readonly PointListData<EventDataVisual> _points;

        /// <summary>The calculation of the independent (x) scale of this trace.</summary>
        internal ScaleCalc xScale;

        /// <summary>The calculation of the dependent (y) scale of this trace.</summary>
        internal ScaleCalc yScale;

        public Trace()
        {
            _points = new PointListData<EventDataVisual>(this);
        }

        #region Dependency properties

        public static readonly DependencyProperty TraceDataResultsProperty = DependencyProperty.Register(
            "TraceDataResults", typeof(ShaperResult), typeof(Trace), new PropertyMetadata(null, OnTraceDataResultsChanged));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(Trace),
            new FrameworkPropertyMetadata(Brushes.SteelBlue, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            "StrokeThickness", typeof(double), typeof(Trace),
            new FrameworkPropertyMetadata(1.5, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DataMarkerStyleProperty = DependencyProperty.Register(
            "DataMarkerStyle", typeof(Style), typeof(Trace), new PropertyMetadata(null));

        public static readonly DependencyProperty ShowDataMarkersProperty = DependencyProperty.Register(
            "ShowDataMarkers", typeof(bool), typeof(Trace),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ShowTraceLineProperty = DependencyProperty.Register(
            "ShowTraceLine", typeof(bool), typeof(Trace),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ShowValueProperty = DependencyProperty.Register(
            "ShowValue", typeof(bool), typeof(Trace), new PropertyMetadata(true));

        /// <summary>The result drawn.</summary>
        public ShaperResult TraceDataResults
        {
            get { return (ShaperResult)GetValue(TraceDataResultsProperty); }
            set { SetValue(TraceDataResultsProperty, value); }
        }

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        /// <summary>The style of the trace's data markers (also shown in the legend).</summary>
        public Style DataMarkerStyle
        {
            get { return (Style)GetValue(DataMarkerStyleProperty); }
            set { SetValue(DataMarkerStyleProperty, value); }
        }

        public bool ShowDataMarkers
        {
            get { return (bool)GetValue(ShowDataMarkersProperty); }
            set { SetValue(ShowDataMarkersProperty, value); }
        }

        public bool ShowTraceLine
        {
            get { return (bool)GetValue(ShowTraceLineProperty); }
            set { SetValue(ShowTraceLineProperty, value); }
        }

        /// <summary>Whether the legend shows the trace's latest value.</summary>
        public bool ShowValue
        {
            get { return (bool)GetValue(ShowValueProperty); }
            set { SetValue(ShowValueProperty, value); }
        }

        private static void OnTraceDataResultsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trace = (Trace)d;
            var oldResult = e.OldValue as ShaperResult;
            if (oldResult != null)
            {
                oldResult.PropertyChanged -= trace.TraceDataResults_PropertyChanged;
            }

            var newResult = e.NewValue as ShaperResult;
            if (newResult != null)
            {
                newResult.PropertyChanged += trace.TraceDataResults_PropertyChanged;
            }

            trace.InvalidateVisual();
        }

        private void TraceDataResults_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EventDataSet" || e.PropertyName == "LatestValue")
            {
                InvalidateVisual();
            }
        }

        #endregion

        /// <summary>The trace's name: the result's tag name, else its display name.</summary>
        public string TraceName
        {
            get
            {
                ShaperResult result = TraceDataResults;
                if (result == null)
                {
                    return string.Empty;
                }

                return string.IsNullOrEmpty(result.TagName) ? result.DisplayName : result.TagName;
            }
        }

        /// <summary>The element the trace is drawn over (the trend's plot area).</summary>
        public FrameworkElement PlotArea { get; internal set; }

        /// <summary>The trace's own dependent scale (from its trace definition); null: the trend's.</summary>
        public Scale DependentRangeScale { get; internal set; }

        /// <summary>The dependent scale the trace is drawn on: its own, else the trend's.</summary>
        public Scale GetDependentRangeScale(Scale trendDependentRangeScale)
        {
            return DependentRangeScale ?? trendDependentRangeScale;
        }

        /// <summary>The drawn data points with their positions (for cursors).</summary>
        public List<KeyValuePair<PairData<EventDataVisual>, Point>> ShownDataValues
        {
            get { return _points._shownDataValues; }
        }

        /// <summary>A copy of a dash pattern, so the copy can be changed apart from the original.</summary>
        public static DoubleCollection CopyDoubleCollection(DoubleCollection source)
        {
            return source == null ? null : new DoubleCollection(source);
        }

        /// <summary>
        /// Connects the trace's scale calculations to the trend's scales (as their secondaries) and
        /// lays its data out over the given plot size.
        /// </summary>
        internal void UpdateScales(ScaleCalc independentPrimary, ScaleCalc dependentPrimary, Size plotSize, bool vertical)
        {
            ShaperResult result = TraceDataResults;
            if (xScale == null)
            {
                xScale = new UTCSecondScaleCalc();
            }

            if (yScale == null)
            {
                yScale = new ValueScaleCalc();
            }

            if (independentPrimary != null && independentPrimary != xScale)
            {
                independentPrimary.SecondaryCalcsAdd(xScale);
            }

            if (dependentPrimary != null && dependentPrimary != yScale)
            {
                dependentPrimary.SecondaryCalcsAdd(yScale);
            }

            xScale.UpdateScaleCalc(result, vertical ? plotSize.Height : plotSize.Width);
            yScale.UpdateScaleCalc(result, vertical ? plotSize.Width : plotSize.Height);
            InvalidateVisual();
        }

        #region ITrace

        // For a vertical trend (time running up or down) the independent scale runs along y, so
        // each axis takes the other scale calculation.
        internal bool IsVertical { get; set; }

        private ScaleCalc HorizontalCalc
        {
            get { return IsVertical ? yScale : xScale; }
        }

        private ScaleCalc VerticalCalc
        {
            get { return IsVertical ? xScale : yScale; }
        }

        public double XScaledValue(IEventData data)
        {
            return HorizontalCalc.GetScaledValueFunction()(data);
        }

        public double YScaledValue(IEventData data)
        {
            return VerticalCalc.GetScaledValueFunction()(data);
        }

        public double XScalePosition(double value)
        {
            return HorizontalCalc.GetScalePosition(value);
        }

        public double YScalePosition(double value)
        {
            return VerticalCalc.GetScalePosition(value);
        }

        public double GetDataValueFromXScalePosition(double position)
        {
            return HorizontalCalc.GetDataValueFromScalePosition(position);
        }

        public double GetDataValueFromYScalePosition(double position)
        {
            return VerticalCalc.GetDataValueFromScalePosition(position);
        }

        public EventData GetNewEventData(double value)
        {
            SymbolEventDataSet set = TraceDataResults != null ? TraceDataResults.EventDataSet : null;
            return new EventDataVisual(value, null, value, EventAttributes.IsGood, set);
        }

        public EventData GetEventDataCopyWithNewTime(EventData eventData, double time)
        {
            var visual = eventData as EventDataVisual;
            if (visual != null)
            {
                return new EventDataVisual(visual, time);
            }

            return eventData == null ? null : new EventData(eventData.Value, eventData.StringValue, time, eventData.Attributes);
        }

        #endregion

        /// <summary>
        /// The trace's value at an x position of the plot area (interpolated between its events;
        /// no data outside them).
        /// </summary>
        public EventDataVisual DetermineValue(double position)
        {
            SymbolEventDataSet set = TraceDataResults != null ? TraceDataResults.EventDataSet : null;
            double time = IsVertical ? GetDataValueFromYScalePosition(position) : GetDataValueFromXScalePosition(position);
            if (set == null)
            {
                return new EventDataVisual(EventData.NoData(time), null);
            }

            return set.Interpolate(time, InterpolateModes.CursorInterpolate);
        }

        private bool ScalesReady
        {
            get
            {
                return xScale != null && yScale != null && xScale.ActualDataRangeValid && yScale.ActualDataRangeValid
                    && xScale.ScaleLength > 0 && yScale.ScaleLength > 0;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            ShaperResult result = TraceDataResults;
            SymbolEventDataSet set = result != null ? result.EventDataSet : null;
            if (set == null || !ScalesReady)
            {
                _points.Clear();
                return;
            }

            var config = new TraceConfig
            {
                ShowDataMarkers = ShowDataMarkers,
                ShowTraceLine = ShowTraceLine,
                XScaleIsTime = HorizontalCalc.IsTime,
                YScaleIsTime = VerticalCalc.IsTime,
                XScaleFlip = HorizontalCalc.Flip,
                YScaleFlip = VerticalCalc.Flip,
                XScaleLogarithmic = IsLogarithmic(HorizontalCalc),
                YScaleLogarithmic = IsLogarithmic(VerticalCalc),
                XScaleActualDataMinimum = HorizontalCalc.ActualDataMinimum,
                YScaleActualDataMinimum = VerticalCalc.ActualDataMinimum
            };

            var bounds = new Rect(0, 0, ActualWidth, ActualHeight);
            _points.Initialize(bounds, false, xScale.ActualDataMinimum, xScale.ActualDataMaximum, config);
            _points.BuildLineSegmentsFromEventDataSet(this, set);

            var pen = new Pen(Stroke, StrokeThickness);
            if (_points.ShowTraceLine)
            {
                foreach (List<Point> segment in _points._collectedLineSegments)
                {
                    DrawLine(drawingContext, pen, segment);
                }
            }

            if (_points.ShowDataMarkers)
            {
                foreach (Point point in _points._dataPoints)
                {
                    drawingContext.DrawEllipse(Stroke, null, point, 2.5, 2.5);
                }
            }

            var errorPen = new Pen(Brushes.Red, 1);
            foreach (Point point in _points._errorPoints)
            {
                drawingContext.DrawRectangle(null, errorPen, new Rect(point.X - 3, point.Y - 3, 6, 6));
            }
        }

        private static bool IsLogarithmic(ScaleCalc calc)
        {
            var linear = calc as LinearScaleCalc;
            return linear != null && linear.Logarithmic;
        }

        private static void DrawLine(DrawingContext drawingContext, Pen pen, List<Point> points)
        {
            if (points.Count >= 2)
            {
                drawingContext.DrawGeometry(null, pen, TraceSegment.CreatePolyline(points));
            }
        }
    }
}
