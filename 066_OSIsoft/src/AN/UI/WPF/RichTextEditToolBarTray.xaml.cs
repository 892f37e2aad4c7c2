using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Interaction logic for RichTextEditToolBarTray.xaml
    /// </summary>
    public sealed partial class RichTextEditToolBarTray : ItemsControl
    {
        /// <summary>
        /// Static, so every toolbar instance shares one dialog and its last chosen color stays
        /// between openings.
        /// </summary>
        private static System.Windows.Forms.ColorDialog colorDialog;

        /// <summary>
        /// Neither flag is locked. All access stays on the UI thread, since the DispatcherTimer
        /// ticks there.
        /// </summary>
        DispatcherTimer _timer;
        bool _toolStripStatusUpdating,
            _toolStripUIActive;
        int _bandIndex;

        /// <summary>
        /// Class constructor
        /// </summary>
        public RichTextEditToolBarTray()
        {
            InitializeComponent();

            // Update button status based on current editor
            _timer = new System.Windows.Threading.DispatcherTimer();
            // Polls every 0.2 s, because the editor raises no event this toolbar listens to.
            // Button state may lag the caret by up to one interval.
            _timer.Interval = TimeSpan.FromSeconds(0.2);
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Start();
        }

        /// <summary>
        /// Adds a ToolBar to the tray in a new band
        /// </summary>
        public void AddToolBar(ToolBar toolBarToAdd)
        {
            // Insert new toolbar to right of previous one
            toolBarToAdd.Band = 2;
            // Each added toolbar takes the next slot in band 2. RemoveToolBar does not lower the
            // counter, so indexes only grow.
            toolBarToAdd.BandIndex = _bandIndex;

            _toolBarTray.ToolBars.Add(toolBarToAdd);

            _bandIndex++;
        }

        /// <summary>
        /// Removes a ToolBar from the tray
        /// </summary>
        public void RemoveToolBar(ToolBar toolBarToRemove)
        {
            _toolBarTray.ToolBars.Remove(toolBarToRemove);
        }

        internal ANNotificationMessageEditor SelectedEditor { get; set; }

        #region Event Handlers
        /// <summary>
        /// Update button status based on current editor.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
        {
            // Do not update during UI event handling or selection changes
            if (_toolStripStatusUpdating || _toolStripUIActive)
                return ;

            UpdateButtonStatus();
        }

        /// <summary>
        /// Event handler for updating button status after drop-down selection has been changed.
        /// </summary>
        void fontChooser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Do not update during selection changes
            if (_toolStripStatusUpdating)
                return ;

            // Check if we are updating the font family
            if (fontChooser.SelectedItem is FontFamily)
            {
                // The selection compared against may return a non-FontFamily value for mixed
                // fonts. The cast then gives null, the two differ, and the chosen family is
                // applied.
                FontFamily family2 = fontChooser.SelectedItem as FontFamily;
                FontFamily family1 = GetSelectionPropertyValue(TextElement.FontFamilyProperty) as FontFamily;

                // Only update if the selected item is not the same as the current font family selection
                // This circumvents the problem we were seeing when the selection changes and leads to
                // an unwanted application of the same font family.
                if ((object)family2 != (object)family1)
                    SetSelectionPropertyValue(TextElement.FontFamilyProperty, family2);
            }
        }
        
        /// <summary>
        /// Updates Font Size when RETURN key has been pressed. 
        /// </summary>
        void fontSizeChooser_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key typed in the size box marks the toolbar as busy. That stops the timer from
            // overwriting the half-typed text and stops SelectionChanged from applying it. The
            // flag is cleared only when focus leaves or the drop-down opens.
            _toolStripUIActive = true;

            // if Return key has been pressed update font size
            if (e.Key == Key.Return)
                UpdateFontSize();
        }

        /// <summary>
        /// If focus is lost for the font size control update font size.
        /// </summary>
        void fontSizeChooser_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateFontSize();
            _toolStripUIActive = false;
        }

        /// <summary>
        /// If drop-down is opened that means font size control has an active focus so update font size same as lost focus case.
        /// </summary>
        void fontSizeChooser_DropDownOpened(object sender, EventArgs e)
        {
            // Apply the typed size only if the user was typing. Opening the list after a refresh
            // must not reapply the size already shown.
            if (_toolStripUIActive)
                UpdateFontSize();

            _toolStripUIActive = false;
        }
        
        /// <summary>
        /// Check if an amount is selected or not and then update font size.
        /// </summary>
        void fontSizeChooser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // do not update during selection changes or UI activity
            if (_toolStripStatusUpdating || _toolStripUIActive)
                return ;

            // get corresponding UI object for the new font size selection
            ComboBoxItem item = fontSizeChooser.SelectedItem as ComboBoxItem;

            // if an item is selected update font size
            if (item != null)
            {
                // Copy the picked item into Text first, because UpdateFontSize reads only the
                // Text.
                fontSizeChooser.Text = item.Content.ToString();
                UpdateFontSize();
            }
        }

        /// <summary>
        /// Displays a color selection dialog for font highlight button.
        /// </summary>
        void fontHighlightButton_Click(object sender, RoutedEventArgs e)
        {
            Color default_color;

            // Check if there is an existing highlight for any selected text
            SolidColorBrush brush = GetSelectionPropertyValue(TextElement.BackgroundProperty) as SolidColorBrush;
            // A mixed or absent background gives a non-brush value. The dialog then starts on
            // Transparent; for foreground it starts on Black.
            if ((object)brush != null)
                default_color = brush.Color;
            else
                default_color = Colors.Transparent;

            // Cancelling the dialog leaves the text unchanged.
            if (ShowColorDialog(default_color, out Color new_color) == System.Windows.Forms.DialogResult.OK)
                SetSelectionPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(new_color));
        }

        /// <summary>
        /// Displays a color selection dialog for font color button.
        /// </summary>
        void fontColorButton_Click(object sender, RoutedEventArgs e)
        {
            Color default_color;

            // Check if there is an existing font color for any selected text
            SolidColorBrush brush = GetSelectionPropertyValue(TextElement.ForegroundProperty) as SolidColorBrush;
            if (brush != null)
                default_color = brush.Color;
            else
                default_color = Colors.Black;

            if (ShowColorDialog(default_color, out Color new_color) == System.Windows.Forms.DialogResult.OK)
                SetSelectionPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(new_color));
        }
        #endregion

        #region Overflow Buttons
        /// <summary>
        /// Sets the tool tip and background of the overflow button of each tool bar.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            // The tray can raise Loaded more than once. The overflow button exists only when the
            // template defines "OverflowButton", and it is null otherwise.
            ToggleButton overflowButton = toolBar.Template.FindName("OverflowButton", toolBar) as ToggleButton;

            if (overflowButton != null)
            {
                // Figure out which tool bar is being shown so we can correctly name the overflow button
                string toolTip = LocalizedResources.N_ToolbarOptions;

                if (toolBar == _layoutBar)
                    toolTip = LocalizedResources.N_LayoutOptions;
                else if (toolBar == _fontBar)
                    toolTip = LocalizedResources.N_FontOptions;
                else if (toolBar == _editBar)
                    toolTip = LocalizedResources.N_EditOptions;

                // Update overflow button appearance
                overflowButton.ToolTip = toolTip;
                overflowButton.Background = Brushes.Transparent;
            }
        }
        #endregion

        #region Button Status
        /// <summary>
        /// Updates the buttons by examining the formatting information
        /// at the insertion point.
        /// </summary>
        void UpdateButtonStatus()
        {
            // Do not update during selection changes or UI events
            if (_toolStripStatusUpdating || _toolStripUIActive)
                return ;

            try
            {
                // Setting SelectedItem, SelectedIndex and Text below raises the combo boxes'
                // SelectionChanged handlers. This flag makes them return early, so refreshing the
                // display never writes formatting back into the document.
                _toolStripStatusUpdating = true;
                if (SelectedEditor != null)
                {
                    // A read-only editor disables editing buttons but still shows the formatting
                    // at the caret.
                    bool isEnabled = !SelectedEditor.IsReadOnly;

                    // Formatting support
                    numberButton.IsEnabled = isEnabled;
                    bulletButton.IsEnabled = isEnabled;

                    // Alignment support
                    alignCenterButton.IsEnabled = isEnabled;
                    alignLeftButton.IsEnabled = isEnabled;
                    alignRightButton.IsEnabled = isEnabled;

                    // Undo/Redo
                    undoButton.IsEnabled = isEnabled && SelectedEditor.CanUndo;
                    redoButton.IsEnabled = isEnabled && SelectedEditor.CanRedo;

                    // Plain-text editors cannot hold font or color formatting, so those controls
                    // and toggle states are cleared.
                    if (SelectedEditor.AcceptsRichText)
                    {
                        fontChooser.IsEnabled = isEnabled;
                        fontSizeChooser.IsEnabled = isEnabled;

                        fontColorButton.IsEnabled = isEnabled;
                        highlightColorButton.IsEnabled = isEnabled;

                        // Link support
                        _linkBar.IsEnabled = isEnabled;

                        // Set button status
                        boldButton.IsChecked = SelectedEditor.IsBold;
                        italicButton.IsChecked = SelectedEditor.IsItalic;
                        underlineButton.IsChecked = SelectedEditor.IsUnderlined;

                        // Update font face
                        object obj = GetSelectionPropertyValue(TextElement.FontFamilyProperty);
                        if (obj is FontFamily)
                            fontChooser.SelectedItem = obj as FontFamily;

                        // Update font size
                        obj = GetSelectionPropertyValue(TextElement.FontSizeProperty);
                        if (obj is double)
                        {
                            double size = (double)obj;
                            // Items that are ComboBoxItem wrappers never equal a boxed double, so
                            // a match is found only when the list holds plain numbers. The Text is
                            // set in any case, so sizes not in the list still show.
                            int sizeIndex = fontSizeChooser.Items.IndexOf(size);
                            if (sizeIndex >= 0)
                                fontSizeChooser.SelectedIndex = sizeIndex;

                            fontSizeChooser.Text = Convert.ToString(size);
                        }
                        else
                        {
                            // A mixed-size selection returns a non-double value, so the box is
                            // blanked instead of showing one size.
                            fontSizeChooser.Text = String.Empty;
                        }

                        // Update list style
                        System.Windows.Documents.List list = FrameworkContentElementHelper.GetParentInstance<System.Windows.Documents.List>(SelectedEditor.Editor.CaretPosition);
                        // Marker styles outside both groups, such as None, leave the two list
                        // toggles as they were.
                        if (list != null)
                        {
                            // Is it a bulleted list?
                            if ((list.MarkerStyle == TextMarkerStyle.Box) ||
                                (list.MarkerStyle == TextMarkerStyle.Circle) ||
                                (list.MarkerStyle == TextMarkerStyle.Disc) ||
                                (list.MarkerStyle == TextMarkerStyle.Square))
                            {
                                bulletButton.IsChecked = true;
                                numberButton.IsChecked = false;
                            }
                            else if ((list.MarkerStyle == TextMarkerStyle.Decimal) ||
                                (list.MarkerStyle == TextMarkerStyle.LowerLatin) ||
                                (list.MarkerStyle == TextMarkerStyle.LowerRoman) ||
                                (list.MarkerStyle == TextMarkerStyle.UpperLatin) ||
                                (list.MarkerStyle == TextMarkerStyle.UpperRoman))
                            {
                                bulletButton.IsChecked = false;
                                numberButton.IsChecked = true;
                            }
                        }
                        // Not in a list
                        else
                        {
                            bulletButton.IsChecked = false;
                            numberButton.IsChecked = false;
                        }

                        // Update paragraph style
                        Block block = FrameworkContentElementHelper.GetParentInstance<Block>(SelectedEditor.Editor.CaretPosition);
                        // Each button is checked only for an exact match, so Justify leaves all
                        // three unchecked.
                        if (block != null)
                        {
                            alignLeftButton.IsChecked = (block.TextAlignment == TextAlignment.Left);
                            alignCenterButton.IsChecked = (block.TextAlignment == TextAlignment.Center);
                            alignRightButton.IsChecked = (block.TextAlignment == TextAlignment.Right);
                        }
                        else
                        {
                            alignLeftButton.IsChecked = false;
                            alignCenterButton.IsChecked = false;
                            alignRightButton.IsChecked = false;
                        }
                    }
                    else
                    {
                        // Disable rich text buttons
                        DisableRichTextButtons();
                    }
                }
                else
                {
                    // Disable rich text buttons
                    DisableRichTextButtons();
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even after an exception, so a failed refresh never leaves the flag set and
                // blocks every later timer tick, font change and font size update.
                _toolStripStatusUpdating = false;
            }
        }

        /// <summary>
        /// Disables buttons that only apply to rich text edit boxes
        /// </summary>
        void DisableRichTextButtons()
        {
            fontChooser.IsEnabled = false;
            fontSizeChooser.IsEnabled = false;
            fontColorButton.IsEnabled = false;
            highlightColorButton.IsEnabled = false;

            // Link support
            _linkBar.IsEnabled = false;

            // Update button status
            underlineButton.IsChecked = false;
            italicButton.IsChecked = false;
            boldButton.IsChecked = false;
            alignLeftButton.IsChecked = false;
            alignCenterButton.IsChecked = false;
            alignRightButton.IsChecked = false;
            bulletButton.IsChecked = false;
            numberButton.IsChecked = false;
        }

        #endregion

        #region Property Helpers
        /// <summary>
        /// Despite the name, this walks visual parents upward from the selected editor and ignores
        /// keyboard focus. It returns null when there is no editor or no ancestor of type T; the
        /// editor itself counts if it is a T.
        /// </summary>
        private T GetControlWithKeyboardFocus<T>() where T : DependencyObject
        {
            // Find the control of the requested type through the visual tree starting at the selected editor
            DependencyObject control = SelectedEditor?.Editor;
            while ((control != null) && !(control is T))
                control = System.Windows.Media.VisualTreeHelper.GetParent(control);
            return control as T;
        }

        private object GetSelectionPropertyValue(DependencyProperty dp)
        {
            // When an editor is selected it answers directly. The RichTextBox fallback below runs
            // only without one, and then the ancestor walk also starts from null.
            if (SelectedEditor != null)
                return SelectedEditor.GetSelectionPropertyValue(dp);

            RichTextBox richTextBox = GetControlWithKeyboardFocus<RichTextBox>();
            if (richTextBox != null)
            {
                // If the selection is null, default to the current cursor position.
                var selection = richTextBox.Selection ?? new TextRange(richTextBox.CaretPosition, richTextBox.CaretPosition);
                return selection.GetPropertyValue(dp);
            }

            return null;
        }

        private void SetSelectionPropertyValue(DependencyProperty dp, object value)
        {
            // Setting goes through the ancestor walk rather than SelectedEditor directly. It falls
            // back to a raw RichTextBox only when no ANNotificationMessageEditor ancestor is
            // found.
            ANNotificationMessageEditor editorControl = GetControlWithKeyboardFocus<ANNotificationMessageEditor>();
            if (editorControl != null)
                editorControl.SetSelectionPropertyValue(dp, value);
            else
            {
                RichTextBox richTextBox = GetControlWithKeyboardFocus<RichTextBox>();
                if (richTextBox != null)
                {
                    // Without a selection this becomes an empty range at the caret, so a value
                    // applied there affects the next typed text.
                    var selection = richTextBox.Selection ?? new TextRange(richTextBox.CaretPosition, richTextBox.CaretPosition);
                    selection.ApplyPropertyValue(dp, value);
                }
            }
        }
        #endregion

        #region Color and Font Size Validation
        /// <summary>
        /// Shows a color selection dialog.
        /// </summary>
        /// <param name="defaultColor">Default color for selection</param>
        /// <param name="newColor">New color selection</param>
        /// <returns>A System.Windows.Forms.DialogResult value.</returns>
        private System.Windows.Forms.DialogResult ShowColorDialog(Color defaultColor, out Color newColor)
        {
            // Instantiate a new color dialog if it doesn't exist
            if (colorDialog == null)
            {
                // Create the dialog without custom colors and with the help button visible
                colorDialog = new System.Windows.Forms.ColorDialog();
                // Only the basic palette is offered, so custom colors cannot be chosen.
                colorDialog.AllowFullOpen = false;
                colorDialog.ShowHelp = true;
            }

            // Converts between the WPF and Windows Forms color types and keeps alpha. Transparent
            // goes in with A = 0, though the dialog's own palette returns its colors.
            colorDialog.Color = System.Drawing.Color.FromArgb(defaultColor.A, defaultColor.R, defaultColor.G, defaultColor.B);
            System.Windows.Forms.DialogResult result = colorDialog.ShowDialog();

            // Return with new color selection
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                newColor = Color.FromArgb(colorDialog.Color.A, colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                return result;
            }

            // Callers must ignore newColor unless the result is OK.
            newColor = default(Color);
            return result;
        }

        /// <summary>
        /// Updates font size for current cursor / selection.
        /// </summary>
        private void UpdateFontSize()
        {
            // Do not update font size during control creation
            if (_toolStripStatusUpdating)
                return ;

            // Parses with the current culture, so "10,5" means 10.5 in some locales.
            if (TryValidateFontSize(fontSizeChooser.Text, out double fontSize))
            {
                // Update font size
                SetSelectionPropertyValue(TextElement.FontSizeProperty, fontSize);
            }
            else
            {
                // Since we rejected the value, reset control back to valid value
                object selectedValue = GetSelectionPropertyValue(TextElement.FontSizeProperty);

                if (selectedValue is double)
                    fontSizeChooser.Text = selectedValue.ToString();
                else
                    fontSizeChooser.Text = String.Empty;
            }
        }

        /// <summary>
        /// Validates and parses font size string into a double
        /// and returns true when string was converted successfully.
        /// </summary>
        /// <param name="fontSizeString">String containing number within the range (0.001,35791] [exclusive, inclusive]</param>
        /// <param name="fontSize">Out parameter of the parsed double fontsize</param>
        /// <returns></returns>
        private static bool TryValidateFontSize(string fontSizeString, out double fontSize)
        {
            // Validate incoming string and put it inside fontSize
            if (Double.TryParse(fontSizeString, out fontSize))
            {
                // Accepts sizes above 0.001 up to and including 35791. For example, 0.001 is
                // rejected, 0.0011 passes, and 35792 is rejected. NaN fails both comparisons.
                if (fontSize <= 35791d && fontSize > 0.001)
                    return true;
            }
            return false;
        }
        #endregion
    }
}
