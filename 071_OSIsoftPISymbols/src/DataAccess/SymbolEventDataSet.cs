namespace OSIsoft.PISymbols.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Xml;
    using OSIsoft.PIDataServices.DataAccess;
    using OSIsoft.PISymbols.DataAccess.Resources;
    using DataAccessResources = OSIsoft.PISymbols.DataAccess.Resources.DataAccess;

    /// <summary>
    /// Event Data set visual which implemnts auto range.
    /// </summary>
    public class SymbolEventDataSet : EventDataSetCopy<EventDataVisual>
    {
        private IValueConverter _formatter;

        /// <summary>Where the latest cached version of the value is held along with some identifying data.</summary>
        private EventDataVisual _latestValue;

        /// <summary>
        /// The UpdatedDataSet property tracks updated datasets versus cached datasets.
        /// Setting this to false indicates a cache hit and as such will enable a cache miss on session save.
        /// </summary>
        private bool m_UpdatedDataSet = true;

        /// <summary>The event frame prefix to paths for event frames.</summary>
        private const string EventFramePrefix = "EventFrames[";

        /// <summary>The event frame suffix.</summary>
        private const string EventFrameSuffix = "]";

        private EventDataVisual ConstantValue;

        /// <summary>
        /// Gets or sets the formatter for the each value.
        /// </summary>
        /// <value>
        /// The formatter.
        /// </value>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Ignore here")]
        public IValueConverter Formatter
        {
            get => _formatter;

            set
            {
                _formatter = value;

                if (_formatter != null)
                {
                    // A BaseFormatter is deep-copied before this set is attached, so a formatter
                    // passed in is never tied to this dataset. Its scale formatter, if there is
                    // one, is attached as well. Other converters are kept as they are.
                    if (_formatter is BaseFormatter formatter)
                    {
                        _formatter = formatter = formatter.DeepCopy();
                        formatter.EventDataSet = this;

                        var secondaryFormatter = formatter.ScaleFormatter;
                        if (secondaryFormatter != null)
                        {
                            secondaryFormatter.EventDataSet = this;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether UpdatedDataSet
        /// The UpdatedDataSet property tracks updated datasets versus cached datasets.
        /// Setting this to false indicates a cache hit and as such will enable a cache miss on session save.
        /// </summary>
        public bool UpdatedDataSet
        {
            get => m_UpdatedDataSet;

            set => this.m_UpdatedDataSet = value;
        }

        /// <summary>
        /// Gets the name of the datastream, which is used as the display name of the dataset. Out of the
        /// preferred display names (DatastreamName, TagName, FullPath, or PartialPath), this name is used first when
        /// displaying information about the dataset in the Data Hints, Value Table, and Trend Chart when the user hovers over
        /// many symbols.
        /// </summary>
        public string DatastreamName { get; internal set; }

        /// <summary>
        /// Gets the full path of the dataset.
        /// </summary>
        public string PathName { get; internal set; }

        /// <summary>
        /// Gets the context that is attached to the dataset.
        /// </summary>
        public string Context { get; internal set; }

        /// <summary>
        /// Gets the PI server name that the dataset is located on.
        /// </summary>
        public string PIServerName { get; internal set; }

        /// <summary>
        /// Gets the name of the tag.
        /// </summary>
        public string TagName { get; internal set; }

        /// <summary>
        /// Gets the fully-qualified path of the dataset (this a structured representation including the server and database)
        /// </summary>
        public string FullPath { get; internal set; }

        /// <summary>
        /// Gets the partial path of the dataset (this a structured representation excluding the server and database.
        /// </summary>
        public string PartialPath { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether there is pending data for the dataset.
        /// </summary>
        public bool DataPending { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this dataset is a single value (as opposed to a time series).
        /// </summary>
        public bool IsSingleValue { get; internal set; }

        /// <summary>
        /// Sets the datastreamName, pathName, piServerName, serverName properties.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="datastreamName">Name of the datastream.</param>
        public void SetNameProperties(string serverName, string datastreamName)
        {
            this.DatastreamName = datastreamName;
            this.PIServerName = serverName;
            // The path has the form \\server\name. For example, server S1 and datastream T gives
            // \\S1\T, and this also becomes PrimaryPath and FullPath.
            this.PathName = string.Format(CultureInfo.InvariantCulture, "\\\\{0}\\{1}", this.PIServerName, this.DatastreamName);
            PrimaryPath = this.PathName;
            PartialPath = datastreamName;
            TagName = datastreamName;
            FullPath = PathName;
            this.ColumnName = datastreamName;
        }

        /// <summary>
        /// Gets the latest cached value without performing interpolation.
        /// If no value has been set it will return a default that is null and epoch 0.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "SetValueCache is privately defined to EventDataSetCopy")]
        public EventDataVisual LatestValue => this._latestValue;

        /// <summary>
        /// Updates the cached value.
        /// </summary>
        private void UpdateLatestValue()
        {
            // if EDS is constant
            if (this.IsConstant)
            {
                // A constant, such as the not-applicable marker built in CheckLogError, takes
                // precedence over any data held in the set.
                this._latestValue = this.ConstantValue;
                return;
            }

            // if EDS does not exist (example: query might not exist on the server)
            if (this.HasError && this.Count == 0)
            {
                this._latestValue = new EventDataVisual(EventData.NoData(0), this);
                return;
            }

            // if EDS is a single value
            if (!this.IsSingleValue || this.Count == 0)
            {
                this._latestValue = this.SnapshotValue();
                return;
            }

            // if EDS is a time series
            this._latestValue = this[0];
        }

        /// <summary>
        /// Initializes the properties.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="valueColumn">The value column.</param>
        /// <param name="traceSet">The trace set.</param>
        protected override void InitializeProperties(string columnName, Column valueColumn, TraceSet traceSet)
        {
            base.InitializeProperties(columnName, valueColumn, traceSet);
            if (traceSet == null)
            {
                this.PIServerName = string.Empty;
                this.PathName = string.Empty;
                this.TagName = string.Empty;
                this.Context = string.Empty;
                this.FullPath = string.Empty;
                this.PartialPath = string.Empty;
                this.DatastreamName = string.Empty;
                return;
            }

            var prop = traceSet.Properties[(int)OSIsoft.Context.Cog.Properties.Path];
            if (prop != null)
            {
                this.PathName = (string)prop.Value;
            }

            // The stream property with the value column name is used only when there is no Path
            // property. The flag is cleared once it has been used or cannot be used.
            var useValueColumn = prop == null;
            prop = traceSet.Properties[(int)OSIsoft.Context.Cog.Properties.Scope];
            if (prop != null)
            {
                // For an event frame, the context comes from the Conditions property with the
                // EventFrames[ and ] markers removed, then cut back to the part before its last
                // '|'. Any other scope is taken as it stands.
                if (IsEventFrame(prop) == true)
                {
                    var eventPath = traceSet.Properties[(int)OSIsoft.Context.Cog.Properties.Conditions];
                    this.Context = RemoveEventFrameText(eventPath);
                    this.Context = RemovePath(this.Context);
                }
                else
                {
                    this.Context = (string)prop.Value;
                }
            }

            string dstrm = null;
            if (useValueColumn)
            {
                prop = traceSet.Properties[(int)OSIsoft.Context.Cog.Properties.stream];
                if (prop != null)
                {
                    dstrm = (string)prop.Value;
                }
                else
                {
                    useValueColumn = false;
                }
            }

            if (useValueColumn && valueColumn != null)
            {
                this.PathName = dstrm + "." + valueColumn.Name;
                useValueColumn = false;
            }

            prop = traceSet.Properties[(int)OSIsoft.Context.Cog.Properties.pi_server];
            if (prop != null)
            {
                this.PIServerName = (string)prop.Value;
            }
            else
            {
                this.PIServerName = string.Empty;
            }

            prop = traceSet.Properties[(int)OSIsoft.Context.Cog.Properties.tag];
            if (prop != null)
            {
                this.TagName = (string)prop.Value;
            }
            else
            {
                this.TagName = string.Empty;
            }

            // These three are left empty here. Initialize fills them afterwards from
            // DatastreamName, PathName and Context.
            this.FullPath = string.Empty;
            this.PartialPath = string.Empty;
            this.DatastreamName = string.Empty;
        }

        /// <summary>
        /// Removes the last element of the path to get the Context.
        /// 
        /// Path.......................................Context
        /// \\\\server\\sinusoid|Start Time.............\\\\server\\sinusoid
        /// \\\\server\\sinusoid|Hour of the Day........\\\\server\\sinusoid
        /// \\\\server\\DS1|Event Start Time...........\\\\server\\DS1
        /// \\\\server\\DS1|Event Hour.................\\\\server\\DS1
        /// \\\\server\\sinusoid|Start Time|Age........\\\\server\\sinusoid
        /// \\\\server\\sinusoid|Start Time|Count......\\\\server\\sinusoid
        /// \\\\server\\sinusoid|Start Time|Type.......\\\\server\\sinusoid
        /// \\\\server\\sinusoid|End Time|Age..........\\\\server\\sinusoid
        /// \\\\server\\sinusoid|End Time|Count........\\\\server\\sinusoid
        /// \\\\server\\sinusoid|End Time|Type.........\\\\server\\sinusoid
        /// \\\\server\\DS1|Event End Time|Age.........\\\\server\\DS1
        /// \\\\server\\DS1|Event End Time|Count.......\\\\server\\DS1
        /// \\\\server\\DS1|Event End Time|Type........\\\\server\\DS1
        /// 
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>the path without the last element.</returns>
        private static string RemovePath(string context)
        {
            string path = string.Empty;
            // Only the text after the last '|' is dropped. For example, a|b|c becomes a|b. A
            // string with no '|' is returned as it is.
            int index = context.LastIndexOf('|');
            if (index != -1)
            {
                path = context.Substring(0, index);
            }
            else
            {
                path = context;
            }

            return path;
        }

        #region Event Frame helpers

        /// <summary>
        /// Removes the event frame text.
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <returns>A string contianing a dataset parameter absent event frame text information.</returns>
        private static string RemoveEventFrameText(Property prop)
        {
            string path = string.Empty;
            if (prop != null)
            {
                path = RemoveString((string)prop.Value, SymbolEventDataSet.EventFramePrefix);
                path = RemoveString(path, SymbolEventDataSet.EventFrameSuffix);
            }

            return path;
        }

        /// <summary>
        /// Removes the string from a path.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="sub">The sub.</param>
        /// <returns>The substring string.</returns>
        private static string RemoveString(string source, string sub)
        {
            if (!string.IsNullOrWhiteSpace(source))
            {
                if (!string.IsNullOrWhiteSpace(sub))
                {
                    // Only the first match is removed, and the search ignores case. Null or blank
                    // input is returned unchanged.
                    int index = source.IndexOf(sub, StringComparison.CurrentCultureIgnoreCase);
                    if (index != -1)
                    {
                        int length = sub.Length;
                        return source.Remove(index, length);
                    }
                }
            }

            return source;
        }

        /// <summary>
        /// Determines whether the specified prop is an event frame.
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <returns>Whether or not context indicates a Event Frame. True or False.</returns>
        private static bool IsEventFrame(Property prop)
        {
            bool eventframe = false;
            if (prop != null)
            {
                // if the string contains an 'EventFrames['
                if (((string)prop.Value).IndexOf(SymbolEventDataSet.EventFramePrefix, StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    eventframe = true;
                }
            }

            return eventframe;
        }
        #endregion

        /// <summary>
        /// Factory method used for the creation of Visual Event Data.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="stringValue">The string value.</param>
        /// <param name="time">The time.</param>
        /// <param name="eventAttributes">The event attributes.</param>
        /// <returns>Visual Event Data</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Null is valid value")]
        public override EventDataVisual CreateEventData(double value, string stringValue, double time, EventAttributes eventAttributes)
        {
            return new EventDataVisual(value, stringValue, time, eventAttributes, this);
        }

        /// <summary>
        /// Initializes the specified trace set list and returns datasets.
        /// </summary>
        /// <param name="tsList">The trace set list.</param>
        /// <param name="originalContext">The original context.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="datastreamName">Name of the datastream.</param>
        /// <param name="requery">
        /// The UpdatedDataSet property tracks updated datasets versus cached datasets.
        /// Setting this to false indicates a cache hit and as such will enable a cache miss on session save.
        /// </param>
        /// <param name="isSingleValue">Single Value</param>
        /// <returns>Collection of EventDataSets in the provided trace set.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Substring(System.Int32,System.Int32)", Justification = "Ignore here")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Ignore here")]
        public static CustomEventDataSetCollection Initialize(TraceSetList tsList, string originalContext, ICollection<string> columns, string datastreamName, bool requery, bool isSingleValue)
        {
            var ret = new CustomEventDataSetCollection();
            ret.Initialize(tsList, columns);

            DataType dataType = DataType.Undefined;
            // With columns, the data type comes from the "Value" set if there is one, otherwise it
            // stays Undefined. Without columns, it comes from the first set. This one type is then
            // used for every set in CompleteDataSet.
            if (columns != null && columns.Count > 0)
            {
                SymbolEventDataSet valueEds = ret["Value"];
                if (valueEds != null)
                {
                    dataType = valueEds.DataType;
                }
            }
            else
            {
                // no columns returned means dateadd with a trendplot which means it has 'Value' column, otherwise choose the first one.
                if (ret.Count > 0)
                {
                    dataType = ret[0].DataType;
                }
            }

            foreach (var currDS in ret)
            {
                currDS.UpdatedDataSet = requery;
                currDS.DatastreamName = string.Empty;
                // The name is chosen in this order: the datastream name passed in, then the tag,
                // and only when both are empty, the PathName below.
                if (!string.IsNullOrEmpty(datastreamName))
                {
                    currDS.DatastreamName = datastreamName;
                }
                else if (!string.IsNullOrEmpty(currDS.TagName))
                {
                    currDS.DatastreamName = currDS.TagName;
                }

                if (!string.IsNullOrEmpty(currDS.DatastreamName))
                {
                    string colName = currDS.ColumnName;
                    // Only the part of the column name before the first '|' is kept. Any column
                    // other than Value is added as a suffix, for example tag1 with column Max
                    // becomes tag1.Max.
                    if (colName.Contains("|"))
                    {
                        colName = colName.Substring(0, colName.IndexOf("|", StringComparison.OrdinalIgnoreCase));
                    }

                    if (!colName.Equals("Value", StringComparison.OrdinalIgnoreCase))
                    {
                        currDS.DatastreamName = currDS.DatastreamName + "." + colName;
                    }
                }
                else if (!string.IsNullOrEmpty(currDS.PathName))
                {
                    currDS.DatastreamName = currDS.PathName;
                }

                // Path    = \\servername\path\
                // Context = servername + path + property(i.e. "|Value")
                currDS.FullPath = string.Empty;
                if (string.IsNullOrEmpty(currDS.Context))
                {
                    if (!string.IsNullOrEmpty(currDS.PathName))
                    {
                        // If a single element was selected (e.g. Heating Setpoint) symbol datastream name will be the element name
                        // but PathName will return the EM name, or full path + element name
                        int lastend = currDS.PathName.LastIndexOf('\\');
                        if (lastend > 0 && !string.IsNullOrEmpty(currDS.DatastreamName)
                                       && string.Compare(currDS.DatastreamName, currDS.PathName, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            currDS.FullPath = currDS.PathName.Substring(0, lastend + 1) + currDS.DatastreamName;
                        }
                        else
                        {
                            currDS.FullPath = currDS.PathName;
                        }
                    }
                    else if (currDS.ErrorCode == (int)ArchiveReadErrorCodes.AmbiguousPath)
                    {
                        currDS.FullPath = originalContext + "|" + currDS.DatastreamName;
                    }
                }
                else
                {
                    currDS.FullPath = currDS.Context + "|" + currDS.DatastreamName;
                }

                // PartialPath is the text after the last backslash of FullPath. It is empty when
                // FullPath is empty.
                currDS.PartialPath = ParseDisplayName(currDS.FullPath);
                currDS.CompleteDataSet(isSingleValue, dataType);
            }

            return ret;
        }

        /// <summary>
        /// Initializes the specified trace set list and returns datasets.
        /// </summary>
        /// <param name="tsList">The trace set list.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="datastreamName">Name of the datastream.</param>
        /// <param name="requery">
        /// The UpdatedDataSet property tracks updated datasets versus cached datasets.
        /// Setting this to false indicates a cache hit and as such will enable a cache miss on session save.
        /// </param>
        /// <param name="isSingleValue">Single Value</param>
        /// <returns>Returns a collection of EventDataSets.</returns>
        public static CustomEventDataSetCollection Initialize(TraceSetList tsList, ICollection<string> columns, string datastreamName, bool requery, bool isSingleValue)
        {
            return Initialize(tsList, string.Empty, columns, datastreamName, requery, isSingleValue);
        }

        /// <summary>
        /// Completes the data set.
        /// </summary>
        /// <param name="isSingleValue">Single Value</param>
        public void CompleteDataSet(bool isSingleValue)
        {
            CompleteDataSet(isSingleValue, this.DataType);
        }

        /// <summary>Completes the initialization of the data set.</summary>
        /// <param name="isSingleValue">if set to <c>true</c> [is single value].</param>
        /// <param name="dataType">Type of the data.</param>
        private void CompleteDataSet(bool isSingleValue, DataType dataType)
        {
            // A first event that falls later than StartTime by less than TimeTolerance is snapped
            // back onto StartTime. For example, with StartTime 100 and the first event at 100 plus
            // half the tolerance, the event is moved to 100. An event before StartTime, or one a
            // full tolerance or more after it, is left where it is.
            if (this.Count > 0 && this[0].Time > this.StartTime && this[0].Time - this.StartTime < EventDataSetBase<EventDataVisual>.TimeTolerance)
            {
                this[0].Time = this.StartTime;
            }

            this.DataPending = false;
            this.IsSingleValue = isSingleValue;

            // ConstantValue is cleared before CheckLogError so that a marker from an earlier error
            // does not survive when the new error code does not produce one.
            this.ConstantValue = null;

            this.CheckLogError(dataType);

            this.UpdateLatestValue();
        }

        /// <summary>
        /// Initializes the time set list.
        /// </summary>
        internal void InitializeForTesting()
        {
            this.CheckLogError(this.DataType);

            // Update the cached latest value.
            this.UpdateLatestValue();
        }

        /// <summary>
        ///  Check the error
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        private void CheckLogError(DataType dataType)
        {
            if (this.ErrorCode != (int)ArchiveReadErrorCodes.NoError)
            {
                bool logError = true;
                string errorText = null;

                switch (this.ErrorCode)
                {
                    case (int)ArchiveReadErrorCodes.AttributeNotFound:
                        // A missing attribute is shown as not applicable, and not logged, only
                        // when the set has a context. With no context it stays a logged error.
                        if (!string.IsNullOrEmpty(this.Context))
                        {
                            errorText = DataAccessResources.NotApplicable;
                            logError = false;
                        }

                        break;

                    // Error 3000 is shown as not applicable, and not logged, only when the data
                    // type holds strings or times. For numeric types it is left to be logged.
                    case 3000:
                        if (dataType.HasStringValue() || dataType.HasTimeValue())
                        {
                            errorText = DataAccessResources.NotApplicable;
                            logError = false;
                        }

                        break;
                }

                // A not-applicable text makes the set constant. From then on, UpdateLatestValue
                // and AddPendingData treat it as a fixed value.
                if (!string.IsNullOrEmpty(errorText))
                {
                    this.ConstantValue = new EventDataVisual((double)(this.ErrorCode), errorText, 0, EventAttributes.None, this);
                }

                this.LogError = logError;
            }
            else
            {
                this.LogError = false;
            }
        }

        /// <summary>
        /// Determines if the provided path is a shortened display version.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>A string representing the partial path.</returns>
        internal static string ParseDisplayName(string path)
        {
            string name = string.Empty;
            if (!string.IsNullOrEmpty(path))
            {
                // The result is the last backslash-separated segment. For example, \\srv\db\tag
                // gives tag. A path that ends in a backslash gives an empty string.
                string[] strParts = path.Split(new char[] { '\\' });
                if (strParts.Length > 0)
                {
                    name = strParts[strParts.Length - 1];
                }
            }

            return name;
        }

        /// <summary>
        /// Scrolls to the new start and end times. Will only do so if the values have changed.
        /// </summary>
        /// <param name="newStartTime">The new start time.</param>
        /// <param name="newEndTime">The new end time.</param>
        /// <returns>True if the ranges changed, False if they are the same.</returns>
        public bool ScrollToRange(double newStartTime, double newEndTime)
        {
            // dont update the dataset if it is currently updating.
            this.IsUpdating = false;

            // only refresh if the boundaries are different
            if (newStartTime != this.StartTime || newEndTime != this.EndTime)
            {
                // Single-value sets depend only on the end time, so they take their own path and
                // skip the placeholder logic below.
                if (this.IsSingleValue)
                {
                    this.ScrollToRangeEndTime(newStartTime, newEndTime);
                }
                else
                {
                    // fill in some pending data while waiting to pull new data
                    this.AddPendingData(newStartTime, newEndTime);

                    // change boundaries
                    this.StartTime = newStartTime;
                    this.EndTime = newEndTime;
                }

                // The cache is refreshed after the bounds move because SnapshotValue interpolates
                // at the new EndTime.
                this.UpdateLatestValue();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scrolls to range end time.
        /// </summary>
        /// <param name="newStartTime">New start time.</param>
        /// <param name="newEndTime">New end time.</param>
        private void ScrollToRangeEndTime(double newStartTime, double newEndTime)
        {
            this.StartTime = newStartTime;

            // Times are compared after rounding to 5 decimal places, so end times that differ only
            // by rounding noise do not clear the value.
            if (Math.Round(newEndTime, 5) != Math.Round(this.EndTime, 5))
            {
                this.Clear();
                this.DataPending = true;
                // The held value is replaced by a single pending placeholder at the new end time
                // until new data arrives.
                this.Add(EventDataVisual.PendingData(newEndTime, this));
                this.EndTime = newEndTime;

                // to force the refresh of the same tracedata where only enddate changed in case of a single Datetime glyph
                this.IsUpdating = false;
            }
        }

        /// <summary>
        /// Adds the pending data to the dataset before it is is updated with new data.
        /// </summary>
        /// <param name="newStartTime">The new start time.</param>
        /// <param name="newEndTime">The new end time.</param>
        private void AddPendingData(double newStartTime, double newEndTime)
        {
            // This keeps whether placeholders were already pending before the flag is set, for the
            // check at the end.
            bool orgPendingNeeded = this.DataPending;
            // DataPending is set even for constant sets, which return straight after.
            this.DataPending = true;

            // no pending data needed if constant
            if (this.IsConstant)
            {
                return;
            }

            // special single query case
            if (this.StartTime > newStartTime && this.EndTime >= newEndTime)
            {
                // when only start time increases, and new start is inside old range
                if (this.Count > 0 && !this[0].IsGood && !this[0].IsPendingData())
                {
                    // The first row is neither good nor pending, so it is bracketed: one
                    // placeholder goes before it at index 0 and one after it at index 2, both with
                    // its time. The new start falls inside the old range, so only the front needs
                    // filling.
                    this.Insert(0, EventDataVisual.PendingData(this[0].Time, this));
                    this.Insert(2, EventDataVisual.PendingData(this[0].Time, this));
                    return;
                }
            }

            bool pendingNeeded = false;
            if (this.StartTime > newStartTime)
            {
                // if the start time has decreased, add pending data to the beginning to avoid flashing the table
                EventDataVisual startVEventData;
                if (this.Count > 0)
                {
                    startVEventData = this[0];
                }
                else
                {
                    // In an empty set, a temporary event at the new bound stands in, so its time
                    // is used for the placeholder.
                    startVEventData = new EventDataVisual(this) { Time = newStartTime };
                }

                if (!startVEventData.IsPendingData())
                {
                    this.Insert(0, EventDataVisual.PendingData(startVEventData.Time, this));
                    pendingNeeded = true;
                }
            }

            if (this.EndTime < newEndTime)
            {
                // if the end time has increased, add pending data to the end to avoid flashing the table
                EventDataVisual endVEventData;
                if (this.Count > 0)
                {
                    endVEventData = this[this.Count - 1];
                }
                else
                {
                    endVEventData = new EventDataVisual(this) { Time = newEndTime };
                }

                if (!endVEventData.IsPendingData())
                {
                    pendingNeeded = true;
                    this.Add(EventDataVisual.PendingData(endVEventData.Time, this));
                }
            }

            // When no new placeholder was added but earlier ones exist, and the window moved back,
            // a placeholder is put at the new end time. This happens only if FindEventData does
            // not find an event there.
            if (!pendingNeeded && orgPendingNeeded)
            { // no need to add more, but has pending data
                if ((this.StartTime > newStartTime && this.EndTime > newEndTime) ||
                        (this.StartTime > newStartTime && (this.StartTime > newEndTime || this.EndTime > newEndTime)))
                {
                    EventDataVisual startEvent;
                    EventDataVisual endEvent;
                    if (!this.FindEventData(newEndTime, out startEvent, out endEvent))
                    {
                        int insertIdx = this.FindEventDataIndex(newEndTime);
                        this.Insert(insertIdx + 1, EventDataVisual.PendingData(newEndTime, this));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached snapshot value, which is the value returned when the dataset's scroll bar is
        /// all the way to the right and the time range is [*, *] or [NOW, NOW].
        /// </summary>
        /// <returns>Snapshot value.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "SetValueCache is privately defined to EventDataSetCopy")]
        public EventDataVisual SnapshotValue()
        {
            EventDataVisual prevEvt, nextEvt;

            // use EndTime as we want the latest (as we expect most recent data first we can use EndTime)
            if (!this.FindEventData(this.EndTime, out prevEvt, out nextEvt))
            {
                return new EventDataVisual(EventData.NoData(this.EndTime), this);
            }

            // Interpolate to get the latest value.
            return this.Interpolate(this.EndTime, InterpolateModes.None);
        }

        /// <summary>
        /// Scans the event data set while checking the criteria for each attribute and calculates a MinValue and MaxValue.
        /// </summary>
        /// <param name="logarithmic">if set to <c>true</c> [logarithmic].</param>
        /// <param name="startTime">startTime as OADate.</param>
        /// <param name="endTime">endTime as OADate.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <returns>True if range is changed, false otherwise.</returns>
        public bool AutoRange(bool logarithmic, double startTime, double endTime, out double minValue, out double maxValue)
        {
            return EventDataSetUtilities<SymbolEventDataSet, EventDataVisual>.AutoRange(this, logarithmic, startTime, endTime, out minValue, out maxValue);
        }

        /// <summary>
        /// Scans the event data set while checking the criteria for each attribute and calculates a MinValue and MaxValue.
        /// Scans between StartTime and EndTime in the event data set.
        /// </summary>
        /// <param name="logarithmic">if set to <c>true</c> [logarithmic].</param>
        /// <param name="minValue">The min value.</param>
        /// <param name="maxValue">The max value.</param>
        /// <returns>True if range is changed, false otherwise.</returns>
        public bool AutoRange(bool logarithmic, out double minValue, out double maxValue)
        {
            return this.AutoRange(logarithmic, this.StartTime, this.EndTime, out minValue, out maxValue);
        }

        /// <summary>
        /// Combines an existing dataset with this dataset.
        /// </summary>
        /// <param name="evtData">Event Data Set.</param>
        internal void MergeEventData(SymbolEventDataSet evtData)
        {
            // If the set is empty, lastTime stays at -1, so incoming events that use -1 keep it.
            double lastTime = -1;
            if (this.Count > 0)
            {
                var evt = this[this.Count - 1];

                lastTime = evt.Time;

                // if this new data has a count of 1, the time is -1 and the last data item is not good,
                // and the alternate event data is also not good,
                // then the new data has overridden the old error message and the old error message should be removed.
                if (evtData.Count == 1 && evtData[0].Time == -1 && !evt.IsGood && !evtData[0].IsGood &&
                    evtData.ErrorCode == evt.Value && evtData[0].StringValue == evt.StringValue)
                {
                    this.Remove(evt);
                }
            }

            for (int i = 0; i < evtData.Count; i++)
            {
                // A time of -1 marks an event with no timestamp yet. It is stamped with the
                // previous last time so that it sorts at the end.
                if (evtData[i].Time == -1)
                {
                    evtData[i].Time = lastTime;
                }

                // The incoming event objects are added themselves, and those with time -1 have
                // already been changed in place.
                this.Add(evtData[i]);
            }

            // Update the cached latest value.
            this.UpdateLatestValue();
        }

        /// <summary>
        /// Sometimes queries can return data that is not nicely aligned with the query end time
        /// For example: at 04:41:50 in a 5-second interval query you can get back the event whose timestamp is at 04:42:00
        /// Because the timestamp aligns with the end of the query, it does not render on the next query
        /// The normalization process would have pushed the data back a little so it will render correctly and not get queried again
        ///
        /// In other cases, pending data timestamps need to get updated so they do not get re-queried as well.
        /// </summary>
        /// <param name="lastTimeUpdated">The last time updated.</param>
        internal void UpdateEventTime(double lastTimeUpdated)
        {
            bool updatedLatestValue = false;
            for (int i = 0; i < this.Count; i++)
            {
                // This is pending data
                if (this[i].Time == -1)
                {
                    this[i].Time = lastTimeUpdated;
                    updatedLatestValue = true;
                }
            }

            if (updatedLatestValue)
            {
                // Update the cached latest value.
                this.UpdateLatestValue();
            }
        }

        /// <summary>
        /// Returns a name based on value or empty if not found.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="stateName">The state name.</param>
        /// <returns>
        ///   Returns a state value.
        /// </returns>
        public bool GetStateName(double value, out string stateName)
        {
            if (this.States != null)
            {
                // Fast path: the states are taken to run on from Minimum in steps of one, so the
                // value less Minimum gives the index. For example, with Minimum 2 and value 5, the
                // index is 3. The value of that state must still match exactly before its name is
                // used, otherwise a linear scan follows.
                int pos = (int)Math.Floor(value) - (int)this.Minimum;
                if (pos >= 0 && pos < this.States.Length)
                {
                    var state = this.States[pos];
                    if (state.Value == value)
                    {
                        stateName = state.Name;
                        return true;
                    }
                }

                // A value that is not a whole number can never equal a state value here, so the
                // scan is skipped. It still returns true, because the set has states, but with an
                // empty name.
                if (value != Math.Floor(value))
                {
                    stateName = string.Empty;
                    return true;
                }

                foreach (PIDataServices.DataAccess.State state in this.States)
                {
                    if (state.Value == value)
                    {
                        stateName = state.Name;
                        return true;
                    }
                }

                // Returning true with an empty name means the set is digital but no state has this
                // value. Returning false is kept only for sets with no states.
                stateName = string.Empty;
                return true;
            }

            stateName = string.Empty;
            return false;
        }

        /// <summary>
        /// Builds the full datastream name.
        /// </summary>
        /// <param name="serverNameVisible">The server name visible.</param>
        /// <param name="datastreamNameVisible">The datastream name visible.</param>
        /// <returns>
        /// Full datastream name.
        /// </returns>
        public string BuildFullDatastreamName(Visibility serverNameVisible, Visibility datastreamNameVisible)
        {
            string fullDatastreamName = string.Empty;
            if (serverNameVisible == Visibility.Visible)
            {
                // The server part is written as \\server and the name is joined with a single
                // backslash. If both are hidden the result is an empty string.
                fullDatastreamName = @"\\" + this.PIServerName;
                if (datastreamNameVisible == Visibility.Visible)
                {
                    fullDatastreamName += @"\" + this.DatastreamName;
                }
            }
            else if (datastreamNameVisible == Visibility.Visible)
            {
                fullDatastreamName = this.DatastreamName;
            }

            return fullDatastreamName;
        }

        /// <summary>
        /// Determines whether [the specified set] [has digital states].
        /// </summary>
        /// <param name="set">The set.</param>
        /// <returns>True or False.</returns>
        public static bool HasDigitalStates(SymbolEventDataSet set)
        {
            // A set counts as digital when it has any state table at all, even an empty one.
            if (set != null && set.States != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the digital state min and max for the specified data set.
        /// </summary>
        /// <param name="set">The set.</param>
        /// <param name="min">The minimum value for state set.</param>
        /// <param name="max">The maximum value for state set.</param>
        public static void GetDigitalStateMinMax(SymbolEventDataSet set, ref double min, ref double max)
        {
            if (HasDigitalStates(set))
            {
                min = set.Minimum;
                max = set.Maximum;
            }
        }

        internal bool IsConstant => this.ConstantValue != null;
        
        internal bool LogError { get; set; }

        /// <summary>Adds the event data set to the XmlWriter.</summary>
        /// <param name="writer">The writer.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.EndsWith(System.String,System.StringComparison)", Justification = "String comparison is explicitly defined.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Parameter verified by precondition")]
        internal virtual void ExportData(XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }

            // Statistic columns, whose paths end in these suffixes and are matched without regard
            // to case, are not written. For other columns this writes a header row, a range row,
            // one row per event, an optional error row, and then an empty separator row.
            if (!this.FullPath.EndsWith(".Minimum", StringComparison.OrdinalIgnoreCase)
                && !this.FullPath.EndsWith(".Maximum", StringComparison.OrdinalIgnoreCase)
                && !this.FullPath.EndsWith(".Average", StringComparison.OrdinalIgnoreCase)
                && !this.FullPath.EndsWith(".StdDev", StringComparison.OrdinalIgnoreCase)
                && !this.FullPath.EndsWith(".pStdDev", StringComparison.OrdinalIgnoreCase)
                && !this.FullPath.EndsWith(".Range", StringComparison.OrdinalIgnoreCase))
            {
                XmlExport.WriteRow(writer, this.FullPath);
                XmlExport.WriteRangeAsRow(writer, this.StartTimeAsDateTime, this.EndTimeAsDateTime, true);
                if (this.Count > 0)
                {
                    for (int z = 0; z < this.Count; z++)
                    {
                        this[z].ExportData(writer);
                    }
                }

                // Error 1003 is not written as an error row. Any other error adds its code and
                // description.
                if (this.HasError && this.ErrorCode != 1003)
                {
                    writer.WriteStartElement("Row");
                    XmlExport.WriteCell(writer, this.ErrorCode);
                    XmlExport.WriteCell(writer, this.ErrorDescription);
                    writer.WriteEndElement();
                }

                XmlExport.WriteRow(writer, string.Empty);
            }
        }
    }
}
