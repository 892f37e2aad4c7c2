/*
 * Builds the grid's columns and fills its rows for element-like AF objects such as elements,
 * templates, event frames, transfers and notifications. One path makes an attribute-value layout:
 * it gathers every attribute path name from the listed base elements, keeps those passing the name
 * and category filters, and adds one sorted value column per name after a Name column. A second
 * path adds optional attribute value columns to the standard element layout, driven by a saved
 * ElementAttributeColumnList keyed by the list's identity. UpdateRow fills cells by a running
 * index, so its cell order must match the column order that AddElementColumns creates.
 * GetColumnValue resolves a cell value from a column index, column ID or column name.
 */
namespace OSIsoft.AF.UI
{
    using Asset;
    using Data;
    using Dialog;
    using EventFrame;
    using Modeling;
    using Notification;
    using PropertyPage;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Security.Permissions;
    using System.Windows.Automation.Provider;
    using System.Windows.Automation;
    using System.Windows.Forms;

    /// <summary>
    /// AFGridViewBase Class
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent
    {
        #region Base Element Attribute Value Methods

        /// <summary>
        /// Returns null for a null list. Otherwise returns the distinct attribute names collected
        /// from the valid elements.
        /// </summary>
        protected StringList GetBaseElementAttributeColumns(IAFList elements)
        {
            // Stays null only when the list itself is null, so callers can tell "no list" apart
            // from "list with no attributes", which gives an empty StringList.
            StringList attributeNames = null;

            if (null == elements)
            {
                return attributeNames;
            }

            // Used as a set: only the keys matter, and the value is always null. The default
            // comparer is ordinal and case-sensitive, so "Flow" and "flow" stay separate names.
            // The keys are not sorted here.
            Dictionary<string, string> attributesCategorized = new Dictionary<string, string>();

            // The foreach casts each item to AFElement, so the list must hold only AFElement items
            // or the cast throws.
            foreach (AFElement afElement in elements)
            {
                // Invalid elements add no names; if every element is invalid, the result is an
                // empty list rather than null.
                if (AFValid(afElement))
                {
                    foreach (AFAttribute attribute in afElement.Attributes)
                    {
                        // The indexer overwrites instead of throwing on a duplicate key. Two
                        // elements that both have a "Temp" attribute therefore give one "Temp"
                        // entry.
                        attributesCategorized[attribute.Name] = null;
                    }
                }
            }

            attributeNames = new StringList(attributesCategorized.Keys);

            return attributeNames;
        }

        // Check if there is a match between the categories of the attributes and the categories in the AttributesFilter of the filter.
        private bool MatchesCategoriesFilter(string attributeCategories, ExpressionColumns attributesFilter)
        {
            // An attribute with no categories never matches. This holds even when the category
            // filter is empty.
            if (string.IsNullOrEmpty(attributeCategories))
            {
                return false;
            }

            // A missing or empty filter accepts any attribute that has at least one category.
            if (attributesFilter == null || attributesFilter.Count == 0)
            {
                return true;
            }

            // Splits the category string into items and returns on the first one the filter
            // accepts. For an attribute in categories A and B and a filter containing B, the check
            // of A fails and the check of B returns true.
            foreach (string attributeCategory in CategoriesListDlg.GetItemsList(attributeCategories))
            {
                if (attributesFilter.MatchesEntry(attributeCategory))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// categoriesElementAttributesFilter is only checked for emptiness. The category test
        /// itself runs through categoryFilter, and the name test runs through attributesFilter. A
        /// null or empty attribute name never passes.
        /// </summary>
        private bool MatchesBaseElementAttributesFilter(string attribute, string categoriesString, string categoriesElementAttributesFilter, ExpressionColumns attributesFilter, ExpressionColumns categoryFilter)
        {
            if (string.IsNullOrEmpty(attribute))
            {
                return false;
            }

            bool emptyCategoriesBaseElementAttributesFilter = string.IsNullOrEmpty(categoriesElementAttributesFilter);
            bool emptyAttributeBaseElementAttributesFilter = attributesFilter == null || (attributesFilter.Count <= 0);

            // With neither a name filter nor a category filter set, every named attribute passes.
            if (emptyCategoriesBaseElementAttributesFilter && emptyAttributeBaseElementAttributesFilter)
            {
                return true;
            }

            bool bResult = emptyAttributeBaseElementAttributesFilter && emptyCategoriesBaseElementAttributesFilter;

            // In AND mode, each filter that is set must match. Example: the name filter accepts
            // "Flow" but the category filter does not accept its categories, so the result is
            // false here, while OR mode would return true.
            if (this.AndOperationOnExpressions)
            {
                bResult = (emptyAttributeBaseElementAttributesFilter || attributesFilter.MatchesEntry(attribute)) && (emptyCategoriesBaseElementAttributesFilter || MatchesCategoriesFilter(categoriesString, categoryFilter));
            }
            else
            {
                // In OR mode, the name test runs first. The category test runs only when the name
                // test fails and a category filter is set. An empty name filter lets every
                // attribute pass in this mode, whatever the category filter holds.
                bResult = emptyAttributeBaseElementAttributesFilter || attributesFilter.MatchesEntry(attribute);
                if (!bResult && !emptyCategoriesBaseElementAttributesFilter)
                {
                    bResult = MatchesCategoriesFilter(categoriesString, categoryFilter);
                }

            }
            return bResult;
        }

        /// <summary>
        /// The dialog's naming is used so these keys match the attribute names that the
        /// template-selection dialog produces.
        /// </summary>
        private string GetAttributePathName(AFAttribute attribute)
        {
            return SelectAttributeTemplatesDialog.GetAttributeName(attribute);
        }
        /// <summary>
        /// Walks a tree of attributes recursively. Each key is an attribute path name, and each
        /// value is the upper-cased category string of every attribute met under that name. The
        /// dictionary is passed by ref so this method can create it when the caller passes null.
        /// </summary>
        private void AddAttributeName(AFAttributes attributes, ref Dictionary<string, string> expressionColumns)
        {
            if ((attributes == null) || (attributes.Count <= 0))
            {
                return;
            }

            // A null dictionary is created here, and the ref parameter hands it back to the
            // caller.
            if (expressionColumns == null)
            {
                expressionColumns = new Dictionary<string, string>();
            }

            foreach (AFAttribute attribute in attributes)
            {
                //
                // Get the attribute name
                string attributeName = GetAttributePathName(attribute);
                // A repeated name keeps one entry and merges the new categories into the stored
                // ones. Example: "Flow" in category X on one element and in Y on another ends with
                // the merged items of X and Y.
                if (expressionColumns.ContainsKey(attributeName))
                {
                    string categoriesString = expressionColumns[attributeName];
                    expressionColumns[attributeName] = CategoriesListDlg.MergeItems(categoriesString, attribute.CategoriesString.ToUpper(CultureInfo.CurrentCulture));
                }
                else
                {
                    // Categories are upper-cased with the current culture, so stored values share
                    // one casing. Child attributes are walked only the first time a name is seen;
                    // the children of a later duplicate are not visited.
                    expressionColumns[attributeName] = attribute.CategoriesString.ToUpper(CultureInfo.CurrentCulture);

                    if (attribute.HasChildren)
                    {
                        AddAttributeName(attribute.Attributes, ref expressionColumns);
                    }
                }
            }
        }

        /// <summary>
        /// Returns attribute path names mapped to merged categories for every base element in the
        /// list.
        /// </summary>
        private Dictionary<string, string> GetAttributes(IAFList elements)
        {
            //
            // Get all the attribute names for elements in this gridview
            Dictionary<string, string> expressionColumns = new Dictionary<string, string>();

            // Returns an empty dictionary, never null, for a null or empty list or a list that is
            // not made of base elements.
            if ((elements == null) || (elements.Count <= 0) || !IsBaseElementList(elements))
            {
                return expressionColumns;
            }

            // Each item is cast to AFBaseElement; the IsBaseElementList check above is what makes
            // this cast hold.
            foreach (AFBaseElement afBaseElement in elements)
            {
                AddAttributeName(afBaseElement.Attributes, ref expressionColumns);
            }

            return expressionColumns;
        }

        /// <summary>
        /// Always returns an ExpressionColumns object, possibly empty, so callers can test Count
        /// instead of null. An empty Count counts as "no name filter" in
        /// MatchesBaseElementAttributesFilter.
        /// </summary>
        private ExpressionColumns GetAttributeFilter()
        {
            // Check if there is an attribute filter
            ExpressionColumns filter = new ExpressionColumns();

            if (!string.IsNullOrEmpty(this.AttributesBaseElementAttributesFilter))
            {
                StringList list = CategoriesListDlg.GetItemsList(this.AttributesBaseElementAttributesFilter);
                if (list != null && list.Count > 0)
                {
                    filter.Add(list);
                }
            }

            return filter;
        }

        /// <summary>
        /// Builds the category filter from the category filter string in the same way as the name
        /// filter. The result is empty, not null, when the string is empty or yields no items.
        /// </summary>
        private ExpressionColumns GetCategoryFilter()
        {
            // Check if there is a category filter 
            ExpressionColumns filter = new ExpressionColumns();

            if (!string.IsNullOrEmpty(this.CategoriesBaseElementAttributesFilter))
            {
                StringList list = CategoriesListDlg.GetItemsList(this.CategoriesBaseElementAttributesFilter);
                if (list != null && list.Count > 0)
                {
                    filter.Add(list);
                }
            }

            return filter;
        }

        /// <summary>
        /// Adds one value column per attribute path that passes the filters, sorted by name, then
        /// adds one value row per element. AddBaseElementAttributeColumns calls it after creating
        /// the Name column. Nothing is added for a null list.
        /// </summary>
        protected void AddAttributeValueColumns(IAFList elements)
        {
            if (null == elements)
            {
                return;
            }


            //Get all the attribute name for elements in this gridview
            Dictionary<string, string> expressionColumns = GetAttributes(elements);

            // Collects the accepted names. The Contains check below keeps each name once.
            ExpressionColumns attributeNames = new ExpressionColumns();

            // Check if there is a attribute filter or a category filter
            ExpressionColumns attributeFilter = GetAttributeFilter();
            // When both filter strings are empty, the per-attribute filter test is skipped
            // entirely.
            bool bNoFilter = string.IsNullOrEmpty(this.AttributesBaseElementAttributesFilter) && string.IsNullOrEmpty(this.CategoriesBaseElementAttributesFilter);
            // A null filter string becomes empty. The upper-cased text is only used to decide
            // whether a category filter is set.
            string categoriesElementAttributesFilter = this.CategoriesBaseElementAttributesFilter != null ? this.CategoriesBaseElementAttributesFilter.ToUpper(CultureInfo.CurrentCulture) : string.Empty;

            // If there are no attributes, exit!
            if (expressionColumns == null)
            {
                return;
            }

            // Get all categories in the filter
            ExpressionColumns categoryFilter = GetCategoryFilter();
            foreach (KeyValuePair<string, string> attributePair in expressionColumns)
            {
                //
                // Check if this is a valid attribute name
                if (!string.IsNullOrEmpty(attributePair.Key))
                {
                    //
                    // Check if there is a match between the categories of the attribute and the categories in the AttributesFilter of the filter.
                    if (bNoFilter || MatchesBaseElementAttributesFilter(attributePair.Key, attributePair.Value, categoriesElementAttributesFilter, attributeFilter, categoryFilter))
                    {
                        if (!attributeNames.Contains(attributePair.Key))
                        {
                            attributeNames.Add(attributePair.Key);
                        }
                    }
                }
            }

            // Columns appear in sorted order, not in the order the attributes were found. The
            // default string comparer is culture-sensitive, so the order follows the current
            // culture.
            List<string> sortedAttributeValueNames = new List<string>(attributeNames);
            sortedAttributeValueNames.Sort();

            foreach (string attributeName in sortedAttributeValueNames)
            {
                // The attribute name is used both as the column name and as its header text. A
                // negative index means the column was not added, so the settings below are
                // skipped.
                int columnIndex = Columns.Add(CreateValueTypeColumn(attributeName, attributeName, false, false));
                if (columnIndex >= 0)
                {
                    // Values in these columns are shown as local times converted from universal
                    // time rather than through AF time handling.
                    Columns[columnIndex].UseAFTime = false;
                    Columns[columnIndex].ConvertBetweenLocalAndUniversalTime = true;
                }
            }

            // Widths are set once, after all columns exist and before the rows are added.
            SetColumnWidths();
            // Each item is cast to AFBaseElement, and each element gets exactly one row.
            foreach (AFBaseElement element in elements)
            {
                AddRowValueRow(element);
            }
        }

        /// <summary>
        /// Builds the attribute-value layout: a Name column first, then the sorted attribute value
        /// columns and their rows. A null list leaves the grid unchanged.
        /// </summary>
        protected void AddBaseElementAttributeColumns(IAFList elements)
        {
            if (null == elements)
            {
                return;
            }

            // The previous cursor is restored in the finally block, so an exception during the
            // build does not leave the wait cursor showing.
            Cursor prevCursor = this.Cursor;

            try
            {
                this.Cursor = Cursors.WaitCursor; // prime the pump

                // Loads the elements in one call before the loops below read each element's
                // attributes. The "as" cast gives null when the list is not an IList of AFElement.
                AFElement.LoadElements(elements as IList<AFElement>);

                int columnIndex = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), OSIsoft.AF.UI.Properties.Resources.MENU_Name, false));
                if (columnIndex >= 0)
                {
                    // The Name column shows the tree image, so it carries the row's object icon.
                    Columns[columnIndex].ShowTreeImage = true;
                }

                if (columnIndex >= 0)
                {
                    // The Name column's index is recorded as the visibility-exempt column.
                    VisibilityExemptColumnIndex = columnIndex;
                }

                // This layout has no bitmap column and no fixed-size column, so both indexes are
                // set to -1.
                Columns.LastBitmapColumnIndex = -1;
                Columns.FixedSizedColumnIndex = -1;
                // Only the Name column exists at this point, so Count - 1 selects it as the
                // initial sort column.
                InitialSortIndex = Columns.Count - 1;

                AddAttributeValueColumns(elements);
                SetColumnWidths();
                // The cached list of viewable columns is cleared, since the column set has just
                // been rebuilt.
                mViewableColumns.Clear();

            }
            finally
            {
                this.Cursor = prevCursor;
            }
        }
        #endregion

