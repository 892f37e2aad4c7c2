using System;
using System.Collections.Generic;

namespace OSIsoft.AF;

/// <summary>
/// Represents the set of objects that have a name.
/// </summary>
public interface IAFNamedCollection<T> : IList<T> where T : IAFNamedObject
{
    /// <summary>
    /// Gets the named object that is at the specified name, if it exists. If not, null will be returned.
    /// </summary>
    /// <param name="name">Name of the object to be retrieved.</param>
    T this[string name] { get; }

    /// <summary>
    /// Determines whether the collection contains an object with a given
    /// name.
    /// </summary>
    /// <param name="name">The name of the object to be looked for.</param>
    ///<returns>true if the collection contains an object with the name, false otherwise.</returns>
    bool Contains(string name);

    /// <summary>
    /// Removes a named object from the collection.
    /// </summary>
    /// <param name="name">Name of the object to be found and removed.</param>
    /// <returns>true if the object was successfully located and removed, false if the object was not found.</returns>
    bool Remove(string name);

    /// <summary>
    /// Gets the named object that is at the specified ID, if it exists. If not, null will be returned.
    /// </summary>
    /// <param name="id">ID of the object to be retrieved.</param>
    T this[Guid id] { get; }

    /// <summary>
    /// Determines whether the collection contains an object with a given
    /// ID.
    /// </summary>
    /// <param name="id"> The ID of the object to be looked for.</param>
    /// <returns>true if the collection contains an object with the ID, false otherwise.</returns>
    bool Contains(Guid id);

    /// <summary>
    /// Removes a named object from the collection.
    /// </summary>
    /// <param name="id"> ID of the object to be found and removed.</param>
    /// <returns>true if the object was successfully located and removed, false if the object was not found.</returns>
    bool Remove(Guid id);
}
