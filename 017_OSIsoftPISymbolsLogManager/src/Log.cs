using System;
using System.IO;
using System.Windows;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Security.Cryptography;
using System.Reflection;
using System.Threading;
using System.Resources;
using System.Diagnostics;
using System.Xml.Linq;

namespace OSIsoft.PISymbols.LogManager
{
    /// <summary>
    /// Three process-wide instances exist: current, history and pending. New entries wait in
    /// pending, MergeErrors moves them into current, and every add or removal on current is copied
    /// into history.
    /// </summary>
    public sealed class Log : ObservableCollection<LogEntry>
    {
        #region private Fields

        /// <summary>
        /// Once set to true this flag is never reset, so the check stops repeating after the
        /// application object first appears.
        /// </summary>
        private static bool _IsRealApplication = false;
        private static bool isCollectionChangedEventHandlerAdded = false;

        /// <summary>
        /// Records the thread that created the log; IsValidThread compares against it to keep
        /// merges on that thread.
        /// </summary>
        private Thread _dispatcher;
        /// <summary>
        /// Static initializers run in textual order, so currentLog is built first while it is still
        /// null and does not subscribe itself; the historyLog constructor then attaches the handler
        /// to it.
        /// </summary>
        private static Log currentLog = new Log();
        private static Log historyLog = new Log();
        private static Log pendingLog = new Log();

        #endregion

        #region public Static Properties
        /// <summary>
        /// Guards clearLog; CheckHistoryCollection sets it and
        /// ClearHistoryLog_MaxSizeOrRetentionPeriod consumes it.
        /// </summary>
        private static object LockObject_clearLog = new object();
        private static bool clearLog = false;
        
        /// <summary>
        /// maximum size of the History collection. -1 implies no limit
        /// </summary>
        public static int MaxSize = -1;

        /// <summary>
        /// max history-log-retention-period. The default is 8 hrs of retention period
        /// </summary>
        public static TimeSpan RetentionPeriod = new TimeSpan(8, 0, 0);
        /// <summary>
        /// Not read anywhere in the code shown here.
        /// </summary>
        public static TimeSpan CleanPeriod = new TimeSpan(1, 0, 0);

        #endregion

        #region public Static Methods

        /// <summary>
        /// this is set to true only if this is a real WPF application. For UnitTest or some 
        /// other case this will return false;
        /// </summary>
        public static bool CheckRealApplication()
        {
            try
            {
                if (HasWpfApplication())
                {
                    _IsRealApplication = true;
                }
            }
            catch (FileNotFoundException)
            {
                // Without PresentationFramework (as under Mono) there is no WPF application.
            }

            return _IsRealApplication;
        }

        /// <summary>
        /// Kept apart so that a missing PresentationFramework fails when this method is compiled,
        /// inside the try of CheckRealApplication.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool HasWpfApplication()
        {
            // Both the application and its dispatcher must exist; in a unit test neither does, so
            // the thread check is relaxed.
            return System.Windows.Application.Current != null &&
                System.Windows.Application.Current.Dispatcher != null;
        }

        /// <summary>
        /// IsRealApplication
        /// </summary>
        public static bool IsRealApplication
        {
            get
            {
                if (!_IsRealApplication)
                {
                    CheckRealApplication();
                }
                return _IsRealApplication;
            }
        }

        /// <summary>
        /// Private so that only the static logs and the temporary lists inside this class can be
        /// created.
        /// </summary>
        private Log()
        {
            // this ctor is somewhat of a hack (used only for the CurrentLog, HistoryLog & Pending log); so:
            //  # remember the Current thread's ID 
            //  # if the errors are not being monitored already (for the CurrentLog), monitor them
            _dispatcher = Thread.CurrentThread;

            // currentLog!=null will be false within the 1st ctor called at a time.
            if (currentLog != null && !isCollectionChangedEventHandlerAdded)
            {
                // the 1st Log that will be newed is the CurrentLog, whose CollectionChanged will be monitored
                currentLog.CollectionChanged += currentLog_CollectionChanged;
                // Makes sure the handler is attached only once, even though temporary Log
                // instances are also created during merges.
                isCollectionChangedEventHandlerAdded = true;
            }
        }

        /// <summary>
        /// Dispose from within the Currently visible userControl
        /// </summary>
        public void Dispose()
        {
            // Detaches the shared handler whichever instance this is called on. The flag is left
            // set, so the handler is not attached again later.
            if (isCollectionChangedEventHandlerAdded)
            {
                currentLog.CollectionChanged -= currentLog_CollectionChanged;
            }
        }

