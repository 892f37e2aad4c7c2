/*
 * Gathers preview trend data into one ANTraceBuilder per named column, buffering incoming AFValues
 * for each trace and passing them to the builder in batches. All traces live in TraceBuilders.
 * When output time is overridden, output-column traces are also listed in OutputOnlyTraceBuilders
 * with their own copy of the output range, and input traces in InputOnlyTraceBuilders. Setting
 * DisplayRange or OutputTimeDisplayRange makes one fifth of that range the batching interval for
 * its group of traces and resets that group's last-update time. Callers add builders with
 * AddTraceBuilders and then feed values by index to AddDataToTraceSet; the trace totals only drive
 * the warning flags against the fixed limits.
 */
using OSIsoft.AF.Asset;
using OSIsoft.Context.Cog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NLog;
using Range = OSIsoft.Context.Cog.Range;

namespace OSIsoft.AN.UI
{
    internal class ANTrendViewModel : ANNotifyPropertyChanged
    {        
        #region Fields

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger(); 

        /// <summary>
        /// These limits are used here only for the warning flags and texts; the collections
        /// themselves are never capped in this class.
        /// </summary>
        public static readonly int MaxNoOfTracesDisplayed = 8;
        public static readonly int MaxNoOfOutputOnlyTracesDisplayed = 4;
        public static readonly int MaxNoOfInputOnlyTracesDisplayed = 4;

        private ObservableCollection<ANTraceBuilder> _traceBuilders;
        private ObservableCollection<ANTraceBuilder> _inputOnlyTraceBuilders;
        private ObservableCollection<ANTraceBuilder> _outputOnlyTraceBuilders;
        /// <summary>
        /// Parallel to TraceBuilders: entry i buffers the values not yet handed to builder i, and
        /// AddTraceBuilders appends to both lists together to keep the indexes aligned.
        /// </summary>
        private List<AFValues> _valueQueue;
        /// <summary>
        /// Defaults to local midnight through now. The field initializer skips the property setter,
        /// so the division span and last-update time below keep their defaults until DisplayRange
        /// is assigned.
        /// </summary>
        private Range _displayRange = new Range(DateTime.Today.ToLocalTime(), DateTime.Now.ToLocalTime());
        private Range _outputTimeDisplayRange;
        /// <summary>
        /// One day until a display range replaces it with a fifth of that range.
        /// </summary>
        private TimeSpan _trendDivisionTimeSpan = TimeSpan.FromDays(1);
        private TimeSpan _outputOnlyTrendDivisionTimeSpan = TimeSpan.FromDays(1);
        /// <summary>
        /// MinValue makes the first gap huge, so the first values arriving before any range is set
        /// are flushed at once.
        /// </summary>
        private DateTime _lastTriggerTimeTrendUpdateTime = DateTime.MinValue;
        private DateTime _lastOutputOverrideTimeTrendUpdateTime = DateTime.MinValue;
        private int _totalNoOfTraces;
        private int _totalNoOfInputTraces;
        private int _totalNoOfOutputTraces;

        #endregion

        #region Construction

        public ANTrendViewModel()
        {            
          
        }

        #endregion

        #region Warning text        
        public static string WarningText
        {
            get{
                // Fills the general warning with an empty first argument and the overall limit.
                return String.Format(LocalizedResources.WARNING_PreviewResults_Trend_MoreTrendDataExistThanThreshold_General, string.Empty, MaxNoOfTracesDisplayed);
            }
        }        
        public static string InputWarningText
        {
            get
            {
                return String.Format(LocalizedResources.WARNING_PreviewResults_Trend_MoreTrendDataThanThreshold_ForInputAndOutput,
                    LocalizedResources.WORD_Lowercase_Input, MaxNoOfInputOnlyTracesDisplayed);
            }
        }
        public static string OutputWarningText
        {
            get
            {
                return String.Format(LocalizedResources.WARNING_PreviewResults_Trend_MoreTrendDataThanThreshold_ForInputAndOutput,
                    LocalizedResources.WORD_Lowercase_Output, MaxNoOfOutputOnlyTracesDisplayed);
            }
        }
        #endregion

