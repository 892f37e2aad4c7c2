/*
 * Places a WPF popup under a TextBox and keeps it next to the caret. Assigning TargetTextBox makes
 * the box the bottom placement target and subscribes to its events, and each selection change
 * moves PlacementRectangle to the caret character. When the box is hosted through a Windows Forms
 * ElementHost, the enclosing form's move, activate and deactivate events are also followed. Moving
 * the form re-positions the popup, and IsHostMinimized tracks whether the form is active.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Form = System.Windows.Forms.Form;
using Control = System.Windows.Forms.Control;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public class AutoCompletePopup : Popup
    {
        public static readonly DependencyProperty TargetTextBoxProperty =
            DependencyProperty.Register(nameof(TargetTextBox), typeof(TextBox), typeof(AutoCompletePopup), new PropertyMetadata(default(TextBox), OnTargetTextBoxChanged));

        /// <summary>
        /// Registered read-only so that only this class and subclasses can change it through the
        /// key; it becomes true when the hosting form deactivates and false when it activates, not
        /// only on minimizing.
        /// </summary>
        private static readonly DependencyPropertyKey IsHostMinimizedPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(IsHostMinimized), typeof(bool), typeof(AutoCompletePopup), new PropertyMetadata(false));

        public static readonly DependencyProperty IsHostMinimizedProperty = IsHostMinimizedPropertyKey.DependencyProperty;

        public bool IsHostMinimized
        {
            get => (bool)GetValue(IsHostMinimizedProperty);
            protected set => SetValue(IsHostMinimizedPropertyKey, value);
        }

        /// <summary>
        /// Gets or Sets the TextBox with the completion functionality
        /// </summary>
        public TextBox TargetTextBox
        {
            get => (TextBox)GetValue(TargetTextBoxProperty);
            set => SetValue(TargetTextBoxProperty, value);
        }

        #region Event subscription methods

        /// <summary>
        /// Form events are reachable only when the box lives in an HwndSource whose handle belongs
        /// to an ElementHost inside a form; otherwise only caret tracking is attached. Every call
        /// adds handlers again, and nothing here removes them.
        /// </summary>
        public void ListenToEvents()
        {
            if (TargetTextBox == null)
                return;

            if (PresentationSource.FromVisual(TargetTextBox) is System.Windows.Interop.HwndSource source)
            {
                var host = Control.FromChildHandle(source.Handle) as System.Windows.Forms.Integration.ElementHost;
                Form form = (Form)host?.FindForm();
                if (form != null)
                {
                    form.LocationChanged += Host_LocationChanged;
                    form.Deactivate += HostingForm_Deactivate;
                    form.Activated += HostingForm_Activated;
                }
            }

            TargetTextBox.SelectionChanged += TargetTextBox_SelectionChanged;
        }

        /// <summary>
        /// Runs on every TargetTextBox change; a null value clears the placement target, and
        /// ListenToEvents then returns without subscribing.
        /// </summary>
        private static void OnTargetTextBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AutoCompletePopup).PlacementTarget = e.NewValue as UIElement;
            (d as AutoCompletePopup).Placement = PlacementMode.Bottom;
            (d as AutoCompletePopup).ListenToEvents();
        }

        private void HostingForm_Activated(object sender, System.EventArgs e)
        {
            IsHostMinimized = false;
        }

        private void HostingForm_Deactivate(object sender, System.EventArgs e)
        {
            IsHostMinimized = true;
        }

        private void Host_LocationChanged(object sender, System.EventArgs e)
        {
            ForcePopupRelocation();
        }
        #endregion

        #region Popup placement methods

        /// <summary>
        /// Forces the a repositioning on the popup window. This method modifies the Horizontal offset because 1) it doesnt not require to know
        /// about window bounds and 2) it does not change the vertical position of the popup. Modifying the placement rectangle or any other
        /// Vertical location property seems to cause the Popup to conveniently dissapear.
        /// </summary>
        private void ForcePopupRelocation()
        {
            // Changing the offset and restoring it makes the popup recompute its screen position
            // after the form has moved.
            var tmp = HorizontalOffset;
            HorizontalOffset += 1;
            HorizontalOffset = tmp;
        }

        private void UpdateLocation()
        {
            // The character rectangle is in the box's own coordinates, which is how
            // PlacementRectangle is read relative to PlacementTarget, so the popup opens just
            // below the caret.
            Rect rect = TargetTextBox.GetRectFromCharacterIndex(TargetTextBox.CaretIndex);

            PlacementRectangle = rect;
        }
        #endregion

        private void TargetTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            UpdateLocation();
        }
    }
}