        /// <summary>
        /// Check whether the current thread is the thread this Log was created on.
        /// Outside a real application this always returns true
        /// </summary>
        /// <returns>true if executing in the right thread context</returns>
        internal bool IsValidThread()
        {
            // Outside a real application any thread counts as valid, so tests can merge from
            // worker threads.
            return !IsRealApplication ||
                   Thread.CurrentThread == _dispatcher;
        }


        /// <summary>
        /// Get the resource managers associated with the passed in assembly
        /// </summary>
        /// <returns>the ResourceManagers of the assembly's resources, or null if it has none</returns>
        internal static List<ResourceManager> GetResourceManager(Assembly assembly)
        {
            List<ResourceManager> resMgr = null;
            // Cached by the assembly's full name, so ResourceManagers are built once per assembly.
            // Access to the dictionary is locked.
            lock (assemblyResourceMap)
            {
                if (assemblyResourceMap.TryGetValue(assembly.FullName, out resMgr))
                {
                    return resMgr;
                }
            }

            string[] resNames = assembly.GetManifestResourceNames();
            // An assembly without manifest resources is not cached, so it is scanned again on
            // every call and null is returned.
            if (resNames != null && resNames.Length > 0)
            {
                resMgr = new List<ResourceManager>();
                for (int i = 0; i < resNames.Length; i++)
                {
                    string name = resNames[i];
                    // Strips the ".resources" suffix to get the base name, e.g.
                    // "App.Strings.resources" becomes "App.Strings". Names without the suffix are
                    // skipped.
                    int end = name.LastIndexOf(".resources", StringComparison.OrdinalIgnoreCase);
                    if (end < 0)
                    {
                        continue;
                    }
                    name = name.Substring(0, end);
                    resMgr.Add(new ResourceManager(name, assembly));
                }
                lock (assemblyResourceMap)
                {
                    List<ResourceManager> cached;
                    if (assemblyResourceMap.TryGetValue(assembly.FullName, out cached))
                    {
                        return cached;
                    }
                    assemblyResourceMap.Add(assembly.FullName, resMgr);
                }
                return resMgr;
            }
            return null;
        }

        /// <summary>
        /// Get the caller's assembly. If the frame 1 is same assembly as the log manager, go to the next one
        /// </summary>
        internal static Assembly GetResourceAssembly()
        {
            MethodBase mb;
            StackFrame sfr;
            int FrameSearchRange = 10;
            Assembly resAssembly = null;

            string selfAssembly = Assembly.GetExecutingAssembly().ToString();
            // Walks up to 10 frames to skip this assembly's own methods. If all 10 are in this
            // assembly, the last one inspected is returned.
            for (int frame = 1; frame <= FrameSearchRange; frame++)
            {
                sfr = new StackFrame(frame);
                // A frame past the top of the stack gives no method, and mb.DeclaringType would
                // then throw.
                mb = sfr.GetMethod();
                resAssembly = mb.DeclaringType.Assembly;
                if (resAssembly.ToString() != selfAssembly)
                {
                    break;
                }
            }

            return resAssembly;
        }

        /// <summary>
        /// Clear Current, History and pending Log entries
        /// </summary>
        public static void ClearAll()
        {
            // Locks are always taken in the order current, history, pending. Other paths must keep
            // this order to avoid deadlock.
            lock (currentLog)
            {
                lock (historyLog)
                {
                    lock (pendingLog)
                    {
                        // ClearItems raises Reset, not Remove, so these cleared entries are not
                        // copied into history.
                        currentLog.ClearItems();
                        historyLog.ClearItems();
                        pendingLog.ClearItems();
                    }
                }
            }
        }

        /// <summary>
        /// Add new LogEntry to the PendingLog - this function is used for a RealApplication
        /// </summary>
        public static void AddLogEntry(LogEntry logEntry)
        {
            if (logEntry != null)
            {
                AddLogEntry(logEntry.AssemblyName, logEntry.EntrySourceName, logEntry.ErrorId,
                    logEntry.Description, logEntry.Severity, logEntry.DetailsInfo, logEntry.EntryState);
            }
        }

        /// <summary>
        /// Add new LogEntry to the PendingLog - this function is used for a UnitTest and is thread-safe
        /// </summary>
        public static void AddEntry(LogEntry logEntry)
        {
            if (logEntry != null)
            {
                AddEntry(logEntry.EntrySourceName, logEntry.ErrorId, logEntry.Description, logEntry.Severity,
                    logEntry.DetailsInfo, logEntry.EntryState);
            }
        }

