using System;
using System.ComponentModel;
using System.Globalization;
using OSIsoft.AN.Service;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// View model for ANAnalysesForTargetToolbar.
    /// </summary>
    internal class ANAnalysesForTargetViewModel : INotifyPropertyChanged
    {
        private readonly IANAnalysisServiceStatus _serviceStatus;

        private IANServiceConnectionInfo _connectionInfo;

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceStatus">The service status</param>
        /// <param name="analysesViewModel">The AnalysesViewModel</param>
        /// <param name="overlayViewModel">The OverlayViewModel</param>
        public ANAnalysesForTargetViewModel(IANAnalysisServiceStatus serviceStatus, ANAnalysesViewModel analysesViewModel, ANOverlayViewModel overlayViewModel)
        {
            AnalysesViewModel = analysesViewModel;
            AnalysesViewModel.Analyses.PropertyChanged += Analyses_PropertyChanged;
            AnalysesViewModel.PropertyChanged += AnalysesViewModel_PropertyChanged;

            OverlayViewModel = overlayViewModel;

            _serviceStatus = serviceStatus;
            // Take the current status now so ConnectionStatus and ConnectionDetailMessage have a
            // value before the first update event.
            _connectionInfo = _serviceStatus.ServiceConnectionStatus;
            _serviceStatus.ServiceConnectionStatusUpdated += ServiceStatus_ServiceConnectionStatusChanged;
        }

        /// <summary>Gets the AN Analysis service status.</summary>
        public IANAnalysisServiceStatus ServiceStatus { get { return _serviceStatus; } }

        /// <summary>
        /// The analyses viewmodel.
        /// </summary>
        public ANAnalysesViewModel AnalysesViewModel { get; private set; }

        /// <summary>
        /// The overlay viewmodel.
        /// </summary>
        public ANOverlayViewModel OverlayViewModel { get; private set; }

        /// <summary>
        /// The connection status of the AN Analysis service.
        /// </summary>
        public ANServiceConnectionStatus ConnectionStatus { get { return _connectionInfo.ConnectionStatus; } }

        /// <summary>
        /// String that indicates the connection status of the AN Analysis service.
        /// </summary>
        public string ConnectionDetailMessage
        {
            get
            {
                string host = String.Empty;

                // With no service URI the message is still formatted, with an empty host.
                if (_serviceStatus.ServiceUri != null)
                    host = _serviceStatus.ServiceUri.Host;

                return String.Format(CultureInfo.CurrentCulture, LocalizedResources.P_StatusUpdatedAt, host, _connectionInfo.StatusSince);
            }
        }

        /// <summary>
        /// Whether the analyses list or the overlay should be shown.
        /// </summary>
        public object ContentViewModel
        {
            get
            {
                // The list is shown only when creation is supported and analyses are loading or
                // present; otherwise the overlay is shown, even if analyses exist. For example,
                // creation supported with zero analyses and not loading gives the overlay, while
                // loading gives the list.
                if (OverlayViewModel.IsCreationSupported && ((AnalysesViewModel.Analyses.IsLoading || (AnalysesViewModel.Analyses.Count != 0))))
                {
                    return AnalysesViewModel;
                }

                return OverlayViewModel;
            }
        }

        private void Analyses_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null property name means every property changed, so the content choice is
            // re-evaluated then too.
            if (e.PropertyName == null || e.PropertyName == "IsLoading" || e.PropertyName == "Count")
                OnPropertyChanged("ContentViewModel");
        }

        private void AnalysesViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The null-conditional tolerates null event args. The nested SelectedAnalysis change
            // is re-raised under the same name.
            if (e?.PropertyName == "SelectedAnalysis")
                OnPropertyChanged("SelectedAnalysis");
        }

        private void ServiceStatus_ServiceConnectionStatusChanged(object sender, ANServiceConnectionStatusUpdatedEventArgs e)
        {
            // Both properties read _connectionInfo, so both are raised after it is replaced.
            _connectionInfo = e.ConnectionInfo;

            OnPropertyChanged("ConnectionStatus");
            OnPropertyChanged("ConnectionDetailMessage");
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
