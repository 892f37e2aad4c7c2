using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using NLog;

using OSIsoft.AF;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.PINotifications.Legacy.Common;
using OSIsoft.PINotifications.Legacy.Common.UI;

namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
    /// <summary>
    /// PlugIn for browsing contact lists and managing contacts.
    /// </summary>
    [AFHides("OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns.AFContactNavigatorPlugin")]
    public sealed class ANContactNavigatorPlugin : AFNavigatorPlugIn
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ANContactNavigatorPlugin"/> class.
        /// </summary>
        public ANContactNavigatorPlugin(AFExplorerPlugIn host)
            : base(host, "AFContactNavigator", LocalizedResources.N_Contacts, Resources.GroupIcon.ToBitmap(), 700)
        {
            // The Global Formats entry is added to the host's Tools menu once, when the navigator
            // is built, rather than merged through the plug-in's own menu strip.
            ToolStripMenuItem globalFormatsMenuItem = new ToolStripMenuItem(LocalizedResources.N_GlobalFormats,
                                                                            Resources.MessageGlobal)
            {
                ImageTransparentColor = Color.Magenta
            };
            globalFormatsMenuItem.Click += ShowGlobalFormats;

            // When the host has no standard Tools menu, the Global Formats item is created but
            // never shown.
            ToolStripMenuItem menuItem = StandardToolsMenuItem;
            if (menuItem != null)
            {
                // An index of 0 also falls through to Add, so the item is only inserted when the
                // options item is found past the first position; it then goes one slot before the
                // item just above options.
                int optionsMenuIndex = menuItem.DropDownItems.IndexOfKey(OptionsMenuName);
                if (optionsMenuIndex > 0)
                    menuItem.DropDownItems.Insert(optionsMenuIndex - 1, globalFormatsMenuItem);
                else
                    menuItem.DropDownItems.Add(globalFormatsMenuItem);
            }
        }

        /// <summary>
        /// Gets the Standard Tools menu item, if it exists.
        /// </summary>
        public ToolStripMenuItem StandardToolsMenuItem
        {
            get
            {
                // The Tools menu is found by its merge index of 500 rather than by name, so it
                // still matches when the menu text is localized.
                if (HostPlugIn.StandardMenu != null)
                {
                    foreach (ToolStripItem item in HostPlugIn.StandardMenu.Items)
                    {
                        ToolStripMenuItem toolItem = item as ToolStripMenuItem;
                        if (item.MergeIndex == 500 && toolItem != null)
                            return toolItem;
                    }
                }
                return null;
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
                    // The base database is set first so that the browser below reads the new value
                    // from base.Database.
                    base.Database = value;

                    // Disable the AF Designers if we don't have write permission on the AFDatabase Element
                    DesignerForm.ReadOnly = (value == null || value.PISystem == null ||
                                             value.PISystem.Security == null || !value.PISystem.Security.CanWrite);

                    // The browser is refreshed with UpdateSoon, which may defer the work, and the
                    // pending-reset flag is cleared because this refresh covers it.
                    ContactBrowser.Database = base.Database;
                    ContactBrowser.UpdateSoon();
                    _resetDatabase = false;
                }
                catch (Exception ex)
                {
                    // A failure here is logged and shown to the user rather than rethrown, so the
                    // host keeps running with whatever database state was reached.
                    _Logger.Debug(ex, "Exception during set_Database");
                    ANDrawingHelper.DisplayErrorMessage(ContactBrowser, null, null, ex);
                }
            }
        }

        /// <summary>
        /// Gets or sets the helper that handles compatibility with the server version.
        /// </summary>
        public ICompatibilityHelper CompatibilityHelper { get; set; }

        #region Control Helper Methods

        /// <summary>
        /// Gets the contact browser.
        /// </summary>
        internal ANContactBrowser ContactBrowser
        {
            get
            {
                // The browser is created lazily with the designer form, and it takes
                // CompatibilityHelper only on first access, so the helper must be set before
                // anything reads ContactBrowser.
                if (_contactBrowser == null)
                {
                    _contactBrowser = DesignerForm.ContactBrowser;
                    _contactBrowser.CompatibilityHelper = this.CompatibilityHelper;
                }
                return _contactBrowser;
            }
        }

        /// <summary>
        /// Gets the contact viewer.
        /// </summary>
        internal ANContactViewer ContactViewer
        {
            get
            {
                if (_contactViewer == null)
                {
                    _contactViewer = DesignerForm.ContactViewer;
                }
                return _contactViewer;
            }
        }
        
        /// <summary>
        /// Gets the contact designer form (creates it if necessary).
        /// </summary>
        private ANContactDesignerForm DesignerForm
        {
            get
            {
                // One designer form owns the browser, viewer, palette and merge menus, so every
                // accessor shares a single instance.
                if (_designerForm == null)
                {
                    _designerForm = new ANContactDesignerForm(this);
                }
                return _designerForm;
            }
        }

        #endregion Control Helper Methods

        #region IAFNavigatorPlugin Members

        /// <summary>
        /// Returns the browsing control.
        /// </summary>
        /// <returns>A <see cref="Control"/>.</returns>
        /// <remarks>
        /// This method should create the navigation Control if not created and return it.
        /// </remarks>
        public override Control GetBrowserControl()
        {            
            return ContactBrowser;
        }

        /// <summary>
        /// Returns the viewer control.
        /// </summary>
        /// <returns>A <see cref="Control"/>.</returns>
        /// <remarks>
        /// This method should create the Viewer Control if not created and return it.
        /// </remarks>
        public override Control GetViewerControl()
        {
            return ContactViewer;
        }

        #endregion

        #region AFPlugIn Members

        /// <summary>
        /// Set the plugin active. The host class expects to retrieve one of the two
        /// GetMergeMenu or GetMergeToolStrip elements to merge into the standard AFExplorer menu and toolbars.
        /// </summary>
        /// <returns>A <see cref="MenuStrip"/> containing the plugin menus.</returns>
        public override MenuStrip GetMergeMenu()
        {
            return DesignerForm.MenuStrip;
        }

        /// <summary>
        /// Gets the tool strip to merge into the standard AFExplorer menu.
        /// </summary>
        /// <returns>
        /// A <see cref="ToolStrip"/> containing the plugin buttons.
        /// </returns>
        public override ToolStrip GetMergeToolStrip()
        {
            return DesignerForm.ToolStrip;
        }

        /// <summary>
        /// OnSelected is called every time the plugin is selected in AF Explorer.
        /// Code here should aim to be idempotent.
        /// </summary>
        /// <param name="sender">The object that is raising this event.</param>
        /// <param name="e">A <see cref="EventArgs"/> that provides data for the event.</param>
        public override void OnSelected(object sender, EventArgs e)
        {
            try
            {
                // IsInitializing is set while the base selection runs and the palette activates,
                // and the finally block always clears it even when activation throws.
                ContactBrowser.IsInitializing = true;

                try
                {
                    base.OnSelected(sender, e);

                    // HostPlugIn is assumed to be an ANContactPlugin; any other host makes the
                    // cast yield null and the next line throws into the outer handler.
                    ANContactPlugin host = HostPlugIn as ANContactPlugin;
                    host.PalettePlugIn.Activate();
                }
                finally
                {
                    ContactBrowser.IsInitializing = false;
                }

                // When a database reset is pending, the browser is refreshed again after
                // initialization.
                if (_resetDatabase)
                {
                    ContactBrowser.UpdateSoon();
                    _resetDatabase = false;
                }

                // Reset the selection on the ContactLists
                ContactBrowser.SelectNone();
            }
            catch (Exception ex)
            {
                _Logger.Debug(ex, "Exception during OnSelected");
                ANDrawingHelper.DisplayErrorMessage(ContactBrowser, null, null, ex);
            }
        }

        /// <summary>
        /// OnApplyChanges provides the argument to the parent AF Plugin to optionally cancel applying changes.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
        public override void OnApplyChanges(object sender, CancelEventArgs e)
        {
            try
            {
                // The viewer's edits are copied from the UI before the base applies them;
                // _contactViewer is read directly, so the viewer must already have been created.
                _contactViewer.ScrapeUI();
                base.OnApplyChanges(sender, e);
            }
            catch (Exception ex)
            {
                _Logger.Debug(ex, "Exception in OnApplyChanges");
                ANDrawingHelper.DisplayErrorMessage(_contactViewer, null, null, ex);
                // Cancelling tells the host not to go on with the commit after the apply fails.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A plug-in can enabled the Commit button, but the implementation should complete the operation
        /// in the OnApplyChanges method.
        ///	If a plug-in sets CancelEventArgs.Cancel to cancel, the calling application should not call OnApplyChanges.
        ///	If OnApplyChanges is cancelled, the plug-in should still have a mechanism to complete the operation in an application
        ///	defined manner.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
        public override void OnCommit(object sender, CancelEventArgs e)
        {
            try
            {
                base.OnCommit(sender, e);

                // The PI System is refreshed after commit only while this navigator is active, so
                // the display then shows the saved server state.
                if (IsActive && Database != null && Database.PISystem != null)
                {
                    // Do any required processing for refreshing the display post-commit
                    Database.PISystem.Refresh();
                }
            }
            catch (Exception ex)
            {
                _Logger.Debug(ex, "Exception in OnCommit");
                ANDrawingHelper.DisplayErrorMessage(ContactBrowser, null, null, ex);
            }
        }

        /// <summary>
        /// OnCancelChanges is called to notify the plug-in that the user has chosen to revert the last set
        /// of changes.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        /// <remarks>
        /// The plug-in should revert to the last committed state.
        /// This call is not required before the next OnSelected call.
        /// </remarks>
        public override void OnCancelChanges(object sender, EventArgs e)
        {
            // Do any necessary processing to make sure the opened AF element is completely refreshed

            try
            {
                // The server state and viewer are reloaded only when active; the browser and
                // palette are marked for refresh in every case so they are current when next
                // shown.
                if (IsActive)
                {
					if (Database != null && Database.PISystem != null)
						Database.PISystem.Refresh();

					ContactViewer.UpdateNow();
                }

                // The backing field is checked so a cancel never creates the browser just to
                // refresh it.
                if (_contactBrowser != null)
                    _contactBrowser.UpdateSoon();

            	DesignerForm.ContactPalette.UpdateSoon();
            	
                base.OnCancelChanges(sender, e);
            }
            catch (Exception ex)
            {
                _Logger.Debug(ex, "Exception in OnCancelChanges");
                ANDrawingHelper.DisplayErrorMessage(ContactBrowser, null, null, ex);
            }
        }
        #endregion AFPlugIn Members

        private void ShowGlobalFormats(object sender, EventArgs e)
        {
            try
            {
                // The WPF dialog is owned by the process main window through WindowInteropHelper,
                // so it stays modal over the WinForms host.
                System.Windows.Window fw =
                    (System.Windows.Window)OSIsoft.PINotifications.UI.GlobalFormatsWindowBuilder.Create(HostPlugIn.Database.PISystem);

                System.Windows.Interop.WindowInteropHelper iOwner = new System.Windows.Interop.WindowInteropHelper(fw);

                iOwner.Owner = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

                fw.ShowDialog();
            }
            catch(Exception ex)
            {
                // Failures are only logged, so the user gets no message if the dialog cannot open.
                _Logger.Error(ex, "Could not show global formats window");
            }
        }

        private ANContactBrowser _contactBrowser = null;
        private ANContactViewer _contactViewer = null;
        private bool _resetDatabase = false;
        private ANContactDesignerForm _designerForm = null;
        private static Logger _Logger = LogManager.GetCurrentClassLogger();
        private const string OptionsMenuName = "optionsToolStripMenuItem";
    }
}
