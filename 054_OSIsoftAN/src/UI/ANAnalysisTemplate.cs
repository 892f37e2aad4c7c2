/*
 * Presents an AF analysis template (AFAnalysisTemplate) as an editable analysis view model. Most
 * properties read and write the wrapped template directly and raise change notifications so bound
 * views refresh. Actions that apply only to concrete analyses (running, status, going to or
 * converting to a template, reset to template) either report a failing ValidationResult or throw
 * NotSupportedException. Preview depends on an example element, which is kept in the target
 * element template's extended properties and checked on each read. The trailing
 * ANAnalysisErrorProvider is a stateless error provider whose single shared instance turns any
 * error list into an empty string.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;

using OSIsoft.AN.Constants;
using OSIsoft.AN.Library;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    internal class ANAnalysisTemplate : ANAnalysisConfigurable<AFAnalysisTemplate>
    {
        /// <summary>
        /// Backing value for IsTargetingBaseElement; within this class it is only stored and read
        /// back for binding.
        /// </summary>
        bool _isTargetingBaseElement;
        /// <summary>
        /// Created on first read of RuntimeInformation and reused afterwards.
        /// </summary>
        IANAnalysisRuntimeInformation _runtimeInformation;

        internal ANAnalysisTemplate(ANDatabase database, AFAnalysisTemplate analysisTemplate, bool forceReadOnly = false, string forceReadOnlyReason = null)
            : base(database, analysisTemplate, forceReadOnly, forceReadOnlyReason)
        {
        }
        #region IANViewModel

        public override string Name
        {
            get
            {
                return NameDraft;
            }
            set
            {
                // The getter reads the draft, so the draft and the AF template name are both
                // written to stay equal; the telemetry name is notified along with the name.
                NameDraft = value;
                AFObject.Name = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("NameTelemetry");
            }
        }

        public override string Description
        {
            get
            {
                // No draft for the description: reads and writes go straight to the AF template.
                return AFObject.Description;
            }
            set
            {
                AFObject.Description = value;
                OnPropertyChanged("Description");
                OnPropertyChanged("DescriptionTelemetry");
            }
        }

        public override bool CreateStarted
        {
            get
            {
                return AFObject.CreateEnabled;
            }
            set
            {
                // Maps onto the template's CreateEnabled flag; the notification raised uses the AF
                // name "CreateEnabled".
                AFObject.CreateEnabled = value;
                OnPropertyChanged("CreateEnabled");
            }
        }
        #endregion

        #region IANAnalysis
        //------------------------------------------------------------------------
        //  IANAnalysis
        //------------------------------------------------------------------------
        public override bool IsTargetingBaseElement
        {
            get
            {
                return _isTargetingBaseElement;
            }
            set
            {
                _isTargetingBaseElement = value;
                OnPropertyChanged("IsTargetingBaseElement");
            }
        }

        public override object CompatibleTargetRoot
        {
            get
            {
                // A template targets element templates, so candidate targets come from the
                // template database's element template collection rather than from elements.
                return AFObject.Database.ElementTemplates;
            }
        }

        public override bool SupportsStatus
        {
            get
            {
                return false; //AnalysisTemplates can never support status.
            }
        }

        public override AFElement TargetOverride
        {
            get
            {
                // The example element lives on the target element template under the "Override"
                // extended property; a target that is not an element template gives no override.
                AFElementTemplate target = TargetAsAFObject as AFElementTemplate;
                var targetOverride = target != null ? target.ExtendedProperties["Override"] as AFElement : null;
                // Returns null if nothing is stored, the stored element has been deleted, or it no
                // longer derives from the target template, so a stale example is never handed out.
                if (targetOverride == null || targetOverride.IsDeleted || !targetOverride.IsTypeOf(target))
                {
                    return null;
                }
                return targetOverride;
            }
            set
            {
                AFElementTemplate target = TargetAsAFObject as AFElementTemplate;

                // Also thrown when the target is set but is not an element template, because the
                // cast above yields null.
                if (target == null)
                {
                    throw new InvalidOperationException("Target cannot be null");
                }

                // Null passes this check and clears the example element; any non-null element must
                // be of the target template's type.
                if (value != null && !value.IsTypeOf(target))
                {
                    throw new ArgumentException("Element must derive from Target Element Template");
                }

                // Stored on the target template, not on the analysis template, so it is found
                // again through the getter as long as the target stays the same.
                target.ExtendedProperties["Override"] = value;

                // The rule editor exists only once it has been created; it gets the new example
                // element and the time rule editor is cleared.
                if (AnalysisRuleEditor != null)
                {
                    AnalysisRuleEditor.TargetOverride = value;
                    ClearTimeRuleEditor();
                }

                // Preview availability and the displayed path depend on the example element, so
                // both are notified with it.
                OnPropertyChanged("TargetOverride");
                OnPropertyChanged("TargetOverridePath");
                OnPropertyChanged("CanPreviewResults");
            }
        }

        public override IANRunAnalysisCommands RunAnalysisCommands
        {
            get
            {
                return null; //AnalysisTemplates cannot run.
            }
        }

        public override ValidationResult CanPreviewResults
        {
            get
            {
                // Resets any prior validation result before the checks; the first failing check
                // below decides the result.
                ClearValidationResult();

                // Order of checks: missing example element, then verifier errors, then an output
                // time override set to execution time. For example, with an element chosen and a
                // verifier that can execute but has execution-time output, the third branch is the
                // one returned.
                if (TargetOverride == null)
                {
                    return new ValidationResult(false, LocalizedResources.E_AnalysisTemplatePreviewRequiresExampleElement);
                }
                else if (!AnalysisVerifier.CanExecute)
                {
                    // The verifier cannot execute here, and its first error is used as the reason
                    // shown.
                    var firstError = AnalysisVerifier.GetFirstOrDefaultError();

                    // Converts the error's exception and source into a localized message in the
                    // current UI culture, worded for this template.
                    string reason = CalculationErrorSupport.AFAnalysisTemplateExceptionToLocalizedString(
                        firstError.ExceptionObject,
                        firstError.Source,
                        System.Globalization.CultureInfo.CurrentUICulture,
                        AFObject);

                    return new ValidationResult(false, string.Format(LocalizedResources.EF_AnalysisNotConfiguredWithReason, reason));
                }
                else if (AnalysisVerifier.HasOutputTimeOverrideAsExecutionTime)
                {
                    return new ValidationResult(false, LocalizedResources.NotSupportedWhenOutputTimeOverrideIsExecutionTime);
                }

                return ValidationResult.ValidResult;
            }
        }

        public override string CorrespondingNotificationTypeText
        {
            get
            {
                return LocalizedResources.WORD_Lowercase_NotificationTemplate;
            }
        }

        #endregion

        #region IANConfigurable

        public override ValidationResult CanGoToTemplate
        {
            get
            {
                return new ValidationResult(false, LocalizedResources.N_GoToTemplate_NotSupportedForAnalysisTemplate);
            }
        }

        public override ValidationResult CanShowAudit
        {
            get
            {
                // Showing the audit trail needs admin rights on the PI System that holds the
                // template.
                if (!AFObject.PISystem.Security.HasAdmin)
                {
                    return new ValidationResult(false, LocalizedResources.N_AuditTrailAdminPermission);
                }

                return ValidationResult.ValidResult;
            }
        }

        public override ValidationResult CanConvertToTemplate
        {
            get
            {
                return new ValidationResult(false, LocalizedResources.N_GoToTemplate_NotSupportedForAnalysisTemplate);
            }
        }


        #endregion
        public override IANAnalysisRuntimeInformation RuntimeInformation
        {
            get
            {
                // Built lazily from this view model and cached for later reads.
                if (_runtimeInformation == null)
                {
                    _runtimeInformation = new ANAnalysisRuntimeInformationForTemplate(this);
                }

                return _runtimeInformation;
            }
        }

        protected override ANValidationResult HasNotificationCreatePermissions
        {
            get
            {
                // Creating a notification from a template checks write permission on notification
                // rule templates, not on notification rules.
                return Database.SecurityValidator.CanWriteNotificationRuleTemplates(AFObject);
            }
        }

        protected override string OutputTimeOverrideImpl
        {
            get
            {
                return AFObject.OutputTime;
            }

            set
            {
                // Writes are dropped while the view model is read-only; the getter still returns
                // the stored value.
                if (!IsReadOnly)
                {
                    AFObject.OutputTime = value;
                }
            }
        }

        protected override bool IsAutoRecalculationEnabledImpl
        {
            get
            {
                // The auto-recalculation setting is kept in the template's extended properties via
                // the helper.
                return ANExtendedPropertiesHelper.GetAutoRecalculationSetting(AFObject);
            }

            set
            {
                ANExtendedPropertiesHelper.SetAutoRecalculationSetting(AFObject, value);
            }
        }

        #region Set/Get Plugins
        //------------------------------------------------------------------------
        //  Set/Get Plugins
        //------------------------------------------------------------------------
        protected override OSIsoft.AF.Analysis.AFAnalysisRule RawAnalysisRule
        {
            get { return AFObject.AnalysisRule; }
        }

        protected override AFPlugIn RawAnalysisRulePlugIn
        {
            get
            {
                return AFObject.AnalysisRulePlugIn;
            }
            set
            {
                AFObject.AnalysisRulePlugIn = value;
            }
        }

        protected override OSIsoft.AF.Time.AFTimeRule RawTimeRule
        {
            get
            {
                return AFObject.TimeRule;
            }
        }

        protected override AFPlugIn RawTimeRulePlugIn
        {
            get
            {
                return AFObject.TimeRulePlugIn;
            }
            set
            {
                AFObject.TimeRulePlugIn = value;
            }
        }

        protected override AFObject RawTargetAsAFObject
        {
            get
            {
                return AFObject.Target;
            }
            set
            {
                // Only element templates can be targets; any other AF object is stored as null
                // because of the 'as' cast.
                AFObject.Target = value as AFElementTemplate;
            }
        }
        #endregion

        #region IANConfigurable API
        public override void Delete()
        {
            // Deleting removes the template from its database's analysis template collection.
            Database.AFObject.AnalysisTemplates.Remove(AFObject);
        }

        public override void ResetAnalysisToTemplate()
        {
            throw new NotSupportedException(LocalizedResources.N_ResetToTemplate_NotSupportedForAnalysisTemplate);
        }
        #endregion

        #region IANConfigurable Protected Methods
        /// <summary>
        /// Returns null for any input, including an empty sequence.
        /// </summary>
        public override string GetErrorString(IEnumerable<ANAnalysisErrorInfo> errorInfos)
        {
            //analysisTemplate does not support errors
            return null;
        }

        protected override ValidationResult CanResetToTemplateImpl()
        {
            return new ValidationResult(false, LocalizedResources.N_ResetToTemplate_NotSupportedForAnalysisTemplate);
        }

        protected override ANAnalysisVerifier GetAnalysisVerifier()
        {
            // Verification runs against the example element; with none set, TargetOverride is null
            // and CanPreviewResults already reports that preview needs an example element.
            return ANAnalysisVerifier.Create(AFObject, TargetOverride);
        }

        protected override IANTargetViewModel GetTarget()
        {
            // A template with no target gives no target view model, and callers receive null.
            if (AFObject.Target != null)
            {
                return new ANElementTemplateTargetViewModel(AFObject.Target);
            }

            return null;
        }

        protected override void GoToTemplate()
        {
            throw new NotSupportedException(LocalizedResources.N_GoToTemplate_NotSupportedForAnalysisTemplate);
        }

        protected override void CreateAssociatedNotificationAndNavigate()
        {
            // Creates a notification rule template for this analysis template; a null result is
            // treated as failure and shown as an error instead of navigating.
            AFNotificationRuleTemplate template = NotificationLinkHelper.CreateNotificationRuleTemplate(this);

            if (template != null)
            {
                NotificationLinkHelper.NavigateToNotificationTemplate(Database, template);
            }
            else
            {
                ANMessageBoxWrapper.ShowError(LocalizedResources.N_CouldNotCreateNotificationTemplate, LocalizedResources.N_NewNotificationTemplate);
            }
        }
        #endregion
    }

    #region ANAnalysisErrorProvider
    /// <summary>
    /// Default error provider for the analysis template.
    /// This error provider ignores error infos and returns empty string.
    /// </summary>
    internal class ANAnalysisErrorProvider : IANErrorProvider
    {
        /// <summary>
        /// Ignores the error infos and always returns an empty string, including for null or empty
        /// input.
        /// </summary>
        string IANErrorProvider.GetErrorString(IEnumerable<ANAnalysisErrorInfo> errorInfos)
        {
            return string.Empty;
        }

        /// <summary>
        /// The provider keeps no state, so one shared instance serves all callers.
        /// </summary>
        public static readonly IANErrorProvider Default = new ANAnalysisErrorProvider();
    }
    #endregion
}
