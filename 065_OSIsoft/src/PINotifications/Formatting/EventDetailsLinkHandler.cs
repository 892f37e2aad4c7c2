using System;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Event Details Link Handler.
    /// </summary>
    [ContentPropertyHandler("{A2B13347-444A-44C1-9792-0E0EB56F336F}")]
    public class EventDetailsLinkHandler : ContentHandler<EventFrameProperties>
    {
        /// <inheritdoc />
        public override object GetResult(EventFrameProperties property, string contentName)
        {
            // In Outlook Plugin Mode we will not be able to access a Notifcation Occurance to replace this Hyperlink.
            // In this case a static URL is generated. This will only be used by Notifications Admins to verify settings.
            if (Provider is GlobalDummyContentObjectProvider)
            {
                return new ContentLink
                {
                    Link = LocalizedResources.N_EventDetailsHyperlink, // Will be clickable in outlook
                    DisplayName = LocalizedResources.N_EventDetailsHyperlink,
                };
            }

            ContentEventFrame eventFrame = Provider.GetEventFrame();
            // The web page address comes from configuration on every call; null and empty both
            // become the insertion error text below.
            string coresightURL = ConfigStore.GetCoresightServerURL();

            // If unable to retrieve the Coresight server URL this will inserted into Notifications
            // as a Content Insertion Error
            if (string.IsNullOrEmpty(coresightURL))
            {
                return LocalizedResources.N_ErrorInsertingContent;
            }

            // Server name and event id are URI-escaped so spaces or symbols in a system name keep
            // the query string valid, e.g. "My PI" becomes "My%20PI".
            string url = $"{coresightURL}/#/EventDetails?server={Uri.EscapeDataString(Provider.GetSystem().Name)}&eventid={Uri.EscapeDataString(eventFrame.Id.ToString())}";
            return new ContentLink
            {
                Link = url,
                DisplayName = LocalizedResources.N_EventDetailsHyperlink,
            };
        }
    }
}
