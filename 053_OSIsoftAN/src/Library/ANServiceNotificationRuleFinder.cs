/*
 * Finds notification rules for one database a page at a time through a service client. GetResults
 * asks the client for the runtime status of the database's notifications, turns the returned ids
 * into rule objects and copies the paging counts out. Any other outcome gives an empty list and
 * zero counts.
 */
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AN.WCF;
using OSIsoft.PINotifications.WCF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.Library
{
    /// <summary>
    /// ANServiceNotificationRuleFinder Class.
    /// </summary>
    /// <typeparam name="T">Service contract.</typeparam>
    internal class ANServiceNotificationRuleFinder<T> : ANCustomFinderBase<T, AFNotificationRule>
    {
        /// <summary>
        /// ANServiceNotificationRuleFinder Constructor
        /// </summary>
        /// <param name="serviceRetriever"></param>
        /// <param name="searchFields"></param>
        public ANServiceNotificationRuleFinder(Func<T> serviceRetriever, ISet<ANSearchCriterion.Field> searchFields) : base(serviceRetriever, searchFields)
        { }

        /// <inheritdoc/>
        protected override string CannotConnectServiceError
        {
            get
            {
                return LocalizedResources.CannotConnectNotificationService;
            }
        }

        /// <inheritdoc/>
        protected override AFNamedCollectionList<AFNotificationRule> GetResults(AFDatabase database, T client, int pageNumber, int pageSize, ANSearchCriterion criterion, out int count, out int totalCount)
        {
            if (database == null)
            {
                throw new ArgumentNullException("database");
            }

            PagedResult<RuntimeStatus> notificationsRuntimeStatus = null;
            var result = new AFNamedCollectionList<AFNotificationRule>();

            // Both counts start at zero, so every path that returns early or without paging info
            // still reports an empty page.
            totalCount = 0;
            count = 0;

            // The cast below runs only when the manager contract type can be assigned to T. For
            // any other T the status stays null and an empty list is returned.
            if (typeof(T).IsAssignableFrom(typeof(IClientToManagerWCFContract)))
            {
                notificationsRuntimeStatus = ((IClientToManagerWCFContract)client).GetNotificationsRuntimeStatusByDatabase(database.ID, pageNumber, pageSize, criterion?.SearchCriterion);
            }

            if (notificationsRuntimeStatus != null && notificationsRuntimeStatus.Data != null && notificationsRuntimeStatus.Data.Any())
            {
                // Only the ids of the status entries are passed on, and the rules are looked up by
                // those ids across the database's PI system.
                result = AFNotificationRule.FindNotificationRules(database.PISystem, notificationsRuntimeStatus.Data.Select(item => item.Id).ToArray(), null);

                // Without paging info the rules found are still returned, but both counts stay
                // zero.
                if (notificationsRuntimeStatus.PagingInfo != null)
                {
                    totalCount = notificationsRuntimeStatus.PagingInfo.TotalCount;
                    count = notificationsRuntimeStatus.PagingInfo.Count;
                }
            }

            return result;
        }
    }
}
