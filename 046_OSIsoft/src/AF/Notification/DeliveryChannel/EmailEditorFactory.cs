/*
 * Makes editors for formatting email notifications, creating a new EmailMessageEditor on each
 * call.
 */
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    class EmailEditorFactory: IEditorFactory
    {
        public object GetEditor() => new EmailMessageEditor();
    }
}
