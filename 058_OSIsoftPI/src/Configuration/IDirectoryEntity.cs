using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// Interface for entities which can be updated from a given instance
    /// and provide a list of changes between objects
    /// </summary>
    public interface IDirectoryEntity
    {
        /// <summary>
        /// Gets a collection of directory entity changes
        /// </summary>
        /// <param name="other">Other Object</param>
        /// <returns>Directory Entity Changed</returns>
        List<DirectoryEntityChange> GetChanges(object other);

        /// <summary>
        /// Updates the current object to reflect the other's value
        /// </summary>
        /// <param name="other">Other object</param>        
        bool Update(object other);

        /// <summary>
        /// Merges the other entity into our entity
        /// </summary>
        /// <param name="other">Other Entity</param>
        bool Merge(object other);
    } // IDirectoryEntity
}
