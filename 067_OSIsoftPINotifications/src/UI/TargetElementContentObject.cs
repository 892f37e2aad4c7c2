/*
 * Builds one child content object per attribute of a target, each holding the content type's
 * properties filtered by the attribute's kind: image file, other file, URI, or anything else. The
 * constructor fills the children at once and then subscribes to object-changed messages with a
 * weak reference. When a message carries the target's id and reports a sub-object change, the
 * children are rebuilt on the UI thread.
 */
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A ContentObject for target elements
    /// </summary>
    public class TargetElementContentObject: ContentObjectViewModel
    {
        private readonly ContentType _contentType;
        private readonly ITarget _target;

        /// <summary>
        /// Construct a TargetElementContentObject
        /// </summary>
        /// <param name="contentType">This object represents a contentType and all of it's instances in some target contexts</param>
        /// <param name="aggregator">Event aggregator</param>
        /// <param name="target">The target element - this object represents ATTRIBUTES on this instance of the targetElement</param>
        public TargetElementContentObject(ContentType contentType, IEventAggregator aggregator, ITarget target)
        {
            _contentType = contentType;
            _target = target;
            IsExpanded = true;
            // Children are built before subscribing, so the object is populated even if no change
            // message ever arrives.
            UpdateContents();
            aggregator.Subscribe<ObjectChanged>(m =>
            {
                // With a null target the id is null, the condition fails and every message is
                // ignored.
                var id = _target?.Id;
                if ((id != null && id == m.Id) && m.IsSubObjectChanged)
                {
                    UpdateContents();
                }
            }, ThreadOption.UIThread, ReferenceStrength.Weak);
        }

        private void UpdateContents()
        {
            // Clearing first makes a rebuild replace the children rather than append to them; with
            // a null target the list ends empty.
            ChildObjects.Clear();
            if (_target != null)
            {
                foreach (var contents in GetContents(_target))
                {
                    ChildObjects.Add(contents);
                }
            }
        }

        /// <summary>
        /// Returns false only for property id 1001 on a target that reports no full path support;
        /// every other property passes.
        /// </summary>
        private bool IfFullPathIsItSupported(ContentPropertyInfo pi, ITarget target)
        {
            //in PassThruTarget, element.FullPath is not supported and we should not send properties with that name
            if (pi.Id == 1001 && !target.IsElmentContentFullPathSupported)
            {
                return false;
            }
            return true;
        }

        private IEnumerable<ContentObjectViewModel> GetContents(ITarget target)
        {
            foreach (var attribute in target.GetAttributes())
            {
                IEnumerable<ContentPropertyViewModel> properties;
                if (attribute.IsFile)
                {
                    if (attribute.IsImageFile)
                    {
                        // Image files also get embedded-image properties, on top of the file and
                        // general properties that other files get.
                        properties = _contentType.ContentProperties.Where(pi => pi.IsFileProperty || pi.IsFileWithEmbeddedImageProperty || (pi.IsGeneralProperty && IfFullPathIsItSupported(pi, target))).Select(pi => ContentObjectHelper.CreateProperty(attribute, pi));
                    }
                    else
                    {
                        properties = _contentType.ContentProperties.Where(pi => pi.IsFileProperty || (pi.IsGeneralProperty && IfFullPathIsItSupported(pi, target))).Select(pi => ContentObjectHelper.CreateProperty(attribute, pi));
                    }
                }
                else if (attribute.IsUri)
                {
                    properties = _contentType.ContentProperties.Where(pi => pi.IsUriProperty || (pi.IsGeneralProperty && IfFullPathIsItSupported(pi, target))).Select(pi => ContentObjectHelper.CreateProperty(attribute, pi));
                }
                else
                {
                    // Plain attributes get every property that is not a file, embedded-image or
                    // URI kind, including non-general ones, still subject to the full path check.
                    properties = _contentType.ContentProperties.Where(pi => !pi.IsFileProperty && !pi.IsFileWithEmbeddedImageProperty && !pi.IsUriProperty && IfFullPathIsItSupported(pi, target)).Select(pi => ContentObjectHelper.CreateProperty(attribute, pi));
                }

                // The deferred Where/Select runs when the constructor copies it into its
                // observable collection. Each lambda captures the current loop attribute.
                yield return new ContentObjectViewModel(properties) { Name = attribute.Name };
            }
        }
    }
}
