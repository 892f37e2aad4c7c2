/*
 * Extends the single-series result with a second event data set for the X axis, while the
 * inherited EventDataSet serves as Y, and with a collection of X/Y value pairs built for a join
 * type. Most changes are handed to the inherited AddTask, which passes the action with the parent
 * to EventItemList.AddEventItem, and notifications go through the inherited NotifyPropertyChanged.
 * MergeEventData picks one of four paths depending on which of the two sets exist when it is
 * called. Scrolling, locking, auto-ranging, XML output and export each cover both axes, and Clear
 * resets the pair and X before the base clears Y.
 */
using System;
using OSIsoft.PISymbols.LogManager;
using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.Utilities;
using System.Xml;
using OSIsoft.Context.Cog;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// ShaperResultXY
    /// </summary>
    public class ShaperResultXY : ShaperResult
    {
        /// <summary>
        /// Construction a new ShaperResultXY
        /// </summary>
        public ShaperResultXY()
        {
        }

        /// <summary>
        /// Construction a new ShaperResult
        /// </summary>
        /// <param name="parent">The parent ResultShaper</param>
        public ShaperResultXY(IResultShaper parent) : base(parent)
        {
        }

        /// <summary>
        /// EventDataSetX
        /// </summary>
        private SymbolEventDataSet _eventDataSetX;

        /// <summary>
        /// The Event for X axis
        /// </summary>
        [CLSCompliant(false)]
        public SymbolEventDataSet EventDataSetX
        {
            get
            {
                return _eventDataSetX;
            }

            set
            {
                // There is no equality check, so every assignment, including the same value or
                // null, raises both notifications. IsUpdatingX is raised too because its getter
                // reads this field.
                _eventDataSetX = value;
                NotifyPropertyChanged("EventDataSetX");
                NotifyPropertyChanged("IsUpdatingX");
            }
        }

        /// <summary>
        /// PairXY
        /// </summary>
        private PairDataSetCollection<EventDataVisual, SymbolEventDataSet> _pairXY;

        /// <summary>
        /// The paired value of X and Y
        /// </summary>
        public PairDataSetCollection<EventDataVisual, SymbolEventDataSet> PairXY
        {
            get
            {
                return _pairXY;
            }

            set
            {
                // Like EventDataSetX, this setter notifies on every assignment, whether or not the
                // value changed.
                _pairXY = value;
                NotifyPropertyChanged("PairXY");
            }
        }

        /// <summary>
        /// Merge the event data sets into current ShaperResultXY
        /// </summary>
        /// <param name="evtDataX">evtDataX</param>
        /// <param name="evtData">evtData</param>
        /// <param name="jt">jt</param>
        /// <param name="isXMerge">Whether to update the xAxis</param>
        [CLSCompliant(false)]
        internal void MergeEventData(SymbolEventDataSet evtDataX, SymbolEventDataSet evtData, JoinType jt, bool isXMerge)
        {
            // Which sets exist is checked here, when the method is called, not when the queued
            // action later runs.
            if (EventDataSet != null && EventDataSetX != null)
            {
                AddTask(() =>
                {
                    // When isXMerge is false, evtDataX is ignored and the pair is rebuilt from the
                    // existing X set.
                    if (isXMerge)
                    {
                        EventDataSetX.MergeEventData(evtDataX);
                    }
                    EventDataSet.MergeEventData(evtData);
                    // The pair is rebuilt only after both merges, so it reflects the merged data
                    // of both axes.
                    PairXY = BuildPairDataSet(EventDataSetX, EventDataSet, jt);
                    if (isXMerge)
                    {
                        NotifyPropertyChanged("EventDataSetX");
                        NotifyPropertyChanged("IsUpdatingX");
                    }
                    NotifyPropertyChanged("EventDataSet");
                    UpdateLatestValue();
                });
            }
            else if (EventDataSet != null && EventDataSetX == null)
            {
                // The incoming X set's event time is stamped with its current time before it
                // becomes the X set, as the base class does for a first event.
                if (isXMerge)
                {
                    // update current time for first event
                    evtDataX.UpdateEventTime(evtDataX.CurrentTime);
                }
                AddTask(() =>
                    {
                        EventDataSet.MergeEventData(evtData);
                        // When isXMerge is false, the pair is built from evtDataX, but
                        // EventDataSetX stays null because it is assigned only under isXMerge.
                        PairXY = BuildPairDataSet(evtDataX, EventDataSet, jt);
                        if (isXMerge)
                        {
                            EventDataSetX = evtDataX;
                        }
                        NotifyPropertyChanged("EventDataSet");
                        UpdateLatestValue();
                    });
            }
            else if (EventDataSetX != null && EventDataSet == null)
            {
                // update current time for first event
                evtData.UpdateEventTime(evtData.CurrentTime);

                AddTask(() =>
                    {
                        if (isXMerge)
                        {
                            EventDataSetX.MergeEventData(evtDataX);
                        }
                        // EventDataSet is assigned last. Its setter raises the per-field
                        // notifications and calls UpdateLatestValue, so this path does not call it
                        // explicitly.
                        PairXY = BuildPairDataSet(EventDataSetX, evtData, jt);
                        if (isXMerge)
                        {
                            NotifyPropertyChanged("EventDataSetX");
                            NotifyPropertyChanged("IsUpdatingX");
                        }
                        EventDataSet = evtData;
                    });
            }
            else if (EventDataSetX == null && EventDataSet == null)
            {
                // Both sets are new here, so each gets its current event time stamped before use.
                // The X set is stamped only when it is being merged.
                evtData.UpdateEventTime(evtData.CurrentTime);
                if (isXMerge)
                {
                    evtDataX.UpdateEventTime(evtDataX.CurrentTime);
                }

                // In this path the pair is built on the calling thread before queuing. Only the
                // property assignments are deferred.
                PairDataSetCollection<EventDataVisual, SymbolEventDataSet> pairXY = BuildPairDataSet(evtDataX, evtData, jt);
                AddTask(() =>
                    {
                        PairXY = pairXY;
                        if (isXMerge)
                        {
                            EventDataSetX = evtDataX;
                        }

                        EventDataSet = evtData;
                    });
            }
        }

        /// <summary>
        /// Set the new SymbolEventDataSet for both x and y
        /// </summary>
        /// <param name="setX">The X data</param>
        /// <param name="setY">The Y data</param>
        /// <param name="jt">The Join type</param>
        [CLSCompliant(false)]
        internal void SetEventDataSet(SymbolEventDataSet setX, SymbolEventDataSet setY, JoinType jt)
        {
            // The pair is built right away, and the assignments are queued in the order pair, X,
            // Y. When the Y setter fires its notifications and refreshes LatestValue, the pair and
            // X set are already in place.
            PairDataSetCollection<EventDataVisual, SymbolEventDataSet> pairXY = BuildPairDataSet(setX, setY, jt);
            AddTask(() =>
                    {
                        PairXY = pairXY;
                        EventDataSetX = setX;
                        EventDataSet = setY;
                    });
        }

        /// <summary>
        /// BuildPairDataSet
        /// </summary>
        /// <param name="xEventDataSet">x EventDataSet</param>
        /// <param name="yEventDataSet">y EventDataSet</param>
        /// <param name="joinType">join type</param>
        /// <returns>The paired data set</returns>
        internal static PairDataSetCollection<EventDataVisual, SymbolEventDataSet> BuildPairDataSet(SymbolEventDataSet xEventDataSet, SymbolEventDataSet yEventDataSet, JoinType joinType)
        {
            // Pairing is delegated entirely to PairDataSetCollection.Initialize with the given
            // join type.
            return PairDataSetCollection<EventDataVisual, SymbolEventDataSet>.Initialize(xEventDataSet, yEventDataSet, joinType);
        }

        /// <summary>
        /// IsUpdatingX
        /// </summary>
        public bool IsUpdatingX
        {
            get
            {
                // Returns false when there is no X set.
                return _eventDataSetX != null && _eventDataSetX.IsUpdating;
            }

            set
            {
                if (_eventDataSetX != null)
                {
                    // Without an X set, the value is dropped and no notification is raised.
                    _eventDataSetX.IsUpdating = value;
                    NotifyPropertyChanged("IsUpdatingX");
                }
            }
        }

        /// <summary>
        /// Scroll Event data.
        /// </summary>
        /// <param name="startUtcTime">The start UTC time</param>
        /// <param name="endUtcTime">The end UTC time</param>
        internal override void EventDataSetScrollToRange(double startUtcTime, double endUtcTime)
        {
            AddTask(() =>
                    {
                        // A set that does not exist when the action runs is skipped. The same
                        // window is applied to X and Y.
                        if (EventDataSet != null && EventDataSet.ScrollToRange(startUtcTime, endUtcTime))
                        {
                            NotifyPropertyChanged("EventDataSet");
                            UpdateLatestValue();
                        }

                        // An X scroll raises only EventDataSetX. LatestValue is derived from the Y
                        // set alone, so it is not refreshed here.
                        if (EventDataSetX != null && EventDataSetX.ScrollToRange(startUtcTime, endUtcTime))
                        {
                            NotifyPropertyChanged("EventDataSetX");
                        }
                    });
        }

        /// <summary>
        /// EventDataSetLock
        /// </summary>
        internal override void EventDataSetLock()
        {
            AddTask(() =>
                    {
                        // X is unlocked inside the same queued action, then EventDataSetLockHelper
                        // locks Y. That helper raises IsUpdatingChanged only if Y was updating.
                        if (EventDataSetX != null && EventDataSetX.IsUpdating)
                        {
                            IsUpdatingX = false;
                            NotifyPropertyChanged("IsUpdatingX");
                        }

                        EventDataSetLockHelper();
                    });
        }
        /// <summary>
        /// EventDataSetScrollToRange
        /// </summary>
        /// <param name="setX">X SymbolEventDataSet</param>
        /// <param name="set">Y SymbolEventDataSet</param>
        /// <param name="jt">Join type</param>
        [CLSCompliant(false)]
        internal void EventDataSetScrollToRange(SymbolEventDataSet setX, SymbolEventDataSet set, JoinType jt)
        {
            // Before the new sets replace the current ones, each is scrolled on the caller's
            // thread to the window of the set it replaces: X to the current X window and Y to the
            // current Y window. A missing current set leaves its new set unscrolled.
            if (EventDataSetX != null)
            {
                double startTime = this.EventDataSetX.StartTime;
                double endTime = this.EventDataSetX.EndTime;
                setX.ScrollToRange(startTime, endTime);
            }

            if (EventDataSet != null)
            {
                double startTime = EventDataSet.StartTime;
                double endTime = EventDataSet.EndTime;
                set.ScrollToRange(startTime, endTime);
            }

            SetEventDataSet(setX, set, jt);
        }

        /// <summary>
        /// Auto rescale and center axis
        /// </summary>
        internal override bool AutoRange(bool Logarithmic, bool xDataType, out double minValue, out double maxValue)
        {
            // Sentinel starting values let any accepted value replace them. They are also how the
            // return value detects that nothing was accepted.
            minValue = double.MaxValue;
            maxValue = double.MinValue;
            if (PairXY != null)
            {
                foreach (PairData<EventDataVisual> pair in PairXY)
                {
                    // xDataType picks the pair's First (X) value; otherwise Second (Y) is ranged.
                    if (xDataType)
                    {
                        if (pair.First.IsGood)
                        {
                            if (IsValidMinMax(pair.First.Value))
                            {
                                // On a logarithmic axis, values at or below zero are skipped.
                                // Example: values -2, 0, 5 and 10 give min 5 and max 10 when
                                // logarithmic, and min -2 and max 10 otherwise.
                                if ((Logarithmic && pair.First.Value > 0) || !Logarithmic)
                                {
                                    minValue = Math.Min(minValue, pair.First.Value);
                                    maxValue = Math.Max(maxValue, pair.First.Value);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (pair.Second.IsGood)
                        {
                            if (IsValidMinMax(pair.Second.Value))
                            {
                                if ((Logarithmic && pair.Second.Value > 0) || !Logarithmic)
                                {
                                    minValue = Math.Min(minValue, pair.Second.Value);
                                    maxValue = Math.Max(maxValue, pair.Second.Value);
                                }
                            }
                        }
                    }
                }
            }

            // Returns false when no value was accepted. That happens for a null or empty PairXY,
            // or when every value is bad, invalid or non-positive on a log axis; the out values
            // then keep the sentinels.
            return minValue != double.MaxValue && maxValue != double.MinValue;
        }

        private static bool IsValidMinMax(double value)
        {
            // double.MinValue and double.MaxValue are rejected along with infinities and NaN
            // because they equal the sentinels. Accepting one could make a real range look empty:
            // with double.MaxValue as the only value, both results would end as double.MaxValue
            // and the check below would return false.
            return !double.IsInfinity(value) && !double.IsNaN(value) && (value != double.MinValue && value != double.MaxValue);
        }

        /// <summary>
        /// Comvert to string
        /// </summary>
        public override void ToStringXml(XmlWriter writer)
        {
            if (writer != null)
            {
                XmlUtility.WriteGenericStartElement(writer, this);
                // The XPath attribute is written only when an X set exists. Path still comes from
                // the Y set.
                if (this.EventDataSetX != null)
                {
                    writer.WriteAttributeString("XPath", this.EventDataSetX.FullPath);
                }
                writer.WriteAttributeString("DatasourceId", this.DatasourceId);
                writer.WriteAttributeString("Path", this.Path);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Clear result with bad status
        /// </summary>
        public override void Clear()
        {
            // Clear runs immediately, not through the task list. It sets the X-side fields first,
            // and then base.Clear nulls Y, which raises all Y notifications and resets LatestValue
            // to a no-data value.
            PairXY = null;
            EventDataSetX = null;

            base.Clear();
        }

        /// <summary>
        /// ExportData
        /// </summary>
        /// <param name="writer">export date writer</param>
        public override void ExportData(XmlWriter writer)
        {
            if (writer != null)
            {
                // Export order is X data, Y data, then the pair's calculation result followed by a
                // blank row. Each part is skipped when its source is null.
                if (EventDataSetX != null)
                {
                    EventDataSetX.ExportData(writer);
                }

                if (EventDataSet != null)
                {
                    EventDataSet.ExportData(writer);
                }

                if (PairXY != null)
                {
                    PairXY.CalculationResult.ExportData(writer);
                    XmlExport.WriteRow(writer, "");//Empty row is required by export data parser, in order to properly detect end of data columns
                }
            }
        }
    }
}
