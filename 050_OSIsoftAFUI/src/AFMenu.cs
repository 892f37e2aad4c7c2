/*
 * Builds and runs a WinForms context menu for an AF object, a selection of objects, or a search
 * result. Setting AFObject, AFContext, AFFilter, AFPath or ReadOnly only marks the menu stale. The
 * items are rebuilt lazily by SetMenu when the menu opens or when a command is invoked from code,
 * and never while the menu is open. A rebuild first resolves an AFIdentity and the read-only,
 * delete and security flags. A switch on that identity then assembles items from one cached
 * ToolStripMenuItem per MenuCommand. A click goes through MenuItemClicked, then
 * AFOperations.PerformCommand, then AfterMenuItemClicked, and the command is read back from the
 * item's MergeIndex.
 */
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.PropertyPage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A ContextMenuStrip whose items are regenerated from the current object's identity. Every
    /// item built here stores its MenuCommand in MergeIndex, and that value is how lookup, removal,
    /// insertion and click dispatch recognise the item, whatever its text has become.
    /// </summary>
    public class AFMenu : ContextMenuStrip
    {
        #region Fields

        /// <summary>
        /// The object the commands act on. SetMenu can replace it with the collection that owns a
        /// list, so after a rebuild AFObject may return something other than the value the caller
        /// assigned.
        /// </summary>
        private object afobject;
        /// <summary>
        /// Extra context passed to commands. When it is an AFIdentity or an AFCase it also changes
        /// which items SetMenu builds, for example the configuration directory entries or the case
        /// membership entries.
        /// </summary>
        private object afcontext;
        /// <summary>
        /// Usually a Type. It is compared with typeof(AFNotification) for the migration-state rules
        /// and with typeof(AFTreeView) when choosing Delete or DeleteAll, and AddCollectionItems
        /// uses it to filter AFElementTemplates.
        /// </summary>
        private object affilter;
        /// <summary>
        /// Owner of the object. Its identity decides delete links, the New sibling entries and
        /// SetPrimaryElement, and it is passed to every command.
        /// </summary>
        private object afowner;
        /// <summary>
        /// Path of the object. A non-empty value is one of the conditions under which AddDelete
        /// offers DeleteLink instead of Delete.
        /// </summary>
        private string afpath;
        /// <summary>
        /// Number of selected items when the object is a selection list. It is reset to 0 on every
        /// rebuild, and the section helpers add nothing for a selection whose count is 0.
        /// </summary>
        private int arrayCount;
        /// <summary>
        /// Effective read-only flag. It starts from ReadOnlySetByUser on each rebuild, and SetMenu
        /// may then turn it on from security checks; only the category collection rule turns it
        /// back off.
        /// </summary>
        private bool readOnly;
        /// <summary>
        /// Whether the collection that holds the object is read-only. It gates the New sibling
        /// entries, while readOnly gates changes to the object itself.
        /// </summary>
        private bool readOnlyCollection;
        /// <summary>
        /// True when the menu acts on several objects at once. Many entries, such as Refresh,
        /// Paste, Find, Convert and Properties, are then left out or reshaped.
        /// </summary>
        private bool isArray;
        /// <summary>
        /// Set when the object's identity is SearchResult. Such menus never get edit security, and
        /// Delete is offered for them whenever the menu is editable.
        /// </summary>
        private bool isSearchResult;
        /// <summary>
        /// Caller permission and the object's own delete security, combined once per rebuild in
        /// SetMenu.
        /// </summary>
        private bool isSecurityCanDelete;
        /// <summary>
        /// Identity chosen for the current rebuild. For lists and search results this is the list
        /// identity, a plural identity or the owner's identity, not what GetIdentity returns for
        /// the assigned object.
        /// </summary>
        private AFIdentity identity;
        /// <summary>
        /// Strip of 16x16 images. The low byte of each MenuCommand value indexes into it.
        /// </summary>
        private ImageList imageList;
        /// <summary>
        /// While set, SetMenu returns without touching Items, and the caller fills the menu itself.
        /// </summary>
        private bool mManualEntriesOnly;
        /// <summary>
        /// While set, SetMenu clears Items and stops without resetting menuNeedsSetting, so every
        /// later rebuild clears the menu again.
        /// </summary>
        private bool mSkipDefaultEntries;
        /// <summary>
        /// Backing field of Clicking, the reentrancy guard used by OnDropDownItemClicked.
        /// </summary>
        protected bool mClicking;
        /// <summary>
        /// MergeIndex marker for items that OnDropDownItemClicked must ignore. int.MaxValue is not
        /// a MenuCommand value, so FindTheMenuItem never matches a marked item by command.
        /// </summary>
        private const int kDoNotPerformClick = int.MaxValue;
        /// <summary>
        /// Designer container, disposed with the menu.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Cache holding one ToolStripMenuItem per command. GetMenuItem fills it and the entries
        /// live as long as the menu. Rebuilds reuse these instances, so Text, Enabled and Visible
        /// values set on an item carry into later rebuilds unless they are set again.
        /// </summary>
        private IDictionary<AFMenu.MenuCommand, ToolStripMenuItem> allMenuItems = new Dictionary<AFMenu.MenuCommand, ToolStripMenuItem>();

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Editable menu; same as calling AFMenu(false).
        /// </summary>
        public AFMenu() : this(false)
        {
        }

        public AFMenu(bool readOnly)
        {
            // The caller's choice is stored both as the user setting and as the effective flag, so
            // a menu that has never been rebuilt still reports it.
            ReadOnlySetByUser = readOnly;
            this.readOnly = ReadOnlySetByUser;

            if (imageList == null)
            {
                // AddStrip cuts each resource bitmap into 16-pixel-wide images. The first strip
                // supplies indexes from 0, and the extension strip continues where the first ends.
                // Magenta pixels become transparent.
                imageList = new ImageList();
                imageList.ColorDepth = ColorDepth.Depth24Bit;
                imageList.ImageSize = new Size(16, 16);
                imageList.TransparentColor = Color.Magenta;
                imageList.Images.AddStrip(Resources.afimageMenu);
                imageList.Images.AddStrip(Resources.afimageMenuExtension);
            }
            // GetMenuItem, SetImage and AddMenuItemSpecialSecurity read their images from the base
            // strip's ImageList, not from the field.
            this.ImageList = imageList;

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        #endregion Constructor

        #region ContextMenuStrip

        /// <summary>
        /// Maps a key chord to the command its shortcut should run. Editing chords are recognised
        /// only when readOnly is false, while copy, copy path and properties chords work in any
        /// menu. Example: Ctrl+V with readOnly true skips the first block, matches nothing below
        /// and returns None.
        /// </summary>
        public static AFMenu.MenuCommand KeyToCommand(Keys keydata, bool readOnly)
        {
            if (!readOnly)
            {
                if (keydata == Keys.Delete)
                {
                    return AFMenu.MenuCommand.Delete;
                }
                // Cut has two chords, Ctrl+X and Shift+Delete; paste likewise has Ctrl+V and
                // Shift+Insert.
                if (keydata == (Keys.Control | Keys.X))
                {
                    return AFMenu.MenuCommand.Cut;
                }
                if (keydata == (Keys.Shift | Keys.Delete))
                {
                    return AFMenu.MenuCommand.Cut;
                }
                if (keydata == (Keys.Control | Keys.V))
                {
                    return AFMenu.MenuCommand.Paste;
                }
                if (keydata == (Keys.Shift | Keys.Insert))
                {
                    return AFMenu.MenuCommand.Paste;
                }
                if (keydata == Keys.F2)
                {
                    return AFMenu.MenuCommand.Rename;
                }
                // The bare Insert key maps to the Insert command, which the paste helpers build as
                // a hidden item so that PerformClick can still find it.
                if (keydata == Keys.Insert)
                {
                    return AFMenu.MenuCommand.Insert;
                }
            }
            // The copy-style chords are checked after the editing block, so they map the same way
            // whether or not the menu is read-only.
            if (keydata == (Keys.Control | Keys.C))
            {
                return AFMenu.MenuCommand.Copy;
            }
            // Ctrl+Alt+C is tested separately because it is a different chord from Ctrl+C, not a
            // superset match.
            if (keydata == (Keys.Control | Keys.Alt | Keys.C))
            {
                return AFMenu.MenuCommand.CopyPath;
            }
            if (keydata == (Keys.Control | Keys.Insert))
            {
                return AFMenu.MenuCommand.Copy;
            }
            if (keydata == (Keys.Alt | Keys.Return))
            {
                return MenuCommand.Properties;
            }
            // Every unrecognised chord, and every editing chord in a read-only menu, returns None.
            return AFMenu.MenuCommand.None;
        }

        /// <summary>
        /// Tags an item so OnDropDownItemClicked returns at once for it; a null item is ignored.
        /// The marker overwrites MergeIndex, so the item no longer carries its command.
        /// </summary>
        internal static void MarkAsDoNotPerformClick(ToolStripMenuItem item)
        {
            if (item != null)
            {
                item.MergeIndex = kDoNotPerformClick;
            }
        }

        #endregion ContextMenuStrip

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only for an explicit Dispose: the designer container is
            // disposed and the image list reference dropped before the base strip disposes itself.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (imageList != null)
                {
                    imageList = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        /// <summary>
        ///  Gets the text of the specified menu command
        /// </summary>
        /// <param name="command">The command to get the text of</param>
        /// <param name="removeHotKey">removes the & so that highlight feature is ignored</param>
        public static String GetMenuText(AFMenu.MenuCommand command, bool removeHotKey)
        {
            // The resource key is "MENU_" plus the enum name, so MenuCommand.CopyPath looks up
            // MENU_CopyPath. An absent or empty resource falls back to the bare enum name.
            String menuName = Properties.Resources.ResourceManager.GetString("MENU_" + command.ToString());
            if (String.IsNullOrEmpty(menuName))
            {
                menuName = command.ToString();
            }
            // Every item built or searched for in this class passes false, so their text keeps its
            // hot-key ampersand.
            if (removeHotKey)
            {
                menuName = StripHotKey(menuName);
            }
            return menuName;
        }

        /// <summary>
        /// Runs the text through DrawingHelper.StripAmpersand, then removes one trailing
        /// MENU_DotDotDot suffix, matched ignoring case.
        /// </summary>
        internal static String StripHotKey(String text)
        {
            text = DrawingHelper.StripAmpersand(text);

            if (text.EndsWith(Properties.NonTranslatable.MENU_DotDotDot, StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(0, text.Length - Properties.NonTranslatable.MENU_DotDotDot.Length);
            }
            return text;
        }

        #region Copy Shortcut

        private const Keys mCopyCommand = Keys.C | Keys.Control;
        private const Keys mPasteCommand = Keys.V | Keys.Control;

        /// <summary>
        /// Ctrl+C, the chord that KeyToCommand maps to Copy.
        /// </summary>
        internal static Keys CopyCommand => Keys.C | Keys.Control;

        /// <summary>
        /// Ctrl+V, the chord that KeyToCommand maps to Paste when the menu is editable.
        /// </summary>
        internal static Keys PasteCommand => Keys.V | Keys.Control;

        #endregion Copy Shortcut

        /// <summary>
        /// Gets or sets the current AF object associated with the menu.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFObject
        {
            get
            {
                return afobject;
            }
            set
            {
                // An assignment made while the menu is on screen is dropped without notice, so the
                // shown items and the object their commands act on cannot diverge.
                if (MenuOpened)
                {
                    return;
                }

                afobject = value;
                // Only marks the menu stale. Items are rebuilt on the next SetMenu, which runs
                // from OnOpening, PerformClick or IsMenuCommandEnabled.
                menuNeedsSetting = true;
            }
        }

        /// <summary>
        /// Gets or sets the current AF context associated with the menu.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFContext
        {
            get
            {
                return afcontext;
            }
            set
            {
                if (MenuOpened)
                {
                    return;
                }

                // The context changes the items built for several identities, such as
                // configuration directories and cases, so a new value also marks the menu stale.
                afcontext = value;
                menuNeedsSetting = true;
            }
        }

        /// <summary>
        /// Gets or sets the current AF filter associated with the menu.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFFilter
        {
            get
            {
                return affilter;
            }
            set
            {
                if (MenuOpened)
                {
                    return;
                }

                // The filter feeds the notification migration checks and the template filtering,
                // so a new value forces a rebuild as well.
                affilter = value;
                menuNeedsSetting = true;
            }
        }

        /// <summary>
        /// Gets or sets the current AF path associated with the menu.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AFPath
        {
            get
            {
                return afpath;
            }
            set
            {
                if (MenuOpened)
                {
                    return;
                }

                // The path only affects whether DeleteLink is offered, but a new value still marks
                // the menu stale.
                afpath = value;
                menuNeedsSetting = true;
            }
        }

        /// <summary>
        /// Gets or sets the current AF owner object associated with the menu.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFOwner
        {
            get
            {
                return afowner;
            }
            set
            {
                if (MenuOpened)
                {
                    return;
                }

                // Unlike the other setters this one does not set menuNeedsSetting, so changing
                // only the owner does not trigger a rebuild even though AddElementEntries and
                // AddDelete read it.
                afowner = value;
            }
        }

        /// <summary>
        /// Gets or sets flag that controls whether the user will get menu items to modify the AF Object.
        /// </summary>
        [Category("AF")]
        [DefaultValue(false)]
        [Browsable(true)]
        [Bindable(true)]
        public bool ReadOnly
        {
            get
            {
                return ReadOnlySetByUser;
            }
            set
            {
                // Assigning the current value is ignored, so it does not force a rebuild. A real
                // change also resets the effective flag, which the next SetMenu may turn on again
                // from security.
                if (value != ReadOnlySetByUser)
                {
                    ReadOnlySetByUser = value;
                    this.readOnly = value;
                    menuNeedsSetting = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets flag that controls whether the user will be able to use "Remove" or "Delete" to delete items.
        /// </summary>
        [Category("AF")]
        [Browsable(false)]
        [Bindable(false)]
        public bool UserSecurityCanDelete
        {
            get
            {
                return this.mUserSecurityCanDelete;
            }
            set
            {
                // Does not mark the menu stale; the value is read when SetMenu next computes
                // isSecurityCanDelete.
                this.mUserSecurityCanDelete = value;
            }
        }

        /// <summary>
        /// Gets or sets flag that controls whether this menu will simply add the singular version of the "New" menu item,
        /// instead of allowing the plural list to determine what should be done for the "New" menu item.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool DoNotAddNewItemForObject
        {
            get
            {
                return this.mDoNotAddNewItemForObject;
            }
            set
            {
                // Read by the UOM and UOMGroup cases, which then skip their New entry. Changing it
                // does not mark the menu stale.
                this.mDoNotAddNewItemForObject = value;
            }
        }

        /// <summary>
        /// While true, SetMenu returns before it touches Items.
        /// </summary>
        internal bool ManualEntriesOnly
        {
            get
            {
                return this.mManualEntriesOnly;
            }
            set
            {
                this.mManualEntriesOnly = value;
            }
        }

        /// <summary>
        /// Checked after Items has been cleared, so setting it empties the menu on the next
        /// rebuild.
        /// </summary>
        internal bool SkipDefaultEntries
        {
            get
            {
                return this.mSkipDefaultEntries;
            }
            set
            {
                this.mSkipDefaultEntries = value;
            }
        }

        #region Perform Click/Does the Tool Strip Menu Item Exist

        /// <summary>
        /// Perform click functionality on a particular menu item.
        /// </summary>
        /// <param name="command">Menu command to invoke</param>
        public void PerformClick(IWin32Window window, MenuCommand command)
        {
            // Rebuilds first if the menu is stale, so the lookup sees the items for the current
            // object. While the menu is open SetMenu returns at once and the shown items are used.
            SetMenu();
            ToolStripMenuItem menuItem = FindMenuItem(command);
            // Delete falls back to DeleteAll and then to DeleteLink, and DeleteLink falls back to
            // Delete. A Delete key press therefore reaches whichever removal item this object's
            // menu built.
            if (menuItem == null && command == AFMenu.MenuCommand.Delete)
            {
                menuItem = FindMenuItem(AFMenu.MenuCommand.DeleteAll);
            }
            if (menuItem == null && command == AFMenu.MenuCommand.Delete)
            {
                menuItem = FindMenuItem(AFMenu.MenuCommand.DeleteLink);
            }
            if (menuItem == null && command == AFMenu.MenuCommand.DeleteLink)
            {
                menuItem = FindMenuItem(AFMenu.MenuCommand.Delete);
            }
            // FindMenuItem ignores Visible, so the hidden Insert item can still run this way.
            // Nothing happens when no matching item was built, for example Paste in a read-only
            // menu.
            if (menuItem != null)
            {
                PerformClick(menuItem);
            }
        }

        /// <summary>
        /// Does this menu item exist and is it enabled
        /// </summary>
        /// <param name="command">Menu command to check</param>
        /// <returns>Is this menu item enabled?</returns>
        public bool IsMenuCommandEnabled(MenuCommand command)
        {
            // Rebuilds if stale before checking, so the answer reflects the current object.
            SetMenu();
            ToolStripMenuItem menuItem = FindMenuItem(command);
            // Visibility is not checked, so the hidden Insert item reports true whenever it was
            // built.
            if ((menuItem != null) && (menuItem.Enabled))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the first matching menu item of this menu
        /// </summary>
        /// <param name="command">Menu command to find</param>
        public ToolStripMenuItem FindMenuItem(MenuCommand command)
        {
            // Searches the top-level items and every submenu depth-first and returns the first
            // match.
            return FindMenuItem(this.Items, command);
        }

        #endregion Perform Click/Does the Tool Strip Menu Item Exist

        #region Public Events

        /// <summary>
        /// Raised from OnOpening before any rebuild. Setting Cancel skips the rebuild and keeps the
        /// menu closed, because nothing later clears the flag.
        /// </summary>
        [Category("AF")]
        [Description("Event raised before the menu is opened.")]
        public event CancelEventHandler BeforeOpening;

        /// <summary>
        /// Event raised when item is clicked
        /// </summary>
        [Category("AF")]
        [Description("Event raised when the menu item is clicked.")]
        public event MenuItemClickedEventHandler MenuItemClicked;

        #endregion Public Events

        /// <summary>
        /// Gives MenuItemClicked subscribers the first chance at a click. The args start unhandled,
        /// and when a subscriber sets Handled, PerformClick skips both the command and the
        /// after-click event.
        /// </summary>
        private bool RaiseMenuItemClicked(ToolStripMenuItem item)
        {
            MenuItemClickedEventHandler handler = this.MenuItemClicked;
            MenuItemClickedEventArgs e = new MenuItemClickedEventArgs(item, false);
            if (handler != null)
            {
                handler(this, e);
            }
            return e.Handled;
        }

        #region SetMenu

        /// <summary>
        /// Lets other classes in the assembly force the next SetMenu to rebuild.
        /// </summary>
        internal void MenuNeedsSetting()
        {
            menuNeedsSetting = true;
        }

        /// <summary>
        /// Normal entry point: rebuilds only when the menu is marked stale.
        /// </summary>
        private void SetMenu()
        {
            SetMenu(false);
        }

        /// <summary>
        /// Dirty flag. It starts true so the first open builds the menu, and setters set it again.
        /// SetMenu(identity, …) clears it only after its switch finishes without an exception, so a
        /// failed build is attempted again next time.
        /// </summary>
        private bool menuNeedsSetting = true;
        /// <summary>
        /// Whether EditSecurity and the lock, acknowledge and annotate entries may appear. It is
        /// recomputed on every rebuild from the connection state and the kind of object.
        /// </summary>
        private bool hasEditSecurity = true;
        /// <summary>
        /// Backing field of UserSecurityCanDelete; it defaults to allowing delete.
        /// </summary>
        protected bool mUserSecurityCanDelete = true;

        /// <summary>
        /// Resolves what the menu acts on and the permission flags, then hands off to the identity
        /// switch. forceMenuSet rebuilds even when nothing is marked stale, as SetMenuForEmptyList
        /// requires. An exception from any step is swallowed and leaves whatever items had been
        /// added so far.
        /// </summary>
        private void SetMenu(bool forceMenuSet)
        {
            // No rebuild happens while the menu is shown or while the caller manages the entries
            // itself, even when forced.
            if (MenuOpened || ManualEntriesOnly)
            {
                return;
            }

            try
            {
                if (menuNeedsSetting || forceMenuSet)
                {
                    // Items are cleared before SkipDefaultEntries is checked, so that flag gives
                    // an empty menu instead of keeping stale items.
                    Items.Clear();
                    if (SkipDefaultEntries)
                    {
                        return;
                    }

                    // The identity is recomputed from scratch each time, and the branches below
                    // may replace it with a list, plural or owner identity.
                    identity = AFHelper.GetIdentity(this.afobject);
                    //Is this a search result?
                    isSearchResult = identity == AFIdentity.SearchResult;

                    // Captured before the list branch can swap afobject, so the delete and
                    // read-only checks later on use the object as it was assigned.
                    object afObjectToCheck = afobject;
                    this.arrayCount = 0;
                    // A selection is recognised only when the object has no AF identity of its own
                    // and holds at least one item. Example: a plain list of two attributes gives
                    // isArray true and arrayCount 2, and GetListIdentity then supplies the
                    // identity the switch will use.
                    this.isArray = identity == AFIdentity.Invalid && afobject is IList && ((IList)afobject).Count > 0 ? true : false;
                    if (isArray)
                    {
                        this.arrayCount = ((IList)afobject).Count;
                        identity = AFHelper.GetListIdentity((IList)afobject);
                    }
                    else if (identity == AFIdentity.CollectionList || identity == AFIdentity.NamedCollectionList)
                    {
                        // AF collection lists: this looks for the collection that owns the list's
                        // items, so that the menu can act on that collection instead of on the
                        // loose list.
                        object owner = null;
                        IAFList aflist = afobject as IAFList;
                        if (AFHelper.AFValid(aflist))
                        {
                            // A list of elements whose parent is a database maps directly to that
                            // database's Elements collection.
                            if (aflist.Parent is AFDatabase && afobject is AFNamedCollectionList<AFElement>)
                            {
                                owner = ((aflist.Parent) as AFDatabase).Elements;
                            }
                            else
                            {
                                owner = AFHelper.GetOwningCollection(aflist.ItemIdentity, aflist.Parent);
                                // A database returned as the owning collection counts as no owner,
                                // so such lists stay lists.
                                if (owner is AFDatabase)
                                {
                                    owner = null;
                                }
                            }
                            // The count is taken from the list even when it is later treated as a
                            // single collection.
                            this.arrayCount = aflist.Count;
                        }
                        // Without an owning collection the list is treated as a selection.
                        this.isArray = owner == null;
                        AFIdentity sid = AFHelper.GetListIdentity((IList)afobject);
                        // An AFIdentity context overrides the owner handling. The system
                        // configuration directory context is used as the identity unchanged, any
                        // other identity context switches to the plural identity of the items, and
                        // in both cases the menu acts on one collection.
                        if (AFContext is AFIdentity)
                        {
                            AFIdentity context = (AFIdentity)AFContext;
                            if (context == AFIdentity.AFSystemConfigurationDirectories)
                            {
                                identity = context;
                            }
                            else
                            {
                                identity = AFHelper.GetPluralIdentity(sid);
                            }
                            isArray = false;
                        }
                        else if (owner == null)
                        {
                            identity = sid;
                        }
                        else
                        {
                            // afobject is replaced by the owning collection here, so commands run
                            // against it and AFObject returns it from now on.
                            afobject = owner;
                            if (isSearchResult)
                            {
                                //Special handling to set the identity correctly if we're dealing with a list that we're able to resolve the owner for.
                                //We need to do this since owners of lists contained within the search result are not the direct owner of the object.
                                //We have to jump the gap to get the database that the search result query is querying.
                                if (sid == AFIdentity.Transfer)
                                {
                                    afobject = aflist;
                                    identity = AFIdentity.TransferSearch;
                                }
                                else if (sid == AFIdentity.EventFrame)
                                {
                                    afobject = aflist;
                                    identity = AFIdentity.EventFrameSearch;
                                }
                                else if (sid == AFIdentity.Element)
                                {
                                    afobject = aflist;
                                    identity = AFIdentity.ElementSearch;
                                }
                            }
                            else
                            {
                                // The owning collection's own identity then drives the switch.
                                identity = AFHelper.GetIdentity(afobject);
                            }
                        }
                    }
                    else if (isSearchResult)
                    {
                        // A search result is checked for delete and read-only security against the
                        // database it searches rather than against the result object.
                        AFSearchResult afSearchResult = afobject as AFSearchResult;
                        if (afSearchResult != null)
                        {
                            afObjectToCheck = afSearchResult.Database;
                            // Other content kinds switch to the plural identity of what the search
                            // returns, so the result gets that collection's menu. Transfer and
                            // event frame results keep the SearchResult identity.
                            if (afSearchResult.SearchContentsIdentity != AFIdentity.Transfer
                                && afSearchResult.SearchContentsIdentity != AFIdentity.EventFrame)
                            {
                                //The transfer and event frame searches do not have a '*Searches' class associated with them.
                                //Instead, the search contents are based on their parent search.
                                identity = AFHelper.GetPluralIdentity(afSearchResult.SearchContentsIdentity);
                            }
                        }
                    }
                    else if ((afobject is AFObject) && (((AFObject)afobject).IsDeleted))
                    {
                        // A deleted object gets no menu: Items is already empty, menuNeedsSetting
                        // stays true, and OnOpening then cancels the open.
                        return;
                    }

                    // Search results never get edit security. Other objects need a connected PI
                    // system, and must not be a transfer, a case, a transfer list, or an event
                    // frame on a server older than 2.2.3.
                    hasEditSecurity = !isSearchResult;
                    if (hasEditSecurity)
                    {
                        PISystem pisys = AFHelper.GetPISystem(afobject);
                        hasEditSecurity = pisys != null && pisys.ConnectionInfo != null && pisys.ConnectionInfo.IsConnected;
                        if (hasEditSecurity)
                        {
                            //Transfers & Analysis Cases are not associated with a database
                            hasEditSecurity = !(afobject is AFTransfer ||
                                afobject is AFCase ||
                                afobject is AFNamedCollectionList<AFTransfer> ||
                                (AFHelper.IsActualEventFrame(afobject) && !AFHelper.PISystemVersionIsMinimum(pisys, new Version(2, 2, 3))));
                        }
                    }

                    // Delete needs both the caller's permission and AFHelper's delete check on
                    // afObjectToCheck.
                    isSecurityCanDelete = this.UserSecurityCanDelete && AFHelper.IsSecurityCanDelete(afObjectToCheck);

                    // Both read-only flags restart from the user's setting, and security can only
                    // make them stricter, apart from the category collection rule below.
                    this.readOnlyCollection = this.ReadOnlySetByUser;
                    this.readOnly = this.ReadOnlySetByUser;
                    if (!this.readOnly)
                    {
                        this.readOnly = AFHelper.IsSecurityReadOnly(afObjectToCheck);
                        if (!this.readOnly)
                        {
                            // NotificationObjectTemplate and some AFNotificationTemplateDateTimeRelated have to be handled independently
                            // they don't have security anything but the parent contains is readonly since migrations
                            if ((afobject is AFNotificationTemplate) || ((afobject is AFElementTemplates || afobject is AFNamedCollectionList<AFElementTemplate>) && (affilter as Type) == typeof(AFNotification)))
                            {
                                // Notification templates, and element template collections
                                // filtered to notifications, become read-only while AFHelper
                                // reports notifications in a migration state.
                                this.readOnly = AFHelper.NotificationsInMigrationState(AFHelper.GetPISystem(afobject));
                            }
                        }
                        // Category collections are editable unless the user made the menu
                        // read-only; this runs after the security check and overrides it.
                        if (afObjectToCheck is AFCategoriesCollection)
                        {
                            this.readOnly = false;
                        }
                    }

                    // For a single object, this works out whether the collection holding it can be
                    // modified, which decides the New sibling entries.
                    if (!AFHelper.IsPluralIdentity(identity))
                    {
                        object owningCollection = AFHelper.GetOwningCollection(afobject);

                        // Transfers are a special case
                        if (afobject is AFTransfer)
                        {
                            // Transfers and event frames are checked against a new named
                            // collection list built from their database, not against a parent
                            // collection.
                            owningCollection = new AFNamedCollectionList<AFTransfer>(((AFTransfer)afobject).Database);
                        }
                        else if (afobject is AFEventFrame)
                        {
                            owningCollection = new AFNamedCollectionList<AFEventFrame>(((AFEventFrame)afobject).Database);
                        }

                        if (!this.readOnlyCollection)
                        {
                            if (owningCollection != null)
                            {
                                // With an owning collection, its security alone sets the
                                // collection flag.
                                this.readOnlyCollection = AFHelper.IsSecurityReadOnly(owningCollection);
                            }
                            else
                            {
                                // Without an owning collection the item privilege decides. If
                                // HasItemPrivilege returns false, the flag keeps the user's
                                // setting.
                                bool canTest = false;
                                if (AFHelper.HasItemPrivilege(afobject, ref canTest))
                                {
                                    readOnlyCollection = !canTest;
                                }
                                if (!this.readOnlyCollection && afobject is AFNamedCollectionList<AFElementTemplate> && (affilter as Type) == typeof(AFNotification))
                                {
                                    // Element template lists filtered to notifications follow the
                                    // same migration rule as notification templates above.
                                    this.readOnlyCollection = AFHelper.NotificationsInMigrationState(AFHelper.GetPISystem(afobject));
                                }
                            }
                        }
                    }

                    // Builds the items for the resolved identity. forceMenuSet is passed through
                    // so that the stale check there does not skip a forced rebuild.
                    SetMenu(identity, forceMenuSet);

                    // DO NOT REMOVE: this is necessary for property based menus
                    if (this.ImageScalingSize.Width == 16 && AFOperations.scaleFactor > 1)
                    {
                        // After scaling, the width is no longer 16, so later rebuilds do not scale
                        // a second time.
                        this.ImageScalingSize = AFOperations.ScaleSize(this.ImageScalingSize);
                    }
                }
            }
            catch (Exception)
            {
                // do not allow the app to blow up due to unhandled exception in PI System optional assemblies
            }
        }

        /// <summary>
        /// Builds menus for raw collection lists whose identity stayed CollectionList or
        /// NamedCollectionList. Element, transfer and event frame lists get fixed entries. Any
        /// other item kind runs the switch again with the plural identity of its items and isArray
        /// set. Lists that fail AFValid get nothing.
        /// </summary>
        private void SetCollectionMenu(object inObj)
        {
            AFIdentity afIdentity = AFHelper.GetIdentity(afobject);
            // Reads the identity of afobject again; if SetMenu already swapped in an owning
            // collection, nothing is built here.
            if (afIdentity != AFIdentity.NamedCollectionList && afIdentity != AFIdentity.CollectionList)
            {
                return;
            }
            bool doSpecial = false;

            IAFList aflist = afobject as IAFList;
            if (AFHelper.AFValid(aflist))
            {
                switch (aflist.ItemIdentity)
                {
                    case AFIdentity.Element:
                        doSpecial = true;
                        this.isArray = true;
                        // Element lists get collection entries with paste and import/export, but
                        // no edit security.
                        AddCollectionItems(Items, true, true, false);
                        break;
                    case AFIdentity.Transfer:
                        doSpecial = true;
                        this.isArray = true;
                        // Checks the ReadOnly property, which is the user's setting, not the
                        // security-derived flag.
                        if (!ReadOnly)
                        {
                            AddMenuItem(Items, MenuCommand.NewTransfer);
                        }
                        // Transfer and event frame lists also get edit security in their
                        // collection entries and then a Properties section.
                        AddCollectionItems(Items, true, true, true);
                        AddProperties(Items, false);
                        break;
                    case AFIdentity.EventFrame:
                        doSpecial = true;
                        this.isArray = true;
                        if (!ReadOnly)
                        {
                            AddMenuItem(Items, MenuCommand.NewEventFrame);
                        }
                        AddCollectionItems(Items, true, true, true);
                        AddProperties(Items, false);
                        break;
                    default:
                        break;
                }
                if (!doSpecial)
                {
                    this.isArray = true;
                    AFIdentity sid = AFHelper.GetPluralIdentity(aflist.ItemIdentity);
                    // This runs the identity switch again. menuNeedsSetting is still true during
                    // the current build, so the inner call proceeds and clears the flag when it
                    // finishes.
                    SetMenu(sid);
                }
            }
        }

        /// <summary>
        /// Overload that never forces.
        /// </summary>
        private void SetMenu(AFIdentity identity)
        {
            SetMenu(identity, false);
        }

        /// <summary>
        /// Appends the entries for one identity to Items. Each case reads the flags prepared by
        /// SetMenu(bool), such as readOnly, readOnlyCollection, isArray, arrayCount,
        /// isSecurityCanDelete and hasEditSecurity, and combines AddMenuItem calls with the shared
        /// section helpers. Exceptions are swallowed, and a trailing separator is removed in the
        /// finally block.
        /// </summary>
        private void SetMenu(AFIdentity identity, bool forceMenuSet)
        {
            try
            {
                if (menuNeedsSetting || forceMenuSet)
                {
                    // Defaults to true. A few collection cases set it from the object's type
                    // before passing it to AddCollectionItems.
                    bool editSecurity = true;
                    switch (identity)
                    {
                        // A single PI system gets New, connection, default, collective, Refresh,
                        // Remove and Properties entries; a selection of systems gets Properties
                        // only.
                        case AFIdentity.System:
                            if (!isArray)
                            {
                                PISystem pisys = afobject as PISystem;
                                if (!ReadOnly)
                                {
                                    AddMenuItem(Items, MenuCommand.NewPISystem);

                                    // New PI server appears beside New PI system only when the
                                    // menu was opened from the system configuration directory
                                    // context.
                                    if (AFContext is AFIdentity && ((AFIdentity)AFContext) == AFIdentity.AFSystemConfigurationDirectories)
                                    {
                                        AddMenuItem(Items, MenuCommand.NewPIServer);
                                    }
                                }

                                // Connect and ConnectAs appear while disconnected, Disconnect only
                                // while connected.
                                if (!pisys.ConnectionInfo.IsConnected)
                                {
                                    AddMenuItem(Items, MenuCommand.Connect);
                                    AddMenuItem(Items, MenuCommand.ConnectAs);
                                }
                                else
                                {
                                    AddMenuItem(Items, MenuCommand.Disconnect);
                                }

                                // Set as default is left out for the system that AFHelper already
                                // reports as the default.
                                if (!AFHelper.IsDefaultPISystem(pisys))
                                {
                                    AddMenuItem(Items, MenuCommand.SetAsDefaultPISystem);
                                }

                                // check for collectives, and if no collective, then offer to create a collective
                                if (!ReadOnly && pisys.ConnectionInfo.IsConnected && pisys.Collective == null && pisys.Security.HasAdmin && (pisys.Supports(AF.PISystemFeatures.HighAvailability) && AFMenu.AllowCollectiveConfiguration))
                                {
                                    AddSeparator();
                                    AddMenuItem(Items, MenuCommand.CreateCollective);
                                }

                                if (AFHelper.IsCollective(pisys))
                                {
                                    AFCollective collective = pisys.Collective;
                                    AddSeparator();
                                    if (!ReadOnly)
                                    {
                                        // AddNewSecondary adds New member only for admins when
                                        // collective configuration is allowed; its return value is
                                        // not used here.
                                        AddNewSecondary(Items, collective, false);
                                    }

                                    // Connect to primary is offered only while the connection is
                                    // to a member that is not the primary.
                                    if (collective.ConnectedMemberType != AFServerRole.Primary)
                                    {
                                        AddMenuItem(Items, MenuCommand.ConnectToPrimary);
                                    }

                                    if (collective.PISystem.ConnectionInfo.IsConnected)
                                    {
                                        AddMenuItem(Items, MenuCommand.SwitchMember);
                                    }

                                    // The ellipsis is appended to the cached item's text once; the
                                    // check in AddMenuItemAndDotDotDot stops it from being
                                    // appended twice on later rebuilds.
                                    AddMenuItemAndDotDotDot(Items, MenuCommand.ConnectToMember);
                                    AddMenuItem(Items, MenuCommand.ShowCollectiveStatus);
                                }
                                AddSeparator();
                                AddMenuItem(Items, MenuCommand.Refresh);
                                AddSeparator();
                                // A system can be removed with delete permission or from a search
                                // result. The cached Delete item is relabelled with the Remove
                                // text.
                                if ((isSecurityCanDelete || isSearchResult))
                                {
                                    AddMenuItem(Items, MenuCommand.Delete).Text = Properties.Resources.MENU_Remove;
                                }
                                AddSeparator();
                            }
                            // For a system, the Properties section includes EditSecurity when
                            // hasEditSecurity allows it.
                            AddProperties(Items, hasEditSecurity);
                            break;
                        case AFIdentity.AFSystemConfigurationDirectories:
                            // Directory of configured servers: New entries for both server kinds,
                            // then a separator and Refresh.
                            if (!ReadOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewPISystem);
                                AddMenuItem(Items, MenuCommand.NewPIServer);
                            }
                            AddRefresh(Items, true);
                            break;
                        // PI system collection: New system, Refresh and Create collective, the
                        // last again behind the global switch.
                        case AFIdentity.Systems:
                            if (!ReadOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewPISystem);
                            }
                            AddRefresh(Items, false);

                            if (!ReadOnly && AFMenu.AllowCollectiveConfiguration)
                            {
                                AddSeparator();
                                AddMenuItem(Items, MenuCommand.CreateCollective);
                            }
                            break;

                        case AFIdentity.PIServers:
                            {
                                if (!ReadOnly)
                                {
                                    AddMenuItem(Items, MenuCommand.NewPIServer);
                                }
                                // The collective entries depend on AFObject itself being a
                                // PIServer that AFHelper.IsCollective accepts; for an object of
                                // another type the cast yields null.
                                PI.PIServer pi = this.AFObject as PI.PIServer;
                                if (AFHelper.IsCollective(pi))
                                {
                                    PICollective cok = pi.Collective;
                                    AddSeparator();
                                    if (cok.ConnectedMemberType != AFServerRole.Primary)
                                    {
                                        AddMenuItem(Items, MenuCommand.ConnectToPrimary);
                                    }

                                    if (cok.PIServer.ConnectionInfo.IsConnected)
                                    {
                                        AddMenuItem(Items, MenuCommand.SwitchMember);
                                    }

                                    AddMenuItemAndDotDotDot(Items, MenuCommand.ConnectToMember);
                                }
                                AddRefresh(Items, false);
                                break;
                            }
                        // Follows the PI system case for PI servers, but Remove also needs an
                        // editable menu, and the Properties section never includes edit security.
                        case AFIdentity.PIServer:
                            if (!isArray)
                            {
                                PI.PIServer pi = (PI.PIServer)afobject;
                                if (!ReadOnly)
                                {
                                    AddMenuItem(Items, MenuCommand.NewPIServer);

                                    if (AFContext is AFIdentity && ((AFIdentity)AFContext) == AFIdentity.AFSystemConfigurationDirectories)
                                    {
                                        AddMenuItem(Items, MenuCommand.NewPISystem); 
                                    }
                                }

                                if (!pi.ConnectionInfo.IsConnected)
                                {
                                    AddMenuItem(Items, MenuCommand.Connect);
                                    AddMenuItem(Items, MenuCommand.ConnectAs);
                                }
                                else
                                {
                                    AddMenuItem(Items, MenuCommand.Disconnect);
                                }

                                if (!AFHelper.IsDefaultPIServer(pi))
                                {
                                    AddMenuItem(Items, MenuCommand.SetAsDefaultPIServer);
                                }

                                if (AFHelper.IsCollective(pi))
                                {
                                    PICollective cok = pi.Collective;
                                    AddSeparator();
                                    if (cok.ConnectedMemberType != AFServerRole.Primary)
                                    {
                                        AddMenuItem(Items, MenuCommand.ConnectToPrimary);
                                    }
                                    
                                    if (cok.PIServer.ConnectionInfo.IsConnected)
                                    {
                                        AddMenuItem(Items, MenuCommand.SwitchMember);
                                    }

                                    AddMenuItemAndDotDotDot(Items, MenuCommand.ConnectToMember);
                                }

                                AddSeparator();
                                AddMenuItem(Items, MenuCommand.Refresh);
                                AddSeparator();
                                if ((!ReadOnly && isSecurityCanDelete) || isSearchResult)
                                {
                                    AddMenuItem(Items, MenuCommand.Delete).Text = Properties.Resources.MENU_Remove;
                                }
                                AddSeparator();
                            }
                            AddProperties(Items, false);
                            break;

                        case AFIdentity.AFConfigurationList:
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.AFDatabaseDirectory:
                            AddRefresh(Items, false);
                            break;
                        // New analysis only when editable, then collection entries with paste,
                        // import/export and edit security.
                        case AFIdentity.Analyses:
                            if (!readOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewAnalysis);
                            }
                            AddCollectionItems(Items, true, true, true);
                            break;
                        case AFIdentity.Analysis:
                            // Convert to template is offered only for a single editable analysis
                            // that has no template yet.
                            if (!readOnly && !this.isArray && ((AFAnalysis)this.afobject).Template == null)
                            {
                                AddMenuItem(Items, MenuCommand.ConvertToTemplate);
                            }

                            if (!readOnly)
                            {
                                // AddCategorize gets a separator only when something already
                                // precedes it.
                                AddCategorize(Items.Count > 0);
                            }

                            AddTransactableItems(Items, false);
                            break;
                        case AFIdentity.AFAnalysisCategoryDirectory:
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.AFAnalysisRuleServicesDirectory:
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.AnalysisTemplates:
                            if (!readOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewTemplate);
                            }
                            AddCollectionItems(Items, true, true, true);
                            break;
                        case AFIdentity.AnalysisTemplate:
                            {
                                // New template depends on the collection being writable;
                                // Categorize depends on the template itself.
                                if (!readOnlyCollection)
                                {
                                    AddMenuItem(Items, MenuCommand.NewTemplate);
                                }
                                if (!readOnly)
                                {
                                    AddCategorize(true);
                                }

                                // ItemCount with true returns 0 when the last item is a separator,
                                // so a separator is added only after a real item.
                                if (ItemCount(Items, true) > 0)
                                {
                                    AddSeparator();
                                }

                                // A Find submenu holding a single analyses search.
                                ToolStripMenuItem parent = AddMenuItemParent(this.Items, MenuCommand.Find);
                                if (parent != null)
                                {
                                    AddMenuItem(parent.DropDownItems, MenuCommand.FindAnalyses);
                                }

                                AddRefresh(Items, true);
                                AddTransactableItems(Items, false);
                                break;
                            }
                        case AFIdentity.Attribute:
                            {
                                // Handles a single attribute or a selection. For a selection it
                                // checks whether all the attributes share one element and whether
                                // they agree on being template-based, then uses the first
                                // attribute for the per-item decisions.
                                AFAttribute afAttribute = this.afobject as AFAttribute;
                                bool isParentedByTemplate = false;
                                bool isInColElementTemplate = false; // element is a new element
                                bool multiTemplateOwner = false;
                                IList arrayAttribute = null;
                                bool allHaveElementAsParent = true;
                                bool allHaveEventFrameAsParent = false;

                                if (this.isArray)
                                {
                                    arrayAttribute = this.afobject as IList;

                                    AFBaseElement element = null;
                                    // Looks for a shared element. Attributes with no element are
                                    // skipped, and the first differing element ends the scan with
                                    // allHaveElementAsParent false; for example, attributes on E1,
                                    // E1, E2 stop at the third.
                                    foreach (object obj in arrayAttribute)
                                    {
                                        afAttribute = obj as AFAttribute;
                                        if (afAttribute == null || afAttribute.Element == null)
                                        {
                                            continue;
                                        }
                                        if (element == null)
                                        {
                                            element = afAttribute.Element;
                                        }
                                        else if (afAttribute.Element != null && !(Object.Equals(element, afAttribute.Element)))
                                        {
                                            allHaveElementAsParent = false;
                                            break;
                                        }
                                    }

                                    // The first entry stands for the selection. The loop sets
                                    // multiTemplateOwner when any later entry is not an attribute
                                    // or differs in having a template, such as one templated
                                    // attribute and one local one.
                                    afAttribute = arrayAttribute[0] as AFAttribute;
                                    isParentedByTemplate = (afAttribute.Template != null);

                                    for (int i = 1; i < arrayAttribute.Count; i++)
                                    {
                                        AFAttribute temp = arrayAttribute[i] as AFAttribute;
                                        if (temp == null || isParentedByTemplate != (temp.Template != null))
                                        {
                                            multiTemplateOwner = true;
                                            break;
                                        }
                                    }
                                }

                                if (afAttribute != null)  // if there is only 1 selected
                                {
                                    // Also reached for selections, where afAttribute holds the
                                    // first entry.
                                    isParentedByTemplate = (afAttribute.Template != null);
                                    isInColElementTemplate = (afAttribute.Element.Template != null);

                                    if (!readOnly)
                                    {
                                        if (!isArray)
                                        {
                                            // Child and sibling attributes can be added only when
                                            // the element has no template or its template allows
                                            // extension.
                                            if (!isInColElementTemplate || afAttribute.Element.Template.AllowElementToExtend)
                                            {
                                                // check for a Multi-State or Enumerated Properties that would
                                                // prohibit the creation of child attributes
                                                bool createChild = (afAttribute.Trait == null)
                                                    || afAttribute.Trait.AllowChildAttributes;
                                                // Child attributes are offered only for a single
                                                // local attribute whose trait is null or allows
                                                // child attributes.
                                                if (!isArray && !isParentedByTemplate && createChild)
                                                {
                                                    AddMenuItem(this.Items, MenuCommand.NewChildAttribute);
                                                }

                                                AddMenuItem(this.Items, MenuCommand.NewAttribute);
                                            }
                                        }

                                        // Set as default is offered only for a top-level attribute
                                        // on an element without a template that is not already the
                                        // default.
                                        if (!isArray && !isInColElementTemplate && !AFHelper.IsDefaultAttribute(((AFAttribute)this.afobject)) && ((AFAttribute)this.afobject).Parent == null)
                                        {
                                            AddMenuItem(this.Items, MenuCommand.SetAsDefaultAttribute);
                                        }
                                        // AddCategorize below gets a comparison with this count as
                                        // its separator flag.
                                        int baseItemCount = Items.Count;
                                        // Add to template needs all selected attributes on one
                                        // element that has a template, none of them
                                        // template-based, and either a top-level attribute or a
                                        // parent that itself comes from a template.
                                        if (allHaveElementAsParent && isInColElementTemplate && !isParentedByTemplate && !multiTemplateOwner)
                                        {
                                            if(afAttribute.Parent == null || afAttribute.Parent.Template != null)
                                            {
                                                AddSeparator();
                                                AddMenuItem(this.Items, MenuCommand.AddAttributeToTemplate);
                                            }
                                        }

                                        // Template-based attributes can be restored from their
                                        // template, unless the selection mixes templated and local
                                        // attributes.
                                        if (isParentedByTemplate && !multiTemplateOwner)
                                        {
                                            AddSeparator();
                                            AddMenuItem(this.Items, MenuCommand.RestoreAttributeFromTemplate);
                                        }

                                        AddCreateConfig(Items);
                                        AddCategorize(Items.Count >= baseItemCount);
                                    }

                                    // The trait entries (Limits, Forecasts, Location, Health,
                                    // Reason) are for a single editable attribute that is not
                                    // itself a trait, on servers that support traits. Limits is
                                    // shown for every such attribute but enabled only for numeric
                                    // types.
                                    if (afAttribute != null && !isArray && !readOnly && (afAttribute.Trait == null) &&
                                        AFOperations.ServerSupportsTraits)
                                    {
                                        ToolStripMenuItem itemLimits = AddMenuItem(this.Items, MenuCommand.Limits);
                                        if (!AFHelper.IsNumeric(afAttribute.Type))
                                        {
                                            itemLimits.Enabled = false;
                                        }
                                        else
                                        {
                                            itemLimits.Enabled = true;
                                        }
                                        AddMenuItem(this.Items, MenuCommand.Forecasts);
                                        AddMenuItemLocationOfElement(this.Items, afAttribute.Element);
                                        AddMenuItemHealthOfElement(this.Items, afAttribute.Element);
                                        if (afAttribute.Element is AFEventFrame)
                                        {
                                            AddMenuItemReasonForEventFrame(this.Items, afAttribute.Element);
                                        }
                                        // Marks that the trait entries were added here, which
                                        // skips the reordering block at the end of this case.
                                        allHaveEventFrameAsParent = true;
                                    }

                                    AddSeparator();
                                    // The data entries need an attribute with a data reference;
                                    // the trend entries also need the trend host to be available.
                                    if (afAttribute != null && afAttribute.Data != null)
                                    {
                                        if (!isArray)
                                        {
                                            AddMenuItem(this.Items, MenuCommand.TimeSeriesData);
                                        }

                                        if (AFBaseDataPage.PSETrendHostAvailable())
                                        {
                                            AddMenuItem(this.Items, MenuCommand.Trend);
                                            AddMenuItem(this.Items, MenuCommand.AddToTrend);
                                        }
                                    }

                                    AddMenuItem(this.Items, MenuCommand.Refresh);

                                    // Template-based attributes and mixed selections lose Cut, and
                                    // they get no Delete either.
                                    AddCutCopyPaste(Items, !isParentedByTemplate && !multiTemplateOwner);

                                    if (!isParentedByTemplate && !multiTemplateOwner)
                                    {
                                        AddDelete(Items, false);
                                    }
                                    AddProperties(Items, false);
                                }
                                // When the trait entries were not added above, Location is placed
                                // after Categorize, then Reason or Health after Location depending
                                // on the element kind. Each insert does nothing unless its anchor
                                // command is in the top-level items.
                                if (allHaveEventFrameAsParent == false && allHaveElementAsParent == true)
                                {
                                    InsertMenuItemAfter(AFMenu.MenuCommand.LocationOfElement, AFMenu.MenuCommand.Categorize);
                                    if (afAttribute?.Element is AFEventFrame)
                                    {
                                        // The Reason insert sets the text for an event frame.
                                        InsertMenuItemReasonForEventFrame(afAttribute.Element, AFMenu.MenuCommand.LocationOfElement, before: false);
                                    }
                                    else if (afAttribute?.Element is AFModel)
                                    {
                                        InsertMenuItemAfter(AFMenu.MenuCommand.HealthOfElement, AFMenu.MenuCommand.LocationOfElement);
                                    }
                                    else if (afAttribute?.Element is AFElement)
                                    {
                                        InsertMenuItemAfter(AFMenu.MenuCommand.HealthOfElement, AFMenu.MenuCommand.LocationOfElement);
                                    }
                                }
                                break;
                            }
                        case AFIdentity.AFAttributeServicesDirectory:
                            AddCollectionItems(Items, true, false, false);
                            break;
                        case AFIdentity.AttributeTemplate:
                            {
                                // Follows the attribute case for attribute templates. The trait
                                // entries here are not gated by readOnly, and hasElement records
                                // that they were added.
                                AFAttributeTemplate afAttributeTemplate = this.afobject as AFAttributeTemplate;
                                bool hasElement = false;
                                bool allHaveElementAsParent = true;
                                if (!readOnly && !isArray)
                                {
                                    // A child template is offered unless the template's trait
                                    // disallows child attributes.
                                    bool createChild = (afAttributeTemplate.Trait == null)
                                        || afAttributeTemplate.Trait.AllowChildAttributes;
                                    if (!isArray && createChild)
                                    {
                                        AddMenuItem(this.Items, MenuCommand.NewChildAttributeTemplate);
                                    }
                                    AddMenuItem(this.Items, MenuCommand.NewAttributeTemplate);

                                    // Set as default is offered only for a top-level template that
                                    // is not already the default.
                                    if (!isArray && !AFHelper.IsDefaultAttributeTemplate(((AFAttributeTemplate)this.afobject)) && ((AFAttributeTemplate)this.afobject).Parent == null)
                                    {
                                        AddMenuItem(this.Items, MenuCommand.SetAsDefaultAttribute);
                                    }
                                }

                                if (!readOnly)
                                {
                                    AddCategorize(Items.Count > 0);
                                }

                                if (afAttributeTemplate != null && !isArray && (afAttributeTemplate.Trait == null) &&
                                    AFOperations.ServerSupportsTraits)
                                {
                                    ToolStripMenuItem itemLimits = AddMenuItem(this.Items, MenuCommand.Limits);
                                    if (!AFHelper.IsNumeric(afAttributeTemplate.Type))
                                    {
                                        itemLimits.Enabled = false;
                                    }
                                    else
                                    {
                                        itemLimits.Enabled = true;
                                    }
                                    AddMenuItem(this.Items, MenuCommand.Forecasts);
                                    // The Location text depends on the element template's instance
                                    // type; instance types other than element, model and event
                                    // frame get no Location entry.
                                    AddMenuItemLocationOfElementTemplate(this.Items, afAttributeTemplate.ElementTemplate?.InstanceType);
                                    if (afAttributeTemplate.ElementTemplate?.InstanceType == typeof(AFEventFrame) ||
                                        afAttributeTemplate.ElementTemplate?.InstanceType == typeof(AFTransfer))
                                    {
                                        AddMenuItemReasonForEventFrameTemplate(this.Items, afAttributeTemplate.ElementTemplate.InstanceType);
                                    }
                                    hasElement = true;
                                    AddSeparator();
                                }

                                AFElementTemplate cachedAttributeTemplate = null;
                                // For a selection, checks that all the templates share one element
                                // template; templates without one are skipped.
                                if (isArray && !hasElement)
                                {
                                    foreach (object obj in this.afobject as IList)
                                    {
                                        AFAttributeTemplate attributeTemplate = obj as AFAttributeTemplate;
                                        if (attributeTemplate == null || attributeTemplate.ElementTemplate == null)
                                        {
                                            continue;
                                        }
                                        if (cachedAttributeTemplate == null)
                                        {
                                            cachedAttributeTemplate = attributeTemplate.ElementTemplate;
                                        }
                                        else if (attributeTemplate.ElementTemplate != null && !(Object.Equals(cachedAttributeTemplate, attributeTemplate.ElementTemplate)))
                                        {
                                            allHaveElementAsParent = false;
                                            break;
                                        }
                                    }
                                }

                                // For a selection afAttributeTemplate is null, so no Location
                                // entry is added, while Reason can still be added when the shared
                                // element template makes event frames. A single template never
                                // sets cachedAttributeTemplate, so it can get only Location here.
                                if (!hasElement && allHaveElementAsParent)
                                {
                                    AddMenuItemLocationOfElementTemplate(this.Items, (afAttributeTemplate)?.ElementTemplate?.InstanceType);
                                    if (cachedAttributeTemplate?.InstanceType == typeof(AFEventFrame))
                                    {
                                        AddMenuItemReasonForEventFrameTemplate(this.Items, cachedAttributeTemplate.InstanceType);
                                    }
                                    AddSeparator();
                                }

                                AddCutCopyPaste(Items, true);

                                AddDelete(Items, false);
                                AddProperties(Items, false);
                                break;
                            }
                        case AFIdentity.AttributeTemplates:
                            if (!readOnly)
                            {
                                AddMenuItem(this.Items, MenuCommand.NewAttributeTemplate);
                            }
                            AddCollectionItems(Items, true, false, false);
                            break;
                        case AFIdentity.Attributes:
                            {
                                // New attribute is offered unless the owning element's template
                                // forbids extension; a null element or template allows it.
                                AFAttributes attrs = afobject as AFAttributes;
                                if (attrs != null)
                                {
                                    AFBaseElement parent = attrs.Element;
                                    if (!readOnly)
                                    {
                                        if (parent == null || parent.Template == null || parent.Template.AllowElementToExtend)
                                        {
                                            AddMenuItem(Items, MenuCommand.NewAttribute);
                                        }
                                    }
                                }
                                AddCollectionItems(Items, true, false, false);
                                break;
                            }
                        case AFIdentity.Case:
                            // A single case gets New case. Editable menus get Capture, the naming
                            // pattern and Categorize, followed by Refresh and the transactable
                            // sections.
                            if (!readOnly && (!isArray))
                            {
                                AddMenuItem(this.Items, MenuCommand.NewCase);
                            }
                            if (!readOnly)
                            {
                                AddCapture(Items.Count > 0);
                                AddResolveNamePattern(false);
                                AddCategorize(false);
                            }
                            AddRefresh(Items, true);
                            AddTransactableItems(Items, false);

                            // For a selection of cases shown under an analysis, Import is placed
                            // directly before Export.
                            if (isArray)
                            {
                                if (this.AFContext is AFAnalysis)
                                {
                                    // place it before Export
                                    ToolStripMenuItem tsmi = FindMenuItem(Items, MenuCommand.Export);
                                    if (tsmi != null)
                                    {
                                        int index = Items.IndexOf(tsmi);
                                        ToolStripMenuItem importMenuItem = GetMenuItem(MenuCommand.Import);
                                        if (importMenuItem != null)
                                        {
                                            Items.Insert(index, importMenuItem);
                                        }
                                    }
                                }
                            }
                            break;
                        case AFIdentity.Cases:
                            // Case collections also get the case criteria entry, which does not
                            // depend on read-only.
                            if (!readOnly)
                            { 
                                AddMenuItem(this.Items, MenuCommand.NewCase);
                            }
                            AddMenuItem(this.Items, MenuCommand.CaseCriteria);
                            AddCollectionItems(Items, true, true, true);
                            break;
                        case AFIdentity.AFCaseCategoryDirectory:
                            if (!readOnly && (!isArray) )
                            {
                                AddMenuItem(this.Items, MenuCommand.NewCase);
                            }
                            AddCollectionItems(Items, true, true, true);
                            break;
                        case AFIdentity.AFCaseServicesDirectory:
                            AddRefresh(Items, false);
                            AddSeparator();
                            AddMenuItem(Items, MenuCommand.EditSecurity);
                            break;
                        case AFIdentity.AFCategoryDirectory:
                        case AFIdentity.CategoriesAnalysis:
                        case AFIdentity.CategoriesAttribute:
                        case AFIdentity.CategoriesElement:
                        case AFIdentity.AFCategoryAnalysisTemplateDirectory:
                        case AFIdentity.AFCategoryModelDirectory:
                        case AFIdentity.AFCategoryModelTemplateDirectory:
                        case AFIdentity.AFNotificationTemplateCategoryDirectory:
                            // Category collections and directories: New category needs an editable
                            // menu and a single object.
                            if (!readOnly && !isArray)
                            {
                                AddMenuItem(Items, MenuCommand.NewCategory);
                            }
                            AddCollectionItems(Items, true, true, false);
                            break;
                        case AFIdentity.CategoryAttribute:
                        case AFIdentity.AFCategoryAttributeTemplateDirectory:
                        case AFIdentity.AFCategoryCaseDirectory:
                        case AFIdentity.CategoryElement:
                        case AFIdentity.AFCategoryElementTemplateDirectory:
                        case AFIdentity.CategoryNotificationRule:
                            // Single categories and some directories: New category depends on the
                            // owning collection being writable.
                            if (!readOnlyCollection && !isArray)
                            {
                                AddMenuItem(Items, MenuCommand.NewCategory);
                            }
                            AddRefresh(Items, true);
                            AddTransactableItems(Items, false);
                            break;
                        case AFIdentity.CollectionList:
                        case AFIdentity.NamedCollectionList:
                            // Raw lists are handed to SetCollectionMenu.
                            SetCollectionMenu(afobject);
                            break;
                        case AFIdentity.AFChildrenServices:
                            // Inside a case there are only Refresh and Remove from case, the
                            // latter disabled when read-only. Elsewhere, New connection needs a
                            // writable collection, and Delete needs delete security or a search
                            // result.
                            if (AFContext is AFCase)
                            {
                                ToolStripMenuItem caseMenuItem = AddMenuItem(Items, MenuCommand.Refresh);
                                AddSeparator();
                                caseMenuItem = AddMenuItem(Items, MenuCommand.RemoveFromCase);
                                if (caseMenuItem != null && readOnly)
                                {
                                    caseMenuItem.Enabled = false;
                                }
                            }
                            else
                            {
                                if (!readOnlyCollection && !isArray)
                                {
                                    AddMenuItem(Items, MenuCommand.NewConnection);
                                }

                                if (!readOnly)
                                {
                                    if (isSecurityCanDelete || isSearchResult)
                                    {
                                        AddMenuItem(Items, MenuCommand.Delete);
                                    }
                                }
                            }
                            break;
                        case AFIdentity.AFChildren:
                            // New connection is not offered inside a case.
                            if (!readOnly && !(AFContext is AFCase))
                            {
                                AddMenuItem(Items, MenuCommand.NewConnection);
                            }
                            AddCollectionItems(Items, false, false, false);
                            break;
                        case AFIdentity.AFCommentServices:
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.Database:
                            // Set as default is offered unless the database is already the default
                            // or its PI system is read-only by security.
                            if (!isArray && !AFHelper.IsDefaultDatabase((AFDatabase)this.afobject) && !AFHelper.IsSecurityReadOnly(AFHelper.GetPISystem(this.afobject)))
                            {
                                AddMenuItem(Items, MenuCommand.SetAsDefaultDatabase);
                            }

                            AddRefresh(Items, true);
                            AddImportExport(Items, true, true);
                            AddCheckInOut(Items);
                            AddDelete(Items, false);
                            AddProperties(Items, true);
                            break;
                        case AFIdentity.Databases:
                            if (!readOnly)
                            {
                                AddMenuItem(this.Items, MenuCommand.NewDatabase);
                            }
                            AddCollectionItems(Items, false, true, true);
                            break;
                        case AFIdentity.AFDirectoryAttributes:
                        case AFIdentity.Element:
                            // Elements shown in a case context, or owned by a case, get the case
                            // membership entries; all others use AddElementEntries.
                            if ((AFContext is AFCase) || (AFOwner is AFCase))
                            {
                                AddCaseElementItems();
                            }
                            else
                            {
                                AddElementEntries();
                            }
                            break;
                        case AFIdentity.Elements:
                            if (!readOnly && !isArray)
                            {
                                // New element and New model appear only when the collection's
                                // owning object exists and is neither an event frame nor a
                                // transfer.
                                var over = AFHelper.GetOwningObject(afobject);

                                if (over != null && !(over is AFEventFrame) && !(over is AFTransfer))
                                {
                                    AddMenuItem(Items, MenuCommand.NewElement);
                                    AddMenuItem(Items, MenuCommand.NewModel);
                                }

                                if (!isArray)
                                {
                                    AddMenuItem(Items, MenuCommand.AddElement);
                                }
                            }

                            // Edit security is kept for search results and for a database's root
                            // Elements collection; other element collections get none.
                            if (!isArray)
                            {
                                AFElements afElements = afobject as AFElements;
                                editSecurity = isSearchResult || (afElements != null && (afElements.Database != null) && (afElements == afElements.Database.Elements));
                            }

                            AddCollectionItems(Items, true, true, editSecurity);
                            break;
                        case AFIdentity.ElementTemplate:
                            {
                                // Builds a New submenu whose entries depend on the template's
                                // instance type. The creating entry matches the type, while
                                // referenced templates, ports and template references are left out
                                // for case, notification and transfer types, and ports also for
                                // event frame types.
                                AFElementTemplate template = afobject as AFElementTemplate;
                                ToolStripMenuItem newmenu = null;
                                // The New submenu exists when either the template or its
                                // collection is writable, and only for a single template.
                                if (!readOnly || !readOnlyCollection)
                                {
                                    if (!isArray)
                                    {
                                        newmenu = AddMenuItemParent(Items, MenuCommand.New);
                                    }
                                }
                                if (newmenu != null)
                                {
                                    if (!readOnly)
                                    {
                                        if (template.InstanceType == typeof(AFElement))
                                        {
                                            AddMenuItem(newmenu.DropDownItems, MenuCommand.NewElement);
                                        }
                                        else if (template.InstanceType == typeof(AFModel))
                                        {
                                            AddMenuItem(newmenu.DropDownItems, MenuCommand.NewModel);
                                        }
                                        else if (template.InstanceType == typeof(AFTransfer))
                                        {
                                            AddMenuItem(newmenu.DropDownItems, MenuCommand.NewTransfer);
                                        }
                                        else if (template.InstanceType == typeof(AFEventFrame))
                                        {
                                            AddMenuItem(newmenu.DropDownItems, MenuCommand.NewEventFrame);
                                        }

                                        AddSeparator(newmenu.DropDownItems);
                                    }
                                    if (!readOnlyCollection)
                                    {
                                        AddMenuItem(newmenu.DropDownItems, MenuCommand.NewElementTemplate);
                                    }

                                    if (!readOnly)
                                    {
                                        AddMenuItem(newmenu.DropDownItems, MenuCommand.NewDerivedElementTemplate);
                                    }

                                    if (!readOnly && (template.InstanceType != typeof(AFCase) &&
                                                        template.InstanceType != typeof(AFNotification) &&
                                                        template.InstanceType != typeof(AFTransfer)))
                                    {
                                        AddMenuItem(newmenu.DropDownItems, MenuCommand.NewReferencedElementTemplate);
                                    }

                                    if (!readOnly)
                                    {
                                        AddMenuItem(newmenu.DropDownItems, MenuCommand.NewAttributeTemplate);
                                        if (template.InstanceType != typeof(AFCase) &&
                                            template.InstanceType != typeof(AFNotification) &&
                                            template.InstanceType != typeof(AFEventFrame))
                                        {
                                            AddMenuItem(newmenu.DropDownItems, MenuCommand.NewPort);
                                        }
                                    }

                                    if (!readOnly && (template.InstanceType != typeof(AFCase) &&
                                                        template.InstanceType != typeof(AFNotification)) &&
                                                        template.InstanceType != typeof(AFTransfer))
                                    {
                                        AddSeparator(newmenu.DropDownItems);
                                        AddMenuItem(newmenu.DropDownItems, MenuCommand.AddTemplateReference);
                                    }
                                }
                                else if (!readOnlyCollection && AFOwner is AFElementTemplates)
                                {
                                    // With no New submenu, a sibling template can still be added
                                    // when the owner is an element template collection.
                                    AddMenuItem(this.Items, MenuCommand.NewElementTemplate);
                                }

                                if (!readOnly)
                                {
                                    AddCategorize(Items.Count > 0);
                                }

                                // Find submenu. The instantiated and derived element entries get
                                // text worded for the instance type.
                                if (!isArray)
                                {
                                    AddSeparator();
                                    ToolStripMenuItem parentItem = AddMenuItemParent(Items, AFMenu.MenuCommand.Find);
                                    AddMenuItem(parentItem.DropDownItems, MenuCommand.FindDerivedTemplates);
                                    if (template.InstanceType != typeof(AFCase) &&
                                        template.InstanceType != typeof(AFNotification) &&
                                        template.InstanceType != typeof(AFTransfer))
                                    {
                                        AddMenuItem(parentItem.DropDownItems, MenuCommand.FindChildReferencedTemplates);
                                        AddMenuItem(parentItem.DropDownItems, MenuCommand.FindParentReferencedTemplates);
                                    }
                                    ToolStripMenuItem itemTemp = AddMenuItem(parentItem.DropDownItems, MenuCommand.FindInstantiatedElements);
                                    if (itemTemp != null)
                                    {
                                        itemTemp.Text = DrawingHelper.GetInstantiatedElementsString(template.InstanceType, true);
                                    }
                                    itemTemp = AddMenuItem(parentItem.DropDownItems, MenuCommand.FindAllDerivedElements);
                                    if (itemTemp != null)
                                    {
                                        itemTemp.Text = DrawingHelper.GetAllDerivedElementsString(template.InstanceType, true);
                                    }
                                    AddRefresh(Items, false);
                                }

                                AddTransactableItems(Items, false);

                                // Reorders the trait entries: transfers put Reason after
                                // Categorize; others put Location after Categorize and then Reason
                                // for event frame templates or Health for element and model
                                // templates. Each call inserts the cached item after its anchor
                                // and does nothing without the anchor, so without Categorize no
                                // trait entry appears.
                                if (!isArray)
                                {
                                    if (template?.InstanceType == typeof(AFTransfer))
                                    {
                                        InsertMenuItemAfter(AFMenu.MenuCommand.Reason, AFMenu.MenuCommand.Categorize);
                                    }
                                    else
                                    {
                                        InsertMenuItemAfter(AFMenu.MenuCommand.Location, AFMenu.MenuCommand.Categorize);
                                        if (template?.InstanceType == typeof(AFEventFrame))
                                        {
                                            InsertMenuItemAfter(AFMenu.MenuCommand.Reason, AFMenu.MenuCommand.Location);
                                        }
                                        else if (template?.InstanceType == typeof(AFModel) || template?.InstanceType == typeof(AFElement))
                                        {
                                            InsertMenuItemAfter(AFMenu.MenuCommand.Health, AFMenu.MenuCommand.Location);
                                        }
                                    }
                                }

                                break;
                            }
                        case AFIdentity.ElementTemplates:
                        case AFIdentity.AFModelServicesDirectory:
                        case AFIdentity.AFReferencedElementTemplateServicesDirectory:
                        case AFIdentity.AFTransferTemplateServicesDirectory:
                        case AFIdentity.AFEventFrameTemplateServicesDirectory:
                        case AFIdentity.AFNotificationRuleTemplateServicesDirectory:
                            // Template collections and template directories: New template for an
                            // editable single object, then the full collection entries.
                            if (!readOnly && !isArray)
                            {
                                AddMenuItem(Items, MenuCommand.NewElementTemplate);
                            }
                            AddCollectionItems(Items, true, true, true);
                            break;
                        case AFIdentity.AFDirectoryElement:
                            // Directory elements in a case context get case entries; otherwise
                            // only Refresh.
                            if ((AFContext is AFCase))
                            {
                                AddCaseElementItems();
                            }
                            else
                            {
                                AddRefresh(Items, false);
                            }
                            break;
                        case AFIdentity.EnumerationSet:
                            if (!isArray)
                            {
                                // A single set offers a sibling set when its collection is
                                // writable, and new or renumbered values when the set itself is
                                // editable.
                                if (!readOnlyCollection)
                                {
                                    AddMenuItem(this.Items, MenuCommand.NewEnumerationSet);
                                }

                                if (!readOnly)
                                {
                                    AddMenuItem(this.Items, MenuCommand.NewEnumerationValue);
                                    AddMenuItem(this.Items, MenuCommand.RenumberEnumerationValues);
                                }
                            }
                            AddRefresh(this.Items, true);
                            AddTransactableItems(this.Items, false);
                            break;
                        case AFIdentity.EnumerationSets:
                            if (!readOnly && !isArray)
                            {
                                AddMenuItem(this.Items, MenuCommand.NewEnumerationSet);
                            }
                            AddCollectionItems(this.Items, true, true, true);
                            break;
                        case AFIdentity.EnumerationValue:
                            // Single values get sibling, child and renumber entries, then the
                            // sections without check-in/out.
                            if (!readOnly && !isArray)
                            {
                                AddMenuItem(Items, MenuCommand.NewEnumerationValue);
                                AddMenuItem(Items, MenuCommand.NewChildEnumerationValue);
                                AddMenuItem(Items, MenuCommand.RenumberEnumerationValues);
                            }
                            AddNonTransactableItems(Items, false);
                            break;
                        case AFIdentity.EventFrame:
                            AddEventFrameEntries();
                            break;
                        case AFIdentity.EventFrames:
                            if (!readOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewEventFrame);
                                AddMenuItem(Items, MenuCommand.AddEventFrame);
                            }
                            // Loose event frame lists lose edit security.
                            editSecurity = !(afobject is AFNamedCollectionList<AFEventFrame>);
                            AddCollectionItems(Items, true, true, editSecurity);
                            break;
                        case AFIdentity.Layer:
                            if (!readOnlyCollection && !isArray)
                            {
                                AddMenuItem(Items, MenuCommand.NewLayer);
                            }
                            AddNonTransactableItems(Items, false);
                            break;
                        case AFIdentity.Layers:
                            if (!readOnly && !isArray)
                            {
                                // New layer is added as a submenu parent item, not as a plain
                                // command item.
                                AddMenuItemParent(Items, MenuCommand.NewLayer);
                            }
                            AddCollectionItems(Items, true, true, false);
                            break;
                        case AFIdentity.AFStateSetServicesDirectory:
                            AddRefresh(Items, false);
                            // Import is offered for state set directories only when editable.
                            if (!readOnly)
                            {
                                AddSeparator();
                                AddMenuItem(Items, MenuCommand.Import);
                            }
                            break;
                        case AFIdentity.AFStateSet:
                            AddRefresh(Items, false);
                            if (!isArray)
                            {
                                AddSeparator();
                                AddMenuItem(Items, MenuCommand.Export);
                            }
                            AddDelete(Items, false);
                            AddProperties(Items, false);
                            break;
                        case AFIdentity.Model:
                            // A model outside a case gets the same shape as the element entries,
                            // built inline: a New submenu, a Convert submenu with
                            // ConvertToElement, Location and Health, model connections and a Find
                            // submenu.
                            if (AFContext is AFCase)
                            {
                                AddCaseElementItems();
                            }
                            else
                            {
                                if (!isArray)
                                {
                                    // The New submenu appears unless both the model and its
                                    // collection are read-only.
                                    if (!(readOnly && readOnlyCollection))
                                    {
                                        AFElement element = afobject as AFElement;

                                        ToolStripMenuItem newMenu = AddMenuItemParent(Items, AFMenu.MenuCommand.New);
                                        if (!readOnly)
                                        {
                                            AddMenuItem(newMenu.DropDownItems, MenuCommand.NewChildElement);
                                        }

                                        if (!readOnlyCollection)
                                        {
                                            AddMenuItem(newMenu.DropDownItems, MenuCommand.NewElement);
                                        }
                                        if (!readOnlyCollection)
                                        {
                                            AddMenuItem(newMenu.DropDownItems, MenuCommand.NewModel);
                                        }
                                        if (!readOnly)
                                        {
                                            AddMenuItem(newMenu.DropDownItems, MenuCommand.AddElement);
                                        }
                                        if (!readOnly)
                                        {
                                            // Attribute, port and layer entries need a model
                                            // without a template or one whose template allows
                                            // extension.
                                            if (element.Template == null || element.Template.AllowElementToExtend)
                                            {
                                                AddSeparator(newMenu.DropDownItems);
                                                AddMenuItem(newMenu.DropDownItems, MenuCommand.NewAttribute);
                                                AddMenuItem(newMenu.DropDownItems, MenuCommand.NewPort);
                                                AddMenuItem(newMenu.DropDownItems, MenuCommand.NewLayer);
                                            }
                                        }

                                        bool canEventFrame = false;
                                        // New event frame needs event frame support on the PI
                                        // system and the GenerateEventFrames privilege reported by
                                        // HasItemPrivilege.
                                        if (AFHelper.EventFramesSupported(element.PISystem) && AFHelper.HasItemPrivilege(this.afobject, AFSecurityItem.GenerateEventFrames, ref canEventFrame) && canEventFrame)
                                        {
                                            AddSeparator(newMenu.DropDownItems);
                                            AddMenuItem(newMenu.DropDownItems, MenuCommand.NewEventFrame);
                                        }
                                    }
                                }

                                if (!readOnly)
                                {
                                    // Convert is skipped only for an empty selection.
                                    if (!isArray || (arrayCount > 0))
                                    {
                                        AddSeparator();

                                        ToolStripMenuItem convertMenu = AddMenuItemParent(Items, MenuCommand.Convert);
                                        if (!isArray)
                                        {
                                            if ((((AFElement)afobject).Template == null) || ((AFElement)afobject).Template.AllowElementToExtend)
                                            {
                                                AddMenuItem(convertMenu.DropDownItems, MenuCommand.ConvertToTemplate);
                                            }
                                        }

                                        AddMenuItem(convertMenu.DropDownItems, MenuCommand.ConvertToElement);
                                        AddSeparator(convertMenu.DropDownItems);
                                        AddMenuItem(convertMenu.DropDownItems, MenuCommand.ChangeElementTemplate);
                                    }
                                }

                                if (!readOnly)
                                {
                                    AddCreateConfig(Items);
                                    AddResolveNamePattern(false);
                                    AddCategorize(false);
                                    // Location and Health are appended directly here instead of
                                    // being inserted after Categorize.
                                    AddMenuItem(Items, MenuCommand.Location);
                                    AddMenuItem(Items, MenuCommand.Health);
                                }

                                if (!isArray)
                                {
                                    AddSeparator();
                                    AddMenuItem(Items, MenuCommand.ShowModelConnections);
                                    ToolStripMenuItem parentItem = AddMenuItemParent(Items, AFMenu.MenuCommand.Find);
                                    AddMenuItem(parentItem.DropDownItems, MenuCommand.FindParents);
                                    AddMenuItem(parentItem.DropDownItems, MenuCommand.FindModels);
                                    AddMenuItem(parentItem.DropDownItems, MenuCommand.FindLayers);
                                    AddMenuItem(parentItem.DropDownItems, MenuCommand.FindConnections);
                                    if (AFHelper.EventFramesSupported(AFHelper.GetPISystem(this.afobject)))
                                    {
                                        AddMenuItem(parentItem.DropDownItems, MenuCommand.FindEventFrames);
                                    }
                                    AddMenuItem(parentItem.DropDownItems, MenuCommand.FindChildren);
                                    if (AFHelper.PianoLoaded())
                                    {
                                        AddMenuItem(parentItem.DropDownItems, MenuCommand.FindNotifications);
                                    }
                                    AddRefresh(Items, false);
                                }

                                AddTransactableItems(Items, true);
                            }
                            break;
                        case AFIdentity.AFUtilityElement:
                            if (!readOnly)
                            {
                                AddCategorize(true);
                            }
                            AddTransactableItems(Items, false);
                            break;
                        case AFIdentity.NotificationTemplate:
                            if (!readOnly)
                            {
                                AddCategorize(true);
                            }
                            if (!isArray)
                            {
                                AddSeparator();
                                var fr = AddMenuItemParent(Items, AFMenu.MenuCommand.Find);
                                var tamplate = afobject as AFNotificationTemplate;
                                // The Find entry's text is worded for the notification template's
                                // instance type.
                                var item = AddMenuItem(fr.DropDownItems, MenuCommand.FindInstantiatedElements);
                                if (item != null && tamplate != null)
                                {
                                    item.Text = DrawingHelper.GetInstantiatedElementsString(tamplate.InstanceType, true);
                                }
                                AddRefresh(Items, false);
                            }
                            AddTransactableItems(Items, false);
                            break;
                        case AFIdentity.AFNotificationTemplateAction:
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.AFPluginServicesDirectoryControllers:
                        case AFIdentity.AFPluginServicesDirectoryModel:
                        case AFIdentity.AFPluginServicesDirectoryNotification:
                        case AFIdentity.AFPluginServicesDirectoryNotificationTemplate:
                            // Plug-in service directories get Settings, Refresh and Properties.
                            AddMenuItem(Items, MenuCommand.Settings);
                            AddRefresh(Items, false);
                            AddProperties(Items, false);
                            break;
                        case AFIdentity.AFPluginDirectoryControllers:
                        case AFIdentity.AFPluginDirectoryModel:
                        case AFIdentity.AFPluginDirectoryNotification:
                        case AFIdentity.AFPluginDirectoryNotificationTemplate:
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.Port:
                            {
                                // Ports inside a case get no New or template entries.
                                AFCase afCase = this.afcontext as AFCase;

                                AFPort afPort = this.afobject as AFPort;
                                if (isArray)
                                {
                                    afPort = ((IList)this.afobject)[0] as AFPort;
                                }

                                bool isParentedByTemplate = false;
                                bool multiTemplateOwner = false;
                                IList arrayAttribute = null;

                                if (isArray)
                                {
                                    arrayAttribute = this.afobject as IList;
                                    afPort = (arrayAttribute)[0] as AFPort;

                                    // A port counts as template-based when it has both an element
                                    // and an element template; a selection is mixed when any entry
                                    // differs in that or is not a port.
                                    isParentedByTemplate = (afPort.Element != null && afPort.ElementTemplate != null);

                                    for (int i = 1; i < arrayAttribute.Count; i++)
                                    {
                                        AFPort temp = arrayAttribute[i] as AFPort;
                                        if (temp == null
                                            || isParentedByTemplate != (temp.Element != null && temp.ElementTemplate != null))
                                        {
                                            multiTemplateOwner = true;
                                            break;
                                        }
                                    }
                                }

                                if (afPort != null)  // if there is only 1 selected
                                {
                                    isParentedByTemplate = (afPort.Element != null && afPort.ElementTemplate != null);
                                    bool isInElementTemplate = (afPort.Element != null) ? afPort.Element.Template != null : false;
                                    if (!readOnly && !isArray)
                                    {
                                        if (afCase == null)
                                        {
                                            bool noParent = afPort.Element == null || afPort.Element.Template == null;

                                            // New port is offered when the element has no template
                                            // or its template allows extension.
                                            if (noParent || afPort.Element.Template.AllowElementToExtend)
                                            {
                                                AddMenuItem(Items, MenuCommand.NewPort);
                                            }

                                            // Add to template is for a local port on an element
                                            // that has a template.
                                            if (isInElementTemplate && !isParentedByTemplate && !multiTemplateOwner)
                                            {
                                                AddSeparator();
                                                AddMenuItem(this.Items, MenuCommand.AddPortToTemplate);
                                            }

                                            // Set as default is only for ports without a templated
                                            // element that are not already the default.
                                            if (noParent && !isArray && !AFHelper.IsDefaultPort(afPort))
                                            {
                                                AddMenuItem(this.Items, MenuCommand.SetAsDefaultPort);
                                            }
                                        }
                                    }

                                    // Cut and Delete both need an editable selection that is
                                    // neither template-based nor mixed.
                                    AddCutCopyPaste(Items, (!isParentedByTemplate && !multiTemplateOwner
                                                && !readOnly));

                                    if (!isParentedByTemplate && !multiTemplateOwner && !readOnly)
                                    {
                                        AddDelete(Items, false);
                                    }

                                    AddProperties(Items, false);
                                }
                                break;
                            }
                        case AFIdentity.Ports:
                            {
                                AFPorts afPorts = this.afobject as AFPorts;
                                // New port follows the same extension rule as attributes on the
                                // owning element.
                                if (afPorts.Element == null || afPorts.Element.Template == null || afPorts.Element.Template.AllowElementToExtend)
                                {
                                    if (!readOnly)
                                    {
                                        AddMenuItem(this.Items, MenuCommand.NewPort);
                                    }
                                }
                                AddCollectionItems(this.Items, true, false, false);
                            }
                            break;
                        case AFIdentity.ReferenceType:
                            if (!readOnlyCollection && !isArray)
                            {
                                AddMenuItem(this.Items, MenuCommand.NewReferenceType);
                            }
                            if (!readOnly)
                            {
                                AddCategorize(Items.Count > 0);
                            }
                            AddRefresh(this.Items, true);
                            AddTransactableItems(this.Items, false);
                            break;
                        case AFIdentity.ReferenceTypes:
                            if (!readOnly && !isArray)
                            {
                                AddMenuItem(this.Items, MenuCommand.NewReferenceType);
                            }
                            editSecurity = !(afobject is AFNamedCollectionList<AFReferenceType>);
                            AddCollectionItems(this.Items, true, true, editSecurity);
                            break;
                        case AFIdentity.AFRelationshipServices:
                            AddRefresh(this.Items, false);
                            break;
                        case AFIdentity.AFRelationshipSummaryReport:
                            AddCollectionItems(this.Items, true, false, false);
                            break;
                        case AFIdentity.SecurityIdentities:
                            if (!readOnly && !isArray)
                            {
                                AddMenuItem(this.Items, MenuCommand.NewSecurityIdentity);
                            }
                            AddCollectionItems(this.Items, true, true, true);
                            break;
                        case AFIdentity.SecurityIdentity:
                            if (!readOnlyCollection && !isArray)
                            {
                                AddMenuItem(this.Items, MenuCommand.NewSecurityIdentity);
                            }
                            AddRefresh(this.Items, true);
                            AddTransactableItems(this.Items, false, false);
                            break;
                        case AFIdentity.SecurityMappings:
                            if (!readOnly && !isArray)
                            {
                                AddMenuItem(this.Items, MenuCommand.NewSecurityMapping);
                            }
                            AddCollectionItems(this.Items, true, true, true);
                            break;
                        case AFIdentity.SecurityMapping:
                            if (!readOnlyCollection && !isArray)
                            {
                                AddMenuItem(this.Items, MenuCommand.NewSecurityMapping);
                            }
                            AddRefresh(this.Items, true);
                            AddTransactableItems(this.Items, false, false);
                            break;
                        case AFIdentity.Table:
                            if (!readOnlyCollection && !isArray)
                            {
                                AddMenuItem(Items, MenuCommand.NewTable);
                                AddSeparator(Items);
                            }
                            if (!readOnly)
                            {
                                ToolStripMenuItem reimportMenu = AddMenuItem(Items, MenuCommand.ReImportTable);
                                if (reimportMenu != null)
                                {
                                    AFTable table = this.afobject as AFTable;
                                    // Re-import is shown whenever the menu is editable, but
                                    // enabled only for selections or for tables that are not
                                    // persisted externally.
                                    reimportMenu.Enabled = (isArray || (table != null && !table.ExternalPersist));
                                }
                                AddCategorize(false);
                            }
                            AddRefresh(Items, true);
                            AddTransactableItems(Items, false);
                            break;
                        case AFIdentity.Tables:
                            if (!readOnly)
                            {
                                if (!isArray)
                                {
                                    AddMenuItem(Items, MenuCommand.NewTable);
                                }
                                AddMenuItem(Items, MenuCommand.ReImportTable);
                            }
                            // Loose table lists lose edit security.
                            editSecurity = !(afobject is AFNamedCollectionList<AFTable>);
                            AddCollectionItems(Items, true, true, editSecurity);
                            break;
                        case AFIdentity.TableConnection:
                            if (!readOnlyCollection)
                            {
                                AddMenuItem(Items, MenuCommand.NewTableConnection);
                            }
                            if (!readOnly)
                            {
                                AddCategorize(false);
                            }
                            AddRefresh(Items, true);
                            AddTransactableItems(Items, false);
                            break;
                        case AFIdentity.TableConnections:
                            if (!readOnly && !isArray)
                            {
                                AddMenuItem(Items, MenuCommand.NewTableConnection);
                            }
                            editSecurity = !(afobject is AFNamedCollectionList<AFTableConnection>);
                            AddCollectionItems(Items, true, true, editSecurity);
                            break;
                        case AFIdentity.AFTableDataReferencePlugIn:
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.AFServerSearchResult:
                            AddCollectionItems(this.Items, false, false, false);
                            break;
                        case AFIdentity.SearchResult:
                            AFSearchResult asr = afobject as AFSearchResult;
                            // New transfer or New event frame follows the search contents; both
                            // the user setting and the security-derived flag must allow editing.
                            if (asr != null && !ReadOnly && !readOnly)
                            {
                                if (asr.SearchContentsIdentity == AFIdentity.Transfer)
                                {
                                    AddMenuItem(this.Items, MenuCommand.NewTransfer);
                                }
                                else if (asr.SearchContentsIdentity == AFIdentity.EventFrame)
                                {
                                    AddMenuItem(this.Items, MenuCommand.NewEventFrame);
                                }
                            }
                            AddCollectionItems(Items, true, true, true);
                            break;
                        case AFIdentity.AFParameterSearchResult:
                            AddCollectionItems(Items, false, false, false);
                            AddProperties(Items, false);
                            break;
                        case AFIdentity.AFFieldNames:
                            {
                                // Field names offer a new search and Refresh.
                                AddMenuItem(Items, MenuCommand.NewSearch);
                                AddRefresh(Items, false);
                                break;
                            }
                        case AFIdentity.Parameters:
                            AddCollectionItems(Items, false, false, false);
                            AddProperties(Items, false);
                            break;
                        case AFIdentity.TransferSearches:
                            // Search directories offer new searches. A transfer search directory
                            // also offers New transfer when editable.
                            AddMenuItem(Items, MenuCommand.NewSearch);
                            AddMenuItem(Items, MenuCommand.NewAttributeSearch);
                            if (!ReadOnly && !readOnly && afobject is AFTransferSearches)
                            {
                                AddMenuItem(Items, MenuCommand.NewTransfer);
                            }
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.TransferSearch:
                            if (!ReadOnly && !readOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewTransfer);
                            }
                            AddCollectionItems(Items, true, true, true);
                            AddProperties(Items, false);
                            break;
                        case AFIdentity.Transfers:
                            if (!ReadOnly && !readOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewTransfer);
                            }
                            // Loose transfer lists lose edit security.
                            AddCollectionItems(Items, true, true, !(afobject is AFNamedCollectionList<AFTransfer>));
                            break;
                        case AFIdentity.ElementSearches:
                            AddMenuItem(Items, MenuCommand.NewSearch);
                            AddMenuItem(Items, MenuCommand.NewAttributeSearch);
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.ElementSearch:
                            AddCollectionItems(Items, true, true, true);
                            AddProperties(Items, false);
                            break;
                        case AFIdentity.EventFrameSearches:
                            AddMenuItem(Items, MenuCommand.NewSearch);
                            AddMenuItem(Items, MenuCommand.NewAttributeSearch);
                            if (!ReadOnly && !readOnly && afobject is AFEventFrameSearches)
                            {
                                AddMenuItem(Items, MenuCommand.NewEventFrame);
                            }
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.EventFrameSearch:
                            if (!ReadOnly && !readOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewEventFrame);
                            }
                            AddCollectionItems(Items, true, true, true);
                            AddProperties(Items, false);
                            break;
                        case AFIdentity.Transfer:
                            // Transfers mirror the event frame entries: a New submenu, or a single
                            // New transfer when the privilege check allows it; a Convert submenu
                            // without ConvertToElement; then config, capture, naming, Categorize
                            // and Reason.
                            if ((AFContext is AFCase))
                            {
                                AddCaseElementItems();
                            }
                            else
                            {
                                ToolStripMenuItem newMenu = null;

                                if (!readOnlyCollection || !readOnly)
                                {
                                    if (!isArray)
                                    {
                                        newMenu = AddMenuItemParent(this.Items, AFMenu.MenuCommand.New);
                                    }
                                }

                                bool canEventFrame = false;
                                if (newMenu != null)
                                {
                                    if (!readOnlyCollection)
                                    {
                                        AddMenuItem(newMenu.DropDownItems, MenuCommand.NewTransfer);
                                    }

                                    if (!readOnly)
                                    {
                                        AddMenuItem(newMenu.DropDownItems, MenuCommand.NewAttribute);
                                        AddMenuItem(newMenu.DropDownItems, MenuCommand.NewPort);
                                    }
                                }
                                else if (((!readOnlyCollection || !readOnly) && AFHelper.HasItemPrivilege(this.afobject, AFSecurityItem.Transfers, ref canEventFrame)) && canEventFrame)
                                {
                                    // Reached for selections, or when neither submenu condition
                                    // held; the Transfers privilege reported through the ref flag
                                    // decides.
                                    AddMenuItem(this.Items, MenuCommand.NewTransfer);
                                }

                                if (!readOnly)
                                {
                                    if (!isArray || (arrayCount > 0))
                                    {
                                        AddSeparator();
                                        newMenu = AddMenuItemParent(Items, MenuCommand.Convert);
                                        if (!isArray && newMenu != null)
                                        {
                                            if ((((AFTransfer)afobject).Template == null) || ((AFTransfer)afobject).Template.AllowElementToExtend)
                                            {
                                                AddMenuItem(newMenu.DropDownItems, MenuCommand.ConvertToTemplate);
                                            }
                                        }

                                        AddMenuItem(newMenu.DropDownItems, MenuCommand.ChangeElementTemplate);
                                    }
                                }

                                if (!readOnly)
                                {
                                    AddCreateConfig(Items);
                                    AddCapture(false);
                                    AddResolveNamePattern(false);
                                    AddCategorize(false);
                                    AddMenuItem(Items, MenuCommand.Reason);
                                }

                                AddRefresh(Items, true);
                                AddTransactableItems(Items, false);
                            }

                            break;
                        case AFIdentity.Data:
                            // Data entries. Copy and copy path are added directly instead of
                            // through AddCutCopyPaste.
                            AddMenuItem(this.Items, MenuCommand.TimeSeriesData);
                            if (AFBaseDataPage.PSETrendHostAvailable())
                            {
                                AddMenuItem(Items, MenuCommand.Trend);
                                AddMenuItem(Items, MenuCommand.AddToTrend);
                            }
                            AddSeparator();
                            AddRefresh(Items, true);
                            AddMenuItem(Items, MenuCommand.Copy);
                            AddMenuItem(Items, MenuCommand.CopyPath);
                            AddProperties(Items, false);
                            break;
                        case AFIdentity.Value:
                            // Values get the trend entries only when the trend host is available,
                            // then Refresh and the copy entries.
                            if (AFBaseDataPage.PSETrendHostAvailable())
                            {
                                AddMenuItem(this.Items, MenuCommand.Trend);
                                AddMenuItem(Items, MenuCommand.AddToTrend);
                                AddSeparator();
                            }
                            AddRefresh(Items, true);
                            AddMenuItem(Items, MenuCommand.Copy);
                            AddMenuItem(Items, MenuCommand.CopyPath);
                            break;
                        case AFIdentity.UOM:
                            // New UOM is also withheld when DoNotAddNewItemForObject is set.
                            if (!readOnlyCollection && !isArray && !DoNotAddNewItemForObject)
                            {
                                AddMenuItem(Items, MenuCommand.NewUOM);
                            }
                            AddNonTransactableItems(Items, false);
                            break;
                        case AFIdentity.AFUnit:
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.UnitClass:
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.UOMClass:
                            if (!readOnlyCollection && !isArray)
                            {
                                AddMenuItem(Items, MenuCommand.NewUOMClass);
                                if (!isArray)
                                {
                                    AddMenuItem(Items, MenuCommand.NewUOM);
                                }
                            }
                            AddNonTransactableItems(Items, true);
                            break;
                        case AFIdentity.UOMClasses:
                            if (!readOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewUOMClass);
                            }
                            AddCollectionItems(Items, true, true, true);
                            break;
                        case AFIdentity.UOMDatabase:
                            // The UOM database gets import, export and check-in/out only.
                            AddImportExport(Items, true, true);
                            AddCheckInOut(Items);
                            break;
                        case AFIdentity.UOMs:
                            if (!readOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewUOM);
                            }
                            AddCollectionItems(Items, true, true, true);
                            break;
                        case AFIdentity.UOMGroup:
                            if (!readOnlyCollection && !DoNotAddNewItemForObject && !isArray)
                            {
                                AddMenuItem(Items, MenuCommand.NewUOMGroup);
                            }
                            AddNonTransactableItems(Items, false);
                            break;
                        case AFIdentity.UOMGroups:
                            if (!readOnly)
                            {
                                AddMenuItem(Items, MenuCommand.NewUOMGroup);
                            }
                            AddCollectionItems(Items, true, true, true);
                            break;
                        case AFIdentity.Collective:
                            // The collective node gets New member for admins, followed by a
                            // separator and Refresh.
                            AddNewSecondary(Items, afobject as AFCollective, true);
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.CollectiveMembers:
                            {
                                // New member requires admin rights on the collective's securable
                                // object and the global switch.
                                IAFSecurable sec = AFHelper.GetSecurableObject((afobject as AFCollectiveMembers).Collective);
                                if (sec != null && sec.Security.HasAdmin && (AFMenu.AllowCollectiveConfiguration))
                                {
                                    AddMenuItem(this.Items, MenuCommand.NewMember);
                                }
                                AddSeparator();
                                AddRefresh(Items, false);
                                break;
                            }
                        case AFIdentity.CollectiveMember:
                            {
                                AFCollectiveMember member = (AFCollectiveMember)afobject;
                                // AddNewSecondary both adds New member and reports admin rights,
                                // and those rights then gate the replication entries.
                                bool hasAdmin = AddNewSecondary(Items, member.Collective, false);
                                if (!member.IsConnected)
                                {
                                    AddMenuItem(Items, MenuCommand.ConnectToMember);
                                }
                                if (hasAdmin)
                                {
                                    if (AFMenu.AllowCollectiveConfiguration)
                                    {
                                        // Start is offered only when replication is disabled or
                                        // idle, and Stop while it is active (neither disabled nor
                                        // idle). The two are mutually exclusive.
                                        if (member.SyncStatus == AFSyncStatus.Disabled || member.SyncStatus == AFSyncStatus.Idle)
                                        {
                                            // Start and stop are decided from SyncStatus as
                                            // described above.
                                            AddMenuItem(Items, MenuCommand.StartMemberReplication);
                                        }
                                        if (member.SyncStatus != AFSyncStatus.Disabled && member.SyncStatus != AFSyncStatus.Idle)
                                        {
                                            AddMenuItem(Items, MenuCommand.StopMemberReplication);
                                        }
                                        // Reinitialize is not offered for the primary member.
                                        if (member.ServerRole != AFServerRole.Primary)
                                        {
                                            AddMenuItem(Items, MenuCommand.ReinitializeMember);
                                        }
                                        AddMenuItem(Items, MenuCommand.ShowCollectiveStatus);
                                        AddMenuItem(Items, MenuCommand.Delete);
                                    }
                                    else
                                    {
                                        // Without collective configuration, admins still see the
                                        // status entry.
                                        AddMenuItem(Items, MenuCommand.ShowCollectiveStatus);
                                    }
                                }

                                AddSeparator();
                                AddRefresh(Items, false);
                                break;
                            }
                        case AFIdentity.AFCollectiveDatabaseDirectory:
                            AddRefresh(Items, false);
                            break;
                        case AFIdentity.PICollectiveMember:
                            {
                                PICollectiveMember pimember = (PICollectiveMember)afobject;
                                IAFSecurable secure = AFHelper.GetSecurableObject(pimember.Collective);
                                bool pihasAdmin;

                                if (secure != null)
                                {
                                    pihasAdmin = secure.Security.HasAdmin;
                                }
                                else
                                {
                                    pihasAdmin = false;
                                }

                                // A separator follows only when the connect entry was added.
                                int baseCountOfItems = Items.Count;
                                if (!pimember.IsConnected)
                                {
                                    AddMenuItem(Items, MenuCommand.ConnectToMember);
                                }

                                if (Items.Count > baseCountOfItems)
                                {
                                    AddSeparator();
                                }

                                AddRefresh(Items, false);
                                break;
                            }
                        case AFIdentity.Invalid:
                        default:
                            // Unknown identities get just Refresh, which AddRefresh leaves out for
                            // selections, so a selection of them ends with an empty menu.
                            AddRefresh(Items, false);
                            break;
                    }
                    // Cleared only after a complete build; an exception leaves the menu marked
                    // stale.
                    menuNeedsSetting = false;
                }
            }
            catch (Exception)
            {
                //do not allow the app to blow up because of a problem populating the menu.
            }
            finally
            {
                //remove last separator
                int lastIndex = Items.Count;
                // Runs even when nothing was rebuilt or the build threw, removing one trailing
                // separator.
                if (lastIndex > 0)
                {
                    lastIndex--;
                    if (Items[lastIndex] is ToolStripSeparator)
                    {
                        Items.RemoveAt(lastIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Traverses collection of ToolStripMenuItems for the count of it's menu items.
        /// </summary>
        private static int ItemCount(ToolStripItemCollection items, bool returnZeroIfLastIsSeparator)
        {
            // Counts the non-null items. With returnZeroIfLastIsSeparator, a collection ending in
            // a separator reports 0; for example [New, Separator] gives 0, while [New] gives 1.
            if (items != null && items.Count > 0)
            {
                int ix = 0;
                bool last = false;
                foreach (object o in items)
                {
                    if (o != null)
                    {
                        ix++;
                        last = (o is ToolStripSeparator);
                    }
                }
                if (last && returnZeroIfLastIsSeparator)
                {
                    return 0;
                }
                else
                {
                    return ix;
                }
            }
            return 0;
        }

        /// <summary>
        /// Appends Categorize for editable objects that AFHelper says support it, except empty
        /// lists; the flag asks for a separator first.
        /// </summary>
        private void AddCategorize(bool insertSeparatorBefore)
        {
            if (readOnly)
            {
                return;
            }
            if (!AFHelper.SupportsCategorize(afobject))
            {
                return;
            }
            if (AFObjectIsEmptyList())
            {
                return;
            }
            if (insertSeparatorBefore)
            {
                AddSeparator();
            }
            AddMenuItem(Items, AFMenu.MenuCommand.Categorize);
        }

        /// <summary>
        /// Same gates as AddCategorize, using the capture support check and the CaptureValues
        /// command.
        /// </summary>
        private void AddCapture(bool insertSeparatorBefore)
        {
            if (readOnly)
            {
                return;
            }
            if (!AFHelper.SupportsCapture(afobject))
            {
                return;
            }
            if (AFObjectIsEmptyList())
            {
                return;
            }
            if (insertSeparatorBefore)
            {
                AddSeparator();
            }
            MenuCommand command = MenuCommand.CaptureValues;
            AddMenuItem(Items, command);
        }

        /// <summary>
        /// Same gates as AddCategorize, using the name pattern check and the
        /// ReevaluateNamingPattern command.
        /// </summary>
        private void AddResolveNamePattern(bool insertSeparatorBefore)
        {
            if (readOnly)
            {
                return;
            }
            if (!AFHelper.SupportsNamePattern(afobject))
            {
                return;
            }
            if (AFObjectIsEmptyList())
            {
                return;
            }
            if (insertSeparatorBefore)
            {
                AddSeparator();
            }
            MenuCommand command = MenuCommand.ReevaluateNamingPattern;
            AddMenuItem(Items, command);
        }

        /// <summary>
        /// Adds New member for admins when collective configuration is allowed. It returns the
        /// admin right regardless of that switch, and false for a null collection or an invalid
        /// collective.
        /// </summary>
        private bool AddNewSecondary(ToolStripItemCollection items,
            AFCollective collective, bool addTrailingSeparator)
        {
            if (items != null && AFHelper.AFValid(collective))
            {
                IAFSecurable secObj = AFHelper.GetSecurableObject(collective);
                bool hasAdmin = (secObj != null) && secObj.Security.HasAdmin;

                if (hasAdmin && (AFMenu.AllowCollectiveConfiguration))
                {
                    if (this.Items.Count > 0)
                    {
                        AddSeparator();
                    }
                    AddMenuItem(Items, AFMenu.MenuCommand.NewMember);
                    if (addTrailingSeparator)
                    {
                        AddSeparator();
                    }
                }
                return hasAdmin;
            }
            return false;
        }

        private void AddCaseElementItems()
        {
            // Case membership entries. Add to case is enabled only when the case target is a
            // model, the menu is editable, and the object is the case's own element list or null.
            // Without a case context nothing is added.
            AFCase afCase = AFContext as AFCase;
            if (afCase != null)
            {
                bool differentTargetList = false;
                if (this.afobject != null)
                {
                    // Any object other than the case's Elements collection counts as a different
                    // target list.
                    if (afCase.Elements != this.afobject)
                    {
                        differentTargetList = true;
                    }
                }
                ToolStripMenuItem item = AddMenuItem(this.Items, AFMenu.MenuCommand.AddElementToCase);
                if (item != null)
                {
                    if (!(afCase.Target is AFModel) || readOnly || differentTargetList)
                    {
                        item.Enabled = false;
                    }
                    else
                    {
                        item.Enabled = true;
                    }
                }

                // A case with no elements gets only the add entry, with no remove, refresh or
                // properties entries.
                if (afCase.Elements.Count > 0)
                {
                    AFBaseElement afElement = this.afobject as AFBaseElement;
                    // Remove from case appears for an object that is not an element, or for an
                    // element the case already contains.
                    if (afElement == null || afCase.Elements.Contains(afElement))
                    {
                        item = AddMenuItem(Items, AFMenu.MenuCommand.RemoveFromCase);
                        if (item != null && readOnly)
                        {
                            item.Enabled = false;
                        }
                        else
                        {
                            item.Enabled = true;
                        }
                    }
                    AddRefresh(Items, true);
                    AddProperties(Items, false);
                }
            }
        }

        /// <summary>
        /// The read-only choice made through the constructor or the ReadOnly property. SetMenu
        /// restarts the effective flags from it on every rebuild.
        /// </summary>
        protected bool ReadOnlySetByUser
        {
            get
            {
                return this.readOnlySetByUser;
            }
            set
            {
                this.readOnlySetByUser = value;
            }
        }

        private bool readOnlySetByUser;

        protected void AddElementEntries()
        {
            // Builds the menu for a single element or a selection outside a case: a New submenu, a
            // Convert submenu, config and categorize entries, a Find submenu, the transactable
            // sections, and finally Location and Health inserted after Categorize.
            AFIdentity owner = AFHelper.GetIdentity(this.AFOwner);
            AFElement element = this.afobject as AFElement;

            ToolStripMenuItem newMenu = null;

            bool readOnly_element = false;
            bool canGenerateEventFrame = true;
            // HasItemPrivilege writes the privilege into the ref flag; the next line inverts it,
            // so from then on !canGenerateEventFrame holds exactly when the privilege came back
            // true.
            AFHelper.HasItemPrivilege(element, AFSecurityItem.GenerateEventFrames, ref canGenerateEventFrame);
            canGenerateEventFrame = !canGenerateEventFrame;
            if (element != null)
            {
                // Whether siblings can be created depends on the parent element's security, or on
                // the database's Elements collection for root elements.
                if (!element.IsRoot)
                {
                    readOnly_element = AFHelper.IsSecurityReadOnly(element.Parent);
                }
                else
                {
                    readOnly_element = AFHelper.IsSecurityReadOnly(element.Database.Elements);
                }
            }
            // Elements shown under an element search never get sibling entries.
            if (owner == AFIdentity.ElementSearch)
            {
                readOnly_element = true;
            }
            if (!this.isArray)
            {
                // The New submenu appears if anything in it could be allowed: the element, its
                // collection, or, when the user did not force read-only, its parent or the event
                // frame privilege.
                if (!this.readOnlyCollection || !this.readOnly || (!this.ReadOnlySetByUser && (!readOnly_element || !canGenerateEventFrame)))
                {
                    newMenu = AddMenuItemParent(Items, AFMenu.MenuCommand.New);
                }
            }

            if (newMenu != null)
            {
                if (!this.readOnly)
                {
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.NewChildElement);
                }

                // New sibling element and model need a writable collection and parent, and are
                // left out when the owner is a raw list, an event frame or a transfer.
                if (!this.readOnlyCollection && !readOnly_element && owner != AFIdentity.CollectionList && owner != AFIdentity.EventFrame && owner != AFIdentity.Transfer)
                {
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.NewElement);
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.NewModel);
                }

                if (!this.readOnly)
                {
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.AddElement);
                }

                if (!this.readOnly && element != null)
                {
                    // Attribute and port entries need an element without a template or one whose
                    // template allows extension; a separator divides them from entries already
                    // present.
                    if (element.Template == null || element.Template.AllowElementToExtend)
                    {
                        if (newMenu.DropDownItems.Count > 0)
                        {
                            AddSeparator(newMenu.DropDownItems);
                        }

                        AddMenuItem(newMenu.DropDownItems, MenuCommand.NewAttribute);
                        AddMenuItem(newMenu.DropDownItems, MenuCommand.NewPort);
                    }
                }

                // New event frame needs the privilege (see the inversion above) and event frame
                // support on the element's PI system.
                if (!canGenerateEventFrame && AFHelper.EventFramesSupported(element.PISystem))
                {
                    if (newMenu.DropDownItems.Count > 0)
                    {
                        AddSeparator(newMenu.DropDownItems);
                    }
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.NewEventFrame);
                }

                // If (1) we can generate event frames, (2) the selected Element isn't null, and (3) the owner identity is AFIdentity.EventFrame
                // and the owner specifically *IS* an AFEventFrame, then we can determine whether or not to display the 'Set Primary Element' menu option.
                if ((!canGenerateEventFrame) && (element != null) && (owner == AFIdentity.EventFrame))
                {
                    AFEventFrame ownerEventFrame = this.AFOwner as AFEventFrame;
                    // Set primary element is offered only for an owner event frame the user can
                    // write to and whose primary referenced element is a different element. It
                    // goes on the main menu, not in the New submenu.
                    if (ownerEventFrame != null && ownerEventFrame.Security.CanWrite == true &&
                        !element.Equals(ownerEventFrame.PrimaryReferencedElement))
                    {
                        AddMenuItem(this.Items, MenuCommand.SetPrimaryElement);
                    }
                }

                // An empty New submenu is removed again; RemoveMenuItem finds it by its
                // MergeIndex.
                if (newMenu.DropDownItems.Count == 0)
                {
                    RemoveMenuItem(MenuCommand.New);
                }
            }

            if (!this.readOnly)
            {
                // Convert is skipped only for an empty selection.
                if (!this.isArray || arrayCount > 0)
                {
                    AddSeparator();

                    ToolStripMenuItem convertMenu = AddMenuItemParent(Items, MenuCommand.Convert);
                    if (!this.isArray)
                    {
                        if (((AFElement)this.afobject).Template == null || ((AFElement)this.afobject).Template.AllowElementToExtend)
                        {
                            AddMenuItem(convertMenu.DropDownItems, MenuCommand.ConvertToTemplate);
                        }
                    }

                    AddMenuItem(convertMenu.DropDownItems, MenuCommand.ConvertToModel);
                    AddSeparator(convertMenu.DropDownItems);
                    AddMenuItem(convertMenu.DropDownItems, MenuCommand.ChangeElementTemplate);
                    // Change reference type is offered only when GetParents returns at least one
                    // parent.
                    if (element != null && element.GetParents(AFSortField.Name, AFSortOrder.Ascending, 1).Count > 0)
                    {
                        AddSeparator(convertMenu.DropDownItems);
                        AddMenuItem(convertMenu.DropDownItems, MenuCommand.ChangeReferenceType);
                    }

                    AddSeparator();
                }
            }

            if (!readOnly)
            {
                AddCreateConfig(Items);
                AddResolveNamePattern(false);
                AddCategorize(false);
            }

            if (!isArray)
            {
                AddSeparator();
                newMenu = AddMenuItemParent(this.Items, MenuCommand.Find);
                AddMenuItem(newMenu.DropDownItems, MenuCommand.FindParents);
                AddMenuItem(newMenu.DropDownItems, MenuCommand.FindModels);
                AddMenuItem(newMenu.DropDownItems, MenuCommand.FindLayers);
                AddMenuItem(newMenu.DropDownItems, MenuCommand.FindConnections);
                if (AFHelper.EventFramesSupported(AFHelper.GetPISystem(this.afobject)))
                {
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.FindEventFrames);
                }
                if (AFHelper.PianoLoaded())
                {
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.FindNotifications);
                }
                AddMenuItem(newMenu.DropDownItems, MenuCommand.FindChildren);
                AddRefresh(this.Items, false);
            }

            // DeleteLink is allowed when the sibling collection is writable.
            AddTransactableItems(Items, !readOnly_element);

            if (!isArray)
            {
                // Location goes after Categorize and Health after Location; in a read-only menu
                // Categorize is not present, so neither appears.
                InsertMenuItemAfter(AFMenu.MenuCommand.Location, AFMenu.MenuCommand.Categorize);
                InsertMenuItemAfter(AFMenu.MenuCommand.Health, AFMenu.MenuCommand.Location);
            }
        }

        protected void AddEventFrameEntries()
        {
            // Same overall shape as the element entries, for event frames: New submenu, Convert
            // submenu, config, capture, naming and categorize, a Find submenu, the transactable
            // sections, and Location and Reason at the end.
            AFIdentity owner = AFHelper.GetIdentity(this.AFOwner);
            AFEventFrame eventFrame = this.afobject as AFEventFrame;

            ToolStripMenuItem newMenu = null;
            if (!this.readOnlyCollection || !this.readOnly)
            {
                if (!this.isArray)
                {
                    newMenu = AddMenuItemParent(Items, AFMenu.MenuCommand.New);
                }
            }
            bool canEventFrame = false;
            if (newMenu != null)
            {
                if (!this.readOnly)
                {
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.NewChildEventFrame);
                }

                // A sibling event frame is left out for raw list owners.
                if (!this.readOnlyCollection && owner != AFIdentity.CollectionList)
                {
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.NewEventFrame);
                }

                if (!this.readOnly )
                {
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.AddEventFrame);
                }

                if (!this.readOnly)
                {
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.AddElement);
                }

                if (!this.readOnly && eventFrame != null && (eventFrame.Template == null || eventFrame.Template.AllowElementToExtend))
                {
                    AddSeparator(newMenu.DropDownItems);
                    AddMenuItem(newMenu.DropDownItems, MenuCommand.NewAttribute);
                }
            }
            else if ((!this.readOnly || !this.readOnlyCollection) && AFHelper.HasItemPrivilege(this.afobject, AFSecurityItem.GenerateEventFrames, ref canEventFrame) && canEventFrame)
            {
                // Without a New submenu, a single New event frame still appears when the
                // GenerateEventFrames privilege is reported through the ref flag.
                AddMenuItem(this.Items, MenuCommand.NewEventFrame);
            }
            if (!readOnly)
            {
                if (!isArray || (arrayCount > 0))
                {
                    AddSeparator();

                    ToolStripMenuItem convertMenu = AddMenuItemParent(Items, MenuCommand.Convert);
                    if (!isArray)
                    {
                        if (eventFrame.Template == null || eventFrame.Template.AllowElementToExtend)
                        {
                            AddMenuItem(convertMenu.DropDownItems, MenuCommand.ConvertToTemplate);
                        }
                    }

                    AddMenuItem(convertMenu.DropDownItems, MenuCommand.ChangeElementTemplate);
                    // Change reference type is offered when the event frame has parents.
                    if (eventFrame != null && eventFrame.Parents.Count > 0)
                    {
                        AddSeparator(convertMenu.DropDownItems);
                        AddMenuItem(convertMenu.DropDownItems, MenuCommand.ChangeReferenceType);
                    }
                }
            }

            if (!readOnly)
            {
                AddCreateConfig(Items);
                AddCapture(false);
                AddResolveNamePattern(false);
                AddCategorize(false);
            }

            // A single event frame gets Refresh in the Find section without a separator; a
            // selection gets none because AddRefresh skips selections.
            bool hasRefresh = true;
            if (!isArray)
            {
                AddSeparator();
                newMenu = AddMenuItemParent(this.Items, MenuCommand.Find);
                AddMenuItem(newMenu.DropDownItems, MenuCommand.FindParents);
                AddMenuItem(newMenu.DropDownItems, MenuCommand.FindChildren);
                hasRefresh = false;
            }

            AddRefresh(Items, hasRefresh);
            AddTransactableItems(Items, true);

            if (!isArray)
            {
                // Location goes after Categorize and Reason after Location.
                InsertMenuItemAfter(AFMenu.MenuCommand.Location, AFMenu.MenuCommand.Categorize);
                InsertMenuItemAfter(AFMenu.MenuCommand.Reason, AFMenu.MenuCommand.Location);
            }
        }

        /// <summary>
        /// Sets the image at the command's low byte; for example NewChildElement (260 = 256 + 4)
        /// uses image 4 like NewElement. A null item, an out-of-range index or any failure leaves
        /// the item unchanged.
        /// </summary>
        private void SetImage(ToolStripMenuItem item, AFMenu.MenuCommand command)
        {
            if (item == null)
            {
                return;
            }
            try
            {
                if (this.ImageList == null || this.ImageList.Images == null)
                {
                    return;
                }
                int index = ((int)command & 0xff);
                if (index < 0 || index >= this.ImageList.Images.Count)
                {
                    return;
                }
                Image i = this.ImageList.Images[index];
                i = AFOperations.ResizeImage(i, 0, 0, false);
                item.Image = i;
            }
            catch (Exception)
            {
                // do not allow the app to blow up due to problems setting a menu's image
            }
        }

        #endregion SetMenu

        #region Find Menu Item

        /// <summary>
        /// Finds the first matching menu item based on the AFMenu.MenuCommand and current menu text
        /// </summary>
        private ToolStripMenuItem FindMenuItem(ToolStripItemCollection items, MenuCommand command)
        {
            ToolStripItemCollection itemsFoundIn = null;
            // Discards the collection in which the match was found.
            return FindMenuItem(items, command, out itemsFoundIn);
        }

        /// <summary>
        /// Finds the first matching menu item based on the AFMenu.MenuCommand and current menu text
        /// </summary>
        private ToolStripMenuItem FindMenuItem(ToolStripItemCollection items, MenuCommand command, out ToolStripItemCollection itemsFoundIn)
        {
            itemsFoundIn = null;
            // Looks up with the localized text, hot-key markers kept, as built items are labelled.
            String text = AFMenu.GetMenuText(command, false);
            return FindTheMenuItem(items, command, text, out itemsFoundIn);
        }

        /// <summary>
        /// Finds the first matching menu item based on the AFMenu.MenuCommand and current menu text
        /// </summary>
        public static ToolStripMenuItem FindTheMenuItem(ToolStripItemCollection items, MenuCommand command, string text, out ToolStripItemCollection itemsFoundIn)
        {
            // Depth-first search. An item matches by text only when its MergeIndex is 0 or less,
            // such as items whose MergeIndex was never set (WinForms defaults it to -1), because
            // items built here carry their command instead. Otherwise it matches when MergeIndex
            // equals the command. A null or empty text turns text matching off.
            itemsFoundIn = null;
            if ((items == null) || (items.Count <= 0))
            {
                return null;
            }

            foreach (ToolStripItem item in items)
            {
                if (item != null)
                {
                    ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                    if (menuItem != null && (menuItem.MergeIndex <= 0) && !string.IsNullOrEmpty(text) && String.Equals(text, menuItem.Text, StringComparison.CurrentCulture))
                    {
                        // itemsFoundIn reports the collection that holds the match, so callers can
                        // remove or insert beside it inside submenus.
                        itemsFoundIn = items;
                        return menuItem;
                    }
                    else if (menuItem != null && menuItem.MergeIndex == (int)command)
                    {
                        itemsFoundIn = items;
                        return menuItem;
                    }
                    else if ((menuItem != null) && (menuItem.DropDownItems != null) && (menuItem.DropDownItems.Count > 0))
                    {
                        // Recurses into submenus; a miss there leaves itemsFoundIn null.
                        ToolStripMenuItem menuItemFound = FindTheMenuItem(menuItem.DropDownItems, command, text, out itemsFoundIn);
                        if (menuItemFound != null)
                        {
                            return menuItemFound;
                        }
                    }
                }
            }

            return null;
        }

        #endregion Find menu items

        #region Remove the tool strip menu item and a one of its neighboring tool strip seperators

        /// <summary>
        /// Removes a menu item from the menu
        /// </summary>
        /// <param name="command">Menu command to remove</param>
        internal bool RemoveMenuItem(MenuCommand command)
        {
            // Matches by command only, because the text argument is null.
            return RemoveTheMenuItem(this.Items, command, null);
        }

        /// <summary>
        /// Removes a menu item from the menu
        /// </summary>
        /// <param name="command">Menu command to remove</param>
        public static bool RemoveTheMenuItem(ToolStripItemCollection items, MenuCommand command, string text)
        {
            ToolStripItemCollection itemsFoundIn = null;
            // Removes the first match, then tidies the separator that moved into its slot.
            // Example: in [A, Sep, B, Sep, C], removing B gives [A, Sep, Sep, C]; the separator
            // now at the removed index follows another separator and is removed, giving [A, Sep,
            // C].
            ToolStripMenuItem item = FindTheMenuItem(items, command, text, out itemsFoundIn);
            if (item != null && itemsFoundIn != null)
            {
                int index = itemsFoundIn.IndexOf(item);
                if (index >= 0)
                {
                    itemsFoundIn.RemoveAt(index);

                    //the below code removes the next separator if there is not another separator after it
                    if (itemsFoundIn.Count > 0)
                    {
                        try
                        {
                            // A separator that moved into the slot is removed when it is now
                            // first, last, or follows another separator.
                            if (index < itemsFoundIn.Count && itemsFoundIn[index] is ToolStripSeparator)
                            {
                                if (index == 0)
                                {
                                    itemsFoundIn.RemoveAt(index);
                                }
                                else if (index == (itemsFoundIn.Count - 1))
                                {
                                    itemsFoundIn.RemoveAt(index);
                                }
                                else if (itemsFoundIn[index - 1] is ToolStripSeparator)
                                {
                                    itemsFoundIn.RemoveAt(index);
                                }
                            }
                            else if (index >= itemsFoundIn.Count)
                            {
                                // When the removed item was last, a separator left at the end is
                                // removed.
                                index = itemsFoundIn.Count - 1;
                                if (index >= 0 && itemsFoundIn[index] is ToolStripSeparator)
                                {
                                    itemsFoundIn.RemoveAt(index);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            //do not allow the app to blow up because of a problem removing the seperator
                        }
                        // Returns true only when items remain after the removal, so removing the
                        // only item reports false.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the initial separator
        /// </summary>
        internal static void RemoveTheInitialSeparator(ToolStripItemCollection items)
        {
            if (items == null || items.Count <= 0)
            {
                return;
            }

            // Only one separator is removed, even when several lead the collection.
            if (items[0] is ToolStripSeparator)
            {
                items.RemoveAt(0);
            }
        }

        /// <summary>
        /// Removes the initial separator
        /// </summary>
        internal void RemoveInitialSeparator()
        {
            if ((this.Items == null) || (this.Items.Count <= 0))
            {
                return;
            }

            // Checks for an empty menu before delegating to the static helper.
            AFMenu.RemoveTheInitialSeparator(this.Items);
        }

        /// <summary>
        /// Removes the final separator
        /// </summary>
        internal void RemoveFinalSeparator()
        {
            if ((this.Items == null) || (this.Items.Count <= 0))
            {
                return;
            }

            // Checks for an empty menu before delegating to the static helper.
            AFMenu.RemoveTheFinalSeparator(this.Items);
        }

        /// <summary>
        /// Removes the final separator
        /// </summary>
        internal static void RemoveTheFinalSeparator(ToolStripItemCollection items)
        {
            if (items == null || items.Count <= 0)
            {
                return;
            }

            // Only one trailing separator is removed.
            int lastIndex = items.Count - 1;
            if (items[lastIndex] is ToolStripSeparator)
            {
                items.RemoveAt(lastIndex);
            }
        }

        /// <summary>
        /// Removes redundant seperators
        /// </summary>
        internal static void RemoveTheRedundantSeparators(ToolStripItemCollection items)
        {
            if (items == null || items.Count <= 0)
            {
                return;
            }

            // Collects each separator that directly follows another and removes them after the
            // scan, since the collection cannot change during foreach. Example: [A, Sep, Sep, Sep,
            // B] loses its second and third separators. A single leading or trailing separator is
            // kept.
            bool previousWasAseparator = false;
            List<ToolStripItem> redundantSeparators = new List<ToolStripItem>();
            foreach (ToolStripItem item in items)
            {
                if (item != null)
                {
                    bool iswasaseparator = (item is ToolStripSeparator);
                    if (previousWasAseparator && iswasaseparator)
                    {
                        redundantSeparators.Add(item);
                    }
                    previousWasAseparator = iswasaseparator;
                }
            }

            foreach (ToolStripItem item in redundantSeparators)
            {
                items.Remove(item);
            }
        }

        /// <summary>
        /// Removes redundant separators
        /// </summary>
        internal void RemoveRedundantSeparators()
        {
            if (this.Items == null || this.Items.Count <= 0)
            {
                return;
            }

            // Checks for an empty menu before delegating to the static helper.
            AFMenu.RemoveTheRedundantSeparators(this.Items);
        }

        #endregion Remove the tool strip menu item and a one of its neighboring tool strip seperators

        #region Add Different Sections of Commands

        private void AddRefresh(ToolStripItemCollection items, bool addSeparator)
        {
            // Selections never get Refresh.
            if (!this.isArray)
            {
                if (addSeparator)
                {
                    AddSeparator(items);
                }
                AddMenuItem(items, MenuCommand.Refresh);
            }
        }

        private void AddTransactableItems(ToolStripItemCollection items, bool deleteLink)
        {
            // we need to check if item has edit security or not
            bool editSecurity = afobject is IAFSecurable;
            // Securable objects qualify for edit security. AF lists qualify when GetSecurityItem
            // can check security and names an item other than Self.
            if (!editSecurity)
            {
                bool canCheckSecurity = false;
                IAFList AFlist = afobject as IAFList;
                if (AFlist != null)
                {
                    AFSecurityItem item = AFHelper.GetSecurityItem(AFlist, out canCheckSecurity);
                    editSecurity = canCheckSecurity && item != AFSecurityItem.Self;
                }
            }
            AddTransactableItems(items, deleteLink, editSecurity);
        }

        private void AddTransactableItems(ToolStripItemCollection items, bool deleteLink, bool editSecurity)
        {
            // Fixed order of the sections: cut/copy/paste, export, check-in/out, delete, then
            // properties. Each helper adds its own leading separator.
            AddCutCopyPaste(this.Items, true);
            AddImportExport(this.Items, false, true);
            AddCheckInOut(this.Items);
            AddDelete(this.Items, deleteLink);
            AddProperties(this.Items, editSecurity);
        }

        private void AddNonTransactableItems(ToolStripItemCollection items, bool importExport)
        {
            // Like the transactable sections but without check-in/out and without edit security in
            // the properties; importExport adds Export only.
            AddCutCopyPaste(this.Items, true);
            if (importExport)
            {
                AddImportExport(this.Items, false, true);
            }
            AddDelete(this.Items, false);
            AddProperties(this.Items, false);
        }

        private void AddCollectionItems(ToolStripItemCollection items, bool paste, bool importExport, bool editSecurity)
        {
            // Collection entries: config, capture, naming and categorize, Refresh, paste,
            // import/export, search entries, delete or remove, and edit security. cnt counts the
            // items the collection shows, and it drives the export and removal decisions.
            int cnt = 0;
            IList afArray = this.afobject as IList;

            // Lists that AFHelper reports as deleted get nothing.
            if (AFHelper.IsAFListAndIsDeleted(afArray))
            {
                return;
            }

            // Element template collections filtered by a Type are counted after FilterBy, so an
            // empty filtered view gives cnt 0 even when the collection holds templates.
            if (this.afobject is AFElementTemplates && this.affilter is Type)
            {
                AFElementTemplates templates = this.afobject as AFElementTemplates;
                if (templates != null)
                {
                    AFNamedCollectionList<AFElementTemplate> filteredTemplates = templates.FilterBy(this.affilter as Type);
                    if (filteredTemplates != null)
                    {
                        afArray = filteredTemplates;
                    }
                }
            }

            if (afArray != null)
            {
                cnt = afArray.Count;
            }

            AFTransferSearch transferSearch = this.afobject as AFTransferSearch;
            AFEventFrameSearch eventFrameSearch = this.afobject as AFEventFrameSearch;
            AFAttributeSearch attributeSearch = this.afobject as AFAttributeSearch;
            AFElementSearch elementSearch = this.afobject as AFElementSearch;

            bool isTransferSearch = transferSearch != null;
            bool isEventFrameSearch = eventFrameSearch != null;
            bool isAttributeSearch = attributeSearch != null;
            bool isElementSearch = elementSearch != null;

            bool internalSearch = AFSearchBase.IsSpecialInternalUse(this.afobject);

            // Searches count their results instead: transfers, event frames, attributes or
            // elements.
            if (isTransferSearch)
            {
                afArray = transferSearch.Transfers;
                if (afArray != null)
                {
                    cnt = afArray.Count;
                }
            }
            else if (isEventFrameSearch)
            {
                afArray = eventFrameSearch.EventFrames;
                if (afArray != null)
                {
                    cnt = afArray.Count;
                }
            }
            else if (isAttributeSearch)
            {
                afArray = attributeSearch.Attributes;
                if (afArray != null)
                {
                    cnt = afArray.Count;
                }
            }
            else if (isElementSearch)
            {
                afArray = elementSearch.Elements;
                if (afArray != null)
                {
                    cnt = afArray.Count;
                }
            }

            bool isSearch = isTransferSearch || isEventFrameSearch || isAttributeSearch || isElementSearch;

            // Editable element collections and searches also get the config entry. Other objects
            // get only capture, naming and categorize, with a separator before capture when items
            // exist.
            if (!readOnly && (this.afobject is AFElements || isSearch))
            {
                AddCreateConfig(items);
                AddCapture(false);
                AddResolveNamePattern(false);
                AddCategorize(false);
            }
            else
            {
                AddCapture(Items.Count > 0);
                AddResolveNamePattern(false);
                AddCategorize(false);
            }

            AddRefresh(items, true);

            // Paste needs an editable single collection that is not a search result. The hidden
            // Insert item lets the Insert chord find an item through PerformClick without it being
            // shown.
            if (!readOnly && !isArray && paste && !isSearchResult)
            {
                AddSeparator(items);
                ToolStripMenuItem item = AddMenuItem(items, AFMenu.MenuCommand.Insert);
                if (item != null)
                {
                    item.Visible = false;
                }
                AddMenuItem(items, MenuCommand.Paste);
                if (this.afobject is AFElements)
                {
                    AddMenuItem(items, MenuCommand.PasteReference);
                }
            }
            if (importExport)
            {
                // Import is left out for search results. Export needs a search result or at least
                // one item, and never applies to the database collection.
                AddImportExport(items, !isSearchResult, (isSearchResult || cnt > 0) && !(this.afobject is AFDatabases));
            }

            if (!readOnly)
            {
                // Search objects get New search and New attribute search placed at the top, at
                // indexes 0 and 1, plus copy, save, delete and rename unless the search is for
                // internal use.
                if (isSearchResult || isSearch)
                {
                    AddSeparator(items);
                    if (isTransferSearch || isEventFrameSearch || isAttributeSearch || isElementSearch)
                    {

                        InsertMenuItem(this.Items, AFMenu.MenuCommand.NewSearch, 0);
                        InsertMenuItem(this.Items, AFMenu.MenuCommand.NewAttributeSearch, 1);
                        if (!internalSearch)
                        {
                            AddMenuItem(items, MenuCommand.Copy);
                            AddMenuItem(items, MenuCommand.Save);
                        }
                    }
                    if (!internalSearch)
                    {
                        AddMenuItem(items, MenuCommand.Delete);
                    }
                    if (isSearch && !internalSearch)
                    {
                        AddMenuItem(items, MenuCommand.Rename);
                    }
                }

                // Removal section: for a transfer search, or a non-empty collection unless it is a
                // selection whose first item is a categories object. Selections get Delete, case
                // contexts Remove from case, and most collections DeleteAll. Analysis templates
                // outside a tree-view filter get Delete, while attribute searches, security
                // identities, security mappings and databases get no removal entry.
                if (isTransferSearch || (cnt > 0 && (!this.isArray || !(afArray[0] is AFCategories))))
                {
                    AddSeparator(items);
                    if (this.isArray)
                    {
                        AddMenuItem(items, MenuCommand.Delete);
                    }
                    else if (AFContext is AFCase)
                    {
                        AddMenuItem(Items, MenuCommand.RemoveFromCase);
                    }
                    else if (!isAttributeSearch && identity != AFIdentity.SecurityIdentities && identity != AFIdentity.SecurityMappings && identity != AFIdentity.Databases)
                    {
                        Type filterType = this.affilter as Type;

                        if (identity == AFIdentity.AnalysisTemplates && filterType != typeof(AFTreeView))
                        {
                            AddMenuItem(Items, MenuCommand.Delete);
                        }
                        else
                        {
                            AddMenuItem(Items, MenuCommand.DeleteAll);
                        }
                    }
                }
                else if (cnt <= 0)
                {
                    // Empty raw lists still get Delete.
                    AFIdentity afid = AFHelper.GetIdentity(afobject);
                    if (afid == AFIdentity.CollectionList || afid == AFIdentity.NamedCollectionList)
                    {
                        AddMenuItem(Items, MenuCommand.Delete);
                    }
                }
            }

            // Edit security for a single collection needs both the caller's flag and
            // hasEditSecurity.
            if (editSecurity && !this.isArray && hasEditSecurity)
            {
                AddSeparator(items);
                AddMenuItem(items, MenuCommand.EditSecurity);
            }
        }

        /// <summary>
        /// Copy is always offered. Cut needs a writable menu and allowCut. Paste and the hidden
        /// Insert need a writable single item.
        /// </summary>
        private void AddCutCopyPaste(ToolStripItemCollection items, bool allowCut)
        {
            // An empty selection gets no clipboard section.
            if (isArray && (arrayCount <= 0))
            {
                return;
            }

            AddSeparator(items);
            if (allowCut && !readOnly)
            {
                AddMenuItem(items, MenuCommand.Cut);
            }
            AddMenuItem(items, MenuCommand.Copy);
            if (!readOnly && !isArray)
            {
                ToolStripMenuItem item = AddMenuItem(items, AFMenu.MenuCommand.Insert);
                if (item != null)
                {
                    item.Visible = false;
                }
                AddMenuItem(items, MenuCommand.Paste);
                // Paste reference is only for single elements.
                if (this.afobject is AFElement)
                {
                    AddMenuItem(items, MenuCommand.PasteReference);
                }
            }
        }

        private void AddImportExport(ToolStripItemCollection items, bool import, bool export)
        {
            // Import needs an editable single object, export only its flag. Example: import true
            // and export false on a read-only object adds nothing, not even a separator.
            if (isArray && (arrayCount <= 0))
            {
                return;
            }

            if (((!readOnly && !isArray) && import) || export)
            {
                AddSeparator(items);
                if ((!readOnly && !isArray) && import)
                {
                    AddMenuItem(items, MenuCommand.Import);
                }
                if (export)
                {
                    AddMenuItem(items, MenuCommand.Export);
                }
            }
        }

        private void AddCheckInOut(ToolStripItemCollection items)
        {
            // Check-in/out section, skipped when the selection is empty or the user forced
            // read-only.
            if (isArray && (arrayCount <= 0))
            {
                return;
            }

            if (this.ReadOnlySetByUser)
            {
                return;
            }

            AddSeparator(items);
            IAFTransactable transactable = this.afobject as IAFTransactable;
            // Transactable objects get CheckOut when they are free and clean. Otherwise they get
            // Apply changes when dirty, Check in when checked out to this user, and Undo check out
            // in that case or when the object is not securable or AFHelper grants undo admin.
            if (transactable != null)
            {
                bool isDirty = false;
                try
                {
                    // A failure while reading the dirty state counts as clean.
                    isDirty = AFHelper.IsDirty(this.afobject);
                }
                catch
                {
                }

                if ((!readOnly && transactable.CheckOutInfo == null && !isDirty))
                {
                    AddMenuItem(items, MenuCommand.CheckOut);
                }
                else
                {
                    if (isDirty)
                    {
                        AddMenuItem(items, MenuCommand.ApplyChanges);
                    }
                    bool checkedOutToMe = transactable.CheckOutInfo != null && transactable.CheckOutInfo.IsCheckedOutToMe;
                    if (checkedOutToMe)
                    {
                        AddMenuItem(items, MenuCommand.CheckIn);
                    }
                    bool showUndoCheckout = checkedOutToMe;
                    if (!showUndoCheckout)
                    {
                        showUndoCheckout = !(this.afobject is IAFSecurable) || AFHelper.HasUndoCheckOutAdmin(this.afobject);
                    }
                    if (showUndoCheckout)
                    {
                        AddMenuItem(items, MenuCommand.UndoCheckOut);
                    }
                }
                // Create version is offered for editable versionable objects, except an element
                // shown under an event frame owner.
                if (!readOnly && AFHelper.IsVersionable(this.afobject))
                {
                    if (!(this.AFOwner is AFEventFrame && this.AFObject is AFElement))
                    {
                        AddMenuItem(items, MenuCommand.CreateVersion);
                    }
                }
            }
            else if (!readOnly && this.identity == AFIdentity.Database)
            {
                // A database that is not transactable still gets Check in and Undo check out when
                // editable.
                AddMenuItem(items, MenuCommand.CheckIn);
                AddMenuItem(items, MenuCommand.UndoCheckOut);
            }
            else
            {
                if (!readOnly)
                {
                    // Any other object, including lists, gets all three entries when editable.
                    AddMenuItem(items, MenuCommand.CheckOut);
                    AddMenuItem(items, MenuCommand.CheckIn);
                    AddMenuItem(items, MenuCommand.UndoCheckOut);
                }
            }
        }

        private void AddDelete(ToolStripItemCollection items, bool deleteLink)
        {
            // Search results get Delete whenever the menu is editable, even for an empty
            // selection.
            if (!readOnly && isSearchResult)
            {
                AddSeparator(items);
                AddMenuItem(this.Items, MenuCommand.Delete);
            }
            else
            {
                if (isArray && (arrayCount <= 0))
                {
                    return;
                }

                if (!readOnly && isSecurityCanDelete)
                {
                    AFIdentity owner = AFHelper.GetIdentity(this.AFOwner);
                    AddSeparator(items);
                    // DeleteLink replaces Delete when the caller allows it, the owner is not a raw
                    // list, and the object has an element context or a non-empty path.
                    if ((owner != AFIdentity.CollectionList && !(owner == AFIdentity.NamedCollectionList)) && deleteLink)
                    {
                        if ((this.AFContext is AFElement)
                            || (!string.IsNullOrEmpty(this.AFPath))
                            )
                        {
                            AddMenuItem(this.Items, MenuCommand.DeleteLink);
                            return;
                        }
                    }

                    //If we're dealing with the SecurityIdentityServicesDirectory, we need to omit the "Remove" option if doing so would result
                    //in a PISystem without any SecurityIdentities.
                    if (owner == AFIdentity.System && this.AFObject is AFNamedCollectionList<AFSecurityIdentity>)
                    {
                        AFNamedCollectionList<AFSecurityIdentity> selectedSecurityIdentities = this.AFObject as AFNamedCollectionList<AFSecurityIdentity>;
                        bool removingLastSecurityIdentity = true;
                        PISystem pisys = this.AFOwner as PISystem;

                        // Equal counts, with every selected identity present in the system's list,
                        // mean the selection is all of them; the flag then becomes false and
                        // Remove is left out. Example: a system with 3 identities and 2 selected
                        // keeps Remove.
                        if (pisys != null && pisys.SecurityIdentities.Count == selectedSecurityIdentities.Count)
                        {
                            removingLastSecurityIdentity = false;
                            foreach (AFSecurityIdentity secID in selectedSecurityIdentities)
                            {
                                if (secID == null || !pisys.SecurityIdentities.Contains(secID))
                                {
                                    removingLastSecurityIdentity = true;
                                    break;
                                }
                            }
                        }

                        if (removingLastSecurityIdentity == true)
                        {
                            AddMenuItem(this.Items, MenuCommand.Delete);
                        }
                    }
                    //If we're dealing with the SecurityMappingServicesDirectory, we need to omit the "Remove" option if doing so would result
                    //in a PISystem without any SecurityMappings.
                    else if (owner == AFIdentity.System && this.AFObject is AFNamedCollectionList<AFSecurityMapping>)
                    {
                        AFNamedCollectionList<AFSecurityMapping> selectedSecurityMappings = this.AFObject as AFNamedCollectionList<AFSecurityMapping>;
                        bool removingLastSecurityMapping = true;
                        PISystem pisys = this.AFOwner as PISystem;

                        // Same rule for security mappings: selecting every mapping of the system
                        // leaves out Remove.
                        if (pisys != null && pisys.SecurityMappings.Count == selectedSecurityMappings.Count)
                        {
                            removingLastSecurityMapping = false;
                            foreach (AFSecurityMapping secMap in selectedSecurityMappings)
                            {
                                if (secMap == null || !pisys.SecurityMappings.Contains(secMap))
                                {
                                    removingLastSecurityMapping = true;
                                    break;
                                }
                            }

                        }
                        if (removingLastSecurityMapping == true)
                        {
                            AddMenuItem(this.Items, MenuCommand.Delete);
                        }
                    }
                    else if (this.AFObject is AFDatabase)
                    {
                        // A database gets Delete only when its owner has a known identity.
                        if (owner != AFIdentity.Invalid)
                        {
                            AddMenuItem(this.Items, MenuCommand.Delete);
                        }
                    }
                    else if ((owner != AFIdentity.EventFrame && owner != AFIdentity.Case) || (!(this.AFObject is AFElement)))
                    {
                        // Elements owned by an event frame or a case get no Delete; every other
                        // object does.
                        AddMenuItem(this.Items, MenuCommand.Delete);
                    }
                }
            }
        }

        private void AddProperties(ToolStripItemCollection items, bool editSecurity)
        {
            // Last section: audit trail, history, edit security with the lock, acknowledge and
            // annotate entries, then Properties. An empty selection gets nothing.
            if (isArray && (arrayCount <= 0))
            {
                return;
            }

            bool auditTrail = false;
            bool versioning = false;

            if (!this.isArray && (this.afobject is IAFTransactable || this.afobject is AFDatabase || this.afobject is PISystem))
            {
                AddSeparator(items);
                auditTrail = true;
                ToolStripMenuItem item;
                // PI systems use AuditTrail, gated by admin rights on the system. Other objects
                // use AuditTrailEvents, gated by admin rights on their PI system, and a disabled
                // item gets an explanatory tooltip.
                if (this.afobject is PISystem)
                {
                    item = AddMenuItem(items, MenuCommand.AuditTrail);
                    item.Enabled = AFHelper.HasAdmin(afobject);
                }
                else
                {
                    item = AddMenuItem(items, MenuCommand.AuditTrailEvents);
                    item.Enabled = AFHelper.HasAdmin(AFHelper.GetPISystem(afobject));
                }

                if (!item.Enabled)
                {
                    item.ToolTipText = Properties.Resources.TT_AuditTrailAdmin;
                }
            }

            // History is for single versionable objects; auditTrail tracks whether a separator has
            // already opened this section.
            if (!this.isArray && this.afobject is IAFVersionable)
            {
                if (!auditTrail)
                {
                    AddSeparator(items);
                }
                auditTrail = true;
                AddMenuItem(this.Items, MenuCommand.ShowHistory);
            }

            // versioning records that the lock, acknowledge and annotate entries were handled
            // together with edit security, so they are not added a second time below.
            if (editSecurity && this.hasEditSecurity)
            {
                if (!auditTrail)
                {
                    AddSeparator(items);
                }
                auditTrail = true;
                AddMenuItem(this.Items, MenuCommand.EditSecurity);
                versioning = true;
                if (!this.isArray)
                {
                    AddEventLockUnlock(false);
                }

                if (ValidAcknowledgeItemIdentity(this.identity))
                {
                    AddEventFrameAcknowledge(false);
                }

                if (ValidAnnotationItemIdentity(this.identity))
                {
                    AddAnnotation(false);
                }
            }

            // Notification objects get nothing further unless PianoVersionIsMinimum accepts
            // 1.1.0.0.
            if (this.afobject is AFNotification || this.afobject is AFNotificationTemplate)
            {
                if (!AFHelper.PianoVersionIsMinimum(new Version(1, 1, 0, 0)))
                {
                    return;
                }
            }

            // Properties is for single objects and for attribute or attribute template selections,
            // but not for directory elements or searches for internal use.
            if (!this.isArray || (this.identity == AFIdentity.Attribute || this.identity == AFIdentity.AttributeTemplate))
            {
                if (this.identity != AFIdentity.AFDirectoryElement && !AFSearchBase.IsSpecialInternalUse(this.afobject))
                {
                    if (!auditTrail)
                    {
                        AddSeparator(items);
                    }

                    if (!versioning)
                    {
                        AddEventLockUnlock(false);
                    }

                    if (!versioning && ValidAcknowledgeItemIdentity(this.identity))
                    {
                        AddEventFrameAcknowledge(false);
                    }

                    if (!versioning && ValidAnnotationItemIdentity(this.identity))
                    {
                        AddAnnotation(false);
                    }

                    AddMenuItem(this.Items, MenuCommand.Properties);
                }
            }
            // Selections get lock, acknowledge and annotate entries according to the identity;
            // AddAnnotation itself does nothing for selections.
            if (this.isArray)
            {
                if (ValidLockUnlockItemIdentity(this.identity))
                {
                    AddEventLockUnlock(true);
                }

                if (ValidAcknowledgeItemIdentity(this.identity))
                {
                    AddEventFrameAcknowledge(true);
                }

                if (ValidAnnotationItemIdentity(this.identity))
                {
                    AddAnnotation(true);
                }
            }
        }
        #endregion Add Different Sections of Commands

        #region Locking and UnLocking

        /// <summary>
        /// Identities whose selections get lock and unlock entries.
        /// </summary>
        internal static bool ValidLockUnlockItemIdentity(AFIdentity identity)
        {
            switch (identity)
            {
                case AFIdentity.Case:
                case AFIdentity.Transfer:
                case AFIdentity.EventFrame:
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Identities whose menus may get the annotate entry.
        /// </summary>
        internal static bool ValidAnnotationItemIdentity(AFIdentity identity)
        {
            switch (identity)
            {
                case AFIdentity.Case:
                case AFIdentity.Element:
                case AFIdentity.Model:
                case AFIdentity.Transfer:
                case AFIdentity.EventFrame:
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Only event frames can be acknowledged.
        /// </summary>
        internal static bool ValidAcknowledgeItemIdentity(AFIdentity identity)
        {
            if (identity == AFIdentity.EventFrame)
                return true;
            return false;
        }

        private void ContainsEventFrameState(IList eventFrames, out bool containsLockedEventFrame, out bool containsOpenEventFrame)
        {
            // Scans the event frames the user administers and stops once both a locked and an open
            // one have been seen. Example: [locked, open, locked] stops at the second entry.
            containsLockedEventFrame = false;
            containsOpenEventFrame = false;

            if (eventFrames == null || eventFrames.Count <= 0)
            {
                return;
            }

            foreach (object obj in eventFrames)
            {
                AFEventFrame eventFrame = obj as AFEventFrame;
                if (eventFrame != null && AFHelper.HasAdmin(eventFrame))
                {
                    if (eventFrame.IsLocked)
                    {
                        containsLockedEventFrame = true;
                    }
                    else
                    {
                        containsOpenEventFrame = true;
                    }
                    if (containsLockedEventFrame && containsOpenEventFrame)
                    {
                        break;
                    }
                }
            }
        }

        private bool ContainsEventFrameNotAcknowledged(IList eventFrames)
        {
            // True at the first administered event frame that is unlocked, can be acknowledged and
            // is not yet acknowledged.
            if (eventFrames == null || eventFrames.Count <= 0)
            {
                return false;
            }

            foreach (object obj in eventFrames)
            {
                AFEventFrame eventFrame = obj as AFEventFrame;
                if (eventFrame != null && AFHelper.HasAdmin(eventFrame) && !eventFrame.IsLocked && eventFrame.CanBeAcknowledged && eventFrame.IsAcknowledged == false)
                {
                    return true;
                }
            }

            return false;
        }

        private void AddEventLockUnlock(bool addSeparator)
        {
            // Lock or Unlock goes after the last check-in/out entry present (Undo check out, else
            // Check in, else Check out), or is appended when none is present.
            MenuCommand afterCommand = MenuCommand.None;
            // GetMenuItem returns the cached instance, so Contains tells whether that command is
            // already among the top-level items.
            if (this.Items.Contains(this.GetMenuItem(AFMenu.MenuCommand.UndoCheckOut)))
            {
                afterCommand = AFMenu.MenuCommand.UndoCheckOut;
            }
            else if (this.Items.Contains(this.GetMenuItem(AFMenu.MenuCommand.CheckIn)))
            {
                afterCommand = AFMenu.MenuCommand.CheckIn;
            }
            else if (this.Items.Contains(this.GetMenuItem(AFMenu.MenuCommand.CheckOut)))
            {
                afterCommand = AFMenu.MenuCommand.CheckOut;
            }

            if (!isArray)
            {
                // A single event frame needs admin rights; locked frames get Unlock, open ones
                // Lock.
                if (AFHelper.HasAdmin(this.afobject))
                {
                    AFEventFrame eventFrame = this.afobject as AFEventFrame;
                    if (eventFrame != null)
                    {
                        if (eventFrame.IsLocked)
                        {
                            if (afterCommand != MenuCommand.None)
                            {
                                InsertMenuItemAfter(MenuCommand.UnlockEventFrame, afterCommand);
                            }
                            else
                            {
                                AddMenuItem(this.Items, MenuCommand.UnlockEventFrame);
                            }
                        }
                        else
                        {
                            if (afterCommand != MenuCommand.None)
                            {
                                InsertMenuItemAfter(MenuCommand.LockEventFrame, afterCommand);
                            }
                            else
                            {
                                AddMenuItem(this.Items, MenuCommand.LockEventFrame);
                            }
                        }
                    }
                }
            }
            else
            {
                // A selection can get both entries when it mixes locked and open frames.
                bool containsAnyLockedEventFrames = false;
                bool containsAnyOpenEventFrames = false;

                ContainsEventFrameState(this.afobject as IList, out containsAnyLockedEventFrames, out containsAnyOpenEventFrames);
                if (containsAnyLockedEventFrames || containsAnyOpenEventFrames)
                {
                    if (addSeparator)
                    {
                        AddSeparator();
                    }
                    if (containsAnyLockedEventFrames)
                    {
                        if (afterCommand != MenuCommand.None)
                        {
                            InsertMenuItemAfter(MenuCommand.UnlockEventFrame, afterCommand);
                        }
                        else
                        {
                            AddMenuItem(Items, MenuCommand.UnlockEventFrame);
                        }
                    }
                    if (containsAnyOpenEventFrames)
                    {
                        if (afterCommand != MenuCommand.None)
                        {
                            InsertMenuItemAfter(MenuCommand.LockEventFrame, afterCommand);
                        }
                        else
                        {
                            AddMenuItem(Items, MenuCommand.LockEventFrame);
                        }
                    }
                }
            }
        }

        private void AddEventFrameAcknowledge(bool addSeparator)
        {
            // Acknowledge is for unlocked event frames that can be acknowledged, are not
            // acknowledged yet, and that the user may acknowledge. It is placed after Categorize
            // when that is present.
            if (!isArray)
            {
                AFEventFrame eventFrame = this.afobject as AFEventFrame;
                if (eventFrame != null && AFHelper.HasAcknowledgePermission(eventFrame) && !eventFrame.IsLocked && eventFrame.CanBeAcknowledged && eventFrame.IsAcknowledged == false)
                {
                    if (addSeparator)
                    {
                        AddSeparator();
                    }

                    if (this.Items.Contains(this.GetMenuItem(AFMenu.MenuCommand.Categorize)))
                    {
                        InsertMenuItemAfter(MenuCommand.AcknowledgeEventFrame, AFMenu.MenuCommand.Categorize);
                    }
                    else
                    {
                        AddMenuItem(this.Items, MenuCommand.AcknowledgeEventFrame);
                    }
                }
            }
            else
            {
                if (ContainsEventFrameNotAcknowledged(this.afobject as IList))
                {
                    if (addSeparator)
                    {
                        AddSeparator();
                    }

                    if (this.Items.Contains(this.GetMenuItem(AFMenu.MenuCommand.Categorize)))
                    {
                        InsertMenuItemAfter(MenuCommand.AcknowledgeEventFrame, AFMenu.MenuCommand.Categorize);
                    }
                    else
                    {
                        AddMenuItem(this.Items, MenuCommand.AcknowledgeEventFrame);
                    }
                }
            }
        }

        private void AddAnnotation(bool addSeparator)
        {
            // Only single objects on PI systems that support annotations get the entry.
            if (!this.isArray)
            {
                AFObject obj = this.afobject as AFObject;

                if (obj?.PISystem.Supports(PISystemFeatures.AF_2_9_1_Annotations) == true)
                {
                    AFEventFrame eventFrame = this.afobject as AFEventFrame;

                    if (eventFrame != null && eventFrame.IsLocked)
                    {
                        // Locked event frames get Annotate right after the New submenu with a
                        // separator above it. Without New neither is inserted, because the
                        // separator helper cannot find Annotate.
                        InsertMenuItemAfter(MenuCommand.Annotate, AFMenu.MenuCommand.New);
                        InsertTheSeparatorBefore(Items, GetMenuItem(AFMenu.MenuCommand.Annotate));
                    }
                    else
                    {
                        if (addSeparator)
                        {
                            AddSeparator();
                        }

                        // Otherwise Annotate follows the first anchor present, in the order
                        // Acknowledge, Reason, Health, Location, Categorize, or goes last.
                        if (this.Items.Contains(this.GetMenuItem(AFMenu.MenuCommand.AcknowledgeEventFrame)))
                        {
                            InsertMenuItemAfter(MenuCommand.Annotate, AFMenu.MenuCommand.AcknowledgeEventFrame);
                        }
                        else if (this.Items.Contains(this.GetMenuItem(AFMenu.MenuCommand.Reason)))
                        {
                            InsertMenuItemAfter(MenuCommand.Annotate, AFMenu.MenuCommand.Reason);
                        }
                        else if (this.Items.Contains(this.GetMenuItem(AFMenu.MenuCommand.Health)))
                        {
                            InsertMenuItemAfter(MenuCommand.Annotate, AFMenu.MenuCommand.Health);
                        }
                        else if (this.Items.Contains(this.GetMenuItem(AFMenu.MenuCommand.Location)))
                        {
                            InsertMenuItemAfter(MenuCommand.Annotate, AFMenu.MenuCommand.Location);
                        }
                        else if (this.Items.Contains(this.GetMenuItem(AFMenu.MenuCommand.Categorize)))
                        {
                            InsertMenuItemAfter(MenuCommand.Annotate, AFMenu.MenuCommand.Categorize);
                        }
                        else
                        {
                            AddMenuItem(this.Items, MenuCommand.Annotate);
                        }
                    }
                }
            }
            else
            {
                return;
            }
        }
        #endregion Locking and UnLocking

        #region PI Builder

        private bool SupportsCreateConfig(AFAttribute attribute)
        {
            // True when the data reference lists CreateConfig among its supported methods.
            return attribute != null
                && attribute.DataReference != null
                && (attribute.DataReference.SupportedMethods & AFDataReferenceMethod.CreateConfig) != 0;
        }

        private bool SupportsCreateConfig(AFElement element)
        {
            // An element qualifies when any attribute in its tree does.
            if (element == null)
            {
                return false;
            }
            return SupportsCreateConfig((AFAttributes)element.Attributes);
        }

        private bool SupportsCreateConfig(AFAttributes attributes)
        {
            // Recursive: an attribute qualifies when it, or any nested child attribute, supports
            // CreateConfig. An empty or null collection does not qualify.
            if (attributes == null || attributes.Count <= 0)
            {
                return false;
            }
            foreach (AFAttribute attribute in attributes)
            {
                if (SupportsCreateConfig(attribute))
                {
                    return true;
                }
                else if (SupportsCreateConfig(attribute.Attributes))
                {
                    return true;
                }
            }
            return false;
        }

        private void AddCreateConfig(ToolStripItemCollection items)
        {
            // Adds CreateConfig when something in the object can create configuration. A selection
            // names one plug-in when all qualifying attributes share it, and any element in it
            // makes the entry generic. Case contexts, deleted lists and empty lists get nothing.
            bool addCreateConfig = false;
            AFPlugIn plugIn = null;

            if (afcontext is AFCase)
            {
                return;
            }

            bool allowElementMenu = false;

            IList afArray = afobject as IList;
            if (AFHelper.IsAFListAndIsDeleted(afArray))
            {
                return;
            }
            AFAttribute afAttribute = this.afobject as AFAttribute;
            if (afobject is AFElements)
            {
                addCreateConfig = true;
                allowElementMenu = true;
            }
            else if (afArray != null)
            {
                for (int i = 0; i < afArray.Count; i++)
                {
                    if (afArray[i] is AFBaseElement)
                    {
                        addCreateConfig = true;
                        plugIn = null;
                        break;
                    }
                    else
                    {
                        // Example: two attributes on plug-in P keep plugIn as P; a third on
                        // another plug-in clears plugIn and ends the scan, so the specific text is
                        // not used.
                        var attrta = afArray[i] as AFAttribute;
                        if (SupportsCreateConfig(attrta))
                        {
                            if (addCreateConfig)
                            {
                                if (attrta.DataReferencePlugIn != plugIn)
                                {
                                    plugIn = null;
                                    break;
                                }
                            }
                            else
                            {
                                addCreateConfig = true;
                                plugIn = attrta.DataReferencePlugIn;
                            }
                        }
                    }
                }
            }
            else if (afAttribute != null)
            {
                if (afAttribute.DataReference != null && ((afAttribute.DataReference.SupportedMethods & AFDataReferenceMethod.CreateConfig) != 0))
                {
                    addCreateConfig = true;
                    plugIn = afAttribute.DataReferencePlugIn;
                }
            }
            else if (this.afobject is AFBaseElement)
            {
                addCreateConfig = true;
                allowElementMenu = true;
            }
            else if (this.afobject is AFTransferSearch)
            {
                addCreateConfig = true;
                allowElementMenu = true;
            }
            else if (this.afobject is AFEventFrameSearch)
            {
                addCreateConfig = true;
                allowElementMenu = true;
            }

            if (AFObjectIsEmptyList())
            {
                addCreateConfig = false;
            }

            if (addCreateConfig)
            {
                AddSeparator(items);
                ToolStripMenuItem item = AddMenuItem(items, MenuCommand.CreateConfig);
                if (plugIn != null)
                {
                    // MENU_CreateConfigSpecific is a format string that receives the plug-in name.
                    item.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MENU_CreateConfigSpecific, plugIn.Name);
                }
                else if (allowElementMenu)
                {
                    // Element-based objects set the cached item back to the generic text.
                    item.Text = Properties.Resources.MENU_CreateConfig;
                }
            }
        }

        private bool AFObjectIsEmptyList()
        {
            // Only an IList with no items counts; non-list objects return false.
            IList list = this.afobject as IList;
            if (list != null && list.Count <= 0)
            {
                return true;
            }
            return false;
        }

        #endregion PI Builder

        #region Add/Delete/Remove/Insert per Menu Command

        /// <summary>
        /// Inserts a Delete menu item into menu, either before the Rename menu item or at the end of the menu
        /// </summary>
        /// <param name="beforeRename">Should the Delete be inserted before or after the Rename</param>
        internal void InsertDelete(bool beforeRename)
        {
            // && binds tighter than ||, so PI systems and searches qualify even in read-only or
            // selection menus. Nothing is done when Delete is already in Items.
            if (!isArray && !readOnly && !((AFContext is AFCase)) || (this.afobject is PISystem || this.afobject is AFSearchBase))
            {
                int index = -1;
                ToolStripMenuItem delete = GetMenuItem(AFMenu.MenuCommand.Delete);
                if (delete != null)
                {
                    index = Items.IndexOf(delete);
                }
                if (index >= 0)
                {
                    return;
                }

                ToolStripMenuItem rename = null;
                // With beforeRename, Delete is inserted at Rename's position, just above it, and
                // nothing happens when Rename is not built.
                if (beforeRename)
                {
                    rename = GetMenuItem(AFMenu.MenuCommand.Rename);
                    if (rename == null)
                    {
                        return;
                    }
                }
                if (rename != null)
                {
                    index = Items.IndexOf(rename);
                }

                // Without Rename, Delete lands at the position of the last separator, just above
                // it, and a new separator is inserted right after Delete. With no separator at
                // all, nothing is inserted.
                bool placeAfter = false;
                if (index < 0)
                {
                    int lastSeparator = -1;
                    for (int i = Items.Count - 1; i >= 0; i--)
                    {
                        if (Items[i] is ToolStripSeparator)
                        {
                            lastSeparator = i;
                            break;
                        }
                    }
                    if (lastSeparator >= 0)
                    {
                        index = lastSeparator;
                        placeAfter = true;
                    }
                }

                if (index >= 0)
                {
                    delete = GetMenuItem(AFMenu.MenuCommand.Delete);
                    Items.Insert(index, delete);
                    if (placeAfter)
                    {
                        index = Items.IndexOf(delete);
                        Items.Insert(index + 1, new ToolStripSeparator());
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a rename menu item into menu after the delete menu item or at the end of the menu
        /// </summary>
        internal void InsertRename()
        {
            // Same precedence as InsertDelete: PI systems and searches qualify regardless of the
            // other conditions.
            if (!isArray && !readOnly && AFHelper.CanRename(afobject) && !(AFContext is AFCase) || (this.afobject is PISystem || this.afobject is AFSearchBase))
            {
                int index = -1;
                ToolStripMenuItem delete = GetMenuItem(AFMenu.MenuCommand.DeleteLink);
                if (delete != null)
                {
                    index = Items.IndexOf(delete);
                }
                // DeleteLink is preferred as the anchor, then Delete.
                if (index < 0)
                {
                    delete = GetMenuItem(AFMenu.MenuCommand.Delete);
                    if (delete != null)
                    {
                        index = Items.IndexOf(delete);
                    }
                }
                bool placeAfter = false;
                // Without either, the last separator is the anchor: Rename goes just below it,
                // followed by a new separator. Example: [A, Sep, B] becomes [A, Sep, Rename, Sep,
                // B].
                if (index < 0)
                {
                    int lastSeparator = -1;
                    for (int i = Items.Count - 1; i >= 0; i--)
                    {
                        if (Items[i] is ToolStripSeparator)
                        {
                            lastSeparator = i;
                            break;
                        }
                    }
                    if (lastSeparator >= 0)
                    {
                        index = lastSeparator;
                        placeAfter = true;
                    }
                }

                if (index >= 0)
                {
                    ToolStripMenuItem rename = GetMenuItem(AFMenu.MenuCommand.Rename);
                    // Inserted one position after the anchor, so Rename follows Delete.
                    Items.Insert(index + 1, rename);
                    if (placeAfter)
                    {
                        index = Items.IndexOf(rename);
                        Items.Insert(index + 1, new ToolStripSeparator());
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a menu item command before another menu item command
        /// </summary>
        /// <param name="command">command to insert</param>
        /// <param name="beforeCommand">command to insert before</param>
        internal ToolStripMenuItem InsertMenuItemBefore(MenuCommand command, MenuCommand beforeCommand)
        {
            try
            {
                // The cached item for the command is what gets inserted; null is returned when
                // nothing was inserted or an exception occurred.
                ToolStripMenuItem toInsert = GetMenuItem(command);
                if (toInsert == null)
                {
                    return null;
                }
                else if (InsertTheMenuItemBefore(Items, toInsert, beforeCommand))
                {
                    return toInsert;
                }
            }
            catch (Exception)
            {
                // do not allow the app to blow up due to an error
            }
            return null;
        }

        /// <summary>
        /// Inserts a menu item command before another menu item command
        /// </summary>
        public static bool InsertTheMenuItemBefore(ToolStripItemCollection items, ToolStripMenuItem item,
            MenuCommand beforeCommand)
        {
            // The anchor is found by command only, because the text is null. The item is inserted
            // at the anchor's index in items, pushing the anchor down by one.
            if (items == null || items.Count <= 0 || item == null)
            {
                return false;
            }

            try
            {
                ToolStripItemCollection itemsFoundIn = null;
                ToolStripMenuItem foundItem = FindTheMenuItem(items, beforeCommand, null, out itemsFoundIn);
                if (foundItem != null)
                {
                    int index = items.IndexOf(foundItem);
                    if (index >= 0 && index < items.Count)
                    {
                        items.Insert(index, item);
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                // do not allow the app to blow up due to an error
            }
            return false;
        }

        /// <summary>
        /// Inserts a menu item command for this object after the delete menu item or at the end of the menu
        /// </summary>
        /// <param name="command">command to insert</param>
        /// <param name="afterCommand">command to insert after</param>
        /// <returns>inserted menu tiem</returns>
        internal ToolStripMenuItem InsertMenuItemAfter(MenuCommand command, MenuCommand afterCommand)
        {
            try
            {
                // Returns the inserted cached item, or null when nothing was inserted or an
                // exception occurred.
                ToolStripMenuItem toInsert = GetMenuItem(command);
                if (toInsert == null)
                {
                    return null;
                }
                else if (InsertTheMenuItemAfter(Items, toInsert, afterCommand))
                {
                    return toInsert;
                }
            }
            catch (Exception)
            {
                // do not allow the app to blow up due to an error
            }
            return null;
        }


        /// <summary>
        /// Inserts a menu item command after another menu item command
        /// </summary>
        public static bool InsertTheMenuItemAfter(ToolStripItemCollection items, ToolStripMenuItem item,
            MenuCommand afterCommand)
        {
            if (items == null || items.Count <= 0 || item == null)
            {
                return false;
            }

            try
            {
                ToolStripItemCollection itemsFoundIn = null;
                // The anchor is found by command only. An anchor whose index in items is not
                // found, such as one inside a submenu, makes the item be appended at the end
                // instead.
                ToolStripMenuItem foundItem = FindTheMenuItem(items, afterCommand, null, out itemsFoundIn);
                if (foundItem != null)
                {
                    int index = items.IndexOf(foundItem);
                    if (index >= 0 && index < items.Count)
                    {
                        items.Insert(index + 1, item);
                    }
                    else
                    {
                        items.Add(item);
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                // do not allow the app to blow up due to an error
            }
            return false;
        }

        /// <summary>
        /// Inserts a separator into menu after another menu item command
        /// </summary>
        internal bool InsertSeparatorAfter(MenuCommand afterCommand)
        {
            try
            {
                // Looks up the anchor's cached item; false when it cannot be built.
                ToolStripMenuItem afteritem = GetMenuItem(afterCommand);
                if (afteritem == null)
                {
                    return false;
                }
                return InsertTheSeparatorAfter(Items, afteritem);
            }
            catch (Exception)
            {
                // do not allow the app to blow up due to an error
            }
            return false;
        }

        /// <summary>
        /// Inserts a separator into menu after a menu item
        /// </summary>
        public static bool InsertTheSeparatorAfter(ToolStripItemCollection items, ToolStripMenuItem item)
        {
            if (items == null || items.Count <= 0 || item == null)
            {
                return false;
            }

            try
            {
                int index = items.IndexOf(item);
                // Inserts a separator after the item unless one already follows it. Example: in
                // [A, B], a separator after A gives [A, Sep, B]. When the item is last, or is not
                // in items, a separator is appended.
                if (index >= 0 && index < (items.Count - 1))
                {
                    index++;
                    if (!(items[index] is ToolStripSeparator))
                    {
                        items.Insert(index, new ToolStripSeparator());
                    }
                }
                else
                {
                    items.Add(new ToolStripSeparator());
                }
                return true;
            }
            catch (Exception)
            {
                // do not allow the app to blow up due to an error
            }
            return false;
        }

        /// <summary>
        /// Inserts a separator into menu before a menu item
        /// </summary>
        public static
        bool InsertTheSeparatorBefore(ToolStripItemCollection items, ToolStripMenuItem item)
        {
            if (items == null || items.Count <= 0 || item == null)
            {
                return false;
            }

            try
            {
                // Inserts the separator at the item's own index, so it lands directly above the
                // item; false when the item is not in items.
                int index = items.IndexOf(item);
                if (index >= 0 && index < items.Count)
                {
                    if (!(items[index] is ToolStripSeparator))
                    {
                        items.Insert(index, new ToolStripSeparator());
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                // do not allow the app to blow up due to an error
            }
            return false;
        }

        /// <summary>
        /// Adds a menu item parent to the menu
        /// </summary>
        public ToolStripMenuItem AddMenuItemParent(ToolStripItemCollection items, MenuCommand command)
        {
            // Parent items are created fresh on every call and not cached. A trailing
            // MENU_DotDotDot is removed from their text, and the command is stored in MergeIndex
            // so FindTheMenuItem and RemoveMenuItem can find them. Passing this menu lets submenu
            // clicks reach OnDropDownItemClicked.
            String text = AFMenu.GetMenuText(command, false);
            if (text.EndsWith(Properties.NonTranslatable.MENU_DotDotDot, StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(0, text.Length - Properties.NonTranslatable.MENU_DotDotDot.Length);
            }
            ToolStripMenuItemParent result = new AFMenu.ToolStripMenuItemParent(this, text);
            if (result != null)
            {
                result.MergeIndex = (int)command;
                items.Add(result);
            }
            return result;
        }

        /// <summary>
        /// Inserts a menu item command parent top of the menu
        /// </summary>
        public ToolStripMenuItem InsertMenuItemParent(ToolStripItemCollection items, MenuCommand command, int index)
        {
            // The index must address an existing position, so an empty collection returns null.
            if (index < 0 || index >= items.Count)
            {
                return null;
            }

            // This parent holds no menu reference, so it relays submenu clicks only while it is
            // hosted directly on an AFMenu.
            ToolStripMenuItemParent result = new AFMenu.ToolStripMenuItemParent(AFMenu.GetMenuText(command, false));
            if (result != null)
            {
                result.MergeIndex = (int)command;
                items.Insert(index, result);
            }
            return result;
        }

        /// <summary>
        /// Adds a menu item command to the menu
        /// </summary>
        public ToolStripMenuItem AddMenuItem(ToolStripItemCollection items, MenuCommand command)
        {
            // Appends the cached item for the command; the same instance is reused by every
            // rebuild.
            ToolStripMenuItem item = GetMenuItem(command);
            if (item != null)
            {
                items.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Adds a menu item command to the menu. Add '...' to the menu text if the command doesn't already have it.
        /// </summary>
        public ToolStripMenuItem AddMenuItemAndDotDotDot(ToolStripItemCollection items, MenuCommand command)
        {
            if (items == null)
            {
                return null;
            }

            ToolStripMenuItem item = GetMenuItem(command);
            if (item != null)
            {
                // The ellipsis is added to the cached item once; the suffix check keeps rebuilds
                // from adding it again.
                if (!item.Text.EndsWith(Properties.NonTranslatable.MENU_DotDotDot, StringComparison.CurrentCulture))
                {
                    item.Text = item.Text + Properties.NonTranslatable.MENU_DotDotDot;
                }
            }
            
            if (item != null)
            {
                items.Add(item);
            }

            return item;
        }

        /// <summary>
        /// Inserts a menu item command into the menu
        /// </summary>
        internal ToolStripMenuItem InsertMenuItem(ToolStripItemCollection items, MenuCommand command, int index)
        {
            if (items == null)
            {
                return null;
            }
            ToolStripMenuItem item = GetMenuItem(command);
            if (item != null)
            {
                // On an empty collection only index 0 adds the item; any other index inserts
                // nothing, but the item is still returned.
                if (items.Count == 0 && index == 0)
                {
                    AddMenuItem(items, command);
                }
                else
                {
                    AFMenu.InsertTheMenuItem(items, item, index);
                    return item;
                }
            }
            return item;
        }

        /// <summary>
        /// Inserts a menu item command into the menu
        /// </summary>
        public static bool InsertTheMenuItem(ToolStripItemCollection items, ToolStripMenuItem item, int index)
        {
            if (items == null || items.Count <= 0 || item == null)
            {
                return false;
            }

            // An index past the end appends, and a negative index is clamped to 0.
            if (index >= items.Count)
            {
                items.Add(item);
            }
            else
            {
                if (index < 0)
                {
                    index = 0;
                }
                items.Insert(index, item);
            }
            return true;
        }

        internal ToolStripMenuItem AddMenuItemSpecialSecurity(ToolStripItemCollection items, AFSecurityItem securityItem)
        {
            // Creates an uncached edit-security entry whose text names the security item's
            // collection; Self and unknown items use the current identity.
            string text = string.Empty;

            switch (securityItem)
            {
                case AFSecurityItem.Analyses:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.Analyses);
                    break;
                case AFSecurityItem.AnalysisTemplates:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.AnalysisTemplates);
                    break;
                case AFSecurityItem.Cases:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.Cases);
                    break;
                case AFSecurityItem.Categories:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.CategoriesCollection);
                    break;
                case AFSecurityItem.Databases:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.Databases);
                    break;
                case AFSecurityItem.Elements:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.Elements);
                    break;
                case AFSecurityItem.ElementTemplates:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.ElementTemplates);
                    break;
                case AFSecurityItem.EnumerationSets:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.EnumerationSets);
                    break;
                case AFSecurityItem.GenerateEventFrames:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.EventFrames);
                    break;
                case AFSecurityItem.NotificationSubscribers:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.Notifications);
                    break;
                case AFSecurityItem.GenerateEventFramesOnCreate:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.AFNotificationTemplateServicesDirectory);
                    break;
                case AFSecurityItem.ElementReferenceTypes:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.ReferenceTypes);
                    break;
                case AFSecurityItem.SecurityIdentities:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.SecurityIdentities);
                    break;
                case AFSecurityItem.SecurityMappings:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.SecurityMappings);
                    break;
                case AFSecurityItem.Tables:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.Tables);
                    break;
                case AFSecurityItem.TableConnections:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.TableConnections);
                    break;
                case AFSecurityItem.Transfers:
                    text = AFHelper.GetMenuSecurityIdentityString(AFIdentity.Transfers);
                    break;
                case AFSecurityItem.Self:
                default:
                    text = AFHelper.GetMenuSecurityIdentityString(this.identity);
                    break;
            }

            // Image index and MergeIndex 39 equal EditSecurity's value, so a click runs
            // EditSecurity. Tag holds the security item, which PerformClick passes instead of the
            // context.
            Image image = this.ImageList.Images[39];
            ToolStripMenuItem item = new ToolStripMenuItem(text, image);
            if (item != null)
            {
                item.MergeIndex = 39;
                item.Tag = securityItem;
                items.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Adds a menu item for this element at the end of the menu
        /// </summary>
        internal ToolStripMenuItem AddMenuItemLocationOfElement(ToolStripItemCollection items, AFBaseElement element)
        {
            // Transfers get no Location entry. The text is worded for models, event frames or
            // elements; other element kinds get nothing.
            if (element is AFTransfer)
            {
                return null;
            }
            if (element is AFElement || element is AFModel || element is AFEventFrame)
            {
                ToolStripMenuItem item = AddMenuItem(items, AFMenu.MenuCommand.LocationOfElement);
                if ((element is AFModel))
                {
                    item.Text = Properties.Resources.MENU_LocationOfModel;
                }
                else if ((element is AFEventFrame))
                {
                    item.Text = Properties.Resources.MENU_LocationOfEventFrame;
                }
                else if ((element is AFElement))
                {
                    item.Text = Properties.Resources.MENU_LocationOfElement;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Adds a menu item for this element at the end of the menu
        /// </summary>
        internal ToolStripMenuItem AddMenuItemHealthOfElement(ToolStripItemCollection items, AFBaseElement element)
        {
            // Health is only for elements and models; transfers and event frames get none.
            if (element is AFTransfer || element is AFEventFrame)
            {
                return null;
            }
            if (element is AFElement || element is AFModel)
            {
                ToolStripMenuItem item = AddMenuItem(items, AFMenu.MenuCommand.HealthOfElement);
                if ((element is AFModel))
                {
                    item.Text = Properties.Resources.MENU_HealthOfModel;
                }
                else
                {
                    item.Text = Properties.Resources.MENU_HealthOfElement;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Inserts a menu item for this element after the specified menu item command
        /// </summary>
        internal ToolStripMenuItem InsertMenuItemLocationOfElementBeside(AFBaseElement element, MenuCommand besideCommand, bool before)
        {
            // Same rules as AddMenuItemLocationOfElement, but the entry is inserted before or
            // after besideCommand; null when the anchor is not present.
            if (element is AFTransfer)
            {
                return null;
            }
            if (element is AFElement || element is AFModel || element is AFEventFrame)
            {
                ToolStripMenuItem item = before ? InsertMenuItemBefore(AFMenu.MenuCommand.LocationOfElement, besideCommand) : InsertMenuItemAfter(AFMenu.MenuCommand.LocationOfElement, besideCommand);
                if (item == null)
                {
                    return item;
                }
                else if ((element is AFModel))
                {
                    item.Text = Properties.Resources.MENU_LocationOfModel;
                }
                else if ((element is AFEventFrame))
                {
                    item.Text = Properties.Resources.MENU_LocationOfEventFrame;
                }
                else if ((element is AFElement))
                {
                    item.Text = Properties.Resources.MENU_LocationOfElement;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Inserts a menu item for this attribute after the specified menu item command
        /// </summary>
        internal ToolStripMenuItem InsertMenuItemHealthOfElementBeside(AFBaseElement element, MenuCommand besideCommand, bool before)
        {
            // Same rules as AddMenuItemHealthOfElement, but inserted beside besideCommand.
            if (element is AFTransfer || element is AFEventFrame)
            {
                return null;
            }
            if (element is AFElement || element is AFModel)
            {
                ToolStripMenuItem item = before ? InsertMenuItemBefore(AFMenu.MenuCommand.HealthOfElement, besideCommand) : InsertMenuItemAfter(AFMenu.MenuCommand.HealthOfElement, besideCommand);
                if (item == null)
                {
                    return item;
                }
                else if ((element is AFModel))
                {
                    item.Text = Properties.Resources.MENU_HealthOfModel;
                }
                else
                {
                    item.Text = Properties.Resources.MENU_HealthOfElement;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Adds a menu item for this attribute template at the end of the menu
        /// </summary>
        internal ToolStripMenuItem AddMenuItemLocationOfElementTemplate(ToolStripItemCollection items, Type instanceType)
        {
            // Location for a template whose instance type is element, model or event frame, worded
            // for that type.
            if (instanceType == typeof(AFElement) || instanceType == typeof(AFModel) ||
                (instanceType == typeof(AFEventFrame)))
            {
                ToolStripMenuItem item = AddMenuItem(items, AFMenu.MenuCommand.LocationOfElementTemplate);
                if (instanceType == typeof(AFElement))
                {
                    item.Text = Properties.Resources.MENU_LocationOfElementTemplate;
                }
                else if (instanceType == typeof(AFModel))
                {
                    item.Text = Properties.Resources.MENU_LocationOfModelTemplate;
                }
                else if (instanceType == typeof(AFEventFrame))
                {
                    item.Text = Properties.Resources.MENU_LocationOfEventFrameTemplate;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Adds a menu item for this attribute template at the end of the menu
        /// </summary>
        internal ToolStripMenuItem AddMenuItemHealthOfElementTemplate(ToolStripItemCollection items, Type instanceType)
        {
            // Health for templates of elements or models only.
            if (instanceType == typeof(AFElement) || instanceType == typeof(AFModel))
            {
                ToolStripMenuItem item = AddMenuItem(items, AFMenu.MenuCommand.HealthOfElementTemplate);
                if (instanceType == typeof(AFModel))
                {
                    item.Text = Properties.Resources.MENU_HealthOfModelTemplate;
                }
                else
                {
                    item.Text = Properties.Resources.MENU_HealthOfElementTemplate;
                }
                return item;
            }
            return null;
        }


        /// <summary>
        /// Inserts a menu item for the attribute template before the specified command
        /// </summary>
        internal ToolStripMenuItem InsertMenuItemLocationOfElementTemplateBefore(Type instanceType, MenuCommand beforeCommand)
        {
            // Inserts the template Location entry before beforeCommand, worded by instance type.
            if (instanceType == typeof(AFElement) || instanceType == typeof(AFModel) ||
                (instanceType == typeof(AFEventFrame)))
            {
                ToolStripMenuItem item = InsertMenuItemBefore(AFMenu.MenuCommand.LocationOfElementTemplate, beforeCommand);
                if (item == null)
                {
                    return item;
                }
                else if (instanceType == typeof(AFElement))
                {
                    item.Text = Properties.Resources.MENU_LocationOfElementTemplate;
                }
                else if (instanceType == typeof(AFModel))
                {
                    item.Text = Properties.Resources.MENU_LocationOfModelTemplate;
                }
                else if (instanceType == typeof(AFEventFrame))
                {
                    item.Text = Properties.Resources.MENU_LocationOfEventFrameTemplate;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Inserts a menu item for the attribute template before the specified command
        /// </summary>
        internal ToolStripMenuItem InsertMenuItemHealthOfElementTemplateBefore(Type instanceType, MenuCommand beforeCommand)
        {
            // Inserts the template Health entry before beforeCommand.
            if (instanceType == typeof(AFElement) || instanceType == typeof(AFModel))
            {
                ToolStripMenuItem item = InsertMenuItemBefore(AFMenu.MenuCommand.HealthOfElementTemplate, beforeCommand);
                if (item == null)
                {
                    return item;
                }
                else if (instanceType == typeof(AFModel))
                {
                    item.Text = Properties.Resources.MENU_HealthOfModelTemplate;
                }
                else
                {
                    item.Text = Properties.Resources.MENU_HealthOfElementTemplate;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Adds a menu item for this attribute at the end of the menu
        /// </summary>
        internal ToolStripMenuItem AddMenuItemReasonForEventFrame(ToolStripItemCollection items, AFBaseElement element)
        {
            // Reason is only for event frames and transfers, worded for each.
            if (element is AFEventFrame || element is AFTransfer)
            {
                ToolStripMenuItem item = AddMenuItem(items, AFMenu.MenuCommand.ReasonForEventFrame);
                if (element is AFTransfer)
                {
                    item.Text = Properties.Resources.MENU_ReasonForTransfer;
                }
                else if ((element is AFEventFrame))
                {
                    item.Text = Properties.Resources.MENU_ReasonForEventFrame;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Inserts a menu item for this attribute after the specified Menu Command
        /// </summary>
        internal ToolStripMenuItem InsertMenuItemReasonForEventFrame(AFBaseElement element, MenuCommand command, bool before = true)
        {
            // Inserts the Reason entry beside the command; it goes before by default, after when
            // before is false.
            if (element is AFEventFrame || element is AFTransfer)
            {
                ToolStripMenuItem item = before ? InsertMenuItemBefore(AFMenu.MenuCommand.ReasonForEventFrame, command) : InsertMenuItemAfter(AFMenu.MenuCommand.ReasonForEventFrame, command);
                if (item == null)
                {
                    return item;
                }
                else if (element is AFTransfer)
                {
                    item.Text = Properties.Resources.MENU_ReasonForTransfer;
                }
                else if ((element is AFEventFrame))
                {
                    item.Text = Properties.Resources.MENU_ReasonForEventFrame;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Adds a menu item for this element at the end of the menu
        /// </summary>
        internal ToolStripMenuItem AddMenuItemReasonForEventFrameTemplate(ToolStripItemCollection items, Type instanceType)
        {
            // Reason for templates that make event frames or transfers.
            if (instanceType == typeof(AFEventFrame) || instanceType == typeof(AFTransfer))
            {
                ToolStripMenuItem item = AddMenuItem(items, AFMenu.MenuCommand.ReasonForEventFrameTemplate);
                if (instanceType == typeof(AFTransfer))
                {
                    item.Text = Properties.Resources.MENU_ReasonForTransferTemplate;
                }
                else if (instanceType == typeof(AFEventFrame))
                {
                    item.Text = Properties.Resources.MENU_ReasonForEventFrameTemplate;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Inserts a menu item for this element after the specified Menu Command
        /// </summary>
        internal ToolStripMenuItem InsertMenuItemReasonForEventFrameTemplate(Type instanceType, MenuCommand command, bool before = true)
        {
            // Inserts the template Reason entry beside the command, before by default.
            if (instanceType == typeof(AFEventFrame) || instanceType == typeof(AFTransfer))
            {
                ToolStripMenuItem item = before ? InsertMenuItemBefore(AFMenu.MenuCommand.ReasonForEventFrameTemplate, command) : InsertMenuItemAfter(AFMenu.MenuCommand.ReasonForEventFrameTemplate, command);
                if (item == null)
                {
                    return item;
                }
                else if (instanceType == typeof(AFTransfer))
                {
                    item.Text = Properties.Resources.MENU_ReasonForTransferTemplate;
                }
                else if (instanceType == typeof(AFEventFrame))
                {
                    item.Text = Properties.Resources.MENU_ReasonForEventFrameTemplate;
                }
                return item;
            }
            return null;
        }

        /// <summary>
        /// Inserts the template Health entry beside the command, before by default, worded for
        /// element or model templates.
        /// </summary>
        internal ToolStripMenuItem InsertMenuItemHealthForElementTemplate(Type instanceType, MenuCommand command, bool before = true)
        {
            if (instanceType == typeof(AFElement) || instanceType == typeof(AFModel))
            {
                ToolStripMenuItem item = before ? InsertMenuItemBefore(AFMenu.MenuCommand.HealthOfElementTemplate, command) : InsertMenuItemAfter(AFMenu.MenuCommand.HealthOfElementTemplate, command);
                if (item == null)
                {
                    return item;
                }
                else if (instanceType == typeof(AFElement))
                {
                    item.Text = Properties.Resources.MENU_HealthOfElementTemplate;
                }
                else if (instanceType == typeof(AFModel))
                {
                    item.Text = Properties.Resources.MENU_HealthOfModelTemplate;
                }
                return item;
            }
            return null;
        }

        #endregion Add/Delete/Remove/Insert per Menu Command

        #region Get Menu Item

        /// <summary>
        /// Gets a menu item based on the command
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public ToolStripMenuItem GetMenuItem(MenuCommand command)
        {
            ToolStripMenuItem item;

            // Builds an item once per command and caches it, so every later call returns the same
            // instance.
            if (!allMenuItems.TryGetValue(command, out item))
            {
                string text = GetMenuText(command, false);

                // Commands whose low byte falls outside the image list get a text-only item.
                if ((((int)command) & 0xff) < this.ImageList.Images.Count)
                {

                    // Disconnect and SwitchMember are built without an image.
                    if (command == AFMenu.MenuCommand.Disconnect || command == AFMenu.MenuCommand.SwitchMember)
                    {
                        item = new ToolStripMenuItem(text);
                    }
                    else if (command == AFMenu.MenuCommand.DeleteLink)
                    {
                        // To provide visual distinction between a) deleting a link to an item, and b) deleting the item itself, 
                        // use the image of the Delete command
                        Image image = this.ImageList.Images[34];
                        image = AFOperations.ResizeImage(image, 0, 0, false);
                        item = new ToolStripMenuItem(text, image);
                    }
                    else
                    {
                        // The low byte picks the image; for example ConnectAs (1347 = 5 × 256 +
                        // 67) uses Connect's image. Images that AFHelper reports as blank give a
                        // text-only item.
                        Image image = this.ImageList.Images[((int)command) & 0xff];
                        if(AFHelper.IsBlank(image))
                        {
                            item = new ToolStripMenuItem(text);
                        }
                        else
                        {
                            image = AFOperations.ResizeImage(image, 0, 0, false);
                            item = new ToolStripMenuItem(text, image);
                        }
                    }
                }
                else
                {
                    item = new ToolStripMenuItem(text);
                }
                // MergeIndex carries the command for lookup and click dispatch.
                item.MergeIndex = (int)command;
                allMenuItems.Add(command, item);
            }
            return item;
        }

        #endregion Get Menu Item

        #region Add Seperator

        public void AddSeparator()
        {
            AddSeparator(this.Items);
        }

        public void AddSeparator(ToolStripItemCollection items)
        {
            // Adds nothing to an empty collection or after another separator, so the section
            // helpers can call it freely.
            if (items.Count > 0 && !(items[items.Count - 1] is ToolStripSeparator))
            {
                items.Add(new ToolStripSeparator());
            }
        }

        #endregion Add Seperator

        #region Perform Click

        private void PerformClick(ToolStripMenuItem item)
        {
            // A subscriber that handles the click suppresses the command and the after-click
            // event.
            if (RaiseMenuItemClicked(item))
            {
                return;
            }

            Cursor current = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // The command comes back from MergeIndex, which every item built here stores.
                MenuCommand command = (MenuCommand)item.MergeIndex;

                // An item with a Tag, such as an entry from AddMenuItemSpecialSecurity, passes the
                // Tag in place of the context. The command is marked read-only if either the user
                // setting or the effective flag is set.
                if (item.Tag != null)
                {
                    AFOperations.PerformCommand(null, command, this.afobject, item.Tag, this.affilter, this.afpath, this.afowner, true, this.ReadOnly || this.readOnly);
                }
                else
                {
                    AFOperations.PerformCommand(null, command, this.afobject, this.afcontext, this.affilter, this.afpath, this.afowner, true, this.ReadOnly || this.readOnly);
                }
            }
            catch (Exception ex)
            {
                // Reflection wraps the real failure, so the inner exception's message is shown
                // instead.
                if (ex is System.Reflection.TargetInvocationException)
                {
                    if (ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                    }
                }
                DrawingHelper.DisplayErrorMessage(null, AF.UI.Properties.Resources.LABEL_Error, null, ex.Message);
            }
            finally
            {
                // The cursor is restored even when the command fails.
                Cursor.Current = current;
            }

            // Raised after every click that MenuItemClicked did not handle, including clicks whose
            // command threw.
            RaiseAfterMenuItemClicked(item);
        }

        /// <summary>
        /// Internal event raised after a click has been processed.
        /// </summary>
        [Category("AF")]
        [Description("Event raised after when the menu item is clicked.")]
        internal event MenuItemClickedEventHandler AfterMenuItemClicked;

        private bool RaiseAfterMenuItemClicked(ToolStripMenuItem item)
        {
            // Handled is returned but not acted on by PerformClick.
            MenuItemClickedEventHandler handler = this.AfterMenuItemClicked;
            MenuItemClickedEventArgs e = new MenuItemClickedEventArgs(item, false);
            if (handler != null)
            {
                handler(this, e);
            }
            return e.Handled;
        }

        #endregion Perform Click

        internal void SetMenuForEmptyList(object theAFobject, object theAFcontext, object theAFfilter, object theAFowner, string theAFpath)
        {
            // Assigns all inputs directly, bypassing the setters' open-menu guard and the stale
            // flag, then forces a rebuild. SetMenu still returns early while the menu is open or
            // in manual mode.
            this.afobject = theAFobject;
            this.afcontext = theAFcontext;
            this.affilter = theAFfilter;
            this.afowner = theAFowner;
            this.afpath = theAFpath;

            SetMenu(true);
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            // Starts uncancelled so BeforeOpening subscribers see a clean flag.
            e.Cancel = false;
            if (BeforeOpening != null)
            {
                BeforeOpening(this, e);
            }

            // A cancelled open skips the rebuild; a rebuild happens only when the menu is marked
            // stale.
            if (!e.Cancel && menuNeedsSetting)
            {
                SetMenu();
            }
            try
            {
                // Only a NullReferenceException from the base open is swallowed; any other
                // exception propagates.
                base.OnOpening(e);
            }
            catch (NullReferenceException)
            {
                // swallow the exception - there is a possibility that a new menu could get opened when another is in the process of opening - but this will throw a Null Reference exception
            }
            finally
            {
                // An empty menu is not shown. Otherwise, when filtered to notifications during a
                // migration, the first top-level New item is removed.
                if (Items.Count <= 0)
                {
                    e.Cancel = true;
                }
                else if (AFFilter as Type == typeof(AFNotification) && AFHelper.NotificationsInMigrationState(AFHelper.GetPISystem(this.AFObject)))
                {
                    // remove New
                    ToolStripItem remove = null;
                    foreach (ToolStripItem item in Items)
                    {
                        if (item.MergeIndex == (int)AFMenu.MenuCommand.New)
                        {
                            remove = item;
                            break;
                        }
                    }
                    if (remove != null)
                    {
                        Items.Remove(remove);
                    }
                }
            }
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // From here until OnClosed, setters are ignored and SetMenu does nothing.
            MenuOpened = true;
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);
            // Lets setters and rebuilds take effect again.
            MenuOpened = false;
        }

        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            base.OnItemClicked(e);
            ToolStripMenuItem item = e.ClickedItem as ToolStripMenuItem;
            if (item != null)
            {
                // Parent items only open their submenu; submenu clicks arrive through
                // ToolStripMenuItemParent instead.
                if ((item.DropDownItems == null) || (item.DropDownItems.Count == 0))
                {
                    // Mono raises ItemClicked before the item's Click closes the menu; a command's
                    // modal dialog then takes the mouse, the Click never comes and the menu stays.
                    Close(ToolStripDropDownCloseReason.ItemClicked);
                    PerformClick(item);
                }
            }
        }

        /// <summary>
        /// Returns true if the menu is in the process of performing click of a particular item. Used to prevent reentrancy problems.
        /// </summary>
        protected bool Clicking
        {
            get
            {
                return this.mClicking;
            }
            set
            {
                this.mClicking = value;
            }
        }

        internal void OnDropDownItemClicked(ToolStripItemClickedEventArgs e)
        {
            // Returns at once during a click already in progress and for items marked with
            // kDoNotPerformClick.
            if (Clicking || (e.ClickedItem.MergeIndex == kDoNotPerformClick))
            {
                return;
            }

            ToolStripMenuItem item = e.ClickedItem as ToolStripMenuItem;
            try
            {
                // Clicking stays true while the item's own WinForms Click runs, so a nested call
                // that arrives through this path returns at the guard.
                Clicking = true;
                e.ClickedItem.PerformClick();
            }
            catch (Exception)
            {
            }
            finally
            {
                Clicking = false;
            }
            // Only leaf items run their command; clicks on nested parent items just open their
            // submenus.
            if (item != null)
            {
                if ((item.DropDownItems == null) || (item.DropDownItems.Count == 0))
                {
                    PerformClick(item);
                }
            }
        }

        #region Special identities for idenity to PropertyPage transition

        /// <summary>
        /// Process-wide switch shared by every menu. It is false by default, which hides the create
        /// collective, new member, replication, reinitialize and delete member entries.
        /// </summary>
        public static bool AllowCollectiveConfiguration { get; set; }

        /// <summary>
        /// Submenu parent item that relays clicks on its children to the owning AFMenu, because a
        /// submenu's clicks do not raise the top-level menu's ItemClicked.
        /// </summary>
        internal class ToolStripMenuItemParent : ToolStripMenuItem
        {
            private AFMenu mAFMenu;

            /// <summary>
            /// No menu reference: clicks are relayed only while hosted directly on an AFMenu.
            /// </summary>
            public ToolStripMenuItemParent(string text)
                : base(text)
            {
            }

            /// <summary>
            /// Keeps the menu, so clicks reach it even when this parent sits inside another
            /// submenu.
            /// </summary>
            public ToolStripMenuItemParent(AFMenu menu, string text)
                : base(text)
            {
                this.mAFMenu = menu;
            }

            internal AFMenu Menu
            {
                get
                {
                    return this.mAFMenu;
                }
            }

            protected override void OnDropDownItemClicked(ToolStripItemClickedEventArgs e)
            {
                base.OnDropDownItemClicked(e);
                // The hosting strip is preferred when it is an AFMenu; otherwise the stored menu
                // is used, and when neither exists the click goes nowhere.
                AFMenu menu = this.Parent as AFMenu;
                if (menu != null)
                {
                    menu.OnDropDownItemClicked(e);
                }
                else if (this.Menu != null)
                {
                    this.Menu.OnDropDownItemClicked(e);
                }
            }
        }

        #region Secure Object Helper

        /// <summary>
        /// Backing field of MenuOpened, set between OnOpened and OnClosed.
        /// </summary>
        protected bool mMenuOpened = false;
        /// <summary>
        /// Backing field of DoNotAddNewItemForObject.
        /// </summary>
        protected bool mDoNotAddNewItemForObject = false;

        /// <summary>
        /// True while the menu is shown; it blocks the property setters and SetMenu.
        /// </summary>
        protected bool MenuOpened
        {
            get
            {
                return this.mMenuOpened;
            }
            set
            {
                this.mMenuOpened = value;
            }
        }

        #endregion Secure Object Helper

        #endregion Special identities for idenity to PropertyPage transition

        #region Enumerations

        // The low byte of each command is the index of its image in the menu image list.
        public enum MenuCommand
        {
            /// <summary>
            /// None (0) is what KeyToCommand returns for unmapped chords; PerformClick finds no
            /// item for it.
            /// </summary>
            None = 0,
            /// <summary>
            /// Values up to 255 are base commands. Adding multiples of 256 makes variants that
            /// reuse the base image; for example DeleteAll = 290 = 256 + 34 shares Delete's image.
            /// </summary>
            New = 1,
            NewPISystem = 2,
            NewDatabase = 3,
            NewElement = 4,
            /// <summary>
            /// 260 = 256 + 4, so it shares NewElement's image.
            /// </summary>
            NewChildElement = 260,
            NewAttribute = 5,
            NewChildAttribute = 261,
            NewAttributeTemplate = 6,
            NewChildAttributeTemplate = 262,
            NewCategory = 7,
            NewElementTemplate = 8,
            NewDerivedElementTemplate = 264,
            NewReferencedElementTemplate = 520,
            /// <summary>
            /// 1032 = 4 × 256 + 8, the fourth variant on NewElementTemplate's image.
            /// </summary>
            NewTemplate = 1032,
            NewEnumerationSet = 9,
            NewEnumerationValue = 10,
            NewChildEnumerationValue = 266,
            NewReferenceType = 11,
            NewTable = 12,
            NewTransfer = 13,
            NewTransferSearch = 14,
            NewView = 15,
            NewLayer = 16,
            NewModel = 17,
            NewAnalysis = 18,
            NewAnalysisRule = 19,
            NewConnection = 20,
            NewPort = 21,
            NewCase = 22,
            NewResult = 23,
            NewAdjustment = 24,
            NewUOMClass = 25,
            NewUOM = 26,
            NewUOMBaseClass = 27,
            NewBatch = 28,
            NewCampaign = 29,
            NewSubBatch = 30,
            NewUnitBatch = 31,
            NewUnit = 32,
            AddElement = 33,
            Delete = 34,
            DeleteAll = 290,
            DeleteLink = 35,
            Rename = 36,
            ShowHistory = 37,
            Properties = 38,
            Settings = 294,
            EditSecurity = 39,
            EditSecurityDatabase = 295,
            ApplyChanges = 40,
            CheckOut = 41,
            CheckIn = 42,
            UndoCheckOut = 43,
            CreateVersion = 44,
            Cut = 45,
            Copy = 46,
            Paste = 47,
            PasteReference = 48,
            Import = 49,
            Export = 50,
            Refresh = 51,
            ResetResult = 52,
            ResetAllResults = 308,
            ResetInputs = 53,
            ResetOutputs = 54,
            ClearAdjustment = 55,
            ClearAllAdjustments = 311,
            AddAttributeToTemplate = 56,
            RestoreAttributeFromTemplate = 57,
            SetAsDefaultPISystem = 58,
            SetAsDefaultDatabase = 314,
            SetAsDefaultAttribute = 570,
            SetAsDefaultPort = 826,
            SetPrimaryElement = 1082,
            /// <summary>
            /// 1594 = 6 × 256 + 58, so it shares SetAsDefaultPISystem's image like the other
            /// set-as-default variants.
            /// </summary>
            SetAsDefaultPIServer = 1594,
            SetAsDefault = 1850,
            Convert = 59,
            ConvertToTemplate = 60,
            NewAnalysisTemplate = 61,
            ConvertToElement = 62,
            ConvertToModel = 63,
            ChangeElementTemplate = 64,
            ChangeReferenceType = 65,
            RenumberEnumerationValues = 66,
            Connect = 67,
            /// <summary>
            /// 323 = 256 + 67 would share Connect's image, but GetMenuItem builds Disconnect
            /// without one.
            /// </summary>
            Disconnect = 323,
            ConnectToPrimary = 579,
            SwitchMember = 835,
            ConnectToMember = 1091,
            /// <summary>
            /// 1347 = 5 × 256 + 67, so it shows Connect's image.
            /// </summary>
            ConnectAs = 1347,
            Find = 68,
            FindParents = 69,
            FindModels = 70,
            FindLayers = 71,
            FindConnections = 72,
            FindAnalyses = 73,
            FindInstantiatedElements = 74,
            FindAllDerivedElements = 75,
            FindDerivedTemplates = 76,
            FindChildReferencedTemplates = 332,
            FindParentReferencedTemplates = 588,
            ShowModelConnections = 77,
            AddPortToTemplate = 78,
            ShowFullPaths = 79,
            GetTransferSearchCriteria = 80,
            ColumnVisibility = 81,
            Insert = 82,
            CreateConfig = 83,
            ChangeDisplayUOM = 84,
            ConfigurePageSize = 85,
            DisplayPreviousPage = 86,
            DisplayNextPage = 87,
            CopyPath = 88,
            CopyCell = 89,
            RemoveFromCase = 90,
            AddElementToCase = 91,
            CaseCriteria = 92,
            AddInput = 93,
            Adjustments = 94,
            NewEventFrame = 95,
            NewChildEventFrame = 351,
            NewEventFrameSearch = 96,
            GetEventFrameSearchCriteria = 97,
            NewExtendedProperty = 98,
            AddTemplateReference = 99,
            FindNotifications = 100,
            AddEventFrame = 101,
            NewMember = 102,
            StartMemberReplication = 103,
            StopMemberReplication = 104,
            ReinitializeMember = 105,
            MakeConnection = 107,
            NewNotification = 108,
            NewNotificationTemplate = 109,
            CreateCollective = 110,
            ReImportTable = 111,
            FindEventFrames = 112,
            ShowCollectiveStatus = 113,
            ShowSelectPageNumberDialog = 114,
            NextPage = 115,
            PreviousPage = 116,
            Save = 117,
            NewSearch = 118,
            NewAttributeSearch = 374,
            Categorize = 119,
            NewPIServer = 120,
            TimeSeriesData = 121,
            CopyTimeStamp = 122,
            AddColumn = 123,
            RestoreOriginalColumns = 124,
            NewTableConnection = 125,
            AddToTrend = 126,
            LockEventFrame = 127,
            UnlockEventFrame = 128,
            FindChildren = 129,
            BufferingManager = 130,
            CaptureValues = 131,
            RecaptureValues = 387,
            ReevaluateNamingPattern = 132,
            AuditTrail = 133,
            NewModelAnalysis = 134,
            NewModelAnalysisTemplate = 135,
            FindModelAnalysis = 136,
            Trend = 137,
            NewSecurityIdentity = 138,
            NewSecurityMapping = 139,
            ShowExcludedAttributes = 140,
            HideExcludedAttributes = 141,
            Annotate = 142,
            AcknowledgeEventFrame = 143,
            NewAnnotation = 144,
            AddOrModifyAttachment = 145,
            DeleteAttachment = 146,
            AddTrait = 147,
            Limits = 148,
            Forecasts = 149,
            Location = 150,
            LocationOfElement = 151,
            LocationOfElementTemplate = 152,
            NotificationsMigration = 153,
            NewUOMGroup = 154,
            Reason = 155,
            ReasonForEventFrame = 156,
            ReasonForEventFrameTemplate = 157,
            AuditTrailEvents = 158,
            GoToAnalysis = 159,
            GoToAnalysisTemplate = 160,
            Health = 161,
            HealthOfElement = 162,
            HealthOfElementTemplate = 163,
            CreateEnumSetFromStateSet = 164,
            // Commands the tree view, list view and dialogs test for that this menu does not
            // offer itself (new distinct values after the highest one in use, RecaptureValues = 387).
            SetDefaultAsl = 388,
            SetDefaultMapping = 389,
            SetDefaultUnits = 390,
            NewChildReferenceType = 391,
            NewElementTemplateFolder = 392,
            NewChildElementTemplateFolder = 393,
            NewChildElementTemplate = 394,
            NewUnitClass = 395,
            RenamePITag = 396,
            RenameElementToPITag = 397,
            Multiselect = 398,
            SelectAll = 399,
            // Commands the explorer's plug-ins (009, 011) test for or send that this menu does not offer.
            AttributeTix = 400,
            ElementTemplatesPaste = 401,
            ElementsPaste = 402,
            ElementsTix = 403,
            EnumerationSetsPaste = 404,
            EnumerationValueTix = 405,
            ModelTix = 406,
            ReferenceTypesPaste = 407,
            TablesPaste = 408,
            TableConnectionsPaste = 409,
            AttributeMultipleUnitTix = 410,
            AttributeTemplateMultipleUnitTix = 411,
            Cancel = 412,
            Pending = 413,
            PermissionsEditor = 414,
            ElementsOpenConfigForReferenceList = 415,
            CancelDragDrop = 417,
        }

        #endregion Enumerations
    }
}
