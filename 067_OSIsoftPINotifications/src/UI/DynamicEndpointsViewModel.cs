using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Internal;
using OSIsoft.PINotifications.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A view model for DynamicEndpointsView.
    /// </summary>
    public class DynamicEndpointsViewModel : ViewModelBase, ITreeNodeViewModel
    {
        private IPISystemExplorerContext _pseContext;
        private PISystem _piSystem;
        private DynamicEndpointEditViewModel _creationViewModel;
        private DynamicEndpointLinkViewModel _linkViewModel;
        private IList<AFNotificationContactTemplate> _allNCTs;
        private DynamicEndpointViewState _viewState;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicEndpointsViewModel"/> class.
        /// </summary>
        /// <param name="pseContext">The current PI System Explorer context.</param>
        public DynamicEndpointsViewModel(IPISystemExplorerContext pseContext)
        {
            _pseContext = pseContext;
            _piSystem = pseContext.PISystem;

            // Get and sort all NCTs
            var ncts = _piSystem.NotificationContactTemplates;
            // The contact template list is sorted in place before it is kept, so the endpoint rows
            // below come out in that sorted order.
            ncts.Sort();
            _allNCTs = ncts;

            // Create edit viewmodel
            _creationViewModel = new DynamicEndpointEditViewModel(pseContext);

            // Create link viewmodel
            _linkViewModel = new DynamicEndpointLinkViewModel(pseContext);

            // Watch for show/hide editor messages and update view state
            _pseContext.EventAggregator.Subscribe<ShowDynamicEndpointEditor>(
                message => { ViewState = DynamicEndpointViewState.Edit; },
                ThreadOption.Default, ReferenceStrength.Strong);
            // Both subscriptions are strong references, so the aggregator keeps this view model
            // alive for as long as the aggregator lives.
            _pseContext.EventAggregator.Subscribe<HideDynamicEndpointEditor>(
                message => { ViewState = DynamicEndpointViewState.List; },
                ThreadOption.Default, ReferenceStrength.Strong);
        }

        /// <summary>
        /// Gets or sets the friendly name of the module.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the icon for the module.
        /// </summary>
        public ImageSource Icon { get; set; }

        /// <summary>
        /// Returns the current view state.
        /// </summary>
        public DynamicEndpointViewState ViewState
        {
            get { return _viewState; }
            private set
            {
                // Items is computed from ViewState, so a change of state must also raise Items, or
                // the bound list keeps showing the old mode.
                SetAndRaise(ref _viewState, value, "ViewState");
                OnPropertyChanged("Items");
            }
        }

        /// <summary>
        /// Returns a list of view models based on the current state.
        /// </summary>
        public ObservableCollection<object> Items
        {
            get
            {
                // A new collection is built on every read, so callers get a snapshot and adding to
                // it does nothing to the module.
                var viewModels = new ObservableCollection<object>();
                if (ViewState == DynamicEndpointViewState.List)
                {
                    // In list mode the link view model is always the first row, ahead of the
                    // endpoint rows.
                    viewModels.Add(_linkViewModel);
                    viewModels.AddRange(GetDynamicEndpointViewModels());
                }
                else
                {
                    viewModels.Add(_creationViewModel);
                }
                return new ObservableCollection<object>(viewModels);
            }
        }

        // Returns view models for existing endpoints that can be modified via this module
        private ObservableCollection<ITreeNodeViewModel> GetDynamicEndpointViewModels()
        {
            // An endpoint is listed only when it is a handler with no contact, uses the email
            // delivery channel, and takes its addresses from an attribute; a template missing any
            // of these is left out.
            return new ObservableCollection<ITreeNodeViewModel>(_allNCTs
                .Where(nct => nct.ContactType == AFNotificationContactType.Handler && nct.Contact == null)
                .Where(nct => nct.DeliveryChannelPlugIn != null && nct.DeliveryChannelPlugIn.ID == DeliveryChannelIDs.Email)
                .Where(nct => nct.IsAttributeBasedEmail())
                .Select(nct => new NotificationContactTemplateViewModel(nct, _pseContext)));
        }
    }
}