        #region Properties
        public ObservableCollection<ANTraceBuilder> TraceBuilders
        {
            get
            {
                return _traceBuilders;
            }
            // Any assignment, including null, replaces the value buffer with a new empty list, so
            // values that were buffered and not yet flushed are dropped.
            set
            {
                _traceBuilders = value;
                _valueQueue = new List<AFValues>();
                OnPropertyChanged("TraceBuilders");
            }
        }
        public ObservableCollection<ANTraceBuilder> OutputOnlyTraceBuilders
        {
            get
            {
                return _outputOnlyTraceBuilders;
            }
            set
            {
                _outputOnlyTraceBuilders = value;
                OnPropertyChanged("OutputOnlyTraceBuilders");
            }
        }
        public ObservableCollection<ANTraceBuilder> InputOnlyTraceBuilders
        {
            get
            {
                return _inputOnlyTraceBuilders;
            }
            set
            {
                _inputOnlyTraceBuilders = value;
                OnPropertyChanged("InputOnlyTraceBuilders");
            }
        }

        public Range DisplayRange
        {
            get { return _displayRange; }
            set
            {
                _displayRange = value;
                if (_displayRange != null)
                {
                    // The time range is read back from ActualRangeDetails after it is created; if
                    // that read fails, the old division span is kept.
                    ActualRangeDetails.CreateActualRange(_displayRange, ANTraceBuilder.FormatProvider);
                    if (_displayRange.ActualRangeDetails != null)
                    {
                        DateTime start;
                        DateTime end;
                        if (_displayRange.ActualRangeDetails.ActualRange.GetTimeRange(out start, out end))
                        {
                            double startUtcSec = start.ToUtcSeconds();
                            double endUtcSec = end.ToUtcSeconds();
                            // The division is a fifth of the range: a 10-hour range gives 36000 /
                            // 5 = 7200 seconds, so values are batched into about two-hour steps.
                            _trendDivisionTimeSpan = TimeSpan.FromSeconds((endUtcSec - startUtcSec) / 5);
                        }

                        // Restarts trigger-time batching from the start of the new range.
                        _lastTriggerTimeTrendUpdateTime = start;
                    }
                }

                OnPropertyChanged("DisplayRange");
            }
        }

        public Range OutputTimeDisplayRange
        {
            get { return _outputTimeDisplayRange; }
            set
            {
                _outputTimeDisplayRange = value;
                if (_outputTimeDisplayRange != null)
                {
                    ActualRangeDetails.CreateActualRange(_outputTimeDisplayRange, ANTraceBuilder.FormatProvider);
                    if (_outputTimeDisplayRange.ActualRangeDetails != null)
                    {
                        DateTime start;
                        DateTime end;
                        if (_outputTimeDisplayRange.ActualRangeDetails.ActualRange.GetTimeRange(out start, out end))
                        {
                            double startUtcSec = start.ToUtcSeconds();
                            double endUtcSec = end.ToUtcSeconds();
                            // Same rule as DisplayRange, but for the output-override traces, which
                            // have their own span and last-update time.
                            _outputOnlyTrendDivisionTimeSpan = TimeSpan.FromSeconds((endUtcSec - startUtcSec) / 5);
                        }

                        _lastOutputOverrideTimeTrendUpdateTime = start;
                    }
                }

                OnPropertyChanged("OutputTimeDisplayRange");
            }
        }

