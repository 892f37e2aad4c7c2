using System.Collections.Generic;

using OSIsoft.AF;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// Wraps an AFAttributeTemplate for use in ANConfigurationControl
	/// </summary>
	internal class ANAttributeTemplateViewModel : AFNamedObjectWrapper<AFAttributeTemplate>, IANAttributeViewModel
	{
		public ANAttributeTemplateViewModel(AFAttributeTemplate attributeTemplate)
			: base(attributeTemplate)
		{
			// The parent wrapper is created once per view model from the owning element template.
			_parent = new ANElementTemplateTargetViewModel(attributeTemplate.ElementTemplate);
		}

		/// <summary>
		/// Get the path to this attribute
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
		/// Wrapper for child attributes
		/// </summary>
		/// <seealso cref="PassThroughToAFNamedCollection"/>
		/// <seealso cref="IANAttributeViewModel"/>
		public ICollection<IANAttributeViewModel> Attributes
		{
			get
			{
				// Built lazily on first read and then reused; it wraps the template's child
				// attribute templates.
				if (_attributes == null)
				{
					// Each child template is wrapped as a new view model, which in turn builds its
					// own parent wrapper.
					_attributes = new PassThroughToAFNamedCollection<AFAttributeTemplate, IANAttributeViewModel>(AFObject.AttributeTemplates,
						WrapAttributeTemplate,
						AFObject.ElementTemplate);
				}
				return _attributes;
			}
		}

		/// <summary>
		/// Get the parent ANObject
		/// </summary>
		/// <seealso cref="IANObject.Parent"/>
		public IANTargetViewModel Parent
		{
			get
			{
				return _parent;
			}
		}

		#region Static helper functions

		internal static ANAttributeTemplateViewModel WrapAttributeTemplate(AFAttributeTemplate attributeTemplate)
		{
			return new ANAttributeTemplateViewModel(attributeTemplate);
		}

		#endregion

		private readonly IANTargetViewModel _parent;
		private PassThroughToAFNamedCollection<AFAttributeTemplate, IANAttributeViewModel> _attributes;
	}
}
