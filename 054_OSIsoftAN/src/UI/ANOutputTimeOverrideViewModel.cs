/*
 * Drives the output time override part of an analysis or analysis template editor. Reload works
 * out whether an override is allowed from permissions, read-only state, the analysis verifier and
 * the analysis service version; it fills the per-option radio button tooltips and may clear an
 * override that is not allowed. It then pulls the stored override into CurrentOutputTimeType and
 * OutputTimeOverride. User edits move through the CurrentOutputTimeType, OutputTimeOverrideString
 * and VariableEntry setters and are pushed back with UpdateOutputTimeRelatedProperties(true).
 * ReloadViewModel snapshots the stored state so that RevertToPreviousOutputTimeOverride can
 * restore it, and asynchronously reads the service setting for ambiguous future output times.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;

using OSIsoft.AF.Analysis;
using OSIsoft.AN.Constants;
using OSIsoft.AN.Library;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// This class handles the ViewModel for output time override for analysis rules
    /// </summary>
    internal class ANOutputTimeOverrideViewModel : ANNotifyPropertyChanged
    {
        #region Private non-UI Fields

        /// <summary>
        /// The analysis or template being edited; every persisted read and write goes through its
        /// OutputTimeOverride.
        /// </summary>
        private IANAnalysisConfigurable _analysis;

        /// <summary>
        /// Null means not computed yet. Reload sets both flags to true and then clears them as
        /// checks fail; the constructor calls Reload, so they hold values after construction.
        /// </summary>
        private bool? _isOutputTimeOverrideAllowed = null;
        private bool? _isOutputTimeOverrideAllowedFromVariable = null;

        /// <summary>
        /// Service setting for ambiguous future output times; null means unknown, either not
        /// fetched yet or no provider or configuration.
        /// </summary>
        private bool? _ambiguousOutputTimeIsFuture = null;

        /// <summary>
        /// Snapshot taken by SaveOutputTimeOverrideAsPrevious and used by
        /// RevertToPreviousOutputTimeOverride.
        /// </summary>
        private string _prevOutputTimeOverride;
        private ANTimeContext _previousOutputTimeType;
        private string _outputTimeOverride;
        /// <summary>
        /// Text shown in the override text box; its setter also writes OutputTimeOverride.
        /// </summary>
        private string _outputTimeOverrideString;
        /// <summary>
        /// Holds the typed fixed-time text while another option is selected, so switching back to a
        /// fixed time restores it.
        /// </summary>
        private string _tempOutputTimeOverride;

        /// <summary>
        /// Selected radio option; it may differ from the stored type until the edit is pushed back.
        /// </summary>
        private ANTimeContext _currentOutputTimeType;

        //Used for reporting connection status in the last GetServiceVersion call
        private bool _failedConnection;
        /// <summary>
        /// May be null, in which case the ambiguous future setting stays unknown.
        /// </summary>
        private IANServiceConfigurationProvider _serviceConfigurationProvider;
        private IANConfigurationValidator _validator;

        #endregion //Private non-UI Fields

        #region Private UI-specific Fields
        /// <summary>
        /// Rebuilt from the analysis rule on each read of VariableEntries.
        /// </summary>
        private ObservableCollection<string> _variableEntries;
        private string _variableEntry;
        #endregion: Private UI-specific Fields

        #region Constructor

        /// <summary>
        /// The constructor for ANOutputTimeOverrideViewModel given - note that the analysis may actually be a template!
        /// </summary>
        /// <param name="analysisOrTemplate">The analysis itself or a template for the analysis</param>
        /// <param name="configurationProvider">Configuration provider</param>
        /// <param name="validator">Configuration Validator</param>
        public ANOutputTimeOverrideViewModel(IANAnalysisConfigurable analysisOrTemplate, IANServiceConfigurationProvider configurationProvider, IANConfigurationValidator validator)
        {
            // Must exist before Reload, which writes tooltips into it. It has one slot per
            // ANTimeContext name, and the indexer casts enum values to int, so each value must be
            // below that count.
            RadioBtnToolTip = new RadioButtonTooltip(Enum.GetNames(typeof(ANTimeContext)).Length);
            _analysis = analysisOrTemplate;
            _serviceConfigurationProvider = configurationProvider;
            _validator = validator;
            Reload();
            // Reload already ends with this same sync; calling it again re-reads the stored type
            // and text.
            UpdateOutputTimeRelatedProperties(false);
        }

        #endregion: Constructor

        #region Public API

        /// <summary>
        /// Getter for if output time override is allowed.
        /// </summary>
        public bool IsOutputTimeOverrideAllowed
        {
            get
            {
                if (!_isOutputTimeOverrideAllowed.HasValue)
                {
                    // Only reached if the flag was never computed; Reload sets both flags at once.
                    Reload();
                }

                return _isOutputTimeOverrideAllowed.Value;
            }
        }

        /// <summary>
        /// Getter for if output time override from variable is allowed.
        /// </summary>
        public bool IsOutputTimeOverrideFromVariableAllowed
        {
            get
            {
                if (!_isOutputTimeOverrideAllowedFromVariable.HasValue)
                {
                    Reload();
                }

                return _isOutputTimeOverrideAllowedFromVariable.Value;
            }
        }

        public bool? AmbiguousOutputTimeIsFuture
        {
            get
            {
                return _ambiguousOutputTimeIsFuture;
            }
            private set
            {
                // Notifies only on a real change; the information text and tooltip depend on this
                // value.
                if (value != _ambiguousOutputTimeIsFuture)
                {
                    _ambiguousOutputTimeIsFuture = value;

                    OnPropertyChanged("AmbiguousOutputTimeIsFuture");
                    OnPropertyChanged("OutputTimeOverrideInformation");
                    OnPropertyChanged("OutputTimeOverrideInformationTooltip");
                }
            }
        }

        /// <summary>
        /// Getter/Setter for output time type of override. If showing all radio options in the two radio button case, we need to get/set an "Advanced..." identifier which is not the actual time override
        /// </summary>
        public ANTimeContext CurrentOutputTimeType
        {
            get
            {
                return _currentOutputTimeType;
            }

            set
            {
                bool areDynamicTimeBeingChanged = false;
                // Picking Dynamic again still runs this block, even if it is already selected.
                if (value != _currentOutputTimeType || ANTimeContextParser.IsDynamicTime(value))
                {
                    // When leaving a fixed (other) time, its text is stashed so a later return to
                    // a fixed time can restore it.
                    if (!ANTimeContextParser.IsExecutionTime(_currentOutputTimeType) && !ANTimeContextParser.IsTriggerTime(_currentOutputTimeType) && !ANTimeContextParser.IsDynamicTime(_currentOutputTimeType))
                    {
                        _tempOutputTimeOverride = OutputTimeOverride;
                    }

                    // Leaving the dynamic option makes the fallback below show "*" instead of the
                    // stored variable expression.
                    if (ANTimeContextParser.IsDynamicTime(_currentOutputTimeType))
                    {
                        areDynamicTimeBeingChanged = true;
                    }

                    // Dynamic is allowed only where custom time is visible; otherwise the
                    // selection falls back to TriggerTime.
                    _currentOutputTimeType = IsValidOutputTime(value) ? value : ANTimeContext.TriggerTime;
                    OnPropertyChanged("CurrentOutputTimeType");
                }

                if (ANTimeContextParser.IsTriggerTime(value) || ANTimeContextParser.IsExecutionTime(value))
                {
                    // Trigger and execution time have no text of their own; setting the string
                    // also empties OutputTimeOverride.
                    OutputTimeOverrideString = string.Empty;
                    VariableEntry = string.Empty;
                }
                else if (ANTimeContextParser.IsDynamicTime(value))
                {
                    OutputTimeOverrideString = string.Empty;
                    // Without custom time support, the variable and stored override are cleared;
                    // the setter writes null, or the execution time keyword if execution time is
                    // current.
                    if (!this.IsCustomTimeVisible)
                    {
                        VariableEntry = string.Empty;
                        PersistedOutputTimeOverride = null;
                    }
                    //remove time rule from StandardAbsoluteStandardRelative if new analysis is from template
                    if (_analysis.IsFromTemplate && String.IsNullOrEmpty(PersistedOutputTimeOverride))
                    {
                        PersistedOutputTimeOverride = null;
                    }

                    // A chosen variable decides the override; otherwise the stored override is
                    // loaded and its variable part is put back into VariableEntry.
                    if (!string.IsNullOrEmpty(VariableEntry))
                    {
                        OutputTimeOverride = ANTimeContextParser.FormVariableOutputTimeOverride(VariableEntry);
                    }
                    else
                    {
                        OutputTimeOverride = PersistedOutputTimeOverride ;
                        string varPart;
                        ANTimeContextParser.TryGetOutputTimeFromVariableOverride(OutputTimeOverride, out varPart);
                        VariableEntry = varPart;
                    }
                }
                else
                {
                    //remove time rule from StandardAbsoluteStandardRelative if new analysis is from template
                    if (_analysis.IsFromTemplate && String.IsNullOrEmpty(PersistedOutputTimeOverride))
                    {
                        PersistedOutputTimeOverride = null;
                    }

                    // Fallback order: stashed text, then "*" when nothing usable is stored (empty,
                    // leaving dynamic, or a stored dynamic type), otherwise the stored text.
                    if (!string.IsNullOrEmpty(_tempOutputTimeOverride))
                    {
                        this.OutputTimeOverrideString = _tempOutputTimeOverride;
                    }
                    else
                    {
                        OutputTimeOverrideString = (string.IsNullOrEmpty(PersistedOutputTimeOverride) || areDynamicTimeBeingChanged || ANTimeContextParser.IsDynamicTime(PersistedOutputTimeType)) ? "*" : PersistedOutputTimeOverride;
                    }
                }
            }
        }

        /// <summary>
        /// Getter/Setter for output time type identifier. This is bound to TB values.
        /// </summary>
        public string OutputTimeOverride
        {
            get
            {
                return _outputTimeOverride;
            }

            set
            {
                // Notifies only on change; the information text, tooltip, version warning and
                // variable entry all derive from this value.
                if (_outputTimeOverride != value)
                {
                    _outputTimeOverride = value;
                    OnPropertyChanged("OutputTimeOverride");
                    OnPropertyChanged("OutputTimeOverrideInformation");
                    OnPropertyChanged("OutputTimeOverrideInformationTooltip");
                    OnPropertyChanged("AnalysisServiceVersionWarning");
                    OnPropertyChanged("VariableEntry");
                }
            }
        }

        /// <summary>
        /// Getter/Setter for output time type identifier. This is bound to TB values.
        /// </summary>
        public string OutputTimeOverrideString
        {
            get
            {
                return _outputTimeOverrideString;
            }

            set
            {
                // Always pushed to OutputTimeOverride first, which runs its own change check, so
                // both stay equal even when this text is unchanged.
                this.OutputTimeOverride = value;
                if (_outputTimeOverrideString != value)
                {
                    _outputTimeOverrideString = value;
                    OnPropertyChanged("OutputTimeOverrideString");
                    OnPropertyChanged("OutputTimeOverrideInformation");
                    OnPropertyChanged("OutputTimeOverrideInformationTooltip");
                    OnPropertyChanged("AnalysisServiceVersionWarning");
                }
            }
        }

        /// <summary>
        /// Output time type information
        /// </summary>
        public string OutputTimeOverrideInformation
        {
            get
            {
                // Classifies the current text: past or present gives no message and future always
                // warns. Ambiguous warns unless the service setting is known to be false, so an
                // unknown setting still warns.
                ANTimeContext outputTimeContext = ANTimeContextParser.GetTimeContext(OutputTimeOverride);

                if (ANTimeContextParser.IsPastOrPresent(outputTimeContext))
                {
                    return null;
                }
                else if (ANTimeContextParser.IsFuture(outputTimeContext))
                {
                    return LocalizedResources.FuturePiPointNeededForOutputTime;
                }
                else if (ANTimeContextParser.IsFutureAmbiguous(outputTimeContext) && (!AmbiguousOutputTimeIsFuture.HasValue || AmbiguousOutputTimeIsFuture.Value))
                {
                    return LocalizedResources.FuturePiPointMightBeNeededForOutputTime;
                }

                return null;
            }
        }

        public ObservableCollection<string> VariableEntries
        {
            get
            {
                // Every read rebuilds the list from the rule's output variable display names, so
                // binding gets a new collection each time.
                this.ReloadVariables();
                return _variableEntries;
            }
        }

        public string VariableEntry
        {
            get
            {
                return _variableEntry;
            }
            set
            {
                // Setting the same value again does nothing and raises no notification.
                if (_variableEntry == value)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(value))
                {
                    OutputTimeOverride = ANTimeContextParser.FormVariableOutputTimeOverride(value);
                }
                else
                {
                    // An empty or null entry is stored without changing OutputTimeOverride and
                    // without notifying.
                    _variableEntry = value;
                    return;
                }

                // Stores the list's own spelling of a case-insensitive match: typing "result" when
                // the list holds "Result" stores "Result". With no match the entry becomes null,
                // while OutputTimeOverride keeps the value formed above.
                _variableEntry = this.VariableEntries.FirstOrDefault(a => a.Equals(value, StringComparison.InvariantCultureIgnoreCase));

                OnPropertyChanged("VariableEntry");
            }
        }

        /// <summary>
        /// Custom time type selectable visibility flag.
        /// </summary>
        public bool IsCustomTimeVisible
        {
            get
            {
                // True only when the analysis rule plug-in ID equals
                // AnalysisRuleIDs.PerformanceEquation; this also gates the dynamic option in
                // IsValidOutputTime.
                return _analysis.AnalysisRulePlugIn.ID == AnalysisRuleIDs.PerformanceEquation;
            }
        }

        /// <summary>
        /// Might create a future pipoint tooltip only applies when output time is future ambiguous
        /// </summary>
        public string OutputTimeOverrideInformationTooltip
        {
            get
            {
                ANTimeContext outputTimeContext = ANTimeContextParser.GetTimeContext(OutputTimeOverride);
                // Narrower than OutputTimeOverrideInformation: this tooltip appears only when the
                // service setting is known to be true.
                if (ANTimeContextParser.IsFutureAmbiguous(outputTimeContext) && (AmbiguousOutputTimeIsFuture.HasValue && AmbiguousOutputTimeIsFuture.Value))
                {
                    return LocalizedResources.FuturePiPointCreatingAmbiguousCase;
                }

                return null;
            }
        }

        public string AnalysisServiceVersionWarning
        {
            get
            {
                // _failedConnection is set when the service version could not be read, so the
                // override stays allowed but this warning is shown.
                if (IsOutputTimeOverrideAllowed && _failedConnection)
                {
                    return LocalizedResources.TT_AnalysisServiceLessThan2015;
                }

                return null;
            }
        }

        /// <summary>
        /// The array of tooltip values for each radiobutton
        /// </summary>
        public RadioButtonTooltip RadioBtnToolTip
        {
            get; set;
        }

        #endregion

        #region Private properties for properties given

        /// <summary>
        /// Getter for the time type as it exists in the analysis. Transient output time types are not saved as they are a result of setting up the window and will be overwritten when we save the window view model.
        /// </summary>
        internal ANTimeContext PersistedOutputTimeType
        {
            get
            {
                // A disallowed override on an editable analysis always reads as trigger time; a
                // read-only analysis still shows its stored type.
                if (!IsOutputTimeOverrideAllowed && !_analysis.IsReadOnly)
                {
                    return ANTimeContext.TriggerTime;
                }
                else if (ANTimeContextParser.IsExecutionTime(ANTimeContextParser.GetTimeContext(_analysis.OutputTimeOverride)))
                {
                    return ANTimeContext.ExecutionTime;
                }
                else if (ANTimeContextParser.IsDynamicTime(ANTimeContextParser.GetTimeContext(_analysis.OutputTimeOverride)))
                {
                    return ANTimeContext.Dynamic;
                }
                else if (!string.IsNullOrEmpty(_analysis.OutputTimeOverride))
                {
                    return ANTimeContext.ValidOtherTime;
                }

                return ANTimeContext.TriggerTime;
            }
        }

        /// <summary>
        /// Getter/Setter for the output time override. An empty string where execution time is selected and execution time string where the output time is null
        /// </summary>
        internal string PersistedOutputTimeOverride
        {
            get
            {
                // The text box never shows the execution time keyword: disallowed overrides and
                // stored execution time both read as empty.
                if (!IsOutputTimeOverrideAllowed)
                {
                    return string.Empty;
                }
                else if (ANTimeContextParser.IsExecutionTime(ANTimeContextParser.GetTimeContext(_analysis.OutputTimeOverride))
                        && ANTimeContextParser.IsExecutionTime(this.PersistedOutputTimeType))
                {
                    return string.Empty;
                }

                return _analysis.OutputTimeOverride;
            }

            set
            {
                // Writes to a read-only analysis are dropped silently.
                if (_analysis.IsReadOnly)
                {
                    return;
                }

                if (value == null || value.Length == 0)
                {
                    // If we are using execution time, the persisted value is the execution time string.
                    var outputTimeOverride = value;
                    // An empty value while execution time is selected is stored as the execution
                    // time keyword; otherwise null or empty is stored as given.
                    if (ANTimeContextParser.IsExecutionTime(this.CurrentOutputTimeType))
                    {
                        outputTimeOverride = ANTimeContextParser.ExecutionTime;
                    }

                    if (_analysis.OutputTimeOverride != outputTimeOverride)
                    {
                        _analysis.OutputTimeOverride = outputTimeOverride;
                    }
                }
                else
                {
                    // Surrounding whitespace is trimmed before storing, so "  abc " is stored as
                    // "abc"; the analysis is written only when the value changes.
                    string attempt = value.Trim();
                    if (_analysis.OutputTimeOverride != attempt)
                    {
                        _analysis.OutputTimeOverride = attempt;
                    }
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Update output time overrides and all output time override related properties
        /// </summary>
        /// <param name="updateFromCurrentViewModelToAnalysis">True if user updated the output time override UI or False if sycing to UI</param>        
        internal void UpdateOutputTimeRelatedProperties(bool updateFromCurrentViewModelToAnalysis = true)
        {
            if (updateFromCurrentViewModelToAnalysis)
            {
                //check in the analysis or template is allowed
                if (this.IsOutputTimeOverrideAllowed)
                {
                    this.PersistedOutputTimeOverride = this.OutputTimeOverride;
                }
            }
            else
            {
                //this is being updated when we need to sync with the UI
                this.CurrentOutputTimeType = this.PersistedOutputTimeType;
                this.OutputTimeOverride = this.PersistedOutputTimeOverride;
            }
        }

        internal void ReloadVariables()
        {
            _variableEntries = new ObservableCollection<string>(_analysis.AnalysisRule.GetVariableDefinitions().Outputs.Select(a => a.DisplayName));
        }

        internal void ReloadViewModel()
        {
            this.Reload();

            this.SaveOutputTimeOverrideAsPrevious();
            // Runs after the sync above; the ambiguous future setting keeps its earlier value
            // until the service configuration task completes.
            this.GetAmbiguousOutputTimeIsFuture().ContinueWith(taskResult => this.AmbiguousOutputTimeIsFuture = taskResult.Result);
        }

        internal bool IsValidOutputTime(ANTimeContext timeContext)
        {
            if (!ANTimeContextParser.IsDynamicTime(timeContext))
            {
                return true;
            }

            return this.IsCustomTimeVisible;
        }

        internal void RevertToPreviousOutputTimeOverride()
        {
            // Clears the stash so that a type change during revert does not bring back unsaved
            // typed text.
            _tempOutputTimeOverride = string.Empty;

            //if previous output time doesn't match current output time, set it to the previous
            if (this.CurrentOutputTimeType != _previousOutputTimeType)
            {
                this.CurrentOutputTimeType = _previousOutputTimeType;
                // Execution time is restored as its keyword, since the previous text snapshot
                // holds an empty string for it.
                if (ANTimeContextParser.IsExecutionTime(_previousOutputTimeType))
                {
                    this.PersistedOutputTimeOverride = ANTimeContextParser.ExecutionTime;
                }
                else
                {
                    this.PersistedOutputTimeOverride = OutputTimeOverride = _prevOutputTimeOverride;
                }
            }
            else
            {
                // Same option but edited text: restores both type and text from the snapshot.
                if (OutputTimeOverride != _prevOutputTimeOverride)
                {
                    this.CurrentOutputTimeType = _previousOutputTimeType;
                    this.PersistedOutputTimeOverride = OutputTimeOverride = _prevOutputTimeOverride;
                }
            }
        }

        internal void Reload()
        {
            bool turnitOff = false;
            _failedConnection = false;

            // Both flags start as allowed each time and are cleared by the checks below; tooltips
            // are reset to their defaults first.
            _isOutputTimeOverrideAllowed = true;
            _isOutputTimeOverrideAllowedFromVariable = true;
            RadioBtnToolTip[(int)ANTimeContext.TriggerTime] = LocalizedResources.TriggerTimeOverrideDescription;
            RadioBtnToolTip[(int)ANTimeContext.ExecutionTime] = LocalizedResources.ExecutionTimeOverrideDescription;
            RadioBtnToolTip[(int)ANTimeContext.ValidOtherTime] = LocalizedResources.RelativeToTimeOverrideDescription;
            RadioBtnToolTip[(int)ANTimeContext.Dynamic] = LocalizedResources.VariableTimeOverrideDescription;


            // Checked in order: permission, read-only, scalar output, then input mapped as output
            // outside Rollup. The first failure decides the reason, and its text replaces every
            // radio tooltip.
            ANValidationResult output_time_reason = _validator.SupportsOutputTimeOverride(_analysis.Database);
            if (!output_time_reason.HasPermission)
            {
                _isOutputTimeOverrideAllowed = false;
                this.SetRadioButtonsToolTip(output_time_reason.LocalizedReason);
            }
            else if (_analysis.IsReadOnly)
            {
                _isOutputTimeOverrideAllowed = false;
                this.SetRadioButtonsToolTip(_analysis.ReadOnlyReason);
            }
            else if (!_analysis.AnalysisVerifier.HasScalarOutput)
            {
                _isOutputTimeOverrideAllowed = false;
                this.SetRadioButtonsToolTip(LocalizedResources.E_TimeOverrideEnabledOnlyForScalar);
                // Only these last two reasons clear an existing stored override below; permission
                // and read-only reasons leave it in place.
                turnitOff = true;
            }
            else if (_analysis.AnalysisVerifier.AnalysisRule != null
                    && _analysis.AnalysisVerifier.AnalysisRule.PlugIn.ID != AnalysisRuleIDs.Rollup
                    && _analysis.AnalysisVerifier.HasAnyInputMappedAsOuput)
            {
                _isOutputTimeOverrideAllowed = false;
                this.SetRadioButtonsToolTip(LocalizedResources.CannotOverrideOutputTimeForIOCalculations);
                turnitOff = true;
            }

            if (!_validator.AnalysisServiceSupportsOutputTimeOverride(_analysis.Database))
            {
                // An unreadable version only flags a failed connection and keeps the override
                // allowed; a known version below Analysis2015 disallows it.
                ANServiceVersion? service_version = _analysis?.Database?.ServiceStatus?.ServiceVersion;

                if (!service_version.HasValue)
                {
                    _failedConnection = true;
                }
                else if (service_version.Value < ANServiceVersion.Analysis2015)
                {
                    _isOutputTimeOverrideAllowed = false;
                    this.SetRadioButtonsToolTip(LocalizedResources.TT_AnalysisServiceLessThan2015);
                }
            }
            else if (!_validator.AnalysisServiceSupportsOutputTimeOverrideFromVariable(_analysis.Database))
            {
                ANServiceVersion? service_version = _analysis?.Database?.ServiceStatus?.ServiceVersion;
                // A known version below Analysis2017R2 disables just the dynamic option and its
                // tooltip; an unknown version leaves it enabled.
                if (service_version.HasValue && service_version.Value < ANServiceVersion.Analysis2017R2)
                {
                    _isOutputTimeOverrideAllowedFromVariable = false;
                    RadioBtnToolTip[(int)ANTimeContext.Dynamic] = LocalizedResources.TT_AnalysisServiceLessThan2018;
                }
            }

            if (turnitOff && !string.IsNullOrEmpty(_analysis.OutputTimeOverride))
            {
                _analysis.OutputTimeOverride = string.Empty;
            }

            // Syncs the view from the analysis after any clearing above, then notifies all
            // dependent properties.
            UpdateOutputTimeRelatedProperties(false);

            OnPropertyChanged("IsOutputTimeOverrideAllowed");
            OnPropertyChanged("CurrentOutputTimeType");
            OnPropertyChanged("OutputTimeOverride");
            OnPropertyChanged("OutputTimeOverrideInformation");
            OnPropertyChanged("OutputTimeOverrideInformationTooltip");
            OnPropertyChanged("AnalysisServiceVersionWarning");
            OnPropertyChanged("VariableEntry");
        }

        private void SaveOutputTimeOverrideAsPrevious()
        {
            _tempOutputTimeOverride = string.Empty;
            // A null stored override is kept as empty, so revert comparisons treat null and empty
            // alike.
            _prevOutputTimeOverride = string.IsNullOrEmpty(this.PersistedOutputTimeOverride) ? string.Empty : this.PersistedOutputTimeOverride;
            _previousOutputTimeType = this.CurrentOutputTimeType;
        }

        internal class RadioButtonTooltip : ANNotifyPropertyChanged
        {

            string[] _toolTip;

            public RadioButtonTooltip(int count)
            {
                _toolTip = new String[count];
                for (int i = 0; i < _toolTip.Length; i++)
                {
                    _toolTip[i] = String.Empty;
                }
            }
            public string this[int index]
            {
                get
                {
                    return _toolTip[index];
                }
                set
                {
                    if (_toolTip[index] != value)
                    {
                        _toolTip[index] = value;
                        // "Item[]" is the name WPF bindings watch for indexer changes, so every
                        // bound tooltip slot refreshes.
                        OnPropertyChanged("Item[]");
                    }
                }
            }
        }
        #endregion: Private methods

        #region Get data from service

        async System.Threading.Tasks.Task<bool?> GetAmbiguousOutputTimeIsFuture()
        {
            // No provider or no configuration returns null, which OutputTimeOverrideInformation
            // treats as possibly future.
            if (_serviceConfigurationProvider == null)
            {
                return null;
            }

            var config = await _serviceConfigurationProvider.GetServiceConfigurationAsync();

            if (config == null)
            {
                return null;
            }

            return config.CalculationEngineParameters.CreateFuturePIPointsForAmbiguousOutputTimes;
        }

        private void SetRadioButtonsToolTip(string toolTipText)
        {
            // Writes the same reason into the slot of every ANTimeContext value, overwriting the
            // defaults set at the start of Reload.
            foreach (ANTimeContext context in Enum.GetValues(typeof(ANTimeContext)))
            {
                RadioBtnToolTip[(int)context] = toolTipText;
            }
        }
        #endregion: Get data from service
    }
}
