using System.Windows.Forms;
using System.Windows.Forms.Integration;
using OSIsoft.AN.UI;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// The e-mail format editor in the form the 2.8.5 configuration-manager API hands out: a
    /// Windows Forms delivery-format editor hosting the WPF editor.
    /// </summary>
    public class EmailMessageEditorAdapterControl : ANDeliveryFormatEditor
    {
        private readonly EmailMessageEditor _editor = new EmailMessageEditor();

        public EmailMessageEditorAdapterControl()
        {
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = _editor });
        }

        protected override void LoadFromDeliveryFormat(DeliveryFormat deliveryFormat, bool readOnly)
        {
            _editor.Load(deliveryFormat, null, null);
            _editor.ReadOnly = readOnly;
        }

        protected override void SaveToDeliveryFormat(DeliveryFormat deliveryFormat)
        {
            _editor.Save(deliveryFormat);
        }
    }
}
