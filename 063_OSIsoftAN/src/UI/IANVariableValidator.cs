/*
 * Validates a variable view model against an attribute and its analysis rule configurations,
 * returning a WPF ValidationResult; validations can be refreshed.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    internal interface IANVariableValidator
    {
        ValidationResult Validate(ANVariableViewModel variableViewModel, IAFAttribute attribute,
            IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config);

        void RefreshValidations();
    }
}
