/*
 * Code-behind for the analyses grid. Toggling a row checkbox copies its state to every selected
 * row. Changing the selection points the view model at the AF object of the only selected row, or
 * at none.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.Management
{
    internal partial class ANAnalysesGridView
    {
        public ANAnalysesGridView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The first selected row's tracker is kept so that one notification covers the whole
        /// batch.
        /// </summary>
        private void ANCheckBox_Toggled(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            IANSelectionTracker anTracker = null;
            if (checkBox != null)
            {
                // An indeterminate (null) checkbox counts as unchecked.
                bool isSelect = checkBox.IsChecked == true;
                foreach (IANSelectable selectable in analysesDataGrid.SelectedItems.OfType<IANSelectable>())
                {
                    selectable.IsSelected = isSelect;
                    if (anTracker == null) anTracker = selectable.SelectionTracker;
                }
                
            }
            // Raised once, after all rows have changed, rather than once per row.
            if (anTracker != null && anTracker is SelectionManager)
            {
                ((SelectionManager)anTracker).RaiseSelectionChanged();
            }
        }

        private void AnalysesDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ANAnalysesManagementViewModel viewModel = this.DataContext as ANAnalysesManagementViewModel;
            if (viewModel != null)
            {
                OSIsoft.AF.AFObject afObject = null;
                // When no rows or several rows are selected, the focused object stays null.
                if (analysesDataGrid.SelectedItems.Count == 1)
                {
                    object item = analysesDataGrid.SelectedItem;
                    // ItemType decides which viewable type each row is cast to; a row of the other
                    // type yields null.
                    afObject = viewModel.ItemType == WCF.ANSearchItemType.Analysis ? (item as UI.IANAnalysisViewable)?.AFObject :
                        (item as Notification.ANNotificationRuleViewable)?.AFObject;
                }

                viewModel.FocusedObject = afObject;              
            }
        }
    }
}
