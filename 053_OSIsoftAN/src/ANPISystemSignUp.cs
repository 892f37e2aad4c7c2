/*
 * Runs one background polling thread per PI System that regularly asks each of its databases for
 * changed items and passes those changes to registered subscribers. GetSignUpForPISystem returns a
 * shared instance per system ID. The first AddSignUp starts the thread, and the last RemoveSignUp
 * makes it exit. Each pass holds the subscriber lock, so sign-ups and removals wait until the pass
 * finishes. For each database, only subscribers whose InspectDatabase returns true get its
 * changes, in the order OnDatabaseChanging, cache refresh, OnDatabaseChanged.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NLog;
using NLog.Fluent;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;

namespace OSIsoft.AN
{
    internal class ANPISystemSignUp
    {
        #region Private Classes

        /// <summary>
        /// Tracking state of a database.
        /// </summary>
        private class DatabaseUpdateStatus
        {
            /// <summary>
            /// Pairs a database with the change cookie last returned by FindChangedItems, so the
            /// next query reports only items changed since then.
            /// </summary>
            public AFDatabase Database;
            /// <summary>
            /// Starts as the time the polling thread began, so changes made before that are never
            /// reported.
            /// </summary>
            public object Cookie;

            public DatabaseUpdateStatus(AFDatabase database, object cookie)
            {
                Database = database;
                Cookie = cookie;
            }
        }

        #endregion

        #region Private Fields

        private static readonly NLog.Logger _ConfigurationLogger = ANLoggerExtensions.GetConfigurationLogger();
        /// <summary>
        /// Instances keyed by PISystem.ID and guarded by locking the dictionary itself; nothing in
        /// this class removes entries.
        /// </summary>
        private static Dictionary<Guid, ANPISystemSignUp> _globalSignups = new Dictionary<Guid, ANPISystemSignUp>();

        /// <summary>
        /// Set by UpdateNow to cut the current wait short; cleared after each wait.
        /// </summary>
        private volatile bool _refreshNow;
        private readonly PISystem _piSystem;
        /// <summary>
        /// Loop condition of the polling thread; cleared when the last subscriber leaves.
        /// </summary>
        private volatile bool _hasSignups;
        /// <summary>
        /// The one thread allowed to keep polling; when it is nulled or replaced, any older thread
        /// breaks out at its next pass.
        /// </summary>
        private Thread _queryThread;
        /// <summary>
        /// Target length of a whole cycle measured from the start of a pass, not a pause added
        /// after it.
        /// </summary>
        private int _delayInMilliseconds = 30000;
        private readonly List<IANPISystemSubscriber> _subscribers = new List<IANPISystemSubscriber>();

        private bool _isProcessingUpdates;

        #endregion

        #region Constructor

        internal ANPISystemSignUp(PISystem piSystem)
        {
            if (piSystem == null)
            {
                throw new ArgumentNullException("piSystem");
            }

            _piSystem = piSystem;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// True once the polling thread has begun a pass; reset to false whenever polling is
        /// started or stopped.
        /// </summary>
        public bool IsProcessing
        {
            get
            {
                return _isProcessingUpdates;
            }
        }
        #endregion

        #region Public Methods


        /// <summary>
        /// Returns null for a null system; otherwise returns the stored instance for the system's
        /// ID or creates and stores one, so all callers for one ID share subscribers and a thread.
        /// </summary>
        public static ANPISystemSignUp GetSignUpForPISystem(PISystem piSystem)
        {
            if (piSystem == null)
            {
                return null;
            }

            lock (_globalSignups)
            {
                ANPISystemSignUp result;
                if (_globalSignups.TryGetValue(piSystem.ID, out result))
                    return result;

                result = new ANPISystemSignUp(piSystem);
                _globalSignups.Add(piSystem.ID, result);
                return result;
            }
        }

        public void AddSignUp(IANPISystemSubscriber subscriber)
        {
            lock (_subscribers)
            {
                _subscribers.Add(subscriber);

                // Only the change from zero to one subscriber starts a thread; later subscribers
                // join the running one.
                if (_subscribers.Count == 1)
                {
                    _hasSignups = true;
                    _isProcessingUpdates = false;

                    StartQueryThread();
                }
            }
        }

        public void RemoveSignUp(IANPISystemSubscriber subscriberToRemove)
        {
            lock (_subscribers)
            {
                _subscribers.Remove(subscriberToRemove);

                if (_subscribers.Count == 0)
                {
                    _hasSignups = false;
                    _isProcessingUpdates = false;
                    // Clearing the reference stops the running thread at its next lock check even
                    // if a new subscriber restarts polling before that thread sees _hasSignups
                    // false; the new thread then takes over.
                    _queryThread = null;
                }
            }
        }

        /// <summary>
        /// Does not start a pass itself; the polling thread sees the flag within about a second of
        /// its wait and begins the next pass.
        /// </summary>
        public void UpdateNow()
        {
            _refreshNow = true;
        }

        #endregion
        #region Private Methods

        private static void CallSubscribers(IEnumerable<IANPISystemSubscriber> subscribers, Action<IANPISystemSubscriber> action)
        {
            foreach (var subscriber in subscribers)
            {
                action(subscriber);
            }
        }

        private void StartQueryThread()
        {
            _queryThread = new Thread(QueryForUpdates);
            _queryThread.Name = "ANPISystemUpdates";
            // A background thread does not keep the process alive.
            _queryThread.IsBackground = true;
            _queryThread.Start();
        }

        /// <summary>
        /// The database list is read once when the thread starts, so databases added later are not
        /// polled until polling restarts.
        /// </summary>
        private void QueryForUpdates()
        {
            DatabaseUpdateStatus[] databaseCookies = new DatabaseUpdateStatus[_piSystem.Databases.Count];
            Dictionary<Guid, DatabaseUpdateStatus> cookieLookup = new Dictionary<Guid, DatabaseUpdateStatus>();

            for (int i = 0; i < databaseCookies.Length; i++)
            {
                databaseCookies[i] = new DatabaseUpdateStatus(_piSystem.Databases[i], AFTime.Now);
                cookieLookup.Add(databaseCookies[i].Database.ID, databaseCookies[i]);
            }

            while (_hasSignups)
            {
                AFStopwatch refreshTime = new AFStopwatch();

                _isProcessingUpdates = true;

                lock (_subscribers)
                {
                    // A thread that RemoveSignUp or a later AddSignUp has replaced exits here.
                    if (_queryThread != Thread.CurrentThread)
                    {
                        break;
                    }

                    for (int i = 0; i < databaseCookies.Length; i++)
                    {
                        // Built per database so changes go only to the subscribers interested in
                        // it; it stays null when none are, and then the query is skipped.
                        List<IANPISystemSubscriber> interestedSubscribers = null;
                        CallSubscribers(_subscribers, (subscriber) =>
                        {
                            if (subscriber.InspectDatabase(databaseCookies[i].Database))
                            {
                                if (interestedSubscribers == null)
                                {
                                    interestedSubscribers = new List<IANPISystemSubscriber>();
                                }

                                interestedSubscribers.Add(subscriber);
                            }
                        });

                        IList<AFChangeInfo> databaseChanges = null;

                        if (interestedSubscribers != null)
                        {
                            object newCookie;
                            try
                            {
                                // On success the cookie advances; on failure it stays as it was,
                                // so the next pass asks again from the same point.
                                databaseChanges = databaseCookies[i].Database.FindChangedItems(false, int.MaxValue, databaseCookies[i].Cookie, out newCookie);
                                databaseCookies[i].Cookie = newCookie;
                            }
                            catch (Exception ex)
                            {
                                _ConfigurationLogger.Error()
                                    .Exception(ex)
                                    .WriteThrottled(this);
                                databaseChanges = null;
                            }
                        }

                        if (databaseChanges != null)
                        {
                            CallSubscribers(interestedSubscribers, (subscriber) => subscriber.OnDatabaseChanging(databaseChanges));

                            try
                            {
                                // This has to be done after OnDatabaseChanging and before OnDatabaseChanged
                                // so that system level objects and the need to reload them
                                // are updated. There is a complicated contract between this SDK object
                                // that calls the events, the PISystemMonitor tha monitors the changes
                                // and the AN Service that calls back into the theis during the OnDatabaseChanged
                                // event. The AFChangeInfo.Refresh() basically refreshes the the changed objects
                                // that have been cached.
                                AFChangeInfo.Refresh(_piSystem, databaseChanges);
                            }
                            catch (Exception ex)
                            {
                                _ConfigurationLogger.Error()
                                    .Exception(ex)
                                    .WriteThrottled(this);
                            }

                            CallSubscribers(interestedSubscribers, (subscriber) => subscriber.OnDatabaseChanged(databaseChanges));
                        }
                    }
                }

                // wait either for the configured delay (which may elapse while calls are being made)
                // or until an update is requested
                while (_delayInMilliseconds > refreshTime.ElapsedMilliseconds)
                {
                    if (_refreshNow)
                    {
                        break;
                    }

                    // Joining the current thread can never complete, so this is a one-second sleep
                    // between checks of _refreshNow. Example: a 12 s pass leaves about 18 s of
                    // waiting, and a pass over 30 s starts the next one at once.
                    Thread.CurrentThread.Join(1000);
                }

                // Cleared after the wait, so a request made during a pass only shortens the wait
                // that follows it.
                _refreshNow = false;
            }
        }

        #endregion
    }
}
