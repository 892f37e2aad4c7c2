using System.Collections.Generic;
using OSIsoft.AF;

namespace OSIsoft.AN
{
    /// <summary>
    /// Observer for computing if an analysis is recalculated or refreshed.
    /// </summary>
    internal interface IANPISystemSubscriber
    {
        /// <summary>
        /// Determines whether this instance should consider the database
        /// </summary>
        /// <param name="database">The database.</param>
        /// <returns>
        ///   <c>true</c> if this instance [is monitored database] the specified database; otherwise, <c>false</c>.
        /// </returns>
        bool InspectDatabase(AFDatabase database);

        /// <summary>
        /// Called when [database changing].
        /// </summary>
        /// <param name="databaseChanges">The database changes.</param>
        void OnDatabaseChanging(IList<AFChangeInfo> databaseChanges);

        /// <summary>
        /// Called when [database changed].
        /// </summary>
        /// <param name="databaseChanges">The database changes.</param>
        void OnDatabaseChanged(IList<AFChangeInfo> databaseChanges);
    }
}
