/*
 * Specializes the analyses page for element templates so that it lists analysis templates. It sets
 * the page and addition identities and uses one shared set of template UI resources. Element is
 * the supported addition instance type. It can also select a given analysis template in the
 * current view model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AN.Client;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Client
{
    public class AnalysisTemplatesForElementTemplatePropertyPage : AnalysesForTargetPropertyPageBase
    {
        /// <summary>
        /// One instance is shared by all pages and returned through Resources.
        /// </summary>
        private static readonly AnalysisTemplateUIResources TemplateResources = new AnalysisTemplateUIResources();

        public AnalysisTemplatesForElementTemplatePropertyPage()
        {
            UIPageIdentity = AFIdentity.AnalysisTemplateCollection;
            SupportedAdditionElementTemplateInstanceTypes = new List<Type> { typeof(AFElement) };
        }

        public override AFIdentity AdditionIdentity => AFIdentity.AnalysisTemplate;

        public override string AdditionTitle => LocalizedResources.N_AnalysisTemplates;

        internal override IAnalysisUIResources Resources => TemplateResources;

        /// <summary>
        /// Selects the template by wrapping it with the current DatabaseViewModel; null input or a
        /// missing view model does nothing.
        /// </summary>
        public void NavigateTo(AFAnalysisTemplate analysisTemplate)
        {
            if (analysisTemplate != null)
            {
                if (AnalysesForTargetViewModel != null && AnalysesForTargetViewModel.AnalysesViewModel != null)
                {
                    IANAnalysisViewable viewable = new ANAnalysisTemplate(DatabaseViewModel, analysisTemplate, false);
                    AnalysesForTargetViewModel.AnalysesViewModel.SelectAnalysis(viewable);
                }
            }
        }
    }
}
