using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Trend;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// A page that plots the values of attributes in the trend control of the trend assembly. It keeps
    /// the plotted traces, so they can be hidden, removed, and read again for another time range.
    /// </summary>
    public class AFTrendPage : AFPropertyPage
    {
        /// <summary>The values of one attribute plotted in the trend, with what is needed to read them again.</summary>
        public class AFTrendTrace
        {
            /// <summary>Asks the owner of a trace for the values of another time range (raised on a background thread).</summary>
            public class TimeRangeUpdatedArgs : EventArgs
            {
                public TimeRangeUpdatedArgs(AFTrendTrace trace, AFTimeRange timeRange)
                {
                    Trace = trace;
                    TimeRange = timeRange;
                }

                public AFTrendTrace Trace { get; private set; }

                public AFTimeRange TimeRange { get; private set; }

                /// <summary>Set by the owner when it gave the trace new values.</summary>
                public bool Update { get; set; }
            }

            public AFTrendTrace(AFAttribute attribute, AFValues values, AFTimeRange timeRange, string name)
            {
                Attribute = attribute;
                Values = values;
                TimeRange = timeRange;
                Name = string.IsNullOrEmpty(name) && attribute != null ? attribute.Name : name;
                Visible = true;
            }

            public AFAttribute Attribute { get; private set; }

            public AFValues Values { get; private set; }

            public AFTimeRange TimeRange { get; private set; }

            /// <summary>The name of the trace in the trend and in the list of traces.</summary>
            public string Name { get; private set; }

            /// <summary>The values are drawn as steps.</summary>
            public bool ForceStep { get; set; }

            public bool Visible { get; set; }

            /// <summary>What the owner needs to read the values again (the query of the values).</summary>
            public object TrendUpdateTag { get; set; }

            /// <summary>The result of the last update of the values.</summary>
            public string UpdateStatusMessage { get; set; }

            public event EventHandler<TimeRangeUpdatedArgs> TimeRangeUpdated;

            public void SetAFValues(AFValues values)
            {
                Values = values;
            }

            public void SetTimeRange(AFTimeRange timeRange)
            {
                TimeRange = timeRange;
            }

            /// <summary>
            /// Reads the values of the time range: through the owner when it follows the trace, else
            /// the plot values of the attribute.
            /// </summary>
            internal void UpdateTimeRange(AFTimeRange timeRange, int intervals)
            {
                EventHandler<TimeRangeUpdatedArgs> handler = TimeRangeUpdated;
                if (handler != null)
                {
                    TimeRangeUpdatedArgs e = new TimeRangeUpdatedArgs(this, timeRange);
                    handler(this, e);
                    if (!e.Update)
                        TimeRange = timeRange;
                    return;
                }
                if (Attribute == null)
                    return;
                Values = ReadValues(Attribute, timeRange, intervals);
                TimeRange = timeRange;
            }
        }

        /// <summary>The options of the trend, kept between sessions.</summary>
        public class TrendCriteria
        {
            private const string kTrendCriteriaKey = "TrendCriteria";

            public TrendCriteria()
            {
                RestoreCriteria(null);
            }

            public bool ShowDescription { get; set; }
            public bool ShowServerName { get; set; }
            public bool ShowValue { get; set; }
            public bool ShowValueName { get; set; }
            public bool ShowUOM { get; set; }
            public bool ShowTraceLines { get; set; }
            public bool ShowTrendTitle { get; set; }
            public string TrendTitle { get; set; }
            public bool IsSingleScale { get; set; }

            private static string Key(string name)
            {
                return string.IsNullOrEmpty(name) ? kTrendCriteriaKey : UserSettings.CombineKeys(kTrendCriteriaKey, name);
            }

            /// <summary>Saves the options under the name (the default options when null).</summary>
            public void SaveCriteria(string name)
            {
                string key = Key(name);
                UserSettings.SaveBool(key, "ShowDescription", ShowDescription);
                UserSettings.SaveBool(key, "ShowServerName", ShowServerName);
                UserSettings.SaveBool(key, "ShowValue", ShowValue);
                UserSettings.SaveBool(key, "ShowValueName", ShowValueName);
                UserSettings.SaveBool(key, "ShowUOM", ShowUOM);
                UserSettings.SaveBool(key, "ShowTraceLines", ShowTraceLines);
                UserSettings.SaveBool(key, "ShowTrendTitle", ShowTrendTitle);
                UserSettings.SaveRegistryString(key, "TrendTitle", TrendTitle ?? string.Empty);
                UserSettings.SaveBool(key, "IsSingleScale", IsSingleScale);
            }

            /// <summary>Reads the options saved under the name (the default options when null).</summary>
            public void RestoreCriteria(string name)
            {
                string key = Key(name);
                ShowDescription = UserSettings.GetBool(key, "ShowDescription", true);
                ShowServerName = UserSettings.GetBool(key, "ShowServerName", false);
                ShowValue = UserSettings.GetBool(key, "ShowValue", true);
                ShowValueName = UserSettings.GetBool(key, "ShowValueName", true);
                ShowUOM = UserSettings.GetBool(key, "ShowUOM", true);
                ShowTraceLines = UserSettings.GetBool(key, "ShowTraceLines", true);
                ShowTrendTitle = UserSettings.GetBool(key, "ShowTrendTitle", false);
                TrendTitle = UserSettings.GetRegistryString(key, "TrendTitle", string.Empty);
                IsSingleScale = UserSettings.GetBool(key, "IsSingleScale", false);
            }
        }

        private readonly AFTrend afTrend;
        private readonly List<AFTrendTrace> mTraces = new List<AFTrendTrace>();
        private AFTimeRange mTimeRange = AFTimeRange.Empty;

        /// <summary>The user zoomed the trend to another time range.</summary>
        public event EventHandler<TrendZoomEventArgs> TrendZoomChanged;

        /// <summary>The user chose to go back to the time range the traces were read for.</summary>
        public event EventHandler<EventArgs> RevertMenuSelected;

        public AFTrendPage()
        {
            afTrend = new AFTrend();
            afTrend.Dock = DockStyle.Fill;
            afTrend.Name = "afTrend";
            afTrend.ZoomChanged += new EventHandler<ZoomEventArgs>(afTrend_ZoomChanged);
            afTrend.RevertMenuSelected += new EventHandler<EventArgs>(afTrend_RevertMenuSelected);
            Controls.Add(afTrend);
            Name = "AFTrendPage";
            Title = Properties.Resources.TITLE_TimeSeriesData;
            DoSecurityCheck = false;
            NoLayoutAdjustmentRequired = true;
        }

        #region traces

        /// <summary>The number of plotted traces.</summary>
        public int TraceCount
        {
            get { return mTraces.Count; }
        }

        /// <summary>Plots the trace; with <paramref name="displayThisTraceOnly"/> the other traces are removed.</summary>
        public void AddTrace(AFTrendTrace trace, bool displayThisTraceOnly)
        {
            if (trace == null)
                return;
            if (displayThisTraceOnly)
                mTraces.Clear();
            mTraces.RemoveAll(t => string.Equals(t.Name, trace.Name, StringComparison.OrdinalIgnoreCase));
            mTraces.Add(trace);
            if (displayThisTraceOnly || mTraces.Count == 1 || mTimeRange.Equals(AFTimeRange.Empty))
                mTimeRange = trace.TimeRange;
            ShowTraces();
        }

        public void AddTraces(List<AFTrendTrace> traces, bool displayTheseTracesOnly)
        {
            if (traces == null)
                return;
            if (displayTheseTracesOnly)
                mTraces.Clear();
            foreach (AFTrendTrace trace in traces)
            {
                if (trace == null)
                    continue;
                mTraces.RemoveAll(t => string.Equals(t.Name, trace.Name, StringComparison.OrdinalIgnoreCase));
                mTraces.Add(trace);
                if (mTimeRange.Equals(AFTimeRange.Empty) || displayTheseTracesOnly)
                    mTimeRange = trace.TimeRange;
            }
            ShowTraces();
        }

        /// <summary>Reads the plot values of the attribute for the time range (about one per pixel) and plots them.</summary>
        public void PlotTheAttribute(AFAttribute attribute, AFTimeRange timeRange, int width, ref AFTrendTrace trace)
        {
            if (attribute == null)
                throw new ArgumentNullException("attribute");
            AFValues values = ReadValues(attribute, timeRange, Math.Max(width, 10));
            trace = new AFTrendTrace(attribute, values, timeRange, attribute.Name);
            AddTrace(trace, false);
        }

        private static AFValues ReadValues(AFAttribute attribute, AFTimeRange timeRange, int intervals)
        {
            UOM uom = attribute.DisplayUOM ?? attribute.DefaultUOM;
            AFData data = attribute.Data;
            if (data != null && (attribute.SupportedDataMethods & AFDataMethods.PlotValues) != 0)
                return data.PlotValues(timeRange, Math.Max(intervals, 1), uom);
            return attribute.GetValues(timeRange, 0, uom);
        }

        /// <summary>Removes all traces.</summary>
        public void ClearTraces()
        {
            mTraces.Clear();
            mTimeRange = AFTimeRange.Empty;
            afTrend.ClearTraces();
        }

        /// <summary>Removes the traces with the names (all traces when null).</summary>
        public void ClearTraces(List<string> names)
        {
            if (names == null)
            {
                ShowTraces();
                return;
            }
            mTraces.RemoveAll(t => names.Contains(t.Name));
            ShowTraces();
        }

        /// <summary>Hides the traces with the names and shows the others.</summary>
        public void HideTraces(List<string> names)
        {
            foreach (AFTrendTrace trace in mTraces)
            {
                trace.Visible = names == null || !names.Contains(trace.Name);
                afTrend.SetTraceVisibility(trace.Name, trace.Visible);
            }
        }

        public StringList GetTraceNames()
        {
            StringList names = new StringList();
            foreach (AFTrendTrace trace in mTraces)
                names.Add(trace.Name);
            return names;
        }

        /// <summary>Reads the values of every trace again for the time range and plots them.</summary>
        public void RefreshTraces(AFTimeRange timeRange)
        {
            int intervals = Math.Max(ClientSize.Width, 10);
            foreach (AFTrendTrace trace in mTraces)
            {
                try
                {
                    trace.UpdateTimeRange(timeRange, intervals);
                }
                catch (Exception ex)
                {
                    trace.UpdateStatusMessage = ex.Message;
                }
            }
            mTimeRange = timeRange;
            ShowTraces();
        }

        private void ShowTraces()
        {
            afTrend.ClearTraces();
            if (!mTimeRange.Equals(AFTimeRange.Empty))
            {
                afTrend.StartTime = mTimeRange.StartTime.LocalTime;
                afTrend.EndTime = mTimeRange.EndTime.LocalTime;
            }
            foreach (AFTrendTrace trace in mTraces)
            {
                if (trace.Values == null || trace.Values.Count == 0)
                    continue;
                UOM uom = (trace.Attribute != null) ? (trace.Attribute.DisplayUOM ?? trace.Attribute.DefaultUOM) : null;
                afTrend.AddAFValues(trace.Values, false, trace.Name, null, mTimeRange, uom, trace.ForceStep);
                if (!trace.Visible)
                    afTrend.SetTraceVisibility(trace.Name, false);
            }
            afTrend.LoadTraces();
        }

        #endregion

        #region options

        public bool IsSingleScale
        {
            get { return afTrend.IsSingleScale; }
            set { afTrend.IsSingleScale = value; }
        }

        public bool ShowDescription
        {
            get { return afTrend.ShowDescription; }
            set { afTrend.ShowDescription = value; }
        }

        public bool ShowServerName
        {
            get { return afTrend.ShowServerName; }
            set { afTrend.ShowServerName = value; }
        }

        public bool ShowValue
        {
            get { return afTrend.ShowValue; }
            set { afTrend.ShowValue = value; }
        }

        public bool ShowValueName
        {
            get { return afTrend.ShowValueName; }
            set { afTrend.ShowValueName = value; }
        }

        public bool ShowUOM
        {
            get { return afTrend.ShowUOM; }
            set { afTrend.ShowUOM = value; }
        }

        public bool ShowTraceLines
        {
            get { return afTrend.ShowTraceLines; }
            set { afTrend.ShowTraceLines = value; }
        }

        public bool ShowTrendTitle
        {
            get { return afTrend.ShowTrendTitle; }
            set { afTrend.ShowTrendTitle = value; }
        }

        public string TrendTitle
        {
            get { return afTrend.TrendTitle; }
            set { afTrend.TrendTitle = value; }
        }

        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set
            {
                base.AllowDrop = value;
                afTrend.AllowDrop = value;
            }
        }

        /// <summary>Called while something is dragged over the trend (attributes or PI points to add).</summary>
        public void SetDragOperation(AFTrend.DragOperation<AFTrend.DragDropInfo> dragOperation)
        {
            afTrend.SetDragOperation(dragOperation);
        }

        /// <summary>Called when the user changes an option of the trend in its menu.</summary>
        public void SetMenuOptionChanged(AFTrend.MenuOptionChanged<EventArgs> menuOptionChanged)
        {
            afTrend.SetMenuOptionChanged(menuOptionChanged);
        }

        private void afTrend_ZoomChanged(object sender, ZoomEventArgs e)
        {
            EventHandler<TrendZoomEventArgs> handler = TrendZoomChanged;
            if (handler != null)
                handler(this, new TrendZoomEventArgs(new AFTime(e.StartTime), new AFTime(e.EndTime)));
        }

        private void afTrend_RevertMenuSelected(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = RevertMenuSelected;
            if (handler != null)
                handler(this, e);
        }

        #endregion
    }
}
