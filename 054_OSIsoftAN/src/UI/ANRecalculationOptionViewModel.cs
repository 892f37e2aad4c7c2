/*
 * View model behind the auto-recalculation option of an analysis or analysis template. Reload
 * copies the persisted flag into CanRecalculate and decides whether the option is editable by
 * checking permission, read-only state, template origin, event-frame outputs and the analysis
 * service version. Save writes the flag back only when editable. Whether the service has the
 * feature switched off is fetched asynchronously through the configuration provider, either by
 * ReloadViewModel or on the first read of RecalculationOptionText while recalculation is on. The
 * answer comes back later through property-change notifications.
 */
namespace OSIsoft.AN.UI
{
    using System;
    using System.Threading.Tasks;
    using OSIsoft.AN.Library;
    using OSIsoft.AN.WCF;

    internal class ANRecalculationOptionViewModel : ANNotifyPropertyChanged
    {
        private readonly IANAnalysisConfigurable _analysisOrTemplate;
        private readonly IANServiceConfigurationProvider _serviceConfigurationProvider;
        private readonly IANConfigurationValidator _validator;

        private bool _canRecalculate;
        private bool _failedConnection;
        /// <summary>
        /// Null means the service setting has not been fetched yet; true means the service reported
        /// the feature as disabled.
        /// </summary>
        private bool? _autoRecalculationFeatureDisabled;

        public ANRecalculationOptionViewModel(IANAnalysisConfigurable analysisOrTemplate, IANServiceConfigurationProvider configurationProvider, IANConfigurationValidator validator)
        {
            Validate.NotNull(analysisOrTemplate, nameof(analysisOrTemplate));
            Validate.NotNull(configurationProvider, nameof(configurationProvider));
            Validate.NotNull(validator, nameof(validator));

            this._analysisOrTemplate = analysisOrTemplate;
            this._serviceConfigurationProvider = configurationProvider;
            this._validator = validator;
            // Only Reload runs here, so the service setting stays unknown until ReloadViewModel or
            // RecalculationOptionText fetches it.
            Reload();
        }

        public bool CanEdit { get; private set; }

        public string ReadOnlyReason { get; private set; }

        public string AnalysisServiceVersionWarning
        {
            get
            {
                // Shown only when the option is editable and Reload could not read the service
                // version.
                if (!CanEdit || !_failedConnection)
                {
                    return null;
                }

                return LocalizedResources.InvalidAnalysisServiceVersionForAutoRecalculation;
            }
        }

        public bool CanRecalculate
        {
            get
            {
                return _canRecalculate;
            }

            set
            {
                if (_canRecalculate != value)
                {
                    _canRecalculate = value;
                    // The three texts below are derived from CanRecalculate, so each is
                    // re-announced whenever it changes.
                    OnPropertyChanged(nameof(CanRecalculate));
                    OnPropertyChanged(nameof(AutoRecalculationInformation));
                    OnPropertyChanged(nameof(AutoRecalculationFeatureDisabledWarning));
                    OnPropertyChanged(nameof(RecalculationOptionText));
                }
            }
        }

        public string AutoRecalculationInformation
        {
            get
            {
                if (!CanRecalculate)
                {
                    return null;
                }

                return LocalizedResources.AutoRecalculationInformationText;
            }
        }

        public string RecalculationOptionText
        {
            get
            {
                if (CanRecalculate)
                {
                    if (_autoRecalculationFeatureDisabled != null)
                    {
                        if (_autoRecalculationFeatureDisabled.Value)
                        {
                            return LocalizedResources.AutoRecalculationOptionFeatureDisabledText;
                        }
                        else
                        {
                            return LocalizedResources.AutoRecalculationOptionEnabledText;
                        }
                    }
                    else
                    {
                        // While the setting is unknown, each read starts a fetch and shows the
                        // enabled text in the meantime; the continuation raises a change for this
                        // property so bindings read it again.
                        UpdateServiceConfiguration();
                        return LocalizedResources.AutoRecalculationOptionEnabledText;
                    }
                }

                return null;
            }
        }

        public string AutoRecalculationFeatureDisabledWarning
        {
            get
            {
                // Needs the setting to be known, the feature disabled and recalculation checked;
                // an unknown setting never shows the warning.
                if (_autoRecalculationFeatureDisabled != null && _autoRecalculationFeatureDisabled.Value && CanRecalculate)
                {
                    return LocalizedResources.AutoRecalculationFeatureDisabledWarning;
                }

                return null;
            }
        }

