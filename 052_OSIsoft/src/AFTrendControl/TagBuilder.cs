/*
 * Builds the display pieces for one trend tag and converts AF trend trace sets into symbol event
 * data. Assigning a Trace creates a single-point Markers shape that copies the trace's marker
 * style and stroke. It also binds the TraceStroke dependency property to the trace's Stroke, so
 * later stroke changes reach the marker and raise a Stroke notification. Stroke falls back to the
 * owning trend's Foreground while no trace is set. The static BuildAFTraceSet copies trace-set
 * metadata, normalises the value range and turns each non-null value into a plotted event.
 * TagBuilderCollection holds builders in an observable list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.DataAccess;
using OSIsoft.PISymbols.Symbols;
using OSIsoft.PISymbols.Utilities;
using OSIsoft.Context.Cog;
using Properties = OSIsoft.PIDataServices.DataAccess.Properties;
using Property = OSIsoft.PIDataServices.DataAccess.Property;

namespace AFTrendControl
{
    public class TagBuilder : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Owning trend, used only for the Foreground fallback in Stroke.
        /// </summary>
        private Trend trend;

        public TagBuilder(Trend trend)
        {
            this.trend = trend;
        }

        public string DisplayName { get; set; }
        /// <summary>
        /// Callback that supplies event data for a requested range, set by whoever creates the
        /// builder.
        /// </summary>
        public Func<Range, SymbolEventDataSet> GetTagData { get; set; }
        public ShaperResult TraceData { get; set; }

        public int Index { get; set; }

        private Trace trace;
        public Trace Trace
        {
            get
            {
                return this.trace;
            }
            set
            {
                this.trace = value;
                // Raised before the marker is rebuilt; DataMarker and Stroke are announced after
                // the new marker is in place.
                this.NotifyPropertyChanged("Trace");
                if (value == null)
                {
                    // With no trace there is no marker, so Stroke reverts to the trend's
                    // Foreground.
                    this.DataMarker = null;
                }
                else
                {

                    this.DataMarker = new Markers() { VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
                    this.DataMarker.Points = new PointCollection(1);
                    this.DataMarker.Points.Add(new Point(3, 3));
                    // Style is copied once here, while the stroke is kept in step by the binding
                    // below.
                    this.DataMarker.Style = this.trace.DataMarkerStyle;
                    this.DataMarker.Stroke = this.trace.Stroke;
                    // Binding the trace's Stroke into TraceStroke makes every later stroke change
                    // run TraceStrokeChanged.
                    BindingOperations.SetBinding(this, TagBuilder.TraceStrokeProperty, new Binding(Trace.StrokeProperty.Name) { Source = this.trace });
                }
                this.NotifyPropertyChanged("DataMarker");
                this.NotifyPropertyChanged("Stroke");
            }
        }

        public static readonly DependencyProperty TraceStrokeProperty =
                DependencyProperty.Register("TraceStroke", typeof(Brush), typeof(TagBuilder),
                new PropertyMetadata(new PropertyChangedCallback(TraceStrokeChanged)));

        /// <summary>
        /// Copies the current trace stroke onto the marker, if one exists, and tells listeners
        /// Stroke changed.
        /// </summary>
        private static void TraceStrokeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TagBuilder tag = obj as TagBuilder;
            if (tag != null)
            {
                if (tag.DataMarker != null)
                {
                    tag.DataMarker.Stroke = tag.trace.Stroke;
                }
                tag.NotifyPropertyChanged("Stroke");
            }
        }

        public Markers DataMarker { get; private set; }
        public Brush Stroke
        {
            get
            {
                if (this.Trace != null)
                    return this.Trace.Stroke;
                return this.trend.Foreground;
            }
        }

        #region AF Support

        /// <summary>
        /// Returns null for a null trace set, and a set with metadata but no events when it has no
        /// values.
        /// </summary>
        public static SymbolEventDataSet BuildAFTraceSet(OSIsoft.AF.UI.Trend.AFTrendTraceSet afTraceSet)
        {
            if (afTraceSet == null)
                return null;

            SymbolEventDataSet traceData = new SymbolEventDataSet();

            traceData.Formatter = DefaultFormatters.GeneralFormatter;

            traceData.SetNameProperties(afTraceSet.ServerName, afTraceSet.TraceIdentifier);

            if (!String.IsNullOrEmpty(afTraceSet.Description))
            {
                traceData.Description = afTraceSet.Description;
            }

            traceData.EngineeringUnits = afTraceSet.EngineeringUnits;
            traceData.DataType = (DataType)afTraceSet.ValueColumnType;

            traceData.IsUpdating = false;
            traceData.MarkersOn = afTraceSet.ShowTraceMarkers;
            traceData.Stepped = afTraceSet.SteppedData;

            // Orders the bounds whatever way round they were given, for example Minimum 100 and
            // Maximum 0 give a range of 0 to 100.
            double minimum = afTraceSet.Minimum < afTraceSet.Maximum ? afTraceSet.Minimum : afTraceSet.Maximum;
            double max = afTraceSet.Minimum > afTraceSet.Maximum ? afTraceSet.Minimum : afTraceSet.Maximum;
            traceData.Minimum = minimum;
            traceData.Maximum = max;

            double startUTC = TimeUtilities.ToUtcSeconds(afTraceSet.StartTime);
            double endUTC = TimeUtilities.ToUtcSeconds(afTraceSet.EndTime);
            // Current time is taken from the local clock at build time.
            double nowUTC = TimeUtilities.ToUtcSeconds(DateTime.Now);

            traceData.StartTime = startUTC;
            traceData.EndTime = endUTC;
            traceData.CurrentTime = nowUTC;

            OSIsoft.AF.UI.Trend.AFTrendTraceValues values = afTraceSet.TraceValues;

            // CompleteDataSet runs only when at least one value was supplied.
            if (values != null && values.Count > 0)
            {
                foreach (OSIsoft.AF.UI.Trend.AFTrendTraceValue afValue in values)
                {
                    // Any exception while converting one value drops that value and moves on to
                    // the next.
                    try
                    {
                        // Null values are skipped and create no event.
                        if (afValue.Value == null)
                            continue;
                        Properties eventProps = new Properties();
                        string displayStr = String.Empty;
                        double time = TimeUtilities.ToUtcSeconds(afValue.Time);
                        eventProps.Add(new Property(100, time));

                        bool neg0NotAllowed = false;
                        object value = null;
                        double plotValue = 0;
                        value = TrendFormatExample.MainPage.GetValue((int)afTraceSet.ValuePropertyType, afValue.Value, out displayStr, ref neg0NotAllowed, afValue.IsGood);
                        // Bad-quality or unconvertible values are forced to 0d, so they plot at
                        // zero.
                        if (value == null || afValue.IsGood == false) value = 0d;


                        // Non-double values are converted to double where AFType allows it,
                        // otherwise the value is left as it is.
                        if (!(value is double))
                        {
                            double dbl = 0;
                            if (AFType.ChangeToDouble(value, out dbl))
                                value = dbl;
                        }

                        plotValue = 0;
                        // Anything still not a double plots at 0; good-quality values and strings
                        // keep a display string, built from the value when GetValue gave none.
                        if ((value is double))
                            plotValue = (double)value;
                        else if (afValue.IsGood || value is string)
                        {
                            if (String.IsNullOrEmpty(displayStr))
                            {
                                displayStr = AFType.ChangeToString(value);
                            }
                            if (displayStr == null) displayStr = String.Empty;
                        }

                        // Good values get all attributes and bad ones get Null, which lets a bad
                        // event be told apart even though it plots at 0.
                        EventAttributes attributes = (afValue.IsGood) ? EventAttributes.All : EventAttributes.Null;
                        EventDataVisual eventData = traceData.CreateEventData(plotValue, displayStr, time, attributes);


                        traceData.Add(eventData);

                    }
                    catch (Exception)
                    {
                    }

                }

                // Passes true only when exactly one value was supplied, counting skipped null
                // values.
                traceData.CompleteDataSet(values.Count == 1);
            }

            return traceData;
        }

        #endregion AF Support

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only if a handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged(String property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }


        #endregion INotifyPropertyChanged Members

        /// <summary>
        /// Returns DisplayName, which is null until it is set.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>
    /// An observable list, so bound views update as builders are added or removed.
    /// </summary>
    public class TagBuilderCollection : ObservableCollection<TagBuilder>
    {
        public TagBuilderCollection() : base() { }
    }

}
