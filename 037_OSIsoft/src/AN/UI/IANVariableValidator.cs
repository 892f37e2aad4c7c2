/*
 * Contract for validating an attribute chosen for a variable against rule configurations paired
 * with named objects, and for rerunning validations.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.Library;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    internal interface IANVariableValidator
    {
        ValidationResult Validate(ANVariableViewModel variableViewModel, OSIsoft.AF.Asset.IAFAttribute attribute, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config);
        void RefreshValidations();
    }
}
