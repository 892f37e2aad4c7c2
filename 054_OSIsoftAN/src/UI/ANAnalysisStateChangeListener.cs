using System;
using System.ComponentModel;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Listens to changes to an analysis's state in AF.
    /// Calculates the "Effective Status" for the analysis, taking into account whether it has been recalculated.
    /// </summary>
    internal class ANAnalysisStateChangeListener : INotifyPropertyChanged, IANAnalysisStateChangeListener
    {
        private readonly IANAnalysisViewable _analysis;
        private bool _isEffectiveStatusChanged;
        private ANEffectiveRuntimeStatus _lastEffectiveStatus;
        private AFStatus _lastAFStatus;
        private AnalysisStatusInService? _lastStatusInService;
        private bool _isStateFromServiceUpdated;
        private ANAnalysisState _lastStateFromService;
        private bool _currentServiceStatusInvalid;

        public ANAnalysisStateChangeListener(IANAnalysisViewable analysis)
        {
            _analysis = analysis;
            // No events are raised here because nothing can be subscribed during construction.
            UpdateEffectiveStatus(analysis.Database.IsConnectedToService, false);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ANEffectiveRuntimeStatus EffectiveRuntimeStatus => _lastEffectiveStatus;

        public AnalysisStatusInService? StatusInService => _lastStatusInService;

        public ANAnalysisState LastStateFromService => _lastStateFromService;

        public AFAnalysis AFAnalysis => _analysis.AFObject as AFAnalysis;

        Guid IANObjectStateChangeListener<ANAnalysisState>.ID => _analysis.ID;

        bool IANObjectStateChangeListener<ANAnalysisState>.IsAlive => !_analysis.AFObject.IsDeleted;

        IANBulkStatusQuery IBulkable<IANBulkStatusQuery>.BulkOperations => ANAnalysisStateChangeListenerBulkQuery.Instance;

        public bool IsSuspended { get; set; }

        /// <summary>
        /// Updates the analysis's state.
        /// </summary>
        public void UpdateState(bool isConnectedToService)
        {
            try
            {
                if (!isConnectedToService)
                {
                    // A pending invalidation is dropped on disconnect so it does not carry over to
                    // a later connection.
                    _currentServiceStatusInvalid = false;
                }

                // The connection flag is set on the recalculation statuses before the effective
                // status is recomputed from it.
                _analysis.RuntimeInformation.RecalculationStatusCollection.IsConnectedToService = isConnectedToService;

                UpdateEffectiveStatus(isConnectedToService, true);
            }
            catch (InvalidOperationException)
            {
                //Suppress - if the analysis fails to find the SE, the AFDatabase connection status notification is already propagated.
            }
        }

        /// <summary>
        /// Marks the <see cref="StatusInService"/> value invalid, but does not update the analysis status.
        /// Primarilly used when a bulk status query begins, this allows us to ignore the status in service (which may be relatively stale at that point),
        /// until the subsequent state update is returned
        /// </summary>
        public void InvalidateAnalysisStatusInService()
        {
            _currentServiceStatusInvalid = true;
        }

        public void UpdateEffectiveStatus(bool isConnectedToService, bool raiseEvents)
        {
            // While invalidated, the service status reads as Unknown. Otherwise it comes from the
            // last service report, or is null if no report has arrived yet.
            var analysisInService = _currentServiceStatusInvalid
                ? AnalysisStatusInService.None
                : ((_lastStateFromService != null)
                    ? _lastStateFromService.AnalysisRuntimeStatus.Status
                    : (AnalysisStatusInService?)null);

            if (analysisInService != _lastStatusInService)
            {
                _lastStatusInService = analysisInService;
                _isStateFromServiceUpdated = true;
            }

            // With no service connection, no in-service status is kept, even if an earlier report
            // supplied one.
            if((!isConnectedToService) && (_lastStatusInService.HasValue))
            {
                _lastStatusInService = null;
                _isStateFromServiceUpdated = true;
            }

            var analysisInAF = _analysis.Status;
            if (analysisInAF != _lastAFStatus)
            {
                _lastAFStatus = analysisInAF;
                _isEffectiveStatusChanged = true;
            }

            // The computed service status and the connection flag are passed separately, so the
            // null set above while disconnected does not feed into this call.
            var effectiveStatus = ANRuntimeStatusLogic.GetEffectiveStatus(analysisInAF, analysisInService, isConnectedToService, _analysis.HasNeverBeenCheckedIn);
            if (effectiveStatus != _lastEffectiveStatus)
            {
                _lastEffectiveStatus = effectiveStatus;
                _isEffectiveStatusChanged = true;
            }

            if (raiseEvents)
            {
                RaisePropertyChanges();
            }
        }

        bool IANObjectStateChangeListener<ANAnalysisState>.ObserveState(ANAnalysisState analysisState)
        {
            if (analysisState is null)
            {
                throw new ArgumentNullException(nameof(analysisState));
            }

            if (analysisState.ID != _analysis.ID)
            {
                throw new ArgumentException(@"Analysis ID for update does not match analysis ID");
            }

            // Only a report that differs from the last one marks the service state as updated.
            if (!analysisState.Equals(_lastStateFromService))
            {
                _lastStateFromService = analysisState;
                _isStateFromServiceUpdated = true;
            }

            // A fresh report replaces any stale status, so the invalidation from a bulk query ends
            // here.
            _currentServiceStatusInvalid = false;

            //Ensure Effective Status and In-Service status are updated.
            UpdateEffectiveStatus(true, false);

            // The change flags are cleared only when events are raised, so true here means a later
            // UpdateEffectiveStatus with raiseEvents still owes the notifications.
            return _isEffectiveStatusChanged || _isStateFromServiceUpdated;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        //Interleave changes to improve usefulness of data binding
        private void RaisePropertyChanges()
        {
            if (_isEffectiveStatusChanged)
            {
                // Each flag is reset before its event is raised, so a handler that triggers
                // another update can set it again.
                _isEffectiveStatusChanged = false;
                OnPropertyChanged(nameof(EffectiveRuntimeStatus));
            }

            if (_isStateFromServiceUpdated)
            {
                _isStateFromServiceUpdated = false;
                OnPropertyChanged(nameof(LastStateFromService));
            }
        }
    }
}
