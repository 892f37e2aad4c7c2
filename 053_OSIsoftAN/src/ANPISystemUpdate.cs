/*
 * Tracks configuration changes on one PI System by polling. The constructor primes a server-level
 * change cookie and builds one ANDatabaseUpdate per database the filter accepts. Each
 * ObserveChanges call reads server changes since that cookie, adds or drops trackers for databases
 * that were added or removed, polls every tracker in parallel, and refreshes only the changes the
 * observer asks to have refreshed. The cookie and the tracker list are the state carried from one
 * call to the next.
 */
using NLog;
using NLog.Fluent;
using OSIsoft.AF;
using OSIsoft.AN.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OSIsoft.AN
{
    /// <summary>
    /// Polls for changes to a PI system.
    /// </summary>
    internal class ANPISystemUpdate
    {
        private static readonly NLog.Logger _ConfigurationLogger = ANLoggerExtensions.GetConfigurationLogger();
        private readonly PISystem _piSystem;
        private readonly Func<AFDatabase, bool> _databaseFilter;
        private readonly List<ANDatabaseUpdate> _databaseUpdates;
        private object _lastUpdateCookie;

        /// <summary>
        /// Initializes a new instance of the <see cref="ANPISystemUpdate" /> class.
        /// </summary>
        /// <param name="piSystem">The PI system.</param>
        /// <param name="databaseFilter">The database filter.  If no filter is specified, all databases will be allowed.</param>
        /// <exception cref="ArgumentNullException">piSystem</exception>
        public ANPISystemUpdate(PISystem piSystem, Func<AFDatabase, bool> databaseFilter)
        {
            if (piSystem == null)
                throw new ArgumentNullException("piSystem");

            _piSystem = piSystem;
            // A null filter becomes one that accepts every database, so later code can call
            // _databaseFilter without a null check.
            _databaseFilter = databaseFilter ?? (db => true);

            // Prime the FindChangedItems API
            _lastUpdateCookie = null;
            try
            {
                object lastUpdateCookie;
                // This call is made with a null cookie only to get a starting cookie, and the
                // changes it returns are thrown away. If it throws, the error is logged and the
                // cookie stays null.
                _piSystem.FindChangedItems(false, Int32.MaxValue, _lastUpdateCookie, out lastUpdateCookie);
                _lastUpdateCookie = lastUpdateCookie;
            }
            catch (Exception ex)
            {
                _ConfigurationLogger.Error().Exception(ex).WriteThrottled(this);
            }

            // Refresh databases and monitor
            _piSystem.Databases.Refresh();
            var filteredDatabases = _piSystem.Databases.Where(_databaseFilter).ToList();
            var databaseUpdates = new ANDatabaseUpdate[filteredDatabases.Count];
            // Each parallel iteration writes only its own array slot, so no locking is needed. The
            // array is then copied into a List because ObserveChanges adds and removes trackers.
            Parallel.For(0, filteredDatabases.Count, (dbIndex) => databaseUpdates[dbIndex] = new ANDatabaseUpdate(filteredDatabases[dbIndex]));
            _databaseUpdates = databaseUpdates.ToList();
        }

        /// <summary>
        /// Inspects the PI System for changes.  Changes are batched up and reported in one call to <see cref="IANChangeObserver" />.
        /// </summary>
        /// <param name="changeObserver">The change observer.</param>
        public void ObserveChanges(IANChangeObserver changeObserver)
        {
            // Check system level changes

            IList<AFChangeInfo> systemChanges;
            try
            {
                object lastUpdateCookie;
                // This gets the server-level changes since the stored cookie and hands back the
                // cookie for the next call. If it throws, the stored cookie is left unchanged, so
                // the next pass asks for the same range again.
                systemChanges = _piSystem.FindChangedItems(searchSandbox: false, maxCount: Int32.MaxValue, cookie: _lastUpdateCookie, nextCookie: out lastUpdateCookie);
                _lastUpdateCookie = lastUpdateCookie;
                if (systemChanges.Count > 0)
                {
                    _ConfigurationLogger.Debug("Observed {0} server level change(s).", systemChanges.Count);
                }
            }
            catch (Exception ex)
            {
                _ConfigurationLogger.Error().Exception(ex).WriteThrottled(this);
                // Falling back to an empty array keeps the database-level polling below running
                // even when the server query fails.
                systemChanges = NoChanges;
            }

            int iChange = 0;
            foreach (AFChangeInfo change in systemChanges)
            {
                if (_ConfigurationLogger.IsTraceEnabled)
                {
                    _ConfigurationLogger.Trace("  [{0}/{1}]: {2}", ++iChange, systemChanges.Count, change.ToTraceString());
                }

                // Check for updates to database elements
                if (change.Identity == AFIdentity.Database)
                {
                    if (change.Action == AFChangeInfoAction.Add)
                    {
                        // The database collection is refreshed before the lookup so that a newly
                        // created database can be found by its ID. A database the filter rejects
                        // is ignored.
                        _piSystem.Databases.Refresh();
                        AFDatabase database = _piSystem.Databases[change.ID];
                        if (database != null && _databaseFilter(database))
                        {
                            database.Refresh();
                            _databaseUpdates.Add(new ANDatabaseUpdate(database));
                            
                            changeObserver.ObserveDatabaseAdded(database);
                        }
                    }
                    else if (change.Action == AFChangeInfoAction.Remove)
                    {
                        // Only the first tracker with the matching ID is removed, and the observer
                        // is told only when such a tracker existed.
                        for (int i = 0; i < _databaseUpdates.Count; i++)
                        {
                            if (_databaseUpdates[i].DatabaseId == change.ID)
                            {
                                _databaseUpdates.RemoveAt(i);

                                changeObserver.ObserveDatabaseRemoved(change.ID);
                                break;
                            }
                        }
                    }
                }
            }

            // Parallel refresh pending changes in each database
            var allDatabaseChanges = new IList<AFChangeInfo>[_databaseUpdates.Count];
            // Polling runs after the add and remove handling above, so this pass covers the
            // database set as it now stands.
            Parallel.For(0, _databaseUpdates.Count, dbIndex => allDatabaseChanges[dbIndex] = _databaseUpdates[dbIndex].GetUpdates());

            // Refresh affected system items
            AFChangeInfo.Refresh(_piSystem, systemChanges.Where(change => Observe(change, c => changeObserver.ObserveSystemChange(c))));

            // Refresh affected PISystem database items
            var databaseChanges = allDatabaseChanges
                .SelectMany(l => l)
                .Where(change => Observe(change, c => changeObserver.ObserveDatabaseChange(c)))
                .ToList();

            // Get changes specific to Analysis Service configuration only
            var changesForConfiguration = changeObserver.FilterChanges(databaseChanges);
                
            // A database change is refreshed only if it passed Observe and then FilterChanges.
            // When none remain, no refresh call is made.
            if (changesForConfiguration.Any())
            {
                if (_ConfigurationLogger.IsTraceEnabled)
                {
                    foreach (var change in changesForConfiguration)
                    {
                        _ConfigurationLogger.Trace($"Refreshing {change}.");
                    }
                }
                AFChangeInfo.Refresh(_piSystem, changesForConfiguration);
            }
        }

        internal List<Guid> GetMonitoredDatabaseIds()
        {
            return _databaseUpdates.Select(db => db.DatabaseId).ToList();
        }
        private static readonly AFChangeInfo[] NoChanges = new AFChangeInfo[0];

        /// <summary>
        /// This runs the observer once for a change and returns true only when the observer asks
        /// for ANChangeHandlingAction.Refresh.
        /// </summary>
        internal static bool Observe(AFChangeInfo changeInfo, Func<AFChangeInfo, ANChangeHandlingAction> observe)
        {
            var action = observe(changeInfo);
            if (_ConfigurationLogger.IsTraceEnabled)
            {
                _ConfigurationLogger.Trace($"Action for change {changeInfo}: {action}");
            }

            return action == ANChangeHandlingAction.Refresh;
        }
    }
}
