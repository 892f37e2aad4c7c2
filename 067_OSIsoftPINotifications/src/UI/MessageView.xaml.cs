/*
 * Code-behind for the message view; MessageAndContentView reads its editorContentControl to find
 * the active editor.
 */
using System.Windows.Controls;
using System.Windows;
using OSIsoft.PINotifications.Client;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for MessageView.xaml
    /// </summary>
    public partial class MessageView : UserControl
    {
        public MessageView()
        {
            InitializeComponent();         
        }
    }
}
