using System;
using System.Collections.Generic;
using System.Windows.Controls;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Validates an analysis input variable's chosen attribute: any existing attribute may feed an input.
    /// </summary>
    internal class ANCompatibleInputVariableValidator : IANVariableValidator
    {
        public ValidationResult Validate(ANVariableViewModel variableViewModel, IAFAttribute attribute, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config)
        {
            if (variableViewModel == null)
            {
                throw new ArgumentNullException("variableViewModel");
            }
            return attribute == null ? new ValidationResult(false, null) : ValidationResult.ValidResult;
        }

        public void RefreshValidations()
        {
        }
    }

    /// <summary>
    /// The validator of a variable that is only shown (the advanced editor's outputs): every attribute is valid.
    /// </summary>
    internal class DummyVariableValidator : IANVariableValidator
    {
        public ValidationResult Validate(ANVariableViewModel variableViewModel, IAFAttribute attribute, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config)
        {
            return ValidationResult.ValidResult;
        }

        public void RefreshValidations()
        {
        }
    }

    /// <summary>
    /// Validates the attribute chosen for a trait variable (the event frame attributes a rule writes,
    /// such as the root cause's trigger name): the rule must be able to write it.
    /// </summary>
    internal class ANTraitVariableValidator : IANVariableValidator
    {
        public ValidationResult Validate(ANVariableViewModel variableViewModel, IAFAttribute attribute, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config)
        {
            if (variableViewModel == null)
            {
                throw new ArgumentNullException("variableViewModel");
            }
            string reason;
            return AFAnalysisRule.IsCompatibleAsOutput(attribute, out reason) ? ValidationResult.ValidResult : new ValidationResult(false, reason);
        }

        public void RefreshValidations()
        {
        }
    }
}
