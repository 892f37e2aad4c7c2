using System.Collections.Generic;
using System.Windows.Media;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.WPF;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// Class that serves as a ViewModel to AF Attributes.
	/// Includes properties that make it easier to display them in a TreeView
	/// like their own children and icons.
	/// </summary>
	public class AttributeViewModel
	{
		/// <summary>
		/// Shared empty child collection used for that AttributeVM's with no child nodes.
		/// </summary>
		private static readonly AttributeViewModel[] EmptyChildCollection = new AttributeViewModel[0];

		/// <summary>
		/// Can hold either an attribute or an attribute template; only the IAFAttribute surface is
		/// used.
		/// </summary>
		private readonly IAFAttribute _attributeOrTemplate;
		private readonly AttributeViewModel _parent;
		private IList<AttributeViewModel> _childAttributes;

		/// <summary>
		/// Public Constructor to be used when the AttributeVM is a root node
		/// Parent Node will be set to null.
		/// </summary>
		/// <param name="attributeOrTemplate">Initializing AF Attribute.</param>
		public AttributeViewModel(IAFAttribute attributeOrTemplate)
			: this(null, attributeOrTemplate)
		{
		}

		/// <summary>
		/// Private Constructor - Nested AttributeViewModel creation through
		/// recursion
		/// </summary>
		/// <param name="parent">Used to initialize Parent Property.</param>
		/// <param name="attributeOrTemplate">Used as _attributeOrTemplate.</param>
		private AttributeViewModel(AttributeViewModel parent, IAFAttribute attributeOrTemplate)
		{
			_parent = parent;
			_attributeOrTemplate = attributeOrTemplate;
		}

		/// <summary>
		/// Display name of the Attribute as shown in TreeView.
		/// </summary>
		public string Name
		{
			get { return _attributeOrTemplate.Name; }
		}

		/// <summary>
		/// Gets the AF Attribute or Template object.
		/// </summary>
		public IAFAttribute Attribute
		{
			get { return _attributeOrTemplate; }
		}

		/// <summary>
		/// Attribute's hierarchy rank, only the root attribute is 0.
		/// </summary>
		public int HierarchyRank { get; set; }

		/// <summary>
		/// Parent Node of this Attribute. Is null if root.
		/// </summary>
		public AttributeViewModel Parent
		{
			get { return _parent; }
		}

		/// <summary>
		/// Child Nodes (Attributes) of this Attribute.
		/// Empty collection if no Child Attributes are present.
		/// </summary>
		public ICollection<AttributeViewModel> Attributes
		{
			get
			{
				// Has Child Been Initialized yet?
				if (_childAttributes == null)
				{
					// Has Children, Fill Children Collection
					if (_attributeOrTemplate.HasChildren)
					{
						// Children are built on first access and cached, so the tree expands
						// lazily. Later changes to the AF children are not seen after the first
						// read.
						_childAttributes = new List<AttributeViewModel>();
						foreach (IAFAttribute childAtt in _attributeOrTemplate.Attributes)
						{
							// Each child keeps this node as its parent. HierarchyRank is not set
							// here and stays 0 unless a caller sets it.
							_childAttributes.Add(new AttributeViewModel(this, childAtt));
						}
					}
					else
					{
						// No Children Present - Use Empty Collection
						_childAttributes = EmptyChildCollection;
					}
				}
				// Return Child Collection
				return _childAttributes;
			}
		}

		/// <summary>
		/// Image source used in TreeView.
		/// </summary>
		public ImageSource ImageSource
		{
			// The icon is looked up on every read and is never cached.
			get { return AFImageSourceList.GetStatelessImageSource(AFImageList.ImageListAFObject16, _attributeOrTemplate); }
		}
	}
}
