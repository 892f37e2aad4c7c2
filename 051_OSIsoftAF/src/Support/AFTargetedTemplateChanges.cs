using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Helper class used by IDerivedByTemplate implementations.
    /// </summary>
    internal class AFTargetedTemplateChanges
    {
        /// <summary>
        /// Initialzies an AFTargetedTemplateChanges instance with a list of new templates and a set of removed template IDs.
        /// </summary>
        /// <param name="newTemplates">
        /// List of templates.
        /// </param>
        /// <param name="removedTemplates">
        /// Set of IDs of templates to remove.
        /// </param>
        internal AFTargetedTemplateChanges(List<AFObject> newTemplates, HashSet<Guid> removedTemplates )
        {
            // Either argument may be null; the lists are stored as given, not copied.
            NewTemplates = newTemplates;
            RemovedTemplates = removedTemplates;
        }

        /// <summary>
        /// Initializes an AFTargetedTemplateChanges instance with reqeust to add or remove a specific template.
        /// </summary>
        /// <param name="addTemplate">
        /// Template to add, or null.
        /// </param>
        /// <param name="removeTemplate">
        /// Tempalte to remove, or null.
        /// </param>
        internal AFTargetedTemplateChanges(AFObject addTemplate, AFObject removeTemplate)
        {
            // A null argument leaves the matching property null rather than empty, so callers must
            // check for null before using it.
            if (addTemplate != null)
            {
                NewTemplates = new List<AFObject>(1) {addTemplate};
            }
            if (removeTemplate != null)
            {
                // Only the ID of the removed template is kept; the set always holds exactly one
                // entry.
                RemovedTemplates = new HashSet<Guid> {removeTemplate.ID};
            }
        }
    
        /// <summary>
        /// List of templates to add.
        /// </summary>
        internal List<AFObject> NewTemplates { get; }

        /// <summary>
        /// Set of template IDs to remove.
        /// </summary>
        internal HashSet<Guid> RemovedTemplates { get; }
    }
}
