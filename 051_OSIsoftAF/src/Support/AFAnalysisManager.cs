/*
 * Finds the analyses held by this manager that belong to a given analysis template or target
 * element, then deletes or refreshes them. Each method first copies the candidates out of the
 * shared store while holding SyncObject, keeping only those that are not deleted and share the
 * database. It then does the template or target matching, and the per-object changes, after the
 * lock is released. A delete sets IsDeleted, marks the object dirty, removes it from this manager
 * and raises a Delete change event, in that order. A refresh queues the analysis with the owning
 * manager and raises a Refresh event.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF.Support
{
    internal class AFAnalysisManager : AFObjectManager<AFAnalysis>
    {
        internal AFAnalysisManager(AFObjectManager manager) : base(manager) { }

        /// <summary>
        /// Deletes the analyses built from template. An analysis is kept if it has a non-empty
        /// NotificationID, or if the template is new in the sandbox while the analysis is not. Each
        /// kept analysis flags its target element with HasAnalyses.
        /// </summary>
        internal void DeleteAnalyses(AFAnalysisTemplate template)
        {
            if (template == null) return;

            List<AFAnalysis> matchingAnalyses = new List<AFAnalysis>();
            lock (SyncObject)
            {
                foreach (AFAnalysis a in GetDefaultOrVersionedValues())
                {
                    if (!a.IsDeleted && (AFObject)a.Database == (AFObject)template.Database)
                    {
                        matchingAnalyses.Add(a);
                    }
                }
            }
            // Read once before the loop. Example: with an existing template, every matching
            // analysis without a notification is deleted. With a new template, a new analysis is
            // deleted, while an existing one is kept and its element flagged.
            bool templateIsNew = template.AFTransactable.IsNewInSandbox;
            foreach (AFAnalysis analysis in matchingAnalyses)
            {
                if (template.Equals(analysis.GetTemplate(true)))
                {
                    if (analysis.NotificationID == Guid.Empty && (!templateIsNew || analysis.AFTransactable.IsNewInSandbox)) //should only delete analyses that are not associated with events (no notification)
                    {
                        analysis.IsDeleted = true;
                        analysis.SetDirty(null, false, true);
                        RemoveObject(analysis, false);
                        analysis.AddChangedEvent(AFChangeAction.Delete);
                    }
                    else //the analysis is kept, mark its target element as having analyses
                    {
                        // GetTarget may return something other than an AFElement; the as cast then
                        // gives null and nothing is flagged.
                        AFElement element = analysis.GetTarget(true) as AFElement;
                        if (element != null)
                        {
                            element.HasAnalyses = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delete the analyses
        /// </summary>
        internal void DeleteTargets(AFElement element)
        {
            List<AFAnalysis> matchingAnalyses = new List<AFAnalysis>();
            lock (SyncObject)
            {
                foreach (AFAnalysis a in GetDefaultOrVersionedValues())
                {
                    // The null-conditional test drops null entries, and analyses with an empty
                    // TargetID are not considered at all.
                    if (a?.IsDeleted == false && (AFObject)a.Database == (AFObject)element.Database && a.TargetID != Guid.Empty)
                    {
                        matchingAnalyses.Add(a);
                    }
                }
            }

            foreach (AFAnalysis analysis in matchingAnalyses)
            {
                // Unlike DeleteAnalyses, there is no NotificationID or sandbox check here: every
                // analysis whose target equals element is deleted.
                if (element.Equals(analysis.GetTarget(true)))
                {
                    analysis.IsDeleted = true;
                    analysis.SetDirty(null, false, false);
                    RemoveObject(analysis, false);
                    analysis.AddChangedEvent(AFChangeAction.Delete);
                }
            }
        }

        /// <summary>
        /// Refresh the analyses
        /// </summary>
        public void RefreshAnalyses(AFAnalysisTemplate template)
        {
            // Nothing is deleted on this path. Each analysis built from template is queued through
            // Manager.AddRefreshTransactableItem and then announced with a Refresh event.
            if (template == null) return; 
            List<AFAnalysis> matchingAnalyses = new List<AFAnalysis>();
            lock (SyncObject)
            {
                foreach (AFAnalysis a in GetDefaultOrVersionedValues())
                {
                    if (!a.IsDeleted && (AFObject)a.Database == (AFObject)template.Database)
                    {
                        matchingAnalyses.Add(a);
                    }
                }
            }
            foreach (AFAnalysis a in matchingAnalyses)
            {
                if (template.Equals(a.GetTemplate(true)))
                {
                    Manager.AddRefreshTransactableItem(a);
                    a.AddChangedEvent(AFChangeAction.Refresh);
                }
            }
        }
    }
}
