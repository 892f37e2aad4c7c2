/*
 * A TreeView whose items, at every nesting level, are TreeListViewItem containers that can report
 * their depth for indenting. Both classes override container generation so each level produces
 * TreeListViewItem. Level depends on this, because it walks up through parent containers of that
 * type. The tree also exposes a ColumnHeaderContextMenu dependency property and supplies its own
 * automation peer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace OSIsoft.PINotifications.UI
{
    public class TreeListView : TreeView
    {
        /// <summary>
        /// Only stores a context menu; no behavior in this class reads it.
        /// </summary>
        public static readonly DependencyProperty ColumnHeaderContextMenuProperty =
          DependencyProperty.Register("ColumnHeaderContextMenu", typeof(ContextMenu), typeof(TreeListView));
        public ContextMenu ColumnHeaderContextMenu
        {
            get { return (ContextMenu)GetValue(ColumnHeaderContextMenuProperty); }
            set { SetValue(ColumnHeaderContextMenuProperty, value); }
        }

        #region Parent Related Methods

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // An item that is already a TreeListViewItem is used directly instead of being wrapped
            // in a new container.
            return (item is TreeListViewItem);
        }
        #endregion

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new TreeListViewAutomationPeer(this);
        }
    }

    public class TreeListViewItem : TreeViewItem
    {
        /// <summary>
        /// Level of this item.  Indent is based on this.
        /// </summary>
        public int Level
        {
            get
            {
                // Computed once and cached, with -1 meaning not yet computed. Example: a top-level
                // item gives 0, its child 1, and a grandchild 2.
                if (_level == -1)
                {
                    // For a top-level item the owner is the TreeListView, not a TreeListViewItem,
                    // so parent is null and the level is 0.
                    TreeListViewItem parent = ItemsControlFromItemContainer(this) as TreeListViewItem;
                    _level = (parent != null) ? parent.Level + 1 : 0;
                }
                return _level;
            }
        }
        int _level = -1;

        #region Parent Related Methods

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Nested children also get TreeListViewItem containers, so Level can keep walking up.
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is TreeListViewItem);
        }
        #endregion

    }
}