        #region Element Attribute Value Methods

        /// <summary>
        /// Maps the list's item identity to the object types whose attributes can become columns.
        /// It returns false only for identities outside the listed cases. Category and a null
        /// collection both return true with a null type list.
        /// </summary>
        private bool BuildDefaultElementTypes(IAFList collection, out List<Type> defaultElementAttributeTypes)
        {
            defaultElementAttributeTypes = null;
            bool isValidCollection = true;

            if (null == collection)
            {
                defaultElementAttributeTypes = null;
            }
            else
            {
                switch (collection.ItemIdentity)
                {
                    case AFIdentity.Element:
                        defaultElementAttributeTypes = new List<System.Type>(new System.Type[] { typeof(AFElement), typeof(AFModel) });
                        break;
                    case AFIdentity.Template:
                        defaultElementAttributeTypes = new List<System.Type>(new System.Type[] { typeof(AFModel) });
                        break;
                    case AFIdentity.Category:
                        defaultElementAttributeTypes = null;
                        break;
                    case AFIdentity.EventFrame:
                        defaultElementAttributeTypes = new List<System.Type>(new System.Type[] { typeof(AFEventFrame) });
                        break;
                    case AFIdentity.Transfer:
                        defaultElementAttributeTypes = new List<System.Type>(new System.Type[] { typeof(AFTransfer) });
                        break;
                    case AFIdentity.Notification:
                        defaultElementAttributeTypes = new List<System.Type>(new System.Type[] { typeof(AFNotification) });
                        break;
                    default:
                        isValidCollection = false;
                        defaultElementAttributeTypes = null;
                        break;
                }
            }
            return isValidCollection;
        }

