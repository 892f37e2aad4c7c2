/*
 * Keeps the notification rules held by this manager in step with changes to their templates,
 * target elements and subscriber contact templates. Rules are deleted when their template or
 * target goes away, and queued for refresh when their template or subscribers change. Every method
 * first copies non-deleted candidates out of the shared store under SyncObject, then does the
 * matching and the changes after releasing the lock. A deletion marks the rule deleted and dirty,
 * removes it from this manager and raises a Delete event. A refresh calls
 * Manager.AddRefreshTransactableItem and raises a Refresh event.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF.Support
{
    internal class AFNotificationRuleManager : AFObjectManager<AFNotificationRule>
    {
        internal AFNotificationRuleManager(AFObjectManager manager) : base(manager) { }

        /// <summary>
        /// Deletes the rules built from template. When the template is itself new in the sandbox,
        /// only rules that are also new are deleted. The other rules are kept, and their target
        /// element is flagged with HasNotifications.
        /// </summary>
        public void DeleteNotificationRules(AFNotificationRuleTemplate template)
        {
            if (template == null) return;
            List<AFNotificationRule> matchingNotificationRules = new List<AFNotificationRule>();
            lock (SyncObject)
            {
                foreach (AFNotificationRule r in GetDefaultOrVersionedValues())
                {
                    if (!r.IsDeleted && (AFObject)r.Database == (AFObject)template.Database)
                    {
                        matchingNotificationRules.Add(r);
                    }
                }
            }
            // Example: a new template with a new rule deletes the rule. A new template with an
            // existing rule keeps the rule and flags its element. An existing template deletes the
            // rule whatever the rule's own state.
            bool templateIsNew = template.AFTransactable.IsNewInSandbox;
            foreach (AFNotificationRule notificationRule in matchingNotificationRules)
            {
                if (template.Equals(notificationRule.GetTemplate(true)))
                {
                    if (!templateIsNew || notificationRule.AFTransactable.IsNewInSandbox)
                    {
                        notificationRule.IsDeleted = true;
                        notificationRule.SetDirty(null, false, true);
                        RemoveObject(notificationRule, false);
                        notificationRule.AddChangedEvent(AFChangeAction.Delete);
                    }
                    else //the notification rule is kept, mark its target element as having notifications
                    {
                        // If the rule has no target element, nothing is flagged.
                        AFElement element = notificationRule.GetTarget(true);
                        if (element != null)
                        {
                            element.HasNotifications = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delete the notification rules
        /// </summary>
        internal void DeleteTargets(AFElement element)
        {
            List<AFNotificationRule> matchingNotificationRules = new List<AFNotificationRule>();
            lock (SyncObject)
            {
                foreach (AFNotificationRule r in GetDefaultOrVersionedValues())
                {
                    // Null entries, rules from other databases and rules with an empty TargetID
                    // are skipped.
                    if (r?.IsDeleted == false && (AFObject)r.Database == (AFObject)element.Database && r.TargetID != Guid.Empty)
                    {
                        matchingNotificationRules.Add(r);
                    }
                }
            }

            foreach (AFNotificationRule notificationRule in matchingNotificationRules)
            {
                // There is no sandbox check here: every rule whose target equals element is
                // deleted.
                if (element.Equals(notificationRule.GetTarget(true)))
                {
                    notificationRule.IsDeleted = true;
                    notificationRule.SetDirty(null, false, false);
                    RemoveObject(notificationRule, false);
                    notificationRule.AddChangedEvent(AFChangeAction.Delete);
                }
            }
        }
        
        /// <summary>
        /// Queues each rule built from template for refresh and raises its Refresh event; nothing
        /// is deleted.
        /// </summary>
        public void RefreshNotificationRules(AFNotificationRuleTemplate template)
        {
            if (template == null) return;
            List<AFNotificationRule> matchingNotifications = new List<AFNotificationRule>();
            lock (SyncObject)
            {
                foreach (AFNotificationRule n in GetDefaultOrVersionedValues())
                {
                    if (!n.IsDeleted && (AFObject)n.Database == (AFObject)template.Database)
                    {
                        matchingNotifications.Add(n);
                    }
                }
            }
            foreach (AFNotificationRule n in matchingNotifications)
            {
                if (template.Equals(n.GetTemplate(true)))
                {
                    Manager.AddRefreshTransactableItem(n);
                    n.AddChangedEvent(AFChangeAction.Refresh);
                }
            }
        }

        /// <summary>
        /// Refreshes each rule whose TemplateID is in refreshedTemplates, or whose own subscribers
        /// reference the contact template.
        /// AFNotificationRuleTemplateManager.RefreshNotificationRuleSubscribers returns such a set
        /// of template IDs.
        /// </summary>
        internal void RefreshNotificationRuleSubscribers(AFNotificationContactTemplate template, HashSet<Guid> refreshedTemplates)
        {
            List<AFNotificationRule> notificationRules = new List<AFNotificationRule>();
            lock (SyncObject)
            {
                foreach (AFNotificationRule r in GetDefaultOrVersionedValues())
                {
                    // There is no database filter here, so rules from every database are
                    // considered.
                    if (r?.IsDeleted == false)
                    {
                        notificationRules.Add(r);
                    }
                }
            }
            foreach (AFNotificationRule n in notificationRules)
            {
                // IsTemplateReferencedBySubscriber treats a null subscriber collection as no
                // match.
                AFNotificationRuleSubscribers subscribers = n.GetNotificationRuleSubscribers(true);
                // Example: a rule whose TemplateID is in refreshedTemplates is refreshed even when
                // its own subscribers never name template.
                if (refreshedTemplates.Contains(n.TemplateID) || AFNotificationRuleTemplateManager.IsTemplateReferencedBySubscriber(subscribers, template))
                {
                    Manager.AddRefreshTransactableItem(n);
                    n.AddChangedEvent(AFChangeAction.Refresh);
                }
            }
        }
    }
}
