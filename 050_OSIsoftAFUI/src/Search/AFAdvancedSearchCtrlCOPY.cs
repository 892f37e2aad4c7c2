/*
 * Hosts a simple search box above an expandable strip of criteria buttons, where each button can
 * carry one attached input control such as a text box, date picker, combo box, find control or
 * system/database picker. The constructor and InitializeComponent build the children and hook
 * their events. The open/close button of the search box saves or restores which criteria buttons
 * are visible and then resizes the whole control. Setting RelayOutControls, UpdateDropDowns or
 * AddDefaultButtons to true only calls SetPostProcessEvent, so layout and drop-down refreshes run
 * later in ExecutePostProcessEvent. The PISystem and Database setters keep each other consistent
 * and push new values into the attached pickers and find controls, with Initializing set so their
 * change handlers return early.
 */
using System;
using OSIsoft.AF.Search;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using System.Text;
using System.Drawing;

namespace OSIsoft.AF.UI.Search
{
    /// <summary>
    /// Control that allows users see available objects and values in an AF database.
    /// </summary>    
    internal class AFAdvancedSearchCtrlCOPY : AFBaseUserControl
    {
        #region fields

        private const string kSpace = " ";
        /// <summary>
        /// The character that InsertNeededSpaces appends after inserted text, or puts in front of
        /// it, when a word boundary is needed.
        /// </summary>
        private const char kCharacterSpace = ' ';
        /// <summary>
        /// Pixel gap used throughout layout: between the criteria buttons, below the search box,
        /// and in the minimum and expanded height calculations.
        /// </summary>
        private const int kButtonSpacing = 2;
        /// <summary>
        /// Attached input controls get at least this height, or their preferred height if that is
        /// larger.
        /// </summary>
        private const int kTextBoxDefaultHeight = 22;
        /// <summary>
        /// Every attached input control gets this fixed width when it is created, whatever its
        /// preferred width.
        /// </summary>
        private const int kTextBoxDefaultWidth = 120;

        /// <summary>
        /// Read by ValidExpanisonMode together with ExpandedModeAFIdentity; on its own it changes
        /// nothing when set.
        /// </summary>
        private bool mDisplayExpandedMode;
        private bool mAllowUserToSelectSearchIdentity;
        /// <summary>
        /// Pending-layout flag. Its property setter schedules a post-process pass when set to true,
        /// and ExecutePostProcessEvent clears it before calling DoRelayOutControls.
        /// </summary>
        private bool mRelayOutControls;
        private bool mSearchByAttribute;
        /// <summary>
        /// Minimum size used while collapsed. The constructor seeds it from the designer value, and
        /// each size change of the search box resets its height to the search box height plus
        /// kButtonSpacing.
        /// </summary>
        private Size mInitialMinimumSize;
        /// <summary>
        /// Size the control returns to when expanded. OnSizeChanged keeps its width current even
        /// while collapsed but keeps its height only while expanded.
        /// </summary>
        private Size mLastFullSize;
        private PISystem mPISystem;
        /// <summary>
        /// Assigning through the AFSearch property also sets UpdateDropDowns, which queues a
        /// drop-down refresh.
        /// </summary>
        private AFSearch mAFSearch;
        private AFDatabase mDatabase;
        /// <summary>
        /// Always holds the plural form produced by AFHelper.GetPluralIdentity, or PIPoint in place
        /// of a PI SDK identity.
        /// </summary>
        private AFIdentity mExpandedModeAFIdentity;
        /// <summary>
        /// Criteria buttons that layout, sizing, clearing and PI system/database propagation
        /// iterate; every user checks it for null and skips null entries.
        /// </summary>
        private AFDropDownButtonsCOPY mAFDropDownButtons;
        /// <summary>
        /// Created lazily by ElementTemplatesContextMenuStrip and disposed and nulled by
        /// ClearMenus, like the other four strips below.
        /// </summary>
        private ContextMenuStrip mContextMenuStripElementTemplates;
        private ContextMenuStrip mContextMenuStripEventFrames;
        private ContextMenuStrip mContextMenuStripElements;
        private ContextMenuStrip mContextMenuStripElementsByAttribute;
        private ContextMenuStrip mContextMenuStripPIPoints;
        private List<String> mSupportedCommands;
        private List<AFIdentity> mSupportedAFIdentities;
        /// <summary>
        /// Supplies the attribute template choices that GetControlType builds; ClearButtons resets
        /// it to null.
        /// </summary>
        private AFElementTemplate mLastElementTemplateSelected;
        private AFEventFrameCriteria mEventFrameCriteria;
        /// <summary>
        /// Remembered values keyed by drop-down button name, for example the combo selection of a
        /// button the user removed, read back by GetInitialValue; created on first use.
        /// </summary>
        private Dictionary<string, object> mInitialValues;
        /// <summary>
        /// Pending drop-down refresh flag; its property setter schedules a post-process pass when
        /// set to true.
        /// </summary>
        private bool mUpdateDropDowns;
        private bool mIgnoreRelayOutOfControls;
        private AFAttributeTemplate mLastAttributeTemplateSelected;
        private AFDropDownButtonCtrl mAttributeTemplateCtrl;
        private bool mAddDefaultButtons;
        /// <summary>
        /// Set once by the first OnLoad so later loads do not reset the size and menus again.
        /// </summary>
        private bool mInitialize;
        /// <summary>
        /// True while only the search box is shown; its property setter resizes the control at once
        /// through UpdateExpansion.
        /// </summary>
        private bool mCollapseExpansion;
        private string mLastFullSearchString = string.Empty;
        /// <summary>
        /// Visibility of each criteria button saved just before collapsing, so that reopening shows
        /// the same buttons again.
        /// </summary>
        private Dictionary<AFDropDownButtonCtrl, bool> mCriteriaButtonsState = new Dictionary<AFDropDownButtonCtrl, bool>();

        private System.ComponentModel.IContainer components;
        private AFSimpleSearchInputCtrl afSimpleSearchInputCtrl;
        private ToolTip toolTip;
        private AFDropDownButtonCtrl btnAddSearchCriteria;
        private ToolStripMenuItem toolStripMenuItemRemoveButton;

        #endregion fields

        #region constructor and destructor

        /// <summary>
        /// Initialize.
        /// </summary>
        public AFAdvancedSearchCtrlCOPY()
        {
            // InitializeComponent must run first, because the lines after it use the child
            // controls it creates.
            InitializeComponent();
            afSimpleSearchInputCtrl.ShowOpenCloseButton = true;
            afSimpleSearchInputCtrl.TextChanged += new EventHandler(afSimpleSearchInputCtrl_TextChanged);
            // Records the designer minimum as the collapsed minimum;
            // afSimpleSearchInputCtrl_SizeChanged later replaces its height.
            InitialMinimumSize = MinimumSize;
            // Builds the shared Remove item once; the context menus and their Remove items are
            // made later.
            AddToolStripMenuItems();
            BuildSupportedCommands();

            // Hooked last, so a change in the search box height updates the minimum size and
            // requests a new layout.
            afSimpleSearchInputCtrl.SizeChanged += new EventHandler(afSimpleSearchInputCtrl_SizeChanged);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">Indicates managed resources to be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // The context menus from GetNewContextMenuStrip are created without the components
            // container, so ClearMenus has to dispose them here, before the container is disposed.
            if (disposing && (components != null))
            {
                ClearMenus();
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion constructor and destructor

        #region menus

        /// <summary>
        /// Create a new tool strip menu item.
        /// </summary>
        /// <param name="name">Item name.</param>
        /// <param name="text">Item text.</param>
        /// <returns>The tool strip menu item with both name and text properties set.</returns>
        protected ToolStripMenuItem GetToolStripMenuItem(string name, string text)
        {
            // A null or empty name yields null instead of an item, and AddToolStripMenuItems
            // checks for that.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // Each item gets the same fixed 131 by 22 size.
            return new ToolStripMenuItem()
                {
                    Name = name,
                    Size = new System.Drawing.Size(131, 22),
                    Text = text
                };
        }

        /// <summary>
        /// Add the default tool strip menu items.
        /// </summary>
        protected void AddToolStripMenuItems()
        {
            toolStripMenuItemRemoveButton = GetToolStripMenuItem("toolStripMenuItemRemoveButton", Properties.Resources.AS_Remove);
            // The null check matters only if the name passed above were empty; with a literal name
            // an item is always created.
            if (toolStripMenuItemRemoveButton != null)
            {
                toolStripMenuItemRemoveButton.ToolTipText = Properties.Resources.TT_AS_Remove;
                // The click handler finds the button to remove through the clicked item's Tag, the
                // same path the per-button Remove items in AddRemoveMenuItem use.
                toolStripMenuItemRemoveButton.Click += new EventHandler(toolStripMenuItemRemoveButton_Click);
            }
        }

        /// <summary>
        /// Add the tool strip item to the given context menu strip
        /// </summary>
        /// <param name="identity">Context menu strip to extend.</param>
        /// <returns>Returns what was added was added.</returns>
        protected AFSearchInformation AddToolStripItems(AFIdentity identity)
        {
            // Always returns null as written, so ElementsContextMenuStrip and
            // EventFramesContextMenuStrip never build their strips, although they still set
            // AddDefaultButtons.
            AFSearchInformation retval = null;
            return retval;
        }

        private void AddButton(ToolStripMenuItem item)
        {
        }

        private void toolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only menu items are forwarded; any other sender is ignored.
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null)
            {
                AddButton(item);
            }
        }
        #endregion menus

        #region supported commands

        /// <summary>
        /// Supported commands.
        /// </summary>
        protected List<String> SupportedCommands
        {
            get
            {
                // Nothing in this control fills the list; it is null until a caller assigns one.
                return mSupportedCommands;
            }
            set
            {
                mSupportedCommands = value;
            }
        }

        private void BuildSupportedCommands()
        {
        }

        #endregion supported commands

        #region Initial Values

        /// <summary>
        /// Manage the initial values.
        /// </summary>
        /// <param name="name">Name of the drop down button that the value goes with.</param>
        /// <param name="value">Value.</param>
        private void AddInitialValue(string name, object value)
        {
            // The dictionary is created lazily, so RemoveInitialValue and GetInitialValue must
            // both allow it to be null.
            if (mInitialValues == null)
            {
                mInitialValues = new Dictionary<string, object>();
            }
            // The indexer replaces a value already stored under the same name, where Add would
            // throw on the duplicate key.
            mInitialValues[name] = value;
        }

        /// <summary>
        /// Remove the initial value.
        /// </summary>
        /// <param name="name">Name of value to remove along with it's inital value.</param>
        private void RemoveInitialValue(string name)
        {
            // Removing a name that was never stored, or doing so before any value exists, does
            // nothing.
            if (mInitialValues != null && mInitialValues.ContainsKey(name))
            {
                mInitialValues.Remove(name);
            }
        }
        #endregion Initial Values

