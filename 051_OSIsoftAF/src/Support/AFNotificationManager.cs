/*
 * Deletes the notifications whose analysis targets a given element, and deletes that analysis with
 * each one. Candidates from the element's database are collected under SyncObject, and the
 * matching and deletion run after the lock is released.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF.Support
{
    internal class AFNotificationManager : AFObjectManager<AFNotification>
    {
        internal AFNotificationManager(AFObjectManager manager) : base(manager) { }

        /// <summary>
        /// Delete the target synas
        /// </summary>
        internal void DeleteTargets(AFElement element)
        {
            List<AFNotification> matchingNotifications = new List<AFNotification>();
            lock (SyncObject)
            {
                foreach (AFNotification n in GetDefaultOrVersionedValues())
                {
                    if (n?.IsDeleted == false && (AFObject)n.Database == (AFObject)element.Database)
                    {
                        matchingNotifications.Add(n);
                    }
                }
            }

            foreach (AFNotification notification in matchingNotifications)
            {
                // Matching goes through the notification's analysis, so a notification with no
                // analysis gives null and is kept.
                AFAnalysis analysis = notification.GetAnalysis(false, true, true);
                if (element.Equals(analysis?.GetTarget(true)))
                {
                    notification.IsDeleted = true;
                    notification.SetDirty(null, false, false);
                    RemoveObject(notification, false);
                    notification.AddChangedEvent(AFChangeAction.Delete);
                    // The analysis is removed from the analysis manager's store, not this one,
                    // after the notification itself has been deleted.
                    if (analysis != null)
                    {
                        analysis.IsDeleted = true;
                        analysis.SetDirty(null, false, true);
                        Manager.Analyses.RemoveObject(analysis, false);
                        analysis.AddChangedEvent(AFChangeAction.Delete);
                    }
                }
            }
        }
    }
}
