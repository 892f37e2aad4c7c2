using System.Collections.Generic;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

using OSIsoft.AN.UI;
using OSIsoft.AF.UI;
using System.Windows.Forms;
using System.ComponentModel;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// Wraps an AF attribute for ANConfigurationControl
	/// <seealso cref="ANConfigurationControl"/>
	/// </summary>
	internal class ANAttributeViewModel : AFNamedObjectWrapper<AFAttribute>, IANAttributeViewModel
	{
		public ANAttributeViewModel(AFAttribute attribute)
			: base(attribute)
		{
			// A non-AFElement owner gives a null element to the parent wrapper.
			_parent = new ANElementTargetViewModel(attribute.Element as AFElement);
		}

		/// <summary>
		/// Gets the path to this attribute
		/// </summary>
		/// <seealso cref="IANAttributeViewModel"/>
		public string RelativePath
		{
			get
			{
				return GetPath(Parent);
			}
		}

		/// <summary>
		/// Wrapper for Description
		/// </summary>
		/// <seealso cref="AFObject.Description"/>
		public string Description
		{
			get
			{
				// Empty descriptions become null so bindings can treat both as absent.
				return string.IsNullOrEmpty(AFObject.Description) ? null : AFObject.Description;
			}
		}

		/// <summary>
		/// Wrapper for default unit of measure
		/// </summary>
		public UOM DefaultUOM
		{
			get { return AFObject.DefaultUOM; }
			set { AFObject.DefaultUOM = value; }
		}

		/// <summary>
		/// Wrapper for Attributes
		/// </summary>
		/// <seealso cref="PassThroughToAFNamedCollection"/>
		/// <seealso cref="IANAttributeViewModel"/>
		public ICollection<IANAttributeViewModel> Attributes
		{
			get
			{
				if (_attributes == null)
				{
					// Built lazily on first read and then reused; it passes through the
					// attribute's child attributes, monitored via the owning element.
					_attributes = new PassThroughToAFNamedCollection<AFAttribute, IANAttributeViewModel>(
						AFObject.Attributes,
						WrapAttribute,
						AFObject.Element as AFElement);
				}
				return _attributes;
			}
		}

		public IANTargetViewModel Parent
		{
			get
			{
				return _parent;
			}
		}

		#region static helpers

		internal static ANAttributeViewModel WrapAttribute(AFAttribute attribute)
		{
			return new ANAttributeViewModel(attribute);
		}

		#endregion

		private readonly IANTargetViewModel _parent;
		private PassThroughToAFNamedCollection<AFAttribute, IANAttributeViewModel> _attributes;
	}
}
