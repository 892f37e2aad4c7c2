/*
 * Wraps a web service parameter description as a typed auto-complete entry. The entry carries the
 * parameter's name, with "[]" added for array types, and its type name. Its children are entries
 * for the parameter's child properties, built by WebParameterPropertyAutoCompleteItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PINotifications.Formatting.UI;
using OSIsoft.PINotifications.WebService.Soap;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
	public class WebParameterAutoCompleteItem : ITypedAutoCompleteItem
	{
		private readonly WebParameterInfo _parameterInfo;

		public WebParameterAutoCompleteItem(WebParameterInfo webParameterInfo)
		{
			_parameterInfo = webParameterInfo;
			// Array parameters complete as "Name[]": a parameter named Tags of an array type
			// inserts "Tags[]", while DisplayName stays "Tags".
			if (_parameterInfo.ParameterType.IsArray)
			{
				CompletionText = _parameterInfo.Name + "[]";
			}
			else
			{
				CompletionText = _parameterInfo.Name;
			}
		}

		/// <summary>
		/// Select is deferred, so each enumeration builds new wrappers over the current child
		/// properties.
		/// </summary>
		public IEnumerable<IAutoCompleteItem> ChildItems => _parameterInfo.ChildProperties.Select(p => new WebParameterPropertyAutoCompleteItem(p));

		public string DisplayName => _parameterInfo.Name;

		public string CompletionText { get; private set; }

		public string TypeName => _parameterInfo.ParameterType.Name;

		public string CompletionTypeName
		{
			get
			{
				// The two strings differ only when the constructor added "[]", so this branch is
				// taken exactly for array parameters.
				if (!string.Equals(DisplayName, CompletionText, System.StringComparison.CurrentCultureIgnoreCase))
				{
					// The completion is showing a child thing, so send the type of the completed text, not the full path
					return _parameterInfo.ParameterType.ElementTypeName;
				}
				return TypeName;
			}
		}
	}
}
