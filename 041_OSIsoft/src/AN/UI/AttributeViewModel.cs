/*
 * Wraps an attribute or attribute template as a tree node for display: each node keeps a link to
 * its parent, builds its child nodes only when Attributes is first read, and supplies an icon
 * image for the wrapped object.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.WPF;
using System.Windows.Controls;
using System.Windows;
using OSIsoft.AF.UI;
using System.Windows.Media;

namespace OSIsoft.AN.UI
{
    public class AttributeViewModel
    {
        private readonly AttributeViewModel _parent;
        private readonly IAFAttribute _attributeOrTemplate;

        public AttributeViewModel(IAFAttribute attributeOrTemplate) : this(null, attributeOrTemplate) { }

        /// <summary>
        /// Only this class creates child nodes, passing itself as the parent; the public
        /// constructor makes a root node with a null parent.
        /// </summary>
        private AttributeViewModel(AttributeViewModel parent, IAFAttribute attributeOrTemplate)
        {
            _parent = parent;
            _attributeOrTemplate = attributeOrTemplate;
        }

        public string Name => _attributeOrTemplate.Name;

        public IAFAttribute Attribute => _attributeOrTemplate;

        public int HierarchyRank { get; set; }

        public AttributeViewModel Parent => _parent;

        private static readonly AttributeViewModel[] EmptyChildCollection = new AttributeViewModel[0];

        private IList<AttributeViewModel> _childAttributes;

        public ICollection<AttributeViewModel> Attributes
        {
            get
            {
                if (_childAttributes == null)
                {
                    // Nodes without children all share one static empty array instead of
                    // allocating a list each, and the result is cached, so children added to the
                    // underlying attribute later are not picked up.
                    if (_attributeOrTemplate.HasChildren)
                    {
                        _childAttributes = new List<AttributeViewModel>();
                        foreach (IAFAttribute att in _attributeOrTemplate.Attributes)
                            _childAttributes.Add(new AttributeViewModel(this, att));
                    }
                    else
                    {
                        _childAttributes = EmptyChildCollection;
                    }
                }
                return _childAttributes;
            }
        }

        public ImageSource ImageSource => AFImageSourceList.GetStatelessImageSource(AFImageList.ImageListAFObject16, _attributeOrTemplate);
    }
}
