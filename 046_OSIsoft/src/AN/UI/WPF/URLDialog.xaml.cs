/*
 * Overlay dialog for entering a URL, shown and hidden through the IsShown dependency property.
 * Showing it disables the element bound to OverlayOn, and hiding it restores that element's
 * earlier enabled state. The Continue and Cancel buttons, and the Return and Escape keys in the
 * text box, work through the LinkFormatEditorViewModel in DataContext, which re-parses the URL and
 * closes the dialog through its Dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Interaction logic for URLDialog.xaml
    /// </summary>
    public partial class URLDialog : UserControl
    {
        /// <summary>
        /// Defaults to false, and the callback runs only when the value actually changes, so
        /// assigning the current value again calls neither Show nor Hide.
        /// </summary>
        public static readonly DependencyProperty IsShownProperty = DependencyProperty.Register("IsShown", typeof(bool), typeof(URLDialog), new UIPropertyMetadata(false, new PropertyChangedCallback(IsShownChangedCallback)));

        // Store this value so that, if ParentControl already disabled, this control won't re-enable upon hide
        private bool _parentWasEnabled = true;

        // This is what's to overlayed
        public static readonly DependencyProperty OverlayOnProperty = DependencyProperty.Register("OverlayOn", typeof(UIElement), typeof(URLDialog), new UIPropertyMetadata(null));

        public URLDialog()
        {
            InitializeComponent();
        }

        public UIElement OverlayOn
        {
            get { return (UIElement)GetValue(OverlayOnProperty); }
            set { SetValue(OverlayOnProperty, value); }
        }

        /// <summary>
        /// True if the dialog is shown else false.
        /// </summary>
        public bool IsShown
        {
            get { return (bool)GetValue(IsShownProperty); }
            set { SetValue(IsShownProperty, value); }
        }

        public static void IsShownChangedCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                ((URLDialog)d).Show();
            else
                ((URLDialog)d).Hide();
        }

        /// <summary>
        /// Forces a pending OverlayOn binding to push its source value first, so a binding that has
        /// not yet been evaluated does not leave OverlayOn null and cause the exception below.
        /// </summary>
        public void Show()
        {
            var binding = GetBindingExpression(OverlayOnProperty);
            if (binding != null)
                binding.UpdateTarget();

            if (OverlayOn == null)
                throw new InvalidOperationException("Required properties are not bound to the model.");

            this.Visibility = Visibility.Visible;
            // The enabled state has to be read before the next line disables the element. In the
            // other order the saved value would always be false, and Hide could never enable it
            // again.
            _parentWasEnabled = OverlayOn.IsEnabled;
            OverlayOn.IsEnabled = false;
        }

        private void Hide()
        {
            this.Visibility = Visibility.Hidden;
            // Restores the saved state instead of forcing true, so an element that was already
            // disabled stays disabled.
            OverlayOn.IsEnabled = _parentWasEnabled;
        }

        private void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            

            var viewmodel = DataContext as LinkFormatEditorViewModel;
            var input = viewmodel.UrlToParse;
            // The typed URL is captured before Reset and written back afterwards, so it survives
            // whatever Reset changes, and is then parsed.
            viewmodel.Reset(true);
            viewmodel.UrlToParse = input; // re-enter
            viewmodel.ParseUri();
            viewmodel.Dialog.HideUriDialog();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            var viewmodel = DataContext as LinkFormatEditorViewModel;
            viewmodel.Dialog.HideUriDialog();
        }

        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
           // Both keys are marked handled so they do not reach other handlers; each one reuses the
           // matching button's click logic.
           if (e.Key == Key.Return)
            {
                e.Handled = true;
                ContinueButton_Click(this, new RoutedEventArgs());
            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                CancelButton_Click(this, new RoutedEventArgs());
            }
        }
    }
}
