using Microsoft.Win32;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
/// <summary>
    /// Base class inherited for PI System grid-view user controls.
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage
        , IAFControlSecurity, IGridViewCellParent
        , IRawElementProviderFragmentRoot
        , IRawElementProviderFragment
        , IRawElementProviderSimple
        , ISelectionProvider
        , ITableProvider
        , IGridProvider
    {
        #region AFGridViewBase protected members
        /// <summary>
        /// Updates the cells in a row that are associated with a live data
        /// result. 
        /// </summary>
        protected void UpdateRow(AFResult result, ArrayList rowIndexes)
        {
            if (!AFValid(result))
                return;

            // With no indexes given, the rows are found by matching their tags against the result.
            // The second argument passed is !ShowCategories.
            if (rowIndexes == null)
            {
                rowIndexes = FindTagRowIndex(result, !ShowCategories);

                if (rowIndexes == null)
                    return;
            }

            bool errorShown = false;

            // The row count is read once, and indexes outside 0..rows-1 are skipped. With 10 rows,
            // index -1 and index 10 are both ignored.
            int rows = RowCount;
            AFGridViewRows gridViewRows = Rows;

            Debug.Assert(gridViewRows != null, "gridViewRows != null");

            for (int i = 0; i < rowIndexes.Count; i++)
            {
                int index = (int)rowIndexes[i];
                if (index < 0 || index > rows - 1)
                    continue;

                // A failure on one row is swallowed so that the remaining rows are still updated.
                try
                {
                    AFGridViewRow row = gridViewRows[index];
                    if (row != null)
                    {
                        UpdateRow(row, result);
                        // The row is invalidated after its cells change so it repaints with the
                        // new value.
                        InvalidateRow(index);
                    }
                }
                catch (Exception)
                {
                    if (!errorShown)
                        errorShown = true;
                }
            }
        }

        /// <summary>
        /// When the control is currently in the edit mode, then commit the change to the control.
        /// </summary>
        protected bool CommitResultChange()
        {
            var success = true;
            var lastColumn = false;
            try
            {
                if (ControlEditing(CellControl))
                {
                    // the current cell should always be set when the control is in the editing mode
                    AFGridViewCell cell = CurrentSelection as AFGridViewCell;
                    if (cell != null)
                    {
                        // This is computed before anything can throw, so the retry dialog knows
                        // whether the edit was in the last column.
                        lastColumn = cell.ColumnIndex >= ColumnCount - 1;
                        IGridControl control = CellControl as IGridControl;

                        var result = cell.Tag as AFResult;
                        object newValue = null;
                        if (result != null && control != null)
                        {
                            var column = Columns[cell.ColumnIndex];
                            string name = column.Name;
                            var columnId = column.ColumnID;

                            // The Value column is recognised either by its column ID or by its
                            // name string. Edits in any other column are not written here, and the
                            // method returns true for them.
                            if (!Empty(name) && (columnId == GridViewColumnNameIDs.Value || name == FindColumnString(GridViewColumnNameIDs.Value)))
                            {
                                // The editor's content is converted to the attribute's value type,
                                // and SetAdjustedValue's result is returned directly.
                                newValue = ChangeToAFValueType(result.Attribute, control);
                                return SetAdjustedValue(mCaseContext, newValue, null, result);
                            }
                        }  // end if (result != null)
                    } // end if (cell != null)
                } //end ControlEditing()
            } //end try
            catch (Exception ex)
            {
                // Any exception, including a failed conversion, makes the method return false.
                // Choosing Cancel in the dialog also ends editing.
                success = false;
                if (DisplayRetryCancel(null, CellControl, null, null, ex, true, lastColumn) == DialogResult.Cancel)
                {
                    CancelEditing = true;
                }
            } // end catch

            return success;
        } // end function CommitResultChange()


        /// <summary>
        /// Get a list of categories pertinent to provided templates. Caller can call this
        /// method multiple times with different templates to get a full list per each call.
        /// The caller is also responsible for sorting the ArrayLists contained in the 
        /// returned hashtable.
        /// </summary>
        protected HybridDictionary GetCategories(
            AFAttributeTemplates templates, AFCategories afCategories)
        {
            // Never returns null. Invalid templates give an empty dictionary.
            HybridDictionary categoriesList = new HybridDictionary();

            if (!AFValid(templates))
                return categoriesList;

            // When no valid category collection is passed, the database categories are used
            // instead.
            if (!AFValid(afCategories))
                afCategories = AFHelper.GetDatabaseCategories((object)templates);

            ArrayList categoriesArray = new ArrayList();

            // With no categories, every valid template goes under the 'None' key in collection
            // order. Callers sort these lists.
            if (afCategories == null || !AFValid(afCategories) || afCategories.Count <= 0)
            {
                // If we don't have any categories just display the 
                // attribute templates
                foreach (var attribute in templates)
                {
                    if (AFValid(attribute))
                        categoriesArray.Add(attribute);
                }

                categoriesList[Resources.LABEL_NoneEntry] = categoriesArray;
                return categoriesList;
            }

            // Add the 'None' AFCategory 
            categoriesArray.Add(Resources.LABEL_NoneEntry);
            categoriesList[Resources.LABEL_NoneEntry] = new ArrayList();

            // Add the known AFCategories in the AFDatabase
            if (afCategories != null)
            {
                foreach (AFCategory afCategory in afCategories)
                {
                    if (AFValid(afCategory))
                    {
                        // Add the category to the list
                        categoriesArray.Add(afCategory.Name);
                        // Each valid category gets an empty bucket up front, so
                        // BuildCategoriesList has a list to fill and categories without templates
                        // still appear with an empty list.
                        categoriesList[afCategory.Name] = new ArrayList();
                    }
                }
                // Sort the array list, the 'None' item is always the first item
                categoriesArray.Sort(new SimpleSorter(false));
            }

            // Categorize the individual attribute templates
            foreach (var template in templates)
            {
                if (AFValid(template))
                    BuildCategoriesList(template, ref categoriesList);
            }

            // reorganize the list so that the categories are sorted alphabetically 
            // and the 'None' is first
            var movedCategoryList = new HybridDictionary();
            // The dictionary is rebuilt in the order of categoriesArray. Only keys present in that
            // array are carried over.
            for (int i = 0; i < categoriesArray.Count; ++i)
            {
                string category = categoriesArray[i] as string;
                if (category != null)
                    movedCategoryList[category] = categoriesList[category];
            }
            return movedCategoryList;
        } // end function GetCategories()

        /// <summary>
        /// Displays the templates contained in the collection all at once or by inheritance
        /// chain. Loading is performed all in one go. Uses AFObject.Parent
        /// when displaying templates (e.g. static attribute templates).
        /// </summary>
        protected void DisplayAFAttributeTemplates(
            AFAttributeTemplates attributeTemplates)
        {
            DisplayAFAttributeTemplates(attributeTemplates, false);
        }

        /// <summary>
        /// Displays the templates contained in the collection all at once or by inheritance
        /// chain. Loading is performed all in one go. Uses AFObject.Parent
        /// when displaying templates (e.g. static attribute templates).
        /// </summary>
        /// <param name="attributeTemplates">The collection of attribute templates to display.</param>
        /// <param name="bGroupRedisplay">Display the AFAttributeTemplates as group control (categories or inheritance view).</param>
        /// <returns>A pointer to the group row.</returns>
        protected AFGridViewRow DisplayAFAttributeTemplates(
            AFAttributeTemplates attributeTemplates, bool bGroupRedisplay)
        {
            return DisplayTheAFAttributeTemplates(attributeTemplates, bGroupRedisplay);
        }
        private AFGridViewRow DisplayTheAFAttributeTemplates(
            IAFList attributeTemplates, bool bGroupRedisplay)
        {
            // Returns the last row added, or null when the input is invalid or nothing was
            // displayed.
            AFGridViewRow row = null;

            if (!AFValid(attributeTemplates))
                return row;

            // Save the sort information, we need to cache it before we clear out the columns.
            AFGridViewColumn savedSortColumn = null;
            SortOrder savedSortOrder = SortOrder.None;
            try
            {
                // The selection is saved before ClearAllRowsAndColumns removes the rows, and it is
                // restored in the finally block. Setting IgnoreRestoreSelectedState keeps any
                // intermediate restores from running during the rebuild.
                IgnoreRestoreSelectedState = true;
                SaveSelectedState(false);
                if (Columns != null && Columns.Count > 0)
                    SaveSortInformation();
                // These locals outlive ClearAllRowsAndColumns, which is what lets the finally
                // block restore the sort.
                savedSortColumn = SavedSortColumn;
                savedSortOrder = mSavedSortOrder;

                ClearAllRowsAndColumns();

                // For an attribute template collection the parent is its element template; for any
                // other list it is the database. Object events are hooked on the parent and again
                // on the database.
                if (attributeTemplates is AFAttributeTemplates)
                    CollectionParent = ((AFAttributeTemplates)attributeTemplates).ElementTemplate;
                else
                    CollectionParent = attributeTemplates.Database;

                AddObjectEvent(CollectionParent);
                AddTheAttributeTemplateColumns(attributeTemplates);

                ListeningForDatabaseEvents = true;
                AddObjectEvent(attributeTemplates.Database);

                bool useTemplateInheritanceChain = false;

                FindAnalysisOutputs(false);

                List<AFElementTemplate> templateInheritanceChain = null;
                AFNamedCollectionList<AFAttributeTemplate> baseAttributeTemplates = null;

                if (IncludeInherited)
                {
                    AFElementTemplate template = CollectionParent as AFElementTemplate;
                    if (template != null)
                    {
                        baseAttributeTemplates = template.GetAllAttributeTemplates();
                        templateInheritanceChain = GetTemplateInheritanceChain(template);
                        // GetTemplateInheritanceChain always includes a valid derived template, so
                        // this is true for any valid element template even when it has no base.
                        useTemplateInheritanceChain = templateInheritanceChain != null && templateInheritanceChain.Count > 0;
                    }
                }

                // If a list is bigger than this number, assume an SQL datasource
                // is in use so don't try to sort, show event counts, etc.
                DelayUpdateRows = ((ICollection)attributeTemplates).Count
                    > UserSettings.MaximumQueryCount;

                // Disable event counts for large numbers of templates.
                if (DelayUpdateRows)
                {
                    // Pre-sort the templates by name.
                    if (!GroupingIsSet)
                        attributeTemplates.Sort(new SimpleSorter(true));

                    // A collection of this many templates is treated essentially as a paged collection.
                    mTreatAsPagedCollection = true;

                    DoInitialSort = false;
                }

                // Categories take precedence: when ShowCategories is set, the inheritance chain is
                // ignored even if it was computed.
                if (!ShowCategories && !useTemplateInheritanceChain)
                {
                    // Show the Attribute Templates in a flat-list or in a tree fashion.
                    foreach (AFAttributeTemplate template in attributeTemplates)
                    {
                        if (AFValid(template))
                            row = AddRow(template);
                    }
                }
                else
                {
                    if (ShowCategories)
                    {
                        // Show the Attribute Templates grouped by categories.
                        AFCategories afCategories = AFHelper.GetDatabaseCategories((object)attributeTemplates);

                        if (afCategories == null)
                        {
                            // Returning here still runs the finally block, so the saved selection
                            // and sort are restored even though no rows were added.
                            return row;
                        }

                        // Get the shift width for the 'category groups'.
                        int shiftWidth = ShiftWidth;

                        // Categorize the attribute templates.  
                        var templatesHT = GetCategories(attributeTemplates, afCategories);
                        foreach (DictionaryEntry entry in templatesHT)
                        {
                            string key = entry.Key as string;
                            if (Empty(key))
                                continue;

                            // For the 'None' key this lookup gives no valid category, and the
                            // explicit label check below keeps that group anyway.
                            AFCategory category = afCategories[key];
                            // Show the category if it was specifically requested 
                            // to be shown or if it is 'valid'.
                            if (!AFValid(category) && key != Resources.LABEL_NoneEntry)
                                continue;

                            //Get the templates for this category.
                            ArrayList templates = entry.Value as ArrayList;
                            // Categories without templates get no group row, so empty buckets from
                            // GetCategories never show.
                            if (templates == null || templates.Count <= 0)
                                continue;

                            // Add a group row for the category for which we are showing the templates.
                            AFGridViewGroupRow groupRow = AddGroupRow(key, category, shiftWidth);
                            if (groupRow == null)
                                continue;

                            // Add the templates to the group rows.
                            for (int i = 0; i < templates.Count; ++i)
                            {
                                AFAttributeTemplate template = templates[i] as AFAttributeTemplate;

                                if (!AFValid(template))
                                    continue;

                                row = AddRow(template);
                                if (row == null)
                                    continue;

                                // set the row to be a child of a row for
                                // a category
                                groupRow.Add(row);
                            }
                        } // end of foreach( DictionaryEntry entry in templatesHT )

                        // Group rows are sorted first, and their expanded or collapsed state is
                        // restored afterwards.
                        SortGroupRows();

                        RestoreCategoryGroupState(this);
                    }
                    else
                    {
                        // Only the active inheritance tree, if any.

                        if (useTemplateInheritanceChain && templateInheritanceChain != null &&
                            templateInheritanceChain.Count > 0
                            && baseAttributeTemplates != null)
                        {
                            // All of the elements of the templateInheritanceChain are visited. 
                            AFElementTemplate derived = CollectionParent as AFElementTemplate;
                            DisplayInheritedTemplates(derived, templateInheritanceChain, baseAttributeTemplates);
                        }
                    }
                }
            }
            finally
            {
                // The ignore flag is cleared before RestoreSelectedState is called, so the restore
                // is not skipped.
                IgnoreRestoreSelectedState = false;
                RestoreSelectedState();
                // Restore the sort information but honor any sorting that may have been done when grouping (inheritance).
                if (savedSortColumn != null && savedSortOrder != SortOrder.None)
                {
                    // The sort saved before the columns were cleared is applied to the newly
                    // created columns and then saved again.
                    SetSortColumn(savedSortColumn.ColumnID, savedSortOrder);
                    SaveSortInformation();
                }
            }
            return row;
        }

        private AFGridViewRow DisplayInheritedTemplates(
            AFElementTemplate derived, List<AFElementTemplate> templateInheritanceChain,
            AFNamedCollectionList<AFAttributeTemplate> baseAttributeTemplates)
        {
            // Returns the last row added, or null.
            AFGridViewRow row = null;

            if (derived == null || templateInheritanceChain == null)
                return row;

            int shiftWidth = ShiftWidth;

            // This is captured before any rows are added. It decides whether the last added item
            // may become the default selection.
            bool itemWasSelectedViaMemory = SavedSelectionExists();

            // Column that shows the overridden text.
            int defaultValueColumnIndex = FindColumnIndex(GridViewColumnNameIDs.DefaultValue);

            // Get all the overridden attribute templates for this derived template (not including multi-level inheritance).
            List<AFAttributeTemplate> overriddenTemplates = GetOverriddenAttributeTemplates(derived);

            // If there is no ItemIndex saved, the last row added to be able to be returned.
            object lastItemAdded = null;

            // The chain runs from the base-most template down to the derived one, so base groups
            // appear first and the derived group last.
            foreach (var template in templateInheritanceChain)
            {
                if (AFValid(template))
                {
                    // Show the templates.
                    if (template.AttributeTemplates.Count > 0)
                    {
                        // Add a group row for the template for which we are showing the attribute templates.
                        AFGridViewGroupRow groupRow = AddGroupRow(template.Name, template, shiftWidth);
                        if (groupRow == null)
                            continue;

                        // Attribute templates of base templates are read-only.
                        bool setReadOnlyFlag = !Equals(template, derived);

                        // Add the attribute templates to the group rows.
                        foreach (var attr in template.AttributeTemplates)
                        {
                            // Only attribute templates owned by this template are added, so each
                            // one appears under exactly one group: the template that defines it.
                            if (AFValid(attr) && Equals(attr.ElementTemplate, template))
                            {
                                row = AddRow(attr);
                                if (row == null)
                                    continue;

                                lastItemAdded = attr;

                                // set the row to be a child of a row for
                                // a category
                                groupRow.Add(row);

                                // Set the cell editing mode.
                                if (setReadOnlyFlag)
                                    row.ReadOnly = true;

                                // Fix up the row to be an override.
                                if (overriddenTemplates != null && overriddenTemplates.Contains(attr))
                                {
                                    row.OverrideText = Resources.LABEL_Overridden;
                                    row.OverrideColumnIndex = defaultValueColumnIndex;
                                }
                            }
                        }
                    }
                }
            }

            // Handle post delay and selection.
            if (lastItemAdded != null && DelayedSelection == null
                && !itemWasSelectedViaMemory && InitiallySelectedItem == null && !SetLastSelectedItem)
            {
                // Use the last item processed.
                DelayedSelection = lastItemAdded;
            }

            RebuildGroupRows(false);

            return row;
        }

        private List<AFAttributeTemplate> GetOverriddenAttributeTemplates(AFElementTemplate derived)
        {

            List<AFAttributeTemplate> overriddenAFAttributeTemplates = new List<AFAttributeTemplate>();

            // Get the templates being overridden by the derived template.
            if (!AFValid(derived) || derived.BaseTemplate == null)
                return overriddenAFAttributeTemplates;

            List<AFElementTemplate> templateChain = new List<AFElementTemplate>();
            // Walks up BaseTemplate and inserts each one at the front, so the list runs from the
            // base-most template down. For D deriving from B deriving from A, this gives [A, B]
            // and then [A, B, D].
            for (AFElementTemplate baseTemplate = derived.BaseTemplate;
                AFValid(baseTemplate); baseTemplate = baseTemplate.BaseTemplate)
            {
                templateChain.Insert(0, baseTemplate);
            }
            // The derived template is appended only when it has at least one valid base. Otherwise
            // the result stays empty and nothing is marked overridden.
            if (templateChain.Count > 0)
                templateChain.Add(derived);

            // A template at level i counts as overridden when any later level has an attribute
            // template with the same name. With the chain [A, B, D] and "Temp" defined in A and D,
            // A's Temp is added. If B also defines it, A's Temp is added once for each later level
            // that has the name, and B's Temp is added once. Callers only use Contains, so repeats
            // do not change the result. Attribute templates of the last level are never added.
            for (int i = 0; i < templateChain.Count; ++i)
            {
                // Go through each template and determine if any later template
                // in the chain has an attribute template with the same name
                foreach (AFAttributeTemplate attributeTemplate in templateChain[i].AttributeTemplates)
                {
                    for (int j = i + 1; j < templateChain.Count; ++j)
                    {
                        if (templateChain[j].AttributeTemplates[attributeTemplate.Name] != null)
                            overriddenAFAttributeTemplates.Add(attributeTemplate);
                    }
                }
            } // end of for( int i=0; i<templateChain.Count; ++i )
            return overriddenAFAttributeTemplates;
        }

        /// <summary>
        /// Returns an empty list for an invalid template. Otherwise the list always ends with the
        /// derived template, so a valid template gives at least one entry. The walk stops at a null
        /// base, not at an invalid one.
        /// </summary>
        private List<AFElementTemplate> GetTemplateInheritanceChain(AFElementTemplate derived)
        {
            List<AFElementTemplate> templateInheritanceChain = new List<AFElementTemplate>();

            if (!AFValid(derived))
                return templateInheritanceChain;

            for (AFElementTemplate baseTemplate = derived.BaseTemplate;
                baseTemplate != null; baseTemplate = baseTemplate.BaseTemplate)
            {
                templateInheritanceChain.Insert(0, baseTemplate);
            }

            templateInheritanceChain.Add(derived);
            return templateInheritanceChain;
        }

        protected void AddAttributeTemplateColumns(AFAttributeTemplates templates)
        {
            AddTheAttributeTemplateColumns(templates);
        }

        /// <summary>
        /// Columns are added here in the same order that UpdateRow(AFGridViewRow,
        /// AFAttributeTemplate) fills cells by advancing columnIndex. A column added, removed or
        /// moved here must be matched there, including the ShowAnalysisBitmapColumn condition, or
        /// every later cell shifts into the wrong column.
        /// </summary>
        private void AddTheAttributeTemplateColumns(IAFList templates)
        {
            var database = AFHelper.GetDatabase(templates);

            // map of ValueTypes indexed by their respective strings to be populated
            afTypesDropDown.IncludeObject = true; //add NULL as well
            afTypesDropDown.ShowBasicAndArrayTypesOnly = false;
            afTypesDropDown.InitializeObject(database);
            afTypesDropDown.RebuildDropDown(false);

            // map of ValueTypes indexed by their respective strings to be populated
            afEnumOnlyTypesDropDown.IncludeObject = false; //do not add NULL
            afEnumOnlyTypesDropDown.ShowBasicAndArrayTypesOnly = false;
            afEnumOnlyTypesDropDown.ShowEnumerationSetsOnly = true;
            afEnumOnlyTypesDropDown.InitializeObject(database);
            afEnumOnlyTypesDropDown.RebuildDropDown(false);

            // Configuration item boolean column
            Columns.Add(CreateBitmapColumn(FindColumnString(
                GridViewColumnNameIDs.ConfigurationItemBitmapQualifier),
                Resources.MENU_ConfigurationItemBitmapQualifier,
                4));

            // Indexed Value boolean column
            Columns.Add(CreateBitmapColumn(FindColumnString(
                GridViewColumnNameIDs.IndexedValueBitmapQualifier),
                Resources.MENU_IndexedValueBitmapQualifier, 
                21));

            if (ShowAnalysisBitmapColumn)
            {
                // Added column to show analyses referencing a template.
                Columns.Add(CreateBitmapColumn(FindColumnString(
                    GridViewColumnNameIDs.AnalysisTemplateItemBitmapQualifier),
                    Resources.MENU_AnalysisTemplateItemBitmapQualifier,
                    kiImageIndexAnalysisItem));
            }

            // Hidden column
            Columns.Add(CreateBitmapColumn(FindColumnString(
                GridViewColumnNameIDs.Hidden),
                Resources.MENU_HiddenIndicator,
                kiImageIndexHidden));

            // Last bitmap column
            Columns.LastBitmapColumnIndex = Columns.Count - 1;

            // Name
            int nColumnIndex = Columns.Add(CreateTextColumn(FindColumnString(
                GridViewColumnNameIDs.Name),
                Resources.MENU_Name, false));

            if (nColumnIndex >= 0)
            {
                // The Name column cannot be hidden by the user, and it carries the tree image.
                VisibilityExemptColumnIndex = nColumnIndex;
                Columns[nColumnIndex].ShowTreeImage = true;
            }

            // Columns.Count - 1 is the Name column at this point, so it becomes both the
            // fixed-size column and the initial sort column.
            Columns.FixedSizedColumnIndex = Columns.Count - 1;
            InitialSortIndex = Columns.Count - 1;

            // Description
            Columns.Add(CreateTextColumn(
                FindColumnString(GridViewColumnNameIDs.Description),
                Resources.MENU_Description,
                false));

            // Default Value
            nColumnIndex = Columns.Add(CreateValueTypeColumn(FindColumnString(
                GridViewColumnNameIDs.DefaultValue),
                Resources.MENU_DefaultValue,
                false));

            if (nColumnIndex >= 0)
            {
                Columns[nColumnIndex].UseAFTime = false;
                Columns[nColumnIndex].ConvertBetweenLocalAndUniversalTime = true;
            }

            // Display Digits
            nColumnIndex = Columns.Add(CreateTextColumn(FindColumnString(
                GridViewColumnNameIDs.DisplayDigits),
                Resources.MENU_DisplayDigits, false));
            SetColumnVisibility(nColumnIndex, false);

            // Value Type
            nColumnIndex = Columns.Add(CreateTypesDropDownColumn(FindColumnString(
                GridViewColumnNameIDs.ValueType),
                Resources.MENU_ValueType,
                false));
            SetColumnVisibility(nColumnIndex, false);

            // Category
            string identityString = AFHelper.GetIdentityString((object)AFList);
            // The stored Category visibility is read with a default of false. When it comes back
            // false, false is written, so a missing setting gets persisted, while a stored true is
            // left as it is.
            if (!(bool)UserSettings.GetColumnVisibility(BaseRegistryString,
                identityString, FindColumnString(GridViewColumnNameIDs.Category), false))
            {
                UserSettings.SaveColumnVisibility(BaseRegistryString, identityString,
                    FindColumnString(GridViewColumnNameIDs.Category), false);
            }
            nColumnIndex = Columns.Add(CreateCategoriesDialogColumn(
                FindColumnString(GridViewColumnNameIDs.Category),
                Resources.MENU_Category,
                false));
            SetColumnVisibility(nColumnIndex, false);

            // Configuration Item
            nColumnIndex = Columns.Add(CreateComboBoxColumn(FindColumnString(
                GridViewColumnNameIDs.ConfigurationItem),
                Resources.MENU_ConfigurationItem, false, AFHelper.Booleans(), false, false));
            SetColumnVisibility(nColumnIndex, false);

            // Indexed Value
            nColumnIndex = Columns.Add(CreateComboBoxColumn(FindColumnString(
                GridViewColumnNameIDs.IndexedValue),
                Resources.MENU_IndexedValue, false, AFHelper.Booleans(), false, false));
            SetColumnVisibility(nColumnIndex, false);

            // Manual Data Entry
            nColumnIndex = Columns.Add(CreateComboBoxColumn(FindColumnString(
                GridViewColumnNameIDs.ManualDataEntry),
                Resources.MENU_ManualDataEntry,
                false,
                AFHelper.Booleans(),
                false,
                false));
            SetColumnVisibility(nColumnIndex, false);

            // Trait
            nColumnIndex = Columns.Add(CreateTextColumn(FindColumnString(
                GridViewColumnNameIDs.Trait),
                Resources.MENU_Trait,
                true));
            SetColumnVisibility(nColumnIndex, false);

            // UOM
            nColumnIndex = Columns.Add(CreateUOMDropDownColumn(FindColumnString(
                GridViewColumnNameIDs.UnitOfMeasure),
                Resources.MENU_UnitOfMeasure,
                false));
            SetColumnVisibility(nColumnIndex, false);

            // DataReference
            nColumnIndex = Columns.Add(CreateComboBoxColumn(FindColumnString(
                GridViewColumnNameIDs.DataReference),
                Resources.MENU_DataReference, false,
                AFHelper.DataReferences(database, true), true, false));
            SetColumnVisibility(nColumnIndex, false);

            // Data Reference Configuration String
            nColumnIndex = Columns.Add(CreateTextDialogColumn(FindColumnString(
                GridViewColumnNameIDs.Settings),
                Resources.MENU_Settings,
                false));
            SetColumnVisibility(nColumnIndex, false);

            SetColumnWidths();

            // The cached list of viewable columns is cleared once the columns are rebuilt.
            mViewableColumns.Clear();
        }

        /// <summary>
        /// Gets either a "true" or "false" string given the boolean value.
        /// </summary>
        /// <param name="indexed">The indexed flag to fetch the indexed string for.</param>
        /// <returns>"True" if indexed is true, "False" otherwise.</returns>
        protected string GetIndexedString(bool indexed)
        {
            if (indexed)
                return Resources.MSG_IsIndexed;
            return Resources.MSG_IsNotIndexed;
        }

        protected void UpdateRow(AFGridViewRow row,
            AFAttributeTemplate template)
        {
            if (row == null || !AFValid(template))
                return;

            // Cached strings are cleared before the cells are refilled.
            row.ClearSafeStrings();
            // columnIndex is advanced in each finally block, so a cell that throws still uses up
            // its slot and the cells after it stay aligned with the columns built in
            // AddTheAttributeTemplateColumns.
            int columnIndex = 0;
            bool readOnly = IsReadOnly(template);
            int imageIndex = -1;

            // configuration item boolean column
            try
            {
                InitializeCellsValue(row, columnIndex, string.Empty);
                // Image index 4 matches the image passed to CreateBitmapColumn for the
                // configuration item column, and 0 is used when the flag is off. The indexed
                // column pairs 21 with its column in the same way.
                imageIndex = (template.IsConfigurationItem) ? 4 : 0;
                SetBitmapCell(row, columnIndex, imageIndex, GetConfigurationItemString(template.IsConfigurationItem), null);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            // indexed value boolean column
            try
            {
                InitializeCellsValue(row, columnIndex, string.Empty);
                imageIndex = (template.IsIndexed) ? 21 : 0;

                string tooltip = string.Empty;
                if (template.IsIndexed)
                    tooltip = Resources.TT_Indexed;

                SetBitmapCell(row, columnIndex, imageIndex, GetIndexedString(template.IsIndexed), null, tooltip);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            if (ShowAnalysisBitmapColumn)
            {
                // analysis boolean column
                try
                {
                    InitializeCellsValue(row, columnIndex, string.Empty);
                    object tag = null;
                    imageIndex = 0;

                    AFAnalysisTemplate foundTemplate = null;
                    string tooltip = string.Empty;

                    if (IsBoundToAnalysis(template, out foundTemplate, out tooltip))
                    {
                        tag = foundTemplate;
                        imageIndex = kiImageIndexAnalysisItem;
                    }

                    SetBitmapCell(row, columnIndex, imageIndex, tag, null, tooltip);
                }
                catch (Exception)
                {
                }
                finally
                {
                    ++columnIndex;
                }
            }

            // hidden value boolean column
            try
            {
                InitializeCellsValue(row, columnIndex, string.Empty);
                object tag = null;
                imageIndex = 0;
                string tooltip = string.Empty;

                if (template.IsHidden)
                {
                    imageIndex = kiImageIndexHidden;
                    tag = Resources.TT_Hidden;
                    tooltip = Resources.TT_Hidden;
                }
                else
                {
                    tag = Resources.TT_NotHidden;
                    tooltip = Resources.TT_NotHidden;
                }
                SetBitmapCell(row, columnIndex, imageIndex, tag, null, tooltip);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            // The tree image is set before the Name cell is filled.
            string key = AFImageList.GetStateImageKey( AFImageList.ImageListAFObject20, template );
            if (!string.IsNullOrEmpty(key))
                row.TreeImage = AFImageList.ImageListAFObject20.Images[key];

            // Name
            try
            {
                SetTagCell(row, columnIndex, readOnly);
            }
            catch (Exception ex)
            {
                SetErrorCell(row, columnIndex, ex);
            }
            finally
            {
                ++columnIndex;
            }

            // Description
            try
            {
                SetTextCell(row, columnIndex, template.Description, readOnly);
            }
            catch (Exception ex)
            {
                SetErrorCell(row, columnIndex, ex);
            }
            finally
            {
                ++columnIndex;
            }

            // Process some values used to keep track of dynamic changes.
            try
            {
                // Start with an initial guess at the number of children.
                row.HasChildren = template.HasChildren;

                // Update the associated ContainsChildren property.
                if (row.HasChildren || template.Parent != null)
                    ContainsChildren = true;

                // Default Value
                Exception ex = null;
                bool displayable = IsSupportedDisplayType(template, out ex);
                AFGridViewCell value = null;

                // Only worry about obtaining the value if the attribute is displayable,
                //  otherwise the exception generated above told us that.
                if (displayable || ex == null)
                {
                    object templateValue = GetValue(template);
                    AFType valueType = GetAttributeTemplateType(templateValue, template, false);
                    AFType declaredType = GetAttributeTemplateType(template);

                    // An invalid value is treated as absent.
                    if (!AFValid(templateValue))
                        templateValue = null;

                    // For a variant declared type, the cell uses the base type of the actual
                    // value; otherwise it uses the declared base type.
                    System.Type valueAfBaseType = declaredType.IsVariant ? valueType.BaseType : declaredType.BaseType;

                    bool showDeletedTypeAsString = false;
                    // An absent value falls back to the type qualifier unless that qualifier was
                    // deleted. A missing declared type is shown as read-only text instead.
                    if (templateValue == null && !IsDeletedTypeQualifier(template))
                    {
                        templateValue = template.TypeQualifier;
                    }
                    else if (declaredType.IsMissingType)
                    {
                        showDeletedTypeAsString = true;
                    }

                    // check if the value type is supported for display
                    bool isSupportedObjectLike = (template.Type == typeof(object) ||
                        (templateValue != null ?
                        // if value is useable then type should be SupportedDisplayType
                        AFType.IsSupportedDisplayType(templateValue.GetType()) :
                        // value is unusable and supported only if it is object type or direct derived
                        displayable || IsTypeObject(template)));

                    //Enumeration sets in 10.8 are an exceptional case. A null value cannot be typed to anything so
                    //AFValue.CreateValueNull(Object, type) actually returns AFValue(object) which is not what should get
                    //added on the value editor check list. Hence we add a special case below to set the desired check afterward.
                    if (template.Type == typeof(AFEnumerationValue) && template.TypeQualifier == null)
                    {
                        isSupportedObjectLike = false;
                    }

                    // Only update the attribute if we have a set value and are not data referenced.
                    // If we do not have a valid value then disable the ability to set it.
                    showDeletedTypeAsString = showDeletedTypeAsString || !isSupportedObjectLike;

                    // If the user wants to see display digits,
                    // then we will use a style definition with our control cells
                    // to display a formatted float representation string
                    if (UserSettings.UseDisplayDigits &&
                        AllowDisplayDigits(template))
                    {
                        // Create a float value
                        AFValue pivalue = new AFValue(template.GetValue(template.DisplayUOM),
                            template.DisplayUOM);

                        // Convert to a string for display
                        string endValue = pivalue.DisplayValue(template.DisplayDigits, null, true);

                        // The formatted value is read-only when the row is read-only, when the PI
                        // System is older than 2.10.0, or when the trait disallows display digits.
                        // The Display Digits column below uses the same rule.
                        value = SetValueCell(row, columnIndex, endValue,
                            (showDeletedTypeAsString || readOnly
                             || !AFHelper.PISystemVersionIsMinimum(template.PISystem, new Version(2, 10, 0)) ||
                             (template.Trait != null && !template.Trait.AllowDisplayDigits)),
                            valueAfBaseType);
                    }
                    else
                    {
                        value = SetValueCell(row, columnIndex, templateValue,
                            showDeletedTypeAsString || readOnly, valueAfBaseType);
                    }

                    // If this is a check box, be sure to paint the edit box
                    // with the proper type of value
                    if (value != null)
                    {
                        // The check list entry is added only when a value cell was actually
                        // created.
                        AddValueEditorCheckList(value, template);
                        ProcessTheValueEditorCheckList = true;
                    }
                }
                else
                {
                    // The user need not see the default exception error alert message.
                    string message = (ex != null ? ex.Message : string.Empty);
                    // Values that cannot be displayed show the exception message in a read-only
                    // object cell.
                    value = SetValueCell(row, columnIndex, message, true, typeof(object));
                }

                // If we have some text that looks like a URI - allow the user
                // to experience the special link processing by adding a helpful
                // tool tip for the user.
                if (value != null)
                {
                    string text = value.ToString();

                    if (!String.IsNullOrEmpty(text) && value.IsValidUri())
                    {
                        text = String.Format(Resources.FMT_LinkToolTip, text);
                        value.ToolTip = text;
                    }
                }
            }
            catch (Exception ex)
            {
                SetErrorCell(row, columnIndex, ex);
            }
            finally
            {
                ++columnIndex;
            }

            // Display Digits
            try
            {
                SetTextCell(row, columnIndex,
                            template.DisplayDigits.ToString(),
                            readOnly || !AFHelper.PISystemVersionIsMinimum(template.PISystem, new Version(2, 10, 0)) ||
                            (template.Trait != null && !template.Trait.AllowDisplayDigits));
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            // Value type
            // health status is to be implied or enforced per trait
            try
            {
                // The value type is fixed for the HealthStatus trait.
                SetTypesDropDownCell(row, columnIndex,
                    template.Type,
                    readOnly || template.Trait == AFAttributeTrait.HealthStatus);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            try
            {
                SetAFCategoriesDialogCell(row, columnIndex, template, readOnly);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            // Configuration Item
            try
            {
                SetComboBoxCell(row, columnIndex, template.IsConfigurationItem,
                    readOnly, false, false);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            // Indexed Value
            try
            {
                SetComboBoxCell(row, columnIndex, template.IsIndexed,
                    readOnly, false, false);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            // Manual Data Entry
            try
            {
                SetComboBoxCell(row, columnIndex, template.IsManualDataEntry,
                    readOnly, false, false);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            // Trait
            bool traitExists = template.Trait != null;
            try
            {
                // The Trait cell is always read-only, whatever the row's state.
                SetTextCell(row, columnIndex, traitExists ?
                    template.Trait.Abbreviation : string.Empty, true);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            // Unit of measure
            try
            {
                SetUOMDropDownCell(row, columnIndex, template.DefaultUOM, readOnly);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            // DataReference combo box
            string configString;
            string attributeName;
            // This call runs outside the per-cell try blocks. configString fills the Settings cell
            // two steps later.
            AFPlugIn afDataReference = GetAFDataReference(template, out configString, out attributeName);
            try
            {
                SetDataReferenceComboBoxCell(row, columnIndex, afDataReference,
                    readOnly, true, false);
            }
            catch (Exception)
            {
            }
            finally
            {
                ++columnIndex;
            }

            try
            {
                SetTextCell(row, columnIndex, configString, readOnly);
            }
            catch (Exception ex)
            {
                SetErrorCell(row, columnIndex, ex);
            }
            finally
            {
                ++columnIndex;
            }
        } // end function UpdateRow()

        /// <summary>
        /// Fixes up the parent/child relationship between the new row and the
        /// given parent row.  Provided for code clarity.
        /// </summary>
        protected void FixUpParent(AFGridViewRow row,
            AFAttributeTemplate template,
            AFGridViewRow parentRow)
        {
            FixUpParent(row, template, parentRow, true);
        }

        /// <summary>
        /// Fixes up the parent/child relationship between the new row and the
        /// given parent row.  Provided for code clarity.
        /// </summary>
        protected void FixUpParent(AFGridViewRow row,
            AFAttributeTemplate template,
            AFGridViewRow parentRow,
            bool setItemsOpened)
        {
            // A flat list never builds parent/child links.
            if (row == null || !AFValid(template) || ShowFlatList)
                return;

            // Tree links are built only when no row filter is active.
            if (FilterRows == null)
            {
                // if it's a template or child of one
                // then it will have children
                if (!UseLikeATree && template.HasChildren)
                    UseLikeATree = true;

                if (parentRow == null && template.Parent != null)
                {
                    // The parent is attached only when exactly one row carries the parent's tag.
                    // With zero or several matches, the row stays at the top level.
                    ArrayList parentIndexes = FindTagRowIndex(template.Parent, true);
                    // Only if we have exactly 1 is it possible.
                    if (parentIndexes != null && parentIndexes.Count == 1)
                    {
                        UseLikeATree = true;
                        parentRow = Rows[(int)parentIndexes[0]];
                        if (parentRow != null)
                        {
                            AddToParent(parentRow, row, setItemsOpened);
                            return;
                        }
                    }
                }
                else if (parentRow != null)
                {
                    UseLikeATree = true;
                    AddToParent(parentRow, row);
                }
            }
        } // end of FixUpParent()

        /// <summary>
        /// Add the given AFAttributeTemplate to the datagrid.
        /// Adds the AFAttributeTemplate to the datagrid under a given parent row.
        /// </summary>
        protected AFGridViewRow AddRow(AFAttributeTemplate template, AFGridViewRow parentRow)
        {
            if (!AFValid(template))
                return null;

            AFGridViewRow row = null;

            try
            {
                row = new AFGridViewRow(this);
                // When rows are delayed, cells are neither initialized nor filled here.
                IntializeRow(row, template, !DelayUpdateRows);
                row.ItemsOpened = false;

                if (!DelayUpdateRows)
                    UpdateRow(row, template);

                // Adding a row invalidates our internal tree representation
                AddRow(row);

                if (template.HasChildren)
                {
                    ContainsChildren = true;
                    row.HasChildren = true;
                    UseLikeATree = true;
                }

                FixUpParent(row, template, parentRow);
            }
            catch (Exception ex)
            {
                // A failure is reported to the user, and the row, possibly only partly set up, is
                // still returned. It is null if construction itself failed.
                DisplayErrorMessage(this, null, null, ex, false);
            }
            return row;
        }

        /// <summary>
        /// Add the given attribute template to the content pane.
        /// </summary>
        protected AFGridViewRow AddRowToGroup(AFAttributeTemplate template)
        {
            AFGridViewRow row = null;

            if (template == null)
                return row;

            // Make sure the row doesn't already exist.
            ArrayList rowIndexes = FindTagRowIndex(template, true);
            // An existing row is selected rather than adding a duplicate.
            if (rowIndexes != null && rowIndexes.Count > 0)
            {
                SelectTheRow(template, ref row);
                return row;
            }

            // If possible, simply add the row inplace to maintain any expanded or
            // collapsed state. Note that doing this will also make any existing
            // sortations go haywire until refreshed.
            bool redisplay = true;
            bool includeInherited = IncludeInherited;
            // An in-place add is done only in the flat, non-inherited view or when a filter is
            // active. Grouped views are fully redisplayed.
            if ((!ShowCategories && !includeInherited) ||
                FilterRows != null)
            {
                row = AddRow(template);
                RebuildTopLevelRows();
                EnsureHighlightedRow();
                redisplay = false;
            }

            // Otherwise, simply redisplay everything. This circumvents any difficulties
            // having to do with when groups are created/displayed such as CtrlR when
            // not categorized -- Note that CtrlR often preserves the (visible) expanded
            // or collapsed state already.
            if (redisplay)
            {
                try
                {
                    SetToWaitCursor();

                    row = DisplayAFAttributeTemplates(AFList as
                        AFAttributeTemplates, true);
                    SelectTheRow(template, ref row);
                    UpdateScrollbars = true;
                }
                finally
                {
                    // The cursor is reset even if the redisplay throws.
                    ResetToDefaultCursor();
                }
            }
            return row;
        } // end function AddRowToGroup()

        /// <summary>
        /// Add the given attribute template to the content pane.
        /// </summary>
        protected AFGridViewRow AddRow(AFAttributeTemplate template)
        {
            return AddRow(template, null);
        }
        #endregion

    } // end class AFGridViewBase
} // end namespace OSIsoft.AF.UI
