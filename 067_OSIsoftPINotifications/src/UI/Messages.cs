using System;

namespace OSIsoft.PINotifications.UI
{
    // Messages sent through the IEventAggregator of the notification views (EventAggregatorManager):
    // the publisher creates one, raises it, and with the dialog messages reads back what the handler filled in.

    /// <summary>Opens the dynamic endpoint editor (for the given endpoint, or for a new one when null).</summary>
    public class ShowDynamicEndpointEditor
    {
        public NotificationContactTemplateViewModel DynamicNotificationContactTemplate { get; set; }
    }

    /// <summary>Closes the dynamic endpoint editor; the contacts tree selects the named endpoint.</summary>
    public class HideDynamicEndpointEditor
    {
        public string SelectedDynamicEndpointName { get; set; }
    }

    /// <summary>Switches the event frame content objects between editing and showing the example.</summary>
    public class ChangeIsEditingContentEventFrame
    {
        public bool IsEditing { get; set; }
    }

    /// <summary>The event frame (or event frame template) whose values the content shows as an example.</summary>
    public class SetContentExampleEventFrame
    {
        public EventFrameViewModel EventFrame { get; set; }
    }

    /// <summary>Asks the dialog helper to pick an event frame; the handler fills in EventFrame.</summary>
    public class ShowSelectEventFrameDialog
    {
        public string TemplateConstraint { get; set; }

        public EventFrameViewModel EventFrame { get; set; }
    }

    /// <summary>Shows the audit trail of an object.</summary>
    public class ShowAuditTrailDialog
    {
        public IANObject AuditTarget { get; set; }
    }

    /// <summary>Shows a view in a window of its own; a modal one gives back the dialog result.</summary>
    public class ShowViewInNewWindow
    {
        public object WindowContent { get; set; }

        public string Title { get; set; }

        public bool ShowModal { get; set; }

        public bool? Result { get; set; }
    }

    /// <summary>The modal overlay hides the view of the given view model.</summary>
    public class HidingOnModalOverlay
    {
        public object ViewModel { get; set; }
    }

    /// <summary>Asks the service status monitor to refresh the status of a notification rule.</summary>
    public class NotificationRuleStatusRequest
    {
        public object NotificationRule { get; set; }
    }

    /// <summary>Opens a message format of a notification rule for editing.</summary>
    public class EditSelectedFormat
    {
        public MessageFormatViewModel SelectedFormat { get; set; }

        public Guid OwnerNotificationRuleId { get; set; }
    }

    /// <summary>An AF object (a target) changed on the server; IsSubObjectChanged when the change was to one of its sub-objects.</summary>
    public class ObjectChanged
    {
        public Guid Id { get; set; }

        public OSIsoft.AF.AFChangeAction Action { get; set; }

        public bool IsSubObjectChanged { get; set; }
    }
}
