/*
 * Loads a collection into the grid and rebuilds its rows and columns. SetAFCollection(IAFList,
 * object, string, object) is the public entry. It resets everything with StandardReset, records
 * the context, path and filter, checks the user's rights and rebuilds the type lists. It then
 * hands the list to SetAFCollection(IAFList), which picks a display by the list's runtime type
 * first and by its ItemIdentity otherwise, then sorts and numbers the rows. The outer finally
 * restores the selection, column widths and visibility and marks the load complete on every path.
 * AddAttributeColumns fixes the column order that the attribute row fillers rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Showing a collection in the grid: resetting the grid, choosing the display for the kind of
    /// collection (attributes, templates, elements, event frames...), the attribute columns and
    /// value cells, column visibility, grouping lists and the operations the hosting grid view calls.
    /// </summary>
    public partial class AFGridViewBase
    {
        /// <summary>Raised when a setting of a shown rule (analysis or time rule) was changed.</summary>
        public event SettingsChangeEventHandler SettingsChange;

        protected virtual void OnSettingsChange(SettingChangeEventArgs e)
        {
            // The handler is copied to a local, so a subscriber removed on another thread between
            // the null test and the call cannot make the call fail.
            SettingsChangeEventHandler handler = SettingsChange;
            if (handler != null)
                handler(this, e);
        }

        #region showing a collection

        /// <summary>
        /// Shows the collection: the grid is reset, the collection and its context are taken over,
        /// the user's rights are checked, and the rows and columns for the kind of collection are
        /// built. The saved sort, column widths and visibility of this kind of collection are applied.
        /// </summary>
        public void SetAFCollection(IAFList list, object afcontext, string afpath, object affilter)
        {
            try
            {
                // The cursor, layout, painting and initializing state are all switched here and
                // undone in the finally block, so a failure while building still leaves the grid
                // usable.
                SetToWaitCursor();
                SuspendLayout();
                BeginUpdate();
                SaveInitializingState(true);
                // Events queued for the previous collection must not be applied to the new one.
                ClearAllPendingEvents();

                StandardReset();
                mAFContext = afcontext;
                mAFPath = afpath;
                mAFFilter = affilter;
                // mCaseContext is set only when the context is a case; AddAttributeColumns then
                // adds the case columns, and UpdateAttributeValue shows case results.
                mCaseContext = afcontext as AFCase;

                if (AFValid(list))
                {
                    AFList = list;
                    DoTheSecurityCheck(list);
                    AFIdentity identity = AFListIdentity;
                    // Moving to another kind of collection clears the remembered selected item,
                    // since it belongs to the old kind.
                    if (identity != LastCollectionIdentity)
                        LastSelectedItem = string.Empty;
                    LastCollectionIdentity = identity;

                    // Both type drop-downs are rebuilt for the list's database, so their choices
                    // come from that database.
                    AFDatabase database = list.Database;
                    afTypesDropDown.InitializeObject(database);
                    afTypesDropDown.RebuildDropDown(false);
                    afEnumOnlyTypesDropDown.InitializeObject(database);
                    afEnumOnlyTypesDropDown.RebuildDropDown(false);

                    AddUOMDatabaseEventHandler(list);
                    // The saved context menu is used when there is one; otherwise the current menu
                    // stays.
                    ContextMenuStrip = OldContextMenuStrip ?? ContextMenuStrip;
                    InitializeAttributeValues();
                    SetAFCollection(list);
                }
            }
            finally
            {
                RestoreInitializingState();
                EndUpdate();
                ResumeLayout();
                // Transfers and event frames are not sorted on load, and an invalid list sets the
                // flag to false.
                DoInitialSort = AFValid(AFList) && AFList.ItemIdentity != AFIdentity.Transfer && AFList.ItemIdentity != AFIdentity.EventFrame;
                RestoreSelectedState();
                // Column widths and visibility saved for this kind of collection are applied only
                // now that its columns exist.
                RestoreColumnWidths();
                RestoreColumnVisibility();
                UpdateTheCommitOnEnter();
                UpdateScrollbars = true;
                // LoadComplete becomes true on every path, including an invalid list, which leaves
                // only the reset grid.
                LoadComplete = true;
                ResetToDefaultCursor();
                FinishLoad();
            }
        }

        /// <summary>
        /// Builds the rows and columns of the collection with the display for its kind; a collection
        /// the grid has no display for leaves the grid empty. Returns the last row added.
        /// </summary>
        protected AFGridViewRow SetAFCollection(IAFList list)
        {
            // An invalid list empties the grid. Unlike StandardReset, it leaves AFList and the
            // owner fields as they were.
            AFGridViewRow row = null;
            if (!AFValid(list))
            {
                ClearAllRowsAndColumns();
                UpdateScrollbars = true;
                MyInvalidate();
                return null;
            }

            AFList = list;
            // The parent, or the database when the list has no parent, is used only when none is
            // set. After StandardReset it is always set here, while a redraw keeps the parent it
            // had.
            if (CollectionParent == null)
                CollectionParent = (object)list.Parent ?? list.Database;
            // The owning object falls back to that same parent, together with its identity.
            if (AFListOwningObject == null)
            {
                mAFListOwningObject = CollectionParent;
                mAFListOwningIdentity = AFHelper.GetIdentity(CollectionParent);
            }

            // Typed collection classes are tested before ItemIdentity, so their own display is
            // used even when an identity case exists for the same items (AFAttributeTemplates
            // before the AttributeTemplate case). DisplayAFPorts returns no row, so for ports the
            // result is null.
            if (list is AFAttributeTemplates)
                row = DisplayAFAttributeTemplates((AFAttributeTemplates)list, false);
            else if (list is AFPorts)
                DisplayAFPorts((AFPorts)list, false);
            else if (list is AFTables)
                row = DisplayAFTables((AFTables)list, false);
            else if (list is AFTableConnections)
                row = DisplayAFTableConnections((AFTableConnections)list, false);
            else if (list is AFReferenceTypes)
                row = DisplayAFReferenceTypes((AFReferenceTypes)list, false);
            else if (list is AFElementTemplates)
                row = DisplayAFElementTemplates((AFElementTemplates)list, false);
            else if (list is AFAnalysisTemplates)
                row = DisplayAFAnalysisTemplates((AFAnalysisTemplates)list, false);
            else if (list is AFResults)
                row = DisplayAFResults((AFResults)list, false);
            else if (list is AFCategories)
                row = DisplayAFCategories((AFCategories)list);
            else
            {
                // Lists without a typed class are shown by the kind of their items. Elements and
                // models share one display, and so do event frames and cases; an unknown kind
                // empties the grid.
                switch (list.ItemIdentity)
                {
                    case AFIdentity.Attribute:
                        row = DisplayAFAttributes(list, false);
                        break;
                    case AFIdentity.AttributeTemplate:
                        row = DisplayTheAFAttributeTemplates(list, false);
                        break;
                    case AFIdentity.BaseElement:
                        row = DisplayAFBaseElements(list);
                        break;
                    case AFIdentity.Element:
                    case AFIdentity.Model:
                        row = DisplayAFElements(list, true);
                        break;
                    case AFIdentity.EventFrame:
                    case AFIdentity.Case:
                        row = DisplayAFEventFrames(list, true);
                        break;
                    case AFIdentity.Transfer:
                        row = DisplayAFTransfers(list);
                        break;
                    case AFIdentity.AnalysisRule:
                        row = DisplayAFAnalysisRules(list);
                        break;
                    case AFIdentity.TimeRule:
                        row = DisplayAFTimeRules(list);
                        break;
                    case AFIdentity.AnalysisTemplate:
                        row = DisplayAFAnalysisTemplates(list as AFNamedCollectionList<AFAnalysisTemplate>, false);
                        break;
                    case AFIdentity.ElementTemplate:
                        row = DisplayAFElementTemplates(list as AFNamedCollectionList<AFElementTemplate>, false);
                        break;
                    default:
                        ClearAllRowsAndColumns();
                        break;
                }
            }

            // The initial sort runs only when it is wanted, when a display has set
            // InitialSortIndex, and when rows are not grouped; grouped rows are ordered by
            // SortGroupRows instead.
            if (DoInitialSort && InitialSortIndex >= 0 && !GroupingIsSet)
                SortColumn(InitialSortIndex);
            // Row indexes are numbered after the sort, so they follow the order shown.
            SetRowIndexes();
            AdjustShiftWidth();
            UpdateScrollbars = true;
            MyInvalidate();
            return row;
        }

        /// <summary>
        /// Shows the categories, a row (name, description) each; a new category adds its row, a changed one
        /// shows its new name and description (<see cref="UpdateGroupRows(object, ArrayList)"/>).
        /// </summary>
        private AFGridViewRow DisplayAFCategories(AFCategories categories)
        {
            AFGridViewRow row = null;
            ClearAllRowsAndColumns();
            AddObjectEvent(CollectionParent);
            // There are no bitmap columns here: on the emptied grid Count is 0, so
            // LastBitmapColumnIndex becomes -1 and the selectable columns start at index 0.
            Columns.LastBitmapColumnIndex = Columns.Count - 1;
            // The name column cannot be hidden and is the initial sort column.
            VisibilityExemptColumnIndex = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Resources.MENU_Name, true));
            InitialSortIndex = Columns.Count - 1;
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), Resources.MENU_Description, true));
            SetColumnWidths();
            foreach (AFCategory category in categories)
            {
                if (AFValid(category))
                    row = AddRow(category);
            }
            return row;
        }

        /// <summary>Adds the row (name, description) of a category.</summary>
        protected AFGridViewRow AddRow(AFCategory category)
        {
            AFGridViewRow row = new AFGridViewRow(this);
            IntializeRow(row, category);
            AddRow(row);
            // Cells 0 and 1 match the name and description columns added by DisplayAFCategories.
            SetTextCell(row, 0, category.Name, true);
            SetTextCell(row, 1, category.Description, true);
            return row;
        }

        /// <summary>Shows the attributes of the collection, flat, as a tree of child attributes, or grouped by category.</summary>
        protected AFGridViewRow DisplayAFAttributes(IAFList attributes)
        {
            return DisplayAFAttributes(attributes, false);
        }

        /// <summary>
        /// Shows the attributes of the collection: the rows of the top attributes, their child
        /// attributes below them (loaded when a row is opened), or groups of attributes by category.
        /// The selection and sort are kept across the rebuild. Returns the last row added.
        /// </summary>
        protected AFGridViewRow DisplayAFAttributes(IAFList attributes, bool bGroupRedisplay)
        {
            AFGridViewRow row = null;
            if (!AFValid(attributes))
                return null;

            AFGridViewColumn savedSortColumn = null;
            SortOrder savedSortOrder = SortOrder.None;
            try
            {
                // Set while rebuilding and cleared in the finally block just before
                // RestoreSelectedState, so the selection is restored once, on the finished rows.
                IgnoreRestoreSelectedState = true;
                SaveSelectedState(false);
                // The sort is saved only when there are columns to read it from, and it is copied
                // to locals because ClearAllRowsAndColumns discards the columns it refers to.
                if (Columns != null && Columns.Count > 0)
                    SaveSortInformation();
                savedSortColumn = SavedSortColumn;
                savedSortOrder = mSavedSortOrder;

                ClearAllRowsAndColumns();

                AFAttributes afAttributes = attributes as AFAttributes;
                object parent = attributes.Parent;
                // An attribute list without a parent falls back to its element, and then to the
                // database.
                if (parent == null && afAttributes != null)
                    parent = afAttributes.Element;
                CollectionParent = parent ?? attributes.Database;
                AddObjectEvent(CollectionParent);

                AddAttributeColumns(attributes);

                ListeningForDatabaseEvents = true;
                AddObjectEvent(attributes.Database);
                FindAnalysisOutputs(false);

                // Row updates are deferred for large lists. For example, with MaximumQueryCount at
                // 1000, a list of 1500 attributes sets DelayUpdateRows, while a list of 800 does
                // not.
                DelayUpdateRows = ((ICollection)attributes).Count > UserSettings.MaximumQueryCount;

                // Flat view: one row per valid attribute, in list order; child attributes are not
                // added here.
                if (!ShowCategories)
                {
                    foreach (object item in attributes)
                    {
                        AFAttribute attribute = item as AFAttribute;
                        if (AFValid(attribute))
                            row = AddRow(attribute);
                    }
                }
                else
                {
                    // Grouped view: the none entry and each distinct valid database category name
                    // become candidate groups. When the database has categories, all the names,
                    // the none entry included, are sorted together.
                    AFCategories afCategories = AFHelper.GetDatabaseCategories(attributes);
                    HybridDictionary categories = new HybridDictionary();
                    ArrayList names = new ArrayList();
                    names.Add(Resources.LABEL_NoneEntry);
                    categories[Resources.LABEL_NoneEntry] = new ArrayList();
                    if (afCategories != null)
                    {
                        foreach (AFCategory category in afCategories)
                        {
                            // A repeated name, or a category named like the none label, is skipped
                            // because the dictionary already holds a list for it.
                            if (!AFValid(category) || categories.Contains(category.Name))
                                continue;
                            names.Add(category.Name);
                            categories[category.Name] = new ArrayList();
                        }
                        names.Sort(new SimpleSorter(false));
                    }
                    // Each attribute is filed under every category it has. BuildCategoriesList
                    // also creates lists for category names missing from the database list, but
                    // only names in names become groups.
                    foreach (object item in attributes)
                        if (AFValid(item))
                            BuildCategoriesList(item, ref categories);

                    // Groups follow the sorted names and empty names get no group row. An
                    // attribute in two categories gets a row in each of the two groups.
                    foreach (string name in names)
                    {
                        ArrayList members = categories[name] as ArrayList;
                        if (members == null || members.Count == 0)
                            continue;
                        AFCategory category = afCategories != null ? afCategories[name] : null;
                        AFGridViewGroupRow groupRow = AddGroupRow(name, category, ShiftWidth);
                        if (groupRow == null)
                            continue;
                        foreach (object member in members)
                        {
                            AFAttribute attribute = member as AFAttribute;
                            if (!AFValid(attribute))
                                continue;
                            row = AddRow(attribute, null, false);
                            if (row != null)
                                groupRow.Add(row);
                        }
                    }
                    // The groups are ordered once they are filled, and then each category group
                    // gets back its saved open or closed state.
                    SortGroupRows();
                    RestoreCategoryGroupState(this);
                }
            }
            finally
            {
                IgnoreRestoreSelectedState = false;
                SetRowIndexes();
                RestoreSelectedState();
                // The saved sort is put back by column id rather than index because the columns
                // were recreated; SaveSortInformation then records it again.
                if (savedSortColumn != null && savedSortOrder != SortOrder.None)
                {
                    SetSortColumn(savedSortColumn.ColumnID, savedSortOrder);
                    SaveSortInformation();
                }
            }
            return row;
        }

        /// <summary>
        /// The columns of an attribute list, in the order UpdateRow(AFGridViewRow, AFAttribute) fills
        /// the cells (the case columns and the analysis column only when they are shown).
        /// </summary>
        protected void AddAttributeColumns(IAFList attributes)
        {
            AFDatabase database = AFHelper.GetDatabase(attributes);

            // The general type list includes the object type, while the second list offers
            // enumeration sets only.
            afTypesDropDown.IncludeObject = true;
            afTypesDropDown.ShowBasicAndArrayTypesOnly = false;
            afTypesDropDown.InitializeObject(database);
            afTypesDropDown.RebuildDropDown(false);

            afEnumOnlyTypesDropDown.IncludeObject = false;
            afEnumOnlyTypesDropDown.ShowBasicAndArrayTypesOnly = false;
            afEnumOnlyTypesDropDown.ShowEnumerationSetsOnly = true;
            afEnumOnlyTypesDropDown.InitializeObject(database);
            afEnumOnlyTypesDropDown.RebuildDropDown(false);

            // Bitmap columns come first. The two case columns are added only in a case and the
            // analysis column only when it is shown, so every later index moves. With none of them
            // there are four bitmaps and Name is index 4; in a case with the analysis column there
            // are seven and Name is index 7.
            Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.ConfigurationItemBitmapQualifier),
                Resources.MENU_ConfigurationItemBitmapQualifier, kiImageIndexConfigurationItem));
            Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.Quality),
                Resources.MENU_QualityIndicator, kiImageIndexQuality));
            if (mCaseContext != null)
            {
                Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.DataDirection),
                    Resources.MENU_DataDirectionIndicator, kiImageIndexResult));
                Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.AdjustedValue),
                    Resources.MENU_AdjustedValueIndicator, kiImageIndexAdjusted));
            }
            Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier),
                Resources.MENU_TemplateBitmapQualifier, kiImageIndexAttributeTemplate));
            if (ShowAnalysisBitmapColumn)
            {
                Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.AnalysisItemBitmapQualifier),
                    Resources.MENU_AnalysisItemBitmapQualifier, kiImageIndexAnalysisItem));
            }
            Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.Hidden),
                Resources.MENU_HiddenIndicator, kiImageIndexHidden));
            // Marks the end of the bitmap block; SelectableColumnVisibleCount and GetMinimumSize
            // count from the column after it.
            Columns.LastBitmapColumnIndex = Columns.Count - 1;

            // Name cannot be hidden, carries the tree image for child attributes, and is both the
            // fixed-size column and the initial sort column.
            int nColumnIndex = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Resources.MENU_Name, false));
            if (nColumnIndex >= 0)
            {
                VisibilityExemptColumnIndex = nColumnIndex;
                Columns[nColumnIndex].ShowTreeImage = true;
            }
            Columns.FixedSizedColumnIndex = Columns.Count - 1;
            InitialSortIndex = Columns.Count - 1;

            nColumnIndex = Columns.Add(CreateValueTypeColumn(FindColumnString(GridViewColumnNameIDs.Value), Resources.MENU_Value, false));
            if (nColumnIndex >= 0)
            {
                // Values in this column are converted between local and universal time rather than
                // shown as AF times.
                Columns[nColumnIndex].UseAFTime = false;
                Columns[nColumnIndex].ConvertBetweenLocalAndUniversalTime = true;
            }

            // The optional columns are created but start hidden; RestoreColumnVisibility later
            // shows the ones that were saved as shown.
            nColumnIndex = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.TimeStamp), Resources.MENU_TimeStamp, true));
            SetColumnVisibility(nColumnIndex, false);

            nColumnIndex = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.DisplayDigits), Resources.MENU_DisplayDigits, false));
            SetColumnVisibility(nColumnIndex, false);

            nColumnIndex = Columns.Add(CreateTypesDropDownColumn(FindColumnString(GridViewColumnNameIDs.ValueType), Resources.MENU_ValueType, false));
            SetColumnVisibility(nColumnIndex, false);

            // The path column is added only when ShowPath is on, and it starts visible.
            if (ShowPath)
                Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Path), Resources.MENU_Path, true));

            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), Resources.MENU_Description, false));

            nColumnIndex = Columns.Add(CreateCategoriesDialogColumn(FindColumnString(GridViewColumnNameIDs.Category), Resources.MENU_Category, false));
            SetColumnVisibility(nColumnIndex, false);

            nColumnIndex = Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.ConfigurationItem),
                Resources.MENU_ConfigurationItem, false, AFHelper.Booleans(), false, false));
            SetColumnVisibility(nColumnIndex, false);

            nColumnIndex = Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.ManualDataEntry),
                Resources.MENU_ManualDataEntry, false, AFHelper.Booleans(), false, false));
            SetColumnVisibility(nColumnIndex, false);

            nColumnIndex = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Trait), Resources.MENU_Trait, true));
            SetColumnVisibility(nColumnIndex, false);

            nColumnIndex = Columns.Add(CreateUOMDropDownColumn(FindColumnString(GridViewColumnNameIDs.UnitOfMeasure), Resources.MENU_UnitOfMeasure, false));
            SetColumnVisibility(nColumnIndex, false);

            // The data reference choices are those of the list's database.
            nColumnIndex = Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.DataReference),
                Resources.MENU_DataReference, false, AFHelper.DataReferences(database, true), true, false));
            SetColumnVisibility(nColumnIndex, false);

            nColumnIndex = Columns.Add(CreateTextDialogColumn(FindColumnString(GridViewColumnNameIDs.Settings), Resources.MENU_Settings, false));
            SetColumnVisibility(nColumnIndex, false);

            SetColumnWidths();
            // The cached set of viewable columns is cleared, since it belonged to the previous
            // columns.
            mViewableColumns.Clear();
        }

        /// <summary>
        /// Fills the value cell of the attribute in the row: the value in its display unit (the case
        /// result in a case), an error text for a bad value, and editable only where the attribute can
        /// be written. The column index moves on past the value cell when asked.
        /// </summary>
        protected void UpdateAttributeValue(AFGridViewRow row, AFAttribute attribute, ref int columnIndex,
            AFValue afvalue, UOM displayUOM, bool checkSupportsSetValue, bool readOnly, bool advanceColumnIndex)
        {
            try
            {
                // Nothing is written for a missing row or an invalid attribute, but the finally
                // block still advances the index, so the caller's next column stays aligned.
                if (row == null || !AFValid(attribute))
                    return;
                // A display unit passed in is used as it is; null asks for the attribute's own
                // display unit.
                if (displayUOM == null)
                    displayUOM = GetDisplayUOM(attribute);
                if (afvalue == null)
                {
                    // When no value is passed in, the case result in the display unit is used in a
                    // case that has a result for this attribute; otherwise the attribute's own
                    // value is used.
                    AFResult result = mCaseContext != null ? mCaseContext.Results[attribute] : null;
                    afvalue = result != null ? mCaseContext.GetResult(attribute, displayUOM) : GetAFValue(attribute);
                }

                // While a data reference value is still being fetched, the cell shows a retrieving
                // message as read-only text.
                bool waiting = IsWaitingException(afvalue);
                object displayObject = null;
                AFType displayType;
                AFType varType = GetAttributeType(attribute);
                if (waiting)
                {
                    displayObject = Resources.MSG_RetievingDataReferenceValues;
                    displayType = new AFType(typeof(string), false);
                    readOnly = true;
                }
                else
                {
                    displayObject = CheckEnumerationSet(GetValueDisplay(afvalue, attribute, displayUOM), attribute);
                    displayType = GetAttributeType(afvalue, attribute, AFContext, false);
                }
                // An invalid display object leaves the cell empty.
                if (!AFValid(displayObject))
                    displayObject = null;

                // Only a cell that would be editable is checked; the check decides whether the
                // value can be written in this context.
                if (!readOnly && checkSupportsSetValue)
                    readOnly = !AFHelper.SupportsSetValue(attribute, waiting, AFContext);

                // Variant or read-only values are shown as plain objects. The edit type is the
                // value's type for a variant attribute and the attribute's type otherwise. A
                // deleted type uses the type of an empty AFType, and a missing type forces plain
                // display.
                bool showObjectDefault = displayType.IsVariant || readOnly;
                Type showObjectVarType = varType.IsVariant ? displayType.BaseType : varType.BaseType;
                if (IsDeletedTypeQualifier(varType))
                    showObjectVarType = new AFType(null).VarType;
                else if (varType.IsMissingType)
                    showObjectDefault = true;

                // A bad value whose display is text or an exception puts that message into the
                // quality column's error and into the value cell; an exception with the message
                // "Timeout" shows "Timeout" in both.
                if (afvalue != null && !afvalue.IsGood && displayObject != null && !waiting)
                {
                    string errorText = displayObject as string;
                    Exception exception = displayObject as Exception;
                    if (exception != null)
                        errorText = exception.Message;
                    if (!string.IsNullOrEmpty(errorText))
                    {
                        SetErrorString(QualityColumnIndex, row, errorText);
                        displayObject = errorText;
                        showObjectDefault = true;
                    }
                }

                AFGridViewCell cell = SetValueCell(row, columnIndex, displayObject, showObjectDefault || readOnly, showObjectVarType);
                if (cell != null)
                {
                    // The cell is tagged with the attribute only when the row's tag is some other
                    // object.
                    if (!ReferenceEquals(row.Tag, attribute))
                        cell.Tag = attribute;
                    AFDataReference dataReference = attribute.DataReference;
                    // The value editor button appears only when the data reference has its own
                    // value editor type.
                    cell.HasValueEditor = dataReference != null && dataReference.ValueEditorType != null;
                    // With display digits on and a good value, the cell text is formatted to the
                    // attribute's digits, replacing the value set above.
                    if (UserSettings.UseDisplayDigits && AllowDisplayDigits(attribute) && afvalue != null && afvalue.IsGood)
                        cell.Value = afvalue.DisplayValue(attribute.DisplayDigits, null, false);
                }
            }
            catch (Exception ex)
            {
                // A failure is shown in the cell rather than thrown, so one bad attribute does not
                // stop its row from being filled.
                SetErrorCell(row, columnIndex, ex);
            }
            finally
            {
                // The index is advanced in finally, so success, early return and failure all move
                // it by one.
                if (advanceColumnIndex)
                    columnIndex++;
            }
        }

        /// <summary>Shows the extended properties of the object as name and value rows.</summary>
        public void SetExtendedProperties(AFObject parent)
        {
            try
            {
                SetToWaitCursor();
                // The reset comes first, so a null parent or one without extended properties
                // leaves an empty grid; the finally block still marks the load complete.
                StandardReset();
                if (parent == null)
                    return;
                IDictionary<string, object> properties = GetExtendedPropertiesOf(parent);
                if (properties == null)
                    return;
                CollectionParent = parent;
                mAFListOwningObject = parent;
                mAFListOwningIdentity = AFHelper.GetIdentity(parent);
                ExtendedProperties = properties;
                DisplayingExtendedProperties = true;
                afValueTypedCell.ConvertEditedObject = true;
                DisplayAFExtendedProperties(properties);
                // The rows are sorted by the initial sort column, and cell (0, 0) is selected only
                // when there is a row.
                SortColumn(InitialSortIndex);
                if (Rows != null && Rows.Count > 0)
                    SelectNewCell(0, 0);
                RestoreColumnWidths();
            }
            finally
            {
                LoadComplete = true;
                ResetToDefaultCursor();
                FinishLoad();
            }
        }

        /// <summary>The extended properties of the kinds of objects that have them; null for others.</summary>
        private static IDictionary<string, object> GetExtendedPropertiesOf(AFObject parent)
        {
            // Only these five kinds are asked for extended properties, in this order; any other
            // object gives null, and SetExtendedProperties then shows nothing.
            AFBaseElement element = parent as AFBaseElement;
            if (element != null)
                return element.ExtendedProperties;
            AFElementTemplate template = parent as AFElementTemplate;
            if (template != null)
                return template.ExtendedProperties;
            AFDatabase database = parent as AFDatabase;
            if (database != null)
                return database.ExtendedProperties;
            PISystem system = parent as PISystem;
            if (system != null)
                return system.ExtendedProperties;
            AFAnalysis analysis = parent as AFAnalysis;
            if (analysis != null)
                return analysis.ExtendedProperties;
            return null;
        }

        /// <summary>
        /// Forgets everything shown: the rows and columns, the collection and its owner, the special
        /// displays (table, traits, annotations...), the pending events and cached values.
        /// </summary>
        protected void StandardReset()
        {
            // Pending events and AF event handlers are removed first, so nothing from the old
            // collection reaches the cleared grid.
            ClearAllPendingEvents();
            RemoveAllAFEvents();
            ClearAllRowsAndColumns();
            ClearSavedSelectedState();
            if (mExpandedRows != null)
                mExpandedRows.Clear();
            mFilterRows = null;
            AFList = null;
            List = null;
            CollectionParent = null;
            mAFListOwningObject = null;
            mAFListOwningIdentity = AFIdentity.None;
            AFListIdentity = AFIdentity.None;
            mAFSearchBase = null;
            mAFTable = null;
            mCaseContext = null;
            mTreatAsPagedCollection = false;
            DisplayingTraits = false;
            DisplayingAnnotations = false;
            DisplayingExtendedProperties = false;
            TreatAsAnalysisRule = false;
            TreatAsTimeRule = false;
            AnalysisRuleParent = null;
            TimeRuleParent = null;
            ExtendedProperties = null;
            Annotations = null;
            Traits = null;
            DelayUpdateRows = false;
            LoadComplete = false;
            mbUseLikeATree = false;
            ContainsChildren = false;
            // Cached attribute values are dropped, and the display unit cache is cleared under its
            // lock.
            ClearAttributeValues();
            lock (mDisplayUOMs)
            {
                mDisplayUOMs.Clear();
            }
            // A saved context menu replaces the current one.
            if (OldContextMenuStrip != null)
                ContextMenuStrip = OldContextMenuStrip;
            AdjustShiftWidth();
            UpdateScrollbars = true;
            MyInvalidate();
        }

        /// <summary>Builds the rows of the shown collection again.</summary>
        protected void RedrawCollection()
        {
            if (!AFValid(AFList))
                return;
            // Unlike the public SetAFCollection, a redraw keeps the context, path, filter and
            // parent; the selection is restored in finally even when the build fails.
            SaveSelectedState(true);
            try
            {
                SetAFCollection(AFList);
            }
            finally
            {
                RestoreSelectedState();
            }
        }

        /// <summary>
        /// Builds the rows of the table definition again from the data table being edited; with
        /// <paramref name="keepSelection"/> the selection is restored.
        /// </summary>
        protected void RedrawDefineTable(bool keepSelection)
        {
            if (AFTable == null)
                return;
            if (keepSelection)
                SaveSelectedState(true);
            try
            {
                // The table definition columns are rebuilt and each column of the data table being
                // edited becomes one row; without a data table only the columns are shown.
                ClearAllRowsAndColumns();
                AddDefineTableColumns(AFTable);
                if (DataTable != null)
                {
                    foreach (System.Data.DataColumn column in DataTable.Columns)
                        AddRow(AFTable, column);
                }
                SetRowIndexes();
            }
            finally
            {
                if (keepSelection)
                    RestoreSelectedState();
                UpdateScrollbars = true;
                MyInvalidate();
            }
        }

        /// <summary>Draws the table definition given by <see cref="SetDefineTablePage"/> (put off while the grid was hidden).</summary>
        protected override void LoadUpdate()
        {
            base.LoadUpdate();
            if (AFTable != null)
                RedrawDefineTable(true);
        }

        #endregion

        #region column visibility

        /// <summary>Shows or hides the column; the column the user cannot hide stays shown.</summary>
        protected void SetColumnVisibility(int columnIndex, bool visible)
        {
            // Invalid indexes, such as -1 from a name that is not found, are ignored. The exempt
            // column can be shown but never hidden, and an unchanged state causes no repaint.
            if (!ValidColumn(columnIndex))
                return;
            if (!visible && columnIndex == VisibilityExemptColumnIndex)
                return;
            AFGridViewColumn column = Columns[columnIndex];
            if (column == null || column.Visible == visible)
                return;
            column.Visible = visible;
            UpdateScrollbars = true;
            MyInvalidate();
        }

        protected void SetColumnVisibility(string columnName, bool visible)
        {
            SetColumnVisibility(FindColumnIndex(columnName), visible);
        }

        /// <summary>Hides the template column while the rows are grouped by template (it would repeat the group).</summary>
        protected void SetTemplateColumnVisibility(bool visible)
        {
            SetColumnVisibility(FindColumnString(GridViewColumnNameIDs.Template), visible);
        }

        /// <summary>Hides the category column while the rows are grouped by category.</summary>
        protected void SetCategoryColumnVisibility(bool visible)
        {
            SetColumnVisibility(FindColumnString(GridViewColumnNameIDs.Category), visible);
        }

        protected bool ColumnVisible(string columnName)
        {
            return ColumnVisible(FindColumnIndex(columnName));
        }

        private AFGridViewColumn FindColumn(string columnName)
        {
            // A null or empty name finds no column without searching.
            return string.IsNullOrEmpty(columnName) ? null : Columns.FindColumn(columnName);
        }

        /// <summary>The number of shown columns the user can select cells in, other than attribute value columns.</summary>
        protected int SelectableColumnVisibleCount()
        {
            int count = 0;
            // Counting starts after the bitmap block: with LastBitmapColumnIndex 3 the scan begins
            // at index 4, and with -1 it begins at 0.
            for (int i = Columns.LastBitmapColumnIndex + 1; i < Columns.Count; i++)
            {
                AFGridViewColumn column = Columns[i];
                if (column != null && column.Visible && !column.IsAttributeValueColumn)
                    count++;
            }
            return count;
        }

        #endregion

        #region grouping lists

        /// <summary>The database of the object.</summary>
        protected static AFDatabase GetDatabase(object afobject)
        {
            return AFHelper.GetDatabase(afobject);
        }

        /// <summary>Whether the list holds elements (or other base elements) the grid can show attribute values of.</summary>
        protected bool IsBaseElementList(IAFList list)
        {
            if (!AFValid(list))
                return false;
            AFIdentity identity = list.ItemIdentity;
            // Models and cases count as element lists here, just as the identity switch in
            // SetAFCollection shows them with elements and event frames.
            return identity == AFIdentity.BaseElement || identity == AFIdentity.Element
                || identity == AFIdentity.EventFrame || identity == AFIdentity.Transfer
                || identity == AFIdentity.Model || identity == AFIdentity.Case;
        }

        /// <summary>Adds the object to the list of each of its categories, or of the none entry when it has none.</summary>
        protected void BuildCategoriesList(object afobject, ref HybridDictionary categoriesList)
        {
            if (afobject == null)
                return;
            // A null dictionary is created here, which is why it is passed by ref.
            if (categoriesList == null)
                categoriesList = new HybridDictionary();
            AFCategories categories = AFHelper.GetCategoriesProperty(afobject);
            bool added = false;
            if (categories != null)
            {
                foreach (AFCategory category in categories)
                {
                    if (!AFValid(category))
                        continue;
                    ArrayList members = categoriesList[category.Name] as ArrayList;
                    if (members == null)
                    {
                        members = new ArrayList();
                        categoriesList[category.Name] = members;
                    }
                    // An object is listed once per category name, even when two of its categories
                    // share that name.
                    if (!members.Contains(afobject))
                        members.Add(afobject);
                    added = true;
                }
            }
            // An object with no valid category goes under the none entry, whose list is created on
            // first use.
            if (!added)
            {
                ArrayList none = categoriesList[Resources.LABEL_NoneEntry] as ArrayList;
                if (none == null)
                {
                    none = new ArrayList();
                    categoriesList[Resources.LABEL_NoneEntry] = none;
                }
                none.Add(afobject);
            }
        }

        /// <summary>Adds the element to the list of each layer it is in, or to the belongs-to-all-layers entry.</summary>
        protected void BuildLayersList(AFBaseElement element, AFLayers afLayers, ref HybridDictionary layers)
        {
            if (element == null)
                return;
            if (layers == null)
                layers = new HybridDictionary();
            bool added = false;
            AFElement afElement = element as AFElement;
            // Only an AFElement can be in a layer. Other base elements, or a missing layer list,
            // go to the belongs-to-all-layers entry, and an element in layers L1 and L2 is listed
            // under both.
            if (afLayers != null && afElement != null)
            {
                foreach (AFLayer layer in afLayers)
                {
                    if (!AFValid(layer) || !layer.Elements.Contains(afElement))
                        continue;
                    ArrayList members = layers[layer.Name] as ArrayList;
                    if (members == null)
                    {
                        members = new ArrayList();
                        layers[layer.Name] = members;
                    }
                    members.Add(element);
                    added = true;
                }
            }
            if (!added)
            {
                ArrayList all = layers[Resources.LABEL_BelongsToAllLayers] as ArrayList;
                if (all == null)
                {
                    all = new ArrayList();
                    layers[Resources.LABEL_BelongsToAllLayers] = all;
                }
                all.Add(element);
            }
        }

        /// <summary>The kind of named collection a copied selection of items of this kind is put into.</summary>
        protected static AFIdentity SelectionListIdentity(AFIdentity itemIdentity)
        {
            // Maps an item kind to its collection kind, with base elements sharing the elements
            // kind (Port gives Ports). A kind without a mapping is returned unchanged.
            switch (itemIdentity)
            {
                case AFIdentity.Attribute:
                    return AFIdentity.Attributes;
                case AFIdentity.AttributeTemplate:
                    return AFIdentity.AttributeTemplates;
                case AFIdentity.Element:
                case AFIdentity.BaseElement:
                    return AFIdentity.Elements;
                case AFIdentity.EventFrame:
                    return AFIdentity.EventFrames;
                case AFIdentity.ElementTemplate:
                    return AFIdentity.ElementTemplates;
                case AFIdentity.AnalysisTemplate:
                    return AFIdentity.AnalysisTemplates;
                case AFIdentity.Port:
                    return AFIdentity.Ports;
                case AFIdentity.Table:
                    return AFIdentity.Tables;
                case AFIdentity.ReferenceType:
                    return AFIdentity.ReferenceTypes;
                default:
                    return itemIdentity;
            }
        }

        #endregion

        #region operations of the hosting grid view

        /// <summary>Forgets the shown collection, so the grid can be given another one.</summary>
        public override void ResetPage()
        {
            // The base page state is reset first, then the grid's own fields.
            base.ResetPage();
            StandardReset();
        }

        /// <summary>The size at which the header and a few rows of the shown columns fit.</summary>
        public override Size GetMinimumSize()
        {
            // The width is the shift width plus each visible column, capped at the default width,
            // stopping once a visible column past LastBitmapColumnIndex + 1 has been added. With
            // bitmaps 0 to 3 and all columns visible, columns 0 to 5 are summed.
            int width = ShiftWidth;
            for (int i = 0; i < Columns.Count; i++)
            {
                AFGridViewColumn column = Columns[i];
                if (column == null || !column.Visible)
                    continue;
                width += Math.Min(column.Width, kiDefaultColumnWidth);
                if (i > Columns.LastBitmapColumnIndex + 1)
                    break;
            }
            // The height fits the header, kiRowCount rows and a horizontal scroll bar, falling
            // back to mRowHeight when RowHeight is not positive; neither side goes below
            // MinimumSize.
            int height = HeaderHeight + kiRowCount * (RowHeight > 0 ? RowHeight : mRowHeight) + HorizontalScrollHeight;
            return new Size(Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height));
        }

        /// <summary>Saves the column widths and visibility of the shown kind of collection.</summary>
        public override void SaveStateInformation()
        {
            base.SaveStateInformation();
            // With no columns, only the base state is saved.
            if (Columns == null || Columns.Count == 0)
                return;
            SaveColumnWidths();
            SaveColumnVisibility();
        }

        /// <summary>The note that excluded attributes are hidden, with their number; empty when none are hidden.</summary>
        internal string ExcludedLabelString()
        {
            // Only attribute lists get the note, and only while excluded attributes are hidden.
            // Three excluded attributes give the label text followed by a space and 3.
            if (AFOperations.ShowExcludedAttributes || !AFValid(AFList) || AFList.ItemIdentity != AFIdentity.Attribute)
                return string.Empty;
            int excluded = 0;
            foreach (object item in AFList)
            {
                AFAttribute attribute = item as AFAttribute;
                if (attribute != null && attribute.IsExcluded)
                    excluded++;
            }
            if (excluded == 0)
                return string.Empty;
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", Resources.LABEL_NotShowingExcludedAttributes, excluded);
        }

        /// <summary>Shows the properties sub-window of the hosting grid view again.</summary>
        protected void ForceParentPropertiesRedraw()
        {
            if (GridViewParent != null)
                GridViewParent.ForceParentPropertiesRedraw();
        }

        /// <summary>Whether an edit of the list's owner may have changed the user's rights, so they are checked again.</summary>
        protected bool ForceSecurityCheck(IAFList list)
        {
            if (!DoSecurityCheck || !AFValid(list))
                return false;
            // Returns true only when the read-only state has actually flipped, and stores the new
            // state; an unchanged state, checks turned off or an invalid list give false.
            bool readOnly = IsTheSecurityReadOnly(list);
            if (readOnly == IsSecurityReadOnly)
                return false;
            IsSecurityReadOnly = readOnly;
            return true;
        }

        /// <summary>Carries out the load the grid would do when shown, before the selection is set.</summary>
        protected void DoUpdateLoad()
        {
            // The on-load flag is cleared before loading, and a pending redraw of the contents is
            // carried out at once.
            UpdateOnLoad = false;
            LoadUpdate();
            if (RedrawTheContents)
                HandleRedrawContents(false);
        }

        /// <summary>Enter ends an edit in all editing controls of the control (a table or an identified list).</summary>
        protected static void SetCommitOnEnter(Control control, bool commitOnEnter)
        {
            if (control == null)
                return;
            // Recurses through nested containers, and the search stops descending at the first
            // grid control found on each branch.
            foreach (Control child in control.Controls)
            {
                IGridControl gridControl = child as IGridControl;
                if (gridControl != null)
                    gridControl.CommitOnEnterKey = commitOnEnter;
                else
                    SetCommitOnEnter(child, commitOnEnter);
            }
        }

        /// <summary>The value editor got a type chosen by the user: the current value cell is edited as that type.</summary>
        protected void ResetTheValueType(Type type)
        {
            AFGridViewCell cell = CurrentSelection as AFGridViewCell;
            if (cell == null || type == null)
                return;
            // Arrays are edited by their element type, so int[] sets Int32 while other types are
            // kept as they are; the open editor gets the same type and the row is repainted.
            cell.UnderlyingArrayType = type.IsArray ? type.GetElementType() : type;
            IGridControl control = CellControl as IGridControl;
            if (control != null)
                control.UnderlyingArrayType = cell.UnderlyingArrayType;
            InvalidateRow(cell.RowIndex);
        }

        /// <summary>Fills the unit drop-down with the units of the attribute (or template) being edited.</summary>
        protected void FillUOMCombo()
        {
            object tag = CurrentSelection != null ? CurrentSelection.Tag : null;
            UOM uom = null;
            AFAttribute attribute = tag as AFAttribute;
            AFAttributeTemplate template = tag as AFAttributeTemplate;
            if (attribute != null)
                uom = attribute.DefaultUOM;
            else if (template != null)
                uom = template.DefaultUOM;
            // The unit database comes from the attribute, else the template, else the shown list
            // when it is valid, else the grid's object.
            object owner = (object)attribute ?? (object)template ?? (AFValid(AFList) ? (object)AFList : AFObject);
            afUOMDropDown.InitializeObject(AFHelper.GetUOMDatabase(owner));
            if (uom != null)
                afUOMDropDown.AFSelection = uom;
        }

        /// <summary>Shows a failed check out; a failure before the check out was tried is shown as an error as well.</summary>
        protected void DisplayCheckoutError(Exception ex, bool checkOutAttempted)
        {
            if (ex == null)
                return;
            if (checkOutAttempted)
                DisplayErrorMessage(Resources.MSG_CheckOutCauseCancel, ex);
            else
                DisplayErrorMessage(Caption, ex);
        }

        /// <summary>Shows an error about the grid; with <paramref name="showInner"/> the inner errors as well.</summary>
        protected void DisplayErrorMessage(IWin32Window owner, string caption, string name, Exception ex, bool showInner)
        {
            if (ex == null)
                return;
            // A null owner or caption falls back to the grid and its caption; with inner errors,
            // the exception is first turned into text that includes them.
            if (showInner)
                DrawingHelper.DisplayErrorMessage(owner ?? this, caption ?? Caption, name, DrawingHelper.ErrorMessage(ex, true));
            else
                DrawingHelper.DisplayErrorMessage(owner ?? this, caption ?? Caption, name, ex);
        }

        /// <summary>
        /// Asks whether to correct an edit that could not be written (Retry keeps the editor open with
        /// its text selected) or to give it up.
        /// </summary>
        protected DialogResult DisplayRetryCancel(IWin32Window owner, Control control, string caption, string name, Exception ex, bool selectAll, bool lastColumn)
        {
            // ErrorOccurred stays true only when Retry is chosen, so the edit remains open; Cancel
            // clears it.
            ErrorOccurred = true;
            string message = DrawingHelper.ErrorMessage(ex, false);
            // A name is put in front of the message: the name "Value" and the message "Bad input"
            // give "Value: Bad input".
            if (!string.IsNullOrEmpty(name))
                message = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}: {1}", name, message);
            DialogResult result = MessageBox.Show(owner ?? this, message, caption ?? Caption, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
            if (result == DialogResult.Retry)
            {
                // On Retry, focus goes back to the grid editor, with its text selected when asked;
                // a plain control is focused only if it can take focus.
                IGridControl gridControl = control as IGridControl;
                if (gridControl != null)
                {
                    gridControl.SetFocus();
                    if (selectAll)
                        gridControl.SelectAllText();
                }
                else if (control != null && control.CanFocus)
                {
                    control.Focus();
                }
            }
            else
            {
                ErrorOccurred = false;
            }
            return result;
        }

        #endregion

        #region sorting and automation helpers

        /// <summary>The value a row without cells is sorted by in the column.</summary>
        public object GetSortValue(object tag, int sortColumn)
        {
            // Event frames are tested before the general base element case, so they get their own
            // column values; any other non-null tag sorts by its name.
            AFAttribute attribute = tag as AFAttribute;
            if (attribute != null)
                return GetColumnValue(attribute, sortColumn);
            AFEventFrame eventFrame = tag as AFEventFrame;
            if (eventFrame != null)
                return GetColumnValue(eventFrame, sortColumn);
            AFBaseElement element = tag as AFBaseElement;
            if (element != null)
                return GetColumnValue(element, sortColumn);
            AFPort port = tag as AFPort;
            if (port != null)
                return GetColumnValue(port, sortColumn);
            return tag == null ? null : AFHelper.GetName(tag);
        }

        /// <summary>Whether sort values of rows are AF objects, which are ordered by name rather than by value.</summary>
        internal static bool IsBaseTagType(AFGridViewRow row, object valueX, object valueY)
        {
            // Only rows that take their sort value from the row qualify; after that, one AF object
            // or attribute on either side is enough.
            if (row == null || !row.GetSortValueFromRow)
                return false;
            return valueX is AFObject || valueY is AFObject || valueX is IAFAttribute || valueY is IAFAttribute;
        }

        /// <summary>The bounds of the cell on the screen.</summary>
        internal Rectangle GetScreenBounds(IGridCellBase cell)
        {
            // A null cell gives an empty rectangle.
            if (cell == null)
                return Rectangle.Empty;
            return GetSafeScreenCoordinates(this, cell.Bounds);
        }

        /// <summary>The automation id of this grid, made unique among the grids of the process.</summary>
        protected string InstanceAutomationID
        {
            get
            {
                // The id is made on first read and then kept. If the counter stood at 2, this grid
                // gets the suffix 3, written in the invariant culture so the id does not change
                // with the locale.
                if (mInstanceAutomationID == null)
                {
                    mAutomationID++;
                    mInstanceAutomationID = "AFGridViewBase" + mAutomationID.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                return mInstanceAutomationID;
            }
        }

        #endregion
    }
}