        /// <summary>
        /// Returns null when the grid's list does not allow attribute value columns. Otherwise it
        /// returns the stored list, first creating and saving an empty one if none exists yet.
        /// </summary>
        private ElementAttributeColumnList CreateElementAttributeList()
        {
            if (!ValidElementAttributeCollection(this.AFList))
            {
                return null;
            }

            ElementAttributeColumnList elementAttributeList = GetGridElementAttributes(this.AFList);

            if (elementAttributeList == null)
            {
                elementAttributeList = new ElementAttributeColumnList();
                SaveElementAttributeColumns(elementAttributeList);
            }

            return elementAttributeList;
        }

        /// <summary>
        /// When a rebuild is asked for, the default types are recomputed into
        /// mDefaultElementAttributeTypes and the stored list is rebuilt from saved entries. A null
        /// collection leaves the types untouched, and the rebuild call then returns at once. In
        /// every case the method returns the list currently stored for the collection.
        /// </summary>
        private ElementAttributeColumnList GetElementAttributeValues(bool rebuildThelist, IAFList collection)
        {
            if (rebuildThelist)
            {
                bool bIsValidCollection = true;
                if (null != collection)
                {
                    bIsValidCollection = BuildDefaultElementTypes(collection, out mDefaultElementAttributeTypes);
                }

                if (bIsValidCollection)
                {
                    InitializeElementAttributeValues(collection, true, this.DefaultElementAttributeTypes);
                }
            }
            return GetGridElementAttributes(collection);
        }

