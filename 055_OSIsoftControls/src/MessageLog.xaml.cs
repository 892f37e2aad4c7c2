using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OSIsoft.PI.Net;

namespace OSIsoft.Controls
{
    /// <summary>
    /// One message log: the messages in a list, one a row; a double-click shows the message's
    /// details, where the up and down buttons step through the list.
    /// </summary>
    public partial class MessageLog : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageLog"/> class.
        /// </summary>
        public MessageLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the messages, such as those PIMessage.GetMessages returns, in the list.
        /// </summary>
        /// <param name="messages">The messages to show.</param>
        public void DisplayMessages(ObservableCollection<MessageEntry> messages)
        {
            this.listViewMessages.ItemsSource = messages;
        }

        private void listViewMessages_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MessageEntry selected = this.listViewMessages.SelectedItem as MessageEntry;
            if (selected == null)
            {
                return;
            }

            MessageDetailsDialog dialog = new MessageDetailsDialog()
            {
                Owner = Window.GetWindow(this),
                Message = selected,
            };
            dialog.Previous += (s, args) => dialog.Message = this.Step(-1);
            dialog.Next += (s, args) => dialog.Message = this.Step(1);
            dialog.ShowDialog();
        }

        /// <summary>
        /// Moves the selection by one row, staying on the first or last row at the ends, and
        /// returns the selected message.
        /// </summary>
        private MessageEntry Step(int direction)
        {
            int index = this.listViewMessages.SelectedIndex + direction;
            if (index >= 0 && index < this.listViewMessages.Items.Count)
            {
                this.listViewMessages.SelectedIndex = index;
                this.listViewMessages.ScrollIntoView(this.listViewMessages.SelectedItem);
            }
            return this.listViewMessages.SelectedItem as MessageEntry;
        }
    }
}