        /// <summary>
        /// the main function for adding any error to the PendingLog
        /// </summary>
        public static void AddLogEntry(string assemblyName, string source, string logId, string logDescription, 
            ErrorSeverity severity, Dictionary<string, object> details, int clearErrState)
        {
            // Adding to pending takes only the pending lock, so callers on any thread can queue
            // entries.
            lock (pendingLog)
            {
                pendingLog.Add(new LogEntry(assemblyName, source, logDescription, severity, logId, details, clearErrState));
            }
        }

        /// <summary>
        /// the main function for adding any error to the PendingLog
        /// </summary>
        public static void AddEntry(string source, string logId, string logDescription,
            ErrorSeverity severity, Dictionary<string, object> details, int clearErrState)
        {
            lock (pendingLog)
            {
                pendingLog.Add(new LogEntry(source, logDescription, severity, logId, details, clearErrState));
            }
        }

        /// <summary>
        /// add to ErrorList. This will get the assemblyname using the callingObj 
        /// </summary>
        /// <param name="callingObj">New log error source object</param>
        /// <param name="source">File name source of error</param>
        /// <param name="logId">str ID error</param>
        /// <param name="logDescription">Description of error</param>
        /// <param name="severity">error severity</param>
        /// <param name="details">dictionary of parameters</param>
        public static void AddLogEntry(object callingObj, string source, string logId, 
            string logDescription, ErrorSeverity severity, Dictionary<string, object> details)
        {
            if (object.ReferenceEquals(callingObj, null))
            {
                throw new ArgumentNullException("callingObj");
            }
            Assembly assembly = callingObj.GetType().Assembly;
            AddLogEntry(assembly.FullName, source, logId, logDescription, severity, details, ClearEntryStates.ClearOnUpdate);
        }

        /// <summary>
        /// Version of AddEntry that allows specifing an error State
        /// </summary>
        public static void AddLogEntry(object callingObj, string source, string logId, 
            string logDescription, ErrorSeverity severity, Dictionary<string, object> details, int clearErrState)
        {
            if (object.ReferenceEquals(callingObj, null))
            {
                throw new ArgumentNullException("callingObj");
            }
            Assembly assembly = callingObj.GetType().Assembly;
            AddLogEntry(assembly.FullName, source, logId, logDescription, severity, details, clearErrState);
        }

        /// <summary>
        /// Marked obsolete with error=true so a string first argument cannot bind here instead of
        /// the callingObj overload.
        /// </summary>
        [Obsolete("do not use", true)]
        public static void AddLogEntry(string invalid, string source, string logId, string logDescription,
            ErrorSeverity severity, Dictionary<string, object> details)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// this is the version of AddEntry when the AddEntry itself can be called within a static context.
        /// This will also make unitTesting feasible
        /// </summary>
        public static void AddEntry(string source, string logId, string logDescription, ErrorSeverity severity, Dictionary<string, object> details)
        {
            AddEntry(source, logId, logDescription, severity, details, ClearEntryStates.ClearOnUpdate);
        }

        /// <summary>
        /// Given the logId string it will load the appropriate string resource for the logDescription.
        /// This version of the call will pick up the resource from the passed in assembly.
        /// If no match is found it returns an empty string
        /// </summary>
        internal static string GetStringFromResource(Assembly assembly, string logId, params object[] args)
        {
            List<ResourceManager> resMgrs = GetResourceManager(assembly);
            if (resMgrs != null && resMgrs.Count > 0)
            {
                for (int i = 0; i < resMgrs.Count; i++)
                {
                    // Managers are tried in manifest order, and the first one holding logId wins.
                    string logDescription = resMgrs[i].GetString(logId, CultureInfo.CurrentUICulture);
                    if (logDescription != null)
                    {
                        // args fill the {n} placeholders; a malformed format string throws
                        // FormatException, which the caller catches.
                        return string.Format(CultureInfo.CurrentCulture, logDescription, args);
                    }
                }
            }
            // An empty string means no resource was found, and the entry is still logged with that
            // empty description.
            return "";
        }

        /// <summary>
        /// Add Error to the current ErrorList. This version of addError would pick up the string 
        /// resource corresponding to the logId based on the callingObj Assembly
        /// </summary>
        public static void AddLogEntry(object callingObj, string source, string logId, ErrorSeverity severity,
            Dictionary<string, object> details, int clearErrState, params object[] args)
        {
            if (object.ReferenceEquals(callingObj, null))
            {
                throw new ArgumentNullException("callingObj");
            }

            Assembly assembly = callingObj.GetType().Assembly;
            AddLogEntry(assembly, source, logId, severity, details, clearErrState, args);
        }