        /// <summary>
        /// Pushes one column entry into the stored list and, if asked, saves it. Entries without a
        /// name, and grids whose list does not allow attribute value columns, are ignored.
        /// </summary>
        private void UpdateElementAttributeValue(SearchColumn elementAttribute, bool saveEntries)
        {
            if (elementAttribute == null || String.IsNullOrEmpty(elementAttribute.Name))
            {
                return;
            }

            ElementAttributeColumnList elementAttributeList = this.CreateElementAttributeList();

            if (elementAttributeList == null)
            {
                return;
            }

            // update the element attribute entry in DAF so that search entries and preferences remain initialized
            elementAttributeList.Update(elementAttribute);

            if (saveEntries)
            {
                AFIdentity collectionIdentity = AFHelper.GetListIdentity(this.AFList);
                // Entries are saved under kElementAttributesRegistryKey, with the identity's name
                // as the sub key, so each identity keeps its own columns. An identity that does
                // not allow attribute value columns is not saved.
                if (!ValidElementAttributeIdentity(collectionIdentity)) return;
                // save both the element attribute entries and the preferences
                elementAttributeList.SaveEntries(kElementAttributesRegistryKey, collectionIdentity.ToString(), true, true);
            }
        }

        /// <summary>
        /// True only when the grid's list identity allows attribute value columns and at least one
        /// stored entry is Checked. A null list, an empty list of entries or no checked entry gives
        /// false.
        /// </summary>
        private bool DisplayingElementAttributeValues
        {
            get
            {
                if (this.AFList == null)
                {
                    return false;
                }

                AFIdentity collectionIdentity = AFHelper.GetListIdentity(this.AFList);
                if (!ValidElementAttributeIdentity(collectionIdentity))
                {
                    return false;
                }

                ElementAttributeColumnList elementAttributeList = GetGridElementAttributes(collectionIdentity);
                if (elementAttributeList == null || elementAttributeList.Count <= 0)
                {
                    return false;
                }

                // try to locate the display element attribute preference
                foreach (SearchColumn elementAttribute in elementAttributeList)
                {
                    if (elementAttribute != null && elementAttribute.Checked)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Set to true only while InitializeElementAttributeValues calls
        /// SaveElementAttributeColumns. The finally block resets it even when the save throws.
        /// </summary>
        private bool InitializeElementAttributes { get; set; }

        /// <summary>
        /// Rebuilds the stored entries for the list's identity from the saved preferences. Nothing
        /// happens for a null list, for an identity that does not allow attribute value columns, or
        /// when buildAttributeList is false.
        /// </summary>
        private void InitializeElementAttributeValues(IAFList list, bool buildAttributeList, List<Type> instanceTypes)
        {
            // may be called from collectionRefresh which is called from itemfiltercomponent initialization

            if (null == list)
            {
                return;
            }

            AFIdentity collectionIdentity = AFHelper.GetListIdentity(list);
            // instances of other types disallowed
            if (!ValidElementAttributeIdentity(collectionIdentity))
            {
                return;
            }

            if (buildAttributeList)
            {
                // rebuild the list for the specified identity using the preferences as a basis
                ElementAttributeColumnList elementAttributeList = new ElementAttributeColumnList();
                // A fresh list is filled from the saved entries for this identity, so earlier
                // in-memory changes are replaced by what was last saved.
                elementAttributeList.RestoreEntries(kElementAttributesRegistryKey, collectionIdentity.ToString());
                try
                {
                    InitializeElementAttributes = true;

                    // An exception from the save is caught and dropped here; only the flag reset
                    // in finally still runs.
                    SaveElementAttributeColumns(elementAttributeList);
                }
                catch (Exception)
                {
                    // The error message was already displayed within the function
                }
                finally
                {
                    InitializeElementAttributes = false;
                }
            }
        }

        /// <summary>
        /// True only when attribute value columns are being shown and the stored list contains this
        /// name.
        /// </summary>
        private bool IsElementAttributeValue(string name)
        {
            if (!DisplayTheAttributeValueColumns)
            {
                return false;
            }

            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            ElementAttributeColumnList elementAttributeList = GetGridElementAttributes(this.AFList);
            if (elementAttributeList == null || elementAttributeList.Count == 0)
            {
                return false;
            }

            return elementAttributeList.Contains(name);
        }

        /// <summary>
        /// True when the stored list for the grid's list exists and has at least one entry, whether
        /// checked or not.
        /// </summary>
        private bool ElementAttributeValuesExist()
        {
            ElementAttributeColumnList elementAttributeList = GetGridElementAttributes(this.AFList);
            return elementAttributeList != null && elementAttributeList.Count > 0;
        }

        /// <summary>
        /// Reads the IsAttributeValueColumn flag that AddAttributeValueColumns sets. It returns
        /// false when no stored entries exist or when the index is not a valid column.
        /// </summary>
        private bool IsElementAttributeValueColumn(int columnIndex)
        {
            if (!ElementAttributeValuesExist())
            {
                return false;
            }

            if (!ValidColumn(columnIndex))
            {
                return false;
            }

            return Columns[columnIndex].IsAttributeValueColumn;
        }

        /// <summary>
        /// Looks the column up by name and, when it is an attribute value column, returns its
        /// attribute name through the out parameter. In every other case the out value stays empty.
        /// </summary>
        private bool IsElementAttributeValueColumn(string name, out string attributeName)
        {
            attributeName = string.Empty;

            if (!ElementAttributeValuesExist())
            {
                return false;
            }

            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            int columnIndex = Columns.FindColumnIndex(name, 0);
            if (!ValidColumn(columnIndex))
            {
                return false;
            }

            bool bIsElementAttributeValueColumn = Columns[columnIndex].IsAttributeValueColumn;

            if (bIsElementAttributeValueColumn)
            {
                attributeName = Columns[columnIndex].AttributeName;
            }

            return bIsElementAttributeValueColumn;
        }

        /// <summary>
        /// Resource format string used with string.Format to turn an attribute name into its column
        /// name, both when columns are added and when they are looked up.
        /// </summary>
        private string AttributeValueColumnNameFormat
        {
            get
            {
                return OSIsoft.AF.UI.Properties.Resources.FMT_AttributeValueColumnName;
            }
        }

        private AFGridViewColumn FindAttributeValueColumn(string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                return null;
            }

            // A name that does not contain the format text is passed through string.Format with
            // the format first, and the lookup then uses that formatted name.
            if (columnName.IndexOf(AttributeValueColumnNameFormat) < 0)
            {
                columnName = string.Format(AttributeValueColumnNameFormat, columnName);
            }

            // Returns null when no column has the name.
            int columnIndex = Columns.FindColumnIndex(columnName);

            AFGridViewColumn Column = null;
            if (columnIndex >= 0)
            {
                Column = Columns[columnIndex];
            }

            return Column;
        }

        /// <summary>
        /// Requires both the user's show-values choice and at least one stored entry.
        /// </summary>
        private bool DisplayTheAttributeValueColumns
        {
            get
            {
                return ShowAttributeValuesChecked && ElementAttributeValuesExist();
            }
        }

        /// <summary>
        /// Appends one value column per checked, named entry in the stored list, ordered by
        /// OrderIndex. Nothing is added when the columns are null or when attribute value columns
        /// are not being shown.
        /// </summary>
        private void AddAttributeValueColumns(AFGridViewColumns columns)
        {
            if (columns == null)
            {
                return;
            }

            if (DisplayTheAttributeValueColumns)
            {
                ElementAttributeColumnList elementAttributeList = GetGridElementAttributes(this.AFList);
                if (elementAttributeList == null || elementAttributeList.Count <= 0)
                {
                    return;
                }

                // OrderBy is stable, so entries with the same OrderIndex keep their stored order.
                foreach (SearchColumn elementAttribute in elementAttributeList.OrderBy(s => s.OrderIndex))
                {
                    if (elementAttribute != null && !String.IsNullOrEmpty(elementAttribute.Name) && elementAttribute.Checked)
                    {
                        // The column name comes from the format resource and the attribute name is
                        // the value source. This keeps attribute value columns apart from fixed
                        // columns that might share the attribute's name.
                        int columnIndex = columns.Add(CreateValueTypeColumn(string.Format(AttributeValueColumnNameFormat, elementAttribute.Name), elementAttribute.Name, false, false));

                        if (ValidColumn(columnIndex))
                        {
                            // These flags let IsElementAttributeValueColumn and the value code
                            // recognise the column and map it back to its attribute.
                            Columns[columnIndex].IsAttributeValueColumn = true;
                            Columns[columnIndex].UseAFTime = false;
                            Columns[columnIndex].ConvertBetweenLocalAndUniversalTime = true;
                            Columns[columnIndex].AttributeName = elementAttribute.Name;
                        }
                    }
                }
            }
        }

        #region Properties
        private List<Type> DefaultElementAttributeTypes
        {
            get { return mDefaultElementAttributeTypes; }
        }
        #endregion
        #endregion
        #region Base Methods

        #region Initilization
        /// <summary>
        /// Creates the standard element layout in a fixed order: template bitmap, annotation
        /// bitmap, Name, Description, Category, Type, Template, Creation Date, Modify Date, and
        /// then any attribute value columns. UpdateRow fills cells by a running index in exactly
        /// this order, so a change to one order must be mirrored in the other.
        /// </summary>
        protected void AddElementColumns(IAFList elements)
        {
            AFDatabase db = AFHelper.GetDatabase(elements);

            // UsesBaseTag is set on the template bitmap column only.
            int columnIndex = Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier), OSIsoft.AF.UI.Properties.Resources.MENU_TemplateBitmapQualifier, kiImageIndexAttributeTemplate));
            if (columnIndex >= 0)
            {
                Columns[columnIndex].UsesBaseTag = true;
            }

