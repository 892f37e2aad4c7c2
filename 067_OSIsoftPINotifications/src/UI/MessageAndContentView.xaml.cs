/*
 * Forwards insert-content requests raised by NotificationContentControl to whatever editor the
 * hosted MessageView currently shows, and ignores them when the container holds no MessageView. A
 * legacy editor type is called directly; any other editor is reached through a duck-typed
 * IInsertContent wrapper.
 */
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.DuckTypes;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for MessageAndContentView.xaml
    /// </summary>
    public partial class MessageAndContentView : UserControl
    {
        public MessageAndContentView()
        {
            InitializeComponent();
        }

        private void NotificationContentControl_InsertContent(object sender, InsertContentEventArgs e)
        {
            MessageView messageView = MessageViewContainer.HostedControl as MessageView;

            if (messageView == null)
            {
                return;
            }

            // The legacy editor is tested first, so it gets its own InsertContent call and is
            // never wrapped by DuckType.
            if (HandleLegacyEditor(messageView.editorContentControl.Content, e))
	        {
                return;
	        }

            // Any other editor is adapted to IInsertContent by DuckType; the event's Id, Name,
            // DisplayName and Property are copied into ContentData unchanged.
            IInsertContent content = DuckType.Create<IInsertContent>(messageView.editorContentControl.Content);
            ContentData data = new ContentData() { Id = e.Id, Name = e.Name, DisplayName = e.DisplayName, Property = e.Property };
            content.InsertContent(data);
        }

        private bool HandleLegacyEditor(object control, InsertContentEventArgs e)
        {
            ANWPFDeliveryFormatEditor2 editor = control as ANWPFDeliveryFormatEditor2;
            if (editor == null)
            {
                return false;
            }

            ContentData data = new ContentData() { Id = e.Id, Name = e.Name, DisplayName = e.DisplayName, Property = e.Property };
            editor.InsertContent(data);
            return true;
        }
    }
}
