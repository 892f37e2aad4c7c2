/*
 * Hosts a trend chart in a WPF user control and feeds it one ShaperResult per AF trace set.
 * AddTrace converts each AFTrendTraceSet into a ShaperResult whose DatasourceId ("Sinusoid{n}_DS")
 * is also the key of mIndexedQueryResultToAFTraceSet. Trace defs, tooltips and stepped-data checks
 * use that key to find the source set from the datasource id the chart reports. InternalLoadTraces
 * pushes QueryResults into the shaper's results in one transaction. SetScalesOnTraceDefs then
 * rebuilds the trace defs, with either one shared scale or one scale per trace. Formatting setters
 * copy their value onto the trend and call RefreshTrendDisplay, which does nothing until Load
 * enables regeneration; mouse moves build one tooltip covering every trace under the pointer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Trend;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.Context.Cog;
using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.DataAccess;
using OSIsoft.PISymbols.SymbolsLite;
using OSIsoft.PISymbols.Symbols;
using OSIsoft.PISymbols.Utilities;

using System.Windows.Media;

namespace TrendFormatExample
{
    public partial class MainPage : UserControl, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Used as both Minimum and Maximum of every dependent scale that SetScalesOnTraceDefs and
        /// AddMultisscaleTraceDefs build. The constructor sets it to Autorange.
        /// </summary>
        private Scale.ScaleRange ScaleMinMax;
        private const string TagName_Format = "Sinusoid{0}";
        /// <summary>
        /// Format for each ShaperResult's DatasourceId, filled with the QueryResults count at the
        /// moment the trace is added, so the first trace gets "Sinusoid0_DS". The same string is
        /// the map key for the AF trace set and the Pattern of its TraceDef.
        /// </summary>
        private const string DataSourceID_Format = "Sinusoid{0}_DS";
        /// <summary>
        /// The constructor builds each of these templates with a delegate that assigns one of the
        /// three Trend styles to a trend passed to it.
        /// </summary>
        private TrendTemplate mHorizontal;
        private TrendTemplate mVerticalUp;
        private TrendTemplate mVerticalDown;
        private TrendTemplate mLastTemplateLoaded;
        private OSIsoft.AF.UI.Trend.AFTrend mAFTrend;
        /// <summary>
        /// While true, RefreshTrendDisplay returns at once, so callers can batch property changes
        /// and then call RefreshTrendDisplayNow.
        /// </summary>
        private bool mDelayRegeneration;
        /// <summary>
        /// The tooltip's MaxWidth and MaxHeight, captured when it is first created.
        /// mTrend_MouseMove restores them after it has zeroed them to hide an empty tooltip.
        /// </summary>
        private double mInitialMaxToolTipWidth;
        private double mInitialMaxToolTipHeight;
        /// <summary>
        /// Set to UtcNow every time mTrend_MouseMove opens the tooltip.
        /// </summary>
        private DateTime mLastTooltipShownTime;
        /// <summary>
        /// Created once by AddShaper and reattached to the trend whenever the trend has no shaper.
        /// </summary>
        private TrendDataShaper mShaper;
        private string mTheFontFamily;
        private int mTheFontSize;
        private string mFontColor;
        private string mTheFontStretch;
        /// <summary>
        /// Set when QueryResults is added to or cleared. SetScalesOnTraceDefs reads it to decide
        /// whether the trace defs must be rebuilt, and resets it.
        /// </summary>
        private bool mQueryResultsChanged;
        /// <summary>
        /// The IsSingleScale value the current trace defs were built with. SetScalesOnTraceDefs
        /// compares it with IsSingleScale to detect a mode change.
        /// </summary>
        private bool mInitialSingleScale;
        /// <summary>
        /// Set by LoadTrendProperties. Until then SetScalesOnTraceDefs returns without building any
        /// defs.
        /// </summary>
        private bool mLoadedTrendProperties;
        /// <summary>
        /// The initializer value is overridden by the constructor. Load sets it to true after
        /// InitializeComponent; RefreshTrendDisplay attaches and fires the shaper only while it is
        /// true.
        /// </summary>
        private bool okToRegenerateTrend = true;
        private string mXAMLSourceText = string.Empty;
        #endregion Fields

        /// <summary>
        /// Clears okToRegenerateTrend so that RefreshTrendDisplay stays inert until Load has built
        /// the UI.
        /// </summary>
        public MainPage()
        {
            QueryResults = new List<ShaperResult>();
            okToRegenerateTrend = false;
            mHorizontal = new TrendTemplate() { Name = "Horizontal", AssignStyle = trend => trend.Style = Trend.HorizontalTrend };
            mVerticalUp = new TrendTemplate() { Name = "Vertical - time up", AssignStyle = trend => trend.Style = Trend.VerticalTrendTimeUp };
            mVerticalDown = new TrendTemplate() { Name = "Vertical - time time down", AssignStyle = trend => trend.Style = Trend.VerticalTrendTimeDown };
            ScaleMinMax = Scale.ScaleRange.Autorange;
        }

        /// <summary>
        /// Converts a DateTime into the seconds value used by the trend's time ranges, through
        /// TimeUtilities.ToUtcSeconds.
        /// </summary>
        internal static double FromDateTime(DateTime dt)
        {
            return OSIsoft.Context.Cog.TimeUtilities.ToUtcSeconds(dt);
        }

        internal OSIsoft.AF.UI.Trend.AFTrend AFTrend
        {
            get
            {
                return mAFTrend;
            }
            set
            {
                mAFTrend = value;
            }
        }

        /// <summary>
        /// Converts a raw value into the CLR type that a numeric descriptor expects. CLR enums and
        /// AFEnumerationValue return their integer, set isEnum, and put the member name in
        /// theString. For any other input, string input is copied into theString before the
        /// descriptor switch picks a conversion. Listed descriptors either parse to double or int,
        /// collapse to 0/1, parse to a library enum, become text, or pass through. Unlisted
        /// descriptors below 10000 throw; from 10000 up, the thousands band chooses the conversion.
        /// For example, descriptor 21500 with "7" returns int 7.
        /// </summary>
        public static object GetValue(int Descriptor, object value, out string theString, ref bool isEnum, bool isGood)
        {
            isEnum = false;
            theString = string.Empty;
            // Checked before any GetType or ToString call on the value, so a null value is
            // rejected for every descriptor.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            object result = value;
            if (value.GetType().IsEnum)
            {
                isEnum = true;
                // Convert.ToInt32 on a boxed enum yields its underlying number; InvariantCulture
                // keeps the result independent of the user's locale.
                result = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                theString = AFTrendControl.AFType.ChangeToString(value);
                // ChangeToString may return null. It is replaced with an empty string so callers
                // on this path get a non-null name.
                if (theString == null)
                {
                    theString = string.Empty;
                }
                return result;
            }
            if (value is AFEnumerationValue)
            {
                isEnum = true;
                AFEnumerationValue enumerationValue = value as AFEnumerationValue;
                theString = enumerationValue.Name;
                return enumerationValue.Value;
            }
            // theString keeps the original text even when the switch below goes on to parse the
            // value into a number.
            if (value is string)
            {
                theString = value as string;
            }

            switch (Descriptor)
            {
                case 5:
                case 6:
                case 18:
                case 20:
                case 32:
                case 67:
                case 71:
                case 72:
                case 76:
                case 87:
                case 93:
                case 98:
                case 99:
                case 100:
                    // Doubles are returned as they are. Any other type is parsed from its ToString
                    // with the current culture, so non-numeric text throws FormatException here.
                    if (value is double)
                    {
                        return value;
                    }
                    return double.Parse(value.ToString());
                case 4:
                case 11:
                case 23:
                case 24:
                case 25:
                case 58:
                case 68:
                case 70:
                case 73:
                case 75:
                case 77:
                case 85:
                case 101:
                case 10004:
                    // ToBinaryValue reduces the value to int 0 or 1, so true, 1, 5 and "True" all
                    // become 1.
                    return ToBinaryValue(value);
                case 31:
                    return ToEnumValue<OSIsoft.PIDataServices.DataAccess.QueryType>(value);
                case 9:
                    return ToEnumValue<OSIsoft.PIDataServices.DataAccess.DataType>(value);
                case 102:
                    return ToEnumValue<OSIsoft.PIDataServices.DataAccess.CompValueType>(value);
                case 69:
                    return ToEnumValue<OSIsoft.PIDataServices.DataAccess.MergeType>(value);
                case 83:
                    return ToEnumValue<OSIsoft.PIDataServices.DataAccess.CalculationBasis>(value);
                case 97:
                    return ToEnumValue<OSIsoft.PIDataServices.DataAccess.ArcValueType>(value);
                case 16:
                case 21:
                case 27:
                case 29:
                case 94:
                case 96:
                case 10007:
                    // Ints are returned as they are. Other input must be integer text, so "2.5" or
                    // "abc" makes int.Parse throw.
                    if (value is int)
                    {
                        return value;
                    }
                    return int.Parse(value.ToString());
                case 13:
                case 14:
                case 80:
                    // Leading and trailing whitespace is removed, so " abc " becomes "abc".
                    return value.ToString().Trim();
                case 8:
                case 12:
                case 17:
                case 22:
                case 28:
                case 30:
                case 35:
                case 60:
                case 61:
                case 81:
                case 82:
                case 86:
                case 88:
                case 89:
                case 90:
                case 91:
                case 92:
                case 95:
                case 10000:
                    return value.ToString();
                case 1:
                case 2:
                case 10001:
                    // Numeric text becomes a double and other text is returned unchanged: "3.5"
                    // gives 3.5, while "abc" stays "abc". Non-string input must already be a
                    // double or parse as one.
                    if (value is string)
                    {
                        double number;
                        if (double.TryParse((string)value, out number))
                        {
                            return number;
                        }
                        return value;
                    }
                    if (value is double)
                    {
                        return value;
                    }
                    return double.Parse(value.ToString());
                case 22010:
                case 22011:
                    // Strings and doubles pass through unchanged. Any other type is reduced to its
                    // text, so int 4 becomes "4".
                    if (value is string || value is double)
                    {
                        return value;
                    }
                    return value.ToString();
                case 10:
                case 59:
                case 26:
                    // These descriptors return the input object unchanged, with no type check.
                    return value;
                default:
                    // Reached only for descriptors not listed above, so the bands below never
                    // apply to a listed code. 10000–20999 gives text, 21000–21999 int, 22000–22999
                    // double, 23000–23999 a 0/1 flag, 24000–24999 text, 25000–25999 decimal, and
                    // exactly 26000 a Guid.
                    if (Descriptor < 10000)
                    {
                        throw new ArgumentException("Descriptor");
                    }
                    if (Descriptor < 21000)
                    {
                        result = Convert.ToString(value);
                    }
                    else if (Descriptor < 22000)
                    {
                        result = Convert.ToInt32(value);
                    }
                    else if (Descriptor < 23000)
                    {
                        // Good values are converted to double. A bad value is kept only if it is
                        // already a double; otherwise it becomes 0, so text such as an error name
                        // never reaches the double path.
                        if (isGood)
                        {
                            result = Convert.ToDouble(value);
                        }
                        else if (value is double)
                        {
                            result = value;
                        }
                        else
                        {
                            result = 0d;
                        }
                    }
                    else if (Descriptor < 24000)
                    {
                        result = ToBinaryValue(value);
                    }
                    else if (Descriptor < 25000)
                    {
                        result = Convert.ToString(value);
                    }
                    else if (Descriptor < 26000)
                    {
                        result = Convert.ToDecimal(value);
                    }
                    else if (Descriptor == 26000)
                    {
                        if (value is Guid)
                        {
                            result = value;
                        }
                        else
                        {
                            result = new Guid(value.ToString());
                        }
                    }
                    return result;
            }
        }

        /// <summary>
        /// Tries the conversions in order: the value is already T, a boxed int, integer text, then
        /// a case-insensitive member name. Enum.ToObject does not check that the number is defined,
        /// so the text "3" gives (T)3 even with no such member. Unknown names make Enum.Parse throw
        /// ArgumentException.
        /// </summary>
        private static object ToEnumValue<T>(object value) where T : struct
        {
            if (value is T)
            {
                return value;
            }
            if (value is int)
            {
                return Enum.ToObject(typeof(T), value);
            }
            string text = value.ToString();
            int number;
            if (int.TryParse(text, out number))
            {
                return Enum.ToObject(typeof(T), number);
            }
            return Enum.Parse(typeof(T), text, true);
        }

        /// <summary>
        /// Reduces a value to 1 or 0 by testing, in order, bool, int, text that bool.TryParse
        /// accepts (case-insensitive "true"/"false"), and finally Convert.ToInt32 with the current
        /// culture. For example, "false" gives 0, 5 gives 1, and "7" gives 1. Text that is neither
        /// boolean nor an integer throws from Convert.ToInt32.
        /// </summary>
        private static object ToBinaryValue(object value)
        {
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            if (value is int)
            {
                return (int)value == 0 ? 0 : 1;
            }
            bool flag;
            if (bool.TryParse(value.ToString(), out flag))
            {
                return flag ? 1 : 0;
            }
            return Convert.ToInt32(value, CultureInfo.CurrentCulture) == 0 ? 0 : 1;
        }

        /// <summary>
        /// Returns a range from the default times alone when there is no trend or no independent
        /// scale. Otherwise the range also carries that scale's current minimum and maximum, so a
        /// zoomed chart reports its visible span.
        /// </summary>
        public TrendRange ZoomRange(DateTime defaultStartTime, DateTime defaultEndTime)
        {
            TrendRange range = new TrendRange(defaultStartTime, defaultEndTime);
            if (mTrend == null)
            {
                return range;
            }
            Scale scale = mTrend.IndependentRangeScale;
            if (scale == null)
            {
                return range;
            }
            range = new TrendRange(scale.MinimumValue, scale.MaximumValue, defaultStartTime, defaultEndTime);
            return range;
        }

        /// <summary>
        /// Uses the current QueryResults count as the index, so new traces continue the id
        /// numbering. After ClearTraces the numbering restarts at 0 and AddTraceSet overwrites the
        /// map entry stored under the same id. With loadTraces false the result is only queued; the
        /// chart sees it after LoadTraces, Load or RefreshTrendDisplayNow.
        /// </summary>
        public void AddTrace(AFTrendTraceSet afTraceSet, bool loadTraces)
        {
            if (afTraceSet == null)
            {
                return;
            }
            int index = QueryResults.Count;
            SymbolEventDataSet symbolEventDataSet = AFTrendControl.TagBuilder.BuildAFTraceSet(afTraceSet);
            AddTraceSet(index, symbolEventDataSet, afTraceSet);
            if (loadTraces)
            {
                InternalLoadTraces();
            }
        }

        /// <summary>
        /// Changes every def whose mapped AF trace set has this identifier, so duplicate
        /// identifiers are all toggled together. The comparison is ordinal and case-sensitive.
        /// Showing a trace restores its value column from LegendShowValue rather than forcing it
        /// on.
        /// </summary>
        public void SetTraceVisibility(string traceIdentifier, bool visible)
        {
            if (mTrend == null)
            {
                return;
            }
            TraceDefs defs = mTrend.TraceDefs;
            if (defs == null || defs.Count <= 0)
            {
                return;
            }
            foreach (TraceDef def in defs)
            {
                // A def's Pattern is the result's DatasourceId, so the identifier is found on the
                // AF trace set mapped to it.
                AFTrendTraceSet mappedSet = (def != null) ? GetMappedAFTraceSet(def.Pattern) : null;
                if (mappedSet != null && string.Equals(mappedSet.TraceIdentifier, traceIdentifier))
                {
                    if (visible)
                    {
                        def.ShowDataMarkers = true;
                        def.ShowTrace = true;
                        def.ShowValue = LegendShowValue;
                    }
                    else
                    {
                        def.ShowDataMarkers = false;
                        def.ShowTrace = false;
                        def.ShowValue = false;
                    }
                }
            }
            // Runs even when no def matched, so the trend is redrawn either way.
            ApplyTraceDefs(defs);
        }

        /// <summary>
        /// The index is a position in the trend's TraceDefs. SetScalesOnTraceDefs builds those in
        /// QueryResults order but skips null results. Indexes out of range are ignored with no
        /// error.
        /// </summary>
        public void SetTraceVisibility(int index, bool visible)
        {
            if (mTrend == null)
            {
                return;
            }
            TraceDefs defs = mTrend.TraceDefs;
            if (defs == null || defs.Count <= 0)
            {
                return;
            }
            if (index < 0 || index >= defs.Count)
            {
                return;
            }
            TraceDef def = defs[index];
            if (def == null)
            {
                return;
            }
            if (visible)
            {
                def.ShowDataMarkers = true;
                def.ShowTrace = true;
                def.ShowValue = LegendShowValue;
            }
            else
            {
                def.ShowDataMarkers = false;
                def.ShowTrace = false;
                def.ShowValue = false;
            }
            ApplyTraceDefs(defs);
        }

        /// <summary>
        /// Writes the edited defs back to the trend and forces a redraw. The empty collection is
        /// assigned first so the property changes value twice; the trend therefore sees a new
        /// assignment even though defs is the instance it already holds.
        /// </summary>
        private void ApplyTraceDefs(TraceDefs defs)
        {
            mTrend.TraceDefs = new TraceDefs();
            mTrend.TraceDefs = defs;
            // UpdateTheTraces is only reachable when the defs are AFTraceDefs, which is the type
            // SetScalesOnTraceDefs builds.
            AFTraceDefs afDefs = defs as AFTraceDefs;
            if (afDefs != null)
            {
                afDefs.UpdateTheTraces();
            }
            // Firing the completion and shaper events makes the display redraw with the changed
            // visibility; with no shaper attached yet there is nothing to redraw.
            if (mTrend.Shaper != null)
            {
                mTrend.Shaper.Results.FireUpdatesCompleteEvent();
                mTrend.Shaper.FireEvents();
            }
        }

        /// <summary>
        /// Traces are loaded and formatting notifications raised while okToRegenerateTrend is still
        /// false, so those calls do not attach a shaper. InitializeComponent then builds the UI,
        /// regeneration is enabled, and the final refresh attaches the shaper and fires its events.
        /// </summary>
        public void Load()
        {
            InternalLoadTraces();
            ResetFormatting();
            InitializeComponent();
            okToRegenerateTrend = true;
            RefreshTrendDisplay();
        }

        #region Indirect Property Change Notify
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for bindings on this control, and does nothing when there are no
        /// subscribers.
        /// </summary>
        public void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Tells bound UI to re-read each formatting property, then refreshes the chart once at the
        /// end.
        /// </summary>
        private void NotifyDisplayOfReset()
        {
            NotifyPropertyChanged("TagNames");
            NotifyPropertyChanged("ShowGridlines");
            NotifyPropertyChanged("ShowTrendTitle");
            NotifyPropertyChanged("TrendTitle");
            NotifyPropertyChanged("LegendShowCorrelationCoefficient");
            NotifyPropertyChanged("LegendShowDescription");
            NotifyPropertyChanged("LegendShowEngUnit");
            NotifyPropertyChanged("LegendShowServerName");
            NotifyPropertyChanged("LegendShowTagName");
            NotifyPropertyChanged("LegendShowValue");
            NotifyPropertyChanged("IsSingleScale");
            RefreshTrendDisplay();
        }
        #endregion

        #region LoadTrends
        /// <summary>
        /// Clearing this flag does not redraw anything by itself; a caller has to follow it with
        /// RefreshTrendDisplayNow.
        /// </summary>
        internal bool DelayRegeneration
        {
            get { return mDelayRegeneration; }
            set { mDelayRegeneration = value; }
        }
        
        /// <summary>
        /// Does nothing when there are no results or no trend. When the trend's ItemsSource is
        /// missing or its count differs from QueryResults (for example after AddTrace with
        /// loadTraces false), it reloads every trace. Otherwise it only redraws. Both paths pass
        /// through RefreshTrendDisplay, so DelayRegeneration still applies.
        /// </summary>
        internal void RefreshTrendDisplayNow()
        {
            if (QueryResults == null || QueryResults.Count <= 0)
            {
                return;
            }
            if (mTrend == null)
            {
                return;
            }
            if (mTrend.ItemsSource == null || mTrend.ItemsSource.Count != QueryResults.Count)
            {
                InternalLoadTraces();
                return;
            }
            RefreshTrendDisplay();
        }
        /// <summary>
        /// Every formatting setter ends here. AddShaper attaches the shaper only if none is
        /// present; firing the completion and shaper events then makes the trend redraw with its
        /// current properties.
        /// </summary>
        private void RefreshTrendDisplay()
        {
            if (DelayRegeneration)
            {
                return;
            }
            if (okToRegenerateTrend)
            {
                AddShaper();
                if (mTrend != null && mTrend.Shaper != null)
                {
                    mTrend.Shaper.Results.FireUpdatesCompleteEvent();
                    mTrend.Shaper.FireEvents();
                }
            }
        }
        private void ResetFormatting()
        {
            NotifyDisplayOfReset();
        }
        #endregion LoadTrends

        #region OnEventMethods
        /// <summary>
        /// Closes and detaches the tooltip when the trend leaves the visual tree so it cannot stay
        /// open over other windows. Any exception is swallowed because the control is going away.
        /// </summary>
        private void mTrend_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                OSIsoft.PISymbols.Utilities.ToolTip tooltip = this.mTrend.ToolTip as OSIsoft.PISymbols.Utilities.ToolTip;
                if (tooltip != null)
                {
                    tooltip.IsOpen = false;
                    this.mTrend.ToolTip = null;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Shows the exception text, or "Unknown Error" when there is none, in ErrorMessage and
        /// collapses the panel that would have held the trend.
        /// </summary>
        private void HandleTrendCreationError(Panel trendParent, System.Exception exceptionIn)
        {
            ErrorMessage.Visibility = Visibility.Visible;
            if (exceptionIn == null)
            {
                ErrorMessage.Text = "Unknown Error";
            }
            else
            {
                ErrorMessage.Text = exceptionIn.Message;
            }
            if (trendParent != null)
            {
                trendParent.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Selection changes in formatting controls simply redraw the trend with the current
        /// property values.
        /// </summary>
        private void OnUISelectionFormattingChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshTrendDisplay();
        }

        private void OnUIFormattingChanged(object sender, RoutedEventArgs e)
        {
            RefreshTrendDisplay();
        }
        #endregion OnEventMethods
        #region OnToolTip
        
        private int GetIndex(Point position, Trace trace)
        {
            if (trace == null || trace.TraceDataResults == null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Creates the tooltip once and attaches it to the trend. The one-hour initial delay keeps
        /// the tooltip service's own hover timing from opening it, because mTrend_MouseMove opens
        /// it by setting IsOpen. MaxHeight and MaxWidth are saved here because the mouse handler
        /// zeroes them while no trace is under the pointer.
        /// </summary>
        private void InitializeTooltip()
        {
            if (mToolTip == null)
            {
                this.mTrend.GetValue(OSIsoft.PISymbols.Utilities.ToolTipService.ToolTipProperty);
                mToolTip = new OSIsoft.PISymbols.Utilities.ToolTip();
                mTrend.ToolTip = mToolTip;
                mToolTip.IsOpen = false;
                mToolTip.Content = string.Empty;
                mToolTip.InitialDelay = new Duration(new TimeSpan(1, 0, 0));
                mInitialMaxToolTipHeight = mToolTip.MaxHeight;
                mInitialMaxToolTipWidth = mToolTip.MaxWidth;
            }
        }

        /// <summary>
        /// Treats the pointer as on the trace when its Y value and the trace's value at that X
        /// differ by less than 1% of the trace's dependent scale RangeValue, or by less than 0.25
        /// when there is no scale. For example, a RangeValue of 200 gives a threshold of 2, so a
        /// pointer at 51 against a trace value of 50 counts as on the trace.
        /// </summary>
        private bool OnTrace(Trend trend, Trace trace, double firstValue, double secondValue)
        {
            if (trend == null)
            {
                return false;
            }
            if (trace == null)
            {
                return false;
            }

            Scale traceDependentRange = trace.GetDependentRangeScale(trend.DependentRangeScale);
            double minDistanceFromValue = 0.25;
            if (traceDependentRange != null)
            {
                minDistanceFromValue = traceDependentRange.RangeValue * 0.01;
            }
            return (Math.Abs(firstValue - secondValue) < minDistanceFromValue);
        }

        /// <summary>
        /// Returns the display value and time for this trace from the first matching item of the
        /// active cursor. It returns false with an empty value and time 0 when the cursor has no
        /// items, no item matches, or the event data is not an EventDataVisual.
        /// </summary>
        private bool FindTrace(TrendCursorUtcSecond cursor, Trace trace, out string displayValue, out double time)
        {
            displayValue = string.Empty;
            time = 0;
            if (cursor == null)
            {
                return false;
            }
            if (cursor.Items == null || cursor.Items.Count <= 0)
            {
                return false;
            }
            if (trace == null)
            {
                return false;
            }
            OSIsoft.PIDataServices.DataAccess.EventData data = null;
            foreach (TrendCursorValue item in cursor.Items)
            {
                if (item != null)
                {
                    if (trace.Equals(item.Trace))
                    {
                        data = item.EventData;
                        break;
                    }
                }
            }

            if (data == null)
            {
                return false;
            }

            OSIsoft.PISymbols.DataAccess.EventDataVisual valueEvent = data as OSIsoft.PISymbols.DataAccess.EventDataVisual;
            if (valueEvent == null)
            {
                return false;
            }

            displayValue = valueEvent.DisplayValue;
            time = valueEvent.Time;
            return true;
        }

        /// <summary>
        /// Builds one tooltip for every trace whose plot area contains the pointer and whose line
        /// is near it.
        /// </summary>
        private void mTrend_MouseMove(object sender, MouseEventArgs e)
        {
            // Check pre-requisites
            if (mTrend == null || !this.ShowToolTip())
            {
                return;
            }

            // Try-catch here so that we can clear the tooltip in case it itself throws an exception.
            try
            {
                StringBuilder sb = new StringBuilder();

                Trend coreTrend = this.mTrend;

                // Iterate over the traces and add information about each one to the tooltip.
                bool atLeastOneTrace = false;
                foreach (Trace trace in this.mTrend.Traces)
                {
                    if ((trace != null) && (trace.PlotArea != null))
                    {
                        try
                        {
                            Point scalePosition = e.GetPosition(trace.PlotArea);
                            // Positions are relative to each trace's own plot area, so pointers
                            // outside it on either axis skip that trace.
                            if (scalePosition.X < 0 || scalePosition.X > trace.PlotArea.ActualWidth)
                            {
                                continue;
                            }
                            if (scalePosition.Y < 0 || scalePosition.Y > trace.PlotArea.ActualHeight)
                            {
                                continue;
                            }
                            // Converts the pointer's Y into a data value and reads the trace's
                            // value at the pointer's X, so OnTrace can compare the two in data
                            // units.
                            double yValue = trace.GetDataValueFromYScalePosition(scalePosition.Y);
                            OSIsoft.PISymbols.DataAccess.EventDataVisual eventData = trace.DetermineValue(scalePosition.X);
                            if (!this.OnTrace(coreTrend, trace, yValue, eventData.Value))
                            {
                                // On a stepped trace the vertical riser has no value matching the
                                // pointer. IsOnVertical accepts the pointer when it lies within
                                // the jump and supplies the value to the right of it instead.
                                if (this.IsStepped(trace))
                                {
                                    OSIsoft.PISymbols.DataAccess.EventDataVisual scalePositionRight;
                                    if (!IsOnVertical(trace, scalePosition, yValue, out scalePositionRight))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        eventData = scalePositionRight;
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            string displayValue = null;
                            double time = 0.0;
                            // Prefers the active cursor's value and time for this trace. When
                            // there is no cursor, no match or an empty value, it falls back to the
                            // time and value at the pointer's X.
                            TrendCursorUtcSecond cursor = this.mTrend.TrendCursors.ActiveTrendCursor as TrendCursorUtcSecond;
                            string toolTip = string.Empty;
                            string valueUOM = string.Empty;
                            // Fills toolTip with the trace description and valueUOM with its unit
                            // abbreviation, each empty when no source supplies one.
                            string traceName = this.GetTraceName(trace, ref toolTip, ref valueUOM);
                            if (cursor == null || !this.FindTrace(cursor, trace, out displayValue, out time) || string.IsNullOrEmpty(displayValue))
                            {
                                time = trace.GetDataValueFromXScalePosition(scalePosition.X);
                                displayValue = eventData.DisplayValue;
                            }

                            // Separate the information of this trace from the previous one.
                            if (sb.Length > 0)
                            {
                                sb.AppendLine();
                            }
                            // The trace's numeric time is wrapped in an AFTime so the time format
                            // resource can render it.
                            AFTime afTime = new AFTime(time);

                            // Add the name of the trace.
                            if (!string.IsNullOrEmpty(traceName))
                            {
                                sb.Append(traceName);
                                sb.AppendLine();
                            }
                            
                            // Add the value, with or without UOM.
                            if (string.IsNullOrEmpty(valueUOM))
                            {
                                sb.Append("  ");
                                sb.AppendFormat(OSIsoft.AF.UI.Trend.Properties.Resources.FMT_Value, displayValue);
                                sb.AppendLine();
                            }
                            else
                            {
                                sb.Append("  ");
                                sb.AppendFormat(OSIsoft.AF.UI.Trend.Properties.Resources.FMT_ValueWithUOM, displayValue, valueUOM);
                                sb.AppendLine();
                            }

                            // Add the time.
                            sb.Append("  ");
                            sb.AppendFormat(OSIsoft.AF.UI.Trend.Properties.Resources.FMT_Time, afTime);

                            // If the tooltip exists, add the tooltip.
                            if (!string.IsNullOrEmpty(toolTip))
                            {
                                sb.AppendLine();
                                sb.Append("  ");
                                sb.AppendFormat(toolTip);
                            }
                            atLeastOneTrace = true;
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
                // Display a single tooltip with the information of all traces.
                if (sb.Length > 0)
                {
                    if (mToolTip == null)
                    {
                        InitializeTooltip();
                    }
                    if (mToolTip == null)
                    {
                        return;
                    }

                    string toolTipContent = sb.ToString();
                    mToolTip.Content = toolTipContent;

                    // Force tooltip to initially pop up near the mouse, since it gets displayed far away currently
                    mToolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
                }

                // Turn off the tooltip and clear the content when no trace is under the mouse.
                if (mToolTip == null)
                {
                    return;
                }
                if (!atLeastOneTrace)
                {
                    mToolTip.IsOpen = false;
                    mToolTip.Content = (string.Empty);
                    // Zero maximum sizes keep an empty tooltip from showing even if something
                    // reopens it.
                    mToolTip.MaxHeight = 0;
                    mToolTip.MaxWidth = 0;
                }
                else
                {
                    mToolTip.MaxHeight = mInitialMaxToolTipHeight;
                    mToolTip.MaxWidth = mInitialMaxToolTipWidth;
                }
                if (atLeastOneTrace)
                {
                    // Closing and reopening places the popup again at the current pointer, because
                    // Placement is Mouse.
                    mToolTip.IsOpen = false;
                    mLastTooltipShownTime = DateTime.UtcNow;
                    mToolTip.IsOpen = true;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in building the tooltip is shown as the exception message in the
                // tooltip itself.
                if (mToolTip != null)
                {
                    mToolTip.Content = ex.Message;
                    mToolTip.IsOpen = false;
                    mToolTip.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Samples the trace one unit left and right of the pointer's X. A difference of at least 1
        /// in data value counts as a step, and the pointer's Y value must then lie between the two
        /// samples. For example, left 10, right 20 and yValue 15 returns true with the right-hand
        /// event; yValue 25 returns false. Differences under 1 return false whatever the scale.
        /// </summary>
        private static bool IsOnVertical(Trace trace, Point position, double yValue, out OSIsoft.PISymbols.DataAccess.EventDataVisual scalePositionRight)
        {
            bool stairStep = false;
            OSIsoft.PISymbols.DataAccess.EventDataVisual scalePositionOfLeft = trace.DetermineValue(position.X - 1);
            scalePositionRight = trace.DetermineValue(position.X + 1);
            stairStep = (Math.Abs(scalePositionOfLeft.Value - scalePositionRight.Value) >= 1);
            if (stairStep)
            {
                double lowerValue = 0.0;
                double higherValue = 0.0;
                if (scalePositionOfLeft.Value < scalePositionRight.Value)
                {
                    lowerValue = scalePositionOfLeft.Value;
                    higherValue = scalePositionRight.Value;
                }
                else
                {
                    lowerValue = scalePositionRight.Value;
                    higherValue = scalePositionOfLeft.Value;
                }

                // check that the point is within the range of the step
                if (yValue < lowerValue)
                {
                    return false;
                }
                if (yValue > higherValue)
                {
                    return false;
                }
            }

            return stairStep;
        }

        /// <summary>
        /// Uses SteppedData from the AF trace set mapped to this trace's datasource id. Traces
        /// without a mapping are treated as not stepped.
        /// </summary>
        private bool IsStepped(Trace trace)
        {
            if (trace == null)
            {
                return false;
            }
            if (trace.TraceDataResults == null)
            {
                return false;
            }

            OSIsoft.AF.UI.Trend.AFTrendTraceSet mappedSet = this.GetMappedAFTraceSet(trace.TraceDataResults.DatasourceId);
            if (mappedSet == null)
            {
                return false;
            }

            return mappedSet.SteppedData;
        }

        /// <summary>
        /// The description and unit come back through the ref parameters, while the name is the
        /// return value.
        /// </summary>
        private string GetTraceName(Trace trace, ref string description, ref string UOMName)
        {
            string traceName = string.Empty;
            GetAFValue(trace, ref traceName, ref description, ref UOMName);
            return traceName;
        }
        /// <summary>
        /// Reads names and units from the first trace value's AFValue, and only when its
        /// attribute's element is missing or not deleted. Description prefers the trace set's
        /// Description, then the attribute's. The unit prefers EngineeringUnits, then DisplayUUOM,
        /// then the attribute's SourceUOM. The name is the trace name only when LegendShowTagName
        /// is on; otherwise it is the attribute name.
        /// </summary>
        private void GetAFValue(Trace trace, ref string traceName, ref string description, ref string UOMName)
        {
            if (trace != null)
            {
                if (trace.TraceDataResults != null)
                {
                    OSIsoft.AF.UI.Trend.AFTrendTraceSet mappedSet = this.GetMappedAFTraceSet(trace.TraceDataResults.DatasourceId);
                    if (mappedSet != null)
                    {
                        if ((mappedSet.TraceValues != null) && (mappedSet.TraceValues.Count > 0))
                        {
                            AFValue afValue = mappedSet.TraceValues[0].AFValue;
                            if (afValue != null && afValue.Attribute != null)
                            {
                                if (afValue.Attribute.Element == null || !afValue.Attribute.Element.IsDeleted)
                                {
                                    description = mappedSet.Description;
                                    if (string.IsNullOrEmpty(description))
                                    {
                                        description = afValue.Attribute.Description;
                                    }

                                    UOMName = mappedSet.EngineeringUnits;
                                    if (string.IsNullOrEmpty(UOMName))
                                    {
                                        if (mappedSet.DisplayUUOM != null)
                                        {
                                            UOMName = mappedSet.DisplayUUOM.Abbreviation;
                                        }
                                        else if (afValue.Attribute.SourceUOM != null)
                                        {
                                            UOMName = afValue.Attribute.SourceUOM.Abbreviation;
                                        }
                                    }
                                    if (LegendShowTagName)
                                    {
                                        if (!string.IsNullOrEmpty(trace.TraceName))
                                        {
                                            traceName = trace.TraceName;
                                        }
                                    }
                                    if (string.IsNullOrEmpty(traceName))
                                    {
                                        traceName = afValue.Attribute.Name;
                                    }
                                }
                            }
                        }
                    }
                }

                // Traces with no usable AF data fall back to the trace's own name, whatever
                // LegendShowTagName is set to.
                if (string.IsNullOrEmpty(traceName))
                {
                    traceName = trace.TraceName;
                }
            }
        }
        


        #endregion OnToolTip
        #region StatusProperties

        /// <summary>
        /// Values set before the trend exists are only stored; LoadTrendProperties copies them onto
        /// the trend when it loads. The other formatting setters below follow the same pattern.
        /// </summary>
        public bool ShowGridLines
        {
            get
            {
                return mShowGridLines;
            }
            set
            {
                mShowGridLines = value;
                if (this.mTrend != null)
                {
                    this.mTrend.ShowGridlines = mShowGridLines;
                }
                RefreshTrendDisplay();
            }
        }

        public bool ShowTrendTitle
        {
            get
            {
                return mShowTrendTitle;
            }
            set
            {
                mShowTrendTitle = value;
                if (this.mTrend != null)
                {
                    this.mTrend.TitleVisible = mShowTrendTitle;
                }
                RefreshTrendDisplay();
            }
        }
        public string TrendTitle
        {
            get
            {
                return mTrendTitle;
            }
            set
            {
                mTrendTitle = value;
                if (this.mTrend != null)
                {
                    this.mTrend.Title = mTrendTitle;
                }
                RefreshTrendDisplay();
            }
        }

        /// <summary>
        /// Stored as a Visibility, where false maps to Collapsed. Besides the legend, this flag
        /// decides whether tooltips use the trace name or the attribute name.
        /// </summary>
        public bool LegendShowTagName
        {
            get
            {
                return this.mLegendShowTagName == Visibility.Visible;
            }
            set
            {
                this.mLegendShowTagName = value ? Visibility.Visible : Visibility.Collapsed;
                if (this.mTrend != null)
                {
                    this.mTrend.TagNameVisibility = mLegendShowTagName;
                }
                RefreshTrendDisplay();
            }
        }
        bool mShowGridLines;
        bool mShowTrendTitle;
        string mTrendTitle;
        /// <summary>
        /// With no initializer this field starts at the enum's zero value, Visible, so
        /// LegendShowTagName starts as true.
        /// </summary>
        Visibility mLegendShowTagName;

        public bool LegendShowServerName
        {
            get
            {
                return this.mLegendShowServerName == Visibility.Visible;
            }
            set
            {
                this.mLegendShowServerName = value ? Visibility.Visible : Visibility.Collapsed;
                if (this.mTrend != null)
                {
                    this.mTrend.ServerNameVisibility = mLegendShowServerName;
                }
                RefreshTrendDisplay();
            }
        }
        public bool LegendShowDescription
        {
            get
            {
                return this.mLegendShowDescription == Visibility.Visible;
            }
            set
            {
                this.mLegendShowDescription = value ? Visibility.Visible : Visibility.Collapsed;
                if (this.mTrend != null)
                {
                    this.mTrend.DescriptionVisibility = mLegendShowDescription;
                }
                RefreshTrendDisplay();
            }
        }
        public bool LegendShowValue
        {
            get
            {
                return this.mLegendShowValue == Visibility.Visible;
            }
            set
            {
                this.mLegendShowValue = value ? Visibility.Visible : Visibility.Collapsed;
                if (this.mTrend != null)
                {
                    this.mTrend.ValueVisibility = mLegendShowValue;
                }
                RefreshTrendDisplay();
            }
        }
        public bool LegendShowEngUnit
        {
            get
            {
                return this.mLegendShowEngUnit == Visibility.Visible;
            }
            set
            {
                this.mLegendShowEngUnit = value ? Visibility.Visible : Visibility.Collapsed;
                if (this.mTrend != null)
                {
                    this.mTrend.EngineeringUnitsVisibility = mLegendShowEngUnit;
                }
                RefreshTrendDisplay();
            }
        }
        /// <summary>
        /// False maps to Hidden rather than Collapsed, so the hidden coefficient keeps its layout
        /// space.
        /// </summary>
        public bool LegendShowCorrelationCoefficient
        {
            get
            {
                return this.mLegendShowCorrelationCoefficient == Visibility.Visible;
            }
            set
            {
                this.mLegendShowCorrelationCoefficient = value ? Visibility.Visible : Visibility.Hidden;
                if (this.mTrend != null)
                {
                    this.mTrend.CorrelationCoefficientVisibility = mLegendShowCorrelationCoefficient;
                }
                RefreshTrendDisplay();
            }
        }


        /// <summary>
        /// Hidden makes the matching property read false until it is set.
        /// </summary>
        Visibility mLegendShowServerName = Visibility.Hidden;
        Visibility mLegendShowDescription = Visibility.Hidden;
        /// <summary>
        /// Starts at Visible, the enum's zero value, so legend values are shown by default.
        /// SetTraceVisibility also reads this flag when it shows a trace again.
        /// </summary>
        Visibility mLegendShowValue;
        Visibility mLegendShowEngUnit = Visibility.Hidden;
        Visibility mLegendShowCorrelationCoefficient = Visibility.Hidden;

        /// <summary>
        /// Only stores the flag and redraws. ShowGridLines is the property that changes the trend's
        /// gridlines.
        /// </summary>
        public bool ShowTheGridLines
        {
            get
            {
                return this.mShowTheGridLines;
            }
            set
            {
                this.mShowTheGridLines = value;
                this.RefreshTrendDisplay();
            }
        }
        bool mShowTheGridLines;
        public bool ShowTraceLines
        {
            get
            {
                return this.mShowTraceLines;
            }
            set
            {
                this.mShowTraceLines = value;
                if (this.mTrend != null)
                {
                    this.mTrend.ShowTraceLines = mShowTraceLines;
                }
                RefreshTrendDisplay();
            }
        }
        bool mShowTraceLines;

        /// <summary>
        /// True once a shaper is attached, which first happens after Load enables regeneration.
        /// </summary>
        public bool CanRevert
        {
            get
            {
                if (this.mTrend != null)
                {
                    if (this.mTrend.Shaper != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public void Revert()
        {
            if (!CanRevert)
            {
                return;
            }

            if (this.mTrend != null)
            {
                if (this.mTrend.Shaper != null)
                {
                    this.mTrend.Shaper.Display.Revert();
                }
            }
        }
        #endregion StatusProperties
        #region Tooltip
        OSIsoft.PISymbols.Utilities.ToolTip mToolTip;
        #endregion Tooltip
        #region MoreMembers
        /// <summary>
        /// The order of this list sets each result's Index and the order of the trace defs.
        /// InternalLoadTraces and RefreshTrendDisplayNow accept a null list, but AddTraceSet,
        /// ClearTraces and CurrentSelection dereference it.
        /// </summary>
        public List<ShaperResult> QueryResults { get; set; }
        /// <summary>
        /// Maps each result's DatasourceId to the AF trace set it came from. It is filled by
        /// AddTraceSet and read through GetMappedAFTraceSet.
        /// </summary>
        Dictionary<string, OSIsoft.AF.UI.Trend.AFTrendTraceSet> mIndexedQueryResultToAFTraceSet;

        /// <summary>
        /// Public entry point that reloads traces and swallows any exception, so a failed load
        /// leaves the trend as it was.
        /// </summary>
        public void LoadTraces()
        {
            try
            {
                InternalLoadTraces();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Attaches the reusable shaper only when the trend has none. OnZoom is therefore
        /// subscribed once for each attachment, not once for each refresh.
        /// </summary>
        private void AddShaper()
        {
            if (mTrend == null)
            {
                return;
            }
            if (mTrend.Shaper != null)
            {
                return;
            }

            if (mShaper == null)
            {
                mShaper = new TrendDataShaper();
            }
            mTrend.Shaper = mShaper;
            if (mTrend.Shaper != null)
            {
                if (mTrend.Shaper.Display != null)
                {
                    mTrend.Shaper.Display.OnZoom += Display_OnZoom;
                }
            }
        }

        /// <summary>
        /// Refreshes first so that a shaper exists if regeneration is allowed. It then clears the
        /// trend's items and re-adds every result in one transaction, renumbering Index from 0.
        /// Without a shaper, no results are pushed. The trace defs are rebuilt afterwards only if
        /// results or scale mode changed.
        /// </summary>
        private void InternalLoadTraces()
        {
            RefreshTrendDisplay();
            if (this.mTrend != null)
            {
                if (this.mTrend.Shaper != null)
                {
                    if (mTrend.ItemsSource != null)
                    {
                        mTrend.ItemsSource.Clear();
                    }
                    if (QueryResults != null && QueryResults.Count > 0)
                    {
                        this.mTrend.Shaper.Results.ClearAsTransaction();
                        int i = 0;
                        foreach (ShaperResult q in QueryResults)
                        {
                            q.EventDataSet = q.EventDataSet;
                            q.Index = i++;
                            this.mTrend.Shaper.Results.AddAsTransaction(q);
                        }
                    }
                }
            }
            SetScalesOnTraceDefs(false);
        }

        /// <summary>
        /// Keeps the old selection if it is still a valid index into QueryResults; otherwise it
        /// chooses 0, or -1 when there are no results or the combo is null or empty. With 3
        /// results, an old selection of 5 becomes 0.
        /// </summary>
        private int CurrentSelection(ComboBox combo, int oldNumber)
        {
            if (combo != null && combo.Items.Count > 0)
            {
                if ((QueryResults.Count > oldNumber) && (oldNumber > -1))
                {
                    return oldNumber;
                }
                else if (QueryResults.Count > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
                return -1;
        }

        /// <summary>
        /// Returns null for an empty name, an empty map or an unknown id, so callers only need one
        /// null check.
        /// </summary>
        private AFTrendTraceSet GetMappedAFTraceSet(string dataSourceName)
        {
            if (string.IsNullOrEmpty(dataSourceName))
            {
                return null;
            }

            if (this.mIndexedQueryResultToAFTraceSet == null || this.mIndexedQueryResultToAFTraceSet.Count <= 0)
            {
                return null;
            }

            if (!this.mIndexedQueryResultToAFTraceSet.ContainsKey(dataSourceName))
            {
                return null;
            }

            return this.mIndexedQueryResultToAFTraceSet[dataSourceName];
        }

        /// <summary>
        /// Flagging the change makes the reload rebuild the trace defs for the now-empty list.
        /// </summary>
        internal void ClearTraces()
        {
            QueryResultsChanged = true;
            // Clear the old queryResults
            this.QueryResults.Clear();
            InternalLoadTraces();
        }

        protected string TheFontFamily
        {
            get
            {
                return mTheFontFamily;
            }
            set
            {
                mTheFontFamily = value;
            }
        }

        protected int TheFontSize
        {
            get
            {
                return mTheFontSize;
            }
            set
            {
                mTheFontSize = value;
            }
        }

        protected string FontColor
        {
            get
            {
                return mFontColor;
            }
            set
            {
                mFontColor = value;
            }
        }

        protected string TheFontStretch
        {
            get
            {
                return mTheFontStretch;
            }
            set
            {
                mTheFontStretch = value;
            }
        }

        protected bool QueryResultsChanged
        {
            get
            {
                return this.mQueryResultsChanged;
            }
            set
            {
                mQueryResultsChanged = value;
            }
        }

        /// <summary>
        /// Allows tooltips when there is no AF trend or no mapping. Otherwise it allows them only
        /// while four times the trend width exceeds the largest TraceValues count. A width of 300
        /// gives 1200, so 1000 values allow tooltips and 1500 do not.
        /// </summary>
        internal bool ShowToolTip()
        {
            if (this.AFTrend == null)
            {
                return true;
            }
            if (this.mIndexedQueryResultToAFTraceSet == null || this.mIndexedQueryResultToAFTraceSet.Count <= 0)
            {
                return true;
            }
            int highestNumberOfTraceValues = 0;
            foreach (KeyValuePair<string, AFTrendTraceSet> pair in this.mIndexedQueryResultToAFTraceSet)
            {
                AFTrendTraceSet set = pair.Value;
                if (set != null)
                {
                    if (set.TraceValues != null)
                    {
                        if (set.TraceValues.Count > highestNumberOfTraceValues)
                        {
                            highestNumberOfTraceValues = set.TraceValues.Count;
                        }
                    }
                }
            }
            if ((4 * this.AFTrend.Width) > highestNumberOfTraceValues)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Registers the AF trace set under the new result's id, replacing any set already stored
        /// under that id. Setting QueryResultsChanged makes the next SetScalesOnTraceDefs call
        /// rebuild the defs.
        /// </summary>
        private void AddTraceSet(int i, OSIsoft.PISymbols.DataAccess.SymbolEventDataSet symbolEventDataSet, AFTrendTraceSet afTraceSet)
        {
            ShaperResult Q = new ShaperResult();
            Q.DatasourceId = string.Format(DataSourceID_Format, i);
            if (afTraceSet != null)
            {
                if (this.mIndexedQueryResultToAFTraceSet == null)
                {
                    this.mIndexedQueryResultToAFTraceSet = new Dictionary<string, AFTrendTraceSet>();
                }
                this.mIndexedQueryResultToAFTraceSet[Q.DatasourceId] = afTraceSet;
            }
            //Create SQED from EDS and presenter    
            Q.EventDataSet = symbolEventDataSet;
            QueryResultsChanged = true;
            QueryResults.Add(Q);
        }
        #endregion
        #region TraceInfoProperties

        /// <summary>
        /// Only stores the flag and redraws; nothing copies this flag onto the trend.
        /// </summary>
        public bool ShowTraceRegression
        {
            get
            {
                return mShowTraceRegression;
            }
            set
            {
                mShowTraceRegression = value;
                RefreshTrendDisplay();
            }
        }
        bool mShowTraceRegression;

        public bool ShowTraceMarkers
        {
            get
            {
                return mShowTraceMarkers;
            }
            set
            {
                mShowTraceMarkers = value;
                RefreshTrendDisplay();
            }
        }
        bool mShowTraceMarkers = true;

        /// <summary>
        /// Read-only. The backing field has no initializer, so it is Visible, the enum's zero
        /// value.
        /// </summary>
        public System.Windows.Visibility ShowTraceInfo
        {
            get
            {
                return mShowTraceInfo;
            }
        }
        System.Windows.Visibility mShowTraceInfo;
        public System.Windows.Visibility ShowRegressionInfo
        {
            get
            {
                return mShowRegressionInfo;
            }
        }
        System.Windows.Visibility mShowRegressionInfo = Visibility.Hidden;
        #endregion

        /// <summary>
        /// Runs when the trend loads and copies every stored formatting value onto it, including
        /// values set before it existed. It sets the trend style, marks the properties as loaded
        /// and records the current scale mode. The trace defs are then built with initialCall true,
        /// so they are built even when nothing is flagged as changed.
        /// </summary>
        private void LoadTrendProperties()
        {
            if (mTrend == null)
            {
                return;
            }
            SetBackgroundColor();
            //Load up the trend features and runtime features
            mTrend.Style = OSIsoft.PISymbols.SymbolsLite.ResourceHelper.CoresightTrend;
            mTrend.CorrelationCoefficientVisibility = mLegendShowCorrelationCoefficient;
            mTrend.DescriptionVisibility = mLegendShowDescription;
            mTrend.ValueVisibility = mLegendShowValue;
            mTrend.EngineeringUnitsVisibility = mLegendShowEngUnit;

            mTrend.ShowGridlines = mShowGridLines;
            mTrend.ShowTraceLines = mShowTraceLines;
            mTrend.TitleVisible = mShowTrendTitle;
            mTrend.TagNameVisibility = mLegendShowTagName;
            mTrend.ServerNameVisibility = mLegendShowServerName;
            mTrend.MouseDoubleClick += new MouseButtonEventHandler(mTrend_MouseDoubleClick);
            NotifyPropertyChanged("DescriptionVisibility");
            mLoadedTrendProperties = true;
            mInitialSingleScale = IsSingleScale;
            SetScalesOnTraceDefs(true);
        }

        /// <summary>
        /// Forwards the zoomed start and end to ZoomChanged listeners, then moves the pointer so
        /// the trend cursor updates.
        /// </summary>
        private void Display_OnZoom(OSIsoft.Context.Cog.Range range)
        {
            this.OnZoomChanged(new ZoomEventArgs(range.StartTime, range.EndTime));
            this.ShowTrendCursor();
        }


        private void SetBackgroundColor()
        {
        }

        internal bool TrendLoaded
        {
            get
            {
                return mTrend != null;
            }
        }

        #region OnEvents
        public event EventHandler<EventArgs> TrendLoadComplete;
        /// <summary>
        /// Exceptions thrown by subscribers are swallowed, so a failing listener cannot stop the
        /// trend load. OnZoomChanged below handles its listeners the same way.
        /// </summary>
        protected virtual void OnTrendLoadComplete(EventArgs e)
        {
            try
            {
                if (this.TrendLoadComplete != null)
                {
                    this.TrendLoadComplete(this, e);
                }
            }
            catch (System.Exception)
            {
            }
        }

        public event EventHandler<ZoomEventArgs> ZoomChanged;
        protected virtual void OnZoomChanged(ZoomEventArgs e)
        {
            try
            {
                if (this.ZoomChanged != null)
                {
                    this.ZoomChanged(this, e);
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion OnEvents

        #region WindowsEvents
        private void mTrend_Loaded(object sender, RoutedEventArgs e)
        {
            // Properties are applied before listeners are told, so TrendLoadComplete handlers see
            // a fully configured trend.
            LoadTrendProperties();
            this.OnTrendLoadComplete(EventArgs.Empty);
        }

        private void MainPageName_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion WindowsEvents

        #region Public events
        private void mTrend_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Moves the system pointer to (-1,-1) and back to its screen position, which produces
        /// pointer movement over the trend without the user moving the mouse. MousePosition and
        /// SetCursorPos both use screen coordinates, so the pointer ends where it started.
        /// </summary>
        private void ShowTrendCursor()
        {
            if (this.mTrend == null)
            {
                return;
            }
            if (this.mTrend.TrendCursors == null)
            {
                return;
            }
            try
            {
                System.Drawing.Point cp = System.Windows.Forms.Control.MousePosition;
                SetCursorPos(-1, -1);
                SetCursorPos(cp.X, cp.Y);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Win32 call that places the pointer at screen coordinates and returns false on failure;
        /// the result is not checked.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool SetCursorPos(int x, int y);
        private void mTrend_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearTooltip();
        }
        private void ClearTooltip()
        {
            if (mToolTip != null)
            {
                mToolTip.IsOpen = false;
                mToolTip.Content = null;
            }
        }
        /// <summary>
        /// Rebuilds the trace defs only when the value actually changes and the trend exists.
        /// Before load, the value is picked up by LoadTrendProperties.
        /// </summary>
        public bool IsSingleScale
        { 
            get
            {
                return mIsSingleScale;
            }
            set
            {
                bool isNew = mIsSingleScale != value;
                mIsSingleScale = value;
                if (isNew && this.mTrend != null)
                {
                    this.SetScalesOnTraceDefs(false);
                }
            }
        }
        bool mIsSingleScale = true;
        /// <summary>
        /// Returns until the trend is loaded. Later calls rebuild only when results changed or the
        /// scale mode differs from mInitialSingleScale. Single-scale mode sets the trend's shared
        /// scale to ScaleMinMax and gives each result a def matched by datasource id. Multi-scale
        /// mode gives each result its own ValueScale. Exceptions are swallowed, which leaves the
        /// previous defs in place.
        /// </summary>
        private void SetScalesOnTraceDefs(bool initialCall)
        {
            if (mTrend == null || !mLoadedTrendProperties)
            {
                return;
            }
            try
            {
                if (!initialCall && !QueryResultsChanged && mInitialSingleScale == IsSingleScale)
                {
                    return;
                }
                QueryResultsChanged = false;
                mInitialSingleScale = IsSingleScale;
                if (IsSingleScale)
                {
                    if (mTrend.DependentRangeScale == null)
                    {
                        return;
                    }
                    mTrend.DependentRangeScale.Minimum = ScaleMinMax;
                    mTrend.DependentRangeScale.Maximum = ScaleMinMax;
                    AFTraceDefs defs = new AFTraceDefs();
                    int count = this.QueryResults.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        ShaperResult result = this.QueryResults[i];
                        if (result != null)
                        {
                            TraceDef def = new TraceDef();
                            def.PatternBindRelativePath = "TraceDataResults.DatasourceId";
                            def.ShowDataMarkers = true;
                            // The index fallback only matters for results added straight to
                            // QueryResults, because AddTraceSet always sets DatasourceId.
                            def.Pattern = (result.DatasourceId == null) ? i.ToString() : result.DatasourceId;
                            defs.Add(def);
                        }
                    }
                    mTrend.TraceDefs = defs;
                }
                else
                {
                    AFTraceDefs defs = new AFTraceDefs();
                    int count = this.QueryResults.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        ShaperResult result = this.QueryResults[i];
                        if (result != null)
                        {
                            AddMultisscaleTraceDefs(defs, i, result);
                        }
                    }
                    mTrend.TraceDefs = defs;
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// The first trace's scale gets the minor grid style from this control's Resources and the
        /// full inside style; later scales show only their minimum and maximum. The style binding
        /// has no Source, so the style comes from the property named by stylePath on the scale's
        /// DataContext.
        /// </summary>
        private void AddMultisscaleTraceDefs(AFTraceDefs defs, int index, ShaperResult result)
        {
            if (result == null)
            {
                return;
            }
            TraceDef def;
            def = new TraceDef();
            def.PatternBindRelativePath = "TraceDataResults.DatasourceId";
            def.Pattern = (result.DatasourceId == null) ? index.ToString() : result.DatasourceId;
            def.ShowDataMarkers = true;
            ValueScale scale = new ValueScale();
            string stylePath;
            if (index == 0)
            {
                scale.MinorGridStyle = this.Resources["MinorGridStyle"] as Style;
                stylePath = "ValueScaleInsideStyle";
            }
            else
            {
                stylePath = "ValueScaleInsideMinMaxOnlyStyle";
            }
            scale.Minimum = ScaleMinMax;
            scale.Maximum = ScaleMinMax;
            Binding styleBinding = new Binding();
            styleBinding.Path = new PropertyPath(stylePath);
            scale.SetBinding(FrameworkElement.StyleProperty, styleBinding);
            def.DependentRangeScale = scale;
            defs.Add(def);
        }
        #endregion
    }
}
