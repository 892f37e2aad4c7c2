using System;

namespace OSIsoft.AF.Search
{
    /// <summary>
    /// Event raised when an update occurs to a subscribed search.
    /// </summary>
    /// <typeparam name="T">Type of item found by the search.</typeparam>
    public class AFSearchUpdateEvent<T> where T : AFObject
    {
        /// <summary>
        /// Subscribed search.
        /// </summary>
        public IAFSearch<T> Search { get; }

        /// <summary>
        /// Item found by the subscribed search.
        /// </summary>
        public T Item { get; }

        /// <summary>
        /// Type of update.
        /// </summary>
        public AFSearchUpdateType Action { get; }

        /// <summary>
        /// Internal so only the search machinery creates events; all three values are fixed at
        /// construction and never change afterwards.
        /// </summary>
        internal AFSearchUpdateEvent(IAFSearch<T> search, T item, AFSearchUpdateType action)
        {
            Search = search;
            Item = item;
            Action = action;
        }
    }
}
