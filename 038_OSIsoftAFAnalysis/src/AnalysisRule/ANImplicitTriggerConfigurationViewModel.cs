/*
 * Builds the view model for an implicit trigger's configuration. The constructor creates a
 * variable-type input definition and wraps it in a variable view model that checks choices with an
 * event-frame trigger input validator. It then hands both, with the same item name and the
 * optional target override, to the input collection view model exposed below.
 */
using OSIsoft.AN;
using OSIsoft.AN.UI;
using System.Collections.ObjectModel;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal class ANImplicitTriggerConfigurationViewModel : ANNotifyPropertyChanged
    {
        private ANImplicitTriggerInputCollectionViewModel _inputCollectionViewModel;

        public ANImplicitTriggerConfigurationViewModel(AFAnalysisRule analysisRule, ObservableCollection<AttributeViewModel> attributes, AFObject targetOverride = null)
        {
            AFAnalysisRuleInputDefinition inputDefinition = new AFAnalysisRuleInputDefinition(@"EFImplicitTrigInput", AFAnalysisInputType.Variable);
            ANVariableViewModel variableViewModel = new ANVariableViewModel(
                attributes: attributes,
                analysisRule: analysisRule,
                inputDefinition: inputDefinition,
                variableValidator: new ANEFTriggerInputVariableValidator(),
                targetOverride: targetOverride);

            InputCollectionViewModel = new ANImplicitTriggerInputCollectionViewModel(@"EFImplicitTrigInput", inputDefinition, variableViewModel, targetOverride);
        }

        public ANImplicitTriggerInputCollectionViewModel InputCollectionViewModel
        {
            get { return this._inputCollectionViewModel; }
            // The setter ignores null, so after construction the property keeps a collection view
            // model.
            set { if (value != null) { this._inputCollectionViewModel = value; } }
        }
    }
}
