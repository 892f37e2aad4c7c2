/*
 * Positions a cursor on an XY plot, holding one Y cursor value per trace of the parent trend and
 * one shared X cursor value, both rebuilt whenever the parent or its trace collection changes.
 * When this cursor is not the trend's active cursor, setting a position snaps to the nearest shown
 * data point across all traces; when it is, the point is used as given and values are read at it.
 * A successful snap records an X/Y pair, which IsValid and GetCursorUpdatedPosition report, and
 * turns on re-centring of the elements that SetCenterWidth and SetCenterHeight place around the
 * cursor and subscribe to for size changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using OSIsoft.PISymbols.DataAccess;
using OSIsoft.PISymbols.Utilities;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// The symbol responsible for proper display of trace value(s).
    /// </summary>
    public sealed class XYPlotCursor : TrendCursor
    {
        /// <summary>
        /// Holds the per-trace Y values; the change callback routes any new value through
        /// Utility.ReadOnlyPropertyChangedHandler together with the instance's own YCursorValues
        /// collection.
        /// </summary>
        public static readonly DependencyProperty YCursorValuesProperty =
                DependencyProperty.Register("YCursorValues", typeof(ICollection<TrendCursorValue>), typeof(XYPlotCursor), new PropertyMetadata(null, new PropertyChangedCallback(OnItemsPropertyChanged)));

        /// <summary>
        /// Holds the single shared X value; its change callback works the same way, using
        /// XCursorValues.
        /// </summary>
        public static readonly DependencyProperty XCursorValuesProperty =
                DependencyProperty.Register("XCursorValues", typeof(ICollection<TrendCursorValue>), typeof(XYPlotCursor), new PropertyMetadata(null, new PropertyChangedCallback(OnCursorXCursorValuesPropertyChanged)));


        /// <summary>
        /// Attached flag read by SetCenterWidth and SetCenterHeight; when true, the element is also
        /// offset along the other axis so that it sits at the cursor point. It defaults to false.
        /// </summary>
        public static readonly DependencyProperty IntersectProperty =
            DependencyProperty.RegisterAttached("Intersect", typeof (bool), typeof (XYPlotCursor), new PropertyMetadata(false));


        /// <summary>
        /// Elements already subscribed to ElementWidth_SizeChanged, kept so that each is hooked
        /// only once and can be unhooked by ClearCollections.
        /// </summary>
        private List<FrameworkElement> listofWidthElements = new List<FrameworkElement>();
        private List<FrameworkElement> listofHeightElements = new List<FrameworkElement>();

        /// <summary>
        /// Gates both size handlers; only a successful snap in FinalizePosition sets it to true.
        /// </summary>
        private bool isSizeChanged;
        /// <summary>
        /// True only when the last snap produced a Y value together with a matching X value from
        /// ShaperResultXY data.
        /// </summary>
        private bool isValidPair;

        /// <summary>
        /// Initializes a new instance of the <see cref="XYPlotCursor"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public XYPlotCursor(Trend parent)
        {
            DefaultStyleKey = typeof(XYPlotCursor);
            YCursorValues = new ObservableCollection<TrendCursorValue>();
            XCursorValues = new ObservableCollection<TrendCursorValue>();
            SetValue(YCursorValuesProperty, YCursorValues);
            SetValue(XCursorValuesProperty, XCursorValues);
            // Must come after the collections are created, because the ParentTrend setter calls
            // ResetItems, which clears and refills them.
            ParentTrend = parent;
            isValidPair = false;
        }


        public override void OnApplyTemplate()
        {
            // Drops all size subscriptions from the old template; elements are tracked again the
            // next time they are centred.
            isSizeChanged = false;
            ClearCollections();
            base.OnApplyTemplate();
        }
        
        /// <summary>
        /// Unhooks every tracked element before clearing the lists, so that no old element can
        /// still move the cursor's labels.
        /// </summary>
        private void ClearCollections()
        {
            foreach (FrameworkElement child in listofWidthElements)
            {
                child.SizeChanged -= ElementWidth_SizeChanged;
            }
            listofWidthElements.Clear();

            foreach (FrameworkElement child in listofHeightElements)
            {
                child.SizeChanged -= ElementHeight_SizeChanged;
            }
            listofHeightElements.Clear();
        }

        private void ElementWidth_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (isSizeChanged)
            {
                FrameworkElement el = sender as FrameworkElement;
                if (el != null)
                {
                    // The more-than-2-pixel threshold keeps small layout jitter from causing
                    // repeated re-centring; only elements whose center-margin setting is
                    // CenterWidth are moved.
                    if (Math.Abs(e.NewSize.Width - e.PreviousSize.Width) > 2 && GetCenterMargin(el) == CenterMarginType.CenterWidth)
                    {
                        SetCenterWidth(el, CursorPosition);
                    }
                }
            }
        }

        private void ElementHeight_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (isSizeChanged)
            {
                FrameworkElement el = sender as FrameworkElement;
                if (el != null)
                {
                    if (Math.Abs(e.NewSize.Height - e.PreviousSize.Height) > 2 && GetCenterMargin(el) == CenterMarginType.CenterHeight)
                    {
                        SetCenterHeight(el, CursorPosition);
                    }
                }
            }
        }

        public ObservableCollection<TrendCursorValue> YCursorValues { get; private set; }

        private static void OnItemsPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<XYPlotCursor>(obj, YCursorValuesProperty, () => ((XYPlotCursor)obj).YCursorValues, "YCursorValues");
        }

        public ObservableCollection<TrendCursorValue> XCursorValues { get; private set; }

        private static void OnCursorXCursorValuesPropertyChanged(DependencyObject obj,
           DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<XYPlotCursor>(obj, XCursorValuesProperty, () => ((XYPlotCursor)obj).XCursorValues, "XCursorValues");
        }

        /// <summary>
        /// Gets or sets the parent trend.  Setting it to null unhooks <see cref="Traces"/> collection changed event.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public override Trend ParentTrend
        {
            get { return base.ParentTrend; }

            set
            {
                // Unhooks the old trend first, so that its trace changes no longer rebuild this
                // cursor's values.
                if (base.ParentTrend != null)
                {
                    base.ParentTrend.Traces.CollectionChanged -= ParentTrendTraces_CollectionChanged;
                }

                base.ParentTrend = value;

                ResetItems();

                if (base.ParentTrend != null)
                {
                    base.ParentTrend.Traces.CollectionChanged += ParentTrendTraces_CollectionChanged;
                }
            }
        }
        void ParentTrendTraces_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ResetItems();
        }

        /// <summary>
        /// Adds one Y entry per trace, in trace order, and adds the single X entry only when at
        /// least one trace exists. As a result, any code that finds YCursorValues non-empty can
        /// index XCursorValues[0].
        /// </summary>
        private void ResetItems()
        {
            YCursorValues.Clear();
            XCursorValues.Clear();
            if (ParentTrend != null)
            {
                foreach (Trace t in ParentTrend.Traces)
                {
                    YCursorValues.Add(new TrendCursorValue {Trace = t});
                }

                if (ParentTrend.Traces.Count > 0)
                {
                    XCursorValues.Add(new TrendCursorValue());
                }
            }
        }

        /// <summary>
        /// Converts the first qualifying Y value and the shared X value to plot coordinates and
        /// re-applies them through SetPosition. It returns false when the point falls outside the
        /// scales or the re-snap yields no valid pair, and true when no Y value qualifies.
        /// </summary>
        public override bool GetCursorUpdatedPosition(ScaleCalc independentScaleCalc)
        {
            if (independentScaleCalc != null && YCursorValues.Count > 0)
            {
                foreach (TrendCursorValue cursorValue in YCursorValues)
                {
                    // Only the first visible value with both scales and event data is used,
                    // because each branch below returns.
                    if (cursorValue.ItemVisibility == Visibility.Visible &&
                        cursorValue.Trace != null &&
                        cursorValue.Trace.yScale != null &&
                        cursorValue.Trace.xScale != null &&
                        cursorValue.EventData != null && XCursorValues[0].EventData != null)
                    {
                        Point pt;

                        pt = new Point
                        {
                            Y = cursorValue.Trace.yScale.GetScalePosition(cursorValue.EventData.Value),
                            X = cursorValue.Trace.xScale.GetScalePosition(XCursorValues[0].EventData.Value)
                        };

                        // The bounds are strict: a point lying exactly on an axis (0) or at the
                        // full scale length counts as off-plot. X is checked against the
                        // independent scale and Y against the trace's own y scale.
                        if (!double.IsNaN(pt.X) && !double.IsNaN(pt.Y) && pt.X > 0 && pt.X < independentScaleCalc.ScaleLength && pt.Y > 0 && pt.Y < cursorValue.Trace.yScale.ScaleLength)
                        {
                            SetPosition(pt);

                            if (!isValidPair)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        return true;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// With no traces there is nothing to snap to, so the base positioning is used unchanged.
        /// </summary>
        public override void SetPosition(Point pt)
        {
            if (YCursorValues.Count > 0)
            {
                FinalizePosition(pt);
            }
            else
            {
                base.SetPosition(pt);
            }
        }

        private void FinalizePosition(Point pt)
        {
            // my point closest to center
            isSizeChanged = false;
            isValidPair = false;

            // Only a non-active cursor snaps to data; the active cursor is handled in the else
            // branch.
            if (ParentTrend != null && ParentTrend.TrendCursors.ActiveTrendCursor != this)
            {
                List<KeyValuePair<TrendCursorValue, KeyValuePair<PairData<EventDataVisual>, Point>>> list = new List<KeyValuePair<TrendCursorValue, KeyValuePair<PairData<EventDataVisual>, Point>>>();
                Point pOld = new Point(0, 0);
                // the comparison double
                double min = double.MaxValue;

                foreach (TrendCursorValue item in YCursorValues)
                {
                    if (item != null && item.Trace != null && item.Trace.ShownDataValues != null && item.Trace.ShownDataValues.Count > 0)
                    {
                        foreach (KeyValuePair<PairData<EventDataVisual>, Point> kvp in item.Trace.ShownDataValues)
                        {
                            // compare quantity
                            double value = Math.Sqrt(Math.Pow(kvp.Value.X - pt.X, 2) + Math.Pow(kvp.Value.Y - pt.Y, 2));
                            // Euclidean screen distance. For example, a click at (100,50) and a
                            // data point at (103,54) give sqrt(9+16) = 5; any strictly smaller
                            // distance replaces the whole candidate list.
                            if (value < min)
                            {
                                // if smaller change pOld and min
                                pOld = kvp.Value;
                                min = value;
                                // reset the list to only this point
                                list.Clear();
                                list.Add(new KeyValuePair<TrendCursorValue, KeyValuePair<PairData<EventDataVisual>, Point>>(item, new KeyValuePair<PairData<EventDataVisual>, Point>(kvp.Key, kvp.Value)));

                            }
                            else if (value == min)
                            {
                                // On a distance tie, only points at exactly the same screen
                                // position as the current best are kept, such as several traces
                                // sharing one point. A different point at the same distance is
                                // ignored, so the earliest point found wins.
                                if (kvp.Value.X == pOld.X)
                                {
                                    if (kvp.Value.Y == pOld.Y)
                                    {
                                        list.Add(new KeyValuePair<TrendCursorValue, KeyValuePair<PairData<EventDataVisual>, Point>>(item, new KeyValuePair<PairData<EventDataVisual>, Point>(kvp.Key, kvp.Value)));
                                    }
                                }
                            }
                        }
                    }

                    // Every trace's value is hidden here, and only the traces in the winning list
                    // are shown again below.
                    item.ItemVisibility = Visibility.Collapsed;
                }

                bool isOne = false;
                if (list.Count > 0)
                {
                    foreach (KeyValuePair<TrendCursorValue, KeyValuePair<PairData<EventDataVisual>, Point>> close in list)
                    {
                        close.Key.ItemVisibility = Visibility.Visible;
                        // Each winning trace shows the Y half of its data pair.
                        close.Key.EventData = new EventDataVisual(close.Value.Key.Second);
                        // Only the first winner for which SetXValue succeeds sets the shared X
                        // value and marks the pair valid; SetXValue's own X value is then replaced
                        // by the pair's X half.
                        if (!isOne && SetXValue(pOld))
                        {
                            XCursorValues[0].EventData = new EventDataVisual(close.Value.Key.First);
                            isOne = true;
                            isSizeChanged = true;
                            isValidPair = true;
                        }
                    }

                    if (isOne)
                    {
                        base.SetPosition(pOld);
                    }
                }

                // Without a valid pair, the size subscriptions are dropped so that stale labels
                // are not re-centred.
                if (!isValidPair)
                {
                    ClearCollections();
                    return;
                }
            }
            else
            {
                // The active cursor keeps the raw point and reads each trace's Y value at it,
                // skipping traces that have no event data set but still showing them.
                base.SetPosition(pt);

                foreach (TrendCursorValue cursorValue in YCursorValues)
                {
                    if (cursorValue.Trace != null && cursorValue.Trace.TraceDataResults != null && cursorValue.Trace.TraceDataResults.EventDataSet != null)
                    {
                        cursorValue.SetYEventData(pt);
                    }

                    cursorValue.ItemVisibility = Visibility.Visible;
                }

                SetXValue(pt);
            }
        }

        /// <summary>
        /// Succeeds only when the first trace's results are exactly of type ShaperResultXY
        /// (subclasses fail the GetType check). The X value is read from that trace at pt and
        /// stored with the result's X data set.
        /// </summary>
        private bool SetXValue(Point pt)
        {
            if (XCursorValues.Count > 0 && YCursorValues[0].Trace != null && YCursorValues[0].Trace.TraceDataResults != null && YCursorValues[0].Trace.TraceDataResults.EventDataSet != null && YCursorValues[0].Trace.TraceDataResults.GetType() == typeof(ShaperResultXY))
            {
                ShaperResultXY res = (ShaperResultXY)YCursorValues[0].Trace.TraceDataResults;
                if (res != null)
                {
                    double value = YCursorValues[0].GetXValue(pt);

                    XCursorValues[0].EventData = new EventDataVisual(value, string.Empty, 0, OSIsoft.PIDataServices.DataAccess.EventAttributes.None, res.EventDataSetX);
                    return true;
                }
            }

            return false;
        }

        public override bool IsValid()
        {
            // Either the user is currently driving this cursor, or the last snap found an X/Y
            // pair.
            return ParentTrend.TrendCursors.ActiveTrendCursor == this || isValidPair;
        }

        protected override void SetCenterWidth(FrameworkElement child, Point pt)
        {
            if (ParentTrend == null || ParentTrend.PlotArea == null)
            {
                return;
            }

            if (child != null)
            {
                // Registers the element on first use, so that later width changes re-centre it at
                // CursorPosition.
                if (!listofWidthElements.Contains(child))
                {
                    listofWidthElements.Add(child);
                    child.SizeChanged += ElementWidth_SizeChanged;
                }

                double margin = 0;

                double halfElemWidth = child.ActualWidth / 2; // center the element width at the actual point

                // With Intersect set, the top margin puts the element at the cursor's Y.
                if (GetIntersect(child))
                {
                    margin = pt.Y; // height halfing 
                }

                // Centres the element on pt.X but clamps it to the edges. For example, with width
                // 40 inside a 200-wide cursor: at pt.X=10 it is pinned left at 0, at pt.X=100 its
                // left margin is 80, and at pt.X=190 (past 180) it is aligned right.
                if (pt.X < halfElemWidth)
                {
                    if (child.HorizontalAlignment != HorizontalAlignment.Left)
                    {
                        child.HorizontalAlignment = HorizontalAlignment.Left;
                    }

                    child.Margin = new Thickness(0, margin, 0, 0);
                }
                else
                {
                    // The second test keeps an element whose right edge already touches the
                    // cursor's right edge (after rounding) aligned right.
                    if (pt.X > (ActualWidth - halfElemWidth) || Math.Round(child.Margin.Left + child.ActualWidth) == Math.Round(ActualWidth))
                    {
                        child.Margin = new Thickness(0, margin, 0, 0);
                        child.HorizontalAlignment = HorizontalAlignment.Right;
                    }
                    else
                    {
                        child.HorizontalAlignment = HorizontalAlignment.Left;
                        child.Margin = new Thickness(pt.X - halfElemWidth, margin, 0, 0);
                    }
                }
            }
        }

        protected override void SetCenterHeight(FrameworkElement child, Point pt)
        {
            if (ParentTrend == null || ParentTrend.PlotArea == null)
            {
                return;
            }

            if (child != null)
            {
                if (!listofHeightElements.Contains(child))
                {
                    listofHeightElements.Add(child);
                    child.SizeChanged += ElementHeight_SizeChanged;
                }

                double halfElemHeight = child.ActualHeight / 2; // center the element height at the actual point

                double margin = 0;

                // With Intersect set, the right margin places the element's right edge at the
                // cursor's X.
                if (GetIntersect(child))
                {
                    margin = ActualWidth - pt.X;
                }

                // The top margin that rests the element on the bottom of the plot area. For
                // example, a plot height of 300 and an element height of 20 give 280.
                double altpoint = ParentTrend.PlotArea.ActualHeight - child.ActualHeight;

                if (pt.Y < halfElemHeight)
                {
                    if (child.VerticalAlignment != VerticalAlignment.Top)
                    {
                        child.VerticalAlignment = VerticalAlignment.Top;
                    }

                    child.Margin = new Thickness(0, 0, margin, 0);
                }
                else
                {
                    // Near the bottom, for example at pt.Y=295 with a 300 plot and a 20 element
                    // (295 > 290), the element is clamped: an intersecting element is aligned to
                    // the bottom, and any other element is top-aligned with the altpoint margin.
                    if (pt.Y > ParentTrend.PlotArea.ActualHeight - halfElemHeight || Math.Round(child.Margin.Top + child.ActualHeight) == Math.Round(ActualHeight))
                    {
                        if (GetIntersect(child))
                        {
                            child.VerticalAlignment = VerticalAlignment.Bottom;

                            child.Margin = new Thickness(0, 0, margin, 0);
                        }
                        else
                        {
                            child.VerticalAlignment = VerticalAlignment.Top;

                            child.Margin = new Thickness(0, altpoint, margin, 0);
                        }
                    }
                    else
                    {
                        child.VerticalAlignment = VerticalAlignment.Top;

                        child.Margin = new Thickness(0, pt.Y - halfElemHeight, margin, 0);
                    }
                }
            }
        }

        public static bool GetIntersect(DependencyObject obj)
        {
            // A null object reads as false rather than throwing.
            return obj != null && (bool)obj.GetValue(IntersectProperty);
        }

        public static void SetIntersect(DependencyObject obj, bool value)
        {
            if (obj != null)
            {
                obj.SetValue(IntersectProperty, value);
            }
        }
    }
}
