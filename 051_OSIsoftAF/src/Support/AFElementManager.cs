/*
 * Runs element-wide passes over the elements held by this manager: resetting the parent of an
 * element's children, and pushing template changes into the elements' auto-created objects. Both
 * methods copy the matching elements out under SyncObject. They then call into each element after
 * the lock is released, so the element methods run unlocked.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF.Support
{
    internal class AFElementManager : AFObjectManager<AFElement>
    {
        internal AFElementManager(AFObjectManager manager) : base(manager) { }

        /// <summary>
        /// Reset parent of children
        /// </summary>
        public void ResetParentOfChildren(AFElement parent)
        {
            if (parent == null) return;
            List<AFElement> childElements = new List<AFElement>();
            lock (SyncObject)
            {
                foreach (AFElement e in GetDefaultOrVersionedValues())
                {
                    // Children are found by ParentID alone, with no database check.
                    if (!e.IsDeleted && e.ParentID == parent.ID)
                    {
                        childElements.Add(e);
                    }
                }
            }
            
            foreach (AFElement e in childElements)
            {
                e.ResetParent();
            }
        }

        /// <summary>
        /// Elements are a special case, GetTarget can return virtual elements so N.ID is not correct
        /// because there is no database to search. modelElements and modelAttribute columns in the
        /// database will never have virtual elements.
        /// </summary>
        internal void UpdateAutoCreatedObjectsForElements(AFDatabase database, Dictionary<Type, AFTargetedTemplateChanges> templateChanges, AFElementTemplate derivedTemplate, AFElementTemplate excludeTemplate, bool isBulkUpdate, bool raiseEvents)
        {
            var matched = new List<AFElement>();
            lock (SyncObject)
            {
                foreach (AFElement e in GetDefaultOrVersionedValues())
                {
                    // An element matches when it is not deleted, belongs to database and has the
                    // targeted collection loaded for at least one changed type. The loop stops
                    // checking types after the first match.
                    bool isMatch = false;
                    foreach (Type t in templateChanges.Keys)
                    {
                        if (isMatch) break;
                        if (!e.IsDeleted && e.IsTargetedCollectionLoaded(t) && (AFObject)e.Database == (AFObject)database)
                        {
                            isMatch = true;
                        }
                    }
                    if (isMatch)
                    {
                        matched.Add(e);
                    }
                }
            }

            foreach (AFElement e in matched)
            {
                // With no derivedTemplate, every matched element is updated. Otherwise only
                // elements of derivedTemplate are updated, and an element that is also of
                // excludeTemplate is skipped.
                if (derivedTemplate == null ||
                    (e.IsTypeOf(derivedTemplate) && !e.IsTypeOf(excludeTemplate)))
                {
                    e.UpdateAutoCreatedObjects(templateChanges, isBulkUpdate, true, raiseEvents);
                }
            }
        }
    }
}
