/*
 * Wraps an element's attributes, or all of an element template's attribute templates, as
 * AttributeViewModel objects in an observable collection for binding. A null target or any other
 * kind of target gives an empty collection. Both sources pass through the same filter before
 * wrapping.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AN.Constants;

namespace OSIsoft.AN.UI
{
	public static class ANVariableViewModelHelper
	{
		public static ObservableCollection<AttributeViewModel> WrapTargetAttributes(AFObject target)
		{
			ObservableCollection<AttributeViewModel> result;
			if (target == null)
			{
				result = new ObservableCollection<AttributeViewModel>();
			}
			else
			{
				result = new ObservableCollection<AttributeViewModel>(ANVariableViewModelHelper.GetAttributes(target));
			}
			return result;
		}

		private static IEnumerable<AttributeViewModel> GetAttributes(AFObject target)
		{
			AFElement element = target as AFElement;
			if (element != null)
			{
				foreach (AFAttribute attributeOrTemplate in ANAttributeHelper.Filter<AFAttribute>(element.Attributes, true))
				{
					yield return new AttributeViewModel(attributeOrTemplate);
				}
			}
			AFElementTemplate template = target as AFElementTemplate;
			if (template != null)
			{
				IEnumerable<AFAttributeTemplate> attributes = null;
				// An exception raised inside this block leaves the template contributing no
				// attributes rather than reaching the caller.
				try
				{
					attributes = template.GetAllAttributeTemplates();
					attributes = ANAttributeHelper.Filter<AFAttributeTemplate>(attributes, true);
				}
				catch (Exception)
				{
					attributes = Enumerable.Empty<AFAttributeTemplate>();
				}
				foreach (AFAttributeTemplate attributeOrTemplate2 in attributes)
				{
					yield return new AttributeViewModel(attributeOrTemplate2);
				}
			}
		}
	}
}
