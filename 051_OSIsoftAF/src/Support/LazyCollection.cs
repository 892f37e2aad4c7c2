using System.Collections.Generic;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Utility class defining a pattern for lazy instantiation of an object.
    /// </summary>
    internal static class LazyCollection
    {
        /// <summary>
        /// Determine if a list needs to be created.  If so return the list.  Otherwise, return the list property.
        /// </summary>
        /// <typeparam name="T">The type of the list</typeparam>
        /// <param name="lazilyConstructedItem">The list we are checking</param>
        /// <returns>If the list has not been constructed, then create and return it.  Otherwise return the local reference to the list.</returns>
        public static T Get<T>(ref T lazilyConstructedItem) where T : new()
        {
            // Check-then-assign with no lock, so concurrent first callers can each create an
            // instance and only one is kept.
            if (lazilyConstructedItem == null)
            {
                lazilyConstructedItem = new T();
            }
            return lazilyConstructedItem;
        }

        /// <summary>
        /// Determines whether the collection is null or contains no elements.
        /// </summary>
        /// <returns>
        /// true if the item is null or is the collection does not contain any elements; otherwise, false. 
        /// </returns>
        public static bool IsNullOrEmpty<T>(ICollection<T> collection)
        {
            // Treats null and an empty collection the same.
            return collection == null || collection.Count == 0;
        }
    }
}
