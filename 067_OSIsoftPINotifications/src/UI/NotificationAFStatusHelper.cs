using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Reads the AF status of notification rules (the rule view models or AF rules asked for with
    /// NotificationRuleStatusRequest) again from the server and gives back those whose status changed.
    /// </summary>
    internal class NotificationAFStatusHelper : INotificationAFStatusHelper
    {
        public IReadOnlyList<object> GetStatus(IReadOnlyList<object> notificationsToRefresh)
        {
            var changed = new List<object>();
            foreach (object item in notificationsToRefresh)
            {
                var anObject = item as IANObject;
                var rule = (anObject != null ? anObject.AFObject : item) as AFNotificationRule;
                if (rule != null)
                {
                    AFStatus before = rule.Status;
                    rule.Refresh();
                    if (rule.Status != before)
                    {
                        changed.Add(item);
                    }
                }
            }
            return changed;
        }
    }
}