        private bool CanRecalculatePersisted
        {
            get
            {
                return _analysisOrTemplate.IsAutoRecalculationEnabled;
            }

            set
            {
                _analysisOrTemplate.IsAutoRecalculationEnabled = value;
            }
        }

        public void Save()
        {
            if (CanEdit)
            {
                // When not editable, the persisted flag is left untouched even if CanRecalculate
                // was changed.
                CanRecalculatePersisted = CanRecalculate;
            }
        }

        public void ReloadViewModel()
        {
            // Unlike Reload alone, this also refreshes the service setting, so a change on the
            // service side is picked up.
            Reload();
            UpdateServiceConfiguration();
        }

        public void Reload()
        {
            // Cleared first so a failure from an earlier reload does not leave the version warning
            // showing.
            _failedConnection = false;
            // Goes through the property setter, so the dependent texts are re-announced if the
            // persisted value differs.
            CanRecalculate = CanRecalculatePersisted;

            // The first matching condition wins; for example, a read-only analysis in a database
            // without permission shows the permission reason, not the read-only one.
            var canRecalculateResult = _validator.SupportsAutoRecalculation(_analysisOrTemplate.Database);
            if (!canRecalculateResult.HasPermission)
            {
                CanEdit = false;
                ReadOnlyReason = canRecalculateResult.LocalizedReason;
            }
            else if (_analysisOrTemplate.IsReadOnly)
            {
                CanEdit = false;
                ReadOnlyReason = _analysisOrTemplate.ReadOnlyReason;
            }
            else if (_analysisOrTemplate.IsFromTemplate)
            {
                CanEdit = false;
                ReadOnlyReason = LocalizedResources.CanNotEditRecalculationOptionAtAnalysisLevel;
            }
            else if (_analysisOrTemplate.AnalysisVerifier?.HasEventFrameOutput ?? false)
            {
                CanEdit = false;
                ReadOnlyReason = LocalizedResources.AutoRecalculationNotSupportedForEFOutputs;
            }
            else
            {
                CanEdit = true;
                // When editable, ReadOnlyReason carries tooltip text rather than a reason.
                ReadOnlyReason = LocalizedResources.AutoRecalculationTooltipText;
            }

            // Runs after the chain above and can turn an editable option read-only. An unknown
            // service version only sets _failedConnection and leaves CanEdit as it is; a known
            // version at or above Analysis2014R2 changes nothing.
            if (!_validator.AnalysisServiceSupportsAutoRecaculation(_analysisOrTemplate.Database))
            {
                var analysisServiceVersion = _analysisOrTemplate?.Database?.ServiceStatus?.ServiceVersion;
                if (analysisServiceVersion == null)
                {
                    _failedConnection = true;
                }
                else if (analysisServiceVersion < Service.ANServiceVersion.Analysis2014R2)
                {
                    CanEdit = false;
                    ReadOnlyReason = LocalizedResources.InvalidAnalysisServiceVersionForAutoRecalculation;
                }
            }

            // CanEdit and ReadOnlyReason have plain private setters, so their changes are
            // announced here once, after all checks.
            OnPropertyChanged(nameof(CanEdit));
            OnPropertyChanged(nameof(ReadOnlyReason));
            OnPropertyChanged(nameof(AnalysisServiceVersionWarning));
        }

        private async Task<bool?> GetAnalysisServiceAutoRecalculationSetting()
        {
            var config = await _serviceConfigurationProvider.GetServiceConfigurationAsync();
            // A null configuration becomes null here, which UpdateServiceConfiguration treats as
            // enabled.
            if (config == null)
            {
                return null;
            }

            return config.CalculationEngineParameters.AutoRecalculationEnabled;
        }

        private void UpdateServiceConfiguration()
        {
            // The task is not awaited, so callers return before the setting is known; the
            // continuation updates the field and raises the notifications.
            GetAnalysisServiceAutoRecalculationSetting().ContinueWith((taskResult) =>
            {
                if (taskResult.Status == TaskStatus.RanToCompletion)
                {
                    // No configuration counts as enabled; if the service returns false,
                    // featureEnabled is false, the field becomes true, and the warning appears
                    // while CanRecalculate is true.
                    bool? featureEnabled = taskResult.Result ?? true;
                    _autoRecalculationFeatureDisabled = !featureEnabled;
                }
                else
                {
                    // A faulted or canceled fetch also counts as not disabled, so errors never
                    // show the disabled warning.
                    _autoRecalculationFeatureDisabled = false;
                }

                OnPropertyChanged(nameof(AutoRecalculationFeatureDisabledWarning));
                OnPropertyChanged(nameof(RecalculationOptionText));
            });
        }
    }
}
