using System.Windows.Forms;
using System.Windows.Forms.Integration;
using OSIsoft.AF.Notification;
using OSIsoft.AN.Notification;
using OSIsoft.AN.UI;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// The web-service format editor in the form the 2.8.5 configuration-manager API hands out: a
    /// Windows Forms delivery-format editor hosting the WPF editor.
    /// </summary>
    public class WebServiceEditorAdapterControl : ANDeliveryFormatEditor
    {
        private readonly WebServiceFormatEditor _editor = new WebServiceFormatEditor();

        public WebServiceEditorAdapterControl()
        {
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = _editor });
        }

        protected override void LoadFromDeliveryFormat(DeliveryFormat deliveryFormat, bool readOnly)
        {
            _editor.ReadOnly = readOnly;
            _editor.Load(deliveryFormat, GetContext(deliveryFormat, readOnly), null);
        }

        protected override void SaveToDeliveryFormat(DeliveryFormat deliveryFormat)
        {
            _editor.Save(deliveryFormat);
        }

        /// <summary>
        /// The context of the format's owner: its notification rule or rule template, else the
        /// system-wide formats.
        /// </summary>
        internal static IMessageFormatContext GetContext(DeliveryFormat deliveryFormat, bool readOnly)
        {
            if (deliveryFormat.Owner is AFNotificationRule rule)
                return new NotificationRuleFormatContext(rule, readOnly);
            if (deliveryFormat.Owner is AFNotificationRuleTemplate template)
                return new NotificationRuleFormatContext(template, readOnly);
            return new GlobalMessageFormatContext(deliveryFormat.PISystem);
        }
    }
}
