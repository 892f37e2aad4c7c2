using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Manages a collection of <see cref="DatabaseSecurity"/> objects for easy access.
    /// </summary>
    public class DatabaseSecurityCollection :  IReadOnlyCollection<DatabaseSecurity>, IPIGTableBulk
    {
        /// <summary>
        /// The list is created once and refilled in place by Refresh, so enumerators and references
        /// to it stay tied to this instance.
        /// </summary>
        internal IList<DatabaseSecurity> _items = new List<DatabaseSecurity>();

        internal DatabaseSecurityCollection ()
        {
            // Zero is the starting counter before any data has been loaded.
            ChangeCounter = 0;
        }


        /// <summary>
        /// The number of DatabaseSecurity elements in the collection.
        /// </summary>
        public int Count
        { get { return _items?.Count ?? 0; } }

        /// <summary>
        /// The channel this DatabaseSecurityCollection instance is associated with.
        /// </summary>
        public ClientChannel Channel { get; internal set; }


        /// <summary>
        /// The change counter from the last time this set of data was updated; 
        /// </summary>
        public long ChangeCounter { get; internal set; }

        /// <summary>
        /// The search filter associated with this DatabaseSecurityCollection instance. Once set, the database security
        /// collection can be updated by calling Refresh or it may be reset using the same or a new filter.
        /// </summary>
        public IReadOnlyList<BulkSearchFilter> SearchFilter { get; internal set; }

        /// <summary>
        /// Re-populates the DatabaseSecurityHolder with the associated Database Security objects. This allows
        /// the instance to be updated without reallocating the object, if the search 
        /// criteria has not changed.
        /// </summary>
        /// <returns><see langword="true"/> if any of the items from the inital population have changed, otherwise <see langword="false"/>.</returns>
        public bool Refresh()
        {

            // A local copy is used because a property cannot be passed by ref; the updated value
            // is written back afterwards.
            long trackChangeCounter = ChangeCounter;

            // The collection's own channel, filter and table type are reused, so a refresh repeats
            // the query that first filled the collection.
            bool returnVal = PIGTableBulk<DatabaseSecurity>.Refresh(_items, Channel, ref trackChangeCounter, SearchFilter, PITableType.DatabaseSecurity, DatabaseSecurity.ParseVariantTable);

            ChangeCounter = trackChangeCounter;

            return returnVal;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the DatabaseSecurity elements.
        /// </summary>
        public IEnumerator<DatabaseSecurity> GetEnumerator()
        {
            // This enumerates the live list, so a Refresh during enumeration changes what the
            // enumerator sees.
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

}
