/*
 * Holds one SQC input's label together with its rule input definition and its variable view model,
 * fixed at construction for display.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AN.UI;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal class InputCollectionViewModel
    {
        /// <summary>
        /// The label may be null, but a null definition or view model throws ArgumentNullException.
        /// </summary>
        public InputCollectionViewModel(string sqcInputItem, AFAnalysisRuleInputDefinition inputDefinition, ANVariableViewModel variableViewModel)
        {
            if (inputDefinition == null)
            {
                throw new ArgumentNullException("inputDefinition");
            }

            if (variableViewModel == null)
            {
                throw new ArgumentNullException("variableViewModel");
            }

            SQCInputItem = sqcInputItem;
            SQCInputDefinition = inputDefinition;
            SQCVariable = variableViewModel;
        }

        public string SQCInputItem { get; private set; }
        public AFAnalysisRuleInputDefinition SQCInputDefinition { get; private set; }
        public ANVariableViewModel SQCVariable { get; private set; }
    }
}
