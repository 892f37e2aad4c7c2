/*
 * Searches one AF database for attributes that belong to event frames and returns the ones the
 * user picks. The event-frame criteria are time range, search mode, name, description, template,
 * category and referenced element. The attribute criteria are name, description, category and
 * value type. Criteria live in lock-guarded fields that are mirrored into the form controls and
 * into cached AFEventFrameCriteria and AFAttributeCriteria objects. Unless persistence is turned
 * off, they are read from and written to user settings under a key built from SearchName.
 * BeginSearch runs Search on a background thread, and ThreadProcedure then posts OnSearchComplete
 * to the UI thread to fill the list and re-enable the controls. While the dialog is shown,
 * InitializeShowDialog syncs the pickers first, and EndShowDialog gathers the returned attributes
 * on OK and saves the criteria unless the dialog was cancelled.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using OSIsoft.AF.EventFrame;
namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Event frame attribute search dialog.
    /// </summary>
    [GuidAttribute("62E08B3D-ACC2-4D8E-A8EB-AD0AEC411A34")]
    public class EventFrameAttributeSearchDialog : AFDialogForm
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public EventFrameAttributeSearchDialog()
        {
            // Designer controls must exist first, because InitializeClass configures btnSearch,
            // afListView and afTypesDropDown and then loads the saved criteria.
            InitializeComponent();
            InitializeClass();
        }

        /// <summary>
        /// Constructor.  Passing in false for handlePersistence will turn off registry management and allow you to handle it yourself.
        /// </summary>
        public EventFrameAttributeSearchDialog(bool handlePersistence)
        {
            InitializeComponent();
            // This is set before InitializeClass because InitializeClass ends with
            // CollectSearchCriteria, which returns at once when the flag is false; passing false
            // therefore loads nothing from settings at construction.
            this.mHandlePersistence = handlePersistence;
            InitializeClass();
        }

        #endregion

        /// <summary>
        /// Indicates whether a search has been run with the current criteria.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool SearchDone
        {
            // Search sets this to true. ChildControlChanged and CriteriaChanged set it back to
            // false, and btnOK_Click reads it to decide whether OK must run a search first.
            get { return mbSearchDone; }
        }

        #region Private member data
        #region criteria

        #region constants

        private static string kDefaultNameFilter = string.Empty;
        private static string kDefaultAFStartTimeString = string.Empty;
        private static string kDefaultTemplateName = string.Empty;
        private static string kDefaultOriginalText = string.Empty;
        private static string kDefaultCategory = string.Empty;
        /// <summary>
        /// The category defaults are the localized "Any" label. The ElementCategory and
        /// AttributeCategory getters turn that label into an empty string, which means no category
        /// filter.
        /// </summary>
        private static string kDefaultElementCategory = Properties.Resources.LABEL_Any;
        private static string kDefaultAttributeCategory = Properties.Resources.LABEL_Any;
        /// <summary>
        /// These are relative AF time strings: the window runs from thirty days before now to one
        /// day after now, and RestoreDefaults reapplies them.
        /// </summary>
        private const string kStartTime = "*-30d";
        private const string kEndTime = "*+1d";
        private const string kReferencedElementNameFilter = "";

        #endregion

        #region criteria values

        /// <summary>
        /// The criteria fields below are read by the search thread and written by UI handlers, so
        /// the public properties wrap them in lock(mLockObject).
        /// </summary>
        private string elementCategory = kDefaultElementCategory;
        private string mStartTime = kStartTime;
        private string mEndTime = kEndTime;
        /// <summary>
        /// MaximumQueryCount only accepts positive values, so this field stays above zero.
        /// </summary>
        private int mMaximumQueryCount = kDefaultMaximumQueryCount;
        /// <summary>
        /// mTypeCode is the type to select in the dropdown. The TypeCode property reads the
        /// dropdown itself rather than this field.
        /// </summary>
        private System.TypeCode mTypeCode = kDefaultTypeCode;
        private string attributeCategory = kDefaultAttributeCategory;
        /// <summary>
        /// "*" is the match-all wildcard, so every name and description filter starts out
        /// unrestricted.
        /// </summary>
        private string attributeName = ksMatchAll;
        private string mAttributeDescription = ksMatchAll;
        private string eventFrameName = ksMatchAll;
        private string eventFrameDescription = ksMatchAll;
        private string elementTemplate = ksMatchAll;
        /// <summary>
        /// These back EnablePISystem and EnableDatabase. SetThreadState reapplies them after a
        /// search so that the pickers return to the caller's choice.
        /// </summary>
        private bool mbPISystemEnabled = true;
        private bool mbDatabaseEnabled = true;
        #endregion

        #endregion
        #region members other than criteria
        #region constants

        /// <summary>
        /// Contants used with the registry
        /// </summary>
        private const string ksAttributeSearchDialogPath = "EventFrameAttributeSearchDialog";
        private const string ksAttributeName = "AttributeName";
        private const string ksAttributeDescription = "AttributeDescription";
        private const string ksAttributeCategoryRegistryEntry = "AttributeCategory";
        private const string ksTypeCodeRegistryEntry = "TypeCode";
        private const string ksMaxQueryCountRegistryEntry = "MaxQueryCount";
        #endregion

        /// <summary>
        /// ksMatchAll is both the default filter and an entry that UpdateComboEntries always keeps
        /// in the attribute-name combo.
        /// </summary>
        private const string ksMatchAll = "*";
        /// <summary>
        /// SelectComboEntry uses these characters to tell a wildcard pattern from a plain category
        /// name.
        /// </summary>
        private const string ksAnyRegularExpression = "*[]?";
        private bool mbSearchDone;
        /// <summary>
        /// When true, EndShowDialog and RebuildArrayOfSelected hand back every found row instead of
        /// only the selected rows.
        /// </summary>
        private bool mbReturnEntireQuery;
        /// <summary>
        /// The result list is shared by the search thread and the UI thread and is changed only
        /// under mLockObject. It stays null until a search, a clear or a sort-mode read creates it.
        /// </summary>
        private OSIsoft.AF.Asset.AFAttributeList mAttributeList;
        private bool mbThreadRunning;
        /// <summary>
        /// When set, OnSearchComplete closes the dialog with OK after the search; btnOK_Click sets
        /// it when OK is pressed before any search.
        /// </summary>
        private bool mbExitAppWhenThreadFinishes;
        /// <summary>
        /// True between InitializeShowDialog and EndShowDialog. Search calls Cleanup only when this
        /// is false, that is, when it was called outside a shown dialog.
        /// </summary>
        private bool mbShowDialogCalled;
        private System.Threading.Thread searchThread;
        /// <summary>
        /// The completion delegate is created once and posted with BeginInvoke by both
        /// ThreadProcedure and StopSearch.
        /// </summary>
        private System.EventHandler onSearchComplete;
        private AttributeSearchSortMode sortMode;
        private ListViewColumnSorter lvwColumnSorter;
        /// <summary>
        /// Cached criteria object. The EventFrameCriteria getter creates it on first use and then
        /// overwrites its fields from the dialog's values on every read.
        /// </summary>
        private AFEventFrameCriteria mEventFrameCriteria;
        private const int kDefaultMaximumQueryCount = 1000;
        /// <summary>
        /// Pixel gap left between the right edge of a narrowed criteria field and the right edge of
        /// the criteria control.
        /// </summary>
        private const int l10nSpacing = 4;
        private const bool kDefaultIncludeSubAttributes = true;
        /// <summary>
        /// Designer width of the search button. A larger width later means the localized text
        /// widened the button, and the layout code then squeezes the criteria control.
        /// </summary>
        private int mOriginalButtonWidth;
        private AFAttributeCriteria mAttributeCriteria;
        /// <summary>
        /// Keeps the picker-height scaling to a single time, although
        /// AdjustTheControlsForLocalization runs on every resize.
        /// </summary>
        private bool scaled;
        /// <summary>
        /// Built on first use in ChildControlChanged. It lists controls whose changes come from the
        /// search itself and so must not invalidate it.
        /// </summary>
        private List<Control> mIgnoreChildControlChanges;
        private string mReferencedElementNameFilter = string.Empty;
        private string mSearchName = string.Empty;
        private const TypeCode kDefaultTypeCode = TypeCode.Object;
        /// <summary>
        /// RestoreDefaults and the criteria control both start from this same search mode.
        /// </summary>
        private const OSIsoft.AF.Asset.AFSearchMode kDefaultSearchMode = OSIsoft.AF.Asset.AFSearchMode.Overlapped;
        private OSIsoft.AF.Asset.AFSearchMode mSearchMode = kDefaultSearchMode;
        /// <summary>
        /// Cooperative stop flag. Search checks it after the query returns, and RebuildList checks
        /// it for each row.
        /// </summary>
        private bool mbContinueThread = true;
        private bool mMaxCountChanged;
        /// <summary>
        /// IncludeSubAttributes stores this value, and RestoreDefaults resets it; the query in
        /// Search does not read it.
        /// </summary>
        private bool mbIncludeSubAttributes = kDefaultIncludeSubAttributes;
        private bool mHandlePersistence = true;
        /// <summary>
        /// Becomes true once the Database setter receives a non-null database. From then on
        /// UpdateCriteria pushes the dialog's database into incoming criteria instead of adopting
        /// theirs.
        /// </summary>
        private bool mUserSetDatabase;
        /// <summary>
        /// Set when OK itself started the search; EndShowDialog then returns every row, because the
        /// user never had a chance to select any.
        /// </summary>
        private bool mSearchDoneOnOKPress;
        #endregion

        #endregion
        #region Private methods

        #region Class initialization

        /// <summary>
        /// InitializeClass
        /// </summary>
        private void InitializeClass()
        {
            // The search button draws its icon from the shared small-button image list; Dispose
            // detaches that list again.
            btnSearch.ImageList = AFImageList.ImageListSmallButton;
			btnSearch.ImageIndex = (int)AFImageList.SmallButtonIndex.Search;

            // The column sorter is attached here, detached by RebuildList while rows are added,
            // and reattached afterwards.
            lvwColumnSorter = new ListViewColumnSorter();
            afListView.ListViewItemSorter = lvwColumnSorter;
            afListView.DisallowEmptyListLinks = true;

            //types dropdown
            afTypesDropDown.ShowBasicTypesOnly = true;
            // The object and null entries are included, and the null entry is treated as "any
            // type"; GetTheTypeCode maps a selected null entry to TypeCode.Empty.
            afTypesDropDown.IncludeObject = true;
            afTypesDropDown.IncludeNull = true;
			afTypesDropDown.UseNullAsTheAnything = true;

            // A single delegate instance is reused for every completion post.
            onSearchComplete = new System.EventHandler(OnSearchComplete);

            SetDefaultRegistryKey();
            // These labels are kept out of the base layout pass; PriorToRelayOutLabelsAndControls
            // gives them label columns of their own.
            AddExcludedFromLayoutAdjustmentControl(label1);
            AddExcludedFromLayoutAdjustmentControl(label2);
            AddExcludedFromLayoutAdjustmentControl(label7);
            AddExcludedFromLayoutAdjustmentControl(label9);
            // The width is recorded before any localized relayout can widen the button.
            mOriginalButtonWidth = btnSearch.Width;

            // Loads the saved criteria from user settings; this does nothing when persistence is
            // off.
            CollectSearchCriteria();
        }

        /// <summary>
        /// PriorToRelayOutLabelsAndControls
        /// </summary>
        protected override void PriorToRelayOutLabelsAndControls()
        {
            base.PriorToRelayOutLabelsAndControls();
            // The check keeps repeated relayouts from adding the same label column twice. label2
            // joins label1's column only when AddNewLabelColumn returns a group.
            if (!this.LabelColumnsContainLabel(label1))
            {
                List<Control> group = AddNewLabelColumn(label1);
                if ((group != null))
                {
                    group.Add(label2);
                }
            }
            if (!this.LabelColumnsContainLabel(label7))
            {
                AddNewLabelColumn(label7);
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The shared image list is detached from the search button before the designer
                // components are disposed.
                if (btnSearch != null)
                {
                    btnSearch.ImageList = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Selects the dropdown entry whose text exactly equals the type's string form. When no
        /// entry matches, FindStringExact returns -1 and the current selection stays.
        /// </summary>
        protected void UpdateTypeSelection(AFType type)
        {
            var index = afTypesDropDown.FindStringExact(type.ToString());
            if (0 <= index)
                afTypesDropDown.UpdateSelectedIndex(index);
        }

        /// <summary>
        /// Returns null when there is no database or no category filter; an empty filter includes
        /// the "Any" label, which the getter maps to empty. Otherwise the category is looked up by
        /// name in the database's collection.
        /// </summary>
        private AFCategory GetElementCategory(OSIsoft.AF.AFDatabase database)
        {
            if (database == null || string.IsNullOrEmpty(ElementCategory))
                return null;

            return database.ElementCategories[ElementCategory];
        }

        private AFCategory GetAttributeCategory(OSIsoft.AF.AFDatabase database)
        {
            if (database == null || string.IsNullOrEmpty(AttributeCategory))
                return null;

            return database.AttributeCategories[AttributeCategory];
        }

        /// <summary>
        /// Same pattern as the category helpers: an empty template name gives null, otherwise the
        /// template is looked up by name in the database.
        /// </summary>
        private OSIsoft.AF.Asset.AFElementTemplate GetElementTemplate(OSIsoft.AF.AFDatabase database)
        {
            if (database == null || string.IsNullOrEmpty(ElementTemplate))
                return null;

            return database.ElementTemplates[ElementTemplate];
        }

        /// <summary>
        /// The attribute search criteria in AF style
        /// </summary>
        public AFAttributeCriteria AFAttributeCriteria
        {
            // Each read rebuilds the cached criteria from the current dialog state. The object is
            // created once with the current Database and then mutated in place, so callers holding
            // an earlier result see the new values.
            get
            {
                if (mAttributeCriteria == null)
                    mAttributeCriteria = new AFAttributeCriteria(this.Database);

                // The event-frame part comes from the EventFrameCriteria getter, which itself
                // refreshes from the dialog fields.
                mAttributeCriteria.EventFrameCriteria = EventFrameCriteria;

                mAttributeCriteria.NameFilter = AttributeName;
                mAttributeCriteria.DescriptionFilter = AttributeDescription;
                var cat = GetAttributeCategory(Database);
                mAttributeCriteria.AttributeCategory = cat;

                // Category is also filled with the category name when the named category exists in
                // the database; when it doesn't, Category keeps whatever it held before.
                if (cat != null)
                    mAttributeCriteria.Category = cat.Name;

                // TypeCode and the maximum count are read from the live dropdown and text box,
                // marshalled to the UI thread when needed.
                mAttributeCriteria.TypeCode = TypeCode;
                mAttributeCriteria.MaximumQueryCount = GetMaxQueryCount();
                return mAttributeCriteria;
            }
            set
            {
                // A clone is stored so that later changes to the caller's object do not reach the
                // dialog.
                mAttributeCriteria = value == null ? null : value.Clone();

                if (value != null)
                {
                    // Assigning EventFrameCriteria runs UpdateCriteria, which copies the time
                    // range, filters, template and category into the dialog fields.
                    EventFrameCriteria = value.EventFrameCriteria;
                    AttributeName = value.NameFilter;
                    AttributeDescription = value.DescriptionFilter;

                    // The category object's name wins. The plain Category string is the fallback,
                    // and when both are empty the dialog keeps its current attribute category.
                    if (value.AttributeCategory != null)
                    {
                        AttributeCategory = value.AttributeCategory.Name;
                    }
                    else if (!string.IsNullOrEmpty(value.Category))
                    {
                        AttributeCategory = value.Category;
                    }

                    // The field is written directly because the TypeCode property has no setter;
                    // UpdateDialog later selects this type in the dropdown.
                    mTypeCode = value.TypeCode;
                    // Non-positive counts from the incoming criteria are ignored by the
                    // MaximumQueryCount setter.
                    MaximumQueryCount = value.MaximumQueryCount;
                }
            }
        }

        /// <summary>
        /// Saves the search critria to the registry. This is managed for you.
        /// </summary>
        public override void SaveSearchCriteria()
        {
            // When persistence is off, nothing is written and the caller is expected to store the
            // criteria itself.
            if (!mHandlePersistence)
                return;

            SavePISystemToRegistry();
            SaveAFDatabaseToRegistry();

            // The event-frame criteria are written as a whole through the EventFrameCriteria
            // getter, so they reflect the current dialog fields.
            UserSettings.SetEventFrameCriteria(FullRegistryLocation, EventFrameCriteria);

            UserSettings.SaveRegistryString(FullRegistryLocation, ksAttributeName, AttributeName);
            UserSettings.SaveRegistryString(FullRegistryLocation, ksAttributeDescription, AttributeDescription);

            UserSettings.SaveRegistryString(FullRegistryLocation,
                ksAttributeCategoryRegistryEntry, AttributeCategory);
            // The type is stored as its integer TypeCode value, taken from the dropdown selection
            // rather than from mTypeCode.
            UserSettings.SaveInt(FullRegistryLocation,
                ksTypeCodeRegistryEntry, (int)TypeCode);

            UserSettings.SaveInt(FullRegistryLocation,
                ksMaxQueryCountRegistryEntry, MaximumQueryCount);
        }

        /// <summary>
        /// Collects the search criteria from the registry. This is managed for you.
        /// </summary>
        public override void CollectSearchCriteria()
        {
            // Returns early when persistence is off. This also makes the SearchName setter a no-op
            // for loading in that mode.
            if (!mHandlePersistence)
                return;

            // Passed by ref so that the helper can fill or replace the cached criteria object.
            UserSettings.GetEventFrameCriteria(FullRegistryLocation, ref mEventFrameCriteria);

            // Each read passes the current value as the default, so a missing setting leaves that
            // criterion unchanged.
            AttributeName = UserSettings.GetRegistryString(FullRegistryLocation, ksAttributeName, AttributeName);
            AttributeDescription = UserSettings.GetRegistryString(FullRegistryLocation, ksAttributeDescription, AttributeDescription);

            AttributeCategory = UserSettings.GetRegistryString(FullRegistryLocation,
                ksAttributeCategoryRegistryEntry, AttributeCategory);
            // The saved integer is cast back to a TypeCode and kept in mTypeCode until
            // UpdateDialog or InitializeShowDialog selects it.
            mTypeCode = (TypeCode)UserSettings.GetInt(FullRegistryLocation,
                ksTypeCodeRegistryEntry, (int)TypeCode);

            // Copies the loaded event-frame criteria into the dialog fields. With a null object
            // nothing changes.
            UpdateCriteria(mEventFrameCriteria);

            MaximumQueryCount = UserSettings.GetInt(FullRegistryLocation,
                ksMaxQueryCountRegistryEntry, MaximumQueryCount);

            // The PI System and database are restored from settings only when none has been chosen
            // yet, so a system the caller set earlier is kept.
            if (PISystem == null)
            {
                GetPISystemFromRegistry();
                GetAFDatabaseFromRegistry();
            }
        }

        /// <summary>
        /// UpdateDialog
        /// </summary>
        protected override void UpdateDialog()
        {
            // The category combo is refilled with "Any" at index 0, and the saved category is then
            // selected. An empty category has no wildcard and no exact match, so the combo falls
            // back to index 0, "Any".
            FillCategoryCombos();
            SelectComboEntry(comboAttributeCategories, AttributeCategory);

            UpdateComboEntries();
            // The type dropdown is reloaded for the current database before mTypeCode is selected
            // in it.
            afTypesDropDown.InitializeObject(Database);
            AFType type = new AFType(mTypeCode);
            UpdateTypeSelection(type);

            txtMaximumQueryCount.Value = MaximumQueryCount;

            if (EventFrameCriteria != null)
            {
                // The criteria control receives a freshly refreshed criteria object, so defaults
                // and loaded values appear in its fields.
                eventFrameSearchCriteria.EventFrameCriteria = EventFrameCriteria;
            }
            eventFrameSearchCriteria.UpdateTheFields();
            // Runs last because it may clear AttributeDescription and then writes the result into
            // the description box.
            EnableDescription();
        }

        /// <summary>
        /// InitializeShowDialog
        /// </summary>
        protected override void InitializeShowDialog()
        {
            // Set before anything else so that a Search called during showing skips its Cleanup.
            mbShowDialogCalled = true;
            // To avoid triggering searching while SearchDialog is being initialized in this method
            // we set Initializing flag for the duration of this method.
            try
            {
                // The picker SelectionChange handlers return early while Initializing is set, so
                // the assignments below do not start database reloads.
                SaveInitializingState(true);

                RestoreRegistrySettings(afSystemPicker);

                // A database set by the caller takes precedence, and the pickers are moved to it.
                // Otherwise the dialog adopts whatever database the picker restored.
                if (Database != null)
                {
					afSystemPicker.PISystem = Database.PISystem;
					afDatabasePicker.AFDatabase = Database;
                }
                else
                {
                    Database = this.afDatabasePicker.AFDatabase;
                }

                if ((PISystem != null))
                {
                    AddEvent(PISystem);
                }
                UpdateAFControls();
                // The event-frame start-time field gets the initial focus inside the criteria
                // control.
                eventFrameSearchCriteria.ActiveControl = eventFrameSearchCriteria.txtStartTime;

                // The stored type is selected again after the pickers may have reloaded the
                // dropdown.
                AFType type = new AFType(mTypeCode);
                UpdateTypeSelection(type);

                txtMaximumQueryCount.Value = MaximumQueryCount;

            }
            catch (Exception)
            {
                // Just in case the PI System name is not defined like PISPACE etc.
                // We want the dialog to open even if the PI System does not exist
            }
            finally
            {
                RestoreInitializingState();
            }
            // Runs outside the initializing window. It enables OK and Search only for a connected
            // PI System and then refreshes every field through UpdateDialog.
            SetConnected();
        }

        /// <summary>
        /// EndShowDialog
        /// </summary>
        protected override void EndShowDialog(System.Windows.Forms.DialogResult dr)
        {
            // Results are gathered only for OK; Cancel and other results leave mAttributeList as
            // the search left it.
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // Only SortByList rebuilds the list from the list view here. The other sort
                    // modes keep mAttributeList as filled by Search or RebuildArrayOfSelected, and
                    // the Attributes getter sorts it.
                    if (SortMode == AttributeSearchSortMode.SortByList)
                    {
                        ClearAttributeList();

                        // Every row is returned when the caller asked for the entire query, when
                        // nothing is selected, or when OK itself triggered the search. Rows with a
                        // null Tag, such as the "no matches" row, are skipped.
                        if (ReturnEntireQuery || afListView.SelectedItems.Count <= 0 || SearchDoneOnOKPress)
                        {
                            foreach (System.Windows.Forms.ListViewItem item in afListView.Items)
                            {
                                OSIsoft.AF.Asset.AFAttribute attr = item.Tag as OSIsoft.AF.Asset.AFAttribute;
                                if (attr != null)
                                {
                                    lock (mLockObject)
                                    {
                                        mAttributeList.Add(attr);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Otherwise only the selected rows that carry an attribute are
                            // returned.
                            foreach (System.Windows.Forms.ListViewItem item in afListView.SelectedItems)
                            {
                                OSIsoft.AF.Asset.AFAttribute attr = item.Tag as OSIsoft.AF.Asset.AFAttribute;
                                if (attr != null)
                                {
                                    lock (mLockObject)
                                    {
                                        mAttributeList.Add(attr);
                                    }
                                }
                            }
                        }

                    }
                }
                catch
                {
                }
            }

            Cleanup();

            // Criteria are saved for OK and any other result except Cancel, which the Close button
            // and Escape produce.
            if (dr != System.Windows.Forms.DialogResult.Cancel)
            {
                SaveSearchCriteria();
            }
            mbShowDialogCalled = false;
        }

        /// <summary>
        /// Gets the registry path of the AF objects calling this base object
        /// </summary>
        protected override string FullRegistryLocation
        {
            // Example: with SearchName "Pumps" the key becomes
            // "EventFrameAttributeSearchDialog\Pumps"; with an empty SearchName it is the base key
            // alone.
            get
            {
                string newLocation = ksAttributeSearchDialogPath;
                if (!string.IsNullOrEmpty(this.SearchName))
                {
                    newLocation = String.Format(CultureInfo.CurrentCulture, "{0}\\{1}", ksAttributeSearchDialogPath, this.SearchName);
                }
                return newLocation;
            }
        }

        /// <summary>
        /// AdjustTheControlsForLocalization
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            // No relayout happens while the form is initializing or when automatic child layout is
            // off.
            if (Initializing)
                return;
            if (!this.AutoLayoutChildren)
                return;

            // eventFrameSearchCriteria automatically adjusts its size.
            // When we change eventFrameSearchCriteria's size in this method,
            // we need to ensure the size does not change unexpectedly.
            AnchorStyles anchorStyles = eventFrameSearchCriteria.Anchor;
            // Initializing is raised so that the size changes below do not reset mbSearchDone or
            // fire handlers. The finally block restores it, resumes layout and puts back the saved
            // anchor.
            try
            {
                this.Initializing = true;
                SuspendLayout();

                //to be slim just for the localized width desired
                int left = this.label9.Right + this.label9.Margin.Right;

                var list = new List<Control>() { this.label6, this.label8, this.label5, this.label3, this.label4 };
                int right = 0;
                // The labels are moved right only when label9 reaches past label6. Either way,
                // right ends up as the rightmost label edge. Example: label9.Right 90 with a 3 px
                // margin gives left 93; label6 at 80 moves to 93, and a 60 px label makes right
                // 153, or 156 after label6's margin.
                if (left > this.label6.Left)
                {
                    foreach (Control cnt in list)
                    {
                        cnt.Left = left;
                        if (cnt.Right > right)
                        {
                            right = cnt.Right;
                        }
                    }
                }
                else
                {
                    foreach (Control cnt in list)
                    {
                        if (cnt.Right > right)
                        {
                            right = cnt.Right;
                        }
                    }
                }
                right = right + this.label6.Margin.Right;
                // The input controls are shifted right only when the labels would overlap them;
                // they are never moved left.
                if (right > this.txtAttDescription.Left)
                {
                    var controlsToMove = new List<Control>();
                    controlsToMove.Add(this.comboAttributeMask);
                    controlsToMove.Add(this.txtAttDescription);
                    controlsToMove.Add(this.comboAttributeCategories);
                    controlsToMove.Add(this.afTypesDropDown);
                    controlsToMove.Add(this.txtMaximumQueryCount);

                    foreach (Control ctrl in controlsToMove)
                    {
                        ctrl.Left = right;
                    }
                }

                if (!scaled)
                {
                    // The picker heights are scaled once for the current display scale; the scaled
                    // flag stops repeated resizes from compounding it.
                    afSystemPicker.Height = AFOperations.ScaleInt(afSystemPicker.Height);
                    afDatabasePicker.Height = AFOperations.ScaleInt(afDatabasePicker.Height);
                    this.scaled = true;
                }

                afDatabasePicker.MakeCombosEqualWidth(afSystemPicker);

                // AFEventFrameSearchCriteria is actually taller than it needs to be. Make it a better height.
                eventFrameSearchCriteria.MinimizeToTemplateBottom();
                // And this may fix a width problem on localized systems. Sigh.
                int newCriteriaWidth = DrawingHelper.GetMinimumWidth(this, eventFrameSearchCriteria.Controls);
                if (newCriteriaWidth > eventFrameSearchCriteria.Width)
                {
                    eventFrameSearchCriteria.MinimumSize = new System.Drawing.Size(newCriteriaWidth, eventFrameSearchCriteria.MinimumSize.Height);
                    DrawingHelper.AdjustMinimumWidth(this, new Control[] { eventFrameSearchCriteria });
                }

                // Search or Stop grew past its designer width, so the criteria control must give
                // up width. Its right anchor is removed so that the resize is not undone by
                // anchoring.
                if (btnSearch.Width > mOriginalButtonWidth || btnStopSearch.Width > mOriginalButtonWidth)
                {
                    eventFrameSearchCriteria.Anchor &= ~AnchorStyles.Right;
                    var width = Math.Max(btnSearch.Width, btnStopSearch.Width);

                    CorrectButtonSizes(btnSearch, btnStopSearch, false);

                    // overlapRight is compared with the screen X of the search button to find how
                    // far the criteria control runs under the buttons.
                    int overlapRight = eventFrameSearchCriteria.GetOverlappingRight(new Control[] { btnSearch, btnStopSearch });

                    var pt = PointToScreen(btnSearch.Location);

                    // Need to split between left of zero or not
                    if (pt.X >= 0 && overlapRight > pt.X)
                    {
                        int a = 0;
                        int b = overlapRight - pt.X;
                        var delta = Math.Max(a, b + btnSearch.Margin.Left);

                        width = eventFrameSearchCriteria.Width -= delta;
                        // The minimum size is lowered when needed, and Width is assigned again,
                        // because a width below MinimumSize would otherwise be clamped back.
                        if (width < eventFrameSearchCriteria.MinimumSize.Width)
                        {
                            eventFrameSearchCriteria.MinimumSize = new Size(width, eventFrameSearchCriteria.MinimumSize.Height);
                        }
                        eventFrameSearchCriteria.Width = width;
                    }
                    else if (pt.X < 0 && overlapRight > pt.X)
                    {
                        int a = 0;
                        int b = Math.Abs(pt.X) - Math.Abs(overlapRight);
                        var delta = Math.Max(a, b + btnSearch.Margin.Left);

                        width = eventFrameSearchCriteria.Width -= Math.Abs(delta);
                        if (width < eventFrameSearchCriteria.MinimumSize.Width)
                        {
                            eventFrameSearchCriteria.MinimumSize = new Size(width, eventFrameSearchCriteria.MinimumSize.Height);
                        }
                        eventFrameSearchCriteria.Width = width;
                    }
                }

                // The maximum-count box is sized to match the type dropdown, and the bottom
                // buttons are laid out from the right.
                DrawingHelper.AdjustWidth(txtMaximumQueryCount, afTypesDropDown);
                DrawingHelper.LayoutFromHorizontalRight(new Control[] { btnOK, btnClose, btnRestoreDefaults });

                // The criteria control's template field is the vertical reference: the Stop button
                // is placed at its height and Search directly above it.
                Control walk = eventFrameSearchCriteria.GetTemplateControl();
                if (walk != null && walk.Parent != null)
                {
                    // The location is converted from the template field's parent to screen
                    // coordinates and then into the coordinates of the search button's parent,
                    // which both buttons share.
                    Point pt = walk.Parent.PointToScreen(walk.Location);
                    Point otherPt = btnSearch.Parent.PointToClient(pt);
                    btnStopSearch.Top = otherPt.Y;
                    SituateAbove(btnSearch, btnStopSearch);

                    // The group box is stretched so that its bottom sits one Stop-button margin
                    // below that button.
                    pt = btnStopSearch.Parent.PointToScreen(new Point(btnStopSearch.Left, btnStopSearch.Bottom));
                    Point pt1 = groupBox1.Parent.PointToScreen(groupBox1.Location);
                    groupBox1.Height = pt.Y - pt1.Y + btnStopSearch.Margin.Bottom;

                    // The criteria control's height leaves the same gap at the bottom as its top
                    // offset inside the group box.
                    eventFrameSearchCriteria.Height = groupBox1.Height - (eventFrameSearchCriteria.Top * 2);

                    // panel1, the found-count box and the list view are then stacked in that
                    // order. The list view fills the space down to the OK button, minus the
                    // margins.
                    SituateBelow(groupBox1, panel1);

                    SituateBelow(panel1, txtFoundCount);
                    DrawingHelper.CenterInVertical(label7, txtFoundCount);

                    SituateBelow(txtFoundCount, afListView);
                    afListView.Height = (btnOK.Top - btnOK.Margin.Top) - afListView.Margin.Bottom - afListView.Top;
                    btnSearch.BringToFront();
                }

                // Each of these four named children of the criteria control that extends past the
                // control's width is narrowed to end 4 px inside it. Example: txtName with Right
                // 410 in a 400 px control loses 14 px and ends at 396. Any exception ends the
                // adjustment early, and the finally block still restores layout, anchor and
                // Initializing.
                if (eventFrameSearchCriteria.Controls["txtName"].Right > eventFrameSearchCriteria.Width)
                {
                    eventFrameSearchCriteria.Controls["txtName"].Width -= eventFrameSearchCriteria.Controls["txtName"].Right - eventFrameSearchCriteria.Width + l10nSpacing;
                }
                if (eventFrameSearchCriteria.Controls["txtDescription"].Right > eventFrameSearchCriteria.Width)
                {
                    eventFrameSearchCriteria.Controls["txtDescription"].Width -= eventFrameSearchCriteria.Controls["txtDescription"].Right - eventFrameSearchCriteria.Width + l10nSpacing;
                }
                if (eventFrameSearchCriteria.Controls["comboCategory"].Right > eventFrameSearchCriteria.Width)
                {
                    eventFrameSearchCriteria.Controls["comboCategory"].Width -= eventFrameSearchCriteria.Controls["comboCategory"].Right - eventFrameSearchCriteria.Width + l10nSpacing;
                }
                if (eventFrameSearchCriteria.Controls["cmbTemplate"].Right > eventFrameSearchCriteria.Width)
                {
                    eventFrameSearchCriteria.Controls["cmbTemplate"].Width -= eventFrameSearchCriteria.Controls["cmbTemplate"].Right - eventFrameSearchCriteria.Width + l10nSpacing;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                ResumeLayout();
                eventFrameSearchCriteria.Anchor = anchorStyles;
                this.Initializing = false;
            }
        }

        /// <summary>
        /// Places bottom just under top, separated by both margins. Example: top.Bottom 200 with
        /// margins of 3 and 3 gives bottom.Top 206. Null or identical controls are ignored.
        /// </summary>
        private static void SituateBelow(Control top, Control bottom)
        {
            if (top == null || bottom == null) return;
            if (top.Equals(bottom)) return;
            bottom.Top = top.Bottom + top.Margin.Bottom + bottom.Margin.Top;
        }

        /// <summary>
        /// Moves top so that its bottom edge sits top.Margin.Bottom above bottom. Example:
        /// bottom.Top 100 with a 23 px height and a 3 px margin gives top.Top 74.
        /// </summary>
        private static void SituateAbove(Control top, Control bottom)
        {
            if (top == null || bottom == null) return;
            if (top.Equals(bottom)) return;
            top.Top = bottom.Top - top.Height - top.Margin.Bottom;
        }

        /// <summary>
        /// OnSizeChanged
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Every resize asks the base form to run the localization layout again.
            AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// This stays false until OnLoad, so control changes made during construction and setup
        /// never clear mbSearchDone.
        /// </summary>
        private bool StartListeningToControlChanges { get; set; }

        /// <summary>
        /// ChildControlChanged
        /// </summary>
        protected override void ChildControlChanged(object sender)
        {
            // Any edit to a criteria control marks the last search as stale, so OK runs a new
            // search. Buttons are skipped, and so are the found-count box and list view, which the
            // search itself changes.
            base.ChildControlChanged(sender);

            if (!StartListeningToControlChanges)
                return;
            if (this.Initializing)
                return;

            Control control = sender as System.Windows.Forms.Control;
            if (control == null)
                return;

            if (control is Button)
                return;

            if (mIgnoreChildControlChanges == null)
                mIgnoreChildControlChanges = new List<Control>(new Control[] { txtFoundCount, afListView });

            if (mIgnoreChildControlChanges != null
                && mIgnoreChildControlChanges.Contains(control))
            {
                return;
            }

            mbSearchDone = false;
        }

        /// <summary>
        /// OnLoad
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Listening starts only after the base load has finished its own control setup.
            AdjustControlsForLocalization = true;
            StartListeningToControlChanges = true;
        }

        protected bool MaxCountChanged
        {
            get { return mMaxCountChanged; }
            set { mMaxCountChanged = value; }
        }
        #endregion

        #endregion
        #region Internal Methods
        #region Element Search
        #region criteria

        /// <summary>
        /// Maximum query count to return from the query
        /// </summary>
        [DefaultValue(kDefaultMaximumQueryCount)]
        [Bindable(false)]
        [Browsable(true)]
        [Description("The maximum query count to return from the query. Only values greater than 0 will be accepted.")]
        [Category("AF")]
        public int MaximumQueryCount
        {
            // Values of zero or below are ignored. Example: setting 0 leaves the previous count,
            // such as 1000, in place.
            get { return mMaximumQueryCount; }
            set
            {
                if (value > 0)
                    mMaximumQueryCount = value;
            }
        }

        public bool IncludeSubAttributes
        {
            get { return mbIncludeSubAttributes; }
            set { mbIncludeSubAttributes = value; }
        }

        #endregion

        #region threading

        #region methods

        /// <summary>
        /// starts the search
        /// </summary>
        private void BeginSearch()
        {
            // Only one search can run at a time; a second request is ignored while the flag is
            // set.
            if (this.ThreadRunning) { return; }

            // A window handle is required because completion is posted with BeginInvoke; without
            // one no search starts and no flag changes.
            if (this.IsHandleCreated)
            {
                // The flags are set before the thread starts. SetThreadState locks the inputs and
                // makes Stop the Enter-key button.
                ThreadRunning = true;
                SetThreadState(true);
                ContinueThread = true;
                this.searchThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.ThreadProcedure));
                this.searchThread.Name = "EventFrameAttributeSearchThread";
                // The thread inherits the UI culture so that the localized "searching" and
                // found-count texts it formats match the dialog's language.
                this.searchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                // As a background thread it cannot keep the process alive after the dialog's
                // application exits.
                this.searchThread.IsBackground = true;
                this.searchThread.Start();
            }
        }

        /// <summary>
        /// Routine which is called for the search thread
        /// </summary>
        private void ThreadProcedure()
        {
            try
            {
                // With no database the thread does nothing but still posts completion, so the
                // controls are re-enabled.
                if (Database != null)
                {
                    this.Search(Database);
                }
            }
            finally
            {
                // The flag is cleared in finally so that a failed search still allows a new one.
                ThreadRunning = false;
                // Completion is posted only while the form exists and only if this thread is still
                // the current search. StopSearch clears searchThread after posting its own
                // completion, so a stopped thread posts no second one.
                if (!IsDisposed && searchThread == System.Threading.Thread.CurrentThread)
                {
                    BeginInvoke(onSearchComplete, new object[] { this, EventArgs.Empty });
                }
            }
        }

        /// <summary>
        /// The search completion event
        /// </summary>
        private event System.EventHandler SearchComplete;

        #endregion

        #region event handling

        protected override void OnHandleDestroyed(EventArgs e)
        {
            try
            {
                // The search is stopped when the window is really destroyed, not when the handle
                // is recreated for a style change.
                if (!this.RecreatingHandle)
                {
                    StopSearch();
                }
            }
            catch (Exception)
            {
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Runs on the UI thread. The list is rebuilt from mAttributeList, the name combo
        /// refreshed, the inputs unlocked and subscribers notified.
        /// </summary>
        private void OnSearchComplete(object sender, System.EventArgs e)
        {
            RebuildList();
            UpdateComboEntries();
            SetThreadState(false);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            if (this.SearchComplete != null)
            {
                SearchComplete(sender, e);
            }
            // When OK started the search, the dialog closes with OK once. The flag is cleared
            // first so that a later search does not close it again.
            if (ExitAppWhenThreadFinishes)
            {
                ExitAppWhenThreadFinishes = false;
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// Stop the search routine.
        /// </summary>
        private void StopSearch()
        {
            // StopSearch only signals and does not wait: ContinueThread goes false and completion
            // is posted at once. Because ContinueThread stays false until the next BeginSearch,
            // that RebuildList adds no rows and shows the "no matches" row.
            if (!ThreadRunning) { return; }

            ContinueThread = false;

            if (!IsDisposed)
            {
                BeginInvoke(onSearchComplete, new object[] { this, EventArgs.Empty });
            }

            searchThread = null;

            ThreadRunning = false;
        }

        /// <summary>
        /// The thread flags below are read by the search thread and written by the UI, so each
        /// access takes mLockObject.
        /// </summary>
        private bool ExitAppWhenThreadFinishes
        {
            get
            {
                lock (mLockObject)
                {
                    return mbExitAppWhenThreadFinishes;
                }
            }
            set
            {
                lock (mLockObject)
                {
                    mbExitAppWhenThreadFinishes = value;
                }
            }
        }
        private bool ThreadRunning
        {
            get
            {
                lock (mLockObject)
                {
                    return mbThreadRunning;
                }
            }
            set
            {
                lock (mLockObject)
                {
                    mbThreadRunning = value;
                }
            }
        }
        private bool ContinueThread
        {
            get
            {
                lock (mLockObject)
                {
                    return mbContinueThread;
                }
            }
            set
            {
                lock (mLockObject)
                {
                    mbContinueThread = value;
                }
            }
        }
        #endregion
        #endregion
        #endregion

        #region criteria

        /// <summary>
        /// An Event Frame Name templated on which to search. Supports wildcards
        /// </summary>
        [Localizable(true)]
        public string EventFrameName
        {
            get { lock (mLockObject) { return eventFrameName; } }
            // The value is trimmed on assignment, so callers must pass a non-null string.
            set { lock (mLockObject) { eventFrameName = value.Trim(); } }
        }

        /// <summary>
        /// A description templated on which to search. Supports wildcards
        /// </summary>
        [Localizable(true)]
        public string EventFrameDescription
        {
            get { lock (mLockObject) { return eventFrameDescription; } }
            set { lock (mLockObject) { eventFrameDescription = value.Trim(); } }
        }

        #endregion

        #region PISystem, Database

        /// <summary>
        /// Makes sure that the picker and the form are both pointing to the same 
        /// database.
        /// </summary>
        protected override void UpdateAFControls()
        {
            // Pushes the dialog's PI System and database into the pickers, assigning only where
            // they differ. A null PI System clears the system of both pickers.
            lock (mLockObject)
            {
                if (this.PISystem != null)
                {
                    if (!this.PISystem.Equals(afSystemPicker.AFSelection))
                    {
                        afSystemPicker.PISystem = this.PISystem;
                    }

                    if (!this.PISystem.Equals(afDatabasePicker.PISystem))
                    {
                        afDatabasePicker.PISystem = this.PISystem;
                    }
                }
                else
                {
                    if (afSystemPicker.PISystem != null)
                    {
                        afSystemPicker.PISystem = null;
                    }

                    if (afDatabasePicker.PISystem != null)
                    {
                        afDatabasePicker.PISystem = null;
                    }
                }

                // The database picker follows Database in the same way and is cleared when
                // Database is null.
                if (Database != null)
                {
                    if (!(Database).Equals(afDatabasePicker.AFSelection))
                    {
                        afDatabasePicker.AFSelection = Database;
                    }
                }
                else if (afDatabasePicker.AFSelection != null)
                {
                    afDatabasePicker.AFSelection = null;
                }
            }
        }

        /// <summary>
        /// Runs under Initializing so that the picker changes do not reach this dialog's selection
        /// handlers. The whole picker and each of its sub-features follow the one flag.
        /// </summary>
        private void PISystemEnableChange(bool bEnabled)
        {
            try
            {
                SaveInitializingState(true);
                this.afSystemPicker.Enabled = bEnabled;
                afSystemPicker.Enabled = bEnabled;
                afSystemPicker.EnableComboBox = bEnabled;
                afSystemPicker.EnableDelete = bEnabled;
                afSystemPicker.EnableFind = bEnabled;
                afSystemPicker.EnableList = bEnabled;
                afSystemPicker.EnableNavigation = bEnabled;
                afSystemPicker.EnableNew = bEnabled;
                afSystemPicker.EnableProperties = bEnabled;

            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        private void DatabaseEnableChange(bool bEnabled)
        {
            try
            {
                SaveInitializingState(true);
                this.afDatabasePicker.Enabled = bEnabled;
                afDatabasePicker.Enabled = bEnabled;
                afDatabasePicker.EnableComboBox = bEnabled;
                afDatabasePicker.EnableDelete = bEnabled;
                afDatabasePicker.EnableFind = bEnabled;
                afDatabasePicker.EnableList = bEnabled;
                afDatabasePicker.EnableNavigation = bEnabled;
                afDatabasePicker.EnableNew = bEnabled;
                afDatabasePicker.EnableProperties = bEnabled;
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
        /// Enables or disables the PI System picker on this dialog.
        /// </summary>
        public bool EnablePISystem
        {
            get { return this.mbPISystemEnabled; }
            // The flag is stored before it is applied, because SetThreadState later reapplies the
            // stored value after a search.
            set
            {
                this.mbPISystemEnabled = value;
                this.PISystemEnableChange(this.mbPISystemEnabled);
            }
        }

        /// <summary>
        /// Enables or disables the AF Database picker on this dialog.
        /// </summary>
        public bool EnableDatabase
        {
            get { return this.mbDatabaseEnabled; }
            set
            {
                this.mbDatabaseEnabled = value;
                DatabaseEnableChange(this.mbDatabaseEnabled);
            }
        }

        /// <summary>
        /// The Database being searched. You have the option to let AF determine the selection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override AFDatabase Database
        {
            get
            {
                lock (mLockObject)
                {
                    return base.Database;
                }
            }
            // A non-null database marks the choice as made by the user. The database is then
            // pushed into the event-frame criteria, creating them if needed, and into the pickers.
            // Exceptions are swallowed, so the setter never throws.
            set
            {
                try
                {
                    base.Database = value;
                    if (value != null)
                        mUserSetDatabase = true;
                    EventFrameCriteria.Database = value;
                    UpdateAFControls();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// A template or set of templates on which to search. This parameter will be ignored if the Element Search box is not checked.
        /// </summary>
        [Localizable(true)]
        public string ElementTemplate
        {
            get { lock (mLockObject) { return elementTemplate; } }
            set { lock (mLockObject) { elementTemplate = value; } }
        }

        /// <summary>
        /// Determine whether search will return specific list view items or the entire query
        /// </summary>
        public bool ReturnEntireQuery
        {
            get { lock (mLockObject) { return mbReturnEntireQuery; } }
            set { lock (mLockObject) { mbReturnEntireQuery = value; } }
        }

        /// <summary>
        /// An Attribute Name templated on which to search. Supports wildcards
        /// </summary>
        [Localizable(true)]
        public string AttributeName
        {
            get { lock (mLockObject) { return attributeName; } }
            set { lock (mLockObject) { attributeName = value.Trim(); } }
        }

        /// <summary>
        /// A description templated on which to search. Supports wildcards
        /// </summary>
        [Localizable(true)]
        public string AttributeDescription
        {
            get { lock (mLockObject) { return mAttributeDescription; } }
            set { lock (mLockObject) { mAttributeDescription = value.Trim(); } }
        }

        /// <summary>
        /// Gets/sets the element category
        /// </summary>
        [Localizable(true)]
        public string ElementCategory
        {
            // The localized "Any" label is normalized to an empty string on read, and the stored
            // value is changed too. Example: after "Any" is chosen, the first read returns "" and
            // so does every later one.
            get
            {
                lock (mLockObject)
                {
                    if (Properties.Resources.LABEL_Any == elementCategory)
                    {
                        elementCategory = string.Empty;
                    }
                    return elementCategory;
                }
            }
            set { lock (mLockObject) { elementCategory = value; } }
        }

        /// <summary>
        /// Gets/sets the Attribute category
        /// </summary>
        [Localizable(true)]
        public string AttributeCategory
        {
            get
            {
                lock (mLockObject)
                {
                    if (Properties.Resources.LABEL_Any == attributeCategory)
                    {
                        attributeCategory = string.Empty;
                    }
                    return attributeCategory;
                }
            }
            set { lock (mLockObject) { attributeCategory = value; } }
        }

        /// <summary>
        /// Determines whether the list box allows multiple selections or a single selection
        /// </summary>
        public bool MultiSelect
        {
            // This delegates straight to the list view; Ctrl+A selects all rows only when it is
            // true.
            get { lock (mLockObject) { return afListView.MultiSelect; } }
            set { lock (mLockObject) { afListView.MultiSelect = value; } }
        }

        /// <summary>
        /// Gets the AFAttributeList of AFAttributes
        /// </summary>
        public OSIsoft.AF.Asset.AFAttributeList Attributes
        {
            // In the attribute and element sort modes the list is sorted in place with
            // TransferCompareClass on every read. In SortByList it is returned as collected, which
            // is null until something has created it.
            get
            {
                lock (mLockObject)
                {
                    if (AttributeSearchSortMode.SortByAttribute == sortMode
                        || AttributeSearchSortMode.SortByElement == sortMode)
                    {
                        TransferCompareClass sorter = new TransferCompareClass(sortMode);
                        InitializeAttributeList();
                        mAttributeList.Sort(sorter);
                    }
                    return mAttributeList;
                }
            }
        }

        /// <summary>
        /// Display mode for the Attribute Search Dialog results
        /// </summary>
        public AttributeSearchSortMode SortMode
        {
            get { lock (mLockObject) { return sortMode; } }
            set { lock (mLockObject) { sortMode = value; } }
        }

        [Localizable(true)]
        public string ReferencedElementNameFilter
        {
            get { lock (mLockObject) { return mReferencedElementNameFilter; } }
            set { lock (mLockObject) { mReferencedElementNameFilter = value; } }
        }

        /// <summary>
        /// Used as part of the path for registry settings associated with this AFObject. Please make sure that 
        /// the name would be valid as part of a path. 
        /// </summary>
        [Localizable(true)]
        public string SearchName
        {
            get { lock (mLockObject) { return mSearchName; } }
            // A new name changes FullRegistryLocation, so the criteria are reloaded from the new
            // key right away.
            set
            {
                lock (mLockObject)
                {
                    mSearchName = value;
                }
                CollectSearchCriteria();
            }
        }

        [Localizable(true)]
        public string StartTime
        {
            get { lock (mLockObject) { return mStartTime; } }
            set { lock (mLockObject) { mStartTime = value; } }
        }

        [Localizable(true)]
        public string EndTime
        {
            get { lock (mLockObject) { return mEndTime; } }
            set { lock (mLockObject) { mEndTime = value; } }
        }

        public OSIsoft.AF.Asset.AFSearchMode SearchMode
        {
            get { lock (mLockObject) { return this.mSearchMode; } }
            set { lock (mLockObject) { this.mSearchMode = value; } }
        }

        /// <summary>
        /// The Event Frame search criteria in AF style
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFEventFrameCriteria EventFrameCriteria
        {
            // Created on first use with the current database. Afterwards every read copies the
            // dialog's time range, search mode, filters, template, category and referenced-element
            // filter into it, which overwrites direct edits callers made to those fields.
            get
            {
                if (mEventFrameCriteria == null)
                    mEventFrameCriteria = new AFEventFrameCriteria(Database, true);
                if (mEventFrameCriteria != null)
                {
                    mEventFrameCriteria.Database = Database;
                    mEventFrameCriteria.SearchMode = this.SearchMode;
                    mEventFrameCriteria.StartTime = this.StartTime;
                    mEventFrameCriteria.EndTime = this.EndTime;
                    mEventFrameCriteria.NameFilter = this.EventFrameName;
                    mEventFrameCriteria.DescriptionFilter = this.EventFrameDescription;
                    mEventFrameCriteria.TemplateName = this.ElementTemplate;
                    mEventFrameCriteria.Category = this.ElementCategory;
                    mEventFrameCriteria.ReferencedElementNameFilter = this.ReferencedElementNameFilter;
                }
                return mEventFrameCriteria;
            }
            set
            {
                // A clone is cached, and the fields are copied from the caller's object. A null
                // value clears the cache but leaves the fields as they were.
                this.mEventFrameCriteria = value == null ? null : value.Clone();
                UpdateCriteria(value);
            }
        }
        /// <summary>
        /// Update the form with the EventFrame Search Criteria passed in.
        /// </summary>
        /// <param name="eventFrameCriteria"></param>
        protected void UpdateCriteria(AFEventFrameCriteria eventFrameCriteria)
        {
            // While no database has been set by the user, the criteria's database is adopted
            // straight into the base field, which bypasses the Database setter and its picker
            // update. Once a database is set, the dialog's database is written into the passed
            // criteria object instead.
            if (eventFrameCriteria != null)
            {
                if (!this.mUserSetDatabase)
                    mDatabase = eventFrameCriteria.Database;
                else if (mDatabase != null)
                {
                    eventFrameCriteria.Database = mDatabase;
                }

                SearchMode = eventFrameCriteria.SearchMode;

                StartTime = eventFrameCriteria.StartTime;
                EndTime = eventFrameCriteria.EndTime;
                // The name and description setters trim, so the criteria must carry non-null
                // filters.
                EventFrameName = eventFrameCriteria.NameFilter;
                EventFrameDescription = eventFrameCriteria.DescriptionFilter;
                ElementTemplate = eventFrameCriteria.TemplateName;
                ElementCategory = eventFrameCriteria.Category;
                ReferencedElementNameFilter = eventFrameCriteria.ReferencedElementNameFilter;
            }
        }
        #endregion

        #region List view, attribute list

        /// <summary>
        /// Builds one row whose columns match the designer order: attribute name, owner name, start
        /// time, end time, description. The times are filled only when the owner is an event frame.
        /// The attribute goes into Tag for EndShowDialog and RebuildArrayOfSelected. A null
        /// attribute gives a null item.
        /// </summary>
        private static System.Windows.Forms.ListViewItem AddAttributeItem(OSIsoft.AF.Asset.AFAttribute attr)
        {
            System.Windows.Forms.ListViewItem item = null;
            if (attr != null)
            {
                item = new System.Windows.Forms.ListViewItem(attr.Name);
                item.SubItems.Add(attr.Element.Name);
                if (attr.Element is OSIsoft.AF.EventFrame.AFEventFrame)
                {
                    item.SubItems.Add(((OSIsoft.AF.EventFrame.AFEventFrame)attr.Element).StartTime.ToString());
                    item.SubItems.Add(((OSIsoft.AF.EventFrame.AFEventFrame)attr.Element).EndTime.ToString());
                }
                else
                {
                    item.SubItems.Add(String.Empty);
                    item.SubItems.Add(String.Empty);
                }
                item.SubItems.Add(attr.Description);
                item.Tag = attr;
            }
            return item;
        }

        /// <summary>
        /// The list is created on first use and otherwise emptied in place, so holders of the list
        /// object see it cleared.
        /// </summary>
        private void ClearAttributeList()
        {
            lock (mLockObject)
            {
                if (mAttributeList == null)
                {
                    mAttributeList = new OSIsoft.AF.Asset.AFAttributeList();
                }
                else
                {
                    mAttributeList.Clear();
                }
            }
        }

        /// <summary>
        /// AttributeList is needed for sort by attribute and sort by element.
        /// Since we don't have listview item type AFAttribute, this list is necessary.
        /// </summary>
        private void InitializeAttributeList()
        {
            lock (mLockObject)
            {
                if (mAttributeList == null)
                {
                    mAttributeList = new OSIsoft.AF.Asset.AFAttributeList();
                }
            }
        }
        #endregion

        #region Search
        /// <summary>
        /// Performs a search for attributes.
        /// </summary>
        /// <param name="database"></param>
        public void Search([Optional] OSIsoft.AF.AFDatabase database)
        {
            // Runs on the search thread from ThreadProcedure or directly when called by a caller.
            // A database passed in replaces the dialog's database through the setter, which marks
            // it as user-set and updates the pickers.
            try
            {
                SetWaitCursor(this, true);

                if (database != null && Database != database)
                {
                    Database = database;
                }
                if (Database == null)
                {
                    return;
                }

                System.Threading.Thread.Sleep(1);

                // The search counts as done as soon as the query starts, so OK after a failed
                // search closes the dialog instead of searching again.
                mbSearchDone = true;

                // Everything the query needs is gathered first. GetMaxQueryCount and TypeCode
                // marshal to the UI thread when called from the search thread.
                var elemCat = AFHelper.FindCategory(Database, ElementCategory, AFIdentity.CategoryElement);
                var atrCat = AFHelper.FindCategory(Database, AttributeCategory, AFIdentity.CategoryAttribute);
                // An empty template name gives null, meaning no template filter.
                var template = !string.IsNullOrEmpty(ElementTemplate)
                                            ? Database.ElementTemplates[ElementTemplate]
                                            : null;
                var maxCount = GetMaxQueryCount();
                var typeCode = TypeCode;
                var durQueries = this.eventFrameSearchCriteria.DurationQueries;

                UpdateTextBoxInvoke(txtFoundCount, Properties.Resources.TITLE_Searching);

                // One server query, sorted by name ascending, starting at index 0 and returning at
                // most maxCount attributes.
                OSIsoft.AF.Asset.AFAttributeList afAttributeList =
                    AFAttribute.FindEventFrameAttributes(Database,
                                                         SearchMode, StartTime, EndTime,
                                                         eventFrameSearchCriteria.SearchRoot,
                                                         EventFrameName, EventFrameDescription, ReferencedElementNameFilter, elemCat, template, durQueries,
                                                         AttributeName, AttributeDescription, atrCat, typeCode,
                                                         true, AFSortField.Name, AFSortOrder.Ascending, 0, maxCount);

                ClearAttributeList();

                // A stop requested during the query returns here with an empty list. The finally
                // block restores the cursor, and the Cleanup step below is skipped.
                if (!ContinueThread)
                    return;

                if (afAttributeList != null)
                {
                    if (afAttributeList.Count > 0)
                    {
                        foreach (OSIsoft.AF.Asset.AFAttribute attr in afAttributeList)
                        {
                            lock (mLockObject)
                            {
                                mAttributeList.Add(attr);
                            }
                        }
                    }
                }

                // Example: 25 attributes give FMT_FoundCount formatted with 25 and the localized
                // attributes label, and that text goes into the found-count box.
                int nCount = AFFormBase.AFValid(mAttributeList) ? mAttributeList.Count : 0;
                string sCount = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Properties.Resources.FMT_FoundCount, nCount, Properties.Resources.IDENTITY_Attributes);
                UpdateTextBoxInvoke(txtFoundCount, sCount);
                ClearSelections(afListView);
            }
            catch (Exception e)
            {
                // Errors are shown to the user, and the message also replaces the found-count
                // text.
                DisplayErrorMessage(null, e);
                UpdateTextBoxInvoke(txtFoundCount, e.Message);
            }
            finally
            {
                SetWaitCursor(this, false);
            }
            // Outside a shown dialog, Search cleans up itself.
            if (!mbShowDialogCalled)
            {
                Cleanup();
            }
        }

        protected int GetMaxQueryCount()
        {
            // The default of 1000 is returned when the form is disposed, the box is empty or the
            // text does not parse. Example: "250" gives 250, and "abc" gives 1000.
            int nMax = kDefaultMaximumQueryCount;
            if (IsDisposed)
            {
                return nMax;
            }

            if (txtMaximumQueryCount.InvokeRequired)
            {
                // Off the UI thread, the method runs itself again on the UI thread through Invoke
                // and returns that result.
                GetMaxQueryCountCallback method = new GetMaxQueryCountCallback(GetMaxQueryCount);
                nMax = (int)Invoke(method);
            }
            else
            {
                if (!string.IsNullOrEmpty(txtMaximumQueryCount.Text))
                {
                    try
                    {
                        nMax = int.Parse(txtMaximumQueryCount.Text, System.Globalization.CultureInfo.CurrentCulture);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return nMax;
        }

        /// <summary>
        /// Keeps the database picker on the dialog's PI System while that system is connected; with
        /// no system or a disconnected one the picker is cleared. Failures are swallowed.
        /// </summary>
        private void UpdateDatabaseControl()
        {
            try
            {
                // Ensure the Database control's PI System is the same.
                if (this.PISystem != null)
                {
                    if (this.PISystem.ConnectionInfo.IsConnected)
                    {
                        if (!this.PISystem.Equals(afDatabasePicker.PISystem))
                            afDatabasePicker.PISystem = this.PISystem;
                    }
                    else
                    {
                        afDatabasePicker.PISystem = null;
                    }
                }
                else
                {
                    afDatabasePicker.PISystem = null;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// SetConnected - Overload for controlling the connection state
        /// </summary>
        protected override void SetConnected()
        {
            try
            {
                if (this.PISystem != null)
                {
                    bool bInitializeDialog;
                    if ((this.PISystem != null))
                    {
                        bInitializeDialog = this.PISystem.ConnectionInfo.IsConnected;
                    }
                    else
                    {
                        bInitializeDialog = false;
                    }
                    // OK and Search are enabled only for a connected PI System with no search
                    // running.
                    if (this.PISystem.ConnectionInfo.IsConnected)
                    {
                        btnOK.Enabled = !this.ThreadRunning;
                        btnSearch.Enabled = !this.ThreadRunning;
                    }
                    else
                    {
                        btnOK.Enabled = false;
                        btnSearch.Enabled = false;
                    }
                }
                else
                {
                    btnOK.Enabled = false;
                    btnSearch.Enabled = false;
                }
                // UpdateDialog runs whatever the connection state is, so the fields always show
                // the current criteria.
                UpdateDialog();
            }
            catch
            {
            }
        }

        private static void AddCategoryEntry(System.Windows.Forms.ComboBox combo, AFCategory category)
        {
            if ((category != null))
            {
                combo.Items.Add(category.Name);
            }
        }

        /// <summary>
        /// Inserts the "Any" option at index 0. Causes SelectedIndex to be set to 0.
        /// </summary>
        /// <param name="combo"></param>
        private static void AddCategoryEntryAny(System.Windows.Forms.ComboBox combo)
        {
            // Inserting at index 0 shifts the category names down by one, and the selection moves
            // to "Any".
            combo.Items.Insert(0, Properties.Resources.LABEL_Any);
            combo.SelectedIndex = 0;
        }

        /// <summary>
        /// The combo is emptied first; with no database it stays empty, without even "Any". The
        /// database's attribute categories are sorted in place and added by name. "Any" is inserted
        /// in finally, so it is present even if listing fails.
        /// </summary>
        private void FillCategoryCombos()
        {
            comboAttributeCategories.Items.Clear();

            if (Database != null)
            {
                comboAttributeCategories.BeginUpdate();
                try
                {
                    Database.AttributeCategories.Sort();
                    foreach (AFCategory global in Database.AttributeCategories)
                    {
                        AddCategoryEntry(comboAttributeCategories, global);
                    }
                }
                catch (Exception e)
                {
                    DisplayErrorMessage(null, e);
                }
                finally
                {
                    AddCategoryEntryAny(comboAttributeCategories);
                    comboAttributeCategories.EndUpdate();
                }
                // The criteria control is pointed at the same database and refreshes its own
                // fields.
                eventFrameSearchCriteria.Database = Database;
                eventFrameSearchCriteria.UpdateTheFields();
            }
        }

        #endregion

        #region list

        /// <summary>
        /// Build the AFAttributeList based on what is selected in the attribute list view.
        /// Only selected items are considered for AFAttributeList.
        /// Ignored if all items are to be returned. (Use AFAttributeList built by search.) 
        /// </summary>
        private void RebuildArrayOfSelected()
        {
            // The list is replaced only when not returning the whole query and the list view has
            // both rows and a selection; otherwise mAttributeList keeps the full search result.
            // Rows with no attribute in Tag are skipped.
            if (!ReturnEntireQuery && 0 < afListView.Items.Count && 0 < afListView.SelectedItems.Count)
            {
                ClearAttributeList();

                foreach (System.Windows.Forms.ListViewItem item in afListView.SelectedItems)
                {
                    if (item.Tag is OSIsoft.AF.Asset.AFAttribute)
                    {
                        lock (mLockObject)
                        {
                            mAttributeList.Add(item.Tag as OSIsoft.AF.Asset.AFAttribute);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Use AFAttributeList of element directly for AFAttributeList.
        /// No asynchronous search is going on in this case.
        /// </summary>
        /// <param name="element"></param>
        private void UpdateListBasedOnElement(OSIsoft.AF.Asset.AFBaseElement element)
        {
            // Fills the result list with all attributes of one element and redraws the list view.
            // A null element changes nothing.
            if (element != null)
            {
                ClearAttributeList();
                foreach (OSIsoft.AF.Asset.AFAttribute attr in element.Attributes)
                {
                    if (attr != null)
                    {
                        lock (mLockObject)
                        {
                            mAttributeList.Add(attr);
                        }
                    }
                }
                RebuildList();
            }
        }

        private void RebuildList()
        {
            try
            {
                // Runs under Initializing so that the list changes do not mark the search as
                // stale.
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                SaveInitializingState(true);
                afListView.Items.Clear();
                afListView.SuspendLayout();
                afListView.BeginUpdate();
                // The sorter is detached while rows are added, so the list view does not sort on
                // each insert; it is reattached and one Sort runs at the end.
                afListView.ListViewItemSorter = null;
                try
                {
                    InitializeAttributeList();
                    if (mAttributeList != null)
                    {
                        lock (mLockObject)
                        {
                            List<System.Windows.Forms.ListViewItem> items = new List<System.Windows.Forms.ListViewItem>();
                            for (int i = 0; i < mAttributeList.Count; i++)
                            {
                                // After a stop the loop ends early, and only the rows built so far
                                // are shown.
                                if (!ContinueThread)
                                    break;
                                System.Windows.Forms.ListViewItem newItem = AddAttributeItem(mAttributeList[i]);
                                if (newItem != null)
                                {
                                    items.Add(newItem);
                                }
                            }
                            if (items.Count > 0)
                            {
                                afListView.Items.AddRange(items.ToArray());
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    DisplayErrorMessage(null, e);
                }
                afListView.ListViewItemSorter = lvwColumnSorter;
                // The list is sorted by the name column in the order set on the list view, which
                // the designer sets to ascending.
                lvwColumnSorter.SortColumn = 0;
                lvwColumnSorter.Order = afListView.Sorting;
                // An empty result shows a single "no matches" row whose Tag is null, so the
                // result-gathering code skips it.
                if (afListView.Items.Count <= 0)
                {
                    System.Windows.Forms.ListViewItem item = afListView.Items.Add(Properties.Resources.LABEL_NoMatches);
                    item.Tag = null;
                }
                afListView.Sort();
            }
            finally
            {
                afListView.EndUpdate();
                afListView.ResumeLayout();
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        private void SetThreadState(bool bBlockForThread)
        {
            // true locks every criteria input and the OK, Close and Search buttons, and makes Stop
            // the Enter-key button. false restores them with Search as the Enter-key button.
            if (bBlockForThread)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                btnStopSearch.Enabled = true;
                AcceptButton = btnStopSearch;
                btnOK.Enabled = false;
                btnClose.Enabled = false;
                btnSearch.Enabled = false;
                afListView.Enabled = false;
                comboAttributeCategories.Enabled = false;
                comboAttributeMask.Enabled = false;
                txtAttDescription.Enabled = false;
                eventFrameSearchCriteria.ReadOnly = true;
                this.afDatabasePicker.Enabled = false;
                this.afSystemPicker.Enabled = false;
                PISystemEnableChange(false);
                DatabaseEnableChange(false);
                txtMaximumQueryCount.ReadOnly = true;
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
                btnSearch.Enabled = true;
                AcceptButton = btnSearch;
                btnOK.Enabled = true;
                btnClose.Enabled = true;
                afListView.Enabled = true;
                eventFrameSearchCriteria.ReadOnly = false;
                comboAttributeCategories.Enabled = true;
                comboAttributeMask.Enabled = true;
                EnableDescription();
                afDatabasePicker.Enabled = true;
                afSystemPicker.Enabled = true;
                btnStopSearch.Enabled = false;

                // The pickers return to the caller's EnablePISystem and EnableDatabase choices
                // rather than being left enabled.
                PISystemEnableChange(EnablePISystem);
                DatabaseEnableChange(EnableDatabase);
                txtMaximumQueryCount.ReadOnly = false;
            }
        }
        
        private void EnableDescription()
        {
            // The attribute description filter is offered only for a PI System of version 2.7 or
            // later. Otherwise it is cleared and the box is disabled.
            if (Database == null || !AFHelper.PISystemVersionIsMinimum(Database.PISystem, new Version(2, 7)))
            {
                AttributeDescription = string.Empty;
                txtAttDescription.Enabled = false;
            }
            else
            {
                txtAttDescription.Enabled = true;
            }
            // Setting Text fires the TextChanged handler, which writes the same value back into
            // AttributeDescription.
            txtAttDescription.Text = AttributeDescription;
        }
        #endregion
        #endregion
        #region event handlers

        #region controls

        private void afDatabasePicker_SelectionChange(object sender, SelectionChangeEventArgs e)
        {
            // Ignored while initializing. Otherwise the chosen database becomes Database, the PI
            // System follows that database's system, and every field is refreshed.
            if (Initializing)
                return;
            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                Database = (OSIsoft.AF.AFDatabase)e.SelectedObject;
                if (Database != null && this.PISystem != Database.PISystem)
                {
                    this.PISystem = Database.PISystem;
                }
                UpdateDialog();
            }
            finally
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        private static void SelectComboEntry(System.Windows.Forms.ComboBox combo, string sEntry)
        {
            // A pattern is recognised only when a wildcard character appears after the first
            // position, since the test is 0 <. Example: "Temp*" has its wildcard at index 4, so it
            // is inserted at the top if missing and then selected.
            if (0 < sEntry.IndexOfAny(ksAnyRegularExpression.ToCharArray()))
            {
                int i = combo.FindStringExact(sEntry);
                if (i < 0)
                {
                    combo.Items.Insert(0, sEntry);
                    i = 0;
                }
                combo.SelectedIndex = i;
            }
            else if (0 < combo.Items.Count)
            {
                int n = combo.FindStringExact(sEntry);
                if (0 <= n)
                {
                    combo.SelectedIndex = n;
                }
                else
                {
                    combo.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Inserts the entry at the top only when it is not already present, so the list never
        /// holds duplicates.
        /// </summary>
        private static void AddComboEntry(System.Windows.Forms.ComboBox combo, string sEntry)
        {
            if (0 < combo.Items.Count)
            {
                int i = combo.FindStringExact(sEntry);
                if (i < 0)
                {
                    combo.Items.Insert(0, sEntry);
                }
            }
            else
            {
                combo.Items.Insert(0, sEntry);
            }
        }

        private void UpdateComboEntry(System.Windows.Forms.ComboBox combo, string sEntry)
        {
            // Text is set before the entry is added. Setting Text fires TextChanged, which writes
            // the same name back into AttributeName.
            combo.Text = sEntry;
            AddComboEntry(combo, sEntry);
        }

        private void UpdateComboEntries()
        {
            // "*" is always kept as a choice in the name combo, and the combo then shows the
            // current name filter.
            AddComboEntry(comboAttributeMask, ksMatchAll);

            UpdateComboEntry(comboAttributeMask, AttributeName);
        }

        /// <summary>
        /// Only the event-frame criteria are validated; the attribute fields are accepted as typed.
        /// </summary>
        private bool ValidCriteria()
        {
            // Event Frame filter criteria

            if (!eventFrameSearchCriteria.ValidCriteria())
                return false;

            return true;
        }

        #region ListView

        private void afListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            // Clicking the sorted column flips its order, and clicking another column sorts that
            // column ascending.
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                if (lvwColumnSorter.Order == System.Windows.Forms.SortOrder.Ascending)
                {
                    lvwColumnSorter.Order = System.Windows.Forms.SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
                }
            }
            else
            {
                lvwColumnSorter.SortColumn = e.Column;
                lvwColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
            }
            afListView.Sort();
        }

        #endregion

        #region buttons

        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Invalid criteria stop the search before any thread starts.
            if (!ValidCriteria())
            {
                return;
            }
            BeginSearch();
        }

        protected bool SearchDoneOnOKPress
        {
            get { return mSearchDoneOnOKPress; }
            set { mSearchDoneOnOKPress = value; }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // With no valid search yet, OK first runs one. The flags make OnSearchComplete close
            // the dialog with OK and make EndShowDialog return every row. If BeginSearch starts no
            // thread, the dialog stays open.
            if (!mbSearchDone)
            {
                if (!ValidCriteria())
                {
                    return;
                }
                this.ExitAppWhenThreadFinishes = true;
                this.BeginSearch();
                this.SearchDoneOnOKPress = true;
            }
            else
            {
                // With a current search, the selection is collected and the dialog closes with OK.
                RebuildArrayOfSelected();
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }
        #endregion

        #region combos

        /// <summary>
        /// Returns the selected item's text, trimmed, or else the typed text. An empty item list
        /// gives "" even when text was typed.
        /// </summary>
        private static string GetComboSelection(System.Windows.Forms.ComboBox combo)
        {
            string result = string.Empty;
            if (0 < combo.Items.Count)
            {
                if (0 <= combo.SelectedIndex)
                {
                    result = combo.Items[combo.SelectedIndex].ToString().Trim();
                }
                else
                {
                    result = combo.Text.Trim();
                }
            }
            return result;
        }

        private void comboAttributeMask_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            AttributeName = GetComboSelection(comboAttributeMask);
        }

        private void txtAttDescription_TextChanged(object sender, System.EventArgs e)
        {
            AttributeDescription = txtAttDescription.Text;
        }

        #endregion

        private void afListView_DoubleClick(object sender, System.EventArgs e)
        {
            // A double-click accepts the selection, unless the caller wants the whole query
            // returned.
            if (!ReturnEntireQuery && afListView.SelectedItems.Count > 0)
            {
                RebuildArrayOfSelected();
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void comboAttributeMask_TextChanged(object sender, System.EventArgs e)
        {
            AttributeName = comboAttributeMask.Text;
        }

        private void btnStopSearch_Click(object sender, System.EventArgs e)
        {
            // Only signals the thread, which finishes its current query before checking
            // ContinueThread. The exit flag is cleared so that stopping a search started by OK
            // does not close the dialog.
            ExitAppWhenThreadFinishes = false;
            ContinueThread = false;
            btnStopSearch.Enabled = false;
        }

        private void afSystemPicker_SelectionChange(object sender, SelectionChangeEventArgs e)
        {
            // Ignored while initializing. Otherwise the chosen system becomes PISystem, and the
            // shared base update then reloads the pickers with a non-forced update.
            if (Initializing)
                return;

            OSIsoft.AF.PISystem pisystem = e.SelectedObject as OSIsoft.AF.PISystem;
            PISystem = pisystem;

            UpdatePISystem(pisystem, false);
        }

        protected override void UpdatePISystem(OSIsoft.AF.PISystem afSystem, bool bForceUpdate)
        {
            UpdatePISystem(afSystem, bForceUpdate, afSystemPicker, afDatabasePicker);
        }

        /// <summary>
        /// Clear the associated list
        /// </summary>
        /// <param name="afSystem"></param>
        protected override void ClearList(OSIsoft.AF.PISystem afSystem)
        {
            // Acts only when there is no system or it is disconnected: the results and the list
            // view are emptied and Database becomes null.
            if (afSystem == null || (afSystem != null && !afSystem.ConnectionInfo.IsConnected))
            {
                if (mAttributeList != null)
                {
                    mAttributeList.Clear();
                }
                afListView.Items.Clear();
                Database = null;
            }
        }

        private void ConnectionChanged(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            try
            {
                // Connection events can arrive off the UI thread; the handler then runs itself
                // again on the UI thread with the same arguments.
                if (InvokeRequired)
                {
                    EventHandler method = new EventHandler(ConnectionChanged);
                    Invoke(method, new object[] { sender, e });
                }
                else
                {
                    // Under Initializing, the list is cleared for a dropped connection and the PI
                    // System is updated with a forced refresh.
                    SaveInitializingState(true);
                    ClearList(sender as OSIsoft.AF.PISystem);
                    UpdatePISystem(sender as OSIsoft.AF.PISystem, true);
                }
            }
            catch (Exception)
            {
                // Just in case the PI System name is not defined like PISPACE etc.
                // We want the dialog to open even if the PI System does not exist
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Allows us to select all objects via ctrl-A.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+A selects every row when the list view allows multiple selection and has focus.
            // It returns true so the keystroke goes no further; any other key returns false.
            if (keyData == (Keys.A | Keys.Control))
            {
                if (afListView.MultiSelect && afListView.Focused)
                {
                    afListView.BeginUpdate();
                    try
                    {
                        foreach (ListViewItem item in afListView.Items)
                        {
                            item.Selected = true;
                        }
                    }
                    finally
                    {
                        afListView.EndUpdate();
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion
        private void comboAttributeCategories_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // The chosen combo text is stored as is; "Any" is later read back as an empty string.
            AttributeCategory = GetComboSelection(comboAttributeCategories);
        }
        #region event frame search criteria
        private void eventFrameSearchCriteria_CriteriaChanged(object sender, EventArgs e)
        {
            // Going through the EventFrameCriteria setter clones the control's criteria and copies
            // them into the dialog fields. The last search then counts as stale.
            this.EventFrameCriteria = eventFrameSearchCriteria.EventFrameCriteria;
            mbSearchDone = false;
        }
        #endregion

        private delegate TypeCode GetTypeCode();

        private TypeCode GetTheTypeCode()
        {
            // The dialog falls back to TypeCode.Object when it is disposed or when the lookup
            // throws.
            TypeCode result = kDefaultTypeCode;

            if (IsDisposed)
            {
                return result;
            }

            try
            {
                // Off the UI thread the lookup runs again on the UI thread through Invoke.
                if (InvokeRequired)
                {
                    GetTypeCode method = new GetTypeCode(GetTheTypeCode);
                    result = (TypeCode)Invoke(method);
                }
                else
                {
                    AFType afType = null;
                    if (afTypesDropDown.Items.Count > 0 
                        && afTypesDropDown.SelectedIndex >= 0)
                    {
                        afType = afTypesDropDown.Items[afTypesDropDown.SelectedIndex] as AFType;
                    }

                    // A real type maps to its TypeCode, for example a Double value type gives
                    // TypeCode.Double. The null entry, or no selection at all, gives
                    // TypeCode.Empty, which the search treats as any type.
                    if ((afType != null) && (!afType.IsNull))
                    {
                        return Type.GetTypeCode(afType.VarType);
                    }

                    if ((afType != null) && (afType.IsNull))
                    {
                        return TypeCode.Empty;
                    }

                    // The user wants all types to be returned
                    result = TypeCode.Empty;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        protected TypeCode TypeCode
        {
            // Reads the dropdown on every access, so the criteria always use what is shown there,
            // not mTypeCode.
            get { return GetTheTypeCode(); }
        }

        protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            // The help topic opens only when the base class has not handled the request.
            if (hevent.Handled)
                return;
            AFHelp.ShowHelpTopic("AF.chm", "GUID-00373F12-02A7-47BB-B0E6-0E4DCC7B418B.html");
            hevent.Handled = true;
        }

        private void RestoreDefaults()
        {
            // Every criterion goes back to its default. UpdateDialog then pushes the defaults into
            // the combos, the type dropdown and, through the EventFrameCriteria getter, the
            // criteria control.
            AttributeName = ksMatchAll;
            AttributeDescription = ksMatchAll;
            AttributeCategory = kDefaultAttributeCategory;
            ElementCategory = kDefaultElementCategory;
            EventFrameName = ksMatchAll;
            EventFrameDescription = ksMatchAll;
            ElementTemplate = ksMatchAll;
            IncludeSubAttributes = kDefaultIncludeSubAttributes;
            MaximumQueryCount = kDefaultMaximumQueryCount;
            this.StartTime = kStartTime;
            this.EndTime = kEndTime;
            mTypeCode = kDefaultTypeCode;
            this.SearchMode = kDefaultSearchMode;
            UpdateDialog();
            if (this.eventFrameSearchCriteria != null)
            {
                // The count box takes the criteria control's own maximum; its ValueChanged handler
                // then stores that in MaximumQueryCount if it is positive.
                txtMaximumQueryCount.Value = this.eventFrameSearchCriteria.MaximumQueryCount;
            }
        }

        private void btnRestoreDefaults_Click(object sender, System.EventArgs e)
        {
            RestoreDefaults();
        }

        private void txtMaximumQueryCount_ValueChanged(object sender, System.EventArgs e)
        {
            // Edits in the count box go through the setter, so zero or negative entries do not
            // replace the stored count.
            MaximumQueryCount = txtMaximumQueryCount.Value;
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnStopSearch;
        private AFComboBox comboAttributeMask;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        /// <summary>
        /// Results grid; each row's Tag holds its AFAttribute, or null for the "no matches" row.
        /// </summary>
        private AFListView afListView;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader Description;
        private AFComboBox comboAttributeCategories;
        private System.Windows.Forms.ColumnHeader EventFrame;
        private AFDatabasePicker afDatabasePicker;
        private PISystemPicker afSystemPicker;
        private System.Windows.Forms.ColumnHeader columnHeaderStartTime;
        private System.Windows.Forms.ColumnHeader columnHeaderEndTime;
        private System.Windows.Forms.GroupBox groupBox1;
        private AFTypesDropDown afTypesDropDown;
        private System.Windows.Forms.Label label3;
        private AFIntegerTextBoxCtrl txtMaximumQueryCount;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtFoundCount;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ToolTip toolTip;
        private AFButton btnRestoreDefaults;
        /// <summary>
        /// Embedded control that edits the event-frame criteria. Its CriteriaChanged event feeds
        /// eventFrameSearchCriteria_CriteriaChanged, and its template field anchors the button
        /// layout.
        /// </summary>
        private AFEventFrameSearchCriteria eventFrameSearchCriteria;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtAttDescription;

        /// <summary>
        /// Localized text and positions come from the resources. The Close button returns Cancel
        /// without validation, and Search starts as the Enter-key button. The criteria control
        /// starts read-only with the default search mode. The count box starts at 1000, matching
        /// kDefaultMaximumQueryCount.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventFrameAttributeSearchDialog));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnStopSearch = new System.Windows.Forms.Button();
            this.comboAttributeMask = new AFComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.afDatabasePicker = new AFDatabasePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.afListView = new AFListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.EventFrame = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStartTime = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEndTime = new System.Windows.Forms.ColumnHeader();
            this.Description = new System.Windows.Forms.ColumnHeader();
            this.comboAttributeCategories = new AFComboBox();
            this.afSystemPicker = new PISystemPicker();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.eventFrameSearchCriteria = new AFEventFrameSearchCriteria();
            this.afTypesDropDown = new AFTypesDropDown();
            this.label3 = new System.Windows.Forms.Label();
            this.txtMaximumQueryCount = new AFIntegerTextBoxCtrl();
            this.label4 = new System.Windows.Forms.Label();
            this.txtFoundCount = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnRestoreDefaults = new AFButton();
            this.label8 = new System.Windows.Forms.Label();
            this.txtAttDescription = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Name = "panel1";
            // 
            // btnStopSearch
            // 
            resources.ApplyResources(this.btnStopSearch, "btnStopSearch");
            this.btnStopSearch.Name = "btnStopSearch";
            this.btnStopSearch.Click += new System.EventHandler(this.btnStopSearch_Click);
            // 
            // comboAttributeMask
            // 
            resources.ApplyResources(this.comboAttributeMask, "comboAttributeMask");
            this.comboAttributeMask.DropDownHeight = 1200;
            this.comboAttributeMask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.comboAttributeMask.Items.AddRange(new object[] {
            resources.GetString("comboAttributeMask.Items")});
            this.comboAttributeMask.Name = "comboAttributeMask";
            this.comboAttributeMask.SelectionChangeCommitted += new System.EventHandler(this.comboAttributeMask_SelectionChangeCommitted);
            this.comboAttributeMask.TextChanged += new System.EventHandler(this.comboAttributeMask_TextChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // afDatabasePicker
            // 
            resources.ApplyResources(this.afDatabasePicker, "afDatabasePicker");
            this.afDatabasePicker.EnableNavigation = false;
            this.afDatabasePicker.Name = "afDatabasePicker";
            this.afDatabasePicker.ShowBegin = false;
            this.afDatabasePicker.ShowDelete = false;
            this.afDatabasePicker.ShowEnd = false;
            this.afDatabasePicker.ShowFind = false;
            this.afDatabasePicker.ShowNavigation = false;
            this.afDatabasePicker.ShowNew = false;
            this.afDatabasePicker.ShowNext = false;
            this.afDatabasePicker.ShowPrevious = false;
            this.afDatabasePicker.SelectionChange += new SelectionChangeEventHandler(this.afDatabasePicker_SelectionChange);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.CausesValidation = false;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            // 
            // afListView
            // 
            resources.ApplyResources(this.afListView, "afListView");
            this.afListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.EventFrame,
            this.columnHeaderStartTime,
            this.columnHeaderEndTime,
            this.Description});
            this.afListView.HideSelection = false;
            this.afListView.Name = "afListView";
            this.afListView.ShowItemToolTips = true;
            this.afListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.afListView.UseCompatibleStateImageBehavior = false;
            this.afListView.View = System.Windows.Forms.View.Details;
            this.afListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.afListView_ColumnClick);
            this.afListView.DoubleClick += new System.EventHandler(this.afListView_DoubleClick);
            // 
            // columnName
            // 
            this.columnName.Name = "columnName";
            resources.ApplyResources(this.columnName, "columnName");
            // 
            // EventFrame
            // 
            resources.ApplyResources(this.EventFrame, "EventFrame");
            // 
            // columnHeaderStartTime
            // 
            resources.ApplyResources(this.columnHeaderStartTime, "columnHeaderStartTime");
            // 
            // columnHeaderEndTime
            // 
            resources.ApplyResources(this.columnHeaderEndTime, "columnHeaderEndTime");
            // 
            // Description
            // 
            resources.ApplyResources(this.Description, "Description");
            // 
            // comboAttributeCategories
            // 
            resources.ApplyResources(this.comboAttributeCategories, "comboAttributeCategories");
            this.comboAttributeCategories.DropDownHeight = 1200;
            this.comboAttributeCategories.Name = "comboAttributeCategories";
            this.comboAttributeCategories.SelectionChangeCommitted += new System.EventHandler(this.comboAttributeCategories_SelectionChangeCommitted);
            // 
            // afSystemPicker
            // 
            resources.ApplyResources(this.afSystemPicker, "afSystemPicker");
            this.afSystemPicker.Cursor = System.Windows.Forms.Cursors.Default;
            this.afSystemPicker.EnableDelete = false;
            this.afSystemPicker.EnableNew = false;
            this.afSystemPicker.EnableProperties = false;
            this.afSystemPicker.LoginPromptSetting = PISystemPicker.LoginPromptSettingOptions.Default;
            this.afSystemPicker.Name = "afSystemPicker";
            this.afSystemPicker.ShowBegin = false;
            this.afSystemPicker.ShowDelete = false;
            this.afSystemPicker.ShowEnd = false;
            this.afSystemPicker.ShowFind = false;
            this.afSystemPicker.ShowNavigation = false;
            this.afSystemPicker.ShowNew = false;
            this.afSystemPicker.ShowNext = false;
            this.afSystemPicker.ShowPrevious = false;
            this.afSystemPicker.ShowProperties = false;
            this.afSystemPicker.SelectionChange += new SelectionChangeEventHandler(this.afSystemPicker_SelectionChange);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.btnStopSearch);
            this.groupBox1.Controls.Add(this.btnSearch);
            this.groupBox1.Controls.Add(this.eventFrameSearchCriteria);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // eventFrameSearchCriteria
            // 
            resources.ApplyResources(this.eventFrameSearchCriteria, "eventFrameSearchCriteria");
            this.eventFrameSearchCriteria.Name = "eventFrameSearchCriteria";
            this.eventFrameSearchCriteria.ReadOnly = true;
            this.eventFrameSearchCriteria.SearchMode = kDefaultSearchMode;
            this.eventFrameSearchCriteria.SearchRoot = null;
            this.eventFrameSearchCriteria.CriteriaChanged += new AFEventFrameSearchCriteria.CriteriaChangedEventHandler(this.eventFrameSearchCriteria_CriteriaChanged);
            // 
            // afTypesDropDown
            // 
            resources.ApplyResources(this.afTypesDropDown, "afTypesDropDown");
            this.afTypesDropDown.DropDownHeight = 1200;
            this.afTypesDropDown.FormattingEnabled = true;
            this.afTypesDropDown.IncludeObject = true;
            this.afTypesDropDown.Name = "afTypesDropDown";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtMaximumQueryCount
            // 
            resources.ApplyResources(this.txtMaximumQueryCount, "txtMaximumQueryCount");
            this.txtMaximumQueryCount.DefaultInteger = 1000;
            this.txtMaximumQueryCount.Name = "txtMaximumQueryCount";
            this.txtMaximumQueryCount.Value = 1000;
            this.txtMaximumQueryCount.ValueChanged += new AFIntegerTextBoxCtrl.ValueChangeEventHandler(this.txtMaximumQueryCount_ValueChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtFoundCount
            // 
            resources.ApplyResources(this.txtFoundCount, "txtFoundCount");
            this.txtFoundCount.Name = "txtFoundCount";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // btnRestoreDefaults
            // 
            resources.ApplyResources(this.btnRestoreDefaults, "btnRestoreDefaults");
            this.btnRestoreDefaults.Name = "btnRestoreDefaults";
            this.toolTip.SetToolTip(this.btnRestoreDefaults, resources.GetString("btnRestoreDefaults.ToolTip"));
            this.btnRestoreDefaults.UseVisualStyleBackColor = true;
            this.btnRestoreDefaults.Click += new System.EventHandler(this.btnRestoreDefaults_Click);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // txtAttDescription
            // 
            resources.ApplyResources(this.txtAttDescription, "txtAttDescription");
            this.txtAttDescription.Name = "txtAttDescription";
            this.txtAttDescription.TextChanged += new System.EventHandler(this.txtAttDescription_TextChanged);
            // 
            // EventFrameAttributeSearchDialog
            // 
            this.AcceptButton = this.btnSearch;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.txtAttDescription);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.btnRestoreDefaults);
            this.Controls.Add(this.txtFoundCount);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtMaximumQueryCount);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.afTypesDropDown);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.afDatabasePicker);
            this.Controls.Add(this.afSystemPicker);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.comboAttributeMask);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.afListView);
            this.Controls.Add(this.comboAttributeCategories);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EventFrameAttributeSearchDialog";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
