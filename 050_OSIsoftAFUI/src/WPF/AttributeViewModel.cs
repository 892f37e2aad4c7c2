using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design;
using OSIsoft.AF.UI;
using OSIsoft.AF.Asset;
using System.Windows.Media;

namespace OSIsoft.AF.UI.WPF
{
	/// <summary>
	/// View model for an AFAttribute for UI purpose
	/// </summary>
	public class AttributeViewModel
	{
		/// <summary>
		/// Built lazily on first access to Attributes.
		/// </summary>
		private IList<AttributeViewModel> _childAttributes;

		private readonly IAFAttribute _attributeOrTemplate;
		private readonly AttributeViewModel _parent;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="attributeOrTemplate">valid attribute or attribute template</param>
		public AttributeViewModel(IAFAttribute attributeOrTemplate)
			: this(null, attributeOrTemplate)
		{
		}

		/// <summary>
		/// Used for children so each knows its parent. Root instances have a null Parent.
		/// </summary>
		private AttributeViewModel(AttributeViewModel parent, IAFAttribute attributeOrTemplate)
		{
			_parent = parent;
			_attributeOrTemplate = attributeOrTemplate;
		}

		/// <summary>
		/// Gets name of attribute or attribute template
		/// </summary>
		public string Name
		{
			get
			{
				return _attributeOrTemplate.Name;
			}
		}

		/// <summary>
		/// Gets attribute
		/// </summary>
		public IAFAttribute Attribute
		{
			get
			{
				return _attributeOrTemplate;
			}
		}

		/// <summary>
		/// Gets or sets hierarchy rank
		/// </summary>
		public int HierarchyRank { get; set; }

		/// <summary>
		/// Gets parent attribute
		/// </summary>
		public AttributeViewModel Parent
		{
			get
			{
				return _parent;
			}
		}

		/// <summary>
		/// Gets child attribute collection
		/// </summary>
		public ICollection<AttributeViewModel> Attributes
		{
			get
			{
				// Built once. Children added to the attribute later are not reflected.
				if (_childAttributes == null)
				{
					if (_attributeOrTemplate.HasChildren == true)
					{
						_childAttributes = new List<AttributeViewModel>();
						foreach (IAFAttribute attributeElem in _attributeOrTemplate.Attributes)
						{
							_childAttributes.Add(new AttributeViewModel(this, attributeElem));
						}
					}
					else
					{
						// A shared zero-length array, so Add on this collection throws
						// NotSupportedException for every leaf.
						_childAttributes = AttributeViewModel.EmptyChildCollection;
					}
				}
				return _childAttributes;
			}
		}
		private static readonly AttributeViewModel[] EmptyChildCollection = new AttributeViewModel[0];

		/// <summary>
		/// Gets image for wpf
		/// </summary>
		public ImageSource ImageSource
		{
			get
			{
				return AFImageSourceList.GetStatelessImageSource(AFImageList.ImageListAFObject16, _attributeOrTemplate);
			}
		}
	}
}
