using OSIsoft.AF;
using OSIsoft.AF.UI;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    /// <summary>
    /// User control to show a table listing available delivery channels
    /// </summary>
    public class DeliveryChannelsListView : UserControl
    {
        PISystem _piSystem;
        AFMenu _menu;
        IContainer components;
        AFListPage afListPage;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryChannelsListView"/> class.
        /// </summary>
        public DeliveryChannelsListView()
        {
            InitializeComponent();

            // Context menu
            _menu = new AFMenu();
            // One menu is created and reused. It is attached to the list only while a system is
            // set.
            _menu.MenuItemClicked += new MenuItemClickedEventHandler(contextMenu_MenuItemClicked);
            _menu.BeforeOpening += new CancelEventHandler(contextMenu_BeforeOpening);
        }

        /// <summary>
        /// Gets or sets the PI system for which to show delivery channels
        /// </summary>
        public PISystem PISystem
        {
            get
            {
                return _piSystem;
            }

            set
            {
                // Assigning the same system again does nothing, so the list is not reloaded.
                if (_piSystem != value)
                {
                    _piSystem = value;
                    if (_piSystem != null)
                    {
                        afListPage.SetAFCollection(_piSystem.DeliveryChannelPlugIns, null, null, null);
                        afListPage.ContextMenuStrip = _menu;
                    }
                    else
                    {
                        // With no system the list shows an empty collection and loses its context
                        // menu, so nothing can be acted on.
                        afListPage.SetAFCollection(new AFNamedCollectionList<AFPlugIn>(), null, null, null);
                        afListPage.ContextMenuStrip = null;
                    }
                }
            }
        }

        /// <summary>
        /// Update context menu before it opens
        /// </summary>
        /// <param name="sender">ContextMenu strip</param>
        /// <param name="e">Event object</param>
        void contextMenu_BeforeOpening(object sender, CancelEventArgs e)
        {
            // The menu targets whatever is selected when it opens, not when an item is clicked.
            _menu.AFObject = afListPage.AFSelection;
        }

        /// <summary>
        /// execute context menu item.
        /// </summary>
        /// <param name="sender">DeliveryChannelListView list</param>
        /// <param name="e">Event object</param>
        void contextMenu_MenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
            try
            {
                // Only the item with this merge index is handled here. Every other item is left
                // unhandled for the menu's own processing.
                const int MERGE_INDEX_PROPERTIES = 38;

                if (e.ClickedItem.MergeIndex == MERGE_INDEX_PROPERTIES)
                {
                    Cursor = Cursors.WaitCursor;
                    // Marking the click as handled keeps the menu from also processing this item.
                    e.Handled = true;
                    AFOperations.ShowProperties(
                        this,
                        _menu.AFObject,
                        _menu.AFContext,
                        _menu.AFPath,
                        _menu.AFFilter,
                        true);
                }
            }
            finally
            {
                // The cursor is reset in finally, so it comes back even if ShowProperties throws.
                // It also runs for items that were not handled.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeliveryChannelsListView));
            afListPage = new AFListPage();
            SuspendLayout();
            // 
            // afListPage
            // 
            resources.ApplyResources(afListPage, "afListPage");
            afListPage.BackColor = Color.Transparent;
            afListPage.DisplayPathLabel = false;
            afListPage.HelpContext = 0L;
            afListPage.HideSearchControl = true;
            afListPage.HideSelection = false;
            afListPage.Name = "afListPage";
            afListPage.UseCompatibleStateImageBehavior = false;
            afListPage.View = View.Details;
            // 
            // DeliveryChannelsListView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(afListPage);
            Name = "DeliveryChannelsListView";
            ResumeLayout(false);
        }
    }
}
