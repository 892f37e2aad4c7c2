/*
 * Manages notification rule templates. Templates that target a given element template are deleted
 * along with the rules built from them. Templates whose subscribers reference a given contact
 * template are refreshed. IsTemplateReferencedBySubscriber walks a subscriber tree and is also
 * used by the notification rule manager. RefreshNotificationRuleSubscribers returns the IDs of the
 * templates it refreshed, so the rules built from them can be refreshed as well.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF.Support
{
    internal class AFNotificationRuleTemplateManager : AFObjectManager<AFNotificationRuleTemplate>
    {
        internal AFNotificationRuleTemplateManager(AFObjectManager manager) : base(manager) { }

        /// <summary>
        /// A depth-first search of the subscriber tree. A subscriber counts when it is not defined
        /// by template and either its ContactTemplate equals template or one of its nested
        /// Subscribers does. A null subscribers collection returns false.
        /// </summary>
        internal static bool IsTemplateReferencedBySubscriber(AFNotificationRuleSubscribers subscribers, AFNotificationContactTemplate template)
        {
            IEnumerator<AFNotificationRuleSubscriber> enumerator = subscribers?.GetEnumerator(false, true);
            while (enumerator != null && enumerator.MoveNext())
            {
                AFNotificationRuleSubscriber subscriber = enumerator.Current;
                // A subscriber defined by template is skipped together with its whole subtree.
                // Example: root, then A defined by template, then B naming template gives false.
                // If A is not defined by template, the same tree gives true.
                if (!subscriber.IsDefinedByTemplate)
                {
                    if (template.Equals(subscriber.ContactTemplate) || IsTemplateReferencedBySubscriber(subscriber.Subscribers, template))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Delete the target notification synas
        /// </summary>
        internal void DeleteTargets(AFElementTemplate template)
        {
            List<AFNotificationRuleTemplate> matchingTemplates = new List<AFNotificationRuleTemplate>();
            lock (SyncObject)
            {
                foreach (AFNotificationRuleTemplate r in GetDefaultOrVersionedValues())
                {
                    // There is no TargetID filter here, so GetTarget is compared for every
                    // candidate in the database.
                    if (r?.IsDeleted == false && (AFObject)r.Database == (AFObject)template.Database)
                    {
                        matchingTemplates.Add(r);
                    }
                }
            }

            foreach (AFNotificationRuleTemplate syna in matchingTemplates)
            {
                if (template.Equals(syna.GetTarget(true)))
                {
                    // Rules are deleted through the notification rule manager before their
                    // template. DeleteNotificationRules keeps existing rules when the template is
                    // new in the sandbox.
                    Manager.NotificationRules.DeleteNotificationRules(syna); // Delete the notification rule synas.
                    syna.IsDeleted = true;
                    syna.SetDirty(null, false, false);
                    RemoveObject(syna, false);
                    syna.AddChangedEvent(AFChangeAction.Delete);
                }
            }
        }

        /// <summary>
        /// Scans the templates in every database. Each template whose subscribers reference
        /// template is queued for refresh and its ID is collected. The returned set is empty when
        /// none match.
        /// </summary>
        internal HashSet<Guid> RefreshNotificationRuleSubscribers(AFNotificationContactTemplate template)
        {
            List<AFNotificationRuleTemplate> notificationRuleTemplates = new List<AFNotificationRuleTemplate>();
            lock (SyncObject)
            {
                foreach (AFNotificationRuleTemplate r in GetDefaultOrVersionedValues())
                {
                    if (r?.IsDeleted == false)
                    {
                        notificationRuleTemplates.Add(r);
                    }
                }
            }

            HashSet<Guid> refreshedTemplatesIds = new HashSet<Guid>();
            foreach (AFNotificationRuleTemplate notificationRuleTemplate in notificationRuleTemplates)
            {
                if(IsTemplateReferencedBySubscriber(notificationRuleTemplate.GetNotificationRuleSubscribers(true), template))
                {
                    Manager.AddRefreshTransactableItem(notificationRuleTemplate);
                    refreshedTemplatesIds.Add(notificationRuleTemplate.ID); // Keep track of refreshed templates so we can make sure to refresh all notification rules that map to them
                    notificationRuleTemplate.AddChangedEvent(AFChangeAction.Refresh);
                }
            }

            return refreshedTemplatesIds;
        }
    }
}
