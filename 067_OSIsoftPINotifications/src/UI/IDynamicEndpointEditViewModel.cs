using System.Collections.Generic;
using System.Windows.Input;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interface to the DynamicEndpointEdit viewModel
    /// </summary>
    public interface IDynamicEndpointEditViewModel
    {
        /// <summary>
        /// element attributes
        /// </summary>
        IReadOnlyList<AttributeViewModel> Attributes { get; }

        /// <summary>
        /// the selected attribute
        /// </summary>
        AttributeViewModel SelectedAttribute { get; }

        /// <summary>
        /// true if the attribute is set
        /// </summary>
        bool IsAttributeSet { get; }

        /// <summary>
        /// The attribute name saved in edit mode
        /// </summary>
        string SavedAttributeName { get; }

        /// <summary>
        /// Notification Contact Template View Model
        /// </summary>
        NotificationContactTemplateViewModel NotificationContactTemplateInEdit { get; }
        
        /// <summary>
        /// if true show controls in EditMode
        /// </summary>
        bool IsEditMode { get; }


        /// <summary>
        /// the Dynamic Endpoints to edit
        /// </summary>
        IList<AFNotificationContactTemplate> NotificationContactTemplates { get; }

        /// <summary>
        /// dynamic Endpoint Name
        /// </summary>
        string DynamicEndpointName { get; }

        /// <summary>
        /// the Create New Dynamic Endpoint Command 
        /// </summary>
        ICommand CreateNewDynamicEndpointCommand { get; }

        /// <summary>
        /// the edit dynamic endpoint command
        /// </summary>
        ICommand EditDynamicEndpointCommand { get; }

        /// <summary>
        /// the cancel command
        /// </summary>
        ICommand CancelCommand { get; }
    }
}