        #region control types

        /// <summary>
        /// Maps a property type to the kind of input control, also returning the choice list for
        /// combo boxes and whether those choices come from the current database. For example
        /// typeof(bool) gives ComboBox with the boolean list and databaseDependent false, while
        /// typeof(AFElementTemplate) gives ComboBox and databaseDependent true.
        /// </summary>
        private AdvancedSearchControlTypeCOPY GetControlType(Type type, out System.Collections.IList list, out bool databaseDependent)
        {
            databaseDependent = false;
            list = null;
            // Any type not matched below, for example string or int, falls back to a plain text
            // box with no list.
            AdvancedSearchControlTypeCOPY controlType = AdvancedSearchControlTypeCOPY.Text;
            if (type == typeof(System.DateTime))
            {
                controlType = AdvancedSearchControlTypeCOPY.Date;
            }
            else if (type == typeof(AFElement))
            {
                controlType = AdvancedSearchControlTypeCOPY.ElementSearch;
            }
            else if (type == typeof(AFEventFrame))
            {
                controlType = AdvancedSearchControlTypeCOPY.EventFrameSearch;
            }
            else if (type == typeof(AFDurationQuery))
            {
                controlType = AdvancedSearchControlTypeCOPY.DurationQuery;
            }
            else if (type == typeof(AFDatabase))
            {
                controlType = AdvancedSearchControlTypeCOPY.Database;
            }
            else if (type == typeof(PISystem))
            {
                controlType = AdvancedSearchControlTypeCOPY.PISystem;
            }
            else if (type == typeof(AFAttributeTemplate))
            {
                // The choices are the attribute templates of the last element template selected.
                // With none selected the list stays null.
                if (mLastElementTemplateSelected != null)
                {
                    list = mLastElementTemplateSelected.AttributeTemplates;
                }
                controlType = AdvancedSearchControlTypeCOPY.ComboBox;
                // Marked database dependent so UpdateDatabase refreshes this combo through
                // UpdateComboBox when the database changes.
                databaseDependent = true;
            }
            else if (type == typeof(AFSortOrder))
            {
                // The enum based types below all become combo boxes listing their enum values, and
                // none depends on the database.
                list = DrawingHelper.GetEnumList(typeof(AFSortOrder), false);
                controlType = AdvancedSearchControlTypeCOPY.ComboBox;
            }
            else if (type == typeof(AFSortField))
            {
                list = DrawingHelper.GetEnumList(typeof(AFSortField), false);
                controlType = AdvancedSearchControlTypeCOPY.ComboBox;
            }
            else if (type == typeof(AFSearchField))
            {
                list = DrawingHelper.GetEnumList(typeof(AFSearchField), false);
                controlType = AdvancedSearchControlTypeCOPY.ComboBox;
            }
            else if (type == typeof(AFSearchMode))
            {
                list = DrawingHelper.GetEnumList(typeof(AFSearchMode), false);
                controlType = AdvancedSearchControlTypeCOPY.ComboBox;
            }
            else if (type == typeof(AFElementType))
            {
                list = DrawingHelper.GetEnumList(typeof(AFElementType), false);
                controlType = AdvancedSearchControlTypeCOPY.ComboBox;
            }
            else if (type == typeof(bool))
            {
                list = DrawingHelper.GetBooleanList();
                controlType = AdvancedSearchControlTypeCOPY.ComboBox;
            }
            else if (type == typeof(AFElementTemplate))
            {
                // Without a database the list stays null, and AddComboBox then fills the combo
                // from an empty list.
                if (Database != null)
                {
                    // The template list is built by AFHelper, which also receives the current
                    // expanded mode identity.
                    list = AFHelper.ElementTemplates(Database.ElementTemplates, false, false, false, ExpandedModeAFIdentity, false);
                }
                controlType = AdvancedSearchControlTypeCOPY.ComboBox;
                databaseDependent = true;
            }
            else if (type == typeof(AFCategory))
            {
                if (Database != null)
                {
                    // Which category collection is offered depends on the expanded mode: element
                    // modes get element categories and analysis modes get analysis categories; any
                    // other mode, such as EventFrame, leaves the list null and so gives an empty
                    // combo.
                    if (ExpandedModeAFIdentity == AFIdentity.Element || ExpandedModeAFIdentity == AFIdentity.ElementTemplate)
                    {
                        list = Database.ElementCategories;
                    }
                    else if (ExpandedModeAFIdentity == AFIdentity.Analysis || ExpandedModeAFIdentity == AFIdentity.AnalysisTemplate || ExpandedModeAFIdentity == AFIdentity.AnalysisRule || ExpandedModeAFIdentity == AFIdentity.AnalysisRuleTemplate)
                    {
                        list = Database.AnalysisCategories;
                    }
                }
                controlType = AdvancedSearchControlTypeCOPY.ComboBox;
                databaseDependent = true;
            }
            return controlType;
        }

        /// <summary>
        /// A DateTime gets an empty string rather than a date, so AddDate treats it as text and the
        /// picker starts blank; every other type uses the AFType default.
        /// </summary>
        private object GetDefaultObject(Type type)
        {
            if (type == typeof(System.DateTime))
            {
                return String.Empty;
            }
            return AFType.GetDefaultObject(type);
        }

        /// <summary>
        /// Returns the value remembered under the button name if there is one, otherwise the
        /// default passed in; names are matched exactly, using the dictionary's default key
        /// comparison.
        /// </summary>
        private object GetInitialValue(string name, object defaultInitialValue)
        {
            object value = defaultInitialValue;
            if (mInitialValues != null && mInitialValues.ContainsKey(name))
            {
                value = mInitialValues[name];
            }
            return value;
        }
        #endregion control types

        #region properties

        /// <summary>
        /// The AF search type.
        /// </summary>
        /// <value>
        /// The AF search type.
        /// </value>
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DefaultValue(null)]
        [Description("The AF search type.")]
        public AFSearch AFSearch
        {
            get
            {
                // Each read runs UpdateAFSearch before returning the field, so code that only
                // needs to test for null, such as ExecutePostProcessEvent, still goes through this
                // call.
                UpdateAFSearch();
                return mAFSearch;
            }
            set
            {
                mAFSearch = value;
                // The drop-down refresh is not done here; ExecutePostProcessEvent clears the flag
                // and calls UpdateTheDropDowns if a search is present.
                UpdateDropDowns = true;
            }
        }

        /// <summary>
        /// Update property AFSearch.
        /// </summary>
        protected void UpdateAFSearch()
        {
        }

