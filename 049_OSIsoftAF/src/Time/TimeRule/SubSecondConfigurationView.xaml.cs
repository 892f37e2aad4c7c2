namespace OSIsoft.AF.Time.TimeRule
{
    using System.Text.RegularExpressions;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for SubSecondConfigurationView.xaml.
    /// </summary>
    public partial class SubSecondConfigurationView : UserControl
    {
        private static readonly Regex IsNumeric = new Regex("^[0-9]+$");

        /// <summary>
        /// Initializes a new instance of the <see cref="SubSecondConfigurationView"/> class.
        /// </summary>
        public SubSecondConfigurationView()
        {
            this.InitializeComponent();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any input chunk containing a non-digit is rejected; the + in the pattern also
            // rejects empty text.
            e.Handled = !IsNumeric.IsMatch(e.Text);
        }
    }
}
