/*
 * Permission checks on AF objects, each returning ANValidationResult. The write checks take an
 * untyped object, while the generic checks constrain their argument at compile time.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AN.UI
{
    internal interface IANSecurityValidator
    {
        ANValidationResult CanWriteOwningDatabase(object afObject);

        ANValidationResult CanWriteAnalyses(object afObject);

        ANValidationResult CanWriteAnalysisTemplates(object afObject);

        ANValidationResult CanWriteCategories(object afObject);

        ANValidationResult CanWriteNotificationRules(object afObject);

        ANValidationResult CanWriteNotificationRuleTemplates(object afObject);

        /// <summary>
        /// Requires a transactable, named AF object; CanDelete also requires IAFSecurable, and
        /// CanExecute accepts only AFAnalysis or its subclasses.
        /// </summary>
        ANValidationResult CanEdit<T>(T afObject)
            where T : AFObject, IAFTransactable, IAFNamedObject;

        ANValidationResult CanDelete<T>(T afObject)
            where T : AFObject, IAFSecurable, IAFTransactable, IAFNamedObject;

        ANValidationResult CanExecute<T>(T afObject) where T : AFAnalysis;
    }
}
