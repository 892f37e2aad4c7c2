/*
 * Lazily builds and caches one notification filter-criteria object that pairs notification
 * searches with a notification search configuration view model.
 */
using System;

using OSIsoft.AF;
using OSIsoft.AN.Management.Searching.Notification;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Notification
{
    internal class ANNotificationMultipleFilterCriteria
    {
        private static ANMultipleFilterCriteria _instance;

        public static IANFilterCriteria Instance(Func<PISystem, bool> supportsNotificationServiceCallsProvider = null)
        {
            if (_instance == null)
            {
                // Only the first call's provider reaches the view model; later calls get the
                // cached object and their argument is ignored.
                _instance = new ANMultipleFilterCriteria(ANSearchItemType.Notification, new ANNotificationSearches(), new ANNotificationSearchConfigurationViewModel(supportsNotificationServiceCallsProvider));
            }
            
            return _instance;
        }
    }
}
