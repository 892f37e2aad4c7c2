using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Search;

namespace OSIsoft.PINotifications.UI
{
    using System.Collections.Generic;

    using OSIsoft.AF;
    using OSIsoft.AF.Search;

    /// <summary>
    /// Interface to the Notification rule search criteria
    /// </summary>
    public interface INotificationRuleSearchCriteria
    {
        /// <summary>
        /// The AF search context
        /// </summary>
        object SearchContext { get; }

        /// <summary>
        /// The notification rule identity (part of the search)
        /// </summary>
        AFIdentity NotificationRuleIdentity { get; }

        /// <summary>
        /// Find and return notification rules base on the currently update search criteria.
        /// </summary>
        /// <returns>A collection of notification rules</returns>
        IEnumerable<INotificationRule> FindNotificationRules();
    }
}