        /// <summary>
        /// The version without a clear state: the entry is cleared on update, as with the
        /// description overload above.
        /// </summary>
        public static void AddLogEntry(object callingObj, string source, string logId, ErrorSeverity severity,
            Dictionary<string, object> details)
        {
            AddLogEntry(callingObj, source, logId, severity, details, ClearEntryStates.ClearOnUpdate);
        }

        [Obsolete("Not implemented", true)]
        public static void AddLogEntry(string ivalid, string source, string logId, ErrorSeverity severity,
            Dictionary<string, object> details, int clearErrState, params object[] args)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This is the version of AddLogEntry that can be used for unit-testing
        /// </summary>
        public static void AddEntry(string source, string logId, ErrorSeverity severity,
            Dictionary<string, object> details, int clearErrState, params object[] args)
        {
            // GetResourceAssembly must run here so the stack walk sees the external caller rather
            // than this wrapper's own assembly.
            AddLogEntry(GetResourceAssembly(), source, logId, severity, details, clearErrState, args);
        }

        private static void AddLogEntry(Assembly assembly, string source, string logId, 
            ErrorSeverity severity, Dictionary<string, object> details, int clearErrState, params object[] args)
        {
            string logDescription = null;
            try
            {
                logDescription = GetStringFromResource(assembly, logId, args);
            }
            catch (System.FormatException ex)
            {
                // A bad format still produces an entry, with the error message as its description.
                logDescription = "ERROR:" + ex.Message;
            }

            AddLogEntry(assembly.FullName, source, logId, logDescription, severity, details, clearErrState);
        }