        /// <summary>
        /// Copied onto each builder on every add, and it also forces an immediate flush of the
        /// buffer.
        /// </summary>
        public bool NeedToUpdateLastValue { get; set; }
        public bool CanDisplayTrendWarning
        {
            get
            {
                // A warning shows only when the total is strictly over the limit: 8 traces gives
                // false and 9 gives true.
                if (TotalNoOfTraces <= MaxNoOfTracesDisplayed)
                {
                    return false;
                }
                return true;
            }
        }
        public bool CanDisplayInputTrendWarning
        {
            get
            {
                if (TotalNoOfInputTraces <= MaxNoOfInputOnlyTracesDisplayed)
                {
                    return false;
                }
                return true;
            }
        }
        public bool CanDisplayOutputTrendWarning
        {
            get
            {
                if (TotalNoOfOutputTraces <= MaxNoOfOutputOnlyTracesDisplayed)
                {
                    return false;
                }
                return true;
            }
        }
        public int TotalNoOfTraces
        {
            get
            {
                return _totalNoOfTraces;
            }
            set
            {
                // Raises only the matching warning flag and only on a real change; no change is
                // raised for the count itself.
                if (_totalNoOfTraces != value)
                {
                    _totalNoOfTraces = value;
                    OnPropertyChanged("CanDisplayTrendWarning");
                }
            }
        }
        public int TotalNoOfInputTraces
        {
            get
            {
                return _totalNoOfInputTraces;
            }
            set
            {
                if (_totalNoOfInputTraces != value)
                {
                    _totalNoOfInputTraces = value;
                    OnPropertyChanged("CanDisplayInputTrendWarning");
                }
            }
        }
        public int TotalNoOfOutputTraces
        {
            get
            {
                return _totalNoOfOutputTraces;
            }
            set
            {
                if (_totalNoOfOutputTraces != value)
                {
                    _totalNoOfOutputTraces = value;
                    OnPropertyChanged("CanDisplayOutputTrendWarning");
                }
            }
        }
        public bool IsOutputTimeOverridden { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Each builder's data and backup are cleared before the collections are dropped. Because
        /// of the TraceBuilders setter, the value buffer ends up as a new empty list, not null.
        /// </summary>
        public void Reset()
        {
            if (TraceBuilders != null)
            {
                foreach (var builder in TraceBuilders)
                {
                    builder.TraceData = null;
                    builder.ClearBackup();
                }

                _valueQueue = null;
                NeedToUpdateLastValue = false;
            }
            
            TraceBuilders = null;
            InputOnlyTraceBuilders = null;
            OutputOnlyTraceBuilders = null;
        }

        /// <summary>
        /// Asks every builder to set its last value, with no further data added.
        /// </summary>
        public void CancelTrend()
        {
            if (TraceBuilders != null)
            {
                foreach (var builder in TraceBuilders)
                {
                    builder.SetLastValue();
                }
            }
        }

        /// <summary>
        /// A column with an empty display name is ignored, and so is a name that already exists
        /// (compared case-insensitively), so each trace index maps to one name.
        /// </summary>
        public void AddTraceBuilders(ANColumnInfo colInfo)
        {
            string displayName = colInfo.DisplayName;
            if (String.IsNullOrEmpty(displayName))
            {
                return;
            }
            SetTraceBuidlersIfNull();

            if (!TraceBuilders.Any(item => String.Compare(item.DisplayName, displayName, true) == 0))
            {
                // The builder starts with the current DisplayRange; only output traces under
                // override get the separate range below.
                ANTraceBuilder traceBuilder = new ANTraceBuilder(DisplayRange, displayName, colInfo.IsOutputColumn, IsOutputTimeOverridden);
                TraceBuilders.Add(traceBuilder);
                _valueQueue.Add(new AFValues());

                if (IsOutputTimeOverridden)
                {
                    if (colInfo.IsOutputColumn)
                    {
                        if (OutputTimeDisplayRange != null && traceBuilder.DisplayRange != OutputTimeDisplayRange)
                        {
                            // Each output trace gets its own copy, so changes through one builder
                            // do not reach the shared OutputTimeDisplayRange.
                            traceBuilder.DisplayRange = OutputTimeDisplayRange.Copy() as Range;
                        }

                        OutputOnlyTraceBuilders.Add(traceBuilder);
                    }
                    else
                    {
                        InputOnlyTraceBuilders.Add(traceBuilder);
                    }
                }
            }
        }

        /// <summary>
        /// Values with empty timestamps are dropped, and the rest wait in the trace's buffer. The
        /// buffer is flushed when NeedToUpdateLastValue is set, when it holds more than 1000
        /// values, or when the newest value is at least one division span away from the group's
        /// last update. For example, with a 2-hour span and a last update at 08:00, a value at
        /// 09:30 stays buffered and one at 10:00 flushes.
        /// </summary>
        public void AddDataToTraceSet(int traceIndex, AFValues afValues)
        {
            if (TraceBuilders == null)
            {
                _Logger.Warn("There is no trace builder to add the values to.");
                return;
            }

            if (traceIndex > -1 && traceIndex < TraceBuilders.Count)
            {
                ANTraceBuilder builder = TraceBuilders[traceIndex];
                AFValues values = _valueQueue[traceIndex];
                builder.NeedToUpdateLastValue = NeedToUpdateLastValue;

                values.AddRange(afValues.Where(a => a.Timestamp.IsEmpty == false));

                TimeSpan timeSpanBetweenTheLastTwoValues = TimeSpan.Zero;
                if (values.Count > 0)
                {
                    // The newest value is taken to be the last one appended, because the buffer
                    // keeps the order in which values arrive.
                    DateTime lastInsertedTime = (DateTime)values[values.Count - 1].Timestamp;

                    DateTime lastUpdateTime = GetLastUpdateTime(builder.IsOutputTimeOverriddenOutputTrace);
                    // Uses the absolute gap, so values before the last update time can also
                    // trigger a flush.
                    if (lastUpdateTime > lastInsertedTime)
                    {
                        timeSpanBetweenTheLastTwoValues = lastUpdateTime.Subtract(lastInsertedTime);
                    }
                    else
                    {
                        timeSpanBetweenTheLastTwoValues = lastInsertedTime.Subtract(lastUpdateTime);
                    }

                    var timeSpan = builder.IsOutputTimeOverriddenOutputTrace ? _outputOnlyTrendDivisionTimeSpan : _trendDivisionTimeSpan;
                    if (NeedToUpdateLastValue || values.Count > 1000 || timeSpanBetweenTheLastTwoValues >= timeSpan)
                    {
                        builder.AddValues(values);
                        // The last-update time is shared by every trace in the same group, so a
                        // flush by one trace delays when the other traces in that group flush.
                        SetLastUpdateTime(builder.IsOutputTimeOverriddenOutputTrace, lastInsertedTime);
                        values.Clear();
                    }
                }
            }
            else
            {
                _Logger.Warn("Trace builder with index {0} is not found.", traceIndex);
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Output traces under override use their own timestamp, and all other traces use the
        /// trigger-time one.
        /// </summary>
        private DateTime GetLastUpdateTime(bool isOutputTimeOverriddenOutputTrace)
        {
            if (isOutputTimeOverriddenOutputTrace)
            {
                return _lastOutputOverrideTimeTrendUpdateTime;
            }
            return _lastTriggerTimeTrendUpdateTime;
        }

        private void SetLastUpdateTime(bool isOutputTimeOverriddenOutputTrace, DateTime dateTime)
        {
            if (isOutputTimeOverriddenOutputTrace)
            {
                _lastOutputOverrideTimeTrendUpdateTime = dateTime;
            }
            else
            {
                _lastTriggerTimeTrendUpdateTime = dateTime;
            }
        }

        /// <summary>
        /// Creates any missing collections, so AddTraceBuilders can add to all three without
        /// checking for null.
        /// </summary>
        private void SetTraceBuidlersIfNull()
        {
            // initialize trend builders where we will store our data
            if (TraceBuilders == null)
            {
                TraceBuilders = new ObservableCollection<ANTraceBuilder>();
                _valueQueue = new List<AFValues>();
            }

            if (InputOnlyTraceBuilders == null)
            {
                InputOnlyTraceBuilders = new ObservableCollection<ANTraceBuilder>();
            }

            if (OutputOnlyTraceBuilders == null)
            {
                OutputOnlyTraceBuilders = new ObservableCollection<ANTraceBuilder>();
            }
        }
        #endregion
    }
}
