/*
 * Backs the trigger window by creating the criteria view model and the options container only when
 * each is first read, then caching both for the same rule and context. It also listens on the
 * context's event aggregator for HidingOnModalOverlay messages and passes a hide on to the
 * criteria view model only when the message names this instance.
 */
using NotificationsTriggerCriteriaUC;
using NotificationsTriggerOptionsUC;
using System;
using System.Windows;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// ViewModel for TriggerWindow
    /// </summary>
    public class TriggerWindowViewModel : ITriggerWindowViewModel
    {
        private IPISystemExplorerContext _pseContext;
        private INotificationRule _notification;
        private TriggerCriteriaViewModel _triggerCriteriaViewModel;
        /// <summary>
        /// Both child view models stay null until their property is first read.
        /// </summary>
        private TriggerOptionsContainerViewModel _triggerOptionsContainerViewModel;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pseContext">PISystemExplorer context</param>
        /// <param name="notification">notification to display properties for</param>
        public TriggerWindowViewModel(IPISystemExplorerContext pseContext, INotificationRule notification)
        {
            if (pseContext == null)
                throw new ArgumentNullException(nameof(pseContext));
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));
            _pseContext = pseContext;
            _notification = notification;
            // The subscription is made in the constructor, so a message can arrive before either
            // child view model has been requested.
            _pseContext.EventAggregator.Subscribe<HidingOnModalOverlay>(HandleHidingFromOverlay, ThreadOption.Default, ReferenceStrength.Weak);
        }

        /// <summary>
        /// Gets Notification Criteria user control for TriggerWindow
        /// </summary>
        public TriggerCriteriaViewModel TriggerCriteriaViewModel 
        {
            get 
            {
                // Built on the first read and reused afterwards; the options container property
                // below follows the same pattern.
                if(this._triggerCriteriaViewModel == null)
                {
                    this._triggerCriteriaViewModel = new TriggerCriteriaViewModel(_pseContext, _notification);
                }
                return this._triggerCriteriaViewModel; 
            }
        }

        /// <summary>
        /// Gets Notification Options container Userwindow
        /// </summary>
        public TriggerOptionsContainerViewModel TriggerOptionsContainerViewModel 
        { 
            get
            {
                if(this._triggerOptionsContainerViewModel == null)
                {
                    this._triggerOptionsContainerViewModel = new TriggerOptionsContainerViewModel(_pseContext, _notification);
                }
                return this._triggerOptionsContainerViewModel;
            }
        }

        private void HandleHidingFromOverlay(HidingOnModalOverlay message)
        {
            // The object cast forces a reference comparison, so only a message that names this
            // exact window is handled. Reading TriggerCriteriaViewModel here creates the criteria
            // view model if it does not exist yet.
            if ((object)this == message.ViewModel && this.TriggerCriteriaViewModel != null)
            {
                this.TriggerCriteriaViewModel.HandleHidingFromOverlay();
            }
        }
    }
}
