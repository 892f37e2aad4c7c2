using System;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents the methods and properties an object must expose to register for change events.
    /// </summary>
    public interface IAFChangedEvent
    {
        /// <summary>
        /// Indicates that an item in the collection has changed. Reports
        /// the action taken.
        /// </summary>
        event System.EventHandler<AFChangedEventArgs> Changed;
    }
}
