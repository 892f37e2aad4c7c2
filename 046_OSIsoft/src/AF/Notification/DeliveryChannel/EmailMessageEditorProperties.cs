using NLog;
using OSIsoft.AF;
using OSIsoft.PINotifications.Formatting.UI;
using System.Net.Mail;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// A single shared instance, so UserEnteredToEmail set by one editor stays visible to later
    /// ones until it is overwritten.
    /// </summary>
    internal sealed class EmailMessageEditorProperties
    {
        private EmailMessageEditorProperties() { }

        static readonly EmailMessageEditorProperties _Instance = new EmailMessageEditorProperties();
        public static EmailMessageEditorProperties Instance
        {
            get
            {
                return _Instance;
            }
        }

        /// <summary>
        /// Used to store the contact email that we had entered in the ..
        /// ..To text box if the Outlook object is not available. This is 
        /// used to support legacy Email plugins that might have stored 
        /// the email address against the Contact.
        /// </summary>
        public string UserEnteredToEmail { get; set; }
    }

}
