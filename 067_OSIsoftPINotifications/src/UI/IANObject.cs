using System;
using OSIsoft.AF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Notification UI object.
    /// </summary>
    public interface IANObject
    {
        /// <summary>
        /// AF Object
        /// </summary>
        AFObject AFObject { get; }

        /// <summary>
        /// Get the fully qualified path
        /// </summary>
        /// <returns>path string</returns>
        string GetPath();

        /// <summary>
        /// get the relative path to the specified object
        /// </summary>
        /// <param name="relativeTo">Object to get relative to</param>
        /// <returns>The relative path</returns>
        string GetPath(IANObject relativeTo);
    }
}
