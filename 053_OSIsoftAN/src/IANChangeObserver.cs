using System.Collections.Generic;
using OSIsoft.AF;

namespace OSIsoft.AN
{
    /// <summary>
    /// Define the Change observer
    /// </summary>
    internal interface IANChangeObserver
    {
        /// <summary>
        /// Observes a change to the PI System.
        /// </summary>
        /// <param name="change">The change to evaluate.</param>
        /// <returns>The action to take.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="change" /> is null.</exception>
        ANChangeHandlingAction ObserveSystemChange(AFChangeInfo change);

        /// <summary>
        /// Observe a new AF database added to PI System object.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="database" /> is null.</exception>
        void ObserveDatabaseAdded(AFDatabase database);

        /// <summary>
        /// Observes a change to the PI System.
        /// </summary>
        /// <param name="databaseId">The identifier of database removed.</param>
        void ObserveDatabaseRemoved(System.Guid databaseId);

        /// <summary>
        /// Observes a change to the AF Database.
        /// </summary>
        /// <param name="change">The change to evaluate.</param>
        /// <returns>The action to take.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="change" /> is null.</exception>
        ANChangeHandlingAction ObserveDatabaseChange(AFChangeInfo change);

        /// <summary>
        /// Filters and returns only the changes which are of interest.
        /// </summary>
        /// <param name="changes">The changes.</param>
        /// <returns></returns>
        IEnumerable<AFChangeInfo> FilterChanges(IEnumerable<AFChangeInfo> changes);
    }
}
