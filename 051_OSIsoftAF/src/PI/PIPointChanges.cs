using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Serialization;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Describes the behavior of PIPointChangesCookie.
    /// </summary>
    public struct PIPointChangeInfo : IEquatable<PIPointChangeInfo>
    {
        /// <summary>
        /// Represents point's identifier.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Represents signal for the change occur: Created/Deleted.
        /// </summary>
        public AFChangeInfoAction Action { get; set; }

        /// <summary>
        /// A non-null OldName marks a rename for IsRenameEvent. Neither name takes part in equality
        /// or hashing.
        /// </summary>
        internal string OldName;
        internal string NewName;

        /// <summary>
        /// Determines whether the specified PIPointChangeInfo is equal to the current PIPointChangeInfo.
        /// </summary>
        /// <param name="obj">
        /// The PIPointChangeInfo to compare to the current PIPointChangeInfo.
        /// </param>
        /// <returns>
        /// True if the specified PIPointChangeInfo is equal to the current PIPointChangeInfo.
        /// </returns>
        [DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            return obj is PIPointChangeInfo && Equals((PIPointChangeInfo)obj);
        }

        /// <summary>
        /// Determines whether an object is equal to the current PIPointChangeInfo.
        /// </summary>
        /// <param name="obj">
        /// The object to compare to the current PIPointChangeInfo.
        /// </param>
        /// <returns>
        /// True if the specified object is equal to the current PIPointChangeInfo.
        /// </returns>
        public bool Equals(PIPointChangeInfo obj)
        {
            // Only ID and Action are compared, so a rename and a plain update of the same point,
            // both Updated, are equal.
            return ID == obj.ID
                    && Action == obj.Action;
        }

        /// <summary>
        /// Computes a unique hash code for this PIPointChangeInfo.
        /// </summary>
        /// <returns>
        /// A hash code.
        /// </returns>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            return AFSupport.CombineHashCodes(
                ID,
                Action);
        }

        /// <summary>
        /// Compares two PIPointChangeInfo instances and return true if Equal
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(
            PIPointChangeInfo lhs,
            PIPointChangeInfo rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Compares two PIPointChangeInfo instances and return true if not equal
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator !=(
            PIPointChangeInfo lhs,
            PIPointChangeInfo rhs)
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// If point rename was performed or not
        /// </summary>
        /// <param name="oldName">Old name of point if renamed otherwise null.</param>
        /// <param name="newName">New name of point if renamed otherwise null.</param>
        /// <returns>True if renamed otherwise false.</returns>
        public bool IsRenameEvent(out string oldName, out string newName)
        {
            if (OldName == null)
            {
                oldName = null;
                newName = null;
                return false;
            }
            else
            {
                oldName = this.OldName;
                newName = this.NewName;
                return true;
            }
        }
    }

    /// <summary>
    /// This Cookie object will keep the log when a certain signal happen (rename, create, update, etc.)
    /// It monitors point change signals in the PI Server w/o the need of adding events sinks.
    /// </summary>
    /// <remarks>
    /// With each read, the cookie will retrieve the changes since the last read.
    /// </remarks>
    [Serializable]
    public sealed class PIPointChangesCookie : IDisposable, ISerializable
    {
        private const string FIELD_LAST_SUCCESSFUL_UPDATE = "LastSuccessfulUpdate";
        private const string FIELD_PI_SERVER_ID = "PIServerID";
        private const string OBJECT_NAME = "PIPointChangesCookie";
        /// <summary>
        /// In minutes: compared with TotalMinutes and added with AddMinutes.
        /// </summary>
        private const double BACKFILL_DURATION_THRESHOLD = 5d;

        UpdateContext<IEnumerable<Stream>> _pipe;
        bool _disposed = false;
        PIServer _piServer;
        bool _backfillNeeded;
        /// <summary>
        /// Events beyond maxCount wait here and are returned before any new pipe events on the next
        /// Read.
        /// </summary>
        Queue<PIPointChangeInfo> _excessEventsQueue = null;

        // The date of the last time we processed change events. Initialized to Now incase
        // pipe is not supported by server.
        DateTime _lastSuccessfulUpdate = DateTime.Now;

        // Members mainly to buffer rename/move events
        bool _isRename = false;
        /// <summary>
        /// The rename state survives between ReadPipe calls, so a MovedFrom at the end of one batch
        /// still pairs with the Modified in the next.
        /// </summary>
        string _oldName = string.Empty;

        /// <summary>
        /// The pipe is opened here, so Read skips InitialRead and backfills only after lost data or
        /// a pipe error.
        /// </summary>
        internal PIPointChangesCookie(PIServer piServer)
        {
            if (piServer == null)
            {
                throw new ArgumentNullException("piServer");
            }

            _piServer = piServer;
            InitPipe();
        }

        /// <summary>
        /// No pipe is opened, so the first Read goes through InitialRead and backfills from
        /// lastSuccessfulUpdate.
        /// </summary>
        internal PIPointChangesCookie(PIServer piServer, AFTime lastSuccessfulUpdate)
        {
            if (piServer == null)
            {
                throw new ArgumentNullException("piServer");
            }

            _piServer = piServer;
            _backfillNeeded = true;
            _lastSuccessfulUpdate = (DateTime)lastSuccessfulUpdate;
        }

        /// <summary>
        /// Only the last update time and the server name are restored. With _pipe left null, the
        /// first Read backfills from that time.
        /// </summary>
        internal PIPointChangesCookie(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            _lastSuccessfulUpdate = info.GetDateTime(FIELD_LAST_SUCCESSFUL_UPDATE);
            _piServer = PIServer.FindPIServer(info.GetString(FIELD_PI_SERVER_ID));
            _piServer.Connect(false);
            _backfillNeeded = true;
        }

        /// <summary>
        /// Set only when Read backfills after reading the pipe; each Read resets it first.
        /// </summary>
        internal bool BackfilledOnLastScan
        {
            get;
            private set;
        }

        /// <summary>
        /// Build a hash set of the point ids contained in the filter set
        /// </summary>
        /// <param name="piServer"></param>
        /// <param name="filterPoints"></param>
        /// <returns>The filter set of point ids.</returns>
        static HashSet<int> BuildFilterHashSet(PIServer piServer, IEnumerable<PIPoint> filterPoints)
        {
            // Null when no filter was given. Points on other servers are dropped, so the set can
            // be empty even when filterPoints is not.
            HashSet<int> filterSet = null;

            // Build the filter set if a filter was specified
            if (filterPoints != null)
            {
                filterSet = new HashSet<int>();

                foreach (PIPoint point in filterPoints)
                {
                    // Filter out points from other servers
                    if (piServer.Equals(point.Server) == false)
                    {
                        continue;
                    }

                    if (filterSet.Contains(point.ID) == false)
                    {
                        filterSet.Add(point.ID);
                    }
                }
            }

            return filterSet;
        }

        /// <summary>
        /// Reads up to maxCount changes from the cookie.
        /// Typically is called to retrieve the changes since the last update. Each successive call will return changes since the last read.
        /// </summary>
        /// <param name="maxCount">Maximum number of changes to retrieve.</param>
        /// <param name="filterPoints">List of AF PI Points that we want to be notified for. If null, the changes for all changed PIPoints will be returned.</param>
        /// <returns>List of PIPoint changes.</returns>
        internal IList<PIPointChangeInfo> Read(
            int maxCount,
            IEnumerable<PIPoint> filterPoints = null)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(OBJECT_NAME);
            }

            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount");
            }

            this.BackfilledOnLastScan = false;
            List<PIPointChangeInfo> resList = null;
            // Build the filter set if a filter was specified
            HashSet<int> filterIDs = (filterPoints == null) ? null : BuildFilterHashSet(_piServer, filterPoints);

            // _pipe is null before the first read of a cookie built from a time or deserialized.
            // It is also null when re-opening the pipe after an error threw. Either way this read
            // backfills from _lastSuccessfulUpdate.
            if (_pipe == null)
            {
                // The first time the cookie is used, its initial state is unknown.
                return InitialRead(maxCount, filterIDs);
            }

            //First add any previously read events that did not fit in the previous time batch
            if (_excessEventsQueue != null && _excessEventsQueue.Count > 0)
            {
                if (resList == null)
                {
                    resList = new List<PIPointChangeInfo>();
                }
                while (_excessEventsQueue.Count > 0 && resList.Count < maxCount)
                {
                    resList.Add(_excessEventsQueue.Dequeue());
                }
            }
            // When the queue alone fills maxCount, the pipe is not read and _lastSuccessfulUpdate
            // stays put. Example: maxCount 10 with 25 queued returns 10 and leaves 15.
            int numberSpaces = resList == null ? maxCount : maxCount - resList.Count;
            if (numberSpaces > 0)
            {
                // Try and read from the pipe
                List<PIPointChangeInfo> pipeResult = ReadPipe(numberSpaces, filterIDs);
                if (pipeResult != null && pipeResult.Count > 0)
                {
                    if (resList == null)
                    {
                        resList = pipeResult;
                    }
                    else
                    {
                        resList.AddRange(pipeResult);
                    }
                }

                // Backfill if we lost data.
                if (_backfillNeeded)
                {
                    BackfilledOnLastScan = true;
                    List<PIPointChangeInfo> backfilled = Backfill((AFTime)this._lastSuccessfulUpdate, filterIDs);

                    // Cleared only after Backfill returns, so a backfill that throws is tried
                    // again on the next Read.
                    _backfillNeeded = false;

                    if (resList == null)
                    {
                        resList = backfilled;
                        if (resList != null && resList.Count > maxCount)
                        {
                            // Buffer the over flow events
                            for (int index = maxCount; index < resList.Count; index++)
                            {
                                if (_excessEventsQueue == null)
                                {
                                    _excessEventsQueue = new Queue<PIPointChangeInfo>();
                                }
                                _excessEventsQueue.Enqueue(resList[index]);
                            }
                            resList.RemoveRange(maxCount, resList.Count - maxCount);
                        }
                    }
                    else if (backfilled != null)
                    {
                        foreach (PIPointChangeInfo eventInfo in backfilled)
                        {
                            if (resList.Count < maxCount)
                            {
                                resList.Add(eventInfo);
                            }
                            else
                            {
                                // Buffer the over flow events
                                if (_excessEventsQueue == null)
                                {
                                    _excessEventsQueue = new Queue<PIPointChangeInfo>();
                                }
                                _excessEventsQueue.Enqueue(eventInfo);
                            }
                        }
                    }
                }

                // Moved only when the pipe was consulted, so the next backfill starts from this
                // read.
                _lastSuccessfulUpdate = DateTime.Now;
            }
            // Null, never an empty list, when there is nothing to report.
            return resList;
        }

        /// <summary>
        /// While a backfill scan runs, drains the pipe at most once per BACKFILL_DURATION_THRESHOLD
        /// minutes. Pipe events not already in results with the same ID and Action are added. Their
        /// IDs are recorded so later scanned points with those IDs are skipped.
        /// </summary>
        private void CheckPipeIfIntervalElapsed(ref List<PIPointChangeInfo> results, bool checkFilter, ref HashSet<int> pipeEventSet, ref DateTime lastPipeRefresh, HashSet<int> filterSet = null)
        {
            if ((DateTime.Now - lastPipeRefresh).TotalMinutes < BACKFILL_DURATION_THRESHOLD)
            {
                return;
            }

            // Read without a limit; the callers trim the combined list to maxCount and queue the
            // rest.
            List<PIPointChangeInfo> pipeEvents = ReadPipe(int.MaxValue, filterSet);
            lastPipeRefresh = DateTime.Now;
            if (pipeEvents == null || pipeEvents.Count == 0)
            {
                return;
            }

            if (pipeEventSet == null)
            {
                pipeEventSet = new HashSet<int>();
            }

            List<PIPointChangeInfo> newEvents = null;
            foreach (PIPointChangeInfo pipeEvent in pipeEvents)
            {
                if (!pipeEventSet.Contains(pipeEvent.ID))
                {
                    pipeEventSet.Add(pipeEvent.ID);
                }

                // A removal already reported by the pipe needs no removal event from the filter check
                if (checkFilter && pipeEvent.Action == AFChangeInfoAction.Removed && filterSet.Contains(pipeEvent.ID))
                {
                    filterSet.Remove(pipeEvent.ID);
                }

                if (results != null)
                {
                    bool found = false;
                    for (int index = 0; index < results.Count && !found; index++)
                    {
                        PIPointChangeInfo existing = results[index];
                        if (existing.ID == pipeEvent.ID && existing.Action == pipeEvent.Action)
                        {
                            found = true;
                        }
                    }

                    if (!found)
                    {
                        if (newEvents == null)
                        {
                            newEvents = new List<PIPointChangeInfo>();
                        }
                        newEvents.Add(pipeEvent);
                    }
                }
            }

            // With no earlier results the pipe list is taken as is, without the duplicate check.
            if (results == null)
            {
                results = pipeEvents;
            }
            else if (newEvents != null)
            {
                results.AddRange(newEvents);
            }
        }

        /// <summary>
        /// Scans points whose changedate is at or after startTime. A point whose change and
        /// creation dates differ by under 0.015 ms is reported Added, otherwise Updated. Under a
        /// filter, newly created points are reported even when not in the filter.
        /// </summary>
        private List<PIPointChangeInfo> Backfill(AFTime startTime, HashSet<int> filterSet = null)
        {
            // Backfill Event by going to pipoint objects.
            string searchField = "changedate";
            DateTime startDateTime = (DateTime)startTime;
            // The "u" pattern with the invariant culture keeps the query text independent of the
            // current culture.
            PIPointQuery modifyQuery = new PIPointQuery(searchField, OSIsoft.AF.Search.AFSearchOperator.GreaterThanOrEqual, startDateTime.ToString("u", System.Globalization.CultureInfo.InvariantCulture));
            // An empty filter set is treated as no filter.
            bool filterChangesFlag = filterSet != null && filterSet.Count > 0;
            List<PIPointChangeInfo> modifiedEvents = null;
            HashSet<int> pipeEventSet = null;
            DateTime lastPipeRefresh = DateTime.Now;
            foreach (PIPoint modifiedPoint in OSIsoft.AF.PI.PIPoint.FindPIPoints(_piServer, new PIPointQuery[] { modifyQuery }, new string[] { "changedate", "creationdate" }))
            {
                DateTime creatDate = (DateTime)modifiedPoint.GetAttribute("creationdate");
                TimeSpan intervalModified = (DateTime)modifiedPoint.GetAttribute("changedate") - creatDate;
                if (!filterChangesFlag || (Math.Abs(intervalModified.TotalMilliseconds) < .015 || (filterChangesFlag && filterSet.Contains(modifiedPoint.ID))))
                {
                    // If this change was already found from the pipe, we can exclude from the back fill events
                    if (pipeEventSet == null || !pipeEventSet.Contains(modifiedPoint.ID))
                    {
                        if (modifiedEvents == null)
                        {
                            modifiedEvents = new List<PIPointChangeInfo>();
                        }

                        PIPointChangeInfo eventInfo = new PIPointChangeInfo()
                        {
                            ID = modifiedPoint.ID,
                            Action = ((Math.Abs(intervalModified.TotalMilliseconds) < .015) ? AFChangeInfoAction.Added : AFChangeInfoAction.Updated)
                        };

                        modifiedEvents.Add(eventInfo);
                    }
                }
                CheckPipeIfIntervalElapsed(ref modifiedEvents, filterChangesFlag, ref pipeEventSet, ref lastPipeRefresh, filterSet);
            }

            lastPipeRefresh = lastPipeRefresh.AddMinutes(-BACKFILL_DURATION_THRESHOLD);
            CheckPipeIfIntervalElapsed(ref modifiedEvents, filterChangesFlag, ref pipeEventSet, ref lastPipeRefresh, filterSet);

            // Filter IDs still present after ValidateIDs are reported Removed. Removals already
            // read from the pipe were taken out of filterSet, so they are not reported twice.
            if (filterChangesFlag)
            {
                PIPointList.ValidateIDs(this._piServer, filterSet);
                if (filterSet != null && filterSet.Count > 0)
                {
                    foreach (int id in filterSet)
                    {
                        if (modifiedEvents == null)
                        {
                            modifiedEvents = new List<PIPointChangeInfo>();
                        }
                        modifiedEvents.Add(new PIPointChangeInfo() { ID = id, Action = AFChangeInfoAction.Removed });
                    }

                }
            }

            return modifiedEvents;
        }

        /// <summary>
        /// The pipe is opened first so the scan can drain it. The time is taken before the scan, so
        /// a later backfill window covers changes made during it.
        /// </summary>
        private List<PIPointChangeInfo> InitialRead(int maxCount, HashSet<int> filterSet = null)
        {
            if (_pipe == null)
            {
                InitPipe();
            }
            DateTime currentTime = DateTime.Now;

            // Backfill using point querry
            List<PIPointChangeInfo> missedEvents = Backfill((AFTime)_lastSuccessfulUpdate, filterSet);

            _backfillNeeded = false;

            _lastSuccessfulUpdate = currentTime;

            // Events beyond maxCount are queued and returned by the following reads.
            if (missedEvents != null && missedEvents.Count > maxCount)
            {
                // Buffer the over flow events
                if (_excessEventsQueue == null)
                {
                    _excessEventsQueue = new Queue<PIPointChangeInfo>();
                }

                for (int index = maxCount; index < missedEvents.Count; index++)
                {
                    _excessEventsQueue.Enqueue(missedEvents[index]);
                }

                missedEvents.RemoveRange(maxCount, missedEvents.Count - maxCount);
            }

            return missedEvents;
        }

        /// <summary>
        /// Forces a backfill on the next Read. The start moves back to the reported retrieval time
        /// only when one is given, MinValue meaning none.
        /// </summary>
        void Pipe_LostData(object sender, LostUpdateDataEventArgs e)
        {
            _backfillNeeded = true;
            if (e.LastSuccessfulDataRetrievalTime > DateTime.MinValue)
            {
                _lastSuccessfulUpdate = e.LastSuccessfulDataRetrievalTime;
            }
        }

        /// <summary>
        /// Returns null when no event passes the filter. On a PIException the pipe is re-opened and
        /// a backfill flagged, and events converted before the error are still returned.
        /// </summary>
        private List<PIPointChangeInfo> ReadPipe(int maxCount, HashSet<int> filterIDs)
        {
            List<PIPointChangeInfo> pipeResults = null;

            try
            {
                AutoConnect();

                IEnumerable<Stream> pipeStreams = _pipe.Read(maxCount);

                if (pipeStreams != null)
                {
                    foreach (Stream pipePoint in pipeStreams)
                    {
                        // When filter is enabled, we only want to add the events that are related to our filter
                        if (filterIDs == null || pipePoint.UpdateType == OSIsoft.PI.Net.TableUpdateType.MovedTo || filterIDs.Contains(pipePoint.ID))
                        {
                            //Ensure existance of list
                            if (pipeResults == null)
                            {
                                pipeResults = new List<PIPointChangeInfo>();
                            }

                            switch (pipePoint.UpdateType)
                            {
                                case TableUpdateType.Modified:
                                    //Check to see if we found rename event, which would be triggered by a move 
                                    if (_isRename)
                                    {
                                        pipeResults.Add(new PIPointChangeInfo()
                                        {
                                            ID = pipePoint.ID,
                                            Action = AFChangeInfoAction.Updated,
                                            OldName = _oldName,
                                            NewName = pipePoint.Name
                                        });

                                        //Clear out the moved flag for next time
                                        _isRename = false;
                                    }
                                    else
                                    {
                                        pipeResults.Add(new PIPointChangeInfo() { ID = pipePoint.ID, Action = AFChangeInfoAction.Updated });
                                    }
                                    break;
                                case TableUpdateType.MovedFrom:
                                    _oldName = pipePoint.Name;
                                    _isRename = true;
                                    break;
                                case TableUpdateType.MovedTo:
                                    // Carries only NewName, so IsRenameEvent reports false for it.
                                    pipeResults.Add(new PIPointChangeInfo() { ID = pipePoint.ID, Action = AFChangeInfoAction.Added, NewName = pipePoint.Name });
                                    break;

                                case TableUpdateType.Deleted:
                                    pipeResults.Add(new PIPointChangeInfo() { ID = pipePoint.ID, Action = AFChangeInfoAction.Removed, OldName = pipePoint.Name });
                                    break;
                            }
                        }
                    }
                }
            }
            catch (OSIsoft.PI.Net.PIException ex)
            {
                AFETWTrace.WriteError(ex);
                // If pipe or connection to server is broken then we will reinitialize the pipe and backfill
                _pipe = null; //Mark for reinitialization next time
                InitPipe();
                _backfillNeeded = true; //Make sure we backfill
            }

            return pipeResults;
        }

        void InitPipe()
        {
            AutoConnect();
            _pipe = UpdateProvider.GetStreamUpdateContext(_piServer.Channel);
            _pipe.LostData += new EventHandler<LostUpdateDataEventArgs>(Pipe_LostData);
        }

        void AutoConnect()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(OBJECT_NAME);
            }

            _piServer.AutoConnect(true, false);
        }

        void Dispose(bool disposing)
        {
            // Only the disposing path releases the pipe, and repeat calls do nothing.
            if (disposing && !_disposed)
            {
                if (_pipe != null)
                {
                    _pipe.Dispose();
                }
                _disposed = true;
            }
        }

        #region IDisposable implementation

        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region ISerializable implementation

        /// <summary>
        /// ISerializable
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(OBJECT_NAME);
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The pipe, overflow queue and pending rename state are not written; only these two
            // values reach the deserializing constructor.
            info.AddValue(FIELD_LAST_SUCCESSFUL_UPDATE, _lastSuccessfulUpdate);
            info.AddValue(FIELD_PI_SERVER_ID, _piServer.Name);
        }
        #endregion
    }
}
