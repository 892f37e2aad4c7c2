/*
 * Builds a filters provider whose item type is Analysis and which holds two grouped filter
 * criteria, the shared analysis instance and the shared notification instance, added through the
 * base class.
 */
using OSIsoft.AN.Management.Analysis;
using OSIsoft.AN.Management.Notification;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// Provides ANGroupedFilterCriteria for PI AN analyses and notifications
    /// </summary>
    internal class ANGroupedFiltersProvider : ANFiltersProvider
    {
        public ANGroupedFiltersProvider()
        {
            ItemType = ANSearchItemType.Analysis;

            AddFilterCriteria(ANAnalysisGroupedFilterCriteria.Instance);
            AddFilterCriteria(ANNotificationGroupedFilterCriteria.Instance);
        }
    }
}