        /// <summary>
        /// Check if there are events in the history that need to be cleared by virtue of 
        /// the history containing a number of events > MaxSize or exceeding the period of
        /// the RetentionPeriod
        /// </summary>
        public static void CheckHistoryCollection()
        {
            lock (historyLog)
            {
                lock (LockObject_clearLog)
                {
                    if (historyLog.Count > 0)
                    {
                        // MaxSize of -1 turns off the count limit. When over the limit, the age
                        // check is skipped because the cleanup pass checks age anyway.
                        if (MaxSize != -1 && historyLog.Count > MaxSize)
                        {
                            clearLog = true;
                        }
                        else if (RetentionPeriod != null)
                        {
                            TimeSpan tSpan = RetentionPeriod;
                            // iterate through to check if the tail end of errors can exclude
                            for (int i = historyLog.Items.Count - 1; i >= 0; i--)
                            {
                                // Scans from the newest end; finding any entry at or past the
                                // retention age flags a cleanup, e.g. with an 8-hour retention, an
                                // entry logged 9 hours ago.
                                if ((DateTime.Now - historyLog.Items[i].Timestamp) >= tSpan)
                                {
                                    clearLog = true;
                                    return; // no point in trying any further as the timestamps only way from here  move downwards
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// removes entries whose errorstate is cleared onRequest
        /// </summary>
        public static void FlushClearOnRequestErrors()
        {
            lock (currentLog)
            {
                List<LogEntry> errorsToRemove = new List<LogEntry>();

                for (int i = 0; i < currentLog.Count; i++)
                {
                    // A bit test, so any state that includes the ClearOnRequest bit (8) is
                    // removed.
                    if ((currentLog.Items[i].EntryState & ClearEntryStates.ClearOnRequest) != 0)
                    {
                        errorsToRemove.Add(currentLog.Items[i]);
                    }
                }

                // Matches are collected first so the collection is not modified while it is being
                // scanned. Each Remove raises an event that copies the entry into history.
                for (int i = 0; i < errorsToRemove.Count; i++)
                {
                    currentLog.Remove(errorsToRemove[i]);
                }
            }
        }

        internal static void ClearHistory(int maxSize)
        {
            lock (historyLog)
            {
                if (historyLog.Items.Count > maxSize)
                {
                    List<LogEntry> itemsToRemove = new List<LogEntry>();

                    // Removes the oldest entries at the front, e.g. Count 12 with maxSize 10
                    // removes indices 0 and 1.
                    for (int i = historyLog.Count, j = 0; j < i - maxSize; j++)
                    {
                        itemsToRemove.Add(historyLog[j]);
                    }

                    for (int i = 0; i < itemsToRemove.Count; i++)
                    {
                        // Remove relies on Equals, which matches content plus timestamp, so it may
                        // drop the first such match rather than this exact instance.
                        historyLog.Remove(itemsToRemove[i]);
                    }
                }
            }
        }

        internal static void ClearHistory(TimeSpan retentionPeriod)
        {
            lock (historyLog)
            {
                // Walks backwards so that RemoveItem does not shift the indices still to be
                // visited.
                for (int j = historyLog.Items.Count - 1; j >= 0; j--)
                {
                    if ((DateTime.Now - historyLog.Items[j].Timestamp) >= retentionPeriod)
                    {
                        historyLog.RemoveItem(j);
                    }
                }
            }
        }

        /// <summary>
        /// ClearOnRequest error entries in CurrentLog given Log sourceName
        /// </summary>
        /// <param name="sourceName">Source to clear</param>
        public static void ClearCurrentLog(string sourceName)
        {
            int index;
            LogEntry logItem;

            lock (currentLog)
            {
                lock (historyLog)
                {
                    for (index = currentLog.Items.Count - 1; index >= 0; index--)
                    {
                        logItem = currentLog.Items[index];
                        // Uses equality here, not a bit test, so only entries whose state is
                        // exactly ClearOnRequest are cleared.
                        if (logItem.EntryState == ClearEntryStates.ClearOnRequest && logItem.EntrySourceName == sourceName)
                        {
                            // The history lock is held because this removal is copied into history
                            // by the CollectionChanged handler.
                            currentLog.RemoveItem(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ClearOnRequest error entries in CurrentLog given Log sourceName and errorID
        /// </summary>
        /// <param name="sourceName">Source to clear</param>
        /// <param name="errorId">error ID to clear</param>
        public static void ClearCurrentLog(string sourceName, string errorId)
        {
            int index;
            LogEntry logItem;

            lock (currentLog)
            {
                lock (historyLog)
                {
                    for (index = currentLog.Items.Count - 1; index >= 0; index--)
                    {
                        logItem = currentLog.Items[index];
                        if (logItem.EntryState == ClearEntryStates.ClearOnRequest &&
                            logItem.EntrySourceName == sourceName &&
                            logItem.ErrorId == errorId)
                        {
                            currentLog.RemoveItem(index);
                        }
                    }
                }
            }
        }

        #endregion

        #region public Properties

        public static Log CurrentLog
        {
            get { return currentLog; }
        }

        public static Log HistoryLog
        {
            get { return historyLog; }
        }

        public static Log PendingLog
        {
            get { return pendingLog; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Add copies of the CurrentLog Entries to the HistoryLog. Mark them as Cleared if OnCollectionChanged is an 'Remove' event
        /// </summary>
        private static void LogHistoryLogEntries(IList items, bool ErrorCleared)
        {
            lock (historyLog)
            {
                foreach (LogEntry logEntry in items)
                {
                    // History stores copies, so later changes to the current entry do not alter
                    // the history record.
                    LogEntry newLogEntry = new LogEntry(logEntry);
                    if (ErrorCleared)
                    {
                        newLogEntry.LogHistoryState = LogHistoryState.Cleared;
                    }
                    historyLog.Add(newLogEntry);
                }
            }
        }

        /// <summary>
        /// Only Add and Remove are mirrored. Replace, Move and Reset (including ClearItems) are not
        /// recorded in history.
        /// </summary>
        private void currentLog_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    LogHistoryLogEntries(e.NewItems, false);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    LogHistoryLogEntries(e.OldItems, true);
                    break;
            }
        }

        private static void ClearHistoryLog_MaxSizeOrRetentionPeriod()
        {
            lock (historyLog)
            lock (LockObject_clearLog)
            {
                // Runs only when CheckHistoryCollection has flagged a cleanup. The count limit is
                // applied first, then the age limit.
                if (clearLog && historyLog.Count > 0)
                {
                    if (MaxSize != -1)
                    {
                        ClearHistory(MaxSize);
                    }

                    TimeSpan tSpan = RetentionPeriod;
                    ClearHistory(tSpan);

                    clearLog = false;
                }
            }
        }

        #endregion

        #region MergeErrors and support functions

        private static bool MatchingErrorFound(ICollection<LogEntry> srcCollection, LogEntry srcLogEntry)
        {
            if (srcLogEntry != null)
            {
                foreach (LogEntry item in srcCollection)
                {
                    // ContentMatch also compares LogHistoryState, so an entry marked Cleared never
                    // matches one marked Added.
                    if (LogEntry.ContentMatch(srcLogEntry, item))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static void MergeErrors(int clearState)
        {
            lock (currentLog)
            lock (historyLog)
            lock (pendingLog)
            {
                // Merges under the pending lock; entries in the merged states are then dropped
                // from pending, and other states stay queued.
                MergeErrors(clearState, pendingLog);

                Log logTobeDeleted = new Log();

                // Deletions are collected into a temporary Log first, because the loop cannot
                // remove from pendingLog while iterating it.
                foreach (LogEntry item in pendingLog)
                {
                    // only if the entry's cleared state is among the ones being cleared
                    // can it be deleted
                    if ((item.EntryState & clearState) != 0 && pendingLog.IsValidThread())
                    {
                        logTobeDeleted.Add(item);
                    }
                }

                foreach (LogEntry item in logTobeDeleted)
                {
                    pendingLog.Remove(item);
                }
            }
        }

        public static void MovePendingToCurrent()
        {
            lock (currentLog)
            lock (historyLog)
            lock (pendingLog)
            {
                // Moves every entry no matter its state; each Add also copies that entry into
                // history.
                foreach (LogEntry item in pendingLog)
                {
                    currentLog.Add(item);
                }
                pendingLog.ClearItems();
            }
        }

        /// <param name="clearState">errors of type 'clearStateenough' will be cleared</param>
        /// <param name="newErrorsLog">new errors being added. they will replace the currentlog errors of type severity enough</param>
        public static void MergeErrors(int clearState, ICollection<LogEntry> newErrorsLog)
        {
            if (newErrorsLog == null)
            {
                return;
            }

            // Off the creating thread in a real application, the merge is skipped, but the history
            // cleanup below still runs.
            if (pendingLog.IsValidThread())
            {
                lock (currentLog)
                {
                    lock (newErrorsLog)
                    {
                        Log deleteList = new Log();
                        bool matchingError = false;

                        Log addList = new Log();
                        Log doNotAddList = new Log();

                        // 1) new errors that are not present in the currentLog need to be added
                        foreach (LogEntry newError in newErrorsLog)
                        {
                            // Only new entries carrying a bit of clearState take part; the rest
                            // are ignored in this pass.
                            if ((newError.EntryState & clearState) != 0)
                            {
                                foreach (LogEntry currentError in currentLog)
                                {
                                    if (LogEntry.ContentMatch(currentError, newError))
                                    {
                                        matchingError = true;

                                        // doNotAddList records current entries already matched, so
                                        // that step 2 keeps them instead of deleting them.
                                        if (MatchingErrorFound(doNotAddList, currentError))
                                        {
                                            break;
                                        }
                                        doNotAddList.Add(currentError);
                                        break;
                                    }
                                }

                                if (!matchingError)
                                {
                                    // Prevents duplicate new entries within one batch from being
                                    // added twice.
                                    if (!MatchingErrorFound(addList, newError))
                                    {  // add the error; this is the first time this particular error is being added
                                        addList.Add(newError);
                                    }
                                }
                                else
                                {
                                    // Reset here because the flag is shared across iterations of
                                    // the outer loop.
                                    matchingError = false;
                                }
                            }
                        }

                        // 1.1) actually add errors to the currentlog
                        foreach (LogEntry item in addList)
                        {
                            currentLog.Add(item);
                        }

                        // if clear state is ClearOnRequest, we don't want to cleanup the currentLog
                        if ((clearState & ClearEntryStates.ClearOnRequest) == 0)
                        {
                            // 2) current Errors that are not present in the new list need to be cleared
                            foreach (LogEntry currentError in currentLog)
                            {
                                // A current entry in the cleared states that was not matched or
                                // just added is treated as stale and removed.
                                if ((currentError.EntryState & clearState) != 0 &&
                                    !MatchingErrorFound(doNotAddList, currentError) &&
                                    !MatchingErrorFound(addList, currentError))
                                {
                                    deleteList.Add(currentError);
                                }
                            }

                            // remove outdated errors from the current error
                            foreach (LogEntry item in deleteList)
                            {
                                currentLog.Remove(item);
                            }
                        }
                    }
                }
            }

            // Runs on every merge, even when newErrorsLog is null-checked away earlier or the
            // thread check fails.
            ClearHistoryLog_MaxSizeOrRetentionPeriod();
        }
        #endregion

        private static Dictionary<string, List<ResourceManager>> assemblyResourceMap = new Dictionary<string, List<ResourceManager>>();

    }
}
