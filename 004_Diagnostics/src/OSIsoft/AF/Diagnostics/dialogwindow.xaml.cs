using System.Windows;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Interaction logic for dialogwindow.xaml
    /// </summary>
    public partial class DialogWindow : Window
    {
        /// <summary>
        /// constructor with position, message and option labels
        /// </summary>
        /// <param name="x">left position of the dialog</param>
        /// <param name="y">top position of the dialog</param>
        /// <param name="message">string message with description</param>
        /// <param name="trueOption">label of the True Option, the option will not appear if the label is empty</param>
        /// <param name="falseOption">label of the False Option, the option will not appear if the label is empty</param>
        /// <param name="nullOption">label of the Null Option, the option will not appear if the label is empty</param>
        public DialogWindow(double x, double y, string message, string trueOption, string falseOption, string nullOption)
        {
            InitializeComponent();
            // Position is applied after InitializeComponent so it overrides anything the markup
            // sets; the markup uses manual startup location so these values are honoured.
            Top = y;
            Left = x;
            MessageTextBlock.Text = message;
            // An empty label hides its button but keeps its layout slot, because Hidden still
            // reserves space; a null label is not equal to "" and leaves the button visible with
            // no text.
            ButtonTrue.Visibility = (trueOption == "") ? Visibility.Hidden : Visibility.Visible;
            ButtonTrue.Content = trueOption;
            ButtonFalse.Visibility = (falseOption == "") ? Visibility.Hidden : Visibility.Visible;
            ButtonFalse.Content = falseOption;
            ButtonNull.Visibility = (nullOption == "") ? Visibility.Hidden : Visibility.Visible;
            ButtonNull.Content = nullOption;
        }

        /// <summary>
        /// Event handler for Button True
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonTrue_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it already; the
            // following Close keeps the handler working when the window was shown without
            // ShowDialog.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Event handler for Button False
        /// </summary>
        /// <param name="sender">Button False</param>
        /// <param name="e"></param>
        private void ButtonFalse_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Event handler for Button Null
        /// </summary>
        /// <param name="sender">Button Null</param>
        /// <param name="e"></param>
        private void ButtonNull_Click(object sender, RoutedEventArgs e)
        {
            // A null DialogResult still closes a modal dialog, so ShowDialog returns null and
            // callers must treat null as a third answer, separate from false.
            this.DialogResult = null;
            this.Close();
        }
    }
}
