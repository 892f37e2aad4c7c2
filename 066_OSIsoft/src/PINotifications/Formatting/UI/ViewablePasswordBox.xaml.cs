/*
 * Keeps a PasswordBox and a TextBox holding the same text, with a check box choosing which of the
 * two is visible, and publishes the hidden box's SecureString through a two-way bindable
 * dependency property. The _updating flag stops feedback loops. SetText writes both boxes, which
 * raises their change handlers again, and UpdateSecurePassword sets the property, which raises
 * OnSecurePasswordChanged. Every handler returns at once while the flag is set. A null value bound
 * in from outside empties both boxes.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// A password box whose text the user can show; SecurePassword follows what is typed in
    /// either view.
    /// </summary>
    public partial class ViewablePasswordBox : UserControl
    {
        public static readonly DependencyProperty SecurePasswordProperty = DependencyProperty.Register(
            nameof(SecurePassword), typeof(SecureString), typeof(ViewablePasswordBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSecurePasswordChanged));

        /// <summary>
        /// True only inside SetText or UpdateSecurePassword; the try/finally blocks there always
        /// reset it, even if an assignment throws.
        /// </summary>
        private bool _updating;

        public ViewablePasswordBox()
        {
            InitializeComponent();
        }

        public SecureString SecurePassword
        {
            get => (SecureString)GetValue(SecurePasswordProperty);
            set => SetValue(SecurePasswordProperty, value);
        }

        private static void OnSecurePasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (ViewablePasswordBox)d;
            // A password set from outside (null clears it) replaces what both views show.
            if (box._updating)
                return;
            // Non-null values coming from a binding are not copied into either box; only null
            // changes what is shown.
            if (e.NewValue == null)
                box.SetText(string.Empty);
        }

        private void HiddenBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (_updating)
                return;
            SetText(HiddenBox.Password);
            UpdateSecurePassword(HiddenBox.SecurePassword);
        }

        private void VisibleBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_updating)
                return;
            SetText(VisibleBox.Text);
            // SetText has just copied the visible text into HiddenBox, so HiddenBox.SecurePassword
            // already holds what was typed in the TextBox.
            UpdateSecurePassword(HiddenBox.SecurePassword);
        }

        private void ShowCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate (null) state counts as hidden.
            bool show = ShowCheckBox.IsChecked == true;
            VisibleBox.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            HiddenBox.Visibility = show ? Visibility.Collapsed : Visibility.Visible;
        }

        private void SetText(string text)
        {
            _updating = true;
            try
            {
                // Each box is written only when its text differs, so the box the user is typing in
                // is not rewritten with its own text.
                if (HiddenBox.Password != text)
                    HiddenBox.Password = text;
                if (VisibleBox.Text != text)
                    VisibleBox.Text = text;
            }
            finally
            {
                _updating = false;
            }
        }

        private void UpdateSecurePassword(SecureString password)
        {
            _updating = true;
            try
            {
                SecurePassword = password;
            }
            finally
            {
                _updating = false;
            }
        }
    }
}
