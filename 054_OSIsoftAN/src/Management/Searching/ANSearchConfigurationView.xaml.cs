using System;
using System.Drawing.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using OSIsoft.AF.Search;

namespace OSIsoft.AN.Management.Searching
{
    internal partial class ANSearchConfigurationView : UserControl
    {
        public ANSearchConfigurationView()
        {
            InitializeComponent();
        }
        
        private void SearchConfiguration_DataContextChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            // Refresh changes to the command binding when the data context
            // changes. Without this event the command binding will not be
            // refreshed when its changes externally to this instance.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Opens the button's context menu on a left click, which would otherwise open only on
        /// right click.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            button.ContextMenu.IsEnabled = true;
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Custom;

            // Places the menu at the button's left edge, one button height down, so it drops
            // directly below the button.
            button.ContextMenu.CustomPopupPlacementCallback +=
                delegate (Size popupSize, Size targetSize, Point offset)
                {
                    return new System.Windows.Controls.Primitives.CustomPopupPlacement[] {
               new System.Windows.Controls.Primitives.CustomPopupPlacement() { Point = new Point(0, targetSize.Height)}
               };
                };

            button.ContextMenu.IsOpen = true;
        }

        private void SearchConfigurationView_IsVisibleChanged (object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible matters; hiding the view leaves focus alone.
            if (!(bool)e.NewValue)
            {
                return;
            }

            // Set focus to first search criterion field so that user can immediately start typing
            var searchConfigView = DataContext as ANSearchConfigurationViewModel;

            // Focus moves to the name box only for a new search; reopening an existing search
            // keeps the current focus.
            if (searchConfigView != null && searchConfigView.IsNewSearch == true)
            {
                // Needs to be done at a lower priority to ensure it is run after newly shown ANSearchConfigurationView is rendered
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action) (() =>
                {
                    // Focus sets logical focus and Keyboard.Focus sets keyboard focus, so typing
                    // goes into the name box.
                    SearchName.Focus();
                    Keyboard.Focus(SearchName);
                }));
            }
        }
    }
}
