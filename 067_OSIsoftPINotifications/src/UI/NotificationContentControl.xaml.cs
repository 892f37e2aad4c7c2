/*
 * Shows a tree of content items: a left click anywhere in a row toggles that item's expansion, and
 * a double-click on a selected item raises InsertContent. The event carries the item's data
 * context, which must implement IAddContent. Listeners subscribe to InsertContent to receive the
 * chosen item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using dt = OSIsoft.PINotifications.DuckTypes;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for NotificationContentControl.xaml
    /// </summary>
    public partial class NotificationContentControl : UserControl
    {
        public NotificationContentControl()
        {
            InitializeComponent();
        }

        public event EventHandler<InsertContentEventArgs> InsertContent;

        /// <summary>
        /// Walks up the visual tree recursively and returns the first TreeViewItem found; it
        /// returns null on reaching a non-visual object or the root, where GetParent yields null.
        /// </summary>
        private static TreeViewItem FindTreeViewItem(DependencyObject dependencyObject)
        {
            // Search up the visual tree until we get to either a TreeViewItem or null
            if (!(dependencyObject is Visual || dependencyObject is System.Windows.Media.Media3D.Visual3D))
            {
                return null;
            }

            var tvi = dependencyObject as TreeViewItem;
            if (tvi != null)
            {
                return tvi;
            }

            return FindTreeViewItem(VisualTreeHelper.GetParent(dependencyObject));
        }

        private void OnItemMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            //Override the default expansion behavior so that you can have the whole row expanded
            var tvitem = FindTreeViewItem(sender as DependencyObject);
            // Flipping IsExpanded here makes the whole row a toggle, not just the expander arrow.
            tvitem.IsExpanded = !tvitem.IsExpanded;
        }

        private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            var tvi = sender as TreeViewItem;
            // Only a selected item raises the event; unselected items and senders that are not
            // TreeViewItems are ignored.
            if (tvi == null || !tvi.IsSelected)
            {
                return;
            }

            // Items whose data context does not implement IAddContent do not raise InsertContent.
            var item = tvi.DataContext as IAddContent;
            if (item == null)
            {
                return;
            }

            InsertContent?.Invoke(this, new InsertContentEventArgs(item));
        }
    }
}
