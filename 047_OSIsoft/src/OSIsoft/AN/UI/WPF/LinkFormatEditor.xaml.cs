namespace OSIsoft.AN.UI.WPF
{
    using NLog;
    using OSIsoft.PINotifications.Formatting;
    using OSIsoft.PINotifications.Formatting.UI;
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Link Format Editor user control used to define web links, files, etc.
    /// </summary>
    public partial class LinkFormatEditor : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Dependency property for the element that is used for the overlay mode.
        /// </summary>
        public static readonly DependencyProperty OverlayOnProperty = DependencyProperty.Register("OverlayOn", typeof(UIElement), typeof(LinkFormatEditor), new UIPropertyMetadata(null));
        /// <summary>
        /// Dependency property for if the dialog is shown.
        /// </summary>
        public static readonly DependencyProperty IsShownProperty = DependencyProperty.Register("IsShown", typeof(bool), typeof(LinkFormatEditor), new UIPropertyMetadata(false, IsShownChangedCallback));

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private bool _parentWasEnabled = true;

        /// <summary>
        /// Construct a new default controller.
        /// </summary>
        public LinkFormatEditor()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Triggered when a user accepts edits.
        /// </summary>
        public event EventHandler<LinkEditedEventArgs> EditsAccepted;

        /// <summary>
        /// Element to overlay this control on.
        /// </summary>
        public UIElement OverlayOn
        {
            get { return (UIElement)this.GetValue(OverlayOnProperty); }
            set { this.SetValue(OverlayOnProperty, value); }
        }

        /// <summary>
        /// Toggle if this editor is shown.
        /// </summary>
        public bool IsShown
        {
            get { return (bool)this.GetValue(IsShownProperty); }
            set { this.SetValue(IsShownProperty, value); }
        }

        /// <summary>
        /// Function that shows or hides this dialog box when the IsShownProperty changes.
        /// </summary>
        /// <param name="d">Dependency object</param>
        /// <param name="e">(bool) True to show, false for hide</param>
        public static void IsShownChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ((LinkFormatEditor)d).Show();
            }
            else
            {
                ((LinkFormatEditor)d).Hide();
            }
        }

        /// <summary>
        /// Show this layer over the main visualization control.
        /// </summary>
        public void Show()
        {
            // Refresh OverlayOn from its binding first, because the callback can run before the
            // binding has pushed its value and the null check below would then throw.
            var expr = GetBindingExpression(LinkFormatEditor.OverlayOnProperty);
            if (expr != null)
            {
                expr.UpdateTarget();
            }

            // Show can't disable anything without an overlay target, and Hide depends on it too,
            // so fail here rather than show a dialog over a live parent.
            if (OverlayOn is null)
            {
                throw new InvalidOperationException("Required properties are not bound to the model.");
            }

            // get configuration provider
            LinkFormatEditorViewModel vm = this.DataContext as LinkFormatEditorViewModel;
            if (vm != null)
            {
                // Resolved on every show from the visual tree, so a control moved under another
                // provider picks up the new one.
                vm.ConfigurationProvider = ConfigurationProviderHelper.GetConfigurationProvider(this);
            }

            this.Visibility = System.Windows.Visibility.Visible;
            // Remove Focus and disable from another UIElements
            _parentWasEnabled = OverlayOn.IsEnabled;
            OverlayOn.IsEnabled = false;
        }

        /// <summary>
        ///  Hide this layer from the main visualization control.
        /// </summary>
        private void Hide()
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
            // Assumes Show ran first; if IsShown starts false nothing calls this, but a false set
            // after a failed Show reaches here with OverlayOn possibly null.
            OverlayOn.IsEnabled = _parentWasEnabled;
        }

        /// <summary>
        /// Handling DragOver only if user is dragging ContentData object over the linkparameter row.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DataGridRow_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Marked handled whether or not the drop is allowed, so the grid's own drag handling
            // never overrides the effect chosen here.
            e.Handled = true;
            // grid rows
            DataGridRow row = sender as DataGridRow;
            ContentDataDragDropHelper contentDataHelper = new ContentDataDragDropHelper(e.Data);
            // is the data being dragged a link parameter value ?
            if (contentDataHelper.HasContentData && row != null 
                && row.DataContext is LinkParameterViewModel)
            {
                // Copy only when content data is dragged onto a row bound to a link parameter;
                // every other case shows the no-drop cursor.
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// On Drop into parameter row, transform ContentData object into LinkEvaluationInfo object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DataGridRow_PreviewDrop(object sender, DragEventArgs e)
        {
            LinkFormatEditorViewModel vm = this.DataContext as LinkFormatEditorViewModel;
            if (vm is null)
                return;
            DataGridRow row = sender as DataGridRow;
            if (row is null)
                return;

            // Each check returns without setting Handled, so unsupported drops fall through to
            // normal routing.
            if (!e.Data.GetDataPresent(typeof(ContentData)))
                return;

            LinkParameterViewModel parameterViewModel = row.DataContext as LinkParameterViewModel;
            if (parameterViewModel is null)
                return;

            ContentData contentData;
            ContentDataDragDropHelper helper = new ContentDataDragDropHelper(e.Data);

            // If extraction fails the parameter keeps its value, but the event is still handled
            // below.
            if ( helper.TryGetContentData(out contentData))
                SetParameterValueViewModel(vm , parameterViewModel, contentData);

            e.Handled = true;
        }

        /// <summary>
        /// Transform ContentData object into LinkEvaluationInfo object.
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="parameterViewModel"></param>
        /// <param name="contentData"></param>
        private void SetParameterValueViewModel(ILinkFormatEditorViewModel vm, LinkParameterViewModel parameterViewModel, ContentData contentData)
        {
            // Only property, id and name are carried across; any other field of the dragged data
            // is dropped.
            ContentEvaluationInfo evalInfo = new ContentEvaluationInfo
            {
                PropertyId = contentData.Property,
                Id = contentData.Id,
                Name = contentData.Name
            };

            vm.SetParameterValueViewModel(parameterViewModel, evalInfo);
        }

        /// <summary>
        /// Accept all edits made by user.
        /// </summary>
        private void AcceptEdits()
        {
            LinkFormatEditorViewModel vm = null;
            try
            {
                // A missing or wrong DataContext leaves vm null; the NullReferenceException from
                // Save is caught and logged, and finally does nothing.
                vm = this.DataContext as LinkFormatEditorViewModel;

                //Save the results of the editor
                ContentData contentData = vm.Save();

                //Inform subscribers that we edited
                LinkEditedEventArgs args = new LinkEditedEventArgs(vm.InlineContent, contentData);
                // Subscribers run inside the try, so an exception in a handler is logged as a
                // failed accept and the dialog still hides.
                EditsAccepted?.Invoke(this, args);
            }
            catch (Exception e)
            {
                _Logger.Warn(e, "Error when accepting link content edits");
            }
            finally
            {
                // Always hides, even after a failed save, so the user is never left in a dialog
                // that can't close; the error exists only in the log.
                vm?.Dialog?.Hide();
            }
        }

        /// <summary>
        /// Reject all edits made by user.
        /// </summary>
        private void RejectEdits()
        {
            //Reset the VM
            LinkFormatEditorViewModel vm = this.DataContext as LinkFormatEditorViewModel;
            if (vm != null)
            {
                // Reset runs before Hide so the next show starts from clean state.
                vm.Reset(true);
                //hidelayer
                vm.Dialog.Hide();
            }
        }
        /// <summary>
        /// Click event on the ok button.  This is used to accept changes to the link properties.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OkButton_Click(object sender, RoutedEventArgs e) 
        {
            e.Handled = true;
            AcceptEdits();
        }

        /// <summary>
        /// Handle return keys inside any text box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Return commits the whole dialog from any plain text box; Escape discards it. Other
            // keys pass through to the box.
            if (e.Key == Key.Return)
            {
                // Resolve and use the URI
                e.Handled = true;
                AcceptEdits();
                return;
            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                RejectEdits();
            }
        }

        /// <summary>
        /// Click event on the restart button.  This causes the process to be reistarted from the beginning.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RestartButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            LinkFormatEditorViewModel vm = this.DataContext as LinkFormatEditorViewModel;
            if (vm != null)
            {
                // Cleared before showing the URI dialog so the restart begins with an empty
                // address.
                vm.UrlToParse = string.Empty;
                vm.Dialog.ShowUriDialog();
            }
        }

        /// <summary>
        /// Click event on the cancel button.  This will just close the dialog without making any changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            RejectEdits();
        }

        /// <summary>
        /// Click event on the button to open a file on the local hard drive.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            var fileDialog = new Microsoft.Win32.OpenFileDialog();
            // ShowDialog returns a nullable bool; only an explicit true counts, so closing or
            // cancelling leaves the current path.
            if (fileDialog.ShowDialog() == true)
            {
                // Written to the text box directly, not the view model, so the path reaches the
                // model only through the box's own binding.
                FileText.Text = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Textbox keydown event handling.  This is used to move the focus to the next control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return here moves focus instead of committing, keeping the grid's key editor from
            // accepting the whole dialog.
            var elementwithfocus = e.OriginalSource as UIElement;
            if (e.Key == Key.Return && elementwithfocus != null)
            {
                e.Handled = true;
                elementwithfocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Textbox lost focus event.  This event will force the editor to close.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Should not commit change since we are leaving so Cancel (users need to explicitely commit).
            dataGrid.CancelEdit();
        }

        /// <summary>
        /// Return in a value cell moves focus to the next element, as in the key editor, instead of
        /// being taken by the grid.
        /// </summary>
        private void ValueCellGrid_KeyDown(object sender, KeyEventArgs e)
        {
            var elementwithfocus = e.OriginalSource as UIElement;
            if (e.Key == Key.Return && elementwithfocus != null)
            {
                e.Handled = true;
                elementwithfocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
    }
}
