/*
 * Filter provider preset with the analysis and notification multiple-filter criteria instances,
 * with Analysis selected first. The optional callback, which decides notification-service support
 * per PI system, is passed only to the notification criteria.
 */
using OSIsoft.AF;
using OSIsoft.AN.Management.Notification;

namespace OSIsoft.AN.Management
{
    internal class ANMultipleFilterCriteriaProvider: ANFiltersProvider
    {
        public ANMultipleFilterCriteriaProvider(System.Func<PISystem, bool> supportsNotificationServiceCallsProvider = null)
        {
            ItemType = OSIsoft.AN.WCF.ANSearchItemType.Analysis; // selects analysis by default

            AddFilterCriteria(ANAnalysisMultipleFilterCriteria.Instance);
            AddFilterCriteria(ANNotificationMultipleFilterCriteria.Instance(supportsNotificationServiceCallsProvider));
        }
    }
}
