/*
 * Folder node in the contacts tree holding a name, an icon and child nodes. Items is assigned
 * through SetAndRaise with its property name, while Name and Icon are plain auto-properties
 * without that call.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    public class FolderViewModel : ViewModelBase, ITreeNodeViewModel
    {
        private ObservableCollection<ITreeNodeViewModel> _items;

        public string Name { get; set; }

        public ImageSource Icon { get; set; }

        public ObservableCollection<ITreeNodeViewModel> Items
        {
            get { return _items; }
            set
            {
                SetAndRaise(ref _items, value, "Items");
            }
        }

        public FolderViewModel()
        { }
    }
}
