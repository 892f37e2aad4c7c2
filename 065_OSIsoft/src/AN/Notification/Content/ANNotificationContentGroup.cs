using System;

namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Content content group identifiers for sorting contents.
    /// Note: The content group identifier are defined sparsely so there's
    /// a gap of 1000 between each group for insertion of new groups
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior in different areas of the software
    /// </remarks>
    internal enum ANNotificationContentGroup : int
    {
        /// <summary>
        /// Groups are 1000 apart; property ids are built as group plus offset, so changing a group
        /// value moves every stored property id built from it.
        /// </summary>
        Standard = 1000,            // Built-in content with standard property lists
        Trigger = 2000,             // Built-in content for Event Frames (with known special properties)
        TargetAttribute = 3000,     // Built-in content for Target attributes (with known special properties)
        Attribute = 4000,           // Built-in content for local attributes (with known special properties)
        Link = 5000,                // CoreSight or Hyperlink Dynamic Variables
        File = 6000,                // Sound, File, and  ProcessBook Dynamic Variables
        Basic = 7000,               // Value Dynamic Variables
        Other = 8000,               // Other Dynamic Variables
    }
}
