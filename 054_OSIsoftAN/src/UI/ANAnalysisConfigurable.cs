/*
 * Holds what an editable analysis and an analysis template share. Read-only state combines a flag
 * fixed at construction with a fresh permission check on each read. Editors, view models and
 * commands are built once on first read and cached in fields. Each command pairs an action with a
 * can-execute check based on read-only state or a ValidationResult property. A cached editor is
 * dropped when its rule plug-in changes, when a check-out is undone, or when AF reports a
 * time-rule change; a property change then tells the UI to read it again, which builds a new one.
 * Edits reach AF through WriteChangesToAF, which saves the analysis rule editor first and then
 * applies the AF object's changes; check-in runs it before checking in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.WPF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The editable analysis or analysis template of the management screen and the per-analysis
    /// editor: name draft, read-only state from the user's permissions, the rule editors, the
    /// check-in commands and the notification link. ANAnalysis and ANAnalysisTemplate fill in what
    /// differs between the two.
    /// </summary>
    internal abstract class ANAnalysisConfigurable<T> : ANAnalysisBase<T>, IANAnalysisConfigurable
        where T : AFObject, IAFNamedObject, IAFTransactable, IAFChangedEvent, IAFCategories, IAFSecurable
    {
        /// <summary>
        /// When true, this overrides permissions for IsReadOnly, CanDelete and their reasons for
        /// the object's whole lifetime.
        /// </summary>
        private readonly bool _forceReadOnly;
        private readonly string _forceReadOnlyReason;
        /// <summary>
        /// Starts as the AF object's name when the view model is built and is changed only through
        /// NameDraft.
        /// </summary>
        private string _nameDraft;
        /// <summary>
        /// Null until first read. Setting it back to null makes the next read build an editor for
        /// the current rule.
        /// </summary>
        private AFAnalysisRuleEditor _analysisRuleEditor;
        private UIElement _timeRuleEditor;
        private ANOutputTimeOverrideViewModel _outputTimeConfiguration;
        private ANRecalculationOptionViewModel _recalculationOption;
        private ICommand _changeAnalysisRuleCommand;
        private ICommand _changeTimeRuleCommand;
        private ICommand _convertToTemplateCommand;
        private ICommand _checkInCommand;
        private ICommand _checkOutCommand;
        private ICommand _undoCheckOutCommand;
        private ICommand _createNotificationAndNavigateCommand;

        /// <summary>
        /// The constructor only stores its arguments. Editors, view models and commands are all
        /// built later, on first read.
        /// </summary>
        protected ANAnalysisConfigurable(ANDatabase database, T afObject, bool forceReadOnly = false, string forceReadOnlyReason = null)
            : base(database, afObject)
        {
            _forceReadOnly = forceReadOnly;
            _forceReadOnlyReason = forceReadOnlyReason;
            _nameDraft = afObject.Name;
        }

        #region Overridden by the analysis and the template

        /// <summary>
        /// The members in this region are what the analysis and the template answer differently,
        /// for example whether a rule runs and what its target is.
        /// </summary>
        public abstract bool CreateStarted { get; set; }

        public abstract bool IsTargetingBaseElement { get; set; }

        public abstract object CompatibleTargetRoot { get; }

        public abstract AFElement TargetOverride { get; set; }

        public abstract IANRunAnalysisCommands RunAnalysisCommands { get; }

        public abstract ValidationResult CanPreviewResults { get; }

        public abstract string CorrespondingNotificationTypeText { get; }

        public abstract ValidationResult CanGoToTemplate { get; }

        public abstract ValidationResult CanShowAudit { get; }

        public abstract ValidationResult CanConvertToTemplate { get; }

        protected abstract ANValidationResult HasNotificationCreatePermissions { get; }

        protected abstract bool IsAutoRecalculationEnabledImpl { get; set; }

        public abstract void Delete();

        public abstract void ResetAnalysisToTemplate();

        protected abstract ValidationResult CanResetToTemplateImpl();

        protected abstract void GoToTemplate();

        protected abstract void CreateAssociatedNotificationAndNavigate();

        #endregion

        /// <summary>
        /// The name as the user typed it; Name shows it even where AF normalises the object's name.
        /// </summary>
        protected string NameDraft
        {
            get { return _nameDraft; }
            set { _nameDraft = value; }
        }

        /// <summary>
        /// Hides the base member. It routes through OutputTimeOverrideImpl and always raises a
        /// change, even when the subclass ignored the write, so the UI shows what is really stored.
        /// </summary>
        public new string OutputTimeOverride
        {
            get
            {
                return OutputTimeOverrideImpl;
            }
            set
            {
                OutputTimeOverrideImpl = value;
                OnPropertyChanged(nameof(OutputTimeOverride));
            }
        }

        public bool IsReadOnly
        {
            // A forced read-only state short-circuits, so the validator is not asked at all.
            get { return _forceReadOnly || !Database.SecurityValidator.CanEdit(AFObject).HasPermission; }
        }

        public string ReadOnlyReason
        {
            get
            {
                // The forced reason wins. When read-only comes from permissions, the reason comes
                // from the validator's edit check.
                if (_forceReadOnly)
                {
                    return _forceReadOnlyReason;
                }
                return Database.SecurityValidator.CanEdit(AFObject).LocalizedReason;
            }
        }

        public bool IsAnalysisRuleReadOnly
        {
            // Gives the same answer as IsReadOnly. It is the value handed to the analysis rule
            // editor when the editor is built.
            get { return IsReadOnly; }
        }

        public bool CanDelete
        {
            // Deletion depends on delete permission, not edit permission, but a forced read-only
            // state still blocks it.
            get { return !_forceReadOnly && Database.SecurityValidator.CanDelete(AFObject).HasPermission; }
        }

        public string CannotDeleteReason
        {
            get { return _forceReadOnly ? _forceReadOnlyReason : Database.SecurityValidator.CanDelete(AFObject).LocalizedReason; }
        }

        public bool CanConfigureCreateStarted
        {
            get { return !IsReadOnly; }
        }

        public bool IsAnalysisRulePlugInSupported
        {
            get { return AnalysisRulePlugIn != null; }
        }

        public string TargetOverridePath
        {
            // Null when there is no target override; an analysis always has none.
            get { return TargetOverride?.GetPath(); }
        }

        public ValidationResult CanResetToTemplate
        {
            get { return CanResetToTemplateImpl(); }
        }

        public bool IsAutoRecalculationEnabled
        {
            get
            {
                return IsAutoRecalculationEnabledImpl;
            }
            set
            {
                IsAutoRecalculationEnabledImpl = value;
                OnPropertyChanged(nameof(IsAutoRecalculationEnabled));
            }
        }

        /// <summary>
        /// The analysis rule's own editor, made on first use for the current rule.
        /// </summary>
        public AFAnalysisRuleEditor AnalysisRuleEditor
        {
            get
            {
                // Built only when a rule exists, so this returns null until there is one.
                // TargetOverride and the read-only flag are copied in when the editor is built.
                // Later changes to them reach the editor only after the cached editor is dropped.
                if (_analysisRuleEditor == null && AnalysisRule != null)
                {
                    _analysisRuleEditor = new AFAnalysisRuleEditor
                    {
                        AnalysisRule = AnalysisRule,
                        TargetOverride = TargetOverride,
                        IsReadOnly = IsAnalysisRuleReadOnly
                    };
                }
                return _analysisRuleEditor;
            }
        }

        /// <summary>
        /// The time rule plug-in's editor for the current time rule, made on first use.
        /// </summary>
        public UIElement TimeRuleEditor
        {
            get
            {
                if (_timeRuleEditor == null && TimeRule != null)
                {
                    // The editor comes from the time rule itself and is cached until
                    // ClearTimeRuleEditor runs.
                    _timeRuleEditor = TimeRule.GetEditor<UIElement>();
                }
                return _timeRuleEditor;
            }
        }

        public ANOutputTimeOverrideViewModel OutputTimeConfiguration
        {
            get
            {
                // Built once. It gets this object and the database's service configuration
                // provider and configuration validator.
                return _outputTimeConfiguration ?? (_outputTimeConfiguration =
                    new ANOutputTimeOverrideViewModel(this, Database.ServiceConfigurationProvider, Database.ConfigurationValidator));
            }
        }

        public ANRecalculationOptionViewModel RecalculationOption
        {
            get
            {
                return _recalculationOption ?? (_recalculationOption =
                    new ANRecalculationOptionViewModel(this, Database.ServiceConfigurationProvider, Database.ConfigurationValidator));
            }
        }

        #region Commands

        /// <summary>
        /// Takes the chosen analysis rule plug-in (an AFPlugIn or its AFPlugInViewModel).
        /// </summary>
        public ICommand ChangeAnalysisRuleCommand
        {
            get
            {
                // AsPlugIn gives null for an argument that is neither type. Dropping the cached
                // editor and then notifying makes the UI build a new editor for the new rule. The
                // stale validation result is also cleared.
                return _changeAnalysisRuleCommand ?? (_changeAnalysisRuleCommand = new ANCommand(string.Empty,
                    plugIn =>
                    {
                        AnalysisRulePlugIn = AsPlugIn(plugIn);
                        _analysisRuleEditor = null;
                        ClearValidationResult();
                        OnPropertyChanged(nameof(AnalysisRuleEditor));
                    },
                    unused => !IsReadOnly));
            }
        }

        public ICommand ChangeTimeRuleCommand
        {
            get
            {
                return _changeTimeRuleCommand ?? (_changeTimeRuleCommand = new ANCommand(string.Empty,
                    plugIn =>
                    {
                        // Changing the time rule plug-in drops the cached time rule editor and
                        // notifies, so the next read builds the new plug-in's editor.
                        TimeRulePlugIn = AsPlugIn(plugIn);
                        ClearTimeRuleEditor();
                    },
                    unused => !IsReadOnly));
            }
        }

        public ICommand ConvertToTemplateCommand
        {
            get
            {
                // The can-execute delegate returns the ValidationResult from CanConvertToTemplate.
                // In this class ConvertToTemplate throws NotSupportedException unless a subclass
                // overrides it.
                return _convertToTemplateCommand ?? (_convertToTemplateCommand = new ANCommand(string.Empty,
                    unused => ConvertToTemplate(),
                    unused => CanConvertToTemplate));
            }
        }

        public ICommand CheckInCommand
        {
            get
            {
                return _checkInCommand ?? (_checkInCommand = new ANCommand(LocalizedResources.N_CheckIn,
                    unused =>
                    {
                        // Saving comes first so the editor's pending configuration and the
                        // object's changes are applied before the check-in. RefreshAllProperties
                        // then updates every binding to the new check-out state.
                        Save();
                        AFObject.CheckIn();
                        RefreshAllProperties();
                    },
                    unused => CanCheckIn));
            }
        }

        public ICommand CheckOutCommand
        {
            get
            {
                return _checkOutCommand ?? (_checkOutCommand = new ANCommand(string.Empty,
                    unused =>
                    {
                        // After checking out, every property is refreshed because read-only and
                        // check-in availability may now be different.
                        AFObject.CheckOut();
                        RefreshAllProperties();
                    },
                    unused => CanCheckOut));
            }
        }

        public ICommand UndoCheckOutCommand
        {
            get
            {
                return _undoCheckOutCommand ?? (_undoCheckOutCommand = new ANCommand(string.Empty,
                    unused =>
                    {
                        // Passing true to UndoCheckOut discards the pending changes. Both editors
                        // are dropped and the object is reloaded, so the editors are rebuilt from
                        // the reloaded state.
                        AFObject.UndoCheckOut(true);
                        _analysisRuleEditor = null;
                        ClearTimeRuleEditor();
                        Reload(false);
                    },
                    unused => CanUndoCheckOut));
            }
        }

        public ValidationResult CanCheckIn
        {
            // Check-in needs the object to be checked out to the current user. Otherwise the
            // read-only reason is shown.
            get { return IsCheckedOutToMe ? ValidationResult.ValidResult : new ValidationResult(false, ReadOnlyReason); }
        }

        public ValidationResult CanCheckOut
        {
            get
            {
                // Read-only wins first. Otherwise check-out is allowed only while CheckOutInfo is
                // null, meaning nobody has the object checked out.
                if (IsReadOnly)
                {
                    return new ValidationResult(false, ReadOnlyReason);
                }
                return new ValidationResult(AFObject.CheckOutInfo == null, null);
            }
        }

        public ValidationResult CanUndoCheckOut
        {
            get { return new ValidationResult(IsCheckedOutToMe, null); }
        }

        #endregion

        #region INotificationLink

        public bool IsNotificationSupported
        {
            get { return Database.NotificationsIsEnabled; }
        }

        public ValidationResult CanCreateNotification
        {
            get
            {
                ANValidationResult permission = HasNotificationCreatePermissions;
                // Turns the subclass's permission answer into a ValidationResult, so the command
                // and the UI can use it directly.
                return permission.HasPermission ? ValidationResult.ValidResult : new ValidationResult(false, permission.LocalizedReason);
            }
        }

        public ICommand CreateNotificationAndNavigateCommand
        {
            get
            {
                return _createNotificationAndNavigateCommand ?? (_createNotificationAndNavigateCommand = new ANCommand(string.Empty,
                    unused => CreateAssociatedNotificationAndNavigate(),
                    unused => CanCreateNotification));
            }
        }

        /// <summary>
        /// The event frame template the analysis writes, for a notification rule on its event frames.
        /// </summary>
        public AFElementTemplate EventFrameTemplate
        {
            // Null while there is no analysis rule; otherwise the helper looks up the template
            // from the rule.
            get { return AnalysisRule == null ? null : ANEventFrameHelper.GetEventFrameTemplate(AnalysisRule); }
        }

        #endregion

        /// <summary>
        /// Writes what the editors hold into the AF object (the analysis rule editor's pending
        /// configuration) and applies the changes.
        /// </summary>
        public void WriteChangesToAF()
        {
            // Does nothing when read-only or deleted, so nothing is written back in those cases.
            // For example, after only a rename the editor is not dirty, so only ApplyChanges runs;
            // with no changes at all, neither call is made.
            if (IsReadOnly || AFObject.IsDeleted)
            {
                return;
            }
            if (_analysisRuleEditor != null && _analysisRuleEditor.IsDirty)
            {
                _analysisRuleEditor.Save();
            }
            if (AFObject.IsDirty)
            {
                AFObject.ApplyChanges();
            }
        }

        public void Save()
        {
            // Save adds nothing of its own; CheckInCommand calls it before checking in.
            WriteChangesToAF();
        }

        protected void ClearTimeRuleEditor()
        {
            // The notification makes the UI read TimeRuleEditor again, which builds a new editor
            // if a time rule exists.
            _timeRuleEditor = null;
            OnPropertyChanged(nameof(TimeRuleEditor));
        }

        protected override void OnAnalysisConfigurationChanged(AFChangedEventArgs e)
        {
            // Only a time-rule change is handled here. Other AF changes leave both cached editors
            // as they are.
            if (e.Identity == AFIdentity.TimeRule)
            {
                ClearTimeRuleEditor();
            }
        }

        /// <summary>
        /// Analyses convert to a template of their target's element template; templates do not
        /// (CanConvertToTemplate says why).
        /// </summary>
        protected virtual void ConvertToTemplate()
        {
            // The exception message is CanConvertToTemplate's error content when that is a string,
            // and null otherwise.
            throw new NotSupportedException(CanConvertToTemplate.ErrorContent as string);
        }

        private static AFPlugIn AsPlugIn(object plugIn)
        {
            // Accepts a bare plug-in or its view model; anything else, including null, gives null.
            return plugIn as AFPlugIn ?? (plugIn as AFPlugInViewModel)?.PlugIn;
        }
    }
}