            // Bitmap index 10 here is the same index that UpdateRow sets for annotated elements.
            columnIndex = Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.Annotation), OSIsoft.AF.UI.Properties.Resources.MENU_IsAnnotatedBitmapQualifier, 10));
            // With both bitmap columns added, Count - 1 gives 1, the annotation column.
            Columns.LastBitmapColumnIndex = Columns.Count - 1;

            columnIndex = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), OSIsoft.AF.UI.Properties.Resources.MENU_Name, false));
            if (columnIndex >= 0)
            {
                // The Name column is exempt from visibility changes and is also the secondary sort
                // column.
                VisibilityExemptColumnIndex = columnIndex;
                SecondarySortColumn = columnIndex;
            }
            // Count - 1 selects the column just added, which is Name when all three columns so far
            // were added.
            Columns.FixedSizedColumnIndex = Columns.Count - 1;

            if (columnIndex >= 0)
            {
                Columns[columnIndex].ShowTreeImage = true;
            }

            // Name is still the last column at this point, so it becomes the initial sort column.
            InitialSortIndex = Columns.Count - 1;

            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), OSIsoft.AF.UI.Properties.Resources.MENU_Description, false));
            Columns.Add(CreateCategoriesDialogColumn(FindColumnString(GridViewColumnNameIDs.Category), OSIsoft.AF.UI.Properties.Resources.MENU_Category, false));

            columnIndex = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Type), OSIsoft.AF.UI.Properties.Resources.MENU_Type, true));
            // When AF SDK search is in use, the Type column is marked as not searchable.
            if (columnIndex >= 0 && UsesAFSDKSearch)
            {
                Columns[columnIndex].IsValidSearchColumn = false;
            }

            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Template), OSIsoft.AF.UI.Properties.Resources.MENU_Template, true));

            columnIndex = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.CreationDate), OSIsoft.AF.UI.Properties.Resources.MENU_CreationDate, true));
            // Both date columns start hidden.
            SetColumnVisibility(columnIndex, false);

            columnIndex = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.ModifyDate), OSIsoft.AF.UI.Properties.Resources.MENU_ModifyDate, true));
            SetColumnVisibility(columnIndex, false);

            // Attribute value columns come after all fixed columns, matching where UpdateRow
            // writes their cells.
            if (DisplayTheAttributeValueColumns)
            {
                AddAttributeValueColumns(Columns);
            }

            SetColumnWidths();
            mViewableColumns.Clear();
        }

        #endregion

        #region Column Accessors

        /// <summary>
        /// Resolves the value shown in a column, for example as a sort key. A column with a known
        /// ColumnID goes to the ID overload; otherwise the column name is matched. A null element
        /// or an invalid index gives null.
        /// </summary>
        protected object GetColumnValue(AFBaseElement element, int sortColumn)
        {
            if (element == null || !ValidColumn(sortColumn))
            {
                return null;
            }

            AFGridViewColumn column = Columns[sortColumn];
            object obj = null;

            if (column != null)
            {
                if (column.ColumnID != GridViewColumnNameIDs.None)
                {
                    return GetColumnValue(element, column.ColumnID);
                }
                else
                {
                    return GetColumnValue(element, column.Name);
                }
            }

            return obj;
        }

        /// <summary>
        /// Does the same dispatch as the element overload, but for a port.
        /// </summary>
        protected object GetColumnValue(AFPort port, int sortColumn)
        {
            if (port == null || !ValidColumn(sortColumn))
            {
                return null;
            }

            AFGridViewColumn column = Columns[sortColumn];
            Object obj = null;

            if (column != null)
            {
                if (column.ColumnID != GridViewColumnNameIDs.None)
                {
                    return GetColumnValue(port, column.ColumnID);
                }
                else
                {
                    return GetColumnValue(port, column.Name);
                }
            }

            return obj;
        }

        /// <summary>
        /// Exceptions are caught and dropped, and each ref value keeps whatever was assigned before
        /// the failing call. For example, if GetDisplayUOM throws, afValue and bWaitingException
        /// are already updated while displayUOM keeps its incoming value.
        /// </summary>
        private void GetAFValueInfo(AFAttribute attribute, ref AFValue afValue, ref bool bWaitingException, ref UnitsOfMeasure.UOM displayUOM)
        {
            try
            {
                afValue = GetAFValue(attribute);
                bWaitingException = IsWaitingException(afValue);
                displayUOM = GetDisplayUOM(attribute);
            }
            catch (Exception)
            {
                // Not a suported attribute type
            }
        }

        /// <summary>
        /// Transfers and real event frames are sent to their own overloads first; all other base
        /// elements use the cases below. An ID not handled here gives null.
        /// </summary>
        protected object GetColumnValue(AFBaseElement element, GridViewColumnNameIDs columnID)
        {
            if (element == null)
            {
                return null;
            }

            if (element is AFTransfer)
            {
                return GetColumnValue(element as AFTransfer, columnID);
            }

            if (AFHelper.IsActualEventFrame(element))
            {
                return GetColumnValue(element as AFEventFrame, columnID);
            }

            object obj = null;

            if (columnID == GridViewColumnNameIDs.Name)
            {
                // With ShowFullPathInNameColumn on, only elements directly in the grid's list show
                // their path name; child elements and others fall back to the plain name.
                bool bUsePathName = true;
                if (this.ShowFullPathInNameColumn)
                {
                    if (this.AFList != null && this.AFList.Contains(element))
                    {
                        obj = AFGridViewCellBase.GetPathName(element);
                        bUsePathName = false;
                    }
                }

                if (bUsePathName)
                {
                    obj = element.Name;
                }
            }
            else if (columnID == GridViewColumnNameIDs.Description)
            {
                obj = element.Description;
            }
            else if (columnID == GridViewColumnNameIDs.Category)
            {
                obj = element.CategoriesString;
            }
            else if (columnID == GridViewColumnNameIDs.Type)
            {
                obj = FindElementType(element);
            }
            else if (columnID == GridViewColumnNameIDs.Annotation)
            {
                obj = element.IsAnnotated;
            }
            else if (columnID == GridViewColumnNameIDs.Template)
            {
                // An element without a template gives null, not an empty string.
                if (element.Template != null)
                {
                    obj = element.Template.Name;
                }
            }
            else if (columnID == GridViewColumnNameIDs.TemplateBitmapQualifier)
            {
                obj = element.Template;
            }
            else if (columnID == GridViewColumnNameIDs.Path)
            {
                obj = element.GetPath(element.Database);
            }
            else if (columnID == GridViewColumnNameIDs.CreationDate)
            {
                // The creation and modify dates are cast to DateTime, so the sort value is a
                // DateTime rather than text.
                obj = (DateTime)FindCreationDate(element);
            }
            else if (columnID == GridViewColumnNameIDs.ModifyDate)
            {
                obj = (DateTime)FindModifyDate(element);
            }

            return obj;
        }

        /// <summary>
        /// Turns a column name into a column ID by comparing it with each known column's display
        /// string using ordinal equality, then uses the ID overload. Names that match none of them,
        /// such as attribute value columns, give null.
        /// </summary>
        protected object GetColumnValue(AFBaseElement element, string columnName)
        {
            if (element == null || string.IsNullOrEmpty(columnName))
            {
                return null;
            }

            // Transfers and real event frames go to their own name-based overloads before the
            // element names are tried.
            if (element is AFTransfer)
            {
                return GetColumnValue(element as AFTransfer, columnName);
            }

            if (AFHelper.IsActualEventFrame(element))
            {
                return GetColumnValue(element as AFEventFrame, columnName);
            }

            object obj = null;

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Name)))
            {
                return GetColumnValue(element, GridViewColumnNameIDs.Name);
            }

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Description)))
            {
                return GetColumnValue(element, GridViewColumnNameIDs.Description);
            }

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Category)))
            {
                return GetColumnValue(element, GridViewColumnNameIDs.Category);
            }

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Type)))
            {
                return GetColumnValue(element, GridViewColumnNameIDs.Type);
            }

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Template)))
            {
                return GetColumnValue(element, GridViewColumnNameIDs.Template);
            }

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier)))
            {
                return GetColumnValue(element, GridViewColumnNameIDs.TemplateBitmapQualifier);
            }

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Path)))
            {
                return GetColumnValue(element, GridViewColumnNameIDs.Path);
            }

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.IsClosed)))
            {
                return GetColumnValue(element, GridViewColumnNameIDs.IsClosed);
            }

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Annotation)))
            {
                return GetColumnValue(element, GridViewColumnNameIDs.Annotation);
            }

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.ConfigurationItem)))
            {
                return GetColumnValue(element, GridViewColumnNameIDs.ConfigurationItem);
            }

            return obj;
        }
        #endregion

        #region Row Accessors
        /// <summary>
        /// Picks the state icon for the row's object. The context object is the parent row's
        /// element if it has one; otherwise it is null when a filter is active, else the grid's
        /// CollectionParent. Null rows or objects are ignored.
        /// </summary>
        protected void SetImageKey(AFGridViewRow row, object afobject)
        {
            if (row == null || afobject == null)
            {
                return;
            }

            AFGridViewRow parentRow = row.ParentRow as AFGridViewRow;

            object collectionParent = null;
            if (parentRow != null && (parentRow.Tag is AFElement))
            {
                collectionParent = parentRow.Tag;
            }
            else if (FilterActive)
            {
                collectionParent = null;
            }
            else
            {
                collectionParent = CollectionParent;
            }

            string key = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, afobject, collectionParent);

            // Handle the data reference item types as we may not be able to load them
            if (!string.IsNullOrEmpty(key))
            {
                // The icon is only set when a key was found, so rows without a key keep their
                // current image.
                row.TreeImage = AFImageList.ImageListAFObject20.Images[key];
            }
        }

        /// <summary>
        /// Fills every cell of an element row in the column order set by AddElementColumns, then
        /// adds attribute value cells if they are shown. Each cell has its own try block, so one
        /// failing cell does not stop the others. Null rows and invalid elements are skipped.
        /// </summary>
        protected void UpdateRow(AFGridViewRow row, AFElement element)
        {
            if (row == null || !AFValid(element))
            {
                return;
            }

            // Clears the row's stored safe strings before any cell is rewritten.
            row.ClearSafeStrings();

            int cellIndex = 0;

            // Cells become read-only when security forbids editing or the whole grid is read-only.
            bool isSecurityReadOnly = AFHelper.IsSecurityReadOnly(element) || this.ReadOnly;

            try
            {
                // Categories stay editable only when the element is not read-only and its template
                // allows extension.
                bool templateExtensible = !isSecurityReadOnly && AFPropertyPage.TemplateExtensible(element);

                row.HasChildren = element.HasChildren;

                if (row.HasChildren)
                {
                    // ContainsChildren is only ever set to true here, never cleared, so one row
                    // with children marks the whole grid.
                    this.ContainsChildren = true;
                }

                // Template Bitmap
                try
                {
                    InitializeCellsValue(row, cellIndex);
                    object ctorParam1 = null;
                    int bitmapIndex = 0;
                    // Without a template, the bitmap index stays 0 and the cell gets null objects.
                    if (element.Template != null)
                    {
                        ctorParam1 = element.Template;
                        bitmapIndex = kiImageIndexAttributeTemplate;
                    }
                    SetBitmapCell(row, cellIndex, bitmapIndex, ctorParam1, ctorParam1);
                }
                catch (Exception error)
                {
                    // The desired behavior is to loop and display all errors, especially those from the attribute name.
                    // The error message was already displayed by the setcell routines.
                    System.Diagnostics.Trace.WriteLine(error.Message);
                    System.Diagnostics.Trace.WriteLine(error.StackTrace);
                }
                finally
                {
                    cellIndex++; // always increment to get to the next column even if there is an error since this allows all the cells to be updated.
                }

                // The tree icon is set after the bitmap cell and does not use a cell index.
                SetImageKey(row, element);

                // Annotation
                try
                {
                    InitializeCellsValue(row, cellIndex);

                    string annotation = String.Empty;
                    int bitmapIndex = 0;

                    if (element.IsAnnotated)
                    {
                        // Index 10 matches the bitmap index given to the annotation column in
                        // AddElementColumns.
                        bitmapIndex = 10;
                    }
                    SetAnnotationCell(row, cellIndex, bitmapIndex, element.IsAnnotated, null, annotation);
                }
                catch (Exception error)
                {
                    // The desired behavior is to loop and display all errors, especially those from the attribute name.
                    // The error message was already displayed by the setcell routines.
                    System.Diagnostics.Trace.WriteLine(error.Message);
                    System.Diagnostics.Trace.WriteLine(error.StackTrace);
                }
                finally
                {
                    cellIndex++; // always increment to get to the next column even if there is an error since this allows all the cells to be updated.
                }

                try
                {
                    // The third cell is the Name column, which holds the row's tag cell.
                    SetTagCell(row, cellIndex, isSecurityReadOnly);
                }
                catch (Exception error)
                {
                    SetErrorCell(row, cellIndex, error);
                    // The desired behavior is to loop and display all errors, especially those from the attribute name.
                    // The error message was already displayed by the setcell routines.
                    System.Diagnostics.Trace.WriteLine(error.Message);
                    System.Diagnostics.Trace.WriteLine(error.StackTrace);
                }
                finally
                {
                    cellIndex++; // always increment to get to the next column even if there is an error since this allows all the cells to be updated.
                }

                // Description
                try
                {
                    SetTextCell(row, cellIndex, element.Description, isSecurityReadOnly);
                }
                catch (Exception error)
                {
                    SetErrorCell(row, cellIndex, error);
                    // The desired behavior is to loop and display all errors, especially those from the attribute name.
                    // The error message was already displayed by the setcell routines.
                    System.Diagnostics.Trace.WriteLine(error.Message);
                    System.Diagnostics.Trace.WriteLine(error.StackTrace);
                }
                finally
                {
                    cellIndex++; // always increment to get to the next column even if there is an error since this allows all the cells to be updated.
                }

                // Categories
                try
                {
                    // Unlike most of the other cells, a failure here is only traced; SetErrorCell
                    // is not called.
                    SetAFCategoriesDialogCell(row, cellIndex, element, !templateExtensible);
                }
                catch (Exception error)
                {
                    // The desired behavior is to loop and display all errors, especially those from the attribute name.
                    // The error message was already displayed by the setcell routines.
                    System.Diagnostics.Trace.WriteLine(error.Message);
                    System.Diagnostics.Trace.WriteLine(error.StackTrace);
                }
                finally
                {
                    cellIndex++; // always increment to get to the next column even if there is an error since this allows all the cells to be updated.
                }

                // Type
                try
                {
                    SetTextCell(row, cellIndex, FindElementType(element));
                }
                catch (Exception error)
                {
                    SetErrorCell(row, cellIndex, error);
                    // The desired behavior is to loop and display all errors, especially those from the attribute name.
                    // The error message was already displayed by the setcell routines.
                    System.Diagnostics.Trace.WriteLine(error.Message);
                    System.Diagnostics.Trace.WriteLine(error.StackTrace);
                }
                finally
                {
                    cellIndex++; // always increment to get to the next column even if there is an error since this allows all the cells to be updated.
                }

                // Template
                try
                {
                    String templateName = String.Empty;
                    if (element.Template != null)
                    {
                        templateName = element.Template.Name;
                    }
                    SetTextCell(row, cellIndex, templateName);
                }
                catch (Exception error)
                {
                    SetErrorCell(row, cellIndex, error);
                    // The desired behavior is to loop and display all errors, especially those from the attribute name.
                    // The error message was already displayed by the setcell routines.
                    System.Diagnostics.Trace.WriteLine(error.Message);
                    System.Diagnostics.Trace.WriteLine(error.StackTrace);
                }
                finally
                {
                    cellIndex++; // always increment to get to the next column even if there is an error since this allows all the cells to be updated.
                }

                // Creation Date
                try
                {
                    SetDateCell(row, cellIndex, (DateTime)FindCreationDate(element));
                }
                catch (Exception error)
                {
                    SetErrorCell(row, cellIndex, error);
                    // The desired behavior is to loop and display all errors, especially those from the attribute name.
                    // The error message was already displayed by the setcell routines.
                    System.Diagnostics.Trace.WriteLine(error.Message);
                    System.Diagnostics.Trace.WriteLine(error.StackTrace);
                }
                finally
                {
                    cellIndex++; // always increment to get to the next column even if there is an error since this allows all the cells to be updated.
                }

                // Modify Date
                try
                {
                    SetDateCell(row, cellIndex, (DateTime)FindModifyDate(element));
                }
                catch (Exception error)
                {
                    SetErrorCell(row, cellIndex, error);
                    // The desired behavior is to loop and display all errors, especially those from the attribute name.
                    // The error message was already displayed by the setcell routines.
                    System.Diagnostics.Trace.WriteLine(error.Message);
                    System.Diagnostics.Trace.WriteLine(error.StackTrace);
                }
                finally
                {
                    cellIndex++; // always increment to get to the next column even if there is an error since this allows all the cells to be updated.
                }

                // Attribute value cells follow the Modify Date cell, matching the attribute value
                // columns added after the fixed columns.
                if (DisplayingElementAttributeValues)
                {
                    UpdateElementAttributeValues(row, element, isSecurityReadOnly);
                }

            }
            catch (Exception)
            {
                // The desired behavior is to loop and display all errors, especially those from the attribute name.
                // The error message was already displayed by the setcell routines.
            }
        }
        #endregion

        #endregion
    }
}
