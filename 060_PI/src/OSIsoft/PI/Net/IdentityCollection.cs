namespace OSIsoft.PI.Net
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a collection of <see cref="Identity"/>s.
    /// </summary>
    /// <seealso cref="IEnumerable{Identity}" />
    /// <seealso cref="System.Collections.IEnumerable" />
    public class IdentityCollection : IReadOnlyCollection<Identity>, IPIGTableBulk
    {
        /// <summary>
        /// Refresh fills this list in place, so the enumerators and Count always read the current
        /// list.
        /// </summary>
        internal IList<Identity> _items = new List<Identity>();

        /// <summary>
        /// Internal so that only this library creates collections and sets Channel and SearchFilter
        /// before Refresh is called.
        /// </summary>
        internal IdentityCollection()
        {
            // Zero is the starting counter value that the first Refresh sends to the server.
            this.ChangeCounter = 0;
        }

        /// <summary>
        /// Retrieves the latest list of eligible Identities and updates the contained items as necessary.
        /// </summary>
        /// <returns><see langword="true"/> if there were changes; <see langword="false"/> otherwise</returns>
        public bool Refresh()
        {
            // Copied to a local because a property cannot be passed by ref; the shared refresh
            // helper updates the local and it is written back afterwards.
            long changeCounter = this.ChangeCounter;
            // Fills _items in place from the server table, using SearchFilter and the counter to
            // decide whether a newer version exists.
            bool hasChanges = PIGTableBulk<Identity>.Refresh(
                this._items,
                this.Channel,
                ref changeCounter,
                this.SearchFilter,
                PITableType.Identity,
                Identity.ParseVariantTable);
            // Written back after the call returns, so a refresh that throws leaves ChangeCounter
            // at its previous value.
            this.ChangeCounter = changeCounter;
            return hasChanges;
        }

        /// <summary>
        /// Gets the search filter that will be used by the next <see cref="Refresh"/> request.
        /// </summary>
        /// <value>
        /// The search filter used to refresh the contained items.
        /// </value>
        public IReadOnlyList<BulkSearchFilter> SearchFilter { get; internal set; }

        /// <summary>
        /// Gets the client channel to use for performing data operations.
        /// </summary>
        /// <value>
        /// The client channel used to refresh the contained items.
        /// </value>
        public ClientChannel Channel { get; internal set; }

        /// <summary>
        /// Gets the change counter used to tell when a new version of the data is available.
        /// </summary>
        /// <value>
        /// The change counter for this <see cref="IdentityCollection"/>.
        /// </value>
        public long ChangeCounter { get; internal set; }

        /// <summary>
        /// Returns an <see cref="IEnumerator{Identity}"/> that iterates through this collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator{Identity}"/> that can be used to iterate through this collection.
        /// </returns>
        public IEnumerator<Identity> GetEnumerator() =>
            this._items.GetEnumerator();

        /// <summary>
        /// Returns an <see cref="IEnumerator" /> that iterates through this collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator" /> that can be used to iterate through this collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator() =>
            this.GetEnumerator();

        /// <summary>
        /// Gets the number of elements in the collection.
        /// </summary>
        /// <value>
        /// The number of elements in the collection.
        /// </value>
        public int Count => this._items?.Count ?? 0;
    }
}
