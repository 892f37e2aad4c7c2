/*
 * Deletes the notification contact templates that reference a given contact by ContactID.
 * Non-deleted templates from all databases are copied out under SyncObject, then matched and
 * deleted after the lock is released.
 */
using System.Collections.Generic;
using OSIsoft.AF.Notification;

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF.Support
{
    internal class AFNotificationContactTemplateManager : AFObjectManager<AFNotificationContactTemplate>
    {
        internal AFNotificationContactTemplateManager(AFObjectManager manager) : base(manager) { }

        public void DeleteTargets(AFContact contact)
        {
            if (contact == null) return;
            List<AFNotificationContactTemplate> matchingAnalyses = new List<AFNotificationContactTemplate>();
            lock (SyncObject)
            {
                foreach (AFNotificationContactTemplate a in GetDefaultOrVersionedValues())
                {
                    if (a?.IsDeleted == false)
                    {
                        matchingAnalyses.Add(a);
                    }
                }
            }

            foreach (AFNotificationContactTemplate contactTemplate in matchingAnalyses)
            {
                // Matching compares IDs only, so no database check applies here.
                if (contact.ID == contactTemplate.ContactID)
                {
                    // Deletion follows the same order as in the other managers: mark deleted, mark
                    // dirty, remove from this manager, then raise Delete.
                    contactTemplate.IsDeleted = true;
                    contactTemplate.SetDirty(null, false, false);
                    RemoveObject(contactTemplate, false);
                    contactTemplate.AddChangedEvent(AFChangeAction.Delete);
                }
            }
        }
    }
}