        /// <summary>
        /// Pass the PI system on to the database picker.
        /// </summary>
        protected void UpdatePISystem()
        {
            // Before any criteria buttons exist there are no pickers to update.
            if (mAFDropDownButtons == null)
            {
                return;
            }
            try
            {
                // The wait cursor and the initializing state are both reset in the finally block,
                // even if the loop throws.
                Cursor = Cursors.WaitCursor;
                // While initializing, the picker and text handlers return at once, so pushing the
                // new system into a picker is not echoed back as a user edit.
                SaveInitializingState(true);
                foreach (AFDropDownButtonCtrl dropDownButton in mAFDropDownButtons)
                {
                    if (dropDownButton != null)
                    {
                        // A failure on one button is swallowed so the rest are still visited.
                        try
                        {
                            AFDatabasePicker picker = dropDownButton.AttachedControl as AFDatabasePicker;
                            if (picker != null)
                            {
                                // Only the first attached database picker found receives the
                                // system; the break ends the loop there.
                                picker.PISystem = PISystem;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Pass the database on to the attached controls that depend on it.
        /// </summary>
        protected void UpdateDatabase()
        {
            if (mAFDropDownButtons == null)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                foreach (AFDropDownButtonCtrl dropDownButton in mAFDropDownButtons)
                {
                    if (dropDownButton != null)
                    {
                        try
                        {

                            // Find controls take the database directly and skip the
                            // database-dependent check through continue; only other controls reach
                            // the combo refresh.
                            AFEventFrameFindCtrl find = dropDownButton.AttachedControl as AFEventFrameFindCtrl;
                            if (find != null)
                            {
                                find.Database = Database;
                                continue;
                            }
                            AFElementFindCtrl efind = dropDownButton.AttachedControl as AFElementFindCtrl;
                            if (efind != null)
                            {
                                efind.Database = Database;
                                continue;
                            }
                            if (dropDownButton.DatabaseDependent)
                            {
                                // A null list is passed, leaving UpdateComboBox to work out the
                                // list for this button.
                                UpdateComboBox(dropDownButton, null);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The PI system to search.
        /// </summary>
        /// <value>
        /// The PI system to search.
        /// </value>
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DefaultValue(null)]
        [Description("The PI system to search.")]
        public PISystem PISystem
        {
            get { return mPISystem; }
            set
            {
                // Compared before assigning, so setting the same system again neither refreshes
                // the picker nor clears a matching database.
                bool updateUI = mPISystem != value;
                mPISystem = value;
                // A database that belongs to another system is dropped. Its setter then sees a
                // change and runs UpdateDatabase with null; because the new value is null it does
                // not try to set the system back.
                if (mDatabase != null && mDatabase.PISystem != mPISystem)
                {
                    Database = null;
                }
                if (updateUI)
                {
                    UpdatePISystem();
                }
            }
        }

        /// <summary>
        /// The AF database to search.
        /// </summary>
        /// <value>
        /// The AF database to search.
        /// </value>
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DefaultValue(null)]
        [Description("The AF database to search.")]
        public AFDatabase Database
        {
            get { return mDatabase; }
            set
            {
                // As in PISystem, the old value is compared first so only a real change refreshes
                // the dependent controls.
                bool updateUI = mDatabase != value;
                mDatabase = value;

                // Choosing a database on another system also switches the system. The PISystem
                // setter then finds the database matching and does not clear it, so the two
                // setters do not call each other again.
                if (mDatabase != null && mDatabase.PISystem != PISystem)
                {
                    PISystem = mDatabase.PISystem;
                }
                if (updateUI)
                {
                    UpdateDatabase();
                }
            }
        }

        /// <summary>
        /// If set the user is allowed to select the AF search identity type.
        /// </summary>
        /// <value>
        /// If set the user is allowed to select the AF search identity type.
        /// </value>
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If set the user is allowed to select the AF search identity type.")]
        public bool AllowUserToSelectSearchIdentity
        {
            get { return mAllowUserToSelectSearchIdentity; }
            set { mAllowUserToSelectSearchIdentity = value; }
        }

        /// <summary>
        /// UpdateDropDowns
        /// </summary>
        protected bool UpdateDropDowns
        {
            get { return mUpdateDropDowns; }
            set
            {
                // Only true schedules a post-process pass; setting false just clears the flag, as
                // ExecutePostProcessEvent does before the refresh.
                mUpdateDropDowns = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Remove the sub-string.
        /// </summary>
        /// <param name="query">Query run the remove from.</param>
        /// <param name="startIndex">Start index.</param>
        /// <param name="length">Length.</param>
        /// <returns>The updated string.</returns>
        protected string RemoveSubString(string query, int startIndex, int length)
        {
            // Null or empty input is returned unchanged, as is any start index outside the string.
            if (string.IsNullOrEmpty(query))
            {
                return query;
            }
            if (startIndex < 0 || startIndex >= query.Length)
            {
                return query;
            }
            // Copies the characters before startIndex and those from startIndex + length to the
            // end. For "abc def" with start 3 and length 4 the second loop starts at 7 and copies
            // nothing, giving "abc"; a length running past the end works the same way.
            StringBuilder builder = new StringBuilder();
            for (int count = 0; count < startIndex; ++count)
            {
                builder.Append(query[count]);
            }
            for (int count = startIndex + length; count < query.Length; ++count)
            {
                builder.Append(query[count]);
            }
            return builder.ToString();
        }
        #endregion properties

        #region expanded mode

        /// <summary>
        /// AFEventFrameCriteria
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFEventFrameCriteria AFEventFrameCriteria
        {
            get { return mEventFrameCriteria; }
            set
            {
                // Stores a clone, so later changes the caller makes to its own criteria object do
                // not reach this control.
                mEventFrameCriteria = value.Clone();
                UpdateControlsWithCriteria(mEventFrameCriteria);
            }
        }

        /// <summary>
        /// EventFrameCriteria
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected AFEventFrameCriteria EventFrameCriteria
        {
            get { return mEventFrameCriteria; }
        }

        /// <summary>
        /// LastFullSearchString
        /// </summary>
        protected string LastFullSearchString
        {
            get
            {
                return mLastFullSearchString;
            }
            set
            {
                mLastFullSearchString = value;
            }
        }

        private void UpdateControlsWithCriteria(AFEventFrameCriteria eventFrameCriteria)
        {
            // Only the saved full search string is taken from the criteria; the
            // ExpandedModeAFIdentity setter later writes it back into the search box.
            LastFullSearchString = eventFrameCriteria.LastFullSearchString;
        }

        /// <summary>
        /// Query
        /// </summary>
        [Localizable(true)]
        public string Query
        {
            get
            {
                // Query is the search box text; setting it raises the box's TextChanged, which
                // triggers afSimpleSearchInputCtrl_TextChanged.
                return afSimpleSearchInputCtrl.Text;
            }
            set
            {
                afSimpleSearchInputCtrl.Text = value;
            }
        }
        #endregion expanded mode

        #region events

        /// <summary>
        /// Event raised when the user clears the search.
        /// </summary>
        [Category("AF")]
        [Description("Event raised when the user clears the search.")]
        public event SearchClearedEventHandler SearchCleared;

        /// <summary>
        /// Event raised when the user clears the search.
        /// </summary>
        protected virtual void OnSearchCleared(EventArgs e)
        {
            // Raised only when handlers are attached; the same pattern holds for the other two
            // events.
            if (SearchCleared != null)
            {
                SearchCleared(this, e);
            }
        }

        /// <summary>
        /// Event raised when the user changes the search text.
        /// </summary>
        [Category("AF")]
        [Description("Event raised when the user changes the search text.")]
        public event SearchChangedEventHandler SearchChanged;

        /// <summary>
        /// Event raised when the user changes the search text.
        /// </summary>
        protected virtual void OnSearchChanged(EventArgs e)
        {
            if (SearchChanged != null)
            {
                SearchChanged(this, e);
            }
        }

        /// <summary>
        /// Event raised when open/close button is clicked.
        /// </summary>
        [Category("AF")]
        [Description("Event raised when open/close button is clicked.")]
        public event ButtonClickedEventHandler OpenCloseButtonClicked;

        /// <summary>
        /// Event raised when open/close button is clicked.
        /// </summary>
        protected virtual void OnOpenCloseButtonClicked(EventArgs e)
        {
            if (OpenCloseButtonClicked != null)
            {
                OpenCloseButtonClicked(this, e);
            }
        }

        /// <summary>
        /// Button clicked event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        public delegate void ButtonClickedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Search changed event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        public delegate void SearchChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Search cleared event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        public delegate void SearchClearedEventHandler(object sender, EventArgs e);
        #endregion events

        #region utilities

        /// <summary>
        /// Recognises an existing Remove item by its name matching the Remove resource string and
        /// its Tag holding a drop-down button; other items are ignored.
        /// </summary>
        private bool ContainsRemove(ContextMenuStrip contextMenuStrip)
        {
            if (contextMenuStrip == null)
            {
                return false;
            }
            foreach (var item in contextMenuStrip.Items)
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem != null && string.Equals(Properties.Resources.MENU_AdvancedSearchRemove, menuItem.Name, StringComparison.Ordinal) && menuItem.Tag is AFDropDownButtonCtrl)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a text box attached to the button, named after it and tagged with it so that
        /// text_TextChanged can find the owning button.
        /// </summary>
        private void AddTextBox(AFDropDownButtonCtrl dropDownButton, object initialValue)
        {
            // A button that already has an attached control is left alone, so each button has at
            // most one input control; the other Add methods below use the same guard.
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                // A null initial value gives an empty box; any other value is shown through its
                // ToString.
                string text = (initialValue != null) ? initialValue.ToString() : string.Empty;
                AFTextBoxCtrl textBox = new AFTextBoxCtrl();
                dropDownButton.AttachedControl = textBox;

                textBox.Parent = this;
                textBox.Text = text;
                textBox.Name = dropDownButton.Name;
                textBox.Tag = dropDownButton;
                // The handler is attached after the initial text is set, so filling the box does
                // not raise a change.
                textBox.TextChanged += new EventHandler(text_TextChanged);
                Controls.Add(textBox);
                // Width is always 120; height is the larger of the preferred height and 22, so a
                // preferred 20 gives 22 and a preferred 25 gives 25.
                textBox.Size = new Size(kTextBoxDefaultWidth, Math.Max(textBox.PreferredSize.Height, kTextBoxDefaultHeight));
                // Positioning is left to the next post-process pass rather than done here.
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// Creates a date picker attached to the button; a null initial value is treated as empty
        /// text.
        /// </summary>
        private void AddDate(AFDropDownButtonCtrl dropDownButton, object initialValue)
        {
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                if (initialValue == null)
                {
                    initialValue = String.Empty;
                }
                AFDateTimePickerCtrl dateTimePicker = new AFDateTimePickerCtrl();
                dropDownButton.AttachedControl = dateTimePicker;
                dateTimePicker.Parent = this;
                dateTimePicker.ShowTimesHelpContext = true;
                // A string becomes the picker text and a DateTime or AFTime goes through
                // InitializeObject; a value of any other type is not applied.
                if (initialValue is string)
                {
                    dateTimePicker.Text = initialValue as string;
                }
                else if (initialValue is DateTime || initialValue is AFTime)
                {
                    dateTimePicker.InitializeObject(initialValue);
                }
                dateTimePicker.Name = dropDownButton.Name;
                dateTimePicker.Tag = dropDownButton;
                dateTimePicker.TextChanged += new EventHandler(text_TextChanged);
                Controls.Add(dateTimePicker);
                dateTimePicker.Size = new Size(kTextBoxDefaultWidth, Math.Max(dateTimePicker.PreferredSize.Height, kTextBoxDefaultHeight));
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// Creates a combo box filled from the list, selecting the initial value when one is given.
        /// </summary>
        private void AddComboBox(AFDropDownButtonCtrl dropDownButton, System.Collections.IList list, object initialValue)
        {
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                // A null list, as GetControlType returns when no template or database is
                // available, is replaced by an empty one so InitializeObject always gets a list.
                if (list == null)
                {
                    list = new System.Collections.ArrayList();
                }
                AFComboBox comboBox = new AFComboBox();
                dropDownButton.AttachedControl = comboBox;

                comboBox.Parent = this;
                comboBox.InitializeObject(list);
                if (initialValue != null)
                {
                    comboBox.AFSelection = initialValue;
                }
                comboBox.Name = dropDownButton.Name;
                comboBox.Tag = dropDownButton;
                // Selection changes are reported through comboBox_SelectedIndexChanged, which
                // reads the owning button from the Tag.
                comboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
                Controls.Add(comboBox);
                comboBox.Size = new Size(kTextBoxDefaultWidth, Math.Max(comboBox.PreferredSize.Height, kTextBoxDefaultHeight));
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// Creates a value search control with the initial text, using an empty string in place of
        /// null.
        /// </summary>
        private void AddValueSearch(AFDropDownButtonCtrl dropDownButton, string initialValue)
        {
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                if (initialValue == null)
                {
                    initialValue = String.Empty;
                }
                AFSearchOperationCtrl valueSearch = new AFSearchOperationCtrl();
                dropDownButton.AttachedControl = valueSearch;

                valueSearch.Parent = this;
                valueSearch.Text = initialValue;
                valueSearch.Name = dropDownButton.Name;
                valueSearch.Tag = dropDownButton;
                valueSearch.TextChanged += new EventHandler(text_TextChanged);
                Controls.Add(valueSearch);
                valueSearch.Size = new Size(kTextBoxDefaultWidth, Math.Max(valueSearch.PreferredSize.Height, kTextBoxDefaultHeight));
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// Creates a duration query control with the initial text; a null value becomes an empty
        /// string.
        /// </summary>
        private void AddDurationQuery(AFDropDownButtonCtrl dropDownButton, string initialValue)
        {
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                if (initialValue == null)
                {
                    initialValue = String.Empty;
                }
                AFDurationQueryCtrl durationQuery = new AFDurationQueryCtrl();
                dropDownButton.AttachedControl = durationQuery;

                durationQuery.Parent = this;
                durationQuery.Text = initialValue;
                durationQuery.Name = dropDownButton.Name;
                durationQuery.Tag = dropDownButton;
                durationQuery.TextChanged += new EventHandler(text_TextChanged);
                Controls.Add(durationQuery);
                durationQuery.Size = new Size(kTextBoxDefaultWidth, Math.Max(durationQuery.PreferredSize.Height, kTextBoxDefaultHeight));
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// Creates an element find control bound to the current database and attached to the
        /// button.
        /// </summary>
        private void AddElementSearch(AFDropDownButtonCtrl dropDownButton, object initialValue)
        {
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                if (initialValue == null)
                {
                    initialValue = String.Empty;
                }
                AFElementFindCtrl elementFind = new AFElementFindCtrl();
                dropDownButton.AttachedControl = elementFind;

                elementFind.Parent = this;
                // Takes the database current at creation; UpdateDatabase replaces it later if the
                // database changes.
                elementFind.Database = Database;
                elementFind.LetParentValidate = true;
                elementFind.Name = dropDownButton.Name;
                elementFind.Tag = dropDownButton;
                // Two events are wired: AFElementUpdated reports a resolved element path, and
                // TextChanged reports only a cleared element, through text_TextChanged.
                elementFind.AFElementUpdated += new AFElementFindCtrl.AFElementUpdatedEventHandler(find_AFElementUpdated);
                elementFind.TextChanged += new EventHandler(text_TextChanged);
                Controls.Add(elementFind);
                elementFind.Size = new Size(kTextBoxDefaultWidth, Math.Max(elementFind.PreferredSize.Height, kTextBoxDefaultHeight));
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// Creates an event frame find control bound to the current database and attached to the
        /// button.
        /// </summary>
        private void AddEventFrameSearch(AFDropDownButtonCtrl dropDownButton, object initialValue)
        {
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                if (initialValue == null)
                {
                    initialValue = String.Empty;
                }
                AFEventFrameFindCtrl eventFrameFind = new AFEventFrameFindCtrl();
                dropDownButton.AttachedControl = eventFrameFind;

                eventFrameFind.Parent = this;
                eventFrameFind.Database = Database;
                eventFrameFind.LetParentValidate = true;
                eventFrameFind.Name = dropDownButton.Name;
                eventFrameFind.Tag = dropDownButton;
                // The updated event leads to find_AFEventFrameUpdated, which sends the event frame
                // path, or an empty string, to UpdateCommand.
                eventFrameFind.AFEventFrameUpdated += new AFEventFrameFindCtrl.AFEventFrameUpdatedEventHandler(find_AFEventFrameUpdated);
                eventFrameFind.TextChanged += new EventHandler(text_TextChanged);
                Controls.Add(eventFrameFind);
                eventFrameFind.Size = new Size(kTextBoxDefaultWidth, Math.Max(eventFrameFind.PreferredSize.Height, kTextBoxDefaultHeight));
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// Creates a PI system picker with only the selection shown, plus a no-entries entry, and
        /// all navigation, list, find, new, delete and properties parts hidden.
        /// </summary>
        private void AddPISystem(AFDropDownButtonCtrl dropDownButton, PISystem initialValue)
        {
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                PISystemPicker picker = new PISystemPicker();
                dropDownButton.AttachedControl = picker;

                picker.Parent = this;
                picker.AFSelection = initialValue;
                picker.ShowNavigation = false;
                picker.ShowDelete = false;
                picker.ShowFind = false;
                picker.ShowList = false;
                picker.ShowNew = false;
                picker.ShowNoEntries = true;
                picker.ShowProperties = false;
                picker.Name = dropDownButton.Name;
                picker.Tag = dropDownButton;
                // A committed selection reaches picker_SelectionCommitted, which passes its
                // ToString text on to UpdateCommand.
                picker.SelectionCommitted += new SelectionCommittedEventHandler(picker_SelectionCommitted);
                Controls.Add(picker);
                picker.Size = new Size(kTextBoxDefaultWidth, Math.Max(picker.PreferredSize.Height, kTextBoxDefaultHeight));
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// Creates a database picker configured like the PI system picker, scoped to the current
        /// system.
        /// </summary>
        private void AddDatabase(AFDropDownButtonCtrl dropDownButton, AFDatabase initialValue)
        {
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                AFDatabasePicker picker = new AFDatabasePicker();
                dropDownButton.AttachedControl = picker;

                picker.Parent = this;
                // The system is set before the selection, and UpdatePISystem later pushes any new
                // system into this same picker.
                picker.PISystem = PISystem;
                picker.AFSelection = initialValue;
                picker.ShowNavigation = false;
                picker.ShowDelete = false;
                picker.ShowFind = false;
                picker.ShowList = false;
                picker.ShowNew = false;
                picker.ShowNoEntries = true;
                picker.ShowProperties = false;
                picker.Name = dropDownButton.Name;
                picker.Tag = dropDownButton;
                picker.SelectionCommitted += new SelectionCommittedEventHandler(picker_SelectionCommitted);
                Controls.Add(picker);
                picker.Size = new Size(kTextBoxDefaultWidth, Math.Max(picker.PreferredSize.Height, kTextBoxDefaultHeight));
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// Dispatches on the control kind from GetControlType. Values are cast with as, so an
        /// initial value of the wrong type arrives as null; Unknown and unmatched kinds add
        /// nothing.
        /// </summary>
        private void AddControlType(AFDropDownButtonCtrl dropDownButton, AdvancedSearchControlTypeCOPY controlType, object initialValue, System.Collections.IList list)
        {
            if (dropDownButton == null || dropDownButton.AttachedControl != null)
            {
                return;
            }
            switch (controlType)
            {
                case AdvancedSearchControlTypeCOPY.Text:
                    AddTextBox(dropDownButton, initialValue);
                    break;
                case AdvancedSearchControlTypeCOPY.Date:
                    AddDate(dropDownButton, initialValue);
                    break;
                case AdvancedSearchControlTypeCOPY.Database:
                    AddDatabase(dropDownButton, initialValue as AFDatabase);
                    break;
                case AdvancedSearchControlTypeCOPY.PISystem:
                    AddPISystem(dropDownButton, initialValue as PISystem);
                    break;
                case AdvancedSearchControlTypeCOPY.ComboBox:
                    AddComboBox(dropDownButton, list, initialValue);
                    break;
                case AdvancedSearchControlTypeCOPY.ElementSearch:
                    AddElementSearch(dropDownButton, initialValue);
                    break;
                case AdvancedSearchControlTypeCOPY.EventFrameSearch:
                    AddEventFrameSearch(dropDownButton, initialValue);
                    break;
                case AdvancedSearchControlTypeCOPY.ValueSearch:
                    AddValueSearch(dropDownButton, initialValue as string);
                    break;
                case AdvancedSearchControlTypeCOPY.DurationQuery:
                    AddDurationQuery(dropDownButton, initialValue as string);
                    break;
                case AdvancedSearchControlTypeCOPY.Unknown:
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds a Remove item, tagged with the button, to the given strip.
        /// </summary>
        private void AddRemoveMenuItem(ContextMenuStrip contextMenuStrip, AFDropDownButtonCtrl dropDownButton)
        {
            // Nothing is added when the button already owns a context menu, so the strip given is
            // never attached twice.
            if (contextMenuStrip == null || dropDownButton == null || dropDownButton.DropDownContextMenuStrip != null)
            {
                return;
            }
            // A strip already holding a Remove item for a button does not get a second one.
            if (ContainsRemove(contextMenuStrip))
            {
                return;
            }
            ToolStripMenuItem menuItem = new ToolStripMenuItem();
            menuItem.Name = Properties.Resources.MENU_AdvancedSearchRemove;
            menuItem.Text = Properties.Resources.MENU_AdvancedSearchRemove;
            menuItem.Tag = dropDownButton;
            menuItem.Click += new EventHandler(toolStripMenuItemRemoveButton_Click);
            // A separator is added only when other items are already present, so a Remove item
            // alone has none above it.
            if (contextMenuStrip.Items.Count > 0)
            {
                contextMenuStrip.Items.Add(new ToolStripSeparator());
            }
            contextMenuStrip.Items.Add(menuItem);
        }

        private void AddTheRemoveContextMenu(AFDropDownButtonCtrl dropDownButton)
        {
            if (dropDownButton == null)
            {
                return;
            }
            if (dropDownButton.DropDownContextMenuStrip != null)
            {
                return;
            }
            // Unlike the strips from GetNewContextMenuStrip, this one is created in the components
            // container, so it is disposed along with it.
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip(components);
            contextMenuStrip.Name = "contextMenuStripRemove";
            contextMenuStrip.Size = new System.Drawing.Size(153, 48);
            AddRemoveMenuItem(contextMenuStrip, dropDownButton);
            dropDownButton.DropDownContextMenuStrip = contextMenuStrip;

        }

        /// <summary>
        /// Looks a button up by name through its index; a null collection, an empty name or a
        /// negative index yields null.
        /// </summary>
        private AFDropDownButtonCtrl FindDropDownButtond(string name)
        {
            AFDropDownButtonCtrl dropDownButton = null;
            if (mAFDropDownButtons != null && !string.IsNullOrEmpty(name))
            {
                int index = mAFDropDownButtons.FindDropDownButtonIndex(name);
                if (index >= 0)
                {
                    dropDownButton = mAFDropDownButtons[index];
                }
            }
            return dropDownButton;
        }

        private void UpdateComboBox(AFDropDownButtonCtrl dropDownButton, System.Collections.IList list)
        {
        }

        /// <summary>
        /// Same result as FindDropDownButtond, but the search by name is done by the collection
        /// itself.
        /// </summary>
        private AFDropDownButtonCtrl FindDropDownButton(string name)
        {
            if (mAFDropDownButtons == null)
            {
                return null;
            }
            AFDropDownButtonCtrl button = mAFDropDownButtons.FindDropDownButton(name);
            return button;
        }

        /// <summary>
        /// IgnoreRelayOutOfControls
        /// </summary>
        protected bool IgnoreRelayOutOfControls
        {
            get
            {
                return mIgnoreRelayOutOfControls;
            }
            set
            {
                mIgnoreRelayOutOfControls = value;
            }
        }

        /// <summary>
        /// Returns an empty string whether or not a button is given.
        /// </summary>
        private string GetCommandText(AFDropDownButtonCtrl dropDownButton, string action)
        {
            string text = string.Empty;
            if (dropDownButton == null)
            {
                return text;
            }

            return text;
        }

        /// <summary>
        /// Returns where searchCommand's action starts inside text and, through length, how long
        /// that action is. An empty text or command, or no action found by
        /// AFCommandActionCOPY.GetCommandAction, yields -1 with length 0.
        /// </summary>
        private int FindCommandInSearch(string text, string searchCommand, out int length)
        {
            length = 0;
            if (string.IsNullOrEmpty(text))
            {
                return -1;
            }
            if (string.IsNullOrEmpty(searchCommand))
            {
                return -1;
            }
            int foundIndex = -1;
            #region code
            string action = OSIsoft.AF.UI.Search.AFCommandActionCOPY.GetCommandAction(text, searchCommand, out foundIndex);
            if (!string.IsNullOrEmpty(action))
            {
                length = action.Length;
                return foundIndex;
            }
            #endregion
            return -1;
        }

        /// <summary>
        /// Each attached-control handler funnels its new value here, taking the owning button from
        /// the sending control's Tag.
        /// </summary>
        private void UpdateCommand(AFDropDownButtonCtrl dropDownButton, string action) { }

        private void find_AFElementUpdated(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Changes made while initializing, such as values pushed by UpdatePISystem or
            // UpdateDatabase, are not reported.
            if (Initializing)
            {
                return;
            }
            AFElementFindCtrl find = sender as AFElementFindCtrl;
            if (find != null)
            {
                if (find.AFElement != null)
                {
                    // The element path is taken relative to the current Database; a cleared
                    // element sends an empty string instead.
                    UpdateCommand(find.Tag as AFDropDownButtonCtrl, find.AFElement.GetPath(Database));
                }
                else
                {
                    UpdateCommand(find.Tag as AFDropDownButtonCtrl, string.Empty);
                }
            }
        }

        private void find_AFEventFrameUpdated(object sender, System.EventArgs e)
        {
            if (Initializing)
            {
                return;
            }
            AFEventFrameFindCtrl find = sender as AFEventFrameFindCtrl;
            if (find != null)
            {
                if (find.AFEventFrame != null)
                {
                    UpdateCommand(find.Tag as AFDropDownButtonCtrl, find.AFEventFrame.GetPath(Database));
                }
                else
                {
                    UpdateCommand(find.Tag as AFDropDownButtonCtrl, string.Empty);
                }
            }
        }

        /// <summary>
        /// LastElementTemplateSelected
        /// </summary>
        protected AFElementTemplate LastElementTemplateSelected
        {
            get { return mLastElementTemplateSelected; }
            set { mLastElementTemplateSelected = value; }
        }

        /// <summary>
        /// LastAttributeTemplateSelected
        /// </summary>
        protected AFAttributeTemplate LastAttributeTemplateSelected
        {
            get { return mLastAttributeTemplateSelected; }
            set { mLastAttributeTemplateSelected = value; }
        }

        /// <summary>
        /// Refills the attribute template combo from a newly chosen element template, keeping the
        /// chosen attribute when the new template has one of the same name.
        /// </summary>
        private void UpdateTheAttributeTemplateCombo(AFElementTemplate template)
        {
            if (AttributeTemplateCtrl != null)
            {
                AFComboBox combo = AttributeTemplateCtrl.AttachedControl as AFComboBox;
                if (combo != null)
                {
                    // The chosen name is read before ClearList empties the combo. If "Temperature"
                    // was chosen and the new template also has "Temperature" it is selected again;
                    // otherwise, or when the template is null, the combo is left with nothing
                    // selected.
                    string name = combo.EditedObjectString;
                    combo.ClearList();
                    if (template != null)
                    {
                        combo.InitializeObject(template.AttributeTemplates);
                        if (!string.IsNullOrEmpty(name))
                        {
                            AFAttributeTemplate attributeTemplate = template.AttributeTemplates[name];
                            if (attributeTemplate != null)
                            {
                                combo.AFSelection = attributeTemplate;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// comboBox_SelectedIndexChanged
        /// </summary>
        /// <param name="sender">IGridControl</param>
        /// <param name="e">EventArgs</param>
        protected void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selections made while initializing, such as those set by AddComboBox, are not
            // reported.
            if (Initializing)
            {
                return;
            }
            AFComboBox combo = sender as AFComboBox;
            if (combo != null)
            {
                // The text of the selection is sent, not the selected object itself.
                UpdateCommand(combo.Tag as AFDropDownButtonCtrl, combo.EditedObjectString);
            }
        }

        private void picker_SelectionCommitted(object sender, SelectionChangeEventArgs e)
        {
            if (Initializing)
            {
                return;
            }
            AFBasePicker picker = sender as AFBasePicker;
            if (picker != null)
            {
                object obj = picker.AFSelection;
                // A null selection becomes an empty string; any other selection is sent as its
                // ToString text.
                UpdateCommand(picker.Tag as AFDropDownButtonCtrl, (obj != null) ? obj.ToString() : string.Empty);
            }
        }

        /// <summary>
        /// Same as the four-argument overload without a trailing space when inserting at or past
        /// the end.
        /// </summary>
        internal static string InsertNeededSpaces(string originalText, string insertionText, int insertionIndex)
        {
            return InsertNeededSpaces(originalText, insertionText, insertionIndex, false);
        }

        /// <summary>
        /// Pads insertionText so it stays a separate word at insertionIndex. For "ab cd", "x" at
        /// index 1, the next character 'b' is not blank so it becomes "x ", and the previous
        /// character 'a' is not blank so it becomes " x ". At index 5, past the end, it gives "x",
        /// or "x " when includeSpaceAtTheEnd is set.
        /// </summary>
        internal static string InsertNeededSpaces(string originalText, string insertionText, int insertionIndex, bool includeSpaceAtTheEnd)
        {
            // An empty insertion or a null original string gets no padding.
            if (string.IsNullOrEmpty(insertionText) || originalText == null)
            {
                return insertionText;
            }
            if (insertionIndex < 0 || insertionIndex >= originalText.Length)
            {
                if (!includeSpaceAtTheEnd)
                {
                    return insertionText;
                }
                return insertionText + kCharacterSpace;
            }

            // insertionText is not empty here, so endIndex is at least 0 and the check that
            // follows always holds.
            int endIndex = insertionText.Length - 1;
            if (!char.IsWhiteSpace(originalText[insertionIndex]) && endIndex >= 0 && !char.IsWhiteSpace(insertionText[endIndex]))
            {
                insertionText = insertionText + kCharacterSpace;
            }

            int prevIndex = insertionIndex - 1;
            // Inserting at index 0 never adds a leading space, because there is no previous
            // character.
            if (prevIndex >= 0 && !char.IsWhiteSpace(originalText[prevIndex]) && insertionText.Length > 0 && !char.IsWhiteSpace(insertionText[0]))
            {
                insertionText = insertionText.Insert(0, " ");
            }

            return insertionText;
        }

        private void text_TextChanged(object sender, EventArgs e)
        {
            if (Initializing)
            {
                return;
            }
            System.Windows.Forms.Control control = sender as System.Windows.Forms.Control;
            if (control == null)
            {
                return;
            }

            // An element find control reports only being cleared; a resolved element is reported
            // through find_AFElementUpdated instead.
            AFElementFindCtrl elementFind = sender as AFElementFindCtrl;
            if (elementFind == null)
            {
                // Other senders report their edited text only if they expose it through
                // IGridControl; any other control is ignored.
                IGridControl grid = sender as IGridControl;
                if (grid != null)
                {
                    UpdateCommand(control.Tag as AFDropDownButtonCtrl, grid.EditedObjectString);
                }
            }
            else
            {
                if (elementFind.AFElement == null)
                {
                    UpdateCommand(elementFind.Tag as AFDropDownButtonCtrl, string.Empty);
                }
            }
        }

        /// <summary>
        /// AttributeTemplateCtrl
        /// </summary>
        protected AFDropDownButtonCtrl AttributeTemplateCtrl
        {
            get
            {
                return mAttributeTemplateCtrl;
            }
            set
            {
                mAttributeTemplateCtrl = value;
            }
        }

        /// <summary>
        /// SupportsSearchMode
        /// </summary>
        protected bool SupportsSearchMode
        {
            // Only the Element and EventFrame expanded modes support a search mode; every other
            // identity, including Invalid, returns false.
            get
            {
                bool modeSupported = false;
                switch (ExpandedModeAFIdentity)
                {
                    case AFIdentity.Element:
                    case AFIdentity.EventFrame:
                        modeSupported = true;
                        break;
                }
                return modeSupported;
            }
        }

        #endregion utilities

        #region Search Identities Combo

        /// <summary>
        /// Get a list of the supported AF search identities.
        /// </summary>
        /// <returns>List of the supported AF search identities.</returns>
        public ComboResourceCollection GetSupportedSearchIdentities()
        {
            // Always offers the same four identities as UpdateSupportedAFIdentities. If building
            // an item throws, the items added so far are still returned.
            ComboResourceCollection list = new ComboResourceCollection();
            try
            {
                ComboResourceItem item = new ComboResourceItem(AFIdentity.Element);
                list.Add(item);
                item = new ComboResourceItem(AFIdentity.ElementTemplate);
                list.Add(item);
                item = new ComboResourceItem(AFIdentity.EventFrame);
                list.Add(item);
                item = new ComboResourceItem(AFIdentity.PIPoint);
                list.Add(item);
            }
            catch (Exception)
            {
            }
            return list;
        }
        #endregion Search Identities Combo

        #region Relay Out

        /// <summary>
        /// Paramater indicating the controls need to be relayed out.
        /// </summary>
        protected bool RelayOutControls
        {
            get { return mRelayOutControls; }
            set
            {
                mRelayOutControls = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Override to perform Post Process processing
        /// </summary>
        protected override void HandlePostProcessEvent()
        {
            try
            {
                // Any exception raised while processing the pending event is swallowed, so a
                // failing layout or refresh does not reach the caller, including the
                // btnAddSearchCriteria paint handler.
                base.HandlePostProcessEvent();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Override to perform Post Process processing.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();

            // Layout runs before the drop-down refresh. Each flag is cleared before its work, so a
            // request made during that work, such as a size change asking for another layout,
            // schedules a new pass.
            if (RelayOutControls)
            {
                RelayOutControls = false;
                DoRelayOutControls();
            }
            if (UpdateDropDowns)
            {
                UpdateDropDowns = false;
                // Reading AFSearch here also runs UpdateAFSearch.
                if (AFSearch != null)
                {
                    UpdateTheDropDowns();
                }
            }
        }

        /// <summary>
        /// Override the OnPaint.
        /// </summary>
        /// <param name="e">PaintArgs.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Only the base paint is done while the control is refreshing.
            if (RefreshingControl)
            {
                return;
            }
            // An empty clip rectangle skips the background entirely.
            if (e.ClipRectangle.Height > 0)
            {
                if (e.ClipRectangle.Width > 0)
                {
                    if (Application.RenderWithVisualStyles)
                    {
                        // With visual styles the background is a horizontal gradient across the
                        // whole client area; the brush is disposed straight after use.
                        using (var background = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle, System.Drawing.SystemColors.ControlLightLight, System.Drawing.SystemColors.GradientActiveCaption, System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
                        {
                            e.Graphics.FillRectangle(background, ClientRectangle);
                        }
                    }
                    else
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Control, ClientRectangle);
                    }

                    //Draw the edge of the simple search.
                    if (!CollapseExpansion)
                    {
                        e.Graphics.DrawLine(System.Drawing.SystemPens.ControlDarkDark, afSimpleSearchInputCtrl.Left, afSimpleSearchInputCtrl.Bottom, afSimpleSearchInputCtrl.Right, afSimpleSearchInputCtrl.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the collapsed minimum just tall enough for the search box: a box 24 pixels high
        /// gives a minimum height of 26.
        /// </summary>
        private void afSimpleSearchInputCtrl_SizeChanged(object sender, EventArgs e)
        {
            MinimumSize = new Size(MinimumSize.Width, afSimpleSearchInputCtrl.Height + kButtonSpacing);
            InitialMinimumSize = MinimumSize;
            RelayOutControls = true;
        }

        /// <summary>
        /// DetermineMinimumExpansionHeight
        /// </summary>
        /// <returns>Needed height.</returns>
        protected int DetermineMinimumExpansionHeight()
        {
            // Height needed when expanded. Example: a search box 24 high at top 0, a visible add
            // button 20 high, and a lowest button bottom of 70 give 24 + 2 + 20 + 2 = 48, then 48
            // + 70 + 2 - 24 = 96.
            int minDesiredServerHeight = afSimpleSearchInputCtrl.Height;
            if (btnAddSearchCriteria.Visible)
            {
                minDesiredServerHeight += kButtonSpacing + btnAddSearchCriteria.Height + kButtonSpacing;
            }
            if (mAFDropDownButtons != null)
            {
                int maxBottom = 0;
                foreach (AFDropDownButtonCtrl button in mAFDropDownButtons)
                {
                    if (button != null && button.Visible && button.BottomIncludingAttachedControl > maxBottom)
                    {
                        maxBottom = button.BottomIncludingAttachedControl;
                    }
                }
                // With no visible buttons only one more spacing is added, giving 50 in the example
                // above.
                if (maxBottom > 0)
                {
                    minDesiredServerHeight += maxBottom + kButtonSpacing - afSimpleSearchInputCtrl.Bottom;
                }
                else
                {
                    minDesiredServerHeight += kButtonSpacing;
                }
            }
            else
            {
                minDesiredServerHeight += kButtonSpacing;
            }
            return minDesiredServerHeight;
        }

        /// <summary>
        /// Flows the visible buttons left to right from the add button's left edge, wrapping to a
        /// new row when the next one would pass the client width. Example: width 300, left 4, each
        /// button 140 wide with its control: the first goes at 4, the second at 146 (146 + 140 =
        /// 286 fits), and the third would end at 428 and so wraps.
        /// </summary>
        private void DoRelayOutControls()
        {
            // Nothing is placed until buttons exist and the control has a parent.
            if (mAFDropDownButtons != null && Parent != null)
            {
                int buttonWidth = btnAddSearchCriteria.Width;
                int left = btnAddSearchCriteria.Left;
                int lastLeft = left;
                int top = kButtonSpacing + afSimpleSearchInputCtrl.Bottom;
                int maxButtomOfButtons = top;
                foreach (AFDropDownButtonCtrl dropDownButton in mAFDropDownButtons)
                {
                    if (dropDownButton != null && dropDownButton.Visible)
                    {
                        // A button is widened to at least the add button's width but is never
                        // narrowed.
                        Size desiredSize = new Size(buttonWidth, dropDownButton.PreferedSize.Height);
                        if (dropDownButton.Size.Width < desiredSize.Width)
                        {
                            dropDownButton.Size = desiredSize;
                        }
                        // The first button of a row is never wrapped, even if it alone is wider
                        // than the client area.
                        if (lastLeft > left)
                        {
                            int currBounds = lastLeft + dropDownButton.WidthIncludingAttachedControl;
                            if (currBounds > ClientRectangle.Width)
                            {
                                top = maxButtomOfButtons + kButtonSpacing;
                                lastLeft = left;
                            }
                        }
                        dropDownButton.Location = new Point(lastLeft, top);

                        if (dropDownButton.BottomIncludingAttachedControl > maxButtomOfButtons)
                        {
                            maxButtomOfButtons = dropDownButton.BottomIncludingAttachedControl;
                        }
                        lastLeft = lastLeft + dropDownButton.WidthIncludingAttachedControl + kButtonSpacing;
                    }
                }
                // Keeps the current space below the add button; if the add button already sits
                // below the client area, the space becomes kButtonSpacing.
                int greenBackgroundSize = ClientSize.Height - btnAddSearchCriteria.Bottom;
                if (greenBackgroundSize < 0)
                {
                    greenBackgroundSize = kButtonSpacing;
                }
                // The new height stacks the lowest button bottom, the add button height, the kept
                // space below it and one spacing.
                int endOfTheGreenBar = maxButtomOfButtons + btnAddSearchCriteria.Height + greenBackgroundSize;
                int endOfMyIdealWorld = endOfTheGreenBar + kButtonSpacing;

                if (endOfMyIdealWorld != Height)
                {
                    // Changing Size raises OnSizeChanged, which, unless initializing, requests
                    // another layout pass.
                    Size = new Size(Width, endOfMyIdealWorld);
                }

                // The add button is pinned 4 pixels above the client bottom, horizontally
                // unchanged.
                btnAddSearchCriteria.Location = new Point(btnAddSearchCriteria.Left, ClientRectangle.Size.Height - btnAddSearchCriteria.Height - 4);
                SafeInvalidate(true);
            }
        }

        /// <summary>
        /// InitialMinimumSize
        /// </summary>
        protected Size InitialMinimumSize
        {
            get
            {
                return mInitialMinimumSize;
            }
            set
            {
                mInitialMinimumSize = value;
            }
        }
        #endregion Relay Out

        #region AFIdentities

        /// <summary>
        /// SearchByAttribute
        /// </summary>
        public bool SearchByAttribute
        {
            get
            {
                return mSearchByAttribute;
            }
            set
            {
                // Switching between the two element searches drops the cached menus so they are
                // rebuilt for the new mode; setting the same value keeps them.
                bool close = mSearchByAttribute != value;
                mSearchByAttribute = value;
                if (close)
                {
                    ClearMenus();
                }
            }
        }

        /// <summary>
        /// Get the supported AF identities.
        /// </summary>
        public List<AFIdentity> SupportedAFIdentities
        {
            get
            {
                // The list is filled on first read with the same four identities
                // GetSupportedSearchIdentities returns.
                UpdateSupportedAFIdentities();
                return mSupportedAFIdentities;
            }
        }
        #endregion AFIdentities

        #region Border

        /// <summary>
        /// BorderStyle
        /// </summary>
        [DefaultValue(System.Windows.Forms.BorderStyle.FixedSingle)]
        [Description("Gets or sets the border style of the tree view control.")]
        [Bindable(true)]
        [Browsable(true)]
        public new System.Windows.Forms.BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;
            }
        }
        #endregion Border

        #region Expanded Mode

        /// <summary>
        /// ValidExpanisonMode
        /// </summary>
        protected bool ValidExpanisonMode
        {
            // An expanded mode is valid only when it is switched on and an identity other than
            // Invalid has been chosen.
            get { return DisplayExpandedMode && ExpandedModeAFIdentity != AFIdentity.Invalid; }
        }

        /// <summary>
        /// Indicates how the control will display when in an expanded mode.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(AFIdentity.Invalid)]
        [Description("The AF identity to use for the expanded mode.")]
        [Category("AF")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public AFIdentity ExpandedModeAFIdentity
        {
            get { return mExpandedModeAFIdentity; }
            set
            {
                // Values are normalised to plural form before comparing, so a singular and a
                // plural form of the same identity count as no change.
                AFIdentity newValue = AFHelper.GetPluralIdentity(value);
                if (newValue != mExpandedModeAFIdentity)
                {
                    if (PIServerHelper.IsPISDKIdentity(newValue))
                    {
                        //We don't support the PI SDK identity so we always just assume points.
                        newValue = AFIdentity.PIPoint;
                    }

                    // Before storing the new mode the saved full search text is put back, any open
                    // criteria menu is closed, the criteria buttons are hidden and the cached
                    // menus are disposed.
                    afSimpleSearchInputCtrl.Text = LastFullSearchString;
                    CloseMenuStrip(btnAddSearchCriteria.DropDownContextMenuStrip);
                    ClearButtons();
                    ClearMenus();
                    mExpandedModeAFIdentity = newValue;
                }
            }
        }

        /// <summary>
        /// Indicates the control will display an expanded mode for AF types.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        [Description("Indicates the control will display an expanded mode for AF types.")]
        [Category("AF")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public bool DisplayExpandedMode
        {
            get { return mDisplayExpandedMode; }
            set { mDisplayExpandedMode = value; }
        }

        /// <summary>
        /// The AFUITextSearchOption for this search control.
        /// </summary>
        [DefaultValue(OSIsoft.AF.UI.AFUITextSearchOption.Contains)]
        public AFUITextSearchOption AFUITextSearchOption
        {
            get
            {
                return afSimpleSearchInputCtrl.AFUITextSearchOption;
            }
            set
            {
                afSimpleSearchInputCtrl.AFUITextSearchOption = value;
            }
        }
        #endregion Expanded Mode

        #region Menus

        /// <summary>
        /// Takes the field by reference so it is nulled after disposal, letting the lazy properties
        /// create a fresh strip on next use.
        /// </summary>
        private void ClearMenu(ref ContextMenuStrip menu)
        {
            if (menu != null)
            {
                menu.Dispose();
                menu = null;
            }
        }

        private void ClearMenus()
        {
            // The add button is detached first so it does not keep pointing at a strip that is
            // about to be disposed.
            btnAddSearchCriteria.DropDownContextMenuStrip = null;

            ClearMenu(ref mContextMenuStripElementTemplates);
            ClearMenu(ref mContextMenuStripElementsByAttribute);
            ClearMenu(ref mContextMenuStripElements);
            ClearMenu(ref mContextMenuStripPIPoints);
            ClearMenu(ref mContextMenuStripEventFrames);
        }

        /// <summary>
        /// Gets a new context menu strip with the name given.
        /// </summary>
        /// <param name="name">Context menu strip name.</param>
        /// <returns>A new context menu strip with the given name.</returns>
        protected ContextMenuStrip GetNewContextMenuStrip(string name)
        {
            // An empty name yields null, and the lazy properties then keep returning null.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            ContextMenuStrip menu = new ContextMenuStrip();
            menu = new ContextMenuStrip();
            menu.Name = name;
            menu.Size = new System.Drawing.Size(153, 48);
            // Opened hides separators that would sit at an edge or between empty groups; Closing
            // is hooked but its handler does nothing.
            menu.Opened += new EventHandler(contextMenuStrip_Opened);
            menu.Closing += new ToolStripDropDownClosingEventHandler(contextMenuStrip_Closing);
            return menu;
        }

        /// <summary>
        /// ElementTemplatesContextMenuStrip
        /// </summary>
        protected ContextMenuStrip ElementTemplatesContextMenuStrip
        {
            get
            {
                // Built on first read and kept until ClearMenus disposes it.
                if (mContextMenuStripElementTemplates == null)
                {
                    mContextMenuStripElementTemplates = GetNewContextMenuStrip("contextMenuStripElementTemplates");
                }
                return mContextMenuStripElementTemplates;
            }
        }

        /// <summary>
        /// ElementsContextMenuStripByAttribute
        /// </summary>
        protected ContextMenuStrip ElementsContextMenuStripByAttribute
        {
            get
            {
                if (mContextMenuStripElementsByAttribute == null)
                {
                    mContextMenuStripElementsByAttribute = GetNewContextMenuStrip("mContextMenuStripElementsByAttribute");
                }
                return mContextMenuStripElementsByAttribute;
            }
        }

        /// <summary>
        /// ElementsContextMenuStrip
        /// </summary>
        protected ContextMenuStrip ElementsContextMenuStrip
        {
            get
            {
                // Building is attempted only with a search set and no cached strip.
                // AddDefaultButtons is requested on every such attempt, even when no strip
                // results.
                if (AFSearch != null && mContextMenuStripElements == null)
                {
                    AFSearchInformation searchInformation = AddToolStripItems(AFIdentity.Element);
                    if (searchInformation != null)
                    {
                        mContextMenuStripElements = GetNewContextMenuStrip("mContextMenuStripElements");
                        List<ToolStripItem> elementMenuItems = searchInformation.ToolStripMenuItems;
                        if (elementMenuItems != null && elementMenuItems.Count > 0)
                        {
                            // The items come from the search information and are moved into this
                            // strip.
                            foreach (ToolStripItem item in elementMenuItems)
                            {
                                if (item != null)
                                {
                                    mContextMenuStripElements.Items.Add(item);
                                }
                            }
                        }
                    }
                    AddDefaultButtons = true;
                }
                return mContextMenuStripElements;
            }
        }

        /// <summary>
        /// EventFramesContextMenuStrip
        /// </summary>
        protected ContextMenuStrip EventFramesContextMenuStrip
        {
            get
            {
                // Mirrors ElementsContextMenuStrip for event frames.
                if (AFSearch != null && mContextMenuStripEventFrames == null)
                {
                    AFSearchInformation searchInformation = AddToolStripItems(AFIdentity.EventFrame);
                    if (searchInformation != null)
                    {
                        mContextMenuStripEventFrames = GetNewContextMenuStrip("mContextMenuStripEventFrames");
                        List<ToolStripItem> elementMenuItems = searchInformation.ToolStripMenuItems;
                        if (elementMenuItems != null && elementMenuItems.Count > 0)
                        {
                            foreach (ToolStripItem item in elementMenuItems)
                            {
                                if (item != null)
                                {
                                    mContextMenuStripEventFrames.Items.Add(item);
                                }
                            }
                        }
                    }
                    AddDefaultButtons = true;
                }
                return mContextMenuStripEventFrames;
            }
        }

        /// <summary>
        /// AddDefaultButtons
        /// </summary>
        protected bool AddDefaultButtons
        {
            get { return mAddDefaultButtons; }
            set
            {
                mAddDefaultButtons = value;
                // Only true schedules a post-process pass; btnAddSearchCriteria_Paint clears the
                // flag and adds the default buttons.
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// PIPointsContextMenuStrip
        /// </summary>
        protected ContextMenuStrip PIPointsContextMenuStrip
        {
            get
            {
                if (mContextMenuStripPIPoints == null)
                {
                    mContextMenuStripPIPoints = GetNewContextMenuStrip("mContextMenuStripPIPoints");
                }
                return mContextMenuStripPIPoints;
            }
        }
        #endregion Menus

        #region CloseDropDownMenu

        private void CloseMenuStrip(ContextMenuStrip contextMenuStrip)
        {
            // Only a visible strip is closed; a null or hidden one is ignored.
            if (contextMenuStrip != null && contextMenuStrip.Visible)
            {
                contextMenuStrip.Close();
            }
        }

        /// <summary>
        /// UpdateSupportedAFIdentities
        /// </summary>
        protected void UpdateSupportedAFIdentities()
        {
            // Built only once; later calls keep the existing list, including any changes callers
            // made to it.
            if (mSupportedAFIdentities == null)
            {
                mSupportedAFIdentities = new List<AFIdentity>();
                mSupportedAFIdentities.Add(AFIdentity.Element);
                mSupportedAFIdentities.Add(AFIdentity.ElementTemplate);
                mSupportedAFIdentities.Add(AFIdentity.EventFrame);
                mSupportedAFIdentities.Add(AFIdentity.PIPoint);
            }
        }

        /// <summary>
        /// UpdateSearchType
        /// </summary>
        protected void UpdateSearchType()
        {
            // Makes the add button use the menu for the current mode; modes other than Element and
            // EventFrame leave it as it is.
            UpdateSupportedAFIdentities();
            // When the add button has no menu, the strip is assigned and the buttons cleared even
            // if the lazy property returns the same null strip.
            bool addButtons = btnAddSearchCriteria.DropDownContextMenuStrip == null;
            switch (ExpandedModeAFIdentity)
            {
                case AFIdentity.Element:
                    {
                        // The strip is switched, and the buttons cleared, only when it differs
                        // from the one already attached, so a repaint with the same mode keeps the
                        // user's buttons.
                        if (addButtons || !ReferenceEquals(btnAddSearchCriteria.DropDownContextMenuStrip, ElementsContextMenuStrip))
                        {
                            CloseMenuStrip(btnAddSearchCriteria.DropDownContextMenuStrip);
                            btnAddSearchCriteria.DropDownContextMenuStrip = ElementsContextMenuStrip;
                            ClearButtons();
                        }
                    }
                    break;
                case AFIdentity.EventFrame:
                    {
                        if (addButtons || !ReferenceEquals(btnAddSearchCriteria.DropDownContextMenuStrip, EventFramesContextMenuStrip))
                        {
                            CloseMenuStrip(btnAddSearchCriteria.DropDownContextMenuStrip);
                            btnAddSearchCriteria.DropDownContextMenuStrip = EventFramesContextMenuStrip;
                            ClearButtons();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Clear the buttons.
        /// </summary>
        protected void ClearButtons()
        {
            // Forgets the remembered templates, hides every button and shows its menu item again
            // so the criterion can be re-added; the button objects themselves are kept.
            LastAttributeTemplateSelected = null;
            LastElementTemplateSelected = null;
            if (mAFDropDownButtons != null)
            {
                foreach (AFDropDownButtonCtrl dropDownButton in mAFDropDownButtons)
                {
                    if (dropDownButton != null)
                    {
                        ClearDropDownButton(dropDownButton);
                    }
                }
                RelayOutControls = true;
            }
        }
        #endregion CloseDropDownMenu

        #region size related

        /// <summary>
        /// LastFullSize
        /// </summary>
        protected Size LastFullSize
        {
            get { return mLastFullSize; }
            set { mLastFullSize = value; }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        protected bool Initialize
        {
            get { return mInitialize; }
            set { mInitialize = value; }
        }

        /// <summary>
        /// CollapseExpansion
        /// </summary>
        protected bool CollapseExpansion
        {
            get { return mCollapseExpansion; }
            set
            {
                mCollapseExpansion = value;
                // The sizing is applied at once on every set, even when the value does not change.
                UpdateExpansion();
            }
        }

        /// <summary>
        /// On Load.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs only on the first load; later loads leave size and menus as they are.
            if (!Initialize)
            {
                Initialize = true;
                mLastFullSize = Size;
                // Starts collapsed, then UpdateSize recomputes the collapse state from whether the
                // search box is open.
                CollapseExpansion = true;
                UpdateSize();
                //Default add search criteria button to element templates.
                btnAddSearchCriteria.DropDownContextMenuStrip = ElementTemplatesContextMenuStrip;
                // The add button is shown only when the search box is open.
                btnAddSearchCriteria.Visible = afSimpleSearchInputCtrl.Opened;
            }
        }

        /// <summary>
        /// Size changed.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Size changes made while initializing, such as those from UpdateSize, do not update
            // LastFullSize.
            if (Initializing)
            {
                return;
            }
            // While expanded the whole size is remembered; while collapsed only the width is, so
            // reopening keeps the last expanded height.
            if (!CollapseExpansion)
            {
                LastFullSize = Size;
            }
            else
            {
                LastFullSize = new Size(Width, LastFullSize.Height);
            }
            RelayOutControls = true;
        }

        /// <summary>
        /// UpdateExpansion
        /// </summary>
        protected void UpdateExpansion()
        {
            // Collapsed height is always the initial minimum height, which the search box size
            // sets.
            if (CollapseExpansion)
            {
                MinimumSize = InitialMinimumSize;
                Size = new Size(Size.Width, InitialMinimumSize.Height);
            }
            else
            {
                Size newExpandedSize = LastFullSize;
                // The expanded height is recomputed from the visible buttons rather than taken
                // from LastFullSize; only the width comes from there.
                Size newSize = new Size(newExpandedSize.Width, DetermineMinimumExpansionHeight());
                if (newSize.Height != Size.Height || newSize.Width != Size.Width)
                {
                    Size = newSize;
                }
            }
        }

        private void UpdateSize()
        {
            try
            {
                // Initializing makes OnSizeChanged skip its bookkeeping while the size is forced;
                // exceptions are swallowed and the state is always restored.
                SaveInitializingState(true);
                bool opened = afSimpleSearchInputCtrl.Opened;
                CollapseExpansion = !opened;
                UpdateExpansion();
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Records each button's visibility before hiding it, so collapsing loses nothing; entries
        /// for the same button are overwritten.
        /// </summary>
        private void SaveCriteriaButtonsState()
        {
            if (mAFDropDownButtons != null)
            {
                if (mCriteriaButtonsState == null)
                {
                    mCriteriaButtonsState = new Dictionary<AFDropDownButtonCtrl, bool>();
                }

                foreach (AFDropDownButtonCtrl button in mAFDropDownButtons)
                {
                    if (button != null)
                    {
                        mCriteriaButtonsState[button] = button.Visible;
                        button.Visible = false;
                    }
                }
            }
            btnAddSearchCriteria.Visible = false;
        }

        /// <summary>
        /// Shows each saved button again as it was before collapsing, then shows the add button.
        /// </summary>
        private void RestoreCriteriaButtonsState()
        {
            if (mCriteriaButtonsState != null)
            {
                if (mCriteriaButtonsState == null)
                {
                    mCriteriaButtonsState = new Dictionary<AFDropDownButtonCtrl, bool>();
                }

                foreach (KeyValuePair<AFDropDownButtonCtrl, bool> buttonState in mCriteriaButtonsState)
                {
                    AFDropDownButtonCtrl button = buttonState.Key;
                    if (button != null)
                    {
                        button.Visible = buttonState.Value;
                    }
                }
            }
            btnAddSearchCriteria.Visible = true;
        }

        /// <summary>
        /// Restores the buttons when the search box reports Opened and saves and hides them
        /// otherwise; UpdateSize then resizes and the click is passed on to subscribers.
        /// </summary>
        private void afSimpleSearchInputCtrl_OpenCloseButtonClicked(object sender, EventArgs e)
        {
            if (afSimpleSearchInputCtrl.Opened)
            {
                RestoreCriteriaButtonsState();
            }
            else
            {
                SaveCriteriaButtonsState();
            }
            UpdateSize();
            OnOpenCloseButtonClicked(EventArgs.Empty);
        }

        #endregion size related

        #region drop down menu callbacks

        /// <summary>
        /// A separator is needed only when a visible menu item lies somewhere before it and another
        /// visible item lies after it, before the next separator. Index 0 and the last index always
        /// give false.
        /// </summary>
        private bool CheckIfSeparatorNeeded(ContextMenuStrip strip, int separatorIndex)
        {
            if (strip == null)
            {
                return false;
            }
            if (separatorIndex <= 0 || separatorIndex >= strip.Items.Count - 1)
            {
                return false;
            }
            bool needed = false;
            // This scan starts at index 0, not at the previous separator, so any earlier visible
            // item counts.
            for (int count = 0; count < separatorIndex; ++count)
            {
                ToolStripMenuItem item = strip.Items[count] as ToolStripMenuItem;
                if (item != null && item.Visible)
                {
                    needed = true;
                    break;
                }
            }
            if (needed)
            {
                needed = false;
                for (int count = (separatorIndex + 1); count < strip.Items.Count; ++count)
                {
                    if (strip.Items[count] is ToolStripSeparator)
                    {
                        break;
                    }
                    ToolStripMenuItem item = strip.Items[count] as ToolStripMenuItem;
                    if (item != null && item.Visible)
                    {
                        needed = true;
                        break;
                    }
                }
            }
            return needed;
        }

        /// <summary>
        /// Records each separator's index first, then sets visibility: separators first or last in
        /// the strip are hidden, and the others depend on the visible items around them.
        /// </summary>
        private void CheckIfSeparatorNeeded(ContextMenuStrip strip)
        {
            if (strip == null)
            {
                return;
            }
            Dictionary<int, ToolStripSeparator> dictionary = new Dictionary<int, ToolStripSeparator>();
            for (int count = 0; count < strip.Items.Count; ++count)
            {
                ToolStripSeparator separator = strip.Items[count] as ToolStripSeparator;
                if (separator != null)
                {
                    dictionary.Add(count, separator);
                }
            }
            foreach (KeyValuePair<int, ToolStripSeparator> element in dictionary)
            {
                bool visible = true;
                int index = element.Key;
                if (index == 0)
                {
                    visible = false;
                }
                else if (index == (strip.Items.Count - 1))
                {
                    visible = false;
                }
                else
                {
                    visible = CheckIfSeparatorNeeded(strip, index);
                }
                element.Value.Visible = visible;
            }
        }

        /// <summary>
        /// Picks the criteria menu for the current mode; Element mode uses the by-attribute strip
        /// when SearchByAttribute is set, and other modes get null.
        /// </summary>
        private ContextMenuStrip GetContextMenuStrip()
        {
            ContextMenuStrip menuStrip = null;
            switch (ExpandedModeAFIdentity)
            {
                case AFIdentity.Element:
                    if (!SearchByAttribute)
                    {
                        menuStrip = ElementsContextMenuStrip;
                    }
                    else
                    {
                        menuStrip = ElementsContextMenuStripByAttribute;
                    }
                    break;
                case AFIdentity.EventFrame:
                    menuStrip = EventFramesContextMenuStrip;
                    break;
            }
            return menuStrip;
        }

        private void contextMenuStrip_Opened(object sender, EventArgs e)
        {
            CheckIfSeparatorNeeded(sender as ContextMenuStrip);
        }

        /// <summary>
        /// Hides the button and shows its menu item again so the same criterion can be added once
        /// more.
        /// </summary>
        private void ClearDropDownButton(AFDropDownButtonCtrl dropDownButton)
        {
            if (dropDownButton != null)
            {
                if (dropDownButton.AssociatedToolStripItem != null)
                {
                    dropDownButton.AssociatedToolStripItem.Visible = true;
                }
                dropDownButton.Visible = false;
            }
        }

        private void toolStripMenuItemRemoveButton_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            // Before hiding the button, a combo selection is saved under the button's name so a
            // later combo for it starts with the same value.
            if (sender != null)
            {
                AFDropDownButtonCtrl button = item.Tag as AFDropDownButtonCtrl;
                if (button != null)
                {
                    AFComboBox combobox = button.AttachedControl as AFComboBox;
                    if (combobox != null)
                    {
                        object obj = combobox.AFSelection;
                        if (obj != null)
                        {
                            AddInitialValue(button.Name, combobox.AFSelection);
                        }
                    }
                    ClearDropDownButton(button);
                }
                // The relayout closes the gap left by the hidden button.
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// The add button's paint acts as a hook: it runs any pending post-process work, adds the
        /// default buttons once when requested, and syncs the menu with the current mode, on every
        /// repaint.
        /// </summary>
        private void btnAddSearchCriteria_Paint(object sender, PaintEventArgs e)
        {
            HandlePostProcessEvent();
            if (AddDefaultButtons)
            {
                AddDefaultButtons = false;
                AddTheDefaultButtons();
            }
            UpdateSearchType();
        }

        private void AddTheDefaultButtons()
        {
        }

        private void contextMenuStrip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
        }
        #endregion drop down menu callbacks

        #region find

        /// <summary>
        /// Splits on spaces outside double quotes, keeping the quotes in the tokens. For a "b c" d
        /// the tokens are a, "b c" and d; runs of spaces give empty pieces that are dropped, and an
        /// unclosed quote makes the rest of the text one token.
        /// </summary>
        private List<string> SplitToTokens(string query)
        {
            List<string> retval = new List<string>();
            if (!string.IsNullOrEmpty(query))
            {
                bool quoted = false;
                int startIndex = 0;
                string token = string.Empty;
                for (int count = 0; count < query.Length; ++count)
                {
                    char ch = query[count];
                    if (ch == '"')
                    {
                        quoted = !quoted;
                    }
                    else if (ch == ' ' && !quoted)
                    {
                        token = query.Substring(startIndex, count - startIndex).Trim();
                        if (!string.IsNullOrEmpty(token))
                        {
                            retval.Add(token);
                        }
                        startIndex = count + 1;
                    }
                }
                // The text after the last space is added as the final token.
                if (startIndex < query.Length)
                {
                    token = query.Substring(startIndex).Trim();
                    if (!string.IsNullOrEmpty(token))
                    {
                        retval.Add(token);
                    }
                }
            }
            return retval;
        }

        private void UpdateTheDropDowns()
        {
        }

        /// <summary>
        /// Every change to the search box text refreshes the drop-downs, but only once a search has
        /// been assigned.
        /// </summary>
        private void afSimpleSearchInputCtrl_TextChanged(object sender, EventArgs e)
        {
            if (AFSearch != null)
            {
                UpdateTheDropDowns();
            }
        }

        private void afSimpleSearchInputCtrl_SearchChanged(object sender, EventArgs e)
        {
            // Same refresh as for text changes, and SearchChanged is raised whether or not a
            // search is set.
            if (AFSearch != null)
            {
                UpdateTheDropDowns();
            }
            OnSearchChanged(e);
        }

        private void afSimpleSearchInputCtrl_SearchCleared(object sender, EventArgs e)
        {
            OnSearchCleared(e);
        }
        #endregion find

        #region Component Designer generated code

        /// <summary>
        /// Creates the search box and the add-criteria button and wires their events. The search
        /// box starts closed, and this control's minimum height starts at kTextBoxDefaultHeight
        /// until the search box size handler changes it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFAdvancedSearchCtrlCOPY));
            afSimpleSearchInputCtrl = new AFSimpleSearchInputCtrl();
            toolTip = new ToolTip(components);
            btnAddSearchCriteria = new AFDropDownButtonCtrl();
            SuspendLayout();
            // 
            // afSimpleSearchInputCtrl
            // 
            resources.ApplyResources(afSimpleSearchInputCtrl, "afSimpleSearchInputCtrl");
            afSimpleSearchInputCtrl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            afSimpleSearchInputCtrl.MinimumSize = new System.Drawing.Size(40, 20);
            afSimpleSearchInputCtrl.Name = "afSimpleSearchInputCtrl";
            afSimpleSearchInputCtrl.Opened = false;
            afSimpleSearchInputCtrl.ShowOpenCloseButton = true;
            afSimpleSearchInputCtrl.OpenCloseButtonClicked += new AFSimpleSearchInputCtrl.ButtonClickedEventHandler(afSimpleSearchInputCtrl_OpenCloseButtonClicked);
            afSimpleSearchInputCtrl.SearchCleared += new AFSimpleSearchInputCtrl.SearchClearedEventHandler(afSimpleSearchInputCtrl_SearchCleared);
            afSimpleSearchInputCtrl.SearchChanged += new AFSimpleSearchInputCtrl.SearchChangedEventHandler(afSimpleSearchInputCtrl_SearchChanged);
            // 
            // toolTip
            // 
            toolTip.ShowAlways = true;
            // 
            // btnAddSearchCriteria
            // 
            resources.ApplyResources(btnAddSearchCriteria, "btnAddSearchCriteria");
            btnAddSearchCriteria.BackColor = System.Drawing.Color.Transparent;
            btnAddSearchCriteria.Image = Properties.Resources.FindCriteria;
            btnAddSearchCriteria.Name = "btnAddSearchCriteria";
            btnAddSearchCriteria.TransparentColor = System.Drawing.Color.Magenta;
            btnAddSearchCriteria.Paint += new PaintEventHandler(btnAddSearchCriteria_Paint);
            // 
            // AFAdvancedSearchCtrlCOPY
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Controls.Add(afSimpleSearchInputCtrl);
            Controls.Add(btnAddSearchCriteria);
            MinimumSize = new System.Drawing.Size(40, kTextBoxDefaultHeight);
            Name = "AFAdvancedSearchCtrlCOPY";
            ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
