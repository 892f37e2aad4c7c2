/*
 * Deletes the notification templates whose analysis template targets a given element template, and
 * deletes that analysis template with each of them. The scan runs over the element templates held
 * here and picks those whose Identity is NotificationTemplate. The matching and the deletions
 * happen after SyncObject is released.
 */
using OSIsoft.AF.Asset;
using System;
using System.Collections.Generic;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF.Support
{
    internal class AFElementTemplateManager : AFObjectManager<AFElementTemplate>
    {
        internal AFElementTemplateManager(AFObjectManager manager) : base(manager) { }

        /// <summary>
        /// Delete the target notification synas
        /// </summary>
        internal void DeleteTargets(AFElementTemplate template)
        {
            List<AFNotificationTemplate> matchingTemplates = new List<AFNotificationTemplate>();
            lock (SyncObject)
            {
                foreach (AFElementTemplate t in GetDefaultOrVersionedValues())
                {
                    // Only element templates with the NotificationTemplate identity are collected,
                    // then cast to AFNotificationTemplate.
                    if (t?.Identity == AFIdentity.NotificationTemplate && !t.IsDeleted && (AFObject)t.Database == (AFObject)template.Database)
                    {
                        matchingTemplates.Add(t as AFNotificationTemplate);
                    }
                }
            }

            foreach (AFNotificationTemplate syna in matchingTemplates)
            {
                AFAnalysisTemplate analysisTemplate = syna.GetAnalysisTemplate(false, true);
                // When no analysis template is found, the null-conditional yields null and the
                // notification template is kept.
                if (template.Equals(analysisTemplate?.GetTarget(true)))
                {
                    syna.IsDeleted = true;
                    syna.SetDirty(null, false, false);
                    RemoveObject(syna, false);
                    syna.AddChangedEvent(AFChangeAction.Delete);
                    // The analysis template is removed from the analysis template manager's store
                    // rather than from this one, after the notification template itself.
                    analysisTemplate.IsDeleted = true;
                    analysisTemplate.SetDirty(null, false, false);
                    Manager.AnalysisTemplates.RemoveObject(analysisTemplate, false);
                    analysisTemplate.AddChangedEvent(AFChangeAction.Delete);
                }
            }
        }
    }
}
