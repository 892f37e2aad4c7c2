using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using NLog.Fluent;
using OSIsoft.AN.Library;

namespace OSIsoft.AN
{
    /// <summary>
    /// A class that works with a PI Data Services to determine which objects have changed in the underlying PI AF Database.
    /// </summary>
    class ANDatabaseUpdate
    {
        private static readonly AFChangeInfo[] NoChanges = new AFChangeInfo[0];
        private readonly AFDatabase _database;
        private object _lastUpdateCookie;
        private static readonly NLog.Logger _ConfigurationLogger = ANLoggerExtensions.GetConfigurationLogger();

        /// <summary>
        /// Constructor for the ANDatabaseUpdate.
        /// </summary>
        /// <param name="database">PI AF Database to monitor</param>
        public ANDatabaseUpdate(AFDatabase database)
        {
            if (database == null)
                throw new ArgumentNullException("database");

            _database = database;
            _lastUpdateCookie = null;
            try
            {
                // First time only, set the cookie to empty
                object newCookie;
                // This first call only captures a cookie for the current state; the changes it
                // returns are dropped, so GetUpdates reports only what happens after construction.
                _database.FindChangedItems(false, Int32.MaxValue, _lastUpdateCookie, out newCookie);
                _lastUpdateCookie = newCookie;
            }
            catch (Exception initializationException)
            {
                // A failure here is logged and the cookie stays null, so the first GetUpdates call
                // starts again from a null cookie.
                _ConfigurationLogger.Error().Exception(initializationException).WriteThrottled(this);
            }
        }

        /// <summary>
        /// The ID of the PI AF Database being managed.
        /// </summary>
        public Guid DatabaseId { get { return _database.ID; } }

        /// <summary>
        /// Gets a list of changes that have occurred since calling FindChangedItems last.
        /// </summary>
        /// <returns>A list of changes, will return an empty list if there are no changes.</returns>
        public IList<AFChangeInfo> GetUpdates()
        {
            try
            {
                object newCookie;
                IList<AFChangeInfo> changes = 
                    _database.FindChangedItems(false, 
                                                Int32.MaxValue, 
                                                _lastUpdateCookie, 
                                                out newCookie);
                // The cookie moves forward before the changes are logged or returned, so each
                // change is handed out once even if the caller then fails.
                _lastUpdateCookie = newCookie;

                if (changes.Count > 0)
                {
                    _ConfigurationLogger.Debug("Observed {0} change(s) for database {1}", changes.Count, _database.Name);
                    // The per-change trace strings are built only when trace logging is enabled.
                    if (_ConfigurationLogger.IsTraceEnabled)
                    {
                        int index = 0;
                        foreach (AFChangeInfo info in changes)
                        {
                            _ConfigurationLogger.Trace("[{0}/{1}]: {2}", ++index, changes.Count, info.ToTraceString());
                        }
                    }
                }

                return changes;
            }
            catch (Exception argumentException)
            {
                _ConfigurationLogger.Error().Exception(argumentException).WriteThrottled(this);
                // On any failure the cookie is left as it was, so the next call asks again from
                // the same point. The shared empty array is returned rather than a new list.
                return NoChanges;
            }            
        }
    }
}
