using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The Single Sign On Identity Mapping Collection.  This holds a collection of mappings (something like a tablewide variant table).
    /// </summary>
    public class MappingCollection : IReadOnlyCollection<Mapping>, IPIGTableBulk
    {
        /// <summary>
        /// The server fills this list in place during Refresh, so it is never replaced and
        /// enumerators see the same instance.
        /// </summary>
        internal IList<Mapping> _items = new List<Mapping>();

        /// <summary>
        /// Internal constructor
        /// </summary>
        internal MappingCollection()
        {
            ChangeCounter = 0;
        }

        /// <summary>
        /// Synchronizes this collection with the contents of the Identity mappings collection on the PI server.
        /// </summary>
        /// <returns>True if the collection has changed</returns>
        public bool Refresh()
        {
            // The counter goes through a local because a property cannot be passed by ref; it is
            // written back only after Refresh returns without throwing.
            long count = ChangeCounter;
            // Refresh clears this list and fills it again on success, and leaves it untouched when
            // the server reports no records.
            bool ret = PIGTableBulk<Mapping>.Refresh(_items, Channel, ref count, SearchFilter, PITableType.IdentityMapping, Mapping.ParseVariantTable);
            ChangeCounter = count;

            return ret;
        }

        /// <summary>
        /// Gets any filters set on this mapping collection
        /// </summary>
        public IReadOnlyList<BulkSearchFilter> SearchFilter { get; internal set; }

        /// <summary>
        /// Gets the ClientChannel that created this mapping collection
        /// </summary>
        public ClientChannel Channel { get; internal set; }

        /// <summary>
        /// Gets the Change Counter for the mapping collection.  This is a value you can watch for changes
        /// in the collection.  If it changes, then you know to refresh this collection.
        /// </summary>
        // ReSharper disable once MemberCanBeProtected.Global
        public long ChangeCounter { get; internal set; }

        #region IReadOnlyCollection<Mapping> Members

        /// <summary>
        /// Gets the enumerator for the collection
        /// </summary>
        /// <returns>The mappings collection enumerator</returns>
        public IEnumerator<Mapping> GetEnumerator()
        {
            return this._items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Gets the number of Mappings in the collection.
        /// </summary>
        public int Count
        {
            // The null check keeps Count at zero, although the field is always set when the
            // collection is built.
            get { return _items == null ? 0 : _items.Count; }
        }

        #endregion IReadOnlyCollection<Mapping> Members
    }
}
