/*
 * Shows an AF element's analyses as a property page built on the shared target page base. It also
 * lets callers select a given analysis by wrapping it with the page's database view model.
 */
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Client
{
    public class AnalysesForElementPropertyPage : AnalysesForTargetPropertyPageBase
    {
        /// <summary>
        /// One resource instance is shared by every page of this type and handed to the base
        /// through Resources.
        /// </summary>
        private static readonly AnalysisUIResources AnalysisResources = new AnalysisUIResources();

        public AnalysesForElementPropertyPage()
        {
            UIPageIdentity = AFIdentity.Element;
            // Additions on this page are limited to the AFElement instance type.
            SupportedAdditionElementTemplateInstanceTypes = new List<System.Type>() { typeof(AFElement) };
        }

        public override AFIdentity AdditionIdentity => AFIdentity.Analysis;

        public override string AdditionTitle => LocalizedResources.N_Analyses_String;

        internal override IAnalysisUIResources Resources => AnalysisResources;

        /// <summary>
        /// Navigates the GUI to the analysis given in the parameter
        /// </summary>
        /// <param name="analysis"></param>
        public void NavigateTo(AFAnalysis analysis)
        {
            // Returns without effect when the analysis is null or the view model chain is not
            // built yet, so callers need no checks of their own.
            if (analysis == null)
            {
                return;
            }
            if (AnalysesForTargetViewModel == null)
            {
                return;
            }
            if (AnalysesForTargetViewModel.AnalysesViewModel == null)
            {
                return;
            }
            AnalysesForTargetViewModel.AnalysesViewModel.SelectAnalysis(new ANAnalysis(DatabaseViewModel, analysis));
        }
    }
}
