/*
 * A user control that shows a message and optional details, which a link toggles between visible
 * and collapsed. Message, MessageDetails and MessageLevel are dependency properties so the markup
 * can bind to them. The click handler flips the visibility of the MessageDetailsText element.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// Interaction logic for HideableDetailsPanel.xaml
    /// </summary>
    public sealed partial class HideableDetailsPanel : UserControl
    {
        public static readonly DependencyProperty MessageProperty =
                    DependencyProperty.Register("Message",
                                                typeof(string),
                                                typeof(HideableDetailsPanel));

        public static readonly DependencyProperty MessageDetailsProperty =
                    DependencyProperty.Register("MessageDetails",
                                                typeof(string),
                                                typeof(HideableDetailsPanel));

        /// <summary>
        /// No default is registered, so MessageLevel starts at the enum's default value.
        /// </summary>
        public static readonly DependencyProperty MessageLevelProperty =
                    DependencyProperty.Register("MessageLevel",
                                                typeof(MessageLevel),
                                                typeof(HideableDetailsPanel));

        public HideableDetailsPanel()
        {
            this.InitializeComponent();
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public string MessageDetails
        {
            get { return (string)GetValue(MessageDetailsProperty); }
            set { SetValue(MessageDetailsProperty, value); }
        }

        public MessageLevel MessageLevel
        {
            get { return (MessageLevel)GetValue(MessageLevelProperty); }
            set { SetValue(MessageLevelProperty, value); }
        }

        /// <summary>
        /// IsVisible is also false when an ancestor is hidden. In that case a click sets the
        /// details to Visible rather than Collapsed.
        /// </summary>
        private void ShowHideDetailsLink_Click(object sender, RoutedEventArgs e)
        {
            if (this.MessageDetailsText.IsVisible)
            {
                this.MessageDetailsText.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.MessageDetailsText.Visibility = Visibility.Visible;
            }
        }
    }

}
