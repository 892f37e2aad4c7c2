/*
 * Connects the analysis menu logic to an AF tree view's context menu. Initialize subscribes to the
 * menu's Opening and MenuItemClicked events when the menu is an AFMenu, and Close removes both
 * subscriptions. Each handler passes the work to the logic object and shows any exception as an
 * error message instead of letting it escape the event.
 */
using System;
using System.ComponentModel;
using OSIsoft.AF.UI;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Client
{
    public class AnalysisAFTreeViewAddIn : IAFTreeViewAddIn
    {
        private readonly IAnalysisTreeViewAddInLogic _treeViewAddInLogic;

        public AnalysisAFTreeViewAddIn() : this(new AnalysisAFTreeViewAddInLogic())
        {
        }

        /// <summary>
        /// The logic object is required; null throws ArgumentNullException.
        /// </summary>
        internal AnalysisAFTreeViewAddIn(IAnalysisTreeViewAddInLogic treeViewAddInLogic)
        {
            if (treeViewAddInLogic == null)
            {
                throw new ArgumentNullException(nameof(treeViewAddInLogic));
            }

            _treeViewAddInLogic = treeViewAddInLogic;
        }

        internal AFTreeView TreeView { get; private set; }

        internal IAnalysisTreeViewAddInLogic TreeViewAddInLogic => _treeViewAddInLogic;

        /// <summary>
        /// The tree view is stored even when it is null, but events are hooked only on an AFMenu
        /// context menu.
        /// </summary>
        public void Initialize(AFTreeView treeview)
        {
            TreeView = treeview;
            if (treeview != null)
            {
                if (treeview.ContextMenuStrip is AFMenu treeViewMenu)
                {
                    treeViewMenu.Opening += TreeViewMenu_Opening;
                    treeViewMenu.MenuItemClicked += TreeViewMenu_MenuItemClicked;
                }
            }
        }

        /// <summary>
        /// Uses the tree view that is passed in rather than the stored one, and then clears the
        /// stored reference.
        /// </summary>
        public void Close(AFTreeView treeview)
        {
            if (treeview != null)
            {
                if (treeview.ContextMenuStrip is AFMenu treeViewMenu)
                {
                    treeViewMenu.Opening -= TreeViewMenu_Opening;
                    treeViewMenu.MenuItemClicked -= TreeViewMenu_MenuItemClicked;
                }
            }
            TreeView = null;
        }

        private void TreeViewMenu_Opening(object sender, CancelEventArgs args)
        {
            try
            {
                _treeViewAddInLogic.AddMenuItems(sender as AFMenu);
            }
            catch (Exception exc)
            {
                ANDrawingHelper.DisplayErrorMessage(null, null, null, exc);
            }
        }

        private void TreeViewMenu_MenuItemClicked(object sender, MenuItemClickedEventArgs args)
        {
            try
            {
                // The host form is looked up from the stored tree view; it becomes null when the
                // form does not implement IPlugInNavigation.
                _treeViewAddInLogic.ExecuteMenuCommand(sender as AFMenu, args, TreeView.FindForm() as IPlugInNavigation);
            }
            catch (Exception exc)
            {
                ANDrawingHelper.DisplayErrorMessage(null, null, null, exc);
            }
        }
    }
}
