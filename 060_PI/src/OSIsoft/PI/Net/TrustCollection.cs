using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents the Trusts of a PI Server, updated on each call to Refresh.
    /// </summary>
    /// <include file='Examples/Collective.xml' path='Collective/TrustCollection/Class/*'/>
    public class TrustCollection : IReadOnlyCollection<Trust>, IPIGTableBulk
    {
        internal TrustCollection()
        {
            // Starts at zero so the first Refresh is made against a counter of zero.
            ChangeCounter = 0;
        }

        /// <summary>
        /// Synchronizes this collection with the Trusts on the PI Server and updates ChangeCounter.
        /// </summary>
        /// <example>
        /// <include file='Examples/Collective.xml' path='Collective/TrustCollection/Refresh/*'/>
        /// </example>
        public bool Refresh()
        {
            // Work on a local copy so the property only takes the counter value the bulk refresh
            // writes back, even when the refresh reports failure.
            var changeCounter = ChangeCounter;
            var success = PIGTableBulk<Trust>.Refresh(
                _items, Channel, ref changeCounter, SearchFilter, PITableType.Trust, Trust.ParseVariantTable);
            ChangeCounter = changeCounter;
            return success;
        }

        #region IReadOnlyCollection<Trust> Members
        /// <summary>
        /// Refresh fills this list in place; enumeration and Count read it directly, so they
        /// reflect the latest refresh.
        /// </summary>
        internal IList<Trust> _items = new List<Trust>();

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
        /// <include file='Examples/Collective.xml' path='Collective/TrustCollection/GetEnumerator/*'/>
        public IEnumerator<Trust> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the number of Trust objects in the collection.
        /// </summary>
        /// <example>
        /// <include file='Examples/Collective.xml' path='Collective/TrustCollection/Count/*'/>
        /// </example>
        public int Count => _items?.Count ?? 0;
        #endregion

        public IReadOnlyList<BulkSearchFilter> SearchFilter { get; internal set; }

        public ClientChannel Channel { get; internal set; }

        public long ChangeCounter { get; internal set; }
    }
}
