using System.Windows;
using System.Windows.Controls;
using OSIsoft.PI.Net;

namespace OSIsoft.Controls
{
    /// <summary>
    /// Dialog that used to display the message details (using the message details 
    /// control).
    /// </summary>
    public partial class MessageDetailsDialog : Window
    {
        /// <summary>
        /// Register the 'Next' event
        /// </summary>
        public static readonly RoutedEvent NextEvent =
            EventManager.RegisterRoutedEvent("Next", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(MessageDetailsDialog));

        /// <summary>
        /// Register the 'Previous' event
        /// </summary>
        public static readonly RoutedEvent PreviousEvent =
            EventManager.RegisterRoutedEvent("Previous", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(MessageDetailsDialog));

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDetailsDialog"/> class.
        /// </summary>
        public MessageDetailsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the message to view.
        /// </summary>
        /// <value>The message.</value>
        public MessageEntry Message
        {
            set
            {
                // Write-only; every field in the details control binds against this entry through
                // its DataContext.
                this.messageDetails.DataContext = value;
            }
        }

        /// <summary>
        /// Adds the <see cref="Next"/> event.
        /// </summary>
        public event RoutedEventHandler Next
        {
            // Handlers live in the routed event store, so adding through Next and calling
            // AddHandler with NextEvent reach the same list.
            add { this.AddHandler(MessageDetailsDialog.NextEvent, value); }
            remove { this.RemoveHandler(MessageDetailsDialog.NextEvent, value); }
        }

        /// <summary>
        /// Adds the <see cref="Previous"/> event.
        /// </summary>
        public event RoutedEventHandler Previous
        {
            add { this.AddHandler(MessageDetailsDialog.PreviousEvent, value); }
            remove { this.RemoveHandler(MessageDetailsDialog.PreviousEvent, value); }
        }

        /// <summary>
        /// Handles the Click event of the buttonClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog; on a window opened with
            // Show, WPF throws InvalidOperationException.
            this.DialogResult = true;
        }

        /// <summary>
        /// Handles the Click event of the buttonUp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonUp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The up button means the previous message. The window is the root, so the bubbling
            // event reaches only handlers attached to it; the dialog never changes its own
            // message, so a handler must set Message.
            this.RaiseEvent(new RoutedEventArgs(MessageDetailsDialog.PreviousEvent));
        }

        /// <summary>
        /// Handles the Click event of the buttonDown control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonDown_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The down button means the next message, raised the same way as Previous.
            this.RaiseEvent(new RoutedEventArgs(MessageDetailsDialog.NextEvent));
        }
    }
}
