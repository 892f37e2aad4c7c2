using System;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// Used to notify ou Directory revisions changes
    /// </summary>
    public interface IDirectoryChange
    {
        /// <summary>
        /// High level notification of directory change events
        /// 
        /// This event will tell you a change happened, but not which
        /// one you have to figure that out yourself using
        /// DateTime.Now - LastWriteTimeUtc and see if it is close to your
        /// transaction.
        /// </summary>
        event EventHandler<EventArgs> Changed;

        /// <summary>
        /// Determines if you want events raised
        /// </summary>
        bool EnableRaisingEvents { get; set; }
        
    } // IDirectoryChange
}
