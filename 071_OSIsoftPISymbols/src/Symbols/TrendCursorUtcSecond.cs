/*
 * Tracks the time at which a cursor sits on its parent trend's time scale and shows each trace's
 * value at that time. SetPosition turns the cursor's point into a time through the parent's
 * IndependentCalc. GetCursorUpdatedPosition later turns that stored time back into a point when
 * the scale changes. Items holds one entry per trace of ParentTrend and is rebuilt whenever the
 * parent or its Traces collection changes. After each rebuild or move, UpdateValues refreshes
 * every entry.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.PISymbols.Utilities;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// A trend cursor at a time: it shows each trace's value at that time (Items, one a trace) and
    /// stays at that time when the trend's time scale changes, until the time leaves the scale.
    /// </summary>
    public class TrendCursorUtcSecond : TrendCursor
    {
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
            "Items", typeof(ObservableCollection<TrendCursorValue>), typeof(TrendCursorUtcSecond), new PropertyMetadata(null, OnItemsPropertyChanged));

        public static readonly DependencyProperty TimeProperty = DependencyProperty.Register(
            "Time", typeof(double), typeof(TrendCursorUtcSecond), new PropertyMetadata(double.NaN));

        public TrendCursorUtcSecond(Trend parent)
        {
            DefaultStyleKey = typeof(TrendCursorUtcSecond);
            Items = new ObservableCollection<TrendCursorValue>();
            // Items, the CLR property, and ItemsProperty are separate stores, so the same
            // collection is also written into the dependency property for bindings to read.
            SetValue(ItemsProperty, Items);
            ParentTrend = parent;
        }

        /// <summary>The traces' values at the cursor.</summary>
        public ObservableCollection<TrendCursorValue> Items { get; private set; }

        /// <summary>The cursor's time, in seconds since 1970 UTC (NaN until placed).</summary>
        public double Time
        {
            get { return (double)GetValue(TimeProperty); }
            private set { SetValue(TimeProperty, value); }
        }

        private static void OnItemsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Passes a getter for the CLR Items so the helper can compare the dependency property
            // against the collection this cursor owns.
            Utility.ReadOnlyPropertyChangedHandler<TrendCursorUtcSecond>(obj, ItemsProperty, () => ((TrendCursorUtcSecond)obj).Items, "Items");
        }

        public override Trend ParentTrend
        {
            get { return base.ParentTrend; }
            set
            {
                // Unsubscribes from the old trend first, so its trace changes no longer rebuild
                // this cursor's Items.
                if (base.ParentTrend != null)
                {
                    base.ParentTrend.Traces.CollectionChanged -= ParentTrendTraces_CollectionChanged;
                }

                base.ParentTrend = value;
                // Runs before resubscribing; with a null parent it leaves Items empty.
                ResetItems();
                if (base.ParentTrend != null)
                {
                    base.ParentTrend.Traces.CollectionChanged += ParentTrendTraces_CollectionChanged;
                }
            }
        }

        private void ParentTrendTraces_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset rebuilds the whole list, so every earlier EventData is
            // dropped and read again.
            ResetItems();
            UpdateValues();
        }

        private void ResetItems()
        {
            Items.Clear();
            if (ParentTrend != null)
            {
                foreach (Trace trace in ParentTrend.Traces)
                {
                    Items.Add(new TrendCursorValue { Trace = trace });
                }
            }
        }

        /// <summary>Places the cursor and reads each trace's value at the new time.</summary>
        public override void SetPosition(Point pt)
        {
            base.SetPosition(pt);
            double position = AlongTime(CursorPosition);
            ScaleCalc calc = ParentTrend != null ? ParentTrend.IndependentCalc : null;
            // Time becomes NaN when there is no parent, no calc or no valid data range; IsValid
            // then returns false and UpdateValues collapses every item.
            Time = calc != null && calc.ActualDataRangeValid ? calc.GetDataValueFromScalePosition(position) : double.NaN;
            UpdateValues();
        }

        /// <summary>
        /// Moves the cursor to where its time now lies on the time scale; false (remove the cursor)
        /// when the time is no longer on the scale.
        /// </summary>
        public override bool GetCursorUpdatedPosition(ScaleCalc independentScaleCalc)
        {
            if (independentScaleCalc == null || double.IsNaN(Time))
            {
                // An unplaced cursor, or a missing scale, keeps the cursor unchanged rather than
                // removing it.
                return true;
            }

            double position = independentScaleCalc.GetScalePosition(Time);
            // With ScaleLength 500, a time that maps to 620 returns false, while one that maps to
            // 250 moves the cursor there.
            if (double.IsNaN(position) || position < 0 || position > independentScaleCalc.ScaleLength)
            {
                return false;
            }

            double time = Time;
            // Only the coordinate along the time axis changes; the other one is kept.
            Point point = Orientation == Orientation.Horizontal ? new Point(position, CursorPosition.Y) : new Point(CursorPosition.X, position);
            // Calls base.SetPosition, not this class's override, so the time is not recomputed
            // from the new pixel position.
            base.SetPosition(point);
            // Writes the saved value back so Time stays exactly the stored time.
            Time = time;
            UpdateValues();
            return true;
        }

        public override bool IsValid()
        {
            return !double.IsNaN(Time);
        }

        private double AlongTime(Point point)
        {
            return Orientation == Orientation.Horizontal ? point.X : point.Y;
        }

        private void UpdateValues()
        {
            double position = AlongTime(CursorPosition);
            foreach (TrendCursorValue item in Items)
            {
                if (item.Trace != null && item.Trace.TraceDataResults != null && item.Trace.TraceDataResults.EventDataSet != null
                    && item.Trace.xScale != null && !double.IsNaN(Time))
                {
                    // DetermineValue is given the pixel position along the time axis, not Time
                    // itself.
                    item.EventData = item.Trace.DetermineValue(position);
                    item.ItemVisibility = Visibility.Visible;
                }
                else
                {
                    // The value is cleared and hidden when the trace has no data set or x scale,
                    // or when the cursor has no time.
                    item.EventData = null;
                    item.ItemVisibility = Visibility.Collapsed;
                }
            }
        }
    }
}
