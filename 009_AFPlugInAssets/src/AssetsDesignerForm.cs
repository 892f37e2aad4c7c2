/*
 * Main window of an asset-navigator plug-in, with a tree browser (afBrowser), a property viewer
 * (afViewer), and toolbar and menu commands that create AF objects, run searches, import and
 * export. Tree selections are not pushed straight into the viewer: AFBrowser_AfterSelect records
 * the next object, context, filter and path, and Application_Idle later loads them through
 * AFSetObject and refreshes the context buttons and status strip. Before a selection change or
 * create command, ApplyPendingChanges saves viewer edits, and dontApplyPendingChanges keeps the
 * form's own selections and saves from starting a second save. Search preferences persist per
 * plug-in kind in user settings, and wait cursors are counted per control.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.AFExplorer;
// The property page namespace, named short in CheckStatusText.
using PropertyPage = OSIsoft.AF.UI.PropertyPage;

namespace AFPlugInAssets
{
	/// <summary>
	/// The main form for the Assets plug-in.
	/// </summary>
	internal partial class AssetsDesignerForm : Form
	{
        #region Variables
        /// <summary>
        /// Marker values stored in focus: 0 means the tree last received input and 1 means the
        /// viewer did. UpdateStatus and btnNewElement_Click compare focus against these two values.
        /// </summary>
        private int FOCUS_ON_TREE = 0;
        private int FOCUS_ON_VIEW = 1;

        /// <summary>
        /// Value names under the per-plug-in settings key built by GetSearchID. The first three
        /// hold the text option, the include-children flag and the search field.
        /// ksSearchPreferences is the parent key that is prefixed to every ID.
        /// </summary>
        protected const string ksAFTextSearchOption = "AFUITextSearchOption";
        protected const string ksIncludeChildren = "IncludeChildren";
        protected const string ksAFSearchField = "AFSearchField";
        protected const string ksSearchPreferences = "SearchPreferences";

        /// <summary>
        /// The navigator plug-in that owns this form. Its concrete type (element, library, modeling
        /// or transfers navigator) selects the text search, the settings key and the palette
        /// handling in UpdateStatus. Its HostPlugIn supplies the status strip, the palettes and the
        /// parent form.
        /// </summary>
        private AFNavigatorPlugIn plugin;
        private bool readOnly;
        /// <summary>
        /// Set while this form selects or saves on its own. It stops AFBrowser_BeforeSelect and the
        /// browser menu handler from starting another save in response to the selection or server
        /// events those actions raise. It is always reset in a finally block.
        /// </summary>
        private bool dontApplyPendingChanges = false;
        /// <summary>
        /// Time of the last status refresh, in UTC. Application_Idle refreshes when
        /// AFOperations.LastOperation is later than this value. UpdateStatusSoon sets it to
        /// DateTime.MinValue to force a refresh on the next idle pass.
        /// </summary>
        private DateTime statusBarUpdate = DateTime.MinValue;
        private bool mIgnoreCheckChange = false;
        /// <summary>
        /// mAFSearchField starts at Name and is restored by GetSearchPreferences.
        /// mAFTextSearchOption caches the option last read from, or written to, the search control.
        /// </summary>
        protected AFSearchField mAFSearchField = AFSearchField.Name;
        protected AFUITextSearchOption mAFTextSearchOption = AFUITextSearchOption.Contains;
        protected bool mAddAFSearchFieldToMenu = false;
        protected bool mResetToolTip = false;
        /// <summary>
        /// Signature used to marshal SetWaitCursor onto the UI thread when it is called from
        /// another thread.
        /// </summary>
        private delegate void SetWaitCursorDelegate(Control control, bool bShowWaitCursor);
        /// <summary>
        /// Holds FOCUS_ON_TREE or FOCUS_ON_VIEW. Its default of 0 equals FOCUS_ON_TREE, so until
        /// the viewer is entered, the status text, the GUID and the New Element routing all treat
        /// the tree as the active pane.
        /// </summary>
        private int focus;
        /// <summary>
        /// Object last reported by the viewer through ItemSelected or PageChange. Application_Idle
        /// clears it when it loads a new tree selection. SelectedObject checks it first, and
        /// UpdateStatus uses it when the viewer has focus.
        /// </summary>
        private object selectedObject;
        /// <summary>
        /// Deferred viewer load. AFBrowser_AfterSelect and ExecuteSearch fill these fields, and
        /// Application_Idle consumes them together. A non-null nextObjectToShow means the viewer
        /// has not yet caught up with the tree.
        /// </summary>
        private object nextObjectToShow;
        private object nextContextToShow;
        private object nextFilterToShow;
        private string nextPathToShow;
        /// <summary>
        /// Optional override for the settings key. When it is empty, GetSearchID derives the key
        /// from the plug-in type.
        /// </summary>
        protected string mSearchRegistryName;
        /// <summary>
        /// Item to select inside the viewer once its object has loaded, such as an attribute
        /// reached by double-click. Application_Idle applies it after handling nextObjectToShow, so
        /// the selection lands on the new page.
        /// </summary>
        private object nextSelectionToShow;
        /// <summary>
        /// The drop-down item of btnNewLibrary that the split button currently stands for;
        /// btnNewLibrary_ButtonClick clicks it. mLastActiveMenuItem is its File-menu twin, and
        /// CheckEnabledState copies that twin's Enabled state.
        /// </summary>
        private ToolStripMenuItem newButtonActive = null;
        private ToolStripMenuItem mLastActiveMenuItem = null;
        /// <summary>
        /// Command that btnNewThing runs; None means the button is hidden. UpdateNewThingButton
        /// compares against this value so the text and image are reset only when the kind of item
        /// changes.
        /// </summary>
        private AFMenu.MenuCommand newButtonThingCommand = AFMenu.MenuCommand.None;
        /// <summary>
        /// Icons read from an AFMenu in the constructor, so UpdateNewThingButton can swap
        /// btnNewThing's image without building a menu on every idle pass.
        /// </summary>
        private Image imageNewAttribute = null;
        private Image imageNewAttributeTemplate = null;
        private Image imageNewLayer = null;
        private Image imageNewPort = null;
        /// <summary>
        /// Names used by reflection and settings: the browser's pending-object method, the settings
        /// name of the saved tag search criteria, and the tree node's filter setter. Both reflected
        /// methods are looked up with a single object parameter.
        /// </summary>
        private const string kAddPendingObjectMethod = "AddNewPendingObject";
        private const string kTagSearchName = "TagSearchCriteria";
        private const string kSetAFFilterMethod = "SetAFFilter";

        /// <summary>
        /// Per-control counts of outstanding wait-cursor requests. It is created on first use by
        /// CursorList.
        /// </summary>
        private HybridDictionary mCursorList = null;
        /// <summary>
        /// Tag search criteria shared by every instance of this form through a static field.
        /// TagSearch restores it once from saved settings and replaces it after each search that
        /// returns points.
        /// </summary>
        private static PIPointCriteria mAFTagSearchCriteria = null;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Constructor to create the main UI
        /// </summary>
        public AssetsDesignerForm(AFNavigatorPlugIn plugin)
        {
            // The plugin is stored before InitializeComponent and the rest of the setup, because
            // GetSearchID, the cue text choice and the ReadOnly setter called below all read it.
            this.plugin    = plugin;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // A temporary AFMenu supplies the standard command icons, so each toolbar item and its
            // File-menu twin show the same image as the AF context menus. The menu is disposed
            // once every image has been read.
            AFMenu menu = new AFMenu();
            tsItemNewElement.Image = menuItemNewElement.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewElement).Image;
            tsItemNewModel.Image = menuItemNewModel.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewModel).Image;
            tsItemNewCategory.Image = menuItemNewCategory.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewCategory).Image;
            tsItemNewTemplate.Image = menuItemNewElementTemplate.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewElementTemplate).Image;
            tsItemNewEnumerationSet.Image = menuItemNewEnumerationSet.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewEnumerationSet).Image;
            tsItemNewReferenceType.Image = menuItemNewReferenceType.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewReferenceType).Image;
            tsItemNewTable.Image = menuItemNewTable.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewTable).Image;
            tsItemNewTableConnection.Image = menuItemNewTableConnection.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewTableConnection).Image;
            btnNewElement.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewElement).Image;
            btnNewEventFrame.Image = menuItemNewEventFrame.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewEventFrame).Image;
            btnNewTransfer.Image = menuItemNewTransfer.Image = menu.GetMenuItem(AFMenu.MenuCommand.NewTransfer).Image;
            menuItemImport.Image = menu.GetMenuItem(AFMenu.MenuCommand.Import).Image;
            menuItemExport.Image = menu.GetMenuItem(AFMenu.MenuCommand.Export).Image;
            imageNewAttribute = menu.GetMenuItem(AFMenu.MenuCommand.NewAttribute).Image;
            imageNewAttributeTemplate = menu.GetMenuItem(AFMenu.MenuCommand.NewAttributeTemplate).Image;
            imageNewLayer = menu.GetMenuItem(AFMenu.MenuCommand.NewLayer).Image;
            imageNewPort = menu.GetMenuItem(AFMenu.MenuCommand.NewPort).Image;
            menu.Dispose();

            // Application.Idle drives the deferred selection load and the status refresh. Dispose
            // removes this handler again.
            Application.Idle += new EventHandler(Application_Idle);

            //Set options for text search
            this.AddIncludeChildrenToMenu = (this.plugin is ElementNavigatorPlugIn) || (this.plugin is TransfersNavigatorPlugIn);
            // Preferences are loaded before the cue text is chosen, because IncludeChildrenChecked
            // reflects the restored setting. For example, if include-children was saved as false,
            // the cue becomes the root-elements label.
            this.GetSearchPreferences();

            if (IncludeChildrenChecked)
                this.SetTextCue(Properties.Resources.LABEL_SearchElements);
            else
                this.SetTextCue(Properties.Resources.LABEL_SearchRootElements);

            //Add Set maximum query size option to menu for all plugins except Libraries
            this.txtSearch.AFSimpleSearchInputCtrl.AddSetMaximumQuerySizeToMenu = !(this.plugin is LibraryNavigatorPlugIn);
            
            // Pressing Enter runs the text search. The two option-change events save the
            // preferences as soon as the user changes either option.
            this.txtSearch.AFSimpleSearchInputCtrl.EnterKeyPressed += new AFSimpleSearchInputCtrl.EnterKeyPressedEventHandler(AFSimpleSearchInputCtrl_EnterKeyPressed);
            this.txtSearch.AFSimpleSearchInputCtrl.IncludeChildrenChangedEvent += new AFSimpleSearchInputCtrl.IncludeChildrenChangedEventHandler(AFSimpleSearchInputCtrl_IncludeChildrenChangedEvent);
            this.txtSearch.AFSimpleSearchInputCtrl.AFTextSearchOptionChanged += new AFSimpleSearchInputCtrl.AFTextSearchOptionChangedEventHandler(AFSimpleSearchInputCtrl_AFTextSearchOptionChanged);
            // Only the width is scaled through AFOperations.ScaleInt; the height is kept as
            // designed.
            this.txtSearch.Size = new Size(AFOperations.ScaleInt(this.txtSearch.Size.Width), this.txtSearch.Size.Height);

            // Assigning false runs the ReadOnly setter once, so every New item gets its enabled
            // state from the database security checks.
            this.ReadOnly = false;
        }

        private void AFSimpleSearchInputCtrl_AFTextSearchOptionChanged(object sender, EventArgs e)
        {
            // Saves all three preferences, not only the option that changed.
            this.SaveSearchPreferences();
        }

        private void AFSimpleSearchInputCtrl_IncludeChildrenChangedEvent(object sender, EventArgs e)
        {
            this.SaveSearchPreferences();

            // The cue text is updated only when the plug-in searches elements or event frames. For
            // any other search identity the cue is left as it is.
            if (plugin.SearchIdentity == AFIdentity.Element)
            {
                if (this.IncludeChildrenChecked)
                    this.SetTextCue(Properties.Resources.LABEL_SearchElements);
                else
                    this.SetTextCue(Properties.Resources.LABEL_SearchRootElements);
            }
            else if (plugin.SearchIdentity == AFIdentity.EventFrame)
            {
                if (this.IncludeChildrenChecked)
                    this.SetTextCue(Properties.Resources.LABEL_SearchEventFrames);
                else
                    this.SetTextCue(Properties.Resources.LABEL_SearchRootEventFrames);
            }
        }

        private void AFSimpleSearchInputCtrl_EnterKeyPressed(object sender, CancelEventArgs e)
        {
            try
            {
                this.TextSearch();
            }
            catch (Exception ex)
            {
                // Errors from the search are shown with the typed text as context, instead of
                // escaping the event handler.
                DrawingHelper.DisplayErrorMessage(this.HostForm, this.txtSearch.AFSimpleSearchInputCtrl.Text, null, ex);
            }
        }

        /// <summary>
        /// Walks the tab order from its start and returns the first control with TabStop set.
        /// Returns null when no control qualifies or the walk throws.
        /// </summary>
        private Control GetFirstTabbedControl()
        {
            // Always start searching using GetNextControl at the beginning of the control collection, to start at the 
            // first control in the tab order.
            Control start = null;

            try
            {
                for (start = this.GetNextControl(null, true); start != null; start = this.GetNextControl(start, true))
                    if (start.TabStop)
                        break;
            }
            catch (Exception) { }
            return start;
        }

        private void SetFocus(Control control)
        {
            try
            {
                // Focus failures are swallowed, so the finally block in OnLoad cannot throw.
                if (control != null)
                    control.Focus();
            }
            catch (Exception) { }
        } 

        /// <summary>
        /// This fixes a problem from when the user has selected small fonts.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The first tab stop is captured before the font and scale change. Focus returns to it
            // in the finally block even when loading throws.
            Control start = GetFirstTabbedControl();
            try
            {
                // The dialog font is applied only at run time. PerformAutoScale then rescales the
                // controls to that font before base.OnLoad raises Load.
                if (!this.DesignMode)
                    this.Font = DrawingHelper.GetDialogFont(this.Font);
                
                this.PerformAutoScale();
                base.OnLoad(e);
            }
            finally
            {
                if (start != null)
                    this.SetFocus(start);
            }
        }
        
        private bool DisposedCalled { get; set; }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            try
            {
                // Application.Idle is a static event, so until this handler is removed the
                // application holds a reference to the form and keeps calling Application_Idle
                // after disposal. Removal is attempted on both disposing and finalizer paths.
                Application.Idle -= new EventHandler(Application_Idle);
            }
            catch (Exception) { }

			// The designer components are released only on a disposing call. The finalizer path
			// goes straight to the base class.
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
                // DisposedCalled guards base.Dispose(disposing) so that the base cleanup runs
                // once.
                if (!DisposedCalled)
                {
                    DisposedCalled = true;
                    base.Dispose(disposing);
                }
			}
            else
                base.Dispose(disposing);
		}
        #endregion Constructor

        #region Properties
        public ToolStrip AssetsToolStrip
        {
            get
            {
                return this.toolStrip1;
            }
        }

        public void ShowEventFramesButtons(bool show)
        {
            // Shows or hides only the event-frame and transfer menu items. The toolbar's
            // event-frame and transfer buttons are set separately, in
            // UpdateEventFrameAndTransferButtons.
            this.menuItemNewEventFrame.Visible = show;
            this.menuItemEventFrameSearch.Visible = show;
            this.menuItemTransferSearch.Visible = show;
            this.menuItemEventFrameAttributeSearch.Visible = show;
        }
        /// <summary>
        /// Gets a reference to the AFTreeView control that lists the servers, databases, elements, attributes, ...
        /// </summary>
        public AFTreeView AFBrowser
        {
            get
            {
                return this.afBrowser;
            }
        }

        /// <summary>
        /// Notifies browser that a pending object of type AFSecurable has been added
        /// </summary>
        /// <param name="newObject">A newly created object still in the pending state.</param>
        public void AddNewPendingObjectToBrowser(object newObject)
        {
            // Returns quietly when there is no browser or no object.
            if (this.AFBrowser == null || newObject == null)
                return;

            try
            {
                // The lookup asks for a method named by kAddPendingObjectMethod with exactly one
                // object parameter, public or not, instance or static. If the browser type has no
                // such method, or the call throws, nothing happens.
                Type[] argTypes = new Type[] { typeof(object) };
                MethodInfo method = this.AFBrowser.GetType().GetMethod(kAddPendingObjectMethod, BindingFlags.Instance | BindingFlags.Static
                    | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.ExactBinding, null, argTypes, null);
                if (method != null)
                {
                    object[] args = new object[] { newObject };
                    method.Invoke(this.AFBrowser, args);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Gets a reference to the AFViewControl that displays information about the currently selected node in the tree view control.
        /// </summary>
        public AFViewControl AFViewer
        {
            get
            {
                return this.afViewer;
            }
        }

        /// <summary>
        /// Sets the form and it's controls (other that Search text box) to readonly mode.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                // Both panes take the same read-only flag. Import is disabled in read-only mode,
                // while Export stays available.
                this.readOnly = value;
                this.afBrowser.ReadOnly = value;
                this.afViewer.ReadOnly = value;
                this.menuItemImport.Enabled = !value;

                // With a database, each New item also needs its collection to be writable under
                // security. For example, if value is false and database.Tables is
                // security-read-only, menuItemNewTable.Enabled becomes false.
                AFDatabase database = (this.plugin != null) ? this.plugin.Database : null;
                if (database != null)
                {
                    // elementsReadOnly is true when new elements may be created. It starts from
                    // the database's root Elements collection. For a selected element it is
                    // replaced by the writability of the database's root elements (root element),
                    // the element's Parent, or the parent found from its path.
                    bool elementsReadOnly = !AFHelper.IsSecurityReadOnly(database.Elements);
                    if (SelectedObject != null && SelectedObject is AFElement)
                    {
                        AFElement element = SelectedObject as AFElement;
                        if (element.IsRoot)
                            elementsReadOnly = !AFHelper.IsSecurityReadOnly(element.Database.Elements);
                        else if(element.Parent != null)
                            elementsReadOnly = !AFHelper.IsSecurityReadOnly(element.Parent);
                        else
                            elementsReadOnly = !AFHelper.IsSecurityReadOnly(AFHelper.GetParentFromPath(element, element.GetPath()));
                    }
                    this.menuItemNewElement.Enabled = !value && elementsReadOnly;
                    this.menuItemNewModel.Enabled = !value && elementsReadOnly;
                    this.menuItemNewCategory.Enabled = !value && !AFHelper.IsSecurityReadOnly(database.ElementCategories);
                    this.menuItemNewElementTemplate.Enabled = !value && !AFHelper.IsSecurityReadOnly(database.ElementTemplates);
                    this.menuItemNewEnumerationSet.Enabled = !value && !AFHelper.IsSecurityReadOnly(database.EnumerationSets);
                    this.menuItemNewReferenceType.Enabled = !value && !AFHelper.IsSecurityReadOnly(database.ReferenceTypes);
                    this.menuItemNewTable.Enabled = !value && !AFHelper.IsSecurityReadOnly(database.Tables);
                    this.menuItemNewTableConnection.Enabled = !value && !AFHelper.IsSecurityReadOnly(database.TableConnections);
                    // Transfers and event frames have no collection property on the database here.
                    // A new named collection list over the database is passed to the security
                    // check instead.
                    this.menuItemNewTransfer.Enabled = !value && !AFHelper.IsSecurityReadOnly(new AFNamedCollectionList<AFTransfer>(database));
                    this.menuItemNewEventFrame.Enabled = !value && !AFHelper.IsSecurityReadOnly(new AFNamedCollectionList<AFEventFrame>(database));
                }
                else
                {
                    // Without a database, only the read-only flag decides.
                    this.menuItemNewElement.Enabled = !value;
                    this.menuItemNewModel.Enabled = !value;
                    this.menuItemNewCategory.Enabled = !value;
                    this.menuItemNewElementTemplate.Enabled = !value;
                    this.menuItemNewEnumerationSet.Enabled = !value;
                    this.menuItemNewReferenceType.Enabled = !value;
                    this.menuItemNewTable.Enabled = !value;
                    this.menuItemNewTableConnection.Enabled = !value;
                    this.menuItemNewTransfer.Enabled = !value;
                    this.menuItemNewEventFrame.Enabled = !value;
                }

                // Toolbar items mirror their File-menu twins so the two stay in step.
                // btnNewLibrary and btnNewThing follow only the flag; UpdateLibraryNewButton and
                // UpdateNewThingButton refine them later.
                this.tsItemNewElement.Enabled = this.menuItemNewElement.Enabled;
                this.tsItemNewModel.Enabled = this.menuItemNewModel.Enabled;
                this.tsItemNewCategory.Enabled = this.menuItemNewCategory.Enabled;
                this.tsItemNewTemplate.Enabled = this.menuItemNewElementTemplate.Enabled;
                this.tsItemNewEnumerationSet.Enabled = this.menuItemNewEnumerationSet.Enabled;
                this.tsItemNewReferenceType.Enabled = this.menuItemNewReferenceType.Enabled;
                this.tsItemNewTable.Enabled = this.menuItemNewTable.Enabled;
                this.tsItemNewTableConnection.Enabled = this.menuItemNewTableConnection.Enabled;
                this.btnNewElement.Enabled = this.menuItemNewElement.Enabled;
                this.btnNewLibrary.Enabled = !value;
                this.btnNewTransfer.Enabled = this.menuItemNewTransfer.Enabled;
                this.btnNewEventFrame.Enabled = this.menuItemNewEventFrame.Enabled;
                this.btnNewThing.Enabled = !value;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Displays the given object and it's context in the tree and property page.
        /// </summary>
        public void AFSelect(object afObject, object afContext, string path)
        {
            this.AFSelect(afObject, afContext, null, path);
        }

        /// <summary>
        /// Displays the given object and it's context in the tree and property page.
        /// </summary>
        public void AFSelect(object afObject, object afContext, object afFilter, string path)
        {
            try
            {
                // dontApplyPendingChanges is raised so that the BeforeSelect caused by this
                // selection does not save viewer edits. Queued browser events are flushed before
                // selecting, and the flag is cleared in finally.
                this.dontApplyPendingChanges = true;
                this.afBrowser.BleedOffPendingEvents();
                this.afBrowser.AFSelect(afObject, afContext, afFilter, path);
            }
            finally
            {
                this.dontApplyPendingChanges = false;
            }
        }

        [Bindable(true), Browsable(true), Description("Name to use for storing search information in the registry. If the collection is an AF SDK type then string is not needed unless an override is desired."), Category("AF")]
        public string SearchRegistryName
        {
            get { return this.mSearchRegistryName; }
            set { this.mSearchRegistryName = value; }
        }

        /// <summary>
        /// Gets the form that will be the owning dialog when dialogs get launched.
        /// </summary>
        private Form HostForm
        {
            get
            {
                // Get the parent form at the time we need it (we cannot get the parent in
                // our constructor because we do not exist yet when we are called).
                if (this.plugin != null && this.plugin.HostPlugIn != null && this.plugin.HostPlugIn.ParentForm != null)
                    return this.plugin.HostPlugIn.ParentForm;

                return this;
            }
        }

        /// <summary>
        /// Gets the state of the plug-in if it needs to be saved by the host.
        /// </summary>
        internal AFHistoryItem AFCurrentState
        {
            get
            {
                // While a tree selection is still waiting for Application_Idle, the state comes
                // from the next* fields, because the browser and viewer may not show it yet.
                if (this.nextObjectToShow == null)
                    return new AFHistoryItem(plugin, this.AFBrowser.AFSelection, this.AFBrowser.AFContext, this.AFViewer.AFSelectedPath, this.AFViewer.AFFilter, this.AFViewer.AFSelection);
                else
                    return new AFHistoryItem(plugin, this.nextObjectToShow, this.nextContextToShow, this.nextPathToShow, this.nextFilterToShow, this.nextSelectionToShow);
            }

            set
            {
                // An element template stored without a filter is restored with its InstanceType as
                // the filter, or with AFElement when the template has none.
                if (value.Object is AFElementTemplate && value.Filter == null)
                {
                    value.Filter = (value.Object as AFElementTemplate).InstanceType;
                    if (value.Filter == null)
                        value.Filter = typeof(AFElement);
                }
                this.AFSelect(value.Object, value.Context, value.Filter, value.Path);
            }
        }

        /// <summary>
        /// Gets the current object selected by the user.  This is the one with focus if there is focus, otherwise
        /// it is the last item selected.
        /// </summary>
        internal object SelectedObject
        {
            get
            {
                // Fallback order: the object the viewer reported, then the viewer's current
                // object, then the viewer's main object, then the tree selection. For example,
                // with no viewer report and nothing current, the viewer's AFObject is returned.
                object current = this.selectedObject;
                if (current == null)
                    current = this.AFViewer.AFCurrentObject;
                if (current == null)
                    current = this.AFViewer.AFObject;
                if (current == null)
                    current = this.AFBrowser.AFSelection;

                return current;
            }
        }
        /// <summary>
        /// Ask the property page to validate and save the changes.
        /// </summary>
        internal bool ApplyPendingChanges()
        {
            // Returns false only when the viewer save fails, or when the user cancels after an
            // error. A tree selection that is not an AFObject skips saving and returns true.
            try
            {
                this.SetWaitCursor(this.HostForm, true);
                // We are saving now this will write to the server. This will cause the server to raise an event which
                // we do not want to handle until we are done.
                this.dontApplyPendingChanges = true;

                // SaveAndApplyNonEventFrame both saves and applies. A false result returns here,
                // and finally still resets the flag and the wait cursor.
                if (this.afBrowser.AFSelection is AFObject)
                    if (!this.SaveAndApplyNonEventFrame())
                        return false;
            }
            catch (Exception ex)
            {
                if (!this.HandleSaveException(ex))
                    return false;
            }
            finally
            {
                this.dontApplyPendingChanges = false;
                this.SetWaitCursor(this.HostForm, false);
            }
            return true;
        }

        internal bool SaveAndApplyNonEventFrame()
        {
            // Saves the viewer page. On success it applies the changes of the viewer's object
            // unless that object is an event frame. Returns the save result either way.
            bool bSaved = this.afViewer.Save();
            if (bSaved && !(this.afViewer.AFObject is AFEventFrame))
                AFOperations.ApplyChanges(this.afViewer.AFObject);
            return bSaved;
        }

        /// <summary>
        /// Ask the property page to validate and save the changes if there are any.
        /// </summary>
        internal bool SavePendingChanges()
        {
            try
            {
                // Same flow as ApplyPendingChanges, but it only calls the viewer's Save, without
                // AFOperations.ApplyChanges.
                this.SetWaitCursor(this.HostForm, true);
                // We are saving now this will write to the server. This will cause the server to raise an event which 
                // we do not want to handle until we are done.
                this.dontApplyPendingChanges = true;

                if (this.afBrowser.AFSelection is AFObject)
                    if (!this.afViewer.Save())
                        return false;
            }
            catch (Exception ex)
            {
                if (!this.HandleSaveException(ex))
                    return false;
            }
            finally
            {
                this.dontApplyPendingChanges = false;
                this.SetWaitCursor(this.HostForm, false);
            }
            return true;
        }

        private bool HandleSaveException(Exception ex)
        {
            // The error dialog offers OK to ignore the error and continue, or Cancel to stop. Only
            // Cancel makes the calling save methods return false.
            string message = ex.Message + "\r\n\r\n" + Properties.Resources.MSG_OKToIgnore;
            if (MessageBox.Show(this.HostForm, message, AFPlugInAssets.Properties.Resources.TITLE_Error, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                return false;  // we do not want to do anything or cancel the action causing the save
            return true; // we want to ignore it and not stop the process in the plug-in or lose the user changes so we will let the action continue
        }

        internal void UpdateStatusSoon()
        {
            // Any later LastOperation time then passes the check in Application_Idle, so the
            // status is rebuilt on the next idle pass rather than immediately.
            this.statusBarUpdate = DateTime.MinValue;
        }

        /// <summary>
        /// Updates the status bar and header text if needed.  The update is only needed after the data source has changed
        /// (ie the connection to the server).
        /// </summary>
        internal void UpdateStatus()
        {
            try
            {
                // Runs only for the active plug-in. It refreshes the context buttons and narrows
                // the template palette for the Transfers and Library plug-ins. It then writes the
                // status text, header and GUID to the host and stamps statusBarUpdate. Any
                // exception is swallowed.
                if (this.plugin != null && this.plugin.IsActive)
                {
                    object afobject = this.afBrowser.AFSelection;
                    object currentAFObject = this.afViewer.AFCurrentObject;
                    this.UpdateNewThingButton();
                    this.UpdateNewElementButton();

                    if (this.plugin != null && this.plugin is TransfersNavigatorPlugIn)
                    {
                        ElementTemplatePalettePlugIn elementTemplatePalette = ((AssetsExplorerPlugIn)this.plugin.HostPlugIn).ElementTemplatePalette;
                        // Transfer types are tested first, so an object counts as an event frame
                        // only when it is not a transfer. Each palette flag is set only when it is
                        // not already set.
                        bool isTransfer = (afobject is AFTransfer || afobject is AFTransferSearch || afobject is AFTransferSearches);
                        bool isEventFrame = (!isTransfer && (afobject is AFEventFrame || afobject is AFEventFrames || afobject is AFEventFrameSearch || afobject is AFEventFrameSearches));

                        if (elementTemplatePalette != null && !elementTemplatePalette.ShowTransfersOnly && isTransfer)
                            elementTemplatePalette.ShowTransfersOnly = true;
                        else if (elementTemplatePalette != null && !elementTemplatePalette.ShowEventFramesOnly && isEventFrame)
                            elementTemplatePalette.ShowEventFramesOnly = true;
                    }
                    else if (this.plugin != null && this.plugin is LibraryNavigatorPlugIn)
                    {
                        ElementTemplatePalettePlugIn elementTemplatePalette = ((AssetsExplorerPlugIn)this.plugin.HostPlugIn).ElementTemplatePalette;
                        // For the Library plug-in, the palette is filtered only while it is
                        // active. For example, a selected AFElementTemplate with an InstanceType
                        // shows only that type, and a notification template list shows
                        // AFNotification.
                        if (elementTemplatePalette.IsActive)
                        {
                            Type type = null;

                            if (afobject is AFElementTemplate)
                                type = (afobject as AFElementTemplate).InstanceType;
                            else if (afobject is AFElementTemplates || afobject is AFNamedCollectionList<AFElementTemplate>)
                                type = this.afBrowser.AFFilter as Type;
                            else if (afobject is AFNamedCollectionList<AFNotificationTemplate>)
                                type = typeof(AFNotification);

                            if (elementTemplatePalette != null && type != null)
                                elementTemplatePalette.ShowTypeOnly(type);
                        }
                    }

                    if (this.plugin.HostPlugIn.StatusStrip != null)
                    {
                        string text = string.Empty;
                        if (this.plugin.Database != null)
                        {
                            // Status text follows the focused pane. With the tree focused, it uses
                            // the tree selection with the tree filter. Otherwise it uses the
                            // viewer's reported object with nextFilterToShow, or the viewer's
                            // object with the viewer filter.
                            if (this.focus == this.FOCUS_ON_TREE)
                                text = AFHelper.GetStatusText(afobject, this.afBrowser.AFFilter);
                            else if (this.selectedObject != null)
                            {
                                object filter = this.nextFilterToShow;
                                // For a table with no filter, the host's current tab may supply
                                // its own text through IStatusText. AFHelper's text is used only
                                // when that tab yields nothing.
                                if (filter == null && this.selectedObject is AFTable)
                                {
                                    text = CheckStatusText(text);
                                }
                                if (String.IsNullOrEmpty(text))
                                {
                                    text = AFHelper.GetStatusText(this.selectedObject, filter);
                                }
                            }
                            else
                            {
                                object filter = this.afViewer.AFFilter;
                                if (filter == null && this.afViewer.AFObject is AFTable)
                                {
                                    text = CheckStatusText(text);
                                }
                                if (String.IsNullOrEmpty(text))
                                {
                                    text = AFHelper.GetStatusText(this.afViewer.AFObject, filter);
                                }
                            }
                        }

                        this.plugin.HostPlugIn.StatusStripText = text;

                        // The header shows the selected tree node's text, or the plug-in name when
                        // nothing is selected.
                        string headerText;
                        if (this.afBrowser.SelectedNode != null)
                            headerText = this.afBrowser.SelectedNode.Text;
                        else
                            headerText = this.plugin.Name;

                        this.plugin.HostPlugIn.ViewerHeaderText = headerText;

                        string id = String.Empty;
                        Guid guid = System.Guid.Empty;
                        // The GUID comes from the same pane that supplied the status text, using
                        // the viewer's current object when the viewer has reported a selection.
                        // With no database, the GUID is Guid.Empty.
                        if (this.plugin.Database == null)
                            guid = Guid.Empty;
                        else if (this.focus == this.FOCUS_ON_TREE)
                            guid = AFHelper.GetID(afobject);
                        else if (this.selectedObject != null)
                            guid = AFHelper.GetID(currentAFObject);
                        else
                            guid = AFHelper.GetID(this.afViewer.AFObject);

                        // A non-empty id would be joined to the GUID with two spaces. When both id
                        // and guid are empty, the ID field is cleared.
                        if (!String.IsNullOrEmpty(id))
                        {
                            if (guid != Guid.Empty)
                                this.plugin.HostPlugIn.StatusStripID = id + "  " + guid.ToString();
                            else
                                this.plugin.HostPlugIn.StatusStripID = id;
                        }
                        else if (guid != Guid.Empty)
                            this.plugin.HostPlugIn.StatusStripID = guid.ToString();
                        else
                            this.plugin.HostPlugIn.StatusStripID = string.Empty;

                        // The time is stamped only when the host has a status strip. Without one,
                        // the refresh condition in Application_Idle stays true.
                        this.statusBarUpdate = DateTime.UtcNow;
                    }
                }
            }
            catch
            {
            }
        }

     

        private string CheckStatusText(string text)
        {
            // Returns the current plug-in tab's status text when the host form implements
            // ITabNavigation and that tab implements IStatusText. Otherwise it returns the text
            // passed in.
            if (this.HostForm is ITabNavigation)
            {
                PropertyPage.IStatusText status = (this.HostForm as ITabNavigation).GetCurrentPlugInTabControl() as PropertyPage.IStatusText;
                if (status != null)
                    text = status.GetStatusText();
            }
            return text;
        }

        /// <summary>
        /// Update the Event Frame and Transfer buttons depending on the type of object.
        /// Because there is no UserPanePlugIn for the event frame browser, we need to
        /// do this from the SelectionChange event of the AFViewControl object.
        /// </summary>
        /// <param name="afobject"></param>
        internal void UpdateEventFrameAndTransferButtons(object afobject)
        {
            // Only the Transfers plug-in changes these buttons. A list gives its ItemIdentity and
            // any other object its own identity; search objects are matched by type or by their
            // searches' ItemIdentity.
            if (this.plugin is TransfersNavigatorPlugIn)
            {
                AFIdentity identity = AFIdentity.Unknown;
                if (afobject is IAFList)
                    identity = (afobject as IAFList).ItemIdentity;
                else
                    identity = AFHelper.GetIdentity(afobject);

                this.btnNewEventFrame.Visible = identity == AFIdentity.EventFrame || afobject is AFEventFrameSearch || ((afobject is AFBaseSearches) && ((AFBaseSearches)afobject).ItemIdentity == AFIdentity.EventFrame);
                this.btnNewTransfer.Visible = identity == AFIdentity.Transfer || afobject is AFTransferSearch || ((afobject is AFBaseSearches) && ((AFBaseSearches)afobject).ItemIdentity == AFIdentity.Transfer);
                // A menu item is enabled only when its button is both visible and enabled, so
                // hiding a button also disables its menu item.
                this.menuItemNewEventFrame.Enabled = this.btnNewEventFrame.Visible && this.btnNewEventFrame.Enabled;
                this.menuItemNewTransfer.Enabled = this.btnNewTransfer.Visible && this.btnNewTransfer.Enabled;
            }
        }
        /// <summary>
        /// Figure out what icon to use for the new button in the library plugin.
        /// </summary>
        /// <param name="afobject"></param>
        internal void UpdateLibraryNewButton(object afobject)
        {
            // Each branch retargets btnNewLibrary to one drop-down item, copying its text, image,
            // tooltip and enabled state, and records the File-menu twin. A branch is skipped when
            // its item is already active, so selecting a table while Table is active falls through
            // to CheckEnabledState. Selecting the database while Category is active switches the
            // button to Template.
            if (this.newButtonActive != tsItemNewCategory && (afobject is AFCategory || afobject is AFCategories || afobject is AFCategoriesCollection))
            {
                this.newButtonActive = this.tsItemNewCategory;
                this.mLastActiveMenuItem = this.menuItemNewCategory;
                this.tsItemNewCategory.Enabled = this.menuItemNewCategory.Enabled;
                this.btnNewLibrary.Text = this.tsItemNewCategory.Text;
                this.btnNewLibrary.Image = this.tsItemNewCategory.Image;
                this.btnNewLibrary.ToolTipText = this.tsItemNewCategory.ToolTipText;
                this.btnNewLibrary.Enabled = this.newButtonActive.Enabled;
            }
            else if (this.newButtonActive != tsItemNewTemplate && (afobject is AFElementTemplate || afobject is AFElementTemplates || afobject is AFAnalysisTemplate || afobject is AFAnalysisTemplates || AFTreeView.IsTemplateTypesCollection(afobject) || (afobject is AFIdentity && ((AFIdentity)afobject == AFIdentity.ElementTemplate || (AFIdentity)afobject == AFIdentity.AnalysisTemplate))))
            {
                this.newButtonActive = this.tsItemNewTemplate;
                this.mLastActiveMenuItem = this.menuItemNewElementTemplate;
                this.tsItemNewTemplate.Enabled = this.menuItemNewElementTemplate.Enabled;
                this.btnNewLibrary.Text = this.tsItemNewTemplate.Text;
                this.btnNewLibrary.Image = this.tsItemNewTemplate.Image;
                this.btnNewLibrary.ToolTipText = this.tsItemNewTemplate.ToolTipText;
                this.btnNewLibrary.Enabled = this.newButtonActive.Enabled;
            }
            else if (this.newButtonActive != tsItemNewEnumerationSet && (afobject is AFEnumerationSet || afobject is AFEnumerationSets || afobject is AFIdentity && (AFIdentity)afobject == AFIdentity.EnumerationSet))
            {
                this.newButtonActive = this.tsItemNewEnumerationSet;
                this.mLastActiveMenuItem = this.menuItemNewEnumerationSet;
                this.tsItemNewEnumerationSet.Enabled = this.menuItemNewEnumerationSet.Enabled;
                this.btnNewLibrary.Text = this.tsItemNewEnumerationSet.Text;
                this.btnNewLibrary.Image = this.tsItemNewEnumerationSet.Image;
                this.btnNewLibrary.ToolTipText = this.tsItemNewEnumerationSet.ToolTipText;
                this.btnNewLibrary.Enabled = this.newButtonActive.Enabled;
            }
            else if (this.newButtonActive != tsItemNewReferenceType && (afobject is AFReferenceType || afobject is AFReferenceTypes))
            {
                this.newButtonActive = this.tsItemNewReferenceType;
                this.mLastActiveMenuItem = this.menuItemNewReferenceType;
                this.tsItemNewReferenceType.Enabled = this.menuItemNewReferenceType.Enabled;
                this.btnNewLibrary.Text = this.tsItemNewReferenceType.Text;
                this.btnNewLibrary.Image = this.tsItemNewReferenceType.Image;
                this.btnNewLibrary.ToolTipText = this.tsItemNewReferenceType.ToolTipText;
                this.btnNewLibrary.Enabled = this.newButtonActive.Enabled;
            }
            else if (this.newButtonActive != tsItemNewTable && (afobject is AFTable || afobject is AFTables 
                || (afobject is AFIdentity && (AFIdentity)afobject == AFIdentity.Table)))
            {
                this.newButtonActive = this.tsItemNewTable;
                this.mLastActiveMenuItem = this.menuItemNewTable;
                this.tsItemNewTable.Enabled = this.menuItemNewTable.Enabled;
                this.btnNewLibrary.Text = this.tsItemNewTable.Text;
                this.btnNewLibrary.Image = this.tsItemNewTable.Image;
                this.btnNewLibrary.ToolTipText = this.tsItemNewTable.ToolTipText;
                this.btnNewLibrary.Enabled = this.newButtonActive.Enabled;
            }
            else if (this.newButtonActive != tsItemNewTableConnection && (afobject is AFTableConnection || afobject is AFTableConnections
                || (afobject is AFIdentity && (AFIdentity)afobject == AFIdentity.TableConnection)))
            {
                this.newButtonActive = this.tsItemNewTableConnection;
                this.mLastActiveMenuItem = this.menuItemNewTableConnection;
                this.tsItemNewTableConnection.Enabled = this.menuItemNewTableConnection.Enabled;
                this.btnNewLibrary.Text = this.tsItemNewTableConnection.Text;
                this.btnNewLibrary.Image = this.tsItemNewTableConnection.Image;
                this.btnNewLibrary.ToolTipText = this.tsItemNewTableConnection.ToolTipText;
                this.btnNewLibrary.Enabled = this.newButtonActive.Enabled;
            }
            else if (afobject is AFDatabase && this.newButtonActive == tsItemNewCategory)
            {
                this.newButtonActive = this.tsItemNewTemplate;
                this.mLastActiveMenuItem = this.menuItemNewElementTemplate;
                this.tsItemNewTemplate.Enabled = this.menuItemNewElementTemplate.Enabled;
                this.btnNewLibrary.Text = this.tsItemNewTemplate.Text;
                this.btnNewLibrary.Image = this.tsItemNewTemplate.Image;
                this.btnNewLibrary.ToolTipText = this.tsItemNewTemplate.ToolTipText;
                this.btnNewLibrary.Enabled = this.newButtonActive.Enabled;
            }
            else
                this.CheckEnabledState();
        }

        private void CheckEnabledState()
        {
            // When no retargeting happens, btnNewLibrary's enabled state follows the last active
            // File-menu item.
            if (this.mLastActiveMenuItem != null)
                this.btnNewLibrary.Enabled = this.mLastActiveMenuItem.Enabled;
        }

        private void UpdateNewThingButton()
        {
            AFViewControl viewer = this.AFViewer;
            if (viewer == null)
                return;

            // An AFIdentity value is used directly, an IList gives its list identity, and any
            // other object gives its own identity.
            object afobject = viewer.AFCurrentObject;
            AFIdentity identity;
            if (afobject is AFIdentity)
                identity = (AFIdentity)afobject;
            else if (afobject is IList)
                identity = AFHelper.GetListIdentity(afobject as IList);
            else
                identity = AFHelper.GetIdentity(afobject);

            switch (identity)
            {
                case AFIdentity.Attribute:
                    // Text and image are set only when the command changes, but Enabled is asked
                    // of the viewer on every call.
                    if (this.newButtonThingCommand != AFMenu.MenuCommand.NewAttribute)
                    {
                        this.newButtonThingCommand = AFMenu.MenuCommand.NewAttribute;
                        this.btnNewThing.Text = AFMenu.GetMenuText(this.newButtonThingCommand, true);
                        this.btnNewThing.Image = this.imageNewAttribute;
                        // this looks better with it resized
                        this.btnNewThing.Image = AFOperations.ResizeImage(this.btnNewThing.Image, 0, 0, false); 
                        this.btnNewThing.Visible = true;
                    }
                    this.btnNewThing.Enabled = viewer.IsMenuCommandEnabled(this.newButtonThingCommand);
                    break;
                case AFIdentity.AttributeTemplate:
                    if (this.newButtonThingCommand != AFMenu.MenuCommand.NewAttributeTemplate)
                    {
                        this.newButtonThingCommand = AFMenu.MenuCommand.NewAttributeTemplate;
                        this.btnNewThing.Text = AFMenu.GetMenuText(this.newButtonThingCommand, true);
                        this.btnNewThing.Image = this.imageNewAttributeTemplate;
                        this.btnNewThing.Visible = true;
                    }
                    this.btnNewThing.Enabled = viewer.IsMenuCommandEnabled(this.newButtonThingCommand);
                    break;
                case AFIdentity.Layer:
                    if (this.newButtonThingCommand != AFMenu.MenuCommand.NewLayer)
                    {
                        this.newButtonThingCommand = AFMenu.MenuCommand.NewLayer;
                        this.btnNewThing.Text = AFMenu.GetMenuText(this.newButtonThingCommand, true);
                        this.btnNewThing.Image = imageNewLayer;
                        this.btnNewThing.Visible = true;
                    }
                    this.btnNewThing.Enabled = viewer.IsMenuCommandEnabled(this.newButtonThingCommand);
                    break;
                case AFIdentity.Port:
                    if (this.newButtonThingCommand != AFMenu.MenuCommand.NewPort)
                    {
                        this.newButtonThingCommand = AFMenu.MenuCommand.NewPort;
                        this.btnNewThing.Text = AFMenu.GetMenuText(this.newButtonThingCommand, true);
                        this.btnNewThing.Image = this.imageNewPort;
                        this.btnNewThing.Visible = true;
                    }
                    this.btnNewThing.Enabled = viewer.IsMenuCommandEnabled(this.newButtonThingCommand);
                    break;
                default:
                    // Any other identity hides and disables the button once. While the command
                    // stays None, nothing is touched.
                    if (this.newButtonThingCommand != AFMenu.MenuCommand.None)
                    {
                        this.newButtonThingCommand = AFMenu.MenuCommand.None;
                        this.btnNewThing.Enabled = false;
                        this.btnNewThing.Visible = false;
                    }
                    break;
            }
        }

        private void UpdateNewElementButton()
        {
            // Enables New Element and New Model based on security on the parent a new element
            // would get.
            if (this.AFViewer == null)
                return;

            if (SelectedObject == null)
                return;

            object afobject = this.SelectedObject;
            AFObject root = null;

            // When the selected tree node sits directly under an element search, element creation
            // is disabled outright. The exception is a selected AFElements collection.
            AFTreeNode node = this.afBrowser.SelectedNode as AFTreeNode;
            if (node != null && node.Parent != null && !(afobject is AFElements))
            {
                AFTreeNode parentNode = node.Parent as AFTreeNode;
                if (parentNode != null && parentNode.AFObject is AFElementSearch)
                {
                    this.btnNewElement.Enabled = false;
                    this.menuItemNewElement.Enabled = this.btnNewElement.Enabled;
                    this.menuItemNewModel.Enabled = this.btnNewElement.Enabled;
                    return;
                }
            }

            // The parent comes from the element itself, or from the element that owns the
            // attributes or ports collection. When Parent is null, it is taken from the element's
            // path. For AFElements, the collection's own Parent is used.
            if (afobject is AFElement)
            {
                AFElement element = afobject as AFElement;
                if (element != null)
                {
                    root = element.Parent;
                    if (root == null)
                        root = AFHelper.GetParentFromPath(element, element.GetPath()) as AFObject;
                }
            }
            else if (afobject is AFElements)
                root = (afobject as AFElements).Parent;
            else if (afobject is AFAttributes)
            {
                AFElement element = (afobject as AFAttributes).Element as AFElement;
                if (element != null)
                {
                    root = element.Parent;
                    if (root == null)
                        root = AFHelper.GetParentFromPath(element, element.GetPath()) as AFObject;
                }
            }
            else if (afobject is AFPorts)
            {
                AFElement element = (afobject as AFPorts).Element as AFElement;
                if (element != null)
                {
                    root = element.Parent;
                    if (root == null)
                        root = AFHelper.GetParentFromPath(element, element.GetPath()) as AFObject;
                }
            }

            // If no parent is found, the current enabled state is left unchanged.
            if (root == null)
                return;

            // A database parent means a root element, so the database's Elements collection is
            // checked instead of the database itself.
            if (root is AFDatabase)
            {
                this.btnNewElement.Enabled = !AFHelper.IsSecurityReadOnly((root as AFDatabase).Elements);
                this.menuItemNewElement.Enabled = this.btnNewElement.Enabled;
                this.menuItemNewModel.Enabled = this.btnNewElement.Enabled;
            }
            else
            {
                this.btnNewElement.Enabled = !AFHelper.IsSecurityReadOnly(root);
                this.menuItemNewElement.Enabled = this.btnNewElement.Enabled;
                this.menuItemNewModel.Enabled = this.btnNewElement.Enabled;
            }
        }
        #endregion Methods

        #region Events
        private void AFBrowser_FocusEnter(object sender, EventArgs e)
        {
            // A status refresh is scheduled only when the focus actually moves to the other pane.
            if (this.focus != this.FOCUS_ON_TREE)
            {
                this.focus = this.FOCUS_ON_TREE;
                this.UpdateStatusSoon();
            }
        }

        /// <summary>
        /// A different selection is about to be made on the Browser control.  Pending changes are
        /// applied first and the selection is cancelled if that fails.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AFBrowser_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Edits are not applied during this form's own selections or saves, nor when the
            // current tree selection is an event frame. Otherwise a failed or cancelled save
            // cancels the tree move, so the user stays on the edited object.
            if (!dontApplyPendingChanges && !(this.afBrowser.AFSelection is AFEventFrame))
                if (!ApplyPendingChanges())
                    e.Cancel = true;
        }

        protected object NextObjectToShow
        {
            get { return this.nextObjectToShow; }
            set { this.nextObjectToShow = value; }
        }
        /// <summary>
        /// A different selection has been made on the Browser control.  The AFSelect needs to be 
        /// overridden with the proper filters and contexts in this event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AFBrowser_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            try
            {
                // Override the AFSelect channel to SetObject because we need to be more selective than
                // request by the base library.  The base library alone does not know all the criteria that
                // should be used to control what should be in the viewer.
                object newSelection = this.afBrowser.AFSelection;
                // The viewer update is deferred. When object, context or filter differ, or a load
                // is already pending, the new target is stored for Application_Idle and any queued
                // inner selection is dropped.
                if (newSelection != this.AFViewer.AFObject || this.afBrowser.AFContext != this.AFViewer.AFContext ||
                        this.afBrowser.AFFilter != this.AFViewer.AFFilter || this.NextObjectToShow != null)
                {
                    // fromEmpty marks the first selection since the last idle load. History is
                    // therefore raised once per settled selection, not once for every intermediate
                    // tree move.
                    bool fromEmpty = this.NextObjectToShow == null;
                    this.NextObjectToShow = newSelection;
                    this.nextContextToShow = this.afBrowser.AFContext;
                    this.nextFilterToShow = this.afBrowser.AFFilter;
                    this.nextPathToShow = this.afBrowser.AFSelectedPath;
                    this.nextSelectionToShow = null;

                    this.UpdateStatusSoon();
                    if (this.plugin != null)
                    {
                        if (fromEmpty && this.NextObjectToShow != null)
                            this.plugin.RaiseHistoryAdded();
                        this.plugin.BrowserAfterSelectCalled(newSelection);
                    }
                }
            }
            catch (Exception) { }
        }

        private bool FoundObject(AFTreeNode parent, object toFind)
        {
            // Only the direct children of parent are checked, using object.Equals on each node's
            // AFObject. A null input or a node without children gives false.
            if (parent == null ||toFind == null)
                return false;
            if (parent.Nodes.Count <= 0)
                return false;

            for (int i = 0; i < parent.Nodes.Count; i++)
            {
                AFTreeNode node = parent.Nodes[i] as AFTreeNode;
                if (node != null && object.Equals(node.AFObject, toFind))
                    return true;
            }
            return false;
        }

        private void ExecuteSearch(AFSearchBase searchBase, object nextObjectToShow)
        {
            // Shows a newly created object inside a search. It runs the search once if needed,
            // adds the object, selects and expands the search node, and creates a child node if
            // the object is missing. It then selects the object and queues it as both the next
            // object and the viewer selection.
            if (searchBase != null)
            {
                try
                {
                    this.HostForm.Cursor = Cursors.WaitCursor;
                    // A search that already ran is not run again. A failing search only shows an
                    // error; the finally block still adds and selects the new object.
                    if (!searchBase.SearchExecuted)
                        searchBase.DoSearch(false, new SearchUpdatedEventArgs(this));
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(this.HostForm, null, null, ex);
                }
                finally
                {
                    searchBase.AddToSearchResults(nextObjectToShow);

                    this.afBrowser.AFSelect(searchBase, this.afBrowser.AFContext, null);
                    AFTreeNode node = this.afBrowser.SelectedNode as AFTreeNode;
                    if (node != null)
                    {
                        if (!node.IsExpanded)
                            node.Expand();
                        if (!FoundObject(node, nextObjectToShow))
                            this.afBrowser.Create(node, nextObjectToShow);
                    }

                    this.afBrowser.AFSelect(nextObjectToShow, this.afBrowser.AFContext, null);
                    this.NextObjectToShow = nextObjectToShow;
                    this.nextContextToShow = this.afBrowser.AFContext;
                    this.nextFilterToShow = this.afBrowser.AFFilter;
                    this.nextPathToShow = this.afViewer.AFSelectedPath;
                    this.nextSelectionToShow = nextObjectToShow;
                    this.UpdateStatusSoon();

                    // The cursor is set on HostForm directly here, not through the counted
                    // SetWaitCursor.
                    this.HostForm.Cursor = Cursors.Default;
                }
            }
        }

        private AFTreeNode FindFirstChildNode(AFTreeNode parent)
        {
            // Returns null when parent is null or has no children; otherwise returns the first
            // child.
            if (parent == null || parent.Nodes.Count <= 0)
                return null;
            return parent.Nodes[0] as AFTreeNode;
        }

        private void afViewer_MenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
            // Handles New Transfer and New Event Frame from the viewer's menu when the viewer
            // shows a search or a searches collection. Menu items carry their AFMenu.MenuCommand
            // value in MergeIndex, which is compared here and cast back for PerformCommand.
            try
            {
                if (e != null && e.ClickedItem != null)
                {
                    if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.NewTransfer)
                    {
                        object afobject = this.afViewer.AFSelection;
                        AFTransferSearch transferSearch = afobject as AFTransferSearch;
                        AFTransfer nextToShow = null;

                        // With a single search in view, pending edits are saved first, the command
                        // creates the object in the search's database, and ExecuteSearch adds the
                        // object to that search. Handled stops the viewer's own processing of the
                        // click.
                        if (transferSearch != null)
                        {
                            if (!ApplyPendingChanges())
                                return;

                            nextToShow = AFOperations.PerformCommand(this.HostForm, (AFMenu.MenuCommand)e.ClickedItem.MergeIndex,
                                transferSearch.Database, this.afBrowser.AFContext, this.afBrowser.AFFilter, "", false) as AFTransfer;
                            if (nextToShow != null)
                                this.ExecuteSearch(transferSearch, nextToShow);
                            e.Handled = true;
                        }
                        else if (afobject == null && this.afViewer.AFCurrentObject is AFTransferSearches)
                        {
                            if (!ApplyPendingChanges())
                                return;

                            AFTransferSearches transfers = this.afViewer.AFCurrentObject as AFTransferSearches;
                            nextToShow = AFOperations.PerformCommand(this.HostForm, (AFMenu.MenuCommand)e.ClickedItem.MergeIndex,
                                transfers.Database, this.afBrowser.AFContext, this.afBrowser.AFFilter, "", false) as AFTransfer;

                            if (nextToShow != null)
                            {
                                AFTreeNode node = this.FindFirstChildNode(this.afBrowser.SelectedNode as AFTreeNode);
                                if (node == null || !(node.AFObject is AFTransferSearch))
                                    return;

                                transferSearch = node.AFObject as AFTransferSearch;
                                this.ExecuteSearch(transferSearch, nextToShow);
                            }
                            e.Handled = true;
                        }

                        // A created object is also passed to the browser's pending-object hook.
                        if (nextToShow != null)
                            AddNewPendingObjectToBrowser(nextToShow);
                    }
                    else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.NewEventFrame)
                    {
                        // Same flow as the transfer branch, applied to event frames and event
                        // frame searches.
                        object afobject = this.afViewer.AFSelection;
                        AFEventFrame nextToShow = null;
                        AFEventFrameSearch eventFrameSearch = afobject as AFEventFrameSearch;

                        if (eventFrameSearch != null)
                        {
                            if (!ApplyPendingChanges())
                                return;

                            nextToShow = AFOperations.PerformCommand(this.HostForm, (AFMenu.MenuCommand)e.ClickedItem.MergeIndex,
                                eventFrameSearch.Database, this.afBrowser.AFContext, this.afBrowser.AFFilter, "", false) as AFEventFrame;
                            if (nextToShow != null)
                                this.ExecuteSearch(eventFrameSearch, nextToShow);
                            e.Handled = true;
                        }
                        else if (afobject == null && this.afViewer.AFCurrentObject is AFEventFrameSearches)
                        {
                            if (!ApplyPendingChanges())
                                return;

                            AFEventFrameSearches eventFrameSearches = this.afViewer.AFCurrentObject as AFEventFrameSearches;
                            nextToShow = AFOperations.PerformCommand(this.HostForm, (AFMenu.MenuCommand)e.ClickedItem.MergeIndex,
                                eventFrameSearches.Database, this.afBrowser.AFContext, this.afBrowser.AFFilter, "", false) as AFEventFrame;

                            if (nextToShow != null)
                            {
                                AFTreeNode node = this.FindFirstChildNode(this.afBrowser.SelectedNode as AFTreeNode);
                                if (node == null || !(node.AFObject is AFEventFrameSearch))
                                    return;

                                eventFrameSearch = node.AFObject as AFEventFrameSearch;
                                this.ExecuteSearch(eventFrameSearch, nextToShow);
                            }
                            e.Handled = true;
                        }

                        if (nextToShow != null)
                            AddNewPendingObjectToBrowser(nextToShow);
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, string.Empty, null, ex);
            }
        }

        private bool FindItem(int mergeIndex)
        {
            // Lists the commands whose result should be selected in the browser after they run.
            // Any command not listed returns false.
            switch ((AFMenu.MenuCommand)mergeIndex)
            {
                // -------- ADD ITEMS HERE TO BE FOUND IN BROWSER TO SHOW SELECTION -----
                case AFMenu.MenuCommand.AttributeTix:
                case AFMenu.MenuCommand.Paste:
                case AFMenu.MenuCommand.ElementTemplatesPaste:
                case AFMenu.MenuCommand.ElementsPaste:
                case AFMenu.MenuCommand.ElementsTix:
                case AFMenu.MenuCommand.EnumerationSetsPaste:
                case AFMenu.MenuCommand.EnumerationValueTix:
                case AFMenu.MenuCommand.ModelTix:
                case AFMenu.MenuCommand.ReferenceTypesPaste:
                case AFMenu.MenuCommand.TablesPaste:
                case AFMenu.MenuCommand.TableConnectionsPaste:
                case AFMenu.MenuCommand.AttributeMultipleUnitTix:
                case AFMenu.MenuCommand.AttributeTemplateMultipleUnitTix:
                    // ------------------------------------------------------------------
                    return true;
            }
            return false;
        }

        private void AFBrowser_MenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
            try
            {
                // The browser's context menu supplies the object, context, filter, path and owner
                // the command acts on.
                AFMenu menu = this.AFBrowser.ContextMenuStrip as AFMenu;
                
                if (e != null && e.ClickedItem != null)
                {
                    // Refresh only schedules a status update. Cancel drops validation and redraws
                    // the viewer without saving, leaving the page as it is.
                    if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Refresh)
                        this.UpdateStatusSoon();
                    else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Cancel)
                    {
                        // special case for cancel, just validate - cancel validation. Leave page as is.
                        this.afViewer.CancelValidation();
                        this.afViewer.Refresh();
                    }
                    else if (menu != null && this.FindItem(e.ClickedItem.MergeIndex))
                    {
                        // Listed commands run here, in read-only mode if the form is read-only. A
                        // double-click selection recorded by AFOperations overrides the result,
                        // and a list is reduced to its single item; a list of zero or several
                        // items stops here.
                        e.Handled = true;
                        object newItems = AFOperations.PerformCommand(this.HostForm, (AFMenu.MenuCommand)e.ClickedItem.MergeIndex, menu.AFObject, menu.AFContext,
                                                        menu.AFFilter, menu.AFPath, menu.AFOwner, true, this.ReadOnly || this.readOnly);
                        if (AFOperations.DoubleClickSelection != null)
                            newItems = AFOperations.DoubleClickSelection;

                        if (newItems is IAFList)
                        {
                            IAFList list = newItems as IAFList;
                            if (list == null || list.Count != 1)
                                return;
                            newItems = list[0];
                        }
                        else if (newItems is IList)
                        {
                            IList list = newItems as IList;
                            if (list == null || list.Count != 1)
                                return;
                            newItems = list[0];
                        }

                        // The single result is shown by reusing the double-click logic, which
                        // selects it in the tree or hands it to another plug-in.
                        if (newItems != null)
                        {
                            SelectionChangeEventArgs args = new SelectionChangeEventArgs(newItems);
                            this.AFViewer_ItemDoubleClick(this.afViewer, args);
                        }
                    }
                    else if (e.ClickedItem.MergeIndex != (int)AFMenu.MenuCommand.Properties && e.ClickedItem.MergeIndex != (int)AFMenu.MenuCommand.Pending && e.ClickedItem.MergeIndex != (int)AFMenu.MenuCommand.PermissionsEditor)
                    {
                        // Every other command except Properties, Pending and PermissionsEditor
                        // saves viewer edits first. A failed save marks the click handled, so the
                        // command does not run over unsaved changes.
                        if (!this.dontApplyPendingChanges)
                            if (!SavePendingChanges())
                                e.Handled = true; // bail out of the click chain because we are going to possibly loose the user's changes
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, string.Empty, null, ex);
            }
        }
        
        private void AFViewer_GotFocus(object sender, EventArgs e)
        {
            // A status refresh is scheduled only when the focus actually moves from the tree to
            // the viewer.
            if (this.focus != this.FOCUS_ON_VIEW)
            {
                this.focus = this.FOCUS_ON_VIEW;
                this.UpdateStatusSoon();
            }
        }

        private void AFViewer_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            // A template-type selection uses its InstanceType as the next filter. Otherwise the
            // viewer's current filter is kept, for the status text.
            this.selectedObject = e.SelectedObject;
            if (this.selectedObject is AFTemplateType)
            {
                AFTemplateType templatetype = selectedObject as AFTemplateType;
                if (templatetype != null)
                    this.nextFilterToShow = templatetype.InstanceType;
            }
            else
            {
                AFViewControl viewer = sender as AFViewControl;
                if (viewer != null)
                    this.nextFilterToShow = viewer.AFFilter;
            }
            this.UpdateStatusSoon();
        }

        private void AFViewer_PageChange(object sender, PageChangeEventArgs e)
        {
            // On the Assets explorer host, an attributes or attribute-templates page brings up a
            // palette: the tag search palette unless the data reference palette was the last one
            // loaded, and otherwise the data reference palette. A palette is activated only when
            // it is not already the last one loaded. An elements page activates the element
            // template palette.
            this.selectedObject = e.AFObject;
            if (this.plugin != null && this.plugin.HostPlugIn is AssetsExplorerPlugIn)
            {
                if (e.AFObject is AFAttributes || e.AFObject is AFAttributeTemplates)
                {
                    AFPalettePlugIn palette = null;
                    IPaletteInfo pinfo = this.HostForm as IPaletteInfo;
                    if(pinfo != null && !object.Equals(pinfo.LastPalettePlugInLoaded,((AssetsExplorerPlugIn)this.plugin.HostPlugIn).DataReferencePalette))
                        palette = ((AssetsExplorerPlugIn)this.plugin.HostPlugIn).TagSearchPalette;
                    else
                        palette = ((AssetsExplorerPlugIn)this.plugin.HostPlugIn).DataReferencePalette;

                    if(palette != null && !object.Equals(pinfo.LastPalettePlugInLoaded,palette))
                        palette.Activate();
                }
                else if (e.AFObject is AFElements)
                    ((AssetsExplorerPlugIn)this.plugin.HostPlugIn).ElementTemplatePalette.Activate();
            }
            this.UpdateStatusSoon();
        }

        private void AFViewer_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            // Identities listed first open a properties dialog without switching plug-ins. Hidden
            // attributes, attribute templates and ports select their owner and queue the item for
            // the viewer; enumeration values select their set. Search objects open a configuration
            // command, and other objects are selected here or passed to the host.
            AFIdentity identity = AFIdentity.Unknown;
            AFObject afobject = e.SelectedObject as AFObject;
            if (afobject != null)
                identity = afobject.Identity;
            switch (identity)
            {
                case AFIdentity.Case:
                case AFIdentity.Checkout:
                case AFIdentity.DataSecurity:
                case AFIdentity.Permissions:
                case AFIdentity.Layer:
                case AFIdentity.PIPoint:
                case AFIdentity.PlugIn:
                case AFIdentity.RelevantUser:
                case AFIdentity.UOM:
                case AFIdentity.Version:
                case AFIdentity.VersionPoint:
                    // we do not want to activate another plugin if it's one of these
                    AFOperations.ShowProperties(this.HostForm, e.SelectedObject, this.afViewer.AFContext, this.afViewer.AFPath, this.afViewer.AFFilter, false, AFIdentity.Unknown);
                    break;
                default:
                    if (!this.afBrowser.ShowAttributes && identity == AFIdentity.Attribute)
                    {
                        AFAttribute attribute = e.SelectedObject as AFAttribute;
                        // AFBrowser_AfterSelect clears nextSelectionToShow, so the attribute is
                        // queued after the tree selection changes. Application_Idle then loads the
                        // element first and selects the attribute second.
                        this.afBrowser.AFSelect(attribute.Element, this.afViewer.AFContext, this.afViewer.AFPath);
                        this.nextSelectionToShow = attribute;
                        this.UpdateStatusSoon();
                    }
                    else if (!this.afBrowser.ShowAttributes && identity == AFIdentity.AttributeTemplate)
                    {
                        AFAttributeTemplate attributeTemplate = e.SelectedObject as AFAttributeTemplate;
                        this.afBrowser.AFSelect(attributeTemplate.ElementTemplate, this.afViewer.AFContext, this.afViewer.AFPath);
                        this.nextSelectionToShow = attributeTemplate;
                        this.UpdateStatusSoon();
                    }
                    else if (identity == AFIdentity.EnumerationValue)
                    {
                        AFEnumerationValue value = e.SelectedObject as AFEnumerationValue;
                        // The enumeration set is selected without a context or path, and the value
                        // is queued for the viewer.
                        this.afBrowser.AFSelect(value.EnumerationSet, null, null);
                        this.nextSelectionToShow = value;
                        this.UpdateStatusSoon();
                    }
                    else if (!this.afBrowser.ShowPorts && identity == AFIdentity.Port)
                    {
                        AFPort port = e.SelectedObject as AFPort;
                        // A port on an element selects the element; otherwise its element template
                        // is selected. The port is queued either way.
                        if (port.Element != null)
                            this.afBrowser.AFSelect(port.Element, this.afViewer.AFContext, null);
                        else if (port.ElementTemplate != null)
                            this.afBrowser.AFSelect(port.ElementTemplate, this.afViewer.AFContext, null);
                        this.nextSelectionToShow = port;
                        this.UpdateStatusSoon();
                    }
                    else
                    {
                        try
                        {
                            if (e.SelectedObject is AFSearchBase)
                            {                            
                                // The false call in finally balances this request in the
                                // wait-cursor count.
                                this.SetWaitCursor(this.HostForm, true);
                                AFOperations.PerformCommand(this.HostForm, AFMenu.MenuCommand.ElementsOpenConfigForReferenceList, e.SelectedObject, this.afViewer.AFContext, null);
                            }
                            else if (e.SelectedObject != null)
                            {
                                // The host decides whether this plug-in can show the object. If it
                                // cannot, ActivateObject passes the object on.
                                if (this.plugin.HostPlugIn.PlugInSupportsObject(this.plugin, e.SelectedObject))
                                {
                                    this.SetWaitCursor(this.HostForm, true);
                                    this.afBrowser.AFSelect(e.SelectedObject, this.afViewer.AFContext, this.afViewer.AFPath);
                                    this.UpdateStatusSoon();
                                }
                                else
                                    this.plugin.HostPlugIn.ActivateObject(e.SelectedObject);
                            }
                        }
                        finally
                        {
                            this.SetWaitCursor(this.HostForm, false);
                        }
                    }
                    break;
            }
        }

        private void AFViewer_DirtyChange(object sender, EventArgs e)
        {
            try
            {
                // A change in dirty state only schedules a status refresh.
                this.UpdateStatusSoon();
            }
            catch{ }
        }

        private void btnNewElement_Click(object sender, EventArgs e)
        {
            try
            {
                // Saves first. New Element goes to the viewer when the viewer has focus and shows
                // elements, and to the tree otherwise. Focus then ends on the viewer either way.
                if (!ApplyPendingChanges())
                    return;

                object afobject = this.SelectedObject;
                if (this.focus != this.FOCUS_ON_TREE && (afobject is AFElement || afobject is AFElements))
                {
                    this.afViewer.Focus();
                    this.afViewer.MenuSelect(AFMenu.MenuCommand.NewElement);
                }
                else
                {
                    this.afBrowser.Focus();
                    this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewElement);
                }
                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewElement, true), null, ex);
            }
        }

        private void btnNewModel_Click(object sender, EventArgs e)
        {
            try
            {
                // Same as New Element but without the focus test, so an element selection always
                // sends New Model to the viewer.
                if (!ApplyPendingChanges())
                    return;

                object afobject = this.SelectedObject;
                if (afobject is AFElement || afobject is AFElements)
                {
                    this.afViewer.Focus();
                    this.afViewer.MenuSelect(AFMenu.MenuCommand.NewModel);
                }
                else
                {
                    this.afBrowser.Focus();
                    this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewModel);
                }
                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewModel, true), null, ex);
            }
        }

        private void btnNewLibrary_ButtonClick(object sender, EventArgs e)
        {
            // PerformClick raises the active drop-down item's Click handler. With no active item,
            // clicking the split button does nothing.
            if (this.newButtonActive != null)
                this.newButtonActive.PerformClick();
        }

        private void btnNewCategory_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ApplyPendingChanges())
                    return;

                // Uses the category menu of the pane that already shows categories. Otherwise it
                // picks the database category collection from the selected object's type,
                // defaulting to element categories.
                if (this.AFBrowser.AFSelection is AFCategoriesCollection && this.AFViewer.AFSelection is AFCategories)
                {
                    this.afViewer.Focus();
                    this.afViewer.MenuSelect(AFMenu.MenuCommand.NewCategory);
                }
                else if (this.AFBrowser.AFSelection is AFCategories)
                {
                    this.afBrowser.Focus();
                    this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewCategory);
                }
                else if (this.plugin.Database != null)
                {
                    AFDatabase database = this.plugin.Database;
                    object selected = this.SelectedObject;

                    // The attribute checks after the first two read the selectedObject field
                    // directly, without the viewer and tree fallbacks of SelectedObject.
                    if (selected is AFAnalysis || selected is AFNamedCollectionList<AFAnalysis>)
                        AFOperations.NewCategory(this.HostForm, database.AnalysisCategories, true);
                    else if (selected is AFReferenceType || selected is AFReferenceTypes || selected is AFNamedCollectionList<AFReferenceType>)
                        AFOperations.NewCategory(this.HostForm, database.ReferenceTypeCategories, true);
                    else if (selected is AFTable || selected is AFTables || selected is AFNamedCollectionList<AFTable>)
                        AFOperations.NewCategory(this.HostForm, database.TableCategories, true);
                    else if (selected is AFAttributeTemplate || selected is AFAttributeTemplates || this.selectedObject is AFAttribute
                                || this.selectedObject is AFAttribute || this.selectedObject is AFNamedCollectionList<AFAttributeTemplate>
                                || this.selectedObject is AFAttributeList || this.selectedObject is AFNamedCollectionList<AFAttribute>)
                        AFOperations.NewCategory(this.HostForm, database.AttributeCategories, true);
                    else
                        AFOperations.NewCategory(this.HostForm, database.ElementCategories, true);
                }
                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewCategory, true), null, ex);
            }
        }

        private void btnNewElementTemplate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ApplyPendingChanges())
                    return;

                // When Template is the active library item, or the database is selected, the
                // tree's command runs, picking analysis templates when the tree shows them.
                // Otherwise the object is created directly in the database's analysis or element
                // templates.
                if ((this.newButtonActive == tsItemNewTemplate) || this.AFBrowser.AFSelection is AFDatabase)
                {
                    this.afBrowser.Focus();
                    if (this.afBrowser.AFSelection is AFAnalysisTemplates || this.afBrowser.AFSelection is AFAnalysisTemplate || this.afBrowser.AFSelection is AFNamedCollectionList<AFAnalysisTemplate>)
                        this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewAnalysisTemplate);
                    else
                        this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewElementTemplate);
                }
                else if (this.AFBrowser.AFSelection is AFAnalysisTemplates || this.afBrowser.AFSelection is AFAnalysisTemplate)
                {
                    AFOperations.NewAnalysisTemplate(this.HostForm, plugin.Database.AnalysisTemplates, null, true);
                }
                else
                    AFOperations.NewElementTemplate(this.HostForm, plugin.Database.ElementTemplates, null, null, true);

                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewElementTemplate, true), null, ex);
            }
        }

        private void btnNewEnumerationSet_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ApplyPendingChanges())
                    return;

                // The tree command runs when Enumeration Set is the active library item or the
                // database is selected. Otherwise the set is created directly in the database's
                // EnumerationSets.
                if ((this.newButtonActive == tsItemNewEnumerationSet) || this.AFBrowser.AFSelection is AFDatabase)
                {
                    this.afBrowser.Focus();
                    this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewEnumerationSet);
                }
                else
                    AFOperations.NewEnumerationSet(this.HostForm, plugin.Database.EnumerationSets, null, true);
                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewEnumerationSet, true), null, ex);
            }
        }
        
        private void btnNewReferenceType_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ApplyPendingChanges())
                    return;

                // The tree command runs when Reference Type is the active library item or the
                // database is selected. Otherwise the type is created directly in the database's
                // ReferenceTypes.
                if ((this.newButtonActive == tsItemNewReferenceType) || this.AFBrowser.AFSelection is AFDatabase)
                {
                    this.afBrowser.Focus();
                    this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewReferenceType);
                }
                else
                    AFOperations.NewReferenceType (this.HostForm, plugin.Database.ReferenceTypes, null, null, null, true);
                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewReferenceType, true), null, ex);
            }
        }

        private void btnNewTable_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ApplyPendingChanges())
                    return;

                // The tree command runs when Table is the active library item or the database is
                // selected. Otherwise the table is created directly in the database's Tables.
                if ((this.newButtonActive == tsItemNewTable) || this.AFBrowser.AFSelection is AFDatabase)
                {
                    this.afBrowser.Focus();
                    this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewTable);
                }
                else
                    AFOperations.NewTable(this.HostForm, plugin.Database.Tables, null, true);
                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewTable, true), null, ex);
            }
        }

        private void btnNewTableConnection_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ApplyPendingChanges())
                    return;

                // Table connections need PI System support. If the selected object's PI System, or
                // the plug-in database's PI System on the direct path, lacks the feature, the
                // click ends without a message.
                if ((this.newButtonActive == tsItemNewTableConnection) || this.AFBrowser.AFSelection is AFDatabase)
                {
                    if ((this.AFBrowser.AFSelection is AFObject))
                    {
                        if (((this.AFBrowser.AFSelection is AFObject) && (this.AFBrowser.AFSelection as AFObject).PISystem != null) && (!(AFHelper.SupportsFeature((this.AFBrowser.AFSelection as AFObject).PISystem, PISystemFeatures.TableConnections))))
                            return;
                    }

                    this.afBrowser.Focus();
                    this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewTableConnection);
                }
                else
                {
                    if (!AFHelper.SupportsFeature(plugin.Database.PISystem, PISystemFeatures.TableConnections))
                        return;

                    AFOperations.NewTableConnection(this.HostForm, plugin.Database.TableConnections, null, true);
                }
                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewTableConnection, true), null, ex);
            }
        }

        private void btnNewTransfer_Click(object sender, EventArgs e)
        {
            try
            {
                // Transfers and event frames are always created through the tree's menu command,
                // after pending edits are saved.
                if (!ApplyPendingChanges())
                    return;

                this.afBrowser.Focus();
                this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewTransfer);
                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewTransfer, true), null, ex);
            }
        }
        private void btnNewEventFrame_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ApplyPendingChanges())
                    return;

                this.afBrowser.Focus();
                this.afBrowser.MenuSelect(AFMenu.MenuCommand.NewEventFrame);
                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewEventFrame, true), null, ex);
            }
        }

        private void btnNewThing_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Runs on the viewer whichever command UpdateNewThingButton last set.
                if (!ApplyPendingChanges())
                    return;

                this.afViewer.MenuSelect(this.newButtonThingCommand);
                this.afViewer.Focus();
                this.UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, null, null, ex);
            }
        }

        private void menuItemImport_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Import and export act on the whole plug-in database. The ReadOnly setter
                // disables Import in read-only mode.
                if (!ApplyPendingChanges())
                    return;

                this.SetWaitCursor(this.HostForm, true);
                AFOperations.Import(this.HostForm, this.plugin.Database, null);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, this.menuItemImport.Text.Replace("&", ""), null, ex);
            }
            finally
            {
                this.SetWaitCursor(this.HostForm, false);
            }
        }

        private void menuItemExport_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (!ApplyPendingChanges())
                    return;

                this.SetWaitCursor(this.HostForm, true);
                AFOperations.Export(this.HostForm, this.plugin.Database, null);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, this.menuItemExport.Text.Replace("&", ""), null, ex);
            }
            finally
            {
                this.SetWaitCursor(this.HostForm, false);
            }

        }

        protected SearchOptions SearchOptions
        {
            // A new instance is built on every read from the search field, the text option read
            // back from the control, the include-children flag and the user's maximum query count.
            get { return new SearchOptions(this.mAFSearchField, this.AFUITextSearchOption,
                 this.IncludeChildrenChecked,
                OSIsoft.AF.UI.UserSettings.MaximumQueryCount); }
        }

        internal void SetSearchFocus()
        {
            try
            {
                // Shows the host's standard tool strip if it is hidden, before focusing the search
                // box.
                if (!this.plugin.HostPlugIn.StandardToolStrip.Visible)
                    this.plugin.HostPlugIn.StandardToolStrip.Visible = true;
                this.txtSearch.FocusAndShowTooltip();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, null, null, ex);
            }
        }

        private void TextSearch()
        {
            // Saves pending edits, then sends the typed text to the search that matches the
            // plug-in's kind. The Library and Transfers plug-ins choose by SearchIdentity, falling
            // back to element templates and event frames.
            if (!ApplyPendingChanges())
                return;

            if (this.plugin is ElementNavigatorPlugIn)
            {
                (this.plugin as ElementNavigatorPlugIn).ElementTextSearch(this.txtSearch.AFSimpleSearchInputCtrl.Text, this.SearchOptions);
            }
            else if (this.plugin is LibraryNavigatorPlugIn)
            {
                LibraryNavigatorPlugIn navigator = (this.plugin as LibraryNavigatorPlugIn);
                if (navigator.SearchIdentity == AFIdentity.EnumerationSet)
                    navigator.EnumerationTextSearch(this.txtSearch.AFSimpleSearchInputCtrl.Text, this.SearchOptions);
                else if (navigator.SearchIdentity == AFIdentity.Table)
                    navigator.TableTextSearch(this.txtSearch.AFSimpleSearchInputCtrl.Text, this.SearchOptions);
                else if (navigator.SearchIdentity == AFIdentity.TableConnection)
                    navigator.TableConnectionTextSearch(this.txtSearch.AFSimpleSearchInputCtrl.Text, this.SearchOptions);
                else if (navigator.SearchIdentity == AFIdentity.AnalysisTemplate)
                    navigator.AnalysisTemplateTextSearch(this.txtSearch.AFSimpleSearchInputCtrl.Text, this.SearchOptions);
                else
                    navigator.ElementTemplateTextSearch(this.txtSearch.AFSimpleSearchInputCtrl.Text, this.SearchOptions);   
            }
            else if (this.plugin is ModelingNavigatorPlugIn)
            {
                (this.plugin as ModelingNavigatorPlugIn).ModelTextSearch(this.txtSearch.AFSimpleSearchInputCtrl.Text, this.SearchOptions);
            }
            else if (this.plugin is TransfersNavigatorPlugIn)
            {
                TransfersNavigatorPlugIn navigator = (this.plugin as TransfersNavigatorPlugIn);
                if (navigator.SearchIdentity == AFIdentity.Transfer)
                    navigator.TransferTextSearch(this.txtSearch.AFSimpleSearchInputCtrl.Text, this.SearchOptions);
                else
                    navigator.EventFrameTextSearch(this.txtSearch.AFSimpleSearchInputCtrl.Text, this.SearchOptions);
            }
        }

        private void AFSetObject(object afobject, object afcontext, string afpath, object affilter)
        {
            if (this.afViewer == null)
                return;

            // After the viewer takes the object, the host adds the toolbar buttons for the page
            // now shown.
            this.afViewer.AFSetObject(afobject, afcontext, afpath, affilter);
            AFExplorerPlugIn host = (this.plugin != null) ? this.plugin.HostPlugIn : null;
            if (host != null)
                host.IncludePageAdditionToolBarButtons(afViewer);
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            // A disposed form does nothing, even if the handler is still attached.
            if (this.IsDisposed)
                return;

            try
            {
                if (this.plugin != null && this.plugin.IsActive)
                {
                    if (this.NextObjectToShow != null)
                    {
                        // A pending tree selection is loaded into the viewer. The viewer's old
                        // reported selection is cleared, and the next* values are read and
                        // nextObjectToShow cleared before AFSetObject, so a selection queued
                        // during the load stays for the next pass.
                        this.selectedObject = null;
                        object newSelection = this.NextObjectToShow;
                        object nextContext = this.nextContextToShow;
                        object nextFilter = this.nextFilterToShow;
                        string nextPath = this.nextPathToShow;
                        this.NextObjectToShow = null;
                        this.AFSetObject(newSelection, nextContext, nextPath, nextFilter);
                        // When the setObject is called it re-shows the current screen, so make sure not to change focus.
                        if (this.ContainsFocus && !this.afViewer.ContainsFocus && !this.afBrowser.ContainsFocus)
                            this.afViewer.Focus();
                        // The library button is retargeted only when one is active. The transfer
                        // and event-frame buttons update on every load.
                        if (this.newButtonActive != null)
                            this.UpdateLibraryNewButton(newSelection);
                        this.UpdateEventFrameAndTransferButtons(newSelection);
                    }

                    // Applied after the object load, so the inner selection refers to the new
                    // page.
                    if (this.nextSelectionToShow != null)
                    {
                        object nextSelection = this.nextSelectionToShow;
                        this.nextSelectionToShow = null;
                        this.afViewer.AFSelection = nextSelection;
                    }

                    // The status is refreshed when an AF operation happened after the last
                    // refresh. If the tree has nothing selected but the viewer still shows an
                    // object, the viewer is cleared first.
                    if (AFOperations.LastOperation > this.statusBarUpdate)
                    {
                        if (this.afBrowser.SelectedNode == null && this.afViewer.AFObject != null)
                            this.AFSetObject(null, null, null, null);

                        this.UpdateStatus();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure on an idle pass is shown in the status strip instead of an error
                // dialog.
                this.plugin.HostPlugIn.StatusStripText = ex.Message;
            }
        }

        #endregion Events

        private void SetMaximumQuerySize_Click(object sender, EventArgs e)
        {
            AFOperations.SetMaximumQuerySize(null);
        }
        protected string GetSearchID()
        {
            // For example, an Element plug-in with an empty SearchRegistryName gives
            // "SearchPreferences\ElementNavigatorPlugIn". A plug-in of another type with no
            // override returns null, and no preferences are read or saved.
            string searchRegistryName = null;
            if (!string.IsNullOrEmpty(this.SearchRegistryName))
                searchRegistryName = this.SearchRegistryName;
            if (searchRegistryName == null)
            {
                if (this.plugin is ElementNavigatorPlugIn)
                    searchRegistryName = "ElementNavigatorPlugIn";
                else if (this.plugin is LibraryNavigatorPlugIn)
                    searchRegistryName = "LibraryNavigatorPlugIn";
                else if (this.plugin is ModelingNavigatorPlugIn)
                    searchRegistryName = "ModelingNavigatorPlugIn";
                else if (this.plugin is TransfersNavigatorPlugIn)
                    searchRegistryName = "TransfersNavigatorPlugIn";
            }
            if (!string.IsNullOrEmpty(searchRegistryName))
                searchRegistryName = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", ksSearchPreferences, searchRegistryName);
            return searchRegistryName;
        }

        protected void GetSearchPreferences()
        {
            try
            {
                // Reads the three preferences. Missing values fall back to the control's current
                // option, include-children true, and the current search field. With no ID, or on
                // error, nothing changes.
                string id = this.GetSearchID();
                if (!string.IsNullOrEmpty(id))
                {
                    this.txtSearch.AFSimpleSearchInputCtrl.AFUITextSearchOption = (AFUITextSearchOption)OSIsoft.AF.UI.UserSettings.GetInt(id, ksAFTextSearchOption, (int)this.txtSearch.AFSimpleSearchInputCtrl.AFUITextSearchOption);
                    this.txtSearch.AFSimpleSearchInputCtrl.IncludeChildrenChecked = OSIsoft.AF.UI.UserSettings.GetBool(id, ksIncludeChildren, true);
                    this.AFSearchField = (AFSearchField)OSIsoft.AF.UI.UserSettings.GetInt(id, ksAFSearchField, (int)this.AFSearchField);
                }
            }
            catch (Exception) { }
        }

        protected void SaveSearchPreferences()
        {
            try
            {
                // Writes the control's text option and include-children flag, plus the form's
                // search field, under the same ID. Errors are ignored.
                string id = this.GetSearchID();
                if (!string.IsNullOrEmpty(id))
                {
                    OSIsoft.AF.UI.UserSettings.SaveInt(id, ksAFTextSearchOption, (int)this.txtSearch.AFSimpleSearchInputCtrl.AFUITextSearchOption);
                    OSIsoft.AF.UI.UserSettings.SaveBool(id, ksIncludeChildren, this.txtSearch.AFSimpleSearchInputCtrl.IncludeChildrenChecked);
                    OSIsoft.AF.UI.UserSettings.SaveInt(id, ksAFSearchField, (int)this.AFSearchField);
                }
            }
            catch (Exception) { }
        }

        protected bool IgnoreCheckChange
        {
            get { return this.mIgnoreCheckChange; }
            set { this.mIgnoreCheckChange = value; }
        }
        protected OSIsoft.AF.AFSearchField AFSearchField
        {
            get { return this.mAFSearchField; }
            set { this.mAFSearchField = value; } 
        }

        protected AFUITextSearchOption AFUITextSearchOption
        {
            get
            {
                // The getter re-reads the option from the search control and caches it. The setter
                // writes the new value through SetTextSearchOption.
                this.mAFTextSearchOption = this.GetTextSearchOption();
                return this.mAFTextSearchOption;
            }

            set
            {
                this.mAFTextSearchOption = value;
                SetTextSearchOption(this.mAFTextSearchOption);
            }
        }

        protected bool AddIncludeChildrenToMenu
        {
            get { return txtSearch.AFSimpleSearchInputCtrl.AddIncludeChildrenToMenu; }
            set { txtSearch.AFSimpleSearchInputCtrl.AddIncludeChildrenToMenu = value; }
        }

        protected bool IncludeChildrenChecked
        {
            get { return txtSearch.AFSimpleSearchInputCtrl.IncludeChildrenChecked; }

            set
            {
                try
                {
                    // IgnoreCheckChange is true only while the value is written, and finally
                    // resets it even if the write throws.
                    this.IgnoreCheckChange = true;
                    this.txtSearch.AFSimpleSearchInputCtrl.IncludeChildrenChecked = value;
                }
                catch (Exception) { }
                finally
                {
                    this.IgnoreCheckChange = false;
                }
            }
        }
        
        protected AFUITextSearchOption GetTextSearchOption()
        {
            return this.txtSearch.AFSimpleSearchInputCtrl.AFUITextSearchOption;
        }

        protected void SetTextSearchOption(AFUITextSearchOption searchOption)
        {
            try
            {
                // Same guard as the IncludeChildrenChecked setter; errors from the control are
                // ignored.
                this.IgnoreCheckChange = true;
                this.txtSearch.AFSimpleSearchInputCtrl.AFUITextSearchOption = searchOption;
            }
            catch (Exception) { }
            finally
            {
                this.IgnoreCheckChange = false;
            }
        }
        
        protected AFSearchField GetTextSearchField()
        {
            // Always returns AFSearchField.Name, whatever mAFSearchField holds.
            return AFSearchField.Name;
        }

        private HybridDictionary CursorList
        {
            get
            {
                // Created on first read.
                if (this.mCursorList == null)
                    this.mCursorList = new HybridDictionary();
                return this.mCursorList;
            }
            set
            {
                this.mCursorList = value;
            }
        }

        protected virtual void SetWaitCursor(IWin32Window window, bool bShowWaitCursor)
        {
            // Resolves the window handle to a WinForms control. A handle that belongs to no
            // control in this process gives null and is ignored.
            if (window == null)
                return;

            Control c = null;
            try
            {
                c = Control.FromHandle(window.Handle);
                if (c != null)
                    this.SetWaitCursor(c, bShowWaitCursor);
            }
            catch (Exception) { }
        }

        protected virtual void SetWaitCursor(Control control, bool bShowWaitCursor)
        {
            try
            {
                // Calls from another thread are marshalled to the UI thread with Invoke. Requests
                // nest per control: two true calls give a count of 2, the first false lowers it to
                // 1 and keeps the wait cursor, and the second removes the entry and restores the
                // default. A false call for an unknown control just restores the default.
                if (this.InvokeRequired)
                {
                    SetWaitCursorDelegate d = new SetWaitCursorDelegate(this.SetWaitCursor);
                    this.Invoke(d, new object[] { control, bShowWaitCursor });
                }
                else if (control != null)
                {
                    if (bShowWaitCursor)
                    {
                        control.Cursor = Cursors.WaitCursor;
                        if (this.CursorList.Contains(control))
                        {
                            int count = (int)this.CursorList[control];
                            ++count;
                            this.CursorList[control] = count;
                        }
                        else
                            this.CursorList[control] = 1;
                    }
                    else
                    {
                        if (this.CursorList.Contains(control))
                        {
                            int count = (int)this.CursorList[control];
                            --count;
                            if (count > 0)
                            {
                                this.CursorList[control] = count;
                                return ;
                            }
                            this.CursorList.Remove(control);
                        }
                        control.Cursor = Cursors.Default;
                    }
                }
            }
            catch (Exception) { }
        }

        internal void SetTextCue(string textCue)
        {
            if (textCue == null)
                textCue = string.Empty;
            // A null cue becomes an empty string.
            this.txtSearch.TextCue = textCue;
        }

        internal void SetSearchEventFrame(bool set)
        {
            // A false argument leaves the cue unchanged. Otherwise the cue names event frames or
            // root event frames, following the include-children setting.
            if (set)
            {
                if (this.IncludeChildrenChecked)
                    this.SetTextCue(Properties.Resources.LABEL_SearchEventFrames);
                else
                    this.SetTextCue(Properties.Resources.LABEL_SearchRootEventFrames);
            }
        }

        internal void SetSearchTransfer(bool set)
        {
            // A false argument leaves the cue unchanged.
            if (set)
                this.SetTextCue(Properties.Resources.LABEL_SearchTransfers);
        }

        #region TagSearch
        /// <summary>
        /// The Tag search
        /// </summary>
        internal static List<PIPoint> TagSearch(IWin32Window window, AFDatabase database, out PIPointCriteria piPointCriteria)
        {
            // Returns the points found, or null. Through piPointCriteria it returns the criteria
            // that were used.
            List<PIPoint> pointsFound = null;
            piPointCriteria = null;

            try
            {
                // The first call in the process restores the last saved criteria. Later calls
                // reuse the cached criteria.
                if (AssetsDesignerForm.mAFTagSearchCriteria == null)
                {
                     AssetsDesignerForm.mAFTagSearchCriteria = new PIPointCriteria(database);
                    ((AFBaseSearchCriteria)AssetsDesignerForm.mAFTagSearchCriteria).RestoreCriteria(kTagSearchName);
                }

                // The dialog works on a clone pointed at the given database, so a search that
                // returns null leaves the cached criteria unchanged.
                piPointCriteria = AssetsDesignerForm.mAFTagSearchCriteria.Clone();
                ((AFBaseSearchCriteria)piPointCriteria).Database = database;

                // Build a point search using the PIPointsDialog + AFTagSearchCriteraForm
                List<PIPoint> points = AFOperations.FindPIPoints(window, null, true, false, true, piPointCriteria);

                // Only a non-null result replaces and saves the cached criteria, so the next
                // search starts from this one.
                if (points != null)
                {
                    pointsFound = new List<PIPoint>(points);

                    AssetsDesignerForm.mAFTagSearchCriteria = piPointCriteria;

                    if (AssetsDesignerForm.mAFTagSearchCriteria != null)
                        ((AFBaseSearchCriteria)AssetsDesignerForm.mAFTagSearchCriteria).SaveCriteria(kTagSearchName);
                    piPointCriteria = AssetsDesignerForm.mAFTagSearchCriteria;
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }

            return pointsFound;
        }
        /// <summary>
        /// Performs full PIPoint search an displays the results into the Browser pane
        /// </summary>
        private void GetTagSearchResults()
        {
            // The wait cursor covers only the dialog search. The tree nodes are built afterwards.
            PIPointCriteria crit = null;
            IList searchresults = null;
            try
            {
                this.SetWaitCursor(this.HostForm, true);
                searchresults = AssetsDesignerForm.TagSearch(this.HostForm, this.plugin.Database, out crit);
            }
            finally
            {
                this.SetWaitCursor(this.HostForm, false);
            }
            if (searchresults != null)
            {
                // Wraps the criteria in a point search. If that search lists no points, a message
                // is shown. Otherwise the search is named, added under the PI point searches
                // folder, and shown as a new, selected, expanded tree node.
                AFSearchBase base2 = new PIPointSearch(crit, true);
                if (base2.BaseSearchCriteria != null)
                {
                    crit = base2.BaseSearchCriteria as PIPointCriteria;
                    if (crit.PIPoints == null)
                    {
                        MessageBox.Show(Properties.Resources.MSG_NoPIPointsFound, Properties.Resources.TITLE_FindPIPoints);
                    }
                    else
                    {
                        base2.Name = Properties.Resources.LABEL_TagSearchResults;
                        base2.Text = Properties.Resources.LABEL_TagSearchResults;
                        AFTreeNode node = this.GetNode(Properties.Resources.TITLE_PIPointSearches, base2);
                        AFTreeNode node2 = this.AFBrowser.Create(node, base2) as AFTreeNode;
                        if (node2 != null)
                        {
                            this.AFBrowser.SelectedNode = node2;
                            node2.Expand();
                        }
                    }
                }
            }
        }

        private AFTreeNode GetNode(string name, AFSearchBase searchBase)
        {
            // Looks only at top-level tree nodes whose object is an AFBaseSearches named exactly
            // name under the current culture. On a match, the search gets a numbered name from
            // FMT_SearchName and FindNextSearchTextNumber, takes it as its text unless
            // UseNameForText is set, and is added. Returns the node, or null.
            if (string.IsNullOrEmpty(name))
                return null;

            AFTreeNode result = null;
            for (int i = 0; i < this.AFBrowser.Nodes.Count; i++)
            {
                AFTreeNode node = this.AFBrowser.Nodes[i] as AFTreeNode;
                if (node != null)
                {
                    if (node.AFObject is AFBaseSearches)
                    {
                        AFBaseSearches searches = node.AFObject as AFBaseSearches;
                        if (searches != null)
                        {
                            if (String.Equals(name, searches.Name, StringComparison.CurrentCulture))
                            {

                                if (searchBase != null)
                                {
                                    searchBase.Name = String.Format(Properties.Resources.FMT_SearchName,
                                    searchBase.Text, ElementNavigatorPlugIn.FindNextSearchTextNumber(node, searchBase.Text));
                                    if (!searchBase.UseNameForText)
                                        searchBase.Text = searchBase.Name;
                                    searches.Add(searchBase, false);
                                }

                                result = node;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        public void SetAFFilter(AFTreeNode node, object filter)
        {
            if (node == null)
                return;

            try
            {
                // Same reflection pattern as AddNewPendingObjectToBrowser: one object parameter,
                // public or not, instance or static. A missing method or a throw leaves the node
                // unchanged.
                Type[] argTypes = new Type[] { typeof(object) };
                MethodInfo method = node.GetType().GetMethod(kSetAFFilterMethod, BindingFlags.Instance | BindingFlags.Static
                    | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.ExactBinding, null, argTypes, null);
                if (method != null)
                {
                    object[] args = new object[] { filter };
                    method.Invoke(node, args);
                }
            }
            catch (Exception) { }
        }
        #endregion TagSearch
        private void menuItemAdvancedAttributeSearch_Click(object sender, EventArgs e)
        {
            try
            {
                this.SetWaitCursor(this.HostForm, true);
                // Only the Element plug-in acts. Exceptions are not caught here, but finally still
                // resets the cursor.
                if (this.plugin is ElementNavigatorPlugIn)
                    (this.plugin as ElementNavigatorPlugIn).GetElementAttributeResults();
            }
            finally
            {
                this.SetWaitCursor(this.HostForm, false);
            }
        }

        private void menuItemEventFrameAttributeSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // SearchForAttributes(true) searches event-frame attributes and false searches
                // transfer attributes, in the Transfers plug-in only.
                this.SetWaitCursor(this.HostForm, true);
                if (this.plugin is TransfersNavigatorPlugIn)
                    (this.plugin as TransfersNavigatorPlugIn).SearchForAttributes(true);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, this.menuItemEventFrameAttributeSearch.Text.Replace("&", ""), null, ex);
            }
            finally
            {
                this.SetWaitCursor(this.HostForm, false);
            }

        }

        private void menuItemTransferAttributeSearch_Click(object sender, EventArgs e)
        {
            try
            {
                this.SetWaitCursor(this.HostForm, true);
                if (this.plugin is TransfersNavigatorPlugIn)
                    (this.plugin as TransfersNavigatorPlugIn).SearchForAttributes(false);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, this.menuItemTransferAttributeSearch.Text.Replace("&", ""), null, ex);
            }
            finally
            {
                this.SetWaitCursor(this.HostForm, false);
            }
        }

        private void menuItemTagSearch_Click(object sender, EventArgs e)
        {
            // The wait cursor and error display are handled inside GetTagSearchResults and
            // TagSearch.
            GetTagSearchResults();
        }

        private void menuItemEventFrameSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // AdvancedSearch(true) searches event frames and false searches transfers, in the
                // Transfers plug-in only.
                this.SetWaitCursor(this.HostForm, true);
                if (this.plugin is TransfersNavigatorPlugIn)
                    (this.plugin as TransfersNavigatorPlugIn).AdvancedSearch(true);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, this.menuItemEventFrameSearch.Text.Replace("&", ""), null, ex);
            }
            finally
            {
                this.SetWaitCursor(this.HostForm, false);
            }

        }

        private void menuItemTransferSearch_Click(object sender, EventArgs e)
        {
            try
            {
                this.SetWaitCursor(this.HostForm, true);
                if (this.plugin is TransfersNavigatorPlugIn)
                    (this.plugin as TransfersNavigatorPlugIn).AdvancedSearch(false);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this.HostForm, this.menuItemTransferSearch.Text.Replace("&", ""), null, ex);
            }
            finally
            {
                this.SetWaitCursor(this.HostForm, false);
            }
        }

        private void menuItemElementSearch_Click(object sender, EventArgs e)
        {
            // Unlike the other search items, this one saves pending edits first and shows no wait
            // cursor. Outside the Element plug-in it does nothing.
            if (this.plugin is ElementNavigatorPlugIn)
            {
                if (!ApplyPendingChanges())
                    return;

                (this.plugin as ElementNavigatorPlugIn).AdvancedSearch();
            }
        }

        /// <summary>
        /// Launches help for the active UI object.
        /// </summary>
        public bool ShowHelp()
        {
            try
            {
                // Opens a fixed help topic and returns true only when the search box has focus.
                // Otherwise, or if opening help throws, it returns false.
                if (this.txtSearch.ContainsFocus)
                {
                    AFHelp.ShowHelpTopic("AF.chm", "GUID-11D1B8A4-F2A2-488E-9A8E-AF7EEAFDCC70.html");
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

    }
}
