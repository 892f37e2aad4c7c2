using System;

namespace OSIsoft.PINotifications.UI
{
    using System;

    using OSIsoft.AF;
    using OSIsoft.AF.Search;
    using OSIsoft.PINotifications.Client;
    using OSIsoft.PINotifications.UI.Compatibility;

    /// <summary>
    /// Explorer context
    /// </summary>
    public interface IPISystemExplorerContext
    {
        /// <summary>
        /// event that occurs when the PI system changes
        /// </summary>
        event EventHandler PISystemChanged;

        /// <summary>
        /// event that occurs when the database changes
        /// </summary>
        event EventHandler DatabaseChanged;

        /// <summary>
        /// gets the current PISystem connection.
        /// </summary>
        PISystem PISystem { get; }

        /// <summary>
        /// gets the current AF Database connection
        /// </summary>
        IANDatabase Database { get; }

        /// <summary>
        /// indicates if it is a coresight server connection
        /// </summary>
        bool CoresightServer { get; }

        /// <summary>
        /// use to store the latest status info object as a note.
        /// </summary>
        ServiceStatusInformation LastStatusInfo { get; }

        /// <summary>
        /// keep a reference to the selected notication
        /// </summary>
        INotificationRule SelectedNotification { get; }

        /// <summary>
        /// Event Aggregator
        /// </summary>
        IEventAggregator EventAggregator { get; }

        /// <summary>
        /// to save the global formats to
        /// </summary>
        IMessageFormatManager GlobalMessageFormatManager { get; }

        /// <summary>
        /// Get the target object
        /// </summary>
        ITarget Target { get; }

        /// <summary>
        /// get the notification WCF client
        /// </summary>
        IPINotificationsWCFClientManager WCFClient { get; }

        /// <summary>
        /// Gets the backwards compatibility adapter for the current AF Server version
        /// </summary>
        IBackwardsCompatibilityAdapter CompatibilityAdapter { get; }

        /// <summary>
        /// Gets the security validator
        /// </summary>
        IANSecurityValidator SecurityValidator { get; }
    }
}
