/*
 * Loads notification rules matching search criteria on a background task and wraps each one in a
 * cached `ANNotificationRuleViewable` for display. The lookup goes through `ANUniversalFinder`,
 * using the AF database. When notification services exist at construction, it can also use a
 * service finder limited to item-name searches. Viewables are kept in a cache keyed by rule ID,
 * which persists across loads until `ClearItems`. Failures and empty results come back as
 * `ANPagedItems` carrying `Error` or `Info` text rather than exceptions. A cancelled token yields
 * null.
 */
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AN.Library;
using OSIsoft.AN.Service;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;
using OSIsoft.PINotifications.WCF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.AN.Management.Notification
{
    internal class ANNotificationPageLoader : ANPageLoaderBase, IANPageLoader
    {
        /// <summary>
        /// The only search field handed to the service finder; other fields are left to the
        /// database search.
        /// </summary>
        private static readonly HashSet<ANSearchCriterion.Field> ServiceFields =
            new HashSet<ANSearchCriterion.Field>() { ANSearchCriterion.Field.ItemName };

        private Func<AFDatabase> _getDatabase;
        private bool _supportsNewSearch = true;
        private Func<CancellationToken> _getCancellationToken;
        private ItemsCache<ANNotificationRuleViewable> _cache;
        private IANCustomFinder<AFNotificationRule> _serviceNotificationRuleFinder;
        private Func<IANNotificationApplicationServices> _getServices;

        /// <summary>
        /// Services are queried once here. The service finder exists only if they are available at
        /// construction, but its lambda calls `_getServices` again on each use to reach the current
        /// client.
        /// </summary>
        public ANNotificationPageLoader(Func<AFDatabase> getAFDatabase, Func<IANNotificationApplicationServices> getServices, Func<CancellationToken> getCancellationToken, bool supportsNewSearch = true)
        {
            _getDatabase = getAFDatabase;
            _getServices = getServices;
            if (_getServices != null && _getServices.Invoke() != null)
            {
                _serviceNotificationRuleFinder = new ANServiceNotificationRuleFinder<IClientToManagerWCFContract>(
                    () => _getServices.Invoke().Client,
                    ServiceFields);
            }
            _getCancellationToken = getCancellationToken;
            // Shared across every load, so the same rule ID maps to the same viewable between
            // searches.
            _cache = new ItemsCache<ANNotificationRuleViewable>();
            _supportsNewSearch = supportsNewSearch;
        }

        public ANSearchItemType ItemType => ANSearchItemType.Notification;

        public void ClearItems()
        {
            _cache.Clear();
        }

        public async Task<IANPagedItems> LoadFromCriteriaAsync(ANSearchCriteria searchCriteria)
        {
            // Checked before starting work. If the token is cancelled after this check but before
            // the delegate starts, `Task.Run` produces a cancelled task and the await throws
            // instead of returning null.
            var cancellationToken = _getCancellationToken != null ? _getCancellationToken() : CancellationToken.None;
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            return await Task.Run<IANPagedItems>(() =>
            {
                IANUniversalFinderResponse<AFNotificationRule> notificationRules = null;
                AFDatabase afDatabase = null;
                // Getting the database and running the search share one try, so a failure in
                // either becomes an `Error` result with the exception message.
                try
                {
                    // Checks whether AF database is still available; if not then it will give exception
                    afDatabase = _getDatabase();
                    notificationRules = ANUniversalFinder.FindItems<AFNotificationRule>(
                    searchCriteria,
                    cancellationToken,
                    afDatabase,
                    _serviceNotificationRuleFinder,
                    true);
                }
                catch (Exception e)
                {
                    return new ANPagedItems()
                    {
                        Error = string.Format(LocalizedResources.CouldNotLoadNotifications, e.Message)
                    };
                }

                // Checked again after the search, so a cancellation during the query discards its
                // results.
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }

                try
                {
                    // An error reported by the finder response is shown the same way as a thrown
                    // exception.
                    if (!string.IsNullOrEmpty(notificationRules.Error))
                    {
                        return new ANPagedItems()
                        {
                            Error = string.Format(LocalizedResources.CouldNotLoadNotifications, notificationRules.Error)
                        };
                    }

                    List<ANNotificationRuleViewable> list = new List<ANNotificationRuleViewable>();

                    // The status provider is read once per load and passed only to viewables
                    // created during this load; cached ones keep whatever they got before.
                    IANNotificationServiceStatus serviceStatusProvider = _getServices == null ? null : _getServices.Invoke()?.ServiceStatus;
                    foreach (var notif in notificationRules.Items)
                    {
                        ANNotificationRuleViewable notifFromCache = _cache.GetOrAddToCache(notif.ID, () =>
                        {
                            return new ANNotificationRuleViewable(notif, serviceStatusProvider);
                        });
                        try
                        {
                            // A cached viewable whose target is missing is reloaded and stored
                            // again under the same ID. An `InvalidOperationException` while
                            // checking the target leads to the same reload.
                            if (notifFromCache.Target == null || notifFromCache.Target.AFObject == null)
                            {
                                notifFromCache.Reload(true /* subscribeToUpdates */);
                                _cache.AddToCache(notif.ID, () => notifFromCache);
                            }
                        }
                        catch (InvalidOperationException) // ObjectDeleted exception
                        {
                            notifFromCache.Reload(true /* subscribeToUpdates */);
                            _cache.AddToCache(notif.ID, () => notifFromCache);
                        }
                        list.Add(notifFromCache);
                    }

                    // Load any notification rule targets that might be elements
                    AFNotificationRule.LoadTargets(notificationRules.Items.ToList(), false /* throwAFException */);

                    // A missing count falls back to zero items, which leads to the "no rules"
                    // message below.
                    ANCountInformation countInfo =
                        notificationRules.CountInformation != null ?
                        notificationRules.CountInformation :
                        new ANCountInformation(0, 0, false);

                    // If the database is the configuration database, the user doesn't have
                    // any write access to it. It shouldn't have this set of functionality available,
                    // which is why we don't allow it load notifications.
                    if (afDatabase == afDatabase.PISystem.Databases.ConfigurationDatabase)
                    {
                        return new ANPagedItems()
                        {
                            Info = LocalizedResources.NoAnalysesOrNotificationsForConfigDB,
                            ItemsCount = countInfo
                        };
                    }

                    // Query does not return any items
                    if (countInfo.Count == 0)
                    {
                        string message = LocalizedResources.NoNotificationRulesToLoadForThisFilter;
                        // The empty-result wording depends on whether the caller uses the newer
                        // search mode.
                        if (_supportsNewSearch)
                        {
                            message = LocalizedResources.NoNotificationRulesToLoadForThisSearch;
                        }
                        return new ANPagedItems()
                        {
                            Info = message,
                            ItemsCount = countInfo
                        };
                    }

                    return new ANPagedItems() { Items = list, ItemsCount = countInfo };
                }
                catch (Exception e)
                {
                    return new ANPagedItems()
                    {
                        Error = string.Format(LocalizedResources.CouldNotLoadNotifications, e.Message)
                    };
                }
            },
            cancellationToken);
        }

        /// <summary>
        /// Runs the same search as `LoadFromCriteriaAsync` but returns the rules as plain
        /// `AFObject`s. There is no caching, no wrapping and no error handling, so exceptions from
        /// the database getter or the finder reach the caller through the task.
        /// </summary>
        public async Task<IEnumerable<AFObject>> LoadRawObjectsFromCriteriaAsync(ANSearchCriteria searchCriteria)
        {
            var cancellationToken = _getCancellationToken != null ? _getCancellationToken() : CancellationToken.None;
            return await Task.Run<IEnumerable<AFObject>>(() =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }

                IANUniversalFinderResponse<AFNotificationRule> result = ANUniversalFinder.FindItems<AFNotificationRule>(
                    searchCriteria,
                    cancellationToken,
                    _getDatabase(),
                    _serviceNotificationRuleFinder,
                    true);

                // The cast is lazy and runs when the caller enumerates, after the task has
                // finished.
                return result.Items.Select(a => (AFObject)a);
            },
            cancellationToken);
        }
    }
}
