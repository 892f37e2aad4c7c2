using System.Collections.Generic;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// Context to be provided by the currently hosting environment.
    /// </summary>
    public interface IAttributeContext
    {
        /// <summary>
        /// Names of existing files provided by host control.
        /// </summary>
        IEnumerable<string> ExistingNames { get; }

        /// <summary>
        /// Whether or not hosting control allows linking to inline image files.
        /// </summary>
        bool IsTemplate { get; }

        /// <summary>
        /// Creates a file on the hosting control.
        /// </summary>
        /// <param name="name">File name.</param>
        /// <param name="description">File description.</param>
        IServerFile CreateFile(string name, string description);
    }
}
