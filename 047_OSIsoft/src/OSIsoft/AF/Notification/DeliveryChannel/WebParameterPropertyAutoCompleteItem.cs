/*
 * Wraps one property of a web service parameter as a typed auto-complete entry, mirroring the
 * parameter wrapper. Each child property is wrapped by this same class, so nested properties form
 * a tree of entries that can be walked level by level through ChildItems.
 */
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PINotifications.Formatting.UI;
using OSIsoft.PINotifications.WebService.Soap;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
	public class WebParameterPropertyAutoCompleteItem : ITypedAutoCompleteItem
	{
		private readonly WebParameterPropertyInfo _parameterPropertyInfo;
		
		public WebParameterPropertyAutoCompleteItem(WebParameterPropertyInfo webParameterPropertyInfo)
		{
			_parameterPropertyInfo = webParameterPropertyInfo;
			// Whether the property is an array comes from the property info itself rather than
			// from a type object, and CompletionText is set only here, so it stays fixed for the
			// life of the entry.
			if (_parameterPropertyInfo.IsArray)
			{
				CompletionText = _parameterPropertyInfo.Name + "[]";
			}
			else
			{
				CompletionText = _parameterPropertyInfo.Name;
			}
		}

		public IEnumerable<IAutoCompleteItem> ChildItems => _parameterPropertyInfo.ChildProperties.Select(p => new WebParameterPropertyAutoCompleteItem(p));

		public string DisplayName => _parameterPropertyInfo.Name;

		public string CompletionText { get; }

		public string TypeName => _parameterPropertyInfo.TypeName;

		public string CompletionTypeName
		{
			get
			{
				// Only the "[]" suffix can make these differ: a property "Values" of an array type
				// gives "Values[]" and reports its ElementTypeName.
				if (!string.Equals(DisplayName, CompletionText, System.StringComparison.CurrentCultureIgnoreCase))
				{
					// The completion is showing a child thing, so send the type of the completed text, not the full path
					return _parameterPropertyInfo.ElementTypeName;
				}

				return TypeName;
			}
		}
	}
}
