namespace OSIsoft.AF;

/// <summary>
/// Represents common operations that are implemented by name-indexed collections that derive from AFObject
/// (as a convenience so we can provide type-checked names).
/// </summary>
internal interface IAFNameIndexedCollection<T> : IAFIndexedCollection<T> where T : AFObject, IAFNamedObject
{
    /// <summary>
    /// Searches for the specified object name and returns a value indicating whether the collection contains the name.
    /// </summary>
    /// <param name="key">The object name to look up in the collection.</param>
    /// <returns>true if the collection contains the specified object name; otherwise, false.</returns>
    /// <remarks>The specified object name is case-insensitive as AF names are case-insensitive.</remarks>
    bool ContainsKey(string key);

    /// <summary>
    /// Searches for the specified object name and returns a value indicating whether the collection contains the name.
    /// </summary>
    /// <param name="key">The object name to look up in the collection.</param>
    /// <returns>true if the collection contains the specified object name; otherwise, false.</returns>
    /// <remarks>The specified object name is case-insensitive as AF names are case-insensitive.</remarks>
    bool TryGetItem(string key, bool allowDeletedItems, out T value);

    /// <summary>
    /// Forces an update to the name index in order to provide up to date case-sensitive collection name ordering
    /// on the next request.
    /// </summary>
    /// <returns>True if the collection name index was updated, otherwise false.</returns>
    bool UpdateNameIndex();

    /// <summary>
    /// Forces the next request for the name index to be updated.
    /// </summary>
    void InvalidateNameIndex();

    /// <summary>
    /// Updates the collection name index key for the given item.
    /// </summary>
    /// <param name="item">Update name for this item.</param>
    void UpdateNameKey(T item);

    /// <summary>
    /// Sets the collection name index key for the given item to the given name.
    /// </summary>
    /// <param name="item">Update name for this item.</param>
    /// <param name="newKey">New key to set for this item.</param>
    void SetNameKey(T item, string newKey);
}
