using System.Collections.Generic;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Helper to get af status used to allow unit testing on UI object
    /// </summary>
    public interface INotificationAFStatusHelper
    {
        /// <summary>
        /// Given a collection of notifiations, get the runtime info
        /// </summary>
        /// <param name="notificationsToRefresh">collection of notifiations</param>
        /// <returns>collection of runtime info</returns>
        IReadOnlyList<object> GetStatus(IReadOnlyList<object> notificationsToRefresh);
    }
}
