/*
 * Code-behind for a service-picking dialog. OK sets DialogResult to true, which closes the window
 * as accepted, and Cancel just closes it. Typing in the search box filters the list bound to the
 * DataContext, which must be an ObservableCollection of SelectService, down to services whose
 * display name contains the text.
 */
using System.Windows;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Interaction logic for SelectServices.xaml
    /// </summary>
    public partial class SelectServices
    {
        private System.ComponentModel.ICollectionView _searchFilterView;
        public SelectServices()
        {
            InitializeComponent();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            // Runs here because the window's native handle exists by this point.
            IconHelper.RemoveIcon(this);
        }
        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            //Grab the original, unfiltered List
            var list = (System.Collections.ObjectModel.ObservableCollection<SelectService>)DataContext;
            // The default view is shared by every control bound to this collection, so the filter
            // changes what the list shows without removing items from the collection.
            _searchFilterView = System.Windows.Data.CollectionViewSource.GetDefaultView(list);
            //Filter our ICollection
            if (string.IsNullOrEmpty(textBoxSearch.Text))
            {
                _searchFilterView.Filter = null;
            }
            else
            {
                _searchFilterView.Filter = (t =>
                {
                    // Case-insensitive substring match: "my s" matches "My Service".
                    return (((SelectService)t).Service.DisplayName.IndexOf(textBoxSearch.Text, System.StringComparison.OrdinalIgnoreCase) >= 0);
                });
            }
        }
    }
}
