using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using System.Windows.Input;
using System.Windows.Media;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// UI layer representation of a notification contact template
    /// </summary>
    public class NotificationContactTemplateViewModel : ViewModelBase, ITreeNodeViewModel
    {
        private IPISystemExplorerContext _pseContext;
        private AFNotificationContactTemplate _nct;
        private ImageSource _icon;
        private string _cannotEditReason;

        /// <summary>
        /// Constructor for NotificationContactTemplateViewModel
        /// </summary>
        /// <param name="notificationContactTemplate">The notification contact template object instance to represent.</param>
        /// <param name="pseContext">The system explorer context.</param>
        public NotificationContactTemplateViewModel(AFNotificationContactTemplate notificationContactTemplate, IPISystemExplorerContext pseContext)
            : this(notificationContactTemplate)
        {
            // When the context is null, editing is permitted and the edit command does nothing.
            _pseContext = pseContext;
        }

        /// <summary>
        /// Constructor for NotificationContactTemplateViewModel
        /// </summary>
        /// <param name="notificationContactTemplate">The notification contact template object instance to represent.</param>
        public NotificationContactTemplateViewModel(AFNotificationContactTemplate notificationContactTemplate)
        {
            _nct = notificationContactTemplate;
            Info = new NotificationContactTemplateInfo(_nct);
            // IsInternal is captured once at construction and does not track later changes to the
            // template.
            IsInternal = _nct.IsInternal;
        }

        /// <summary>
        /// Name of the notification contact template
        /// </summary>
        public string Name
        {
            get { return _nct.Name; }
        }

        /// <summary>
        /// Icon representing the notification contact template
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                // The icon is cached on first use. Contact types other than the three handled here
                // leave it null, so it is looked up again on every read.
                if (_icon == null)
                {
                    switch (_nct.ContactType)
                    {
                        case AFNotificationContactType.Group:
                            _icon = ImageHelper.GroupIcon;
                            break;
                        case AFNotificationContactType.Escalation:
                            _icon = ImageHelper.EscalationIcon;
                            break;
                        case AFNotificationContactType.Individual:
                            // A missing delivery channel id falls back to an empty Guid.
                            _icon = ImageHelper.GetIndividualIcon(Info.DeliveryChannelPluginId.GetValueOrDefault());
                            break;
                    }
                }
                return _icon;
            }
        }

        /// <summary>
        /// Command to edit the notification contact
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                return new DelegateCommand(_ =>
                {

                    // Only attribute-based email contacts open an editor. For every other contact
                    // the command does nothing.
                    if (Info.IsAttributeBasedEmail)
                    {
                        _pseContext?.EventAggregator.RaiseEvent(new ShowDynamicEndpointEditor() { DynamicNotificationContactTemplate = this });
                    }
                });
            }
        }

        /// <summary>
        /// Return the address for the notification contact
        /// </summary>
        public string Address
        {
            get
            {
                return string.IsNullOrWhiteSpace(Info.Address) ? null : Info.Address;
            }
        }

        /// <summary>
        /// NotificationContactTemplate object
        /// </summary>
        public AFNotificationContactTemplate ContactTemplate
        {
            get
            {
                return _nct;
            }
        }

        /// <summary>
        /// PISE can edit the notification contact template
        /// </summary>
        public bool CanEdit
        {
            get
            {
                // Each read re-runs the security check and also refreshes the stored reason.
                return CanEditContactTemplate(out _cannotEditReason);
            }
        }

        /// <summary>
        /// A text description of why the context cannot be edited
        /// </summary>
        public string CannotEditReason
        {
            get
            {
                // Calling CanEdit first refreshes the reason before it is returned.
                return CanEdit ? null : _cannotEditReason;
            }
        }

        /// <summary>
        /// Is the context internal i.e. startup templates or documents folders
        /// </summary>
        public bool IsInternal { get; private set; }

        /// <summary>
        /// Access to the notification contact information
        /// </summary>
        public NotificationContactTemplateInfo Info { get; set; }

        private bool CanEditContactTemplate(out string cannotEditReason)
        {
            var res = _pseContext?.SecurityValidator.CanEdit<AFNotificationContactTemplate>(_nct);
            cannotEditReason = res?.LocalizedReason;

            // With no context or no result, the template counts as editable.
            return res?.HasPermission ?? true;
        }
    }
}
