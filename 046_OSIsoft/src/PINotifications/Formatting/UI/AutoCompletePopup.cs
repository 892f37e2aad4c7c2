/*
 * A WPF popup that keeps itself just below the caret of a target text box. Setting TargetTextBox
 * runs a property-changed callback. That callback makes the box the placement target, chooses
 * bottom placement and subscribes to events. Each caret or selection change moves
 * PlacementRectangle to the caret's character rectangle. When the text box sits in a Windows Forms
 * ElementHost, moving the hosting form forces the popup to reposition. Deactivating or activating
 * that form sets or clears IsHostMinimized.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public class AutoCompletePopup : Popup
    {
        public static readonly DependencyProperty TargetTextBoxProperty = DependencyProperty.Register("TargetTextBox",
            typeof(TextBox), typeof(AutoCompletePopup), new PropertyMetadata(null, OnTargetTextBoxChanged));

        private static readonly DependencyPropertyKey IsHostMinimizedPropertyKey =
            DependencyProperty.RegisterReadOnly("IsHostMinimized", typeof(bool), typeof(AutoCompletePopup), new PropertyMetadata(false));

        public static readonly DependencyProperty IsHostMinimizedProperty = IsHostMinimizedPropertyKey.DependencyProperty;

        public bool IsHostMinimized
        {
            get => (bool)GetValue(IsHostMinimizedProperty);

            // A read-only dependency property can only be written through its key, so only this
            // class and subclasses can change the value.
            protected set => SetValue(IsHostMinimizedPropertyKey, value);
        }


        public TextBox TargetTextBox
        {
            get => (TextBox)GetValue(TargetTextBoxProperty);

            set => SetValue(TargetTextBoxProperty, value);
        }

        /// <summary>
        /// The form is found only when the text box is shown through an HwndSource whose handle
        /// belongs to a WinForms ElementHost inside a form. Otherwise only SelectionChanged is
        /// hooked. TargetTextBox must be non-null here.
        /// </summary>
        public void ListenToEvents()
        {
            var hwndSrc = PresentationSource.FromVisual(TargetTextBox) as HwndSource;
            if (hwndSrc != null)
            {
                var formsHost = System.Windows.Forms.Control.FromChildHandle(hwndSrc.Handle) as System.Windows.Forms.Integration.ElementHost;
                var hostingForm = formsHost?.FindForm();
                if (hostingForm != null)
                {
                    hostingForm.LocationChanged += Host_LocationChanged;
                    hostingForm.Deactivate += HostingForm_Deactivate;
                    hostingForm.Activated += HostingForm_Activated;
                }
            }

            TargetTextBox.SelectionChanged += TargetTextBox_SelectionChanged;
        }

        /// <summary>
        /// Runs on every TargetTextBox change. A null new value clears the placement target and
        /// subscribes to nothing.
        /// </summary>
        private static void OnTargetTextBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AutoCompletePopup).PlacementTarget = e.NewValue as UIElement;
            (d as AutoCompletePopup).Placement = PlacementMode.Bottom;

            if (e.NewValue != null)
                (d as AutoCompletePopup).ListenToEvents();
        }

        private void HostingForm_Activated(object sender, EventArgs e)
        {
            IsHostMinimized = false;
        }

        private void HostingForm_Deactivate(object sender, EventArgs e)
        {
            IsHostMinimized = true;
        }

        private void Host_LocationChanged(object sender, EventArgs e)
        {
            ForcePopupRelocation();
        }

        /// <summary>
        /// Setting HorizontalOffset to its current value raises no change. Shifting it by one and
        /// restoring it makes the popup recompute its screen position after the host form moves.
        /// </summary>
        private void ForcePopupRelocation()
        {
            var currentOffset = HorizontalOffset;
            HorizontalOffset += 1;
            HorizontalOffset = currentOffset;
        }

        private void UpdateLocation()
        {
            // The rectangle is relative to the text box. With Bottom placement, the popup
            // therefore opens directly under the caret rather than under the whole box.
            var rect = TargetTextBox.GetRectFromCharacterIndex(TargetTextBox.CaretIndex);
            PlacementRectangle = rect;
        }

        private void TargetTextBox_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateLocation();
        }
    }
}
