/*
 * Gives one analysis, or one analysis template, the runtime answers the UI shows. For an analysis,
 * a state-change listener keeps the effective status and the service's last state. It is
 * registered with the database's service status when that status supports analysis states. The
 * listener's property changes are passed on as this object's changes, and the error list is
 * rebuilt at the same time. Recalculation checks look at the service connection first and then at
 * the analysis's configuration. The template version returns fixed values and does nothing when
 * asked to update.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Runtime state of one analysis: its effective status from AF and the analysis service (kept
    /// by an ANAnalysisStateChangeListener that the service status polls), the service's errors,
    /// and its recalculations.
    /// </summary>
    internal class ANAnalysisRuntimeInformation : IANAnalysisRuntimeInformation
    {
        /// <summary>
        /// Returned until the first state arrives. This class never adds to it.
        /// </summary>
        private static readonly ANObservableCollection<string> ErrorsEmpty = new ANObservableCollection<string>();
        private readonly IANAnalysisViewable _analysis;
        private readonly ANAnalysisStateChangeListener _serviceStateChangeListener;
        private ANRecalculationStatusCollectionViewModel _recalculationStatusCollection;
        /// <summary>
        /// Null until LoadErrors first runs. After that the same instance is cleared and refilled,
        /// so bindings keep the same collection.
        /// </summary>
        private ANObservableCollection<string> _errors;

        internal ANAnalysisRuntimeInformation(IANAnalysisViewable analysis)
        {
            if (analysis == null)
            {
                throw new ArgumentNullException(nameof(analysis));
            }

            _analysis = analysis;
            // The listener is subscribed to before it is registered. If the service status is null
            // or does not support analysis states, no registration happens and the listener
            // changes only through the calls below.
            _serviceStateChangeListener = new ANAnalysisStateChangeListener(analysis);
            _serviceStateChangeListener.PropertyChanged += ServiceStateChangeListener_PropertyChanged;
            (ServiceStatus as IANServiceStatus<ANAnalysisState>)?.AddWeakStateChangedListener(_serviceStateChangeListener);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IANAnalysisViewable Analysis => _analysis;

        public ANRecalculationStatusCollectionViewModel RecalculationStatusCollection
        {
            get { return _recalculationStatusCollection ?? (_recalculationStatusCollection = new ANRecalculationStatusCollectionViewModel(_analysis)); }
        }

        public ANEffectiveRuntimeStatus EffectiveRuntimeStatus => _serviceStateChangeListener.EffectiveRuntimeStatus;

        public string StatusInServiceText => ANRuntimeStatusLogic.GetEffectiveStatusText(ANRuntimeStatusLogic.ForAnalysisStatusInService(_serviceStateChangeListener.StatusInService));

        public ANObservableCollection<string> Errors => _errors ?? ErrorsEmpty;

        public bool IsSuspended => _serviceStateChangeListener.IsSuspended;

        public ValidationResult CanRecalculateAnalysis
        {
            get
            {
                // A missing connection is reported before configuration errors. When the verifier
                // cannot execute, the reason is its first error formatted for the analysis.
                if (!IsConnected)
                {
                    return new ValidationResult(false, LocalizedResources.CannotConnectAnalysisService);
                }
                return _analysis.AnalysisVerifier.CanExecute
                    ? ValidationResult.ValidResult
                    : new ValidationResult(false, _analysis.AnalysisVerifier.GetFirstOrDefaultError().GetErrorString(_analysis.AFObject as AFAnalysis));
            }
        }

        public ValidationResult CanDisplayRecalculationStatus
        {
            get { return IsConnected ? ValidationResult.ValidResult : new ValidationResult(false, LocalizedResources.CannotConnectAnalysisService); }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the analysis's database is not an ANDatabase.
        /// </summary>
        private IANAnalysisServiceStatus ServiceStatus => ((ANDatabase)_analysis.Database).ServiceStatus;

        /// <summary>
        /// Comparing with true makes a null service status or a null connection status count as
        /// disconnected.
        /// </summary>
        private bool IsConnected => ServiceStatus?.ServiceConnectionStatus?.IsConnected == true;

        public void UpdateEffectiveStatus()
        {
            _serviceStateChangeListener.UpdateEffectiveStatus(IsConnected, true);
        }

        public void SetSuspended(bool suspended)
        {
            _serviceStateChangeListener.IsSuspended = suspended;
        }

        public void InvalidateAnalysisStatusInService()
        {
            _serviceStateChangeListener.InvalidateAnalysisStatusInService();
        }

        public void UpdateAnalysisState()
        {
            _serviceStateChangeListener.UpdateState(IsConnected);
        }

        private void ServiceStateChangeListener_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both cases rebuild the error list from the last state. A new service state raises
            // StatusInServiceText; a new effective status raises EffectiveRuntimeStatus. Other
            // property names are ignored.
            if (e.PropertyName == nameof(ANAnalysisStateChangeListener.LastStateFromService))
            {
                LoadErrors(_serviceStateChangeListener.LastStateFromService);
                OnPropertyChanged(nameof(StatusInServiceText));
            }
            else if (e.PropertyName == nameof(EffectiveRuntimeStatus))
            {
                LoadErrors(_serviceStateChangeListener.LastStateFromService);
                OnPropertyChanged(nameof(EffectiveRuntimeStatus));
            }
        }

        /// <summary>
        /// The service's error for the analysis is listed while its effective status is Error or Warning.
        /// </summary>
        private void LoadErrors(ANAnalysisState stateFromService)
        {
            // Example: a state carrying an error while the effective status is Warning lists one
            // entry. The same state under any other status leaves the list empty.
            if (_errors == null)
            {
                _errors = new ANObservableCollection<string>();
            }
            else
            {
                _errors.Clear();
            }

            var error = stateFromService?.AnalysisRuntimeStatus?.ErrorState;
            // The status is read from the listener at the time of the call, so an error is shown
            // only while the status counts it.
            if (error != null && (EffectiveRuntimeStatus == ANEffectiveRuntimeStatus.Error || EffectiveRuntimeStatus == ANEffectiveRuntimeStatus.Warning))
            {
                _errors.Add(_analysis.GetErrorString(error.ErrorList));
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// An analysis template never runs: no status in the service, no errors, no recalculation.
    /// </summary>
    internal class ANAnalysisRuntimeInformationForTemplate : IANAnalysisRuntimeInformation
    {
        /// <summary>
        /// Shared by all templates and never filled, since a template has no errors.
        /// </summary>
        private static readonly ANObservableCollection<string> ErrorsEmpty = new ANObservableCollection<string>();
        private readonly IANAnalysisViewable _analysis;
        private ANRecalculationStatusCollectionViewModel _recalculationStatusCollection;

        internal ANAnalysisRuntimeInformationForTemplate(IANAnalysisViewable analysisTemplate)
        {
            _analysis = analysisTemplate;
        }

        /// <summary>
        /// The accessors store nothing, so subscribers are never kept and no change is ever raised.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { }
            remove { }
        }

        public IANAnalysisViewable Analysis => _analysis;

        public ANRecalculationStatusCollectionViewModel RecalculationStatusCollection
        {
            get { return _recalculationStatusCollection ?? (_recalculationStatusCollection = new ANRecalculationStatusCollectionViewModel(_analysis)); }
        }

        /// <summary>
        /// A template has no effective status in the service.
        /// </summary>
        public ANEffectiveRuntimeStatus EffectiveRuntimeStatus => ANEffectiveRuntimeStatus.None;

        public string StatusInServiceText => string.Empty;

        public ANObservableCollection<string> Errors => ErrorsEmpty;

        public bool IsSuspended => false;

        /// <summary>
        /// Both recalculation checks are always unavailable for a template and give the same
        /// reason.
        /// </summary>
        public ValidationResult CanRecalculateAnalysis => new ValidationResult(false, LocalizedResources.N_GoToTemplate_NotSupportedForAnalysisTemplate);

        public ValidationResult CanDisplayRecalculationStatus => new ValidationResult(false, LocalizedResources.N_GoToTemplate_NotSupportedForAnalysisTemplate);

        /// <summary>
        /// Nothing to update: the values above never change.
        /// </summary>
        public void UpdateEffectiveStatus()
        {
        }

        public void SetSuspended(bool suspended)
        {
        }

        public void InvalidateAnalysisStatusInService()
        {
        }

        public void UpdateAnalysisState()
        {
        }
    }
}
