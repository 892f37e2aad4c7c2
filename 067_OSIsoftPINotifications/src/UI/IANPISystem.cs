using System;
using OSIsoft.AF;

namespace OSIsoft.PINotifications.UI
{
    using System.Collections.Generic;

    /// <summary>
    /// Notification PI System interface.
    /// </summary>
    public interface IANPISystem
    {
        /// <summary>
        /// name of the database
        /// </summary>
        string Name { get; }

        /// <summary>
        /// id of the database
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// The AF Server version
        /// </summary>
        AFVersionHelper ServerVersion { get; }

        /// <summary>
        /// boolean to determine if notification with event frames is support
        /// </summary>
        bool SupportsNotificationWithEventFrames { get; }

        /// <summary>
        /// Dictionary of plugins
        /// </summary>
        IReadOnlyDictionary<Guid, ANPlugIn> AnalysisRulePlugIns { get; }

        /// <summary>
        /// Dictionary of plugins
        /// </summary>
        IReadOnlyDictionary<Guid, ANPlugIn> TimeRulePlugIns { get; }

        /// <summary>
        /// Dictionary of plugins
        /// </summary>
        IReadOnlyDictionary<Guid, ANPlugIn> DeliveryChannelPlugIns { get; }
    }
}
