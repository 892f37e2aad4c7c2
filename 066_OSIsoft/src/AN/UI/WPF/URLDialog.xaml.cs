/*
 * In-place URL entry overlay. Setting IsShown to true shows it and disables the OverlayOn element,
 * and setting it to false hides it and restores that element's earlier enabled state. Continue or
 * Return resets the data context's link editor view model while keeping the typed URL, parses that
 * URL, and asks the view model's dialog to hide the overlay. Cancel or Escape only asks it to
 * hide.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OSIsoft.PINotifications.Formatting.UI;

namespace OSIsoft.AN.UI.WPF
{
    public partial class URLDialog : UserControl
    {
        public URLDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enabled state of OverlayOn, captured in Show so Hide restores it instead of always
        /// re-enabling.
        /// </summary>
        private bool _parentWasEnabled = true;
               
        public static readonly DependencyProperty OverlayOnProperty =
            DependencyProperty.Register("OverlayOn", typeof(UIElement),
                typeof(URLDialog), new UIPropertyMetadata(null));
        public UIElement OverlayOn
        {
            get { return (UIElement)GetValue(OverlayOnProperty); }
            set { SetValue(OverlayOnProperty, value); }
        }

        public static readonly DependencyProperty IsShownProperty =
            DependencyProperty.Register("IsShown", typeof(bool),
                typeof(URLDialog), new UIPropertyMetadata(false, IsShownChangedCallback));
        public bool IsShown
        {
            get { return (bool)GetValue(IsShownProperty); }
            set { SetValue(IsShownProperty, value); }
        }
               
        /// <summary>
        /// WPF calls this only when IsShown actually changes, so Show runs on a change to true and
        /// Hide on a change to false.
        /// </summary>
        public static void IsShownChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                ((URLDialog)d).Show();
            else
                ((URLDialog)d).Hide();
        }

        public void Show()
        {
            // Refreshes OverlayOn from its binding first, because the element must be known before
            // it can be disabled.
            System.Windows.Data.BindingExpression be = this.GetBindingExpression(OverlayOnProperty);
            if (be != null) be.UpdateTarget();
            if (OverlayOn == null) throw new InvalidOperationException("Required properties are not bound to the model.");
            
            Visibility = System.Windows.Visibility.Visible;
               
            // Captured before disabling; swapping these two lines would always record false.
            _parentWasEnabled = OverlayOn.IsEnabled;
            OverlayOn.IsEnabled = false;
        }

        private void Hide()
        {
            Visibility = System.Windows.Visibility.Hidden;
            OverlayOn.IsEnabled = _parentWasEnabled;
        }

        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            LinkFormatEditorViewModel vm = DataContext as LinkFormatEditorViewModel;
            // The typed URL is saved before Reset(true) and written back afterwards, so ParseUri
            // sees it whatever Reset does to UrlToParse.
            string uri = vm.UrlToParse;
            vm.Reset(true);
            vm.UrlToParse = uri;
            vm.ParseUri();
            vm.Dialog.HideUriDialog();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            LinkFormatEditorViewModel vm = DataContext as LinkFormatEditorViewModel;
            vm.Dialog.HideUriDialog();
        }

        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marked handled so other handlers do not also act on the key, then routed to the
                // same code as the buttons.
                e.Handled = true;
                continueButton_Click(this, new RoutedEventArgs());
            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                cancelButton_Click(this, new RoutedEventArgs());
            }
        }
    }
}
