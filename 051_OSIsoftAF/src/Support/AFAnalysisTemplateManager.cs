/*
 * Deletes the analysis templates whose target is a given element template, together with the
 * analyses created from each of them. Candidates are collected under SyncObject, and the matching
 * and deletion run after the lock is released.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF.Support
{
    internal class AFAnalysisTemplateManager : AFObjectManager<AFAnalysisTemplate>
    {
        internal AFAnalysisTemplateManager(AFObjectManager manager) : base(manager) { }

        /// <summary>
        /// Delete the target synas
        /// </summary>
        internal void DeleteTargets(AFElementTemplate template)
        {
            List<AFAnalysisTemplate> matchingTemplates = new List<AFAnalysisTemplate>();
            lock (SyncObject)
            {
                foreach (AFAnalysisTemplate t in GetDefaultOrVersionedValues())
                {
                    // Null entries, deleted templates, templates from other databases and
                    // templates with an empty TargetID are left out.
                    if (t?.IsDeleted == false && (AFObject)t.Database == (AFObject)template.Database && t.TargetID != Guid.Empty)
                    {
                        matchingTemplates.Add(t);
                    }
                }
            }

            foreach (AFAnalysisTemplate syna in matchingTemplates)
            {
                if (template.Equals(syna.GetTarget(true)))
                {
                    // Analyses are deleted first, while the template is still held by this
                    // manager. DeleteAnalyses keeps any analysis that has a NotificationID.
                    Manager.Analyses.DeleteAnalyses(syna); // Delete the analysis synas.
                    syna.IsDeleted = true;
                    syna.SetDirty(null, false, false);
                    RemoveObject(syna, false);
                    syna.AddChangedEvent(AFChangeAction.Delete);
                }
            }
        }
    }
}
