using System.Collections.Generic;

namespace OSIsoft.AF.Search
{
    /// <summary>
    /// A search over objects of type <typeparamref name="T"/> that can list its matches and test
    /// one object against its query.
    /// </summary>
    /// <typeparam name="T">The type of object searched for.</typeparam>
    public interface IAFSearch<T> where T : AFObject
    {
        /// <summary>
        /// The PI System that is searched.
        /// </summary>
        PISystem PISystem { get; }

        /// <summary>
        /// The search's tokens.
        /// </summary>
        IList<AFSearchToken> Tokens { get; }

        /// <summary>
        /// Returns the objects that match the search, starting at <paramref name="startIndex"/>.
        /// </summary>
        IEnumerable<T> FindObjects(int startIndex = 0, bool fullLoad = false, int pageSize = 0);

        /// <summary>
        /// Returns whether <paramref name="item"/> matches the search.
        /// </summary>
        bool IsMatch(T item);
    }
}
