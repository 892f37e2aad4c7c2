/*
 * Presents one AFAnalysis of an element for editing and for showing how it runs. Most edits go
 * straight into the AF object and then raise a property change so bindings refresh. The shared
 * base class supplies the read-only state, the editors, the check-in commands and the write-back
 * to AF. This class supplies the analysis-specific answers: its status, whether it may run,
 * preview, audit and template checks, and how its rules and target are read. Runtime information
 * and run commands are each built once, on first read, and kept in fields. A change of status is
 * pushed into the runtime information so the effective status is worked out again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;

using OSIsoft.AN.Library;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// View model for an analysis of an element: it runs in the analysis service, so it has a
    /// status, runtime information, run commands, reset and go-to-template.
    /// </summary>
    internal class ANAnalysis : ANAnalysisConfigurable<AFAnalysis>
    {
        /// <summary>
        /// Built on first read of RuntimeInformation. IsSuspended reads this field directly, so
        /// reading or setting suspension never creates it.
        /// </summary>
        private IANAnalysisRuntimeInformation _runtimeInformation;
        private IANRunAnalysisCommands _runAnalysisCommands;

        /// <summary>
        /// Passing forceReadOnly as true makes the base report read-only, and give
        /// forceReadOnlyReason, whatever the user's permissions are.
        /// </summary>
        internal ANAnalysis(ANDatabase database, AFAnalysis analysis, bool forceReadOnly = false, string forceReadOnlyReason = null)
            : base(database, analysis, forceReadOnly, forceReadOnlyReason)
        {
        }

        public override string Name
        {
            get
            {
                // Reads the draft rather than AFObject.Name, so the setter has to update both for
                // the two to stay in step.
                return NameDraft;
            }
            set
            {
                NameDraft = value;
                AFObject.Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public override string Description
        {
            get
            {
                // Description keeps no draft: it reads and writes the AF object directly.
                return AFObject.Description;
            }
            set
            {
                AFObject.Description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public override AFStatus Status
        {
            get
            {
                return AFObject.Status;
            }
            set
            {
                // The order is set, notify, then recompute. Reading RuntimeInformation here
                // creates it if it does not exist yet, so every status change leaves runtime
                // information in place.
                AFObject.SetStatus(value);
                OnPropertyChanged(nameof(Status));
                RuntimeInformation.UpdateEffectiveStatus();
            }
        }

        /// <summary>
        /// Whether the user may run the analysis; CanExecuteReason says why not.
        /// </summary>
        public bool CanExecute
        {
            // Each read asks the security validator again. CanExecute and CanExecuteReason make
            // separate calls, so they reflect the permissions at the moment each is read.
            get { return Database.SecurityValidator.CanExecute(AFObject).HasPermission; }
        }

        public string CanExecuteReason
        {
            get { return Database.SecurityValidator.CanExecute(AFObject).LocalizedReason; }
        }

        public override bool CreateStarted
        {
            get
            {
                // Any status other than Enabled reads as false. Setting goes through Status, so it
                // also notifies and updates the effective status.
                return Status == AFStatus.Enabled;
            }
            set
            {
                Status = value ? AFStatus.Enabled : AFStatus.Disabled;
            }
        }

        public override bool SupportsStatus
        {
            get { return true; }
        }

        public override IANAnalysisRuntimeInformation RuntimeInformation
        {
            // One instance per analysis. Its constructor subscribes to the service's state
            // changes, so it is kept rather than rebuilt on each read.
            get { return _runtimeInformation ?? (_runtimeInformation = new ANAnalysisRuntimeInformation(this)); }
        }

        public override bool IsSuspended
        {
            get
            {
                // Reads as false until runtime information exists. Before then the setter does
                // nothing, so a suspension set at that point is not kept.
                return _runtimeInformation != null && _runtimeInformation.IsSuspended;
            }
            set
            {
                _runtimeInformation?.SetSuspended(value);
            }
        }

        public override bool IsFromTemplate
        {
            get { return AFObject.Template != null; }
        }

        public override IANAnalysisViewable Template
        {
            // Null when the analysis has no template; otherwise the database's view model for
            // AFObject.Template.
            get { return IsFromTemplate ? Database.GetAnalysisTemplate(AFObject.Template) : null; }
        }

        /// <summary>
        /// An analysis targets its element itself.
        /// </summary>
        public override bool IsTargetingBaseElement
        {
            get { return false; }
            // The setter ignores its value, so the getter stays false.
            set { }
        }

        public override object CompatibleTargetRoot
        {
            // Candidate targets are chosen from all elements of the database.
            get { return Database.AFObject.Elements; }
        }

        /// <summary>
        /// An analysis has no example element: it is evaluated against its own target.
        /// </summary>
        public override AFElement TargetOverride
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        public override IANRunAnalysisCommands RunAnalysisCommands
        {
            get { return _runAnalysisCommands ?? (_runAnalysisCommands = new ANRunAnalysisCommands(this)); }
        }

        public override ValidationResult CanPreviewResults
        {
            get
            {
                // Clears any earlier validation result before checking. Configuration errors are
                // checked before the output-time case, so a badly configured analysis reports its
                // first error, translated into the current UI culture.
                ClearValidationResult();
                if (!AnalysisVerifier.CanExecute)
                {
                    var firstError = AnalysisVerifier.GetFirstOrDefaultError();
                    string reason = CalculationErrorSupport.AFAnalysisExceptionToLocalizedString(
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
            get { return LocalizedResources.WORD_Lowercase_Notification; }
        }

        public override ValidationResult CanGoToTemplate
        {
            // No reason text is given: the command is simply unavailable for an analysis without a
            // template.
            get { return new ValidationResult(IsFromTemplate, null); }
        }

        public override ValidationResult CanShowAudit
        {
            get
            {
                // Viewing the audit trail needs admin rights on the PI System that holds the
                // analysis.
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
                // Three cases give no reason text: the analysis already has a template, its target
                // is not an element, or that element has no template. Otherwise only read-only
                // state can block the conversion.
                if (IsFromTemplate || !(AFObject.Target is AFElement element) || element.Template == null)
                {
                    return new ValidationResult(false, null);
                }
                return IsReadOnly ? new ValidationResult(false, ReadOnlyReason) : ValidationResult.ValidResult;
            }
        }

        protected override ANValidationResult HasNotificationCreatePermissions
        {
            // Creating a notification needs write permission for notification rules on the target,
            // not on the analysis.
            get { return Database.SecurityValidator.CanWriteNotificationRules(AFObject.Target); }
        }

        protected override string OutputTimeOverrideImpl
        {
            get
            {
                return AFObject.OutputTime;
            }
            set
            {
                // When read-only, the value is dropped without an error. The base
                // OutputTimeOverride setter still raises a change, so the UI rereads the stored
                // value.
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
                return ANExtendedPropertiesHelper.GetAutoRecalculationSetting(AFObject);
            }
            set
            {
                ANExtendedPropertiesHelper.SetAutoRecalculationSetting(AFObject, value);
            }
        }

        protected override AFAnalysisRule RawAnalysisRule
        {
            // Returns null once the analysis is deleted, so callers get no rule rather than one
            // read from a deleted object.
            get { return AFObject.IsDeleted ? null : AFObject.AnalysisRule; }
        }

        protected override AFPlugIn RawAnalysisRulePlugIn
        {
            get { return AFObject.AnalysisRulePlugIn; }
            set { AFObject.AnalysisRulePlugIn = value; }
        }

        protected override AFTimeRule RawTimeRule
        {
            get { return AFObject.IsDeleted ? null : AFObject.TimeRule; }
        }

        protected override AFPlugIn RawTimeRulePlugIn
        {
            get { return AFObject.TimeRulePlugIn; }
            set { AFObject.TimeRulePlugIn = value; }
        }

        protected override AFObject RawTargetAsAFObject
        {
            // Only elements count as targets. A target of any other kind reads as null, and
            // assigning a non-element sets Target to null.
            get { return AFObject.Target as AFElement; }
            set { AFObject.Target = value as AFElement; }
        }

        public override void Delete()
        {
            (AFObject.Target as AFElement)?.Analyses.Remove(AFObject);
        }

        public override void ResetAnalysisToTemplate()
        {
            AFObject.ResetToTemplate();
            // Reload follows the reset so the view model picks up the values that now come from
            // the template.
            Reload(false);
        }

        public override string GetErrorString(IEnumerable<ANAnalysisErrorInfo> errorInfos)
        {
            // The error infos are copied into a list and formatted for the current UI culture.
            return CalculationErrorSupport.ANAnalysisErrorInfoCollectionString(errorInfos.ToList(), System.Globalization.CultureInfo.CurrentUICulture, AFObject);
        }

        protected override ValidationResult CanResetToTemplateImpl()
        {
            if (!IsFromTemplate)
            {
                return new ValidationResult(false, null);
            }
            return IsReadOnly ? new ValidationResult(false, ReadOnlyReason) : ValidationResult.ValidResult;
        }

        protected override ANAnalysisVerifier GetAnalysisVerifier()
        {
            // Builds a new verifier from the analysis as it is now on each call.
            return ANAnalysisVerifier.Create(AFObject);
        }

        protected override IANTargetViewModel GetTarget()
        {
            return AFObject.Target is AFElement ? new ANElementTargetViewModel(AFObject.Target as AFElement) : null;
        }

        /// <summary>
        /// Shows the analysis template in the explorer's library.
        /// </summary>
        protected override void GoToTemplate()
        {
            // When no navigator is set, nothing happens.
            Database.PlugInNavigator?.SetCurrentBrowserSelection(AFObject.Template, null, null);
        }

        protected override void CreateAssociatedNotificationAndNavigate()
        {
            // A null rule means it could not be created; the user then gets an error box and no
            // navigation.
            AFNotificationRule rule = NotificationLinkHelper.CreateNotificationRule(this);

            if (rule != null)
            {
                NotificationLinkHelper.NavigateToNotification(Database, rule);
            }
            else
            {
                ANMessageBoxWrapper.ShowError(LocalizedResources.N_CouldNotCreateNotification, LocalizedResources.N_NewNotification);
            }
        }
    }
}
