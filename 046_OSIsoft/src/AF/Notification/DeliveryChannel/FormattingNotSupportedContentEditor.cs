/*
 * Shows a plugin content editor that contains only a message saying formatting is not supported,
 * docked to fill the whole editor, with nothing to apply or refresh.
 */
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AN.UI;

using UIResources = OSIsoft.AF.Notification.DeliveryChannel.UIResources;


namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public class FormattingNotSupportedContentEditor : PluginContentEditor
    {
        public FormattingNotSupportedContentEditor(AFNotificationContact contact)
        {
            UnsupportedVersionControl unsupportedVersionControl = new UnsupportedVersionControl(UIResources.E_FormattingNotSupported) { Dock = DockStyle.Fill };
            this.Controls.Add(unsupportedVersionControl);
        }

        /// <summary>
        /// With no editable fields, applying changes always reports success.
        /// </summary>
        public override bool ApplyChanges() { return true; }

        public override void RefreshContent()
        {
        }
    }
}
