/*
 * Code-behind for a WPF dialog that edits a category: the constructor binds the given view model
 * as the DataContext, and the OK and Cancel buttons set DialogResult to true or false and then
 * close the window.
 */
using System.Windows;

namespace OSIsoft.PINotifications.UI
{
    public partial class ANCategoriesCreatorDialog
    {
        internal ANCategoriesCreatorDialog(IANCategory categoryViewModel)
        {
            InitializeComponent();

            DataContext = categoryViewModel;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
