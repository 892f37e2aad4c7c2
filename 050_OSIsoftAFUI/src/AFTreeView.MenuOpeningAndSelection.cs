/*
 * Fills the tree's context menu each time it opens, and filters selection changes. On opening,
 * listeners first get a cancellable notice. A paging node then gets a menu made only of paging
 * commands. Any other node may get a cached Sort submenu placed just before Refresh, with Paste
 * and Paste Reference enabled from clipboard contents, plus rename, delete, make or reset root,
 * case limits and the show or hide excluded attributes toggle. Sort submenus are built once,
 * stored on the selected node and re-checked from the tree's organization fields on every opening.
 * Selection events are dropped during drags or suppressed changes, and a mouse click on a paging
 * node moves to another page instead of raising a normal selection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class AFTreeView.
    /// </summary>
    public partial class AFTreeView : TreeView
    {
        #region Event handlers

        /// <summary>
        /// Called when [menu opening].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        private void OnMenuOpening(object sender, CancelEventArgs e)
        {
            // The sender is treated as an AFMenu; for any other sender the cast yields null and
            // the whole menu-building block below is skipped.
            AFMenu menu = sender as AFMenu;
            try
            {
                if (menu != null)
                {
                    // The original CancelEventArgs travels inside the notice, so handlers of the
                    // browser-menu event can see the opening and choose to cancel it.
                    MenuEventEventArgs afmenuEventArgs = new MenuEventEventArgs(menu, MenuEventEventArgs.MenuActionEventType.Opening, e);
                    OnBrowserMenuActive(afmenuEventArgs);
                    // When a handler sets Cancel, the method returns at once and leaves the menu
                    // exactly as it arrived, with no sort, paste, rename or root entries added.
                    if (afmenuEventArgs.Cancel)
                    {
                        return;
                    }

                    // process tree node paging first
                    if (this.SelectedNode is AFTreeNodeCollectionPaging)
                    {
                        // A paging node stands in for a page of hidden children, so every existing
                        // item is cleared and the menu is rebuilt from paging commands alone.
                        menu.Items.Clear();
                        // AddMenuItem can return null, so each tooltip assignment is guarded
                        // rather than assuming the item was created.
                        ToolStripMenuItem afmenuItem = menu.AddMenuItem(menu.Items, AFMenu.MenuCommand.ConfigurePageSize);
                        if (afmenuItem != null)
                        {
                            afmenuItem.ToolTipText = Resources.TT_ConfigurePageSize;
                        }

                        // A paging node points one way only, so just one step command is offered:
                        // Previous for a node with DirectionPrevious set, and Next for any other.
                        if (((AFTreeNodeCollectionPaging)this.SelectedNode).DirectionPrevious)
                        {
                            afmenuItem = menu.AddMenuItem(menu.Items, AFMenu.MenuCommand.DisplayPreviousPage);
                            if (afmenuItem != null)
                            {
                                afmenuItem.ToolTipText = Resources.TT_PreviousPage;
                            }
                        }
                        else
                        {
                            afmenuItem = menu.AddMenuItem(menu.Items, AFMenu.MenuCommand.DisplayNextPage);
                            if (afmenuItem != null)
                            {
                                afmenuItem.ToolTipText = Resources.TT_NextPage;
                            }
                        }

                        // Add an additional command to display a specific page
                        afmenuItem = menu.AddMenuItem(menu.Items, AFMenu.MenuCommand.ShowSelectPageNumberDialog);
                        if (afmenuItem != null)
                        {
                            afmenuItem.ToolTipText = Resources.TT_ShowSelectPageNumberDialog;
                        }
                        // Returning here skips the sort, paste, rename, root, case and
                        // excluded-attribute steps, which have no meaning for a paging
                        // placeholder.
                        return;
                    } // end of process tree node paging

                    // Each branch in this chain matches the menu's AF object type and adds a Sort
                    // submenu suited to that collection; only the first matching branch runs.
                    if (menu.AFObject is AFAnalysisTemplates)
                    {
                        // The Sort submenu is stored on the selected collection node, so nothing
                        // is added when the selection is not an AFTreeNodeCollection.
                        AFTreeNodeCollection afCollection = this.SelectedNode as AFTreeNodeCollection;
                        if (afCollection != null)
                        {
                            int insertIndex = 0;
                            // The Sort submenu goes at Refresh's index, so it lands just before
                            // Refresh; for example, with Refresh at index 3, Sort is inserted at 3
                            // and Refresh moves to 4.
                            ToolStripMenuItem afmenuItemInsert = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
                            if (afmenuItemInsert != null)
                            {
                                insertIndex = afmenu.Items.IndexOf(afmenuItemInsert);
                            }

                            // IndexOf returns -1 when the Refresh item is not a direct entry of
                            // Items; the index is then clamped to 0, which puts Sort at the top of
                            // the menu.
                            if (insertIndex < 0)
                            {
                                insertIndex = 0;
                            }

                            // The submenu and its child items are created on the first opening
                            // only and kept on the collection node, so later openings reuse the
                            // same ToolStripMenuItem objects.
                            if (afCollection.afmenuItemSort == null)
                            {
                                afCollection.afmenuItemSort = new AFMenu.ToolStripMenuItemParent(Resources.MENU_Sort);

                                afCollection.afmenuItemSortByName = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByName) as ToolStripMenuItem;
                                afCollection.afmenuItemSortByCategory = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByCategory) as ToolStripMenuItem;
                            }

                            // The check marks show the tree's current analysis-template
                            // arrangement; if that field holds any value other than ByName or
                            // ByCategory, neither item is checked.
                            afCollection.afmenuItemSortByName.Checked = this.analysisTemplateOrganization == AFTreeOrganization.ByName;
                            afCollection.afmenuItemSortByCategory.Checked = this.analysisTemplateOrganization == AFTreeOrganization.ByCategory;
                            afmenu.Items.Insert(insertIndex, afCollection.afmenuItemSort);
                        }
                    }
                    else if (AFHelper.GetIdentity(menu.AFObject) == AFIdentity.PlugInAnalysisRule)
                    {
                        // this happens when this is an analysis rule tree
                        AFTreeNodeCollection afCollection = this.SelectedNode as AFTreeNodeCollection;
                        // Same pattern as the analysis-template branch, except that the check
                        // marks follow analysisOrganization instead.
                        if (afCollection != null)
                        {
                            int insertIndex = 0;
                            ToolStripMenuItem afmenuItemInsert = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
                            if (afmenuItemInsert != null)
                            {
                                insertIndex = afmenu.Items.IndexOf(afmenuItemInsert);
                            }

                            if (insertIndex < 0)
                            {
                                insertIndex = 0;
                            }

                            if (afCollection.afmenuItemSort == null)
                            {
                                afCollection.afmenuItemSort = new AFMenu.ToolStripMenuItemParent(Resources.MENU_Sort);

                                afCollection.afmenuItemSortByName = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByName) as ToolStripMenuItem;
                                afCollection.afmenuItemSortByCategory = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByCategory) as ToolStripMenuItem;
                            }

                            // The marks are recomputed on every opening, so a change made to
                            // analysisOrganization since the last opening is reflected here.
                            afCollection.afmenuItemSortByName.Checked = this.analysisOrganization == AFTreeOrganization.ByName;
                            afCollection.afmenuItemSortByCategory.Checked = this.analysisOrganization == AFTreeOrganization.ByCategory;
                            afmenu.Items.Insert(insertIndex, afCollection.afmenuItemSort);
                        }
                    }
                    else if (menu.AFObject is AFElementTemplates)
                    {
                        // Template collections carry a filter type that decides which Sort choices
                        // exist and which organization setting applies.
                        AFTreeNodeCollection afCollection = this.SelectedNode as AFTreeNodeCollection;
                        if (afCollection != null)
                        {
                            int insertIndex = 0;
                            ToolStripMenuItem afmenuItemInsert = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
                            if (afmenuItemInsert != null)
                            {
                                insertIndex = afmenu.Items.IndexOf(afmenuItemInsert);
                            }

                            if (insertIndex < 0)
                            {
                                insertIndex = 0;
                            }

                            // The filter type defaults to AFElement and is replaced only when the
                            // collection's AFFilter actually holds a Type; a null or non-Type
                            // filter keeps the default.
                            Type filterType = typeof(AFElement);
                            if (afCollection.AFFilter is Type)
                            {
                                filterType = afCollection.AFFilter as Type;
                            }

                            // The optional child items are added only on this first build, based
                            // on the filter type at that moment; later openings never add or
                            // remove them.
                            if (afCollection.afmenuItemSort == null)
                            {
                                afCollection.afmenuItemSort = new AFMenu.ToolStripMenuItemParent(Resources.MENU_Sort);

                                afCollection.afmenuItemSortByName = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByName) as ToolStripMenuItem;
                                afCollection.afmenuItemSortByCategory = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByCategory) as ToolStripMenuItem;

                                // Notification doesn't support template inheritance because you can't instantiate a notification from a template and can't derive from a notification
                                if (filterType != typeof(AFNotification))
                                {
                                    // The inheritance item exists for every filter type except
                                    // AFNotification, so the field stays null for notification
                                    // template collections.
                                    afCollection.afmenuItemSortByTemplateInheritance = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByTemplateInheritance) as ToolStripMenuItem;
                                }

                                // Case, notifications, and transfers don't support template references
                                if (filterType != typeof(AFCase) && filterType != typeof(AFNotification) && filterType != typeof(AFTransfer))
                                {
                                    // The references item is skipped for AFCase, AFNotification
                                    // and AFTransfer filters, so its field stays null for those
                                    // collections.
                                    afCollection.afmenuItemSortByTemplateReferences = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByTemplateReferences) as ToolStripMenuItem;
                                }
                            }

                            // The organization is looked up per filter type, so each kind of
                            // template collection keeps its own arrangement.
                            AFTreeOrganization sortOrganization = this.GetTemplateSubtreeOrganization(filterType);

                            afCollection.afmenuItemSortByName.Checked = sortOrganization == AFTreeOrganization.ByName;

                            // This check matches the one at creation, so the inheritance item is
                            // only touched when it was actually built; the two conditions must
                            // stay in step.
                            if (filterType != typeof(AFNotification))
                            {
                                afCollection.afmenuItemSortByTemplateInheritance.Checked = sortOrganization == AFTreeOrganization.ByTemplateInheritance;
                            }

                            afCollection.afmenuItemSortByCategory.Checked = sortOrganization == AFTreeOrganization.ByCategory;

                            // Same test as at creation, guarding the references item, which exists
                            // only for filter types other than case, notification and transfer.
                            if (filterType != typeof(AFCase) && filterType != typeof(AFNotification) && filterType != typeof(AFTransfer))
                            {
                                afCollection.afmenuItemSortByTemplateReferences.Checked = sortOrganization == AFTreeOrganization.ByTemplateReferences;
                            }

                            // The submenu carries up to four children: name and category always,
                            // plus inheritance and references when the filter type allows them.
                            afmenu.Items.Insert(insertIndex, afCollection.afmenuItemSort);
                        }
                    }
                    else if (menu.AFObject is AFElements || menu.AFObject is AFBaseElements)
                    {
                        // Element collections get name, category and template sort choices, and
                        // the last two can be disabled for large collections.
                        AFTreeNodeCollection afCollection = this.SelectedNode as AFTreeNodeCollection;
                        if (afCollection != null)
                        {
                            int insertIndex = 0;
                            ToolStripMenuItem afmenuItemInsert = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
                            if (afmenuItemInsert != null)
                            {
                                insertIndex = afmenu.Items.IndexOf(afmenuItemInsert);
                            }

                            if (insertIndex < 0)
                            {
                                insertIndex = 0;
                            }

                            if (afCollection.afmenuItemSort == null)
                            {
                                afCollection.afmenuItemSort = new AFMenu.ToolStripMenuItemParent(Resources.MENU_Sort);
                                afCollection.afmenuItemSortByName = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByName) as ToolStripMenuItem;
                                afCollection.afmenuItemSortByCategory = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByCategory) as ToolStripMenuItem;
                                // The template choice is stored in the inheritance field but uses
                                // the MENU_SortByTemplate label instead of the inheritance label
                                // used for templates.
                                afCollection.afmenuItemSortByTemplateInheritance = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByTemplate) as ToolStripMenuItem;
                            }

                            // When the collection exceeds the sort limit, supportedOrg is false:
                            // category and template are disabled, name stays enabled, and all
                            // three show the by-name-only tooltip; otherwise the tooltips are set
                            // to empty.
                            bool supportedOrg = !AFHelper.ExceedsCollectionSortLimit(menu.AFObject as AFElements);
                            string disabledOrgToolTip = supportedOrg ? string.Empty : Resources.TT_TreeArrangingByNameOnly;

                            // Check marks follow elementOrganization even when the matching item
                            // is disabled, so a category arrangement chosen earlier still shows as
                            // checked.
                            afCollection.afmenuItemSortByName.Checked = elementOrganization == AFTreeOrganization.ByName;
                            afCollection.afmenuItemSortByName.ToolTipText = disabledOrgToolTip;
                            afCollection.afmenuItemSortByTemplateInheritance.Checked = elementOrganization == AFTreeOrganization.ByTemplateInheritance;
                            afCollection.afmenuItemSortByTemplateInheritance.Enabled = supportedOrg;
                            afCollection.afmenuItemSortByTemplateInheritance.ToolTipText = disabledOrgToolTip;
                            afCollection.afmenuItemSortByCategory.Checked = elementOrganization == AFTreeOrganization.ByCategory;
                            afCollection.afmenuItemSortByCategory.Enabled = supportedOrg;
                            afCollection.afmenuItemSortByCategory.ToolTipText = disabledOrgToolTip;
                            afmenu.Items.Insert(insertIndex, afCollection.afmenuItemSort);
                        }
                    }
                    else if (menu.AFObject is AFTables)
                    {
                        // Table collections offer name and category, with check marks from
                        // tableOrganization.
                        AFTreeNodeCollection afCollection = this.SelectedNode as AFTreeNodeCollection;
                        if (afCollection != null)
                        {
                            int insertIndex = 0;
                            ToolStripMenuItem afmenuItemInsert = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
                            if (afmenuItemInsert != null)
                            {
                                insertIndex = afmenu.Items.IndexOf(afmenuItemInsert);
                            }

                            if (insertIndex < 0)
                            {
                                insertIndex = 0;
                            }

                            if (afCollection.afmenuItemSort == null)
                            {
                                afCollection.afmenuItemSort = new AFMenu.ToolStripMenuItemParent(Resources.MENU_Sort);

                                afCollection.afmenuItemSortByName = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByName) as ToolStripMenuItem;
                                afCollection.afmenuItemSortByCategory = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByCategory) as ToolStripMenuItem;
                            }

                            afCollection.afmenuItemSortByName.Checked = this.tableOrganization == AFTreeOrganization.ByName;
                            afCollection.afmenuItemSortByCategory.Checked = this.tableOrganization == AFTreeOrganization.ByCategory;
                            afmenu.Items.Insert(insertIndex, afCollection.afmenuItemSort);
                        }
                    }
                    else if (menu.AFObject is AFTableConnections)
                    {
                        // Table connections read the same tableOrganization field as tables, so
                        // both menus show the same arrangement.
                        AFTreeNodeCollection afCollection = this.SelectedNode as AFTreeNodeCollection;
                        if (afCollection != null)
                        {
                            int insertIndex = 0;
                            ToolStripMenuItem afmenuItemInsert = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
                            if (afmenuItemInsert != null)
                            {
                                insertIndex = afmenu.Items.IndexOf(afmenuItemInsert);
                            }

                            if (insertIndex < 0)
                            {
                                insertIndex = 0;
                            }

                            if (afCollection.afmenuItemSort == null)
                            {
                                afCollection.afmenuItemSort = new AFMenu.ToolStripMenuItemParent(Resources.MENU_Sort);

                                afCollection.afmenuItemSortByName = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByName) as ToolStripMenuItem;
                                afCollection.afmenuItemSortByCategory = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByCategory) as ToolStripMenuItem;
                            }

                            afCollection.afmenuItemSortByName.Checked = this.tableOrganization == AFTreeOrganization.ByName;
                            afCollection.afmenuItemSortByCategory.Checked = this.tableOrganization == AFTreeOrganization.ByCategory;
                            afmenu.Items.Insert(insertIndex, afCollection.afmenuItemSort);
                        }
                    }
                    else if (menu.AFObject is AFReferenceTypes)
                    {
                        // Reference-type collections offer name and category, with check marks
                        // from referenceTypeOrganization.
                        AFTreeNodeCollection afCollection = this.SelectedNode as AFTreeNodeCollection;
                        if (afCollection != null)
                        {
                            int insertIndex = 0;
                            ToolStripMenuItem afmenuItemInsert = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
                            if (afmenuItemInsert != null)
                            {
                                insertIndex = afmenu.Items.IndexOf(afmenuItemInsert);
                            }

                            if (insertIndex < 0)
                            {
                                insertIndex = 0;
                            }

                            if (afCollection.afmenuItemSort == null)
                            {
                                afCollection.afmenuItemSort = new AFMenu.ToolStripMenuItemParent(Resources.MENU_Sort);

                                afCollection.afmenuItemSortByName = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByName) as ToolStripMenuItem;
                                afCollection.afmenuItemSortByCategory = afCollection.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByCategory) as ToolStripMenuItem;
                            }

                            afCollection.afmenuItemSortByName.Checked = this.referenceTypeOrganization == AFTreeOrganization.ByName;
                            afCollection.afmenuItemSortByCategory.Checked = this.referenceTypeOrganization == AFTreeOrganization.ByCategory;
                            afmenu.Items.Insert(insertIndex, afCollection.afmenuItemSort);
                        }
                    }
                    else if (menu.AFObject is AFEventFrameSearch)
                    {
                        // For event frame searches, the submenu is stored on any AFTreeNode, since
                        // the selected search node need not be a collection node.
                        AFTreeNode eventFrameSearchTreeNode = this.SelectedNode as AFTreeNode;
                        if (eventFrameSearchTreeNode != null)
                        {
                            int insertIndex = 0;
                            ToolStripMenuItem afmenuItemInsert = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
                            if (afmenuItemInsert != null)
                            {
                                insertIndex = afmenu.Items.IndexOf(afmenuItemInsert);
                            }

                            if (insertIndex < 0)
                            {
                                insertIndex = 0;
                            }

                            if (eventFrameSearchTreeNode.afmenuItemSort == null)
                            {
                                eventFrameSearchTreeNode.afmenuItemSort = new AFMenu.ToolStripMenuItemParent(Resources.MENU_Sort);

                                // There are six choices: name, end time, start time, category,
                                // template and search-result order; the search-result item
                                // corresponds to ByUnsorted.
                                eventFrameSearchTreeNode.afmenuItemSortByName = eventFrameSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByName) as ToolStripMenuItem;
                                eventFrameSearchTreeNode.afmenuItemSortByEndTime = eventFrameSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByEndTime) as ToolStripMenuItem;
                                eventFrameSearchTreeNode.afmenuItemSortByStartTime = eventFrameSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByStartTime) as ToolStripMenuItem;
                                eventFrameSearchTreeNode.afmenuItemSortByCategory = eventFrameSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByCategory) as ToolStripMenuItem;
                                eventFrameSearchTreeNode.afmenuItemSortByTemplateInheritance = eventFrameSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByTemplate) as ToolStripMenuItem;
                                eventFrameSearchTreeNode.afmenuItemSortByUnsorted = eventFrameSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortBySearchResults) as ToolStripMenuItem;
                            }

                            // At most one of the six is checked, namely the one that equals
                            // eventFrameOrganization; any other value leaves all of them
                            // unchecked.
                            eventFrameSearchTreeNode.afmenuItemSortByName.Checked = this.eventFrameOrganization == AFTreeOrganization.ByName;
                            eventFrameSearchTreeNode.afmenuItemSortByEndTime.Checked = this.eventFrameOrganization == AFTreeOrganization.ByEndTime;
                            eventFrameSearchTreeNode.afmenuItemSortByStartTime.Checked = this.eventFrameOrganization == AFTreeOrganization.ByStartTime;
                            eventFrameSearchTreeNode.afmenuItemSortByTemplateInheritance.Checked = this.eventFrameOrganization == AFTreeOrganization.ByTemplateInheritance;
                            eventFrameSearchTreeNode.afmenuItemSortByCategory.Checked = this.eventFrameOrganization == AFTreeOrganization.ByCategory;
                            eventFrameSearchTreeNode.afmenuItemSortByUnsorted.Checked = this.eventFrameOrganization == AFTreeOrganization.ByUnsorted;
                            afmenu.Items.Insert(insertIndex, eventFrameSearchTreeNode.afmenuItemSort);
                        }
                    }
                    else if (menu.AFObject is AFTransferSearch)
                    {
                        // Transfer searches build the same six-item submenu, with check marks from
                        // transferOrganization instead.
                        AFTreeNode transferSearchTreeNode = this.SelectedNode as AFTreeNode;
                        if (transferSearchTreeNode != null)
                        {
                            int insertIndex = 0;
                            ToolStripMenuItem afmenuItemInsert = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
                            if (afmenuItemInsert != null)
                            {
                                insertIndex = afmenu.Items.IndexOf(afmenuItemInsert);
                            }

                            if (insertIndex < 0)
                            {
                                insertIndex = 0;
                            }

                            if (transferSearchTreeNode.afmenuItemSort == null)
                            {
                                transferSearchTreeNode.afmenuItemSort = new AFMenu.ToolStripMenuItemParent(Resources.MENU_Sort);

                                transferSearchTreeNode.afmenuItemSortByName = transferSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByName) as ToolStripMenuItem;
                                transferSearchTreeNode.afmenuItemSortByEndTime = transferSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByEndTime) as ToolStripMenuItem;
                                transferSearchTreeNode.afmenuItemSortByStartTime = transferSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByStartTime) as ToolStripMenuItem;
                                transferSearchTreeNode.afmenuItemSortByCategory = transferSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByCategory) as ToolStripMenuItem;
                                transferSearchTreeNode.afmenuItemSortByTemplateInheritance = transferSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortByTemplate) as ToolStripMenuItem;
                                transferSearchTreeNode.afmenuItemSortByUnsorted = transferSearchTreeNode.afmenuItemSort.DropDownItems.Add(Resources.MENU_SortBySearchResults) as ToolStripMenuItem;
                            }

                            transferSearchTreeNode.afmenuItemSortByName.Checked = this.transferOrganization == AFTreeOrganization.ByName;
                            transferSearchTreeNode.afmenuItemSortByEndTime.Checked = this.transferOrganization == AFTreeOrganization.ByEndTime;
                            transferSearchTreeNode.afmenuItemSortByStartTime.Checked = this.transferOrganization == AFTreeOrganization.ByStartTime;
                            transferSearchTreeNode.afmenuItemSortByTemplateInheritance.Checked = this.transferOrganization == AFTreeOrganization.ByTemplateInheritance;
                            transferSearchTreeNode.afmenuItemSortByCategory.Checked = this.transferOrganization == AFTreeOrganization.ByCategory;
                            transferSearchTreeNode.afmenuItemSortByUnsorted.Checked = this.transferOrganization == AFTreeOrganization.ByUnsorted;
                            afmenu.Items.Insert(insertIndex, transferSearchTreeNode.afmenuItemSort);
                        }
                    }

                    // Paste is enabled only when an AF object is on the clipboard and the selected
                    // node's identity is a valid drop target for it; in every other case it is
                    // disabled.
                    ToolStripMenuItem pasteMenuItem = afmenu.FindMenuItem(AFMenu.MenuCommand.Paste);
                    if (pasteMenuItem != null)
                    {
                        bool enablePasteLinkCopyCommand = false;
                        // A selection that is not an AFTreeNode has no identity to test, so paste
                        // stays disabled for it.
                        AFTreeNode treeNode = this.SelectedNode as AFTreeNode;
                        if (ClipboardHelper.IsAFObjectOnClipboard && treeNode != null)
                        {
                            enablePasteLinkCopyCommand = ClipboardHelper.ValidDropTarget(treeNode.Identity);
                        }

                        pasteMenuItem.Enabled = enablePasteLinkCopyCommand;

                        // Paste Reference needs paste to be possible and, in addition, the
                        // clipboard object's identity to qualify for reference pasting.
                        ToolStripMenuItem pasteReferenceMenuItem = afmenu.FindMenuItem(AFMenu.MenuCommand.PasteReference);
                        if (pasteReferenceMenuItem != null)
                        {
                            bool pasteReferenceEnabled = false;
                            if (enablePasteLinkCopyCommand)
                            {
                                AFElementType referenceElementType;
                                // Only the returned identity is used here to decide whether Paste
                                // Reference is enabled.
                                AFIdentity identity = ClipboardHelper.GetClipboardAFIdentity(out referenceElementType);
                                pasteReferenceEnabled = AFHelper.IsPasteReferenceIdentity(identity);
                            }

                            pasteReferenceMenuItem.Enabled = pasteReferenceEnabled;
                        }
                    }
                }

                AFHelper.GetIdentity(menu.AFObject);
                // Rename is added unless the selection is an arranged grouping node or the menu's
                // object is a search reserved for internal use.
                if (!(SelectedNode is AFTreeNodeArrangedCollection) && !AFSearchBase.IsSpecialInternalUse(menu.AFObject))
                {
                    afmenu.InsertRename();

                    // Special case where delete is available for Event Frame and Transfer Search
                    if (menu.AFObject is AFSearchBase)
                    {
                        // Search objects are the one case where delete is added together with
                        // rename.
                        afmenu.InsertDelete(true);
                    }
                }

                // Root changes are offered only for element nodes, and only when the tree allows
                // its root to change.
                if (this.allowRootToBeChanged && menu != null)
                {
                    if (menu.AFObject is AFElement)
                    {
                        // find a place to insert this menu item
                        int insertIndex = 0;
                        // As with Sort, the root item is inserted at Refresh's index; if Refresh
                        // is absent the index stays 0 and the item goes to the top.
                        ToolStripMenuItem insertMenuItem = afmenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
                        if (insertMenuItem != null)
                        {
                            insertIndex = this.afmenu.Items.IndexOf(insertMenuItem);
                        }

                        // Reset is offered on the first top-level node when earlier roots are
                        // stacked, so a changed root can be undone.
                        if (afrootStack != null && afrootStack.Count > 0 && SelectedNode == this.Nodes[0])
                        {
                            if (afmenuItemResetRootNode == null)
                            {
                                // Both root items are created lazily on first use and then reused
                                // on later openings.
                                afmenuItemResetRootNode = new AFMenu.ToolStripMenuItemParent(Resources.MENU_ResetRootNode);
                            }

                            afmenu.Items.Insert(insertIndex, afmenuItemResetRootNode);
                        }
                        else if (SelectedNode != this.Nodes[0])
                        {
                            if (afmenuItemMakeRootNode == null)
                            {
                                afmenuItemMakeRootNode = new AFMenu.ToolStripMenuItemParent(Resources.MENU_MakeRootNode);
                            }

                            afmenu.Items.Insert(insertIndex, afmenuItemMakeRootNode);
                        }
                    }
                }

                // Case associations are fixed and do not support delete and add
                if (this.AFRootContext is AFCase)
                {
                    // Inside a case context, add-to-case stays only on nodes wrapping a base
                    // element collection and is removed from every other node.
                    ToolStripItem toolStripItem = afmenu.FindMenuItem(AFMenu.MenuCommand.AddElementToCase);
                    if (toolStripItem != null)
                    {
                        AFTreeNode afTreeNode = this.SelectedNode as AFTreeNode;
                        if (afTreeNode == null || !(afTreeNode.AFObject is AFBaseElements))
                        {
                            afmenu.RemoveMenuItem(AFMenu.MenuCommand.AddElementToCase);
                        }
                    }

                    toolStripItem = afmenu.FindMenuItem(AFMenu.MenuCommand.Delete);
                    if (toolStripItem != null)
                    {
                        AFTreeNode afTreeNode = this.SelectedNode as AFTreeNode;
                        // Delete is disabled when the selection is not an AFTreeNode or wraps the
                        // case itself.
                        if (afTreeNode == null || afTreeNode.AFObject is AFCase)
                        {
                            toolStripItem.Enabled = false;
                        }
                    }
                }

                // Show Excluded/Hide Excluded
                if (AFOperations.ServerSupportsExcludedAndHidden)
                {
                    // Attributes or collection of attributes
                    if (menu.AFObject is AFAttribute || menu.AFObject is AFAttributes)
                    {
                        // The menu offers the opposite of the current state: Hide while excluded
                        // attributes are shown, and Show otherwise, placed before Refresh.
                        if (AFOperations.ShowExcludedAttributes)
                        {
                            afmenu.InsertMenuItemBefore(AFMenu.MenuCommand.HideExcludedAttributes, AFMenu.MenuCommand.Refresh);
                        }
                        else
                        {
                            afmenu.InsertMenuItemBefore(AFMenu.MenuCommand.ShowExcludedAttributes, AFMenu.MenuCommand.Refresh);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while building the menu is shown to the user as an error
                // message and does not escape the event handler.
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        #endregion

        /// <summary>
        /// Overrides when after select.
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // Selections made while dragging are ignored, and AfterSelect is not raised for them.
            if (DragInEffect)
            {
                return;
            }
            // When selection changes are marked to be ignored, the base handler is skipped, so
            // AfterSelect listeners are not told.
            if (this.IgnoreSelectionChange)
            {
                return;
            }

            // A paging node is never reported as a normal selection: a mouse click performs
            // paging, and keyboard or code selection of it does nothing.
            if (SelectedNode is AFTreeNodeCollectionPaging)
            {
                if (e.Action == TreeViewAction.ByMouse)
                {
                    ((AFTreeNodeCollectionPaging)SelectedNode).PerformPaging(true);
                }
            }
            else
            {
                // Only ordinary nodes reach the base handler, which raises the standard
                // AfterSelect event.
                base.OnAfterSelect(e);
            }
        }
    }
}
