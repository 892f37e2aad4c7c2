/*
 * Shows AF elements and attribute templates in the grid, lets users edit cells in place, and
 * groups lists by category or layer. DisplayAFBaseElements clears the grid and then builds it:
 * AddBaseElementColumns adds the columns, and rows come either from AddBaseElementRows (with or
 * without paging) or from category or template group rows. Each row is created by AddRow, and
 * UpdateRow fills its cells by walking a column index in the same order in which
 * AddBaseElementColumns added the columns, so the two methods must change together. The other
 * UpdateRow overloads refresh existing rows found by tag. CommitAttributeTemplateChange and
 * CommitBaseElementChange write the active editor's text back to the object under the selected
 * cell. Selection is saved before a rebuild and restored afterwards, and UseLikeATree is turned on
 * whenever an updated row has children.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
    {
        /// <summary>
        /// When true, DisplayAFBaseElements adds only the attribute value columns and returns
        /// without adding element rows, and RebuildAttributeValues collects the attributes of every
        /// element in the list.
        /// </summary>
        internal bool DisplayAttributeValues
        {
            get
            {
                return this.mDisplayAttributeValues;
            }
            set
            {
                this.mDisplayAttributeValues = value;
            }
        }

        /// <summary>
        /// The getter ANDs the stored flag with ElementAttributeValuesExist(), so it reads false
        /// whenever no element attribute values exist, even after the setter stored true. The
        /// setter stores the flag without checking anything.
        /// </summary>
        private bool ShowAttributeValuesChecked
        {
            get
            {
                return this.mShowAttributeValuesChecked && this.ElementAttributeValuesExist();
            }
            set
            {
                this.mShowAttributeValuesChecked = value;
            }
        }

        internal bool AndOperationOnExpressions
        {
            get
            {
                return mAndOperationOnExpressions;
            }
            set
            {
                mAndOperationOnExpressions = value;
            }
        }

        /// <summary>
        /// Plain pass-through to its backing field with no validation; whatever is assigned,
        /// including null, is stored and returned as given.
        /// </summary>
        internal string CategoriesBaseElementAttributesFilter
        {
            get
            {
                return this.mCategoriesBaseElementAttributesFilter;
            }
            set
            {
                this.mCategoriesBaseElementAttributesFilter = value;
            }
        }

        /// <summary>
        /// Plain pass-through to its backing field, like the categories filter above; no trimming
        /// or validation is done here.
        /// </summary>
        internal string AttributesBaseElementAttributesFilter
        {
            get
            {
                return this.mAttributesBaseElementAttributesFilter;
            }
            set
            {
                this.mAttributesBaseElementAttributesFilter = value;
            }
        }

        /// <summary>
        /// A null list does nothing. For attribute lists the base class does all the work, and only
        /// in that case is missingAttribute passed on.
        /// </summary>
        protected override void RebuildAttributeValues(AFAttribute missingAttribute)
        {
            if (AFList == null)
            {
                return;
            }

            if (AFList.ItemIdentity == AFIdentity.Attribute)
            {
                base.RebuildAttributeValues(missingAttribute);
                return;
            }

            // For an element list shown with attribute values, the attributes of every valid
            // element that has any are merged through AddChildren into one list. That list goes to
            // the base overload with false. If no element has attributes, nothing is rebuilt and
            // the old values stay.
            if (this.DisplayAttributeValues && this.IsBaseElementList(AFList))
            {
                AFNamedCollectionList<AFAttribute> attributes = new AFNamedCollectionList<AFAttribute>();

                foreach (AFBaseElement element in AFList)
                {
                    if (AFBaseUserControl.AFValid(element) && element.Attributes.Count > 0)
                    {
                        this.AddChildren(ref attributes, element.Attributes);
                    }
                }

                if (attributes != null && attributes.Count > 0)
                {
                    base.RebuildAttributeValues(attributes, false);
                }
            }
        }

        /// <summary>
        /// Get the specified attribute if it exists.
        /// </summary>
        /// <param name="inTemplate">Attribute template to be updated.</param>
        /// <param name="rowIndexes">indexes of all tag rows.</param>
        protected AFAttribute FindAttribute(AFAttributeTemplate inTemplate, out ArrayList rowIndexes)
        {
            // Every row is scanned, not just the first match. Each row whose tag is an AFAttribute
            // built from inTemplate adds its index, in ascending order. attr is overwritten on
            // each hit, so the last match is returned. Example: matches at rows 2 and 5 give
            // rowIndexes [2, 5] and return the attribute at row 5.
            rowIndexes = new ArrayList();
            AFAttribute attr = null;

            int count = this.RowCount;
            AFGridViewRows rows = this.Rows;
            for (int i = 0; i < count; i++)
            {
                //
                // Find the attribute template that we are tracking.
                //
                AFAttribute attrTmp = rows[i].Tag as AFAttribute;
                if ((attrTmp != null) && AFHelper.AFObjectsEqual(attrTmp.Template, inTemplate))
                {
                    attr = attrTmp;
                    rowIndexes.Add(i);
                }
            }

            // Callers get null rather than an empty list when nothing matched, which is the same
            // convention FindTagRowIndex uses.
            if (rowIndexes.Count <= 0)
            {
                rowIndexes = null;
            }

            return attr;
        }

        /// <summary>
        /// Refreshes the rows tagged with the template's attributes. A caller can pass indexes it
        /// already has, for example from FindAttribute, to skip the search.
        /// </summary>
        protected void UpdateRow(AFAttributeTemplate template, ArrayList rowIndexes)
        {
            if (!AFBaseUserControl.AFValid(template))
            {
                return;
            }

            // With no indexes supplied, the rows are located through FindTagRowIndex with true as
            // its second argument. If that finds nothing, the method returns without touching the
            // grid.
            if (rowIndexes == null)
            {
                rowIndexes = this.FindTagRowIndex(template, true);
                if (rowIndexes == null)
                {
                    return;
                }
            }

            bool exceptionOccured = false;
            int count = this.RowCount;
            AFGridViewRows rows = this.Rows;
            for (int j = 0; j < rowIndexes.Count; j++)
            {
                int i = (int)rowIndexes[j];
                // Indexes that are outside the current row range are skipped. This covers indexes
                // collected before rows were removed, so stale values cannot cause an index error.
                if ((i >= 0) && (i <= count - 1))
                {
                    try
                    {
                        AFGridViewRow row = rows[i];
                        if (row != null)
                        {
                            this.UpdateRow(row, template);
                            // Tree mode is switched on the first time an updated row has children.
                            // Nothing here ever switches it off again.
                            if (!this.UseLikeATree && row.HasChildren)
                            {
                                this.UseLikeATree = true;
                            }
                            // Repaints only this row, so the grid does not have to redraw
                            // everything after the cell update.
                            this.InvalidateRow(i);
                        }
                    }
                    catch (Exception)
                    {
                        if (!exceptionOccured)
                        {
                            exceptionOccured = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the active editor's text into the attribute template under the selected cell. It
        /// acts only when the editor is editing, the selection is a cell tagged with an
        /// AFAttributeTemplate, and the editor implements IGridControl. In every other case it
        /// returns true and changes nothing.
        /// </summary>
        protected bool CommitAttributeTemplateChange()
        {
            bool ok = true;
            bool LastColumn = false;

            try
            {
                if (this.ControlEditing(this.CellControl))
                {
                    AFGridViewCell cell = this.CurrentSelection as AFGridViewCell;
                    if (cell != null)
                    {
                        // This is computed before any write so that, if a write throws, the
                        // retry/cancel dialog knows whether the edit was in the rightmost column.
                        LastColumn = cell.ColumnIndex >= this.ColumnCount - 1;

                        IGridControl control = this.CellControl as IGridControl;

                        AFAttributeTemplate atmpl = cell.Tag as AFAttributeTemplate;
                        if ((atmpl != null) && (control != null))
                        {
                            AFGridViewColumn column = this.Columns[cell.ColumnIndex];
                            string sColumnName = column.Name;
                            GridViewColumnNameIDs columnID = column.ColumnID;

                            // Each branch below matches a column either by its ColumnID or by its
                            // name equal to the string FindColumnString gives for that ID. Either
                            // form of identification therefore reaches the same setter. Columns
                            // that match none of the branches are ignored.
                            if (!Empty(sColumnName))
                            {
                                if ((columnID == GridViewColumnNameIDs.Name) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.Name)))
                                {
                                    atmpl.Name = control.EditedObjectString;
                                }
                                else if ((columnID == GridViewColumnNameIDs.Description) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.Description)))
                                {
                                    atmpl.Description = control.EditedObjectString;
                                }
                                else if ((columnID == GridViewColumnNameIDs.DefaultValue) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.DefaultValue)))
                                {
                                    // The edited text is first converted to the template's value
                                    // type by ChangeToAFValueType, and then SetValue stores it. A
                                    // conversion failure is handled by the catch block below.
                                    object value = ChangeToAFValueType(atmpl, control);
                                    this.SetValue(atmpl, value, null);
                                }
                                else if ((columnID == GridViewColumnNameIDs.Category) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.Category)))
                                {
                                    // The edited text is parsed into the selected category names.
                                    // The database's attribute categories are turned into a
                                    // string, and that string and the edited text are passed to
                                    // DeletedItems. The result of UpdateCategories becomes the
                                    // method's return value, so a failed category update returns
                                    // false without going through the exception path.
                                    string sItem = control.EditedObjectString;

                                    StringList selectedCategories = CategoriesListDlg.GetItemsList(sItem);
                                    string sCurrentCategories = CategoriesListDlg.GetCategoryItems(atmpl.Database.AttributeCategories);
                                    StringList deletedCategories = CategoriesListDlg.DeletedItems(sItem, sCurrentCategories);

                                    ok = CategoriesListDlg.UpdateCategories(atmpl, selectedCategories, deletedCategories, selectedCategories, true, true, false);
                                }
                                else if ((columnID == GridViewColumnNameIDs.ConfigurationItem) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.ConfigurationItem)))
                                {
                                    // Convert.ToBoolean accepts only "True" or "False" in any
                                    // letter case; other text throws FormatException and lands in
                                    // the retry/cancel handler. The same holds for the two flags
                                    // below.
                                    atmpl.IsConfigurationItem = Convert.ToBoolean(control.EditedObjectString, CultureInfo.CurrentCulture);
                                }
                                else if ((columnID == GridViewColumnNameIDs.ManualDataEntry) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.ManualDataEntry)))
                                {
                                    atmpl.IsManualDataEntry = Convert.ToBoolean(control.EditedObjectString, CultureInfo.CurrentCulture);
                                }
                                else if ((columnID == GridViewColumnNameIDs.IndexedValue) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.IndexedValue)))
                                {
                                    atmpl.IsIndexed = Convert.ToBoolean(control.EditedObjectString, CultureInfo.CurrentCulture);
                                }
                                else if ((columnID == GridViewColumnNameIDs.UnitOfMeasure) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.UnitOfMeasure)))
                                {
                                    // The unit is taken from CheckUOM rather than from
                                    // EditedObjectString.
                                    atmpl.DefaultUOM = this.CheckUOM();
                                }
                                else if ((columnID == GridViewColumnNameIDs.ValueType) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.ValueType)))
                                {
                                    AFType valueType = this.GetCurrentType();

                                    // Convert DefaultValue to [Value] representation
                                    bool convertedFromStringToTimeRepresentation = AFAttributeTemplatesPage.ConvertToDefaultTime(atmpl, valueType);

                                    // Update changes to AFElementAttribute
                                    AFPropertyPage.ChangeAttributeTemplateType(atmpl, valueType);

                                    // Convert back to [String] representation
                                    if (convertedFromStringToTimeRepresentation)
                                        AFAttributeTemplatesPage.SetDefaultTime(atmpl);
                                }
                                else if ((columnID == GridViewColumnNameIDs.DataReference) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.DataReference)))
                                {
                                    // The plug-in is read from the editor as a ComboBox. It is
                                    // assigned only when it differs, so an unchanged selection
                                    // does not reassign DataReferencePlugIn.
                                    AFPlugIn dr = this.GetCurrentDataReference(this.CellControl as ComboBox);
                                    if (atmpl.DataReferencePlugIn != dr)
                                    {
                                        atmpl.DataReferencePlugIn = dr;
                                    }
                                }
                                else if ((columnID == GridViewColumnNameIDs.Settings) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.Settings)))
                                {
                                    // Settings apply only when a data reference is set; without
                                    // one, the edit is dropped silently and the method still
                                    // returns true.
                                    if (atmpl.DataReferencePlugIn != null)
                                    {
                                        // Value should already be set, so just set it again.
                                        atmpl.ConfigString = control.EditedObjectString;
                                    }
                                }
                                else if ((columnID == GridViewColumnNameIDs.DisplayDigits) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.DisplayDigits)))
                                {
                                    int intValue;
                                    // Text that is not an integer is ignored without an error,
                                    // unlike the boolean columns. For example, "abc" leaves
                                    // DisplayDigits as it was, while "3" sets it to 3.
                                    if (int.TryParse(control.EditedObjectString, out intValue))
                                        atmpl.DisplayDigits = intValue;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ok = false;
                if (this.DisplayRetryCancel(null, this.CellControl, null, null, exc, true, LastColumn) == System.Windows.Forms.DialogResult.Cancel)
                {
                    this.CancelEditing = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Builds a map from category label to an ArrayList of the list's objects. An invalid list
        /// gives an empty map.
        /// </summary>
        protected HybridDictionary GetCategories(IAFList list, AFCategories afCategories)
        {
            HybridDictionary categories = new HybridDictionary();

            if (!AFBaseUserControl.AFValid(list))
            {
                return categories;
            }

            // When no valid categories are passed in, the database categories reached from the
            // list are used instead.
            if (!AFBaseUserControl.AFValid(afCategories))
            {
                afCategories = AFHelper.GetDatabaseCategories(list);
            }

            ArrayList al = new ArrayList();

            // With no categories at all, every valid object goes into a single list under the
            // none-entry label and is returned right away. In this case the list holds objects,
            // not names.
            if (afCategories == null || !AFBaseUserControl.AFValid(afCategories) || afCategories.Count <= 0)
            {
                foreach (object el in list)
                {
                    if (AFBaseUserControl.AFValid(el))
                    {
                        al.Add(el);
                    }
                }

                categories[OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry] = al;
                return categories;
            }

            // al collects the label strings that decide the output order. The none-entry label is
            // added before the sort, so it is sorted together with the category names rather than
            // kept first.
            al.Add(OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry);

            // Every label is seeded with an empty list, so categories that no object uses still
            // appear in the result with no items.
            categories[OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry] = new ArrayList();

            if (afCategories != null)
            {
                foreach (AFCategory category in afCategories)
                {
                    if (AFBaseUserControl.AFValid(category))
                    {
                        al.Add(category.Name);

                        categories[category.Name] = new ArrayList();
                    }
                }

                al.Sort(new SimpleSorter(false));
            }

            // BuildCategoriesList places each valid object into the lists of the map it is given.
            // That is why the map is passed by ref.
            foreach (object o in list)
            {
                if (AFBaseUserControl.AFValid(o))
                {
                    this.BuildCategoriesList(o, ref categories);
                }
            }

            // A second dictionary is filled in the sorted order of al, and only for string
            // entries. Each label's list is carried over unchanged.
            HybridDictionary sortedCategories = new HybridDictionary();

            for (int i = 0; i < al.Count; i++)
            {
                string sCat = al[i] as string;
                if (sCat != null)
                {
                    sortedCategories[sCat] = categories[sCat];
                }
            }

            return sortedCategories;
        }

        /// <summary>
        /// Builds a layer label to ArrayList map in the same way as GetCategories, but with two
        /// differences. It has no fallback to database layers, and the catch-all label is the
        /// belongs-to-all-layers resource instead of the none entry.
        /// </summary>
        protected HybridDictionary GetLayers(IAFList list, AFLayers afLayers)
        {
            HybridDictionary layers = new HybridDictionary();

            if (!AFBaseUserControl.AFValid(list))
            {
                return layers;
            }

            ArrayList al = new ArrayList();

            // With no valid layers, every valid object, of any type, is put under the
            // belongs-to-all-layers label. In the branch below, only AFBaseElement items are
            // grouped.
            if (afLayers == null || !AFBaseUserControl.AFValid(afLayers) || afLayers.Count <= 0)
            {
                foreach (object el in list)
                {
                    if (AFBaseUserControl.AFValid(el))
                    {
                        al.Add(el);
                    }
                }

                layers[OSIsoft.AF.UI.Properties.Resources.LABEL_BelongsToAllLayers] = al;
                return layers;
            }

            al.Add(OSIsoft.AF.UI.Properties.Resources.LABEL_BelongsToAllLayers);

            layers[OSIsoft.AF.UI.Properties.Resources.LABEL_BelongsToAllLayers] = new ArrayList();

            if (afLayers != null)
            {
                foreach (AFLayer layer in afLayers)
                {
                    if (AFBaseUserControl.AFValid(layer))
                    {
                        al.Add(layer.Name);

                        layers[layer.Name] = new ArrayList();
                    }
                }

                al.Sort(new SimpleSorter(false));
            }

            // Each element's exceptions are swallowed, so one element that BuildLayersList cannot
            // place does not stop the rest from being grouped.
            for (int i = 0; i < list.Count; i++)
            {
                AFBaseElement element = list[i] as AFBaseElement;
                if (AFBaseUserControl.AFValid(element))
                {
                    try
                    {
                        this.BuildLayersList(element, afLayers, ref layers);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Copies the entries in the sorted order held in al, as GetCategories does.
            HybridDictionary sortedLayers = new HybridDictionary();

            for (int i = 0; i < al.Count; i++)
            {
                string sCat = al[i] as string;
                if (sCat != null)
                {
                    sortedLayers[sCat] = layers[sCat];
                }
            }

            return sortedLayers;
        }

        /// <summary>
        /// Adds one row per element, either all at once or one page at a time, and returns the last
        /// row AddRow produced, or null. An invalid or empty list returns before the try block, so
        /// no starting index is recorded for it.
        /// </summary>
        protected AFGridViewRow AddBaseElementRows(IAFList elements, int startingIndex, bool rebuildTopLevelRows)
        {
            AFGridViewRow groupRow = null;

            AFGridViewRows rows = this.Rows;

            if (!AFBaseUserControl.AFValid(elements) || elements.Count <= 0)
            {
                return groupRow;
            }

            try
            {
                // PagedGridCollection gives the first answer. When it says the collection is paged
                // but this control is not in TreatAsPagedCollection mode, paging is kept only if
                // DoNotApplyGridPaging is false and either there is no AFSearchBase or the list is
                // an actual collection. For example, a list from a search, with AFSearchBase set
                // and no actual collection, is then shown without paging.
                bool TreatAsPagedCollection = PagedGridCollection(elements);
                bool IsActualCollection = this.IsActualCollection(elements);

                // If we're not coming from AFSearch or a search control then
                // we will treat this collection as a regular collection.
                // However, we still let the paging controls appear if this
                // is an actual collection.
                if (TreatAsPagedCollection && !this.TreatAsPagedCollection)
                {
                    TreatAsPagedCollection = !DoNotApplyGridPaging && (AFSearchBase == null || IsActualCollection);
                }

                if (!TreatAsPagedCollection)
                {
                    // do not use paging
                    foreach (AFBaseElement element in elements)
                    {
                        // groupRow takes each result in turn, so it ends as the last element's
                        // row. If the last element is invalid, AddRow returns null and groupRow
                        // ends as null.
                        groupRow = this.AddRow(element);
                    }

                    if (rebuildTopLevelRows)
                    {
                        this.RebuildTopLevelRows();
                    }
                }
                else
                {
                    // Clear only AFGridViewRow rows as not removing the bitmap rows
                    // so that when moving from page to page, the actual bitmap paging
                    // rows are reused instead of being recreated.
                    this.ClearRowsAndEvents(rows);

                    // The total count can be larger than elements.Count, because the loaded list
                    // may hold only part of the collection.
                    int count = this.GetTotalCount(elements);
                    int maximumRowNumber = count - 1;
                    int pageSize = this.GetCollectionSortLimit(elements);
                    // pageSize is clamped to at least 1, which keeps the division below from
                    // dividing by zero when the sort limit is 0 or negative.
                    if (pageSize <= 0)
                    {
                        pageSize = 1;
                    }

                    int privElementCount = elements.Count;

                    int rowNumber = 0;
                    // The window below is computed only when the control is not in paged mode or
                    // the list is an actual collection. Otherwise rows 0 to elements.Count-1 are
                    // added, so the whole loaded list counts as the page.
                    if (!this.TreatAsPagedCollection || IsActualCollection)
                    {
                        // A start past the end moves back to the first row of the last page. For
                        // example, count 25 and pageSize 10 give a maximum row of 24, and a start
                        // of 40 becomes 24/10*10 = 20, so rows 20 through 24 are shown. Negative
                        // starts are then clamped to 0, and the end is capped at count.
                        if (startingIndex > maximumRowNumber)
                        {
                            startingIndex = (maximumRowNumber / pageSize * pageSize);
                        }

                        startingIndex = System.Math.Max(0, startingIndex);
                        privElementCount = System.Math.Min(pageSize + startingIndex, count);
                        rowNumber = startingIndex;
                    }

                    for (int j = rowNumber; j < privElementCount; j++)
                    {
                        // Only AFElement items are added in the paged path. Other base element
                        // types in the list are skipped here, although the unpaged loop above adds
                        // them.
                        AFElement element = elements[j] as AFElement;
                        if (AFBaseUserControl.AFValid(element))
                        {
                            groupRow = this.AddRow(element);
                        }
                    }

                    // Two paging rows are added with the same position data; they differ only in
                    // the last argument. FindMatchingPageRow later pairs such rows by their tag.
                    this.AddPageRow(startingIndex, count, elements, null, rows, true);
                    this.AddPageRow(startingIndex, count, elements, null, rows, false);

                    if (rebuildTopLevelRows)
                    {
                        this.RebuildTopLevelRows();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // This runs even after a swallowed exception and records the possibly adjusted
                // start. DisplayAFBaseElements reads that value back through GetStartingIndex and
                // passes it in again as startingIndex.
                this.AddStartingIndex(elements, startingIndex);
            }

            return groupRow;
        }

        /// <summary>
        /// Rebuilds the whole grid for a list of base elements and returns the last row added, or
        /// null. Lists of any other identity are ignored.
        /// </summary>
        protected AFGridViewRow DisplayAFBaseElements(IAFList elements)
        {
            AFGridViewRow groupRow = null;
            if (!AFBaseUserControl.AFValid(elements))
            {
                return groupRow;
            }

            if (elements.ItemIdentity != AFIdentity.BaseElement)
            {
                return groupRow;
            }

            try
            {
                // Selection is saved before the grid is cleared. The finally block clears
                // IgnoreRestoreSelectedState, renumbers rows and only then restores the selection.
                // It runs on every exit, including the early returns below.
                IgnoreRestoreSelectedState = true;
                this.SaveSelectedState(false);

                // clear out all the rows and columns - let this control own them
                this.ClearAllRowsAndColumns();

                // set the collection parent for events
                this.CollectionParent = elements.Database;
                // The list's database becomes the collection parent and is handed to
                // AddObjectEvent before any columns or rows are built.
                this.AddObjectEvent(this.CollectionParent);

                //
                // Determine whether or not simple attribute values should be displayed.
                //
                if (this.DisplayAttributeValues)
                {
                    // In attribute value mode only columns are built, and the method returns null
                    // without adding element rows.
                    this.DisplayAttributeValueRows(elements);
                    return groupRow;
                }

                this.AddBaseElementColumns(elements);

                // usingPaging is true when the loaded count is below the maximum page count. It is
                // read only near the end, where a false value stops the group row rebuild after
                // the first non-empty group.
                int limit = AFHelper.MaximumPageCount(elements);
                bool usingPaging = elements.Count < limit;
                bool groupPaging = false;

                // The collection counts as paging only if it reports IsPaging and the maximum page
                // count is at least its page size.
                bool collectionIsPaging = elements.IsPaging && (limit >= elements.PageSize);

                // Without grouping, rows are added flat, starting at the index recorded for this
                // list by an earlier AddBaseElementRows call.
                if (!this.GroupingIsSet)
                {
                    int iStartingIndex = this.GetStartingIndex(elements);
                    groupRow = AddBaseElementRows(elements, iStartingIndex, false);
                }
                else
                {
                    if (this.ShowCategories)
                    {
                        // Group paging needs both the grid's paging test and a paging collection.
                        // Without it, SortByCategories groups the loaded elements directly.
                        groupPaging = PagedGridCollection(elements) && collectionIsPaging;

                        if (!groupPaging)
                        {
                            groupRow = this.SortByCategories(elements, false);
                        }
                        else
                        {
                            // In group paging the groups come from the object that owns the list.
                            // Its category map yields one group row per valid category whose value
                            // is an AFBaseSearchCriteria, and entries of other value types are
                            // skipped. A list with no owning object makes the method return null,
                            // though the finally block still runs.
                            AFObject originalList = AFHelper.GetOwningObject(elements) as AFObject;
                            if (originalList == null)
                            {
                                return null;
                            }
                            HybridDictionary categories = AFHelper.GetElementCategories(originalList);

                            this.UseLikeATree = true;
                            // The first group row is added with a null category, before any named
                            // category.
                            this.AddGroupRow(AFIdentity.CategoryElement, null, originalList, null);

                            if (categories != null && categories.Count > 0)
                            {
                                foreach (DictionaryEntry entry in categories)
                                {
                                    AFCategory category = entry.Key as AFCategory;
                                    if (AFBaseUserControl.AFValid(category))
                                    {
                                        AFBaseSearchCriteria value = entry.Value as AFBaseSearchCriteria;
                                        if (value != null)
                                        {
                                            this.AddGroupRow(AFIdentity.CategoryElement, category, originalList, value);
                                        }
                                    }
                                }
                            }
                        }

                        this.SortGroupRows();

                        if (!groupPaging)
                        {
                            // Saved expand/collapse state for category groups is restored here
                            // only without group paging. In the paging case it is attempted
                            // further down.
                            RestoreCategoryGroupState(this);
                        }

                        // The category column is hidden, because the group rows already show the
                        // category.
                        this.SetCategoryColumnVisibility(false);
                    }
                    else if (this.ShowTemplates)
                    {
                        groupPaging = PagedGridCollection(elements) && collectionIsPaging;

                        if (!groupPaging)
                        {
                            groupRow = this.SortByTemplates(elements, false);
                        }
                        else
                        {
                            // Works like the category branch, keyed by element templates instead,
                            // with a first group row that has a null template.
                            AFObject originalList = AFHelper.GetOwningObject(elements) as AFObject;
                            if (originalList == null)
                            {
                                return null;
                            }
                            HybridDictionary templates = AFHelper.GetElementTemplates(originalList);

                            this.UseLikeATree = true;
                            this.AddGroupRow(AFIdentity.ElementTemplate, null, originalList, null);

                            if (templates != null && templates.Count > 0)
                            {
                                foreach (DictionaryEntry template in templates)
                                {
                                    AFElementTemplate key = template.Key as AFElementTemplate;
                                    if (AFBaseUserControl.AFValid(key))
                                    {
                                        AFBaseSearchCriteria value = template.Value as AFBaseSearchCriteria;
                                        if (value != null)
                                        {
                                            this.AddGroupRow(AFIdentity.ElementTemplate, key, originalList, value);
                                        }
                                    }
                                }
                            }
                        }

                        this.SortGroupRows();
                        // Unlike the category branch, no saved group state is restored for
                        // templates, and the template column is hidden.
                        this.SetTemplateColumnVisibility(false);
                    }
                }

                if (groupPaging)
                {
                    this.SortGroupRows();

                    // if cannot restore then must delete group rows manually
                    if (!this.ShowCategories || !RestoreCategoryGroupState(this))
                    {
                        AFGridViewRows rows = this.Rows;
                        // The loop iterates over a copy of the rows, so removing empty group rows
                        // inside it does not disturb the enumeration.
                        foreach (AFGridViewRow row in new System.Collections.ArrayList(rows))
                        {
                            AFGridViewGroupRow groupRowItem = row as AFGridViewGroupRow;
                            if (groupRowItem != null)
                            {
                                // Each group row's first page is rebuilt. Groups that end up with
                                // no rows are removed. When usingPaging is false, the loop stops
                                // at the first non-empty group, and later group rows are neither
                                // rebuilt nor removed.
                                this.RebuildThePage(groupRowItem, AFGridViewPageRow.Initialize);

                                if (groupRowItem.RowCount > 0)
                                {
                                    if (!usingPaging)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    rows.Remove(row);
                                }
                            }
                        }
                    }

                    this.ClearSelectedPageRow();
                }
            }
            finally
            {
                IgnoreRestoreSelectedState = false;
                this.SetRowIndexes();
                this.RestoreSelectedState();
            }

            return groupRow;
        }

        /// <summary>
        /// Adds the element columns in a fixed order: template bitmap, annotation bitmap, name,
        /// optional path, description, category, type, template, creation date, modify date, then
        /// optional attribute value columns. UpdateRow fills cells in this order, so reordering
        /// here requires the same change there. The index properties set below assume the grid
        /// started with no columns, which DisplayAFBaseElements ensures.
        /// </summary>
        protected void AddBaseElementColumns(IAFList elements)
        {
            AFDatabase parent = AFHelper.GetDatabase(elements);
            int bitmapColumnIndex = this.Columns.Add(this.CreateBitmapColumn(
                FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier),
				OSIsoft.AF.UI.Properties.Resources.MENU_TemplateBitmapQualifier,
				AFGridViewBase.kiImageIndexAttributeTemplate));
            // Columns.Add can return a negative index, so UsesBaseTag is set only when the column
            // was actually added.
            if (bitmapColumnIndex >= 0)
            {
                Columns[bitmapColumnIndex].UsesBaseTag = true;
            }

            // The annotation column uses image index 10, the same index UpdateRow shows for
            // annotated elements. It is hidden by default.
            bitmapColumnIndex = this.Columns.Add(this.CreateBitmapColumn(
                FindColumnString(GridViewColumnNameIDs.Annotation),
				OSIsoft.AF.UI.Properties.Resources.MENU_IsAnnotatedBitmapQualifier,
				10));
            SetColumnVisibility(bitmapColumnIndex, false);

            // After the two bitmap columns on an empty grid, this is index 1.
            Columns.LastBitmapColumnIndex = Columns.Count - 1;

            int iNameColumn = this.Columns.Add(this.CreateTextColumn(
                FindColumnString(GridViewColumnNameIDs.Name), OSIsoft.AF.UI.Properties.Resources.MENU_Name, false));

            // On an empty grid the name column is index 2. It becomes the column exempt from
            // hiding, the fixed-size column and the initial sort column, and it does not show the
            // tree image.
            if (iNameColumn >= 0)
            {
                VisibilityExemptColumnIndex = iNameColumn;
            }

            Columns.FixedSizedColumnIndex = Columns.Count - 1;
            if (iNameColumn >= 0)
            {
                Columns[iNameColumn].ShowTreeImage = false;
            }

            InitialSortIndex = Columns.Count - 1;

            // Checking and adding the Path column if needed.
            if (ShowPath)
            {
                Columns.Add(this.CreateTextColumn(
                    FindColumnString(GridViewColumnNameIDs.Path),
					OSIsoft.AF.UI.Properties.Resources.MENU_Path, true));
            }

            // Description column
            Columns.Add(this.CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), OSIsoft.AF.UI.Properties.Resources.MENU_Description, false));

            Columns.Add(this.CreateCategoriesDialogColumn(
                FindColumnString(GridViewColumnNameIDs.Category), 
                OSIsoft.AF.UI.Properties.Resources.MENU_Category, 
                false));

            Columns.Add(this.CreateTextColumn(
                FindColumnString(GridViewColumnNameIDs.Type), 
                OSIsoft.AF.UI.Properties.Resources.MENU_Type, 
                true));

            Columns.Add(this.CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Template), OSIsoft.AF.UI.Properties.Resources.MENU_Template, true));

            // The variable is reused for the two date columns, which are added hidden. UpdateRow
            // does not fill either of them.
            iNameColumn = Columns.Add(this.CreateDateColumn(
                FindColumnString(GridViewColumnNameIDs.CreationDate), 
                OSIsoft.AF.UI.Properties.Resources.MENU_CreationDate, 
                true));
            SetColumnVisibility(iNameColumn, false);

            iNameColumn = Columns.Add(this.CreateDateColumn(
                FindColumnString(GridViewColumnNameIDs.ModifyDate), 
                OSIsoft.AF.UI.Properties.Resources.MENU_ModifyDate, 
                true));
            SetColumnVisibility(iNameColumn, false);

            if (this.DisplayTheAttributeValueColumns)
            {
                this.AddAttributeValueColumns(Columns);
            }

            this.SetColumnWidths();

            // mViewableColumns is emptied once the new column set is complete.
            this.mViewableColumns.Clear();
        }

        /// <summary>
        /// Fills one row's cells for an element, in the column order of AddBaseElementColumns.
        /// Every cell sits in its own try/finally, so i still advances when a cell throws and later
        /// cells stay in their columns. Text cells show the exception through SetErrorCell. The
        /// bitmap, annotation and category cells swallow errors silently.
        /// </summary>
        protected void UpdateRow(AFGridViewRow row, AFBaseElement element)
        {
            if (row == null || !AFBaseUserControl.AFValid(element))
            {
                return;
            }

            row.ClearSafeStrings();

            int i = 0;
            // Cells are editable only if neither the element's security nor the control is
            // read-only.
            bool readOnly = AFHelper.IsSecurityReadOnly(element) || this.ReadOnly;

            try
            {
                bool hasTemplateInheritance;
                if (!readOnly)
                {
                    hasTemplateInheritance = AFPropertyPage.TemplateExtensible(element);
                }
                else
                {
                    hasTemplateInheritance = false;
                }

                // Children are cleared here. AddRow and the UpdateRow overload that takes indexes
                // set them again from the element afterwards.
                row.HasChildren = false;
                try
                {
                    try
                    {
                        this.InitializeCellsValue(row, i, String.Empty);

                        object tag = null;
                        int bitmapIndex = 0;
                        // Elements without a template get image index 0 and a null tag in the
                        // bitmap cell.
                        if (element.Template != null)
                        {
                            tag = element.Template;
                            bitmapIndex = AFGridViewBase.kiImageIndexAttributeTemplate;
                        }

                        this.SetBitmapCell(row, i, bitmapIndex, tag, tag);
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    i++;
                }

                // update image
                SetImageKey(row, element);

                // Annotation
                try
                {
                    try
                    {
                        this.InitializeCellsValue(row, i, String.Empty);

                        string tooltip = String.Empty;

                        int bitmapIndex = 0;
                        // The annotation cell gets image 10 and an empty tooltip only when the
                        // element is annotated; otherwise it gets image 0.
                        if (element.IsAnnotated)
                        {
                            bitmapIndex = 10;
                        }
                        SetAnnotationCell(row, i, bitmapIndex, element.IsAnnotated, null, tooltip);
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    i++;
                }

                // update name
                try
                {
                    try
                    {
                        this.SetTagCell(row, i, readOnly);
                    }
                    catch (Exception e)
                    {
                        this.SetErrorCell(row, i, e);
                    }
                }
                finally
                {
                    i++;
                }

                if (this.ShowPath)
                {
                    try
                    {
                        try
                        {
                            // The path is shown relative to the element's database and is always
                            // read-only, whatever the element's own security.
                            this.SetTextCell(row, i, element.GetPath((AFDatabase)element.Database), true);
                        }
                        catch (Exception e)
                        {
                            this.SetErrorCell(row, i, e);
                        }
                    }
                    finally
                    {
                        i++;
                    }
                }

                // description
                try
                {
                    try
                    {
                        this.SetTextCell(row, i, element.Description, readOnly);
                    }
                    catch (Exception e)
                    {
                        this.SetErrorCell(row, i, e);
                    }
                }
                finally
                {
                    i++;
                }
                try
                {
                    try
                    {
                        this.SetAFCategoriesDialogCell(row, i, element, true);
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    i++;
                }

                // update type
                try
                {
                    try
                    {
                        // Type and template name are always written read-only. An element with no
                        // template gets an empty template cell, not an error.
                        this.SetTextCell(row, i, FindElementType(element), true);
                    }
                    catch (Exception e)
                    {
                        this.SetErrorCell(row, i, e);
                    }
                }
                finally
                {
                    i++;
                }

                string templateName = string.Empty;
                try
                {
                    try
                    {
                        if (element.Template != null)
                        {
                            templateName = element.Template.Name;
                        }

                        this.SetTextCell(row, i, templateName, true);
                    }
                    catch (Exception e)
                    {
                        this.SetErrorCell(row, i, e);
                    }
                }
                finally
                {
                    i++;
                }

                // Attribute value cells come after the fixed columns and use the same read-only
                // decision.
                if (this.DisplayingElementAttributeValues)
                {
                    this.UpdateElementAttributeValues(row, element, readOnly);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Creates a row for an element, initializes its cells and appends it to the grid. An
        /// invalid element returns null.
        /// </summary>
        protected AFGridViewRow AddRow(AFBaseElement element)
        {
            if (!AFBaseUserControl.AFValid(element))
            {
                return null;
            }

            AFGridViewRow row = null;

            try
            {
                row = new AFGridViewRow(this);

                this.IntializeRow(row, element, false);

                row.ItemsOpened = false;
                row.HasChildren = false;

                // Only AFElement reports children. Other base element types always get a row with
                // no expander.
                AFElement iList = element as AFElement;

                if (iList != null)
                {
                    row.HasChildren = iList.HasChildren;
                }

                this.AddRow(row);
            }
            catch (System.Exception e)
            {
                this.DisplayErrorMessage(this, null, null, e, false);
            }

            return row;
        }

        protected ArrayList FindTagRowIndex(AFNamedCollectionList<AFBaseElement> elements, bool bFindFirstAndStop)
        {
            ArrayList rowIndexes = new ArrayList();

            if (elements != null)
            {
                int count = this.RowCount;
                AFGridViewRows rows = this.Rows;
                // Rows are scanned from last to first. The result therefore lists indexes in
                // descending order, and with bFindFirstAndStop only the bottom-most matching row
                // is returned.
                for (int i = count - 1; i >= 0; --i)
                {
                    //
                    // Find the element that we are tracking.
                    //
                    AFBaseElement element = rows[i].Tag as AFBaseElement;
                    if ((element != null) && elements.Contains(element))
                    {
                        rowIndexes.Add(i);

                        if (bFindFirstAndStop)
                        {
                            break;
                        }
                    }
                }

                // Null is returned for a null list or when no row matches, never an empty list.
                if (rowIndexes.Count > 0)
                {
                    return rowIndexes;
                }
            }

            return null;
        }

        /// <summary>
        /// Refreshes every row tagged with this element, or the given rows. This is the element
        /// counterpart of the template overload above.
        /// </summary>
        protected void UpdateRow(AFBaseElement element, ArrayList rowIndexes)
        {
            if (!AFBaseUserControl.AFValid(element))
            {
                return;
            }

            if (rowIndexes == null)
            {
                // The search passes true as its second argument when grouping is off and false
                // when grouping is on. If no rows are found, the method returns.
                rowIndexes = this.FindTagRowIndex(element, !this.GroupingIsSet);
                if (rowIndexes == null)
                {
                    return;
                }
            }

            bool exceptionOccured = false;

            int count = this.RowCount;
            AFGridViewRows rows = this.Rows;
            for (int j = 0; j < rowIndexes.Count; j++)
            {
                int i = (int)rowIndexes[j];
                // Stale indexes outside the current rows are skipped, as in the template overload.
                if ((i >= 0) && (i <= count - 1))
                {
                    try
                    {
                        AFGridViewRow row = rows[i];
                        if (row != null)
                        {
                            this.UpdateRow(row, element);
                            AFElement elementWithChildren = element as AFElement;
                            // UpdateRow always clears HasChildren, so the flag is recomputed from
                            // the element afterwards. This keeps the expander current when
                            // children are added or removed.
                            row.HasChildren = elementWithChildren != null && elementWithChildren.HasChildren;
                            if (!this.UseLikeATree && row.HasChildren)
                            {
                                this.UseLikeATree = true;
                            }
                            this.InvalidateRow(i);
                        }
                    }
                    catch (Exception)
                    {
                        // Per-row failures are swallowed so the remaining rows are still
                        // refreshed.
                        if (!exceptionOccured)
                        {
                            exceptionOccured = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the editor's text to the AFElement under the selected cell. Only the name,
        /// description and category columns are handled, and any other column returns true with no
        /// change. The wait cursor is set first and reset in finally, even when an exception leads
        /// to the retry/cancel dialog.
        /// </summary>
        protected bool CommitBaseElementChange()
        {
            bool ok = true;
            bool LastColumn = false;

            try
            {
                this.SetToWaitCursor();
                if (this.ControlEditing(this.CellControl))
                {
                    AFGridViewCell cell = this.CurrentSelection as AFGridViewCell;
                    if (cell != null)
                    {
                        LastColumn = cell.ColumnIndex >= this.ColumnCount - 1;

                        IGridControl control = this.CellControl as IGridControl;

                        // Cells tagged with a base element that is not an AFElement are left
                        // alone.
                        AFElement element = cell.Tag as AFElement;
                        if (element != null)
                        {
                            AFGridViewColumn column = this.Columns[cell.ColumnIndex];
                            
                            string sColumnName = column.Name;
                            GridViewColumnNameIDs columnID = column.ColumnID;

                            if (!Empty(sColumnName))
                            {
                                if ((columnID == GridViewColumnNameIDs.Name) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.Name)))
                                {
                                    element.Name = control.EditedObjectString;
                                }
                                else if ((columnID == GridViewColumnNameIDs.Description) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.Description)))
                                {
                                    element.Description = control.EditedObjectString;
                                }
                                else if ((columnID == GridViewColumnNameIDs.Category) ||
                                    (sColumnName == this.FindColumnString(GridViewColumnNameIDs.Category)))
                                {
                                    string sItem = control.EditedObjectString;

                                    // Same category update as for attribute templates, but checked
                                    // against the database's element categories.
                                    StringList selectedCategories = CategoriesListDlg.GetItemsList(sItem);
                                    string sCurrentCategories = CategoriesListDlg.GetCategoryItems(element.Database.ElementCategories);
                                    StringList deletedCategories = CategoriesListDlg.DeletedItems(sItem, sCurrentCategories);

                                    ok = CategoriesListDlg.UpdateCategories(element, selectedCategories, deletedCategories, selectedCategories, true, true, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ok = false;

                if (this.DisplayRetryCancel(null, this.CellControl, null, null, exc, true, LastColumn) == System.Windows.Forms.DialogResult.Cancel)
                {
                    this.CancelEditing = true;
                }
            }
            finally
            {
                this.ResetToDefaultCursor();
            }

            return ok;
        }

        /// <summary>
        /// In attribute value mode only columns are built. No rows are added here.
        /// </summary>
        protected void DisplayAttributeValueRows(IAFList elements)
        {
            // Add columns
            this.AddBaseElementAttributeColumns(elements);
        }

        /// <summary>
        /// Returns the other page row that carries an equal Tag, or null. Tags are compared with
        /// object.Equals, so two rows with null tags also match.
        /// </summary>
        protected AFGridViewPageRow FindMatchingPageRow(AFGridViewPageRow pageRow)
        {
            if (pageRow == null)
                return null;

            AFGridViewRows rows = this.Rows;
            if (rows == null || rows.Count <= 0)
                return null;

            AFGridViewPageRow matchingPageRow = null;

            // An initial page row at the very top is paired through FindPageRow with false.
            // Otherwise the search moves downward from the next row.
            if (pageRow.InitialPageRow)
            {
                if (pageRow.RowIndex == 0)
                    return this.FindPageRow(rows, false);

                int nRows = this.RowCount;
                for (int i = pageRow.RowIndex + 1; i < nRows; ++i)
                {
                    AFGridViewPageRow row = rows[i] as AFGridViewPageRow;
                    if (row != null && object.Equals(row.Tag, pageRow.Tag))
                    {
                        matchingPageRow = row;
                        break;
                    }
                }
            }
            else
            {
                // A trailing page row in the last position is paired through FindPageRow with
                // true. Otherwise the search moves upward from the previous row toward the top.
                if (pageRow.RowIndex == rows.Count - 1)
                    return this.FindPageRow(rows, true);

                for (int i = pageRow.RowIndex - 1; i >= 0; --i)
                {
                    AFGridViewPageRow row = rows[i] as AFGridViewPageRow;
                    if (row != null && object.Equals(row.Tag, pageRow.Tag))
                    {
                        matchingPageRow = row;
                        break;
                    }
                }
            }

            return matchingPageRow;
        }
    }
}
