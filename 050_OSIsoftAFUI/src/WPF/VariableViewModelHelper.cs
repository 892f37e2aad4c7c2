using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.WPF;

namespace OSIsoft.AF.UI.WPF
{
	/// <summary>
	/// Helper class to form attribute view model list for UI display.
	/// </summary>
	public static class VariableViewModelHelper
	{
		 /// <summary>
		/// Generate a collection of view model objects from supplied AFElement or AFElementTemplate
		/// </summary>
		/// <param name="target">The valid AFElement or AFElementTemplate</param>
		public static ObservableCollection<AttributeViewModel> WrapTargetAttributes(AFObject target)
		{
			// A null target gives an empty collection rather than an exception.
			if (target == null)
			{
				return new ObservableCollection<AttributeViewModel>();
			}

			// The collection constructor enumerates the lazy iterator at once, so all wrappers are
			// created here.
			return new ObservableCollection<AttributeViewModel>(GetAttributes(target));
		}

		/// <summary>
		/// Enumerator for AttributeViewModel
		/// </summary>
		private static IEnumerable<AttributeViewModel> GetAttributes(AFObject target)
		{
			var element = target as AFElement;
			if (element != null)
			{
				// Excluded attributes are never wrapped. A target that is neither element nor
				// template yields nothing.
				foreach (var attribute in element.Attributes.Where<AFAttribute>(o => !o.IsExcluded))
				{
					yield return new AttributeViewModel(attribute);
				}
			}
			
			var elementTemplate = target as AFElementTemplate;
			if (elementTemplate != null)
			{
				IEnumerable<AFAttributeTemplate> templates;

				// Any exception while gathering templates yields an empty list instead of failing
				// the caller.
				try
				{
					templates = elementTemplate.GetAllAttributeTemplates();
				}
				catch (Exception)
				{
					templates = Enumerable.Empty<AFAttributeTemplate>();
				}

				foreach (var template in templates.Where(o => !o.IsExcluded))
				{
					yield return new AttributeViewModel(template);
				}
			}
		}

		#region Data Member

        /// <summary>
        /// Analysis dataReference plugin Guid
        /// </summary>
        internal static Guid AnalysisDataReferencePluginGuid = new Guid("1A3028AB-CE12-49ED-B6CC-F9D58EF2CE39");

        /// <summary>
        /// Analysis Rule EquationPerformance plugin Guid
        /// </summary>
        internal static Guid AnalysisRulePerformanceEquationPluginGuid = new Guid("C33AE4CC-114C-4101-B537-E6C4A96E1C44");     

        #endregion
    }
}
