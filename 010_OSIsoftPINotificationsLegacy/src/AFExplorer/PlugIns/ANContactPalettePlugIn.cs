using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using NLog;

using OSIsoft.AF;
using OSIsoft.AN.Constant;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.PINotifications.Legacy.Common;
using OSIsoft.PINotifications.Legacy.Common.UI;
using OSIsoft.PINotifications.Internal.Legacy;

namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
    /// <summary>
    /// Palette plug-in for contacts.
    /// </summary>
    public sealed class ANContactPalettePlugIn : AFPalettePlugIn
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ANContactPalettePlugIn"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ANContactPalettePlugIn(AFExplorerPlugIn parent) :
            base(parent, PaletteNames.ContactPalette, LocalizedResources.N_Contacts, Resources.ContactIcon.ToBitmap(), 500,
                 LocalizedResources.N_ContactPaletteTip)
        {
        }

        /// <summary>
        /// Gets or sets the helper that handles compatibility with the server version.
        /// </summary>
        public ICompatibilityHelper CompatibilityHelper
        {
            get { return _compatibilityHelper; }
            set
            {
                _compatibilityHelper = value;
                // A tree view built earlier takes the new helper as well.
                ANTreeView control = base.PaletteControl as ANTreeView;
                if (control != null)
                {
                    control.CompatibilityHelper = value;
                }
            }
        }

        /// <summary>
        /// Gets the control to be displayed when this palette is activated.
        /// </summary>
        /// <value>The palette control.</value>
        /// <remarks>
        /// Must derive from <T>Control</T> but can be any Winforms control.
        /// </remarks>
        public override Control PaletteControl
        {
            // The tree view, its context menu and its handlers are built on first read and stored
            // in the base, so this setup runs once per palette.
            get
            {
                // Create the contact palette tree view
                ANTreeView control = base.PaletteControl as ANTreeView;
                if (control == null)
                {
                    _Logger.Trace("Initializing palette control");
                    
                    // The context menu is created before the tree view, because the control is
                    // assigned _contextMenu right after.
                    SetupContextMenu();

                    control = new ANTreeView();
                    control.Name = "AFContactPalette";
                    control.ShowRootLines = true;
                    control.ShowPlusMinus = true;
                    control.ShowLines = false;
                    control.ShowNodeToolTips = true;
                    control.BorderStyle = BorderStyle.None;
                    control.ContextMenuStrip = _contextMenu;

                    control.ShowCheckOuts = false;
                    control.ShowDeliveryMethods = true;
                    control.GroupItems = true;
                    control.CompatibilityHelper = CompatibilityHelper;

                    // NOTE: help requested event handler is used to override the standard
                    // winforms behaviour which displays a help web page associated with
                    // the dragged item.  We just want our item to be dragged.
                    control.HelpRequested += control_HelpRequested;
                    control.ItemDrag += control_ItemDrag;
                    control.MouseDown += control_MouseDown;

                    _contextMenu.Opening += contextMenu_Opening;

                    // The control is stored before it is returned, so later reads take the early
                    // path and handlers are not attached twice.
                    base.PaletteControl = control;
                }

                return control;
            }
            set
            {
                base.PaletteControl = value;
            }
        }

        /// <summary>
        /// Gets the currently active database for this opened plug-in.
        /// </summary>
        ///	<value>
        /// The current <see cref="AFDatabase"/> associated with this plug-in.
        ///	</value>
        /// <remarks>
        /// AF Explorer uses a modal <see cref="AFDatabasePickerDialog"/> to allow the user to select and update the Database.
        /// This property only provides the current database selection.
        /// </remarks>
        public override AFDatabase Database
        {
            get
            {
                return base.Database;
            }
            set
            {
                try
                {
                    base.Database = value;

                    // A database change reloads the list only while the palette is active;
                    // otherwise the reload waits for OnSelected.
                    UpdateSoon();
                }
                catch (Exception ex)
                {
                    _Logger.Warn(ex, "Could not set database");
                    ANDrawingHelper.DisplayErrorMessage(PaletteControl, null, null, ex);
                }
            }
        }

        /// <summary>
        /// Update the list as soon as is convenient.
        /// </summary>
        public void UpdateSoon()
        {
            try
            {
                // An inactive palette is not redrawn; _needsUpdate defers the reload until
                // OnSelected.
                if (IsActive)
                {
                    UpdateNow();
                }
                else
                {
                    // Won't be visible until active
                    _needsUpdate = true;
                }
            }
            catch (Exception ex)
            {
                _Logger.Warn(ex, "Error in UpdateSoon");
                ANDrawingHelper.DisplayErrorMessage(PaletteControl, null, null, ex);
            }
        }

        /// <summary>
        /// Update the contacts in the list.
        /// </summary>
        public void UpdateNow()
        {
            try
            {
                ANTreeView treeview = PaletteControl as ANTreeView;

                if (treeview != null)
                {
                    UpdateContactList(treeview);
                }
            }
            catch (Exception ex)
            {
                _Logger.Warn(ex, "Error in UpdateNow");
                ANDrawingHelper.DisplayErrorMessage(PaletteControl, null, null, ex);
            }
            finally
            {
                // The flag is cleared even when the update fails, so a failed reload is not
                // retried on the next selection.
                _needsUpdate = false;
            }
        }

        /// <summary>
        /// OnSelected is called every time this palette is opened.
        /// </summary>
        /// <param name="sender">The object that is raising this event.</param>
        /// <param name="e">A <see cref="EventArgs"/> that provides data for the event.</param>
        public override void OnSelected(object sender, EventArgs e)
        {
            try
            {
                if (IsActive && _needsUpdate)
                {
                    UpdateNow();
                    _needsUpdate = false;
                }
            }
            catch (Exception ex)
            {
                _Logger.Warn(ex, "Error selecting item");
                ANDrawingHelper.DisplayErrorMessage(PaletteControl, null, null, ex);
            }
            finally
            {
                // The base selection always runs, even if the reload threw.
                base.OnSelected(sender, e);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Called when an item is dragged.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="ItemDragEventArgs"/> that contains the event data.</param>
        private void control_ItemDrag(object sender, ItemDragEventArgs e)
        {
            try
            {
                TreeNode node = e.Item as TreeNode;
                // Nodes are dragged as Copy so the drop target gets the contact and the palette
                // keeps it.
                node.TreeView.DoDragDrop(node, DragDropEffects.Copy);
            }
            catch (Exception ex)
            {
                _Logger.Warn(ex, "Error dragging item");
                ANDrawingHelper.DisplayErrorMessage(PaletteControl, null, null, ex);
            }
        }

        /// <summary>
        /// Called when help is requested.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="hlpevent">A <see cref="HelpEventArgs"/> that contains the event data.</param>
        private void control_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            try
            {
                // NOTE: This event handler is used to override the standard
                // winforms behaviour which displays a help web page associated with
                // the dragged item.  We just want our item to be dragged.
                hlpevent.Handled = true;
            }
            catch (Exception ex)
            {
                _Logger.Warn(ex, "Error requesting help");
                ANDrawingHelper.DisplayErrorMessage(PaletteControl, null, null, ex);
            }
        }

        /// <summary>
        /// Handles the MouseDown event of the control control. Used for drag-and-dropping from palette list
        /// in AF Explorer.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
        private void control_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // This drag path only applies when the sender is a ListBox, so it has no effect on
                // the tree view it is attached to.
                ListBox listBox = sender as ListBox;
                if (listBox != null && listBox.SelectedItem != null)
                {
                    listBox.DoDragDrop(listBox.SelectedItem, DragDropEffects.Copy);
                }
            }
            catch (Exception ex)
            {
                _Logger.Warn(ex, "Error on MouseDown");
                ANDrawingHelper.DisplayErrorMessage(PaletteControl, null, null, ex);
            }
        }

        private void contextMenu_Opening(object sender, System.EventArgs e)
        {
            // Remove is enabled only for saved contact search nodes; contacts and templates loaded
            // from the database cannot be removed here.
            if (base.PaletteControl is ANTreeView && base.PaletteControl != null)
            {
                TreeNode node = (base.PaletteControl as ANTreeView).SelectedNode;
                if (node != null && node.Tag is ANContactSearchInfo)
                {
                    _tsmiRemove.Enabled = true;
                    return;
                }
            }

            _tsmiRemove.Enabled = false;
        }

        private void tsmiRefresh_Click(object sender, System.EventArgs e)
        {
            UpdateNow();
        }

        private void tsmiRemove_Click(object sender, EventArgs e)
        {
            // Removal only takes the node out of the tree; an exception, such as no node being
            // selected, is swallowed without a message.
            try
            {
                (base.PaletteControl as ANTreeView).SelectedNode.Remove();
            }
            catch { }
        }
        #endregion Event Handlers

        /// <summary>
        /// Fills the treeview with the contacts of the current database.
        /// </summary>
        /// <param name="treeview">The treeview.</param>
        private void UpdateContactList(ANTreeView treeview)
        {
            // Preserve any added searches
            List<ANContactSearchInfo> searches = treeview.PersistContactSearches();

            // Searches are saved before the tree is cleared and restored after the reload, so a
            // refresh keeps the user's added searches.
            try
            {
                treeview.BeginUpdate();
                treeview.Clear();

                if (Database != null)
                {
                    // Nodes are added in a fixed order: the PI System entry, then the sorted
                    // templates, then the current user at the end.
                    treeview.AddContactToTreeview(Database.PISystem);

                    AFNotificationContactTemplates contactTemplates = Database.PISystem.NotificationContactTemplates;
                    // Sort is called on the collection taken from the PI System, so the order of
                    // that collection also changes for other users of it.
                    contactTemplates.Sort();

                    treeview.AddContactsToTreeview(contactTemplates);

                    // A failure to find the current user is only logged, so the rest of the tree
                    // still loads.
                    try
                    {
                        // Add in singleton user to the end of the tree
                        AFContact user = AFContact.GetCurrentUser(Database.PISystem);
                        if (user != null)
                        {
                            treeview.AddContactToTreeview(user, treeview.Nodes);
                        }
                    }
                    catch(Exception ex)
                    {
                        _Logger.Warn(ex, "Could not add current user to TreeView");
                    }

                    // Searches are restored only when a database is set; with no database the tree
                    // stays empty and the saved searches are lost.
                    treeview.RestoreSearches(searches);
                }
            }
            catch (Exception ex)
            {
                _Logger.Warn(ex, "Error updating treeview in UpdateContactList");
                treeview.RestoreSearches(searches);
                throw;
            }
            finally
            {
                // EndUpdate always runs to match BeginUpdate, so the tree is redrawn even after an
                // error.
                treeview.EndUpdate();
            }
        }
        
        /// <summary>
        /// Sets up context menu.
        /// </summary>
        private void SetupContextMenu()
        {
            _Logger.Trace("Setting up context menu for ANContactPalettePlugIn");
            
            _contextMenu = new ContextMenuStrip();
            ToolStripMenuItem refreshAlertsMenuItem = new ToolStripMenuItem();
            _tsmiRemove = new ToolStripMenuItem();

            // Remove menu item
            this._tsmiRemove.Image = OSIsoft.PINotifications.Legacy.Common.Resources.DeleteImage;
            this._tsmiRemove.Text = LocalizedResources.N_Remove;
            this._tsmiRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._tsmiRemove.Click += tsmiRemove_Click;
            // Remove starts disabled, and only the Opening handler enables it for a search node.
            this._tsmiRemove.Enabled = false;

            // Refresh menu item
            refreshAlertsMenuItem.Image = OSIsoft.PINotifications.Legacy.Common.Resources.RefreshImage;
            refreshAlertsMenuItem.Text = LocalizedResources.N_RefreshMenu;
            refreshAlertsMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            refreshAlertsMenuItem.Click += tsmiRefresh_Click;

            // _contextMenu
            this._contextMenu.Items.AddRange(new ToolStripItem[] { refreshAlertsMenuItem, _tsmiRemove });
            this._contextMenu.Name = "cmsContactPallette";
            this._contextMenu.Size = new System.Drawing.Size(170, 48);
        }
        
        #region Fields

        private static Logger _Logger = LogManager.GetCurrentClassLogger();
        private ICompatibilityHelper _compatibilityHelper;
        private ContextMenuStrip _contextMenu;
        private bool _needsUpdate = false;
        private ToolStripMenuItem _tsmiRemove;

        #endregion
    }
}
