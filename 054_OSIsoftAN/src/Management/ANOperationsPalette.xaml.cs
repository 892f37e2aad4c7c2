/*
 * Code-behind for the operations palette, which prepares its context menu each time it opens.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.Management
{
    internal partial class ANOperationsPalette
    {
        public ANOperationsPalette()
        {
            InitializeComponent();
        }
        private void Grid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            (this.DataContext as ANAnalysesManagementViewModel)?.ResetValidations();

            // Copied on every opening so the menu's bindings use the current view model.
            contextMenu.DataContext = this.DataContext;
        }
    }
}
