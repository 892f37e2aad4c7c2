using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Collections.ObjectModel;
using OSIsoft.PISymbols.LogManager;
using OSIsoft.Context.Cog;
using OSIsoft.PISymbols.DataLibrary;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// ShaperResult helps to fetch results from ShaperCollection
    /// </summary>
    public class ShaperResult : INotifyContainedPropertyChanged, IResult, IShaperResult
    {
        /// <summary>
        /// The parent ResultSet
        /// </summary>
        public IResultShaper Parent { get; private set; }

        /// <summary>
        /// Construction a new ShaperResult
        /// </summary>
        public ShaperResult() : this(null)
        {
            
        }

        /// <summary>
        /// Construction a new ShaperResult
        /// </summary>
        /// <param name="parent">The parent ResultShaper</param>
        public ShaperResult(IResultShaper parent)
        {
            // Index starts at -1 to mean "not placed in a result set". RemoveItem does nothing
            // while Index is below zero.
            Parent = parent;
            _latestValue = null;
            Index = -1;
        }

        /// <summary>
        /// EventDataSet
        /// </summary>
        [CLSCompliant(false)]
        protected SymbolEventDataSet _eventDataSet;

        /// <summary>
        /// The EventData for cache
        /// </summary>
        [CLSCompliant(false)]
        public SymbolEventDataSet EventDataSet
        {
            get
            {
                return _eventDataSet;
            }

            set
            {
                // Assigning the instance already held raises no notification and does not refresh
                // LatestValue.
                if (_eventDataSet != value)
                {
                    // The old set is kept so that each field can be compared and only the
                    // properties that really changed are notified.
                    SymbolEventDataSet tmpDataSet = _eventDataSet;

                    _eventDataSet = value;

                    // If either the old or the new set is null, every dependent property is
                    // notified. Each of them switches between an empty or null value and real
                    // data.
                    if (tmpDataSet != null && null != _eventDataSet)
                    {
                        //Just raise NotifyPropertyChanged events for the changed properties
                        //(in order to minimize UI flicker caused by change notification)
                        if (tmpDataSet.DatastreamName != _eventDataSet.DatastreamName)
                        {
                            NotifyPropertyChanged("TagName");
                        }

                        if (tmpDataSet.Description != _eventDataSet.Description)
                        {
                            NotifyPropertyChanged("Description");
                        }

                        if (tmpDataSet.EngineeringUnits != _eventDataSet.EngineeringUnits)
                        {
                            NotifyPropertyChanged("EngineeringUnits");
                        }

                        if (tmpDataSet.FullPath != _eventDataSet.FullPath)
                        {
                            NotifyPropertyChanged("Path");
                        }

                        if (tmpDataSet.PartialPath != _eventDataSet.PartialPath)
                        {
                            NotifyPropertyChanged("DisplayName");
                        }

                        if (tmpDataSet.IsUpdating != _eventDataSet.IsUpdating)
                        {
                            NotifyPropertyChanged("IsUpdating");
                        }
                    }
                    else
                    {
                        //Just raise NotifyPropertyChanged events for the changed properties
                        //(in order to minimize UI flicker cause by change notification)
                        NotifyPropertyChanged("TagName");
                        NotifyPropertyChanged("Description");
                        NotifyPropertyChanged("EngineeringUnits");
                        NotifyPropertyChanged("Path");
                        NotifyPropertyChanged("DisplayName");
                        NotifyPropertyChanged("IsUpdating");
                    }

                    // EventDataSet is always notified on a real change. LatestValue is then
                    // rebuilt from the new set, or becomes a NoData visual when the set is null.
                    NotifyPropertyChanged("EventDataSet");
                    UpdateLatestValue();
                }
            }
        }

        /// <summary>
        /// TagName
        /// </summary>
        public string TagName
        {
            get
            {
                // TagName, DisplayName and Path give string.Empty without a data set, while
                // Description and EngineeringUnits give null. Bindings and XML output see that
                // difference.
                return (EventDataSet != null ? EventDataSet.DatastreamName : string.Empty);
            }
        }

        /// <summary>
        /// DisplayName
        /// </summary>
        public string DisplayName
        {
            get
            {
                return (EventDataSet != null ? EventDataSet.PartialPath : string.Empty);
            }
        }

        /// <summary>
        /// Path
        /// </summary>
        public string Path
        {
            get
            {
                return (EventDataSet != null ? EventDataSet.FullPath : string.Empty);
            }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get
            {
                return (EventDataSet != null ? EventDataSet.Description : null);
            }
        }

        /// <summary>
        /// EngineeringUnits
        /// </summary>
        public string EngineeringUnits
        {
            get
            {
                return (EventDataSet != null ? EventDataSet.EngineeringUnits : null);
            }
        }

        /// <summary>
        /// IsUpdating
        /// </summary>
        public bool IsUpdating
        {
            get
            {
                return _eventDataSet != null && _eventDataSet.IsUpdating;
            }

            set
            {
                // Without a data set the value is dropped and no notification is raised, so the
                // getter keeps returning false.
                if (_eventDataSet != null)
                {
                    _eventDataSet.IsUpdating = value;
                    NotifyPropertyChanged("IsUpdating");
                }
            }
        }

        /// <summary>
        /// Clear result with bad status
        /// </summary>
        public virtual void Clear()
        {
            // This goes through the EventDataSet setter, so every dependent property is notified
            // and LatestValue becomes a NoData visual.
            EventDataSet = null;
        }

        /// <summary>
        /// Scroll Event data.
        /// </summary>
        /// <param name="startUtcTime">The start UTC time</param>
        /// <param name="endUtcTime">The end UTC time</param>
        internal virtual void EventDataSetScrollToRange(double startUtcTime, double endUtcTime)
        {
            // The action runs later through the task list; a data set that does not exist by
            // then, as after Clear, is skipped.
            AddTask(() =>
                    {
                        if (EventDataSet != null && EventDataSet.ScrollToRange(startUtcTime, endUtcTime))
                        {
                            NotifyPropertyChanged("EventDataSet");
                            UpdateLatestValue();
                        }
                    });
        }

        /// <summary>
        /// Set the EventDataSet
        /// </summary>
        /// <param name="set">The new SymbolEventDataSet</param>
        internal void SetEventDataSet(SymbolEventDataSet set)
        {
            AddTask(() =>
                {
                    EventDataSet = set;
                });
        }

        /// <summary>
        /// EventDataSetScrollToRange the specified set.
        /// </summary>
        /// <param name="set">The SymbolEventDataSet</param>
        [CLSCompliant(false)]
        internal void EventDataSetScrollToRange(SymbolEventDataSet set)
        {
            // The incoming set is moved to the current set's time window at once, on the calling
            // thread, before the swap is queued, so replacing data keeps the visible range. With
            // no current set, the incoming set keeps its own range.
            if (EventDataSet != null)
            {
                double startTime = EventDataSet.StartTime;
                double endTime = EventDataSet.EndTime;
                set.ScrollToRange(startTime, endTime);
            }
            SetEventDataSet(set);
        }

        /// <summary>
        /// The Event fires when the IsUpdating property of the Result changed.
        /// </summary>
        public event PropertyChangedEventHandler IsUpdatingChanged;

        /// <summary>
        /// Lock result with no data update
        /// </summary>
        internal virtual void EventDataSetLock()
        {
            AddTask(EventDataSetLockHelper);
        }

        /// <summary>
        /// Lock result with no data update
        /// </summary>
        internal void EventDataSetLockHelper()
        {
            // Only a change from updating to not updating raises IsUpdatingChanged, with an empty
            // property name. A second lock raises nothing.
            if (_eventDataSet != null && IsUpdating == true)
            {
                IsUpdating = false;
                if (IsUpdatingChanged != null)
                {
                    IsUpdatingChanged(this, new PropertyChangedEventArgs(""));
                }
            }
        }

        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify the name of property changed
        /// </summary>
        /// <param name="property">property</param>
        protected void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                // Off the parent's valid thread the notification is queued on the parent's
                // EventList instead of raised here. Without a parent it is raised on whatever
                // thread calls.
                if (Parent != null && !Parent.IsValidThread())
                {
                    Parent.EventList.AddEventItem(this, property, PropertyChanged);
                }
                else
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
        }

        /// <summary>
        /// Adds the specified action to the task list.
        /// </summary>
        /// <param name="action">The action to be added.</param>
        protected void AddTask(Action action)
        {
            EventItemList.AddEventItem(Parent, action);
        }

        /// <summary>
        /// Notifies the property change event if the property of the event change object has changed.
        /// </summary>
        /// <param name="property"></param>
        protected void NotifyContainedPropertyChanged(string property)
        {
            // Listeners of the contained properties are routed by the same thread rule as
            // PropertyChanged.
            if (ContainedPropertyChanged != null)
            {
                if (Parent != null && !Parent.IsValidThread())
                {
                    Parent.EventList.AddEventItem(this, property, ContainedPropertyChanged);
                }
                else
                {
                    ContainedPropertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
        }

        /// <summary>
        /// Last updated time for this ShaperResult
        /// </summary>
        public DateTime LastUpdatedTime
        {
            get
            {
                return _lastUpdatedTime;
            }

            internal set
            {
                // This notifies on every assignment, even when the time is unchanged.
                _lastUpdatedTime = value;
                NotifyPropertyChanged("LastUpdatedTime");
            }
        }

        /// <summary>
        /// LatestValue
        /// </summary>
        [CLSCompliant(false)]
        protected EventDataVisual _latestValue;

        /// <summary>
        /// LastUpdatedTime
        /// </summary>
        [CLSCompliant(false)]
        protected DateTime _lastUpdatedTime;

        /// <summary>
        /// The Latest EventValue for cache
        /// </summary>
        [CLSCompliant(false)]
        public EventDataVisual LatestValue
        {
            get
            {
                return _latestValue;
            }

            set
            {
                if(_latestValue != value)
                {
                    EventDataVisual tmpEventVisual = _latestValue;

                    _latestValue = value;
                    NotifyPropertyChanged("LatestValue");

                    // Only changes in DisplayValue and Time are forwarded as contained changes.
                    // Other fields of the visual raise only "LatestValue".
                    if (tmpEventVisual != null && value != null)
                    {
                        //Just raise NotifyPropertyChanged events for the changed properties
                        //(in order to minimize UI flicker caused by change notification)
                        if (tmpEventVisual.DisplayValue != value.DisplayValue)
                        {
                            NotifyContainedPropertyChanged("LatestValue.DisplayValue");
                        }

                        if (tmpEventVisual.Time != value.Time)
                        {
                            NotifyContainedPropertyChanged("LatestValue.Time");
                        }  
                    }
                    else
                    {
                        //Just raise NotifyPropertyChanged events for the changed properties
                        //(in order to minimize UI flicker caused by change notification)
                        NotifyContainedPropertyChanged("LatestValue.DisplayValue");
                        NotifyContainedPropertyChanged("LatestValue.Time");
                    }
                }
                else if (_latestValue != null && value != null)
                {
                    // The 2 EventDataVisual object are the same, so they are not actually updated, but the content may be update because the contained formater is updated.
                    // If the formater is updated, we need to fire property update for containing object. 
                    // But we are not sure whether the Formatter is updated, therefor it is better to update the display value to make the displaying in the tags and calcluation tab updated.

                    if(_latestValue.DisplayValue != value.DisplayValue)
                    {
                        _latestValue = value;

                        NotifyPropertyChanged("LatestValue");
                        NotifyContainedPropertyChanged("LatestValue.DisplayValue");
                        NotifyContainedPropertyChanged("LatestValue.Time");
                    }
                }
            }
        }

        /// <summary>
        /// Merge new evtData with previous EventData at the minimum interval.
        /// </summary>
        /// <param name="evtData">evtData</param>
        internal virtual void MergeEventData(SymbolEventDataSet evtData)
        {
            // With an existing set, the new data is merged into it on the task list. Otherwise the
            // incoming set becomes the data set, or is merged into one an earlier task set.
            if (null != EventDataSet)
            {
                this.AddTask(() =>
                    {
                        EventDataSet.MergeEventData(evtData);
                        NotifyPropertyChanged("EventDataSet");
                        UpdateLatestValue();
                    });
            }
            else
            {
                // chart and trend need update current time for first event
                evtData.UpdateEventTime(evtData.CurrentTime);

                AddTask(() =>
                    {
                        if (null != EventDataSet)
                        {
                            EventDataSet.MergeEventData(evtData);
                            NotifyPropertyChanged("EventDataSet");
                            UpdateLatestValue();
                        }
                        else
                        {
                            EventDataSet = evtData;
                        }
                    });
            }
        }

        /// <summary>
        /// Update cached latest value and time if there is any change
        /// </summary>
        protected void UpdateLatestValue()
        {
            if (null == EventDataSet)
            {
                // Without a data set a NoData visual replaces the previous value, so a stale
                // reading is not left on display.
                LatestValue = new EventDataVisual(OSIsoft.PIDataServices.DataAccess.EventData.NoData(0), null);
            }
            else
            {
                LatestValue = EventDataSet.LatestValue;
            }
        }

        /// <summary>
        /// DataSource which definition this data.0 for global, others for user defined
        /// </summary>
        public string DatasourceId { get; set; }

        /// <summary>
        /// Result index in its resultset
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Notify the actual data range changes. Use to update the datetimeFormat duration.
        /// </summary>
        /// <param name="actualDataRangeChange">the duration changes</param>
        public void NotifyActualDataRangeChange(double actualDataRangeChange)
        {
            // Only Float32 series have their time formatters adjusted. Other data types keep their
            // duration.
            if (EventDataSet != null && EventDataSet.Formatter != null && EventDataSet.DataType == OSIsoft.PIDataServices.DataAccess.DataType.Float32)
            {
                var formatter = EventDataSet.Formatter as BaseFormatter;

                if (formatter != null)
                {
                    if (formatter.TimeFormatter != null)
                    {
                        // The direct time formatter and the scale formatter's time formatter both
                        // get the same duration. Each is written only when it differs.
                        var timeFormat = formatter.TimeFormatter as DateTimeBaseFormatter;
                        if (timeFormat != null && timeFormat.Duration != actualDataRangeChange)
                        {
                            timeFormat.Duration = actualDataRangeChange;
                        }
                    }

                    if (formatter.ScaleFormatter != null && formatter.ScaleFormatter.TimeFormatter != null)
                    {
                        var timeFormat = formatter.ScaleFormatter.TimeFormatter as DateTimeBaseFormatter;
                        if (timeFormat != null && timeFormat.Duration != actualDataRangeChange)
                        {
                            timeFormat.Duration = actualDataRangeChange;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cached eventvalue property changed event
        /// </summary>
        public event PropertyChangedEventHandler ContainedPropertyChanged;

        /// <summary>
        /// Remove item from parent resultshaper
        /// </summary>
        public void RemoveItem()
        {
            // A result not yet placed in a set (Index -1) is left alone.
            if (Parent != null && Index >= 0)
            {
                Parent.RemoveItem(new List<int> { Index });
            }
        }

        /// <summary>
        /// Auto rescale and center axis
        /// </summary>
        internal virtual bool AutoRange(bool Logarithmic, bool xDataType, out double minValue, out double maxValue)
        {
            // The outputs start at the opposite extremes, MaxValue for min and MinValue for max.
            // If there is no data set they stay that way and false is returned. xDataType plays no
            // part here.
            minValue = double.MaxValue;
            maxValue = double.MinValue;
            if(EventDataSet != null)
            {
                return EventDataSet.AutoRange(Logarithmic, out minValue, out maxValue);
            }
            return false;
        }

        /// <summary>
        /// Check if the result is a AnalysisType result.
        /// </summary>
        /// <param name="type">The </param>
        /// <returns>true, if the result contains AnalysisType</returns>
        public bool ContainsAnalysis(AnalysisType type)
        {
            // Returns false both for a null list and for an empty one.
            if (AnalysisResults != null && AnalysisResults.Count > 0 && AnalysisResults.Any(item => item.AnalysisType == type))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Return the AnalysisResult according to the AnalysisType. If there are more than one such analysis in the list, the first item will be returned.
        /// </summary>
        /// <param name="type">The AnalysisType for the item.</param>
        /// <returns>An AnalysisResult object or null.</returns>
        public AnalysisResult GetAnalysis(AnalysisType type)
        {
            if (AnalysisResults != null)
            {
                // When the same type appears more than once, the first entry in list order wins.
                for (int i = 0; i < AnalysisResults.Count; i++)
                {
                    if (AnalysisResults[i].AnalysisType == type)
                    {
                        return AnalysisResults[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Analysis Results for the trace grid
        /// </summary>
        public ReadOnlyCollection<AnalysisResult> AnalysisResults { get; set; }

        /// <summary>
        /// Comvert to string
        /// </summary>
        public virtual void ToStringXml(System.Xml.XmlWriter writer)
        {
            if (writer != null)
            {
                XmlUtility.WriteGenericStartElement(writer, this);
                // Path is written as an empty string when there is no data set.
                writer.WriteAttributeString("DatasourceId", this.DatasourceId);
                writer.WriteAttributeString("Path", this.Path);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// ExportData
        /// </summary>
        /// <param name="writer">export date writer</param>
        public virtual void ExportData(XmlWriter writer)
        {
            if(writer != null)
            {
                if (EventDataSet != null)
                {
                    EventDataSet.ExportData(writer);
                }
            }
        }

        /// <summary>
        /// ExportSingleRow
        /// </summary>
        /// <param name="xmlWriter"></param>
        /// <param name="field"></param>
        /// <param name="sampleShaperResult"></param>
        /// <param name="extraBlank"></param>
        [CLSCompliant(false)]
        public virtual void ExportSingleRow(System.Xml.XmlWriter xmlWriter, Field field, ref ShaperResult sampleShaperResult, bool extraBlank)
        {
            if (xmlWriter == null)
            {
                return;
            }
            
            if (EventDataSet != null)
            {
                // Across the calls for one row, the ref argument ends up holding the result with
                // the most points, and the caller starts it at null. It is only ever set to a
                // result that has a data set at that moment.
                if (sampleShaperResult == null || sampleShaperResult.EventDataSet.Count < EventDataSet.Count)
                {
                    //find the result with the longest data count

                    sampleShaperResult = this;
                }

                // Fields other than these three write no cell.
                switch (field)
                {
                    case Field.Server:
                        XmlExport.WriteCell(xmlWriter, EventDataSet.PIServerName);
                        break;
                    case Field.FullPath:
                        XmlExport.WriteCell(xmlWriter, EventDataSet.FullPath);
                        break;
                    case Field.PartialPath:
                        XmlExport.WriteCell(xmlWriter, EventDataSet.PartialPath);
                        break;
                }

                // extraBlank appends one spacer cell after the field cell.
                if (extraBlank)
                {
                    XmlExport.WriteCell(xmlWriter, "");
                }
            }
            else //When EventDataSet is null
            {
                // Without a data set, one blank cell still takes the field's column, so the cells
                // after it stay aligned.
                XmlExport.WriteCell(xmlWriter, "");

                if (extraBlank)
                {
                    XmlExport.WriteCell(xmlWriter, "");
                }
            }
        }
    }
}
