/*
 * Fills this grid with four kinds of AF content and writes cell edits back for two of them: port
 * fields, an extended-properties name/value dictionary, attribute traits, and annotations. Each
 * Display method resets the grid in a fixed order: save the selection, clear rows and columns,
 * hook object and database events, build that view's columns, then call the matching Draw method
 * and restore the selection. Draw methods clear the rows and call an AddRow overload per item,
 * which creates, adds and then fills the row. Commit methods find the edited column by ID or name
 * and write the control's edited value to the port or to mExtendedProperties. On failure they
 * offer a retry/cancel prompt.
 */
namespace OSIsoft.AF.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.Modeling;
    using OSIsoft.AF.UI.Properties;
    using System.Linq;

    public partial class AFGridViewBase : AFPropertyPage
    {
        /// <summary>
        /// Updates a port object.
        /// </summary>
        /// <returns>Returns true if updated.</returns>
        protected bool CommitPortChange()
        {
            // Starts true so an edit in a column none of the branches recognise still counts as
            // committed; only the categories branch or an exception can turn it false.
            bool success = true;
            // Declared outside the try so the catch block can tell the retry/cancel prompt whether
            // the failing cell was in the last column.
            var isLastColumn = false;
            try
            {
                SetToWaitCursor();

                // Nothing is written unless the cell control reports it is editing. The selection
                // must be a cell whose Tag holds an AFPort, or the method returns true without
                // changes.
                if (ControlEditing(CellControl))
                {
                    var cell = CurrentSelection as AFGridViewCell;
                    if (cell != null)
                    {
                        // ColumnIndex at or past ColumnCount - 1 marks the last column; with 6
                        // columns, index 5 gives true.
                        isLastColumn = cell.ColumnIndex >= (this.ColumnCount - 1);

                        var gridControl = CellControl as IGridControl;
                        var port = cell.Tag as AFPort;
                        if (port != null)
                        {
                            // The column is matched by its ColumnID or, failing that, by its
                            // stored name compared with FindColumnString, so either identifier
                            // selects the branch.
                            AFGridViewColumn column = Columns[cell.ColumnIndex];
                            var storedColumnName = column.Name;
                            var storedColumnID = column.ColumnID;

                            if (!Empty(storedColumnName))
                            {
                                if (storedColumnID == GridViewColumnNameIDs.Name ||
                                    storedColumnName == FindColumnString(GridViewColumnNameIDs.Name))
                                {
                                    port.Name = gridControl.EditedObjectString;
                                }
                                else if (storedColumnID == GridViewColumnNameIDs.Description ||
                                    storedColumnName == FindColumnString(GridViewColumnNameIDs.Description))
                                {
                                    port.Description = gridControl.EditedObjectString;
                                }
                                else if (storedColumnID == GridViewColumnNameIDs.PortType ||
                                    storedColumnName == FindColumnString(GridViewColumnNameIDs.PortType))
                                {
                                    // The edited object is unboxed directly; a null or
                                    // non-AFPortType object throws, which the catch turns into a
                                    // false result and the retry/cancel prompt.
                                    port.Type = (AFPortType)gridControl.EditedObject;
                                }
                                else if (storedColumnID == GridViewColumnNameIDs.AllowedCategories ||
                                    storedColumnName == FindColumnString(GridViewColumnNameIDs.AllowedCategories))
                                {
                                    // The edited text is split into the wanted category list, and
                                    // the deleted ones are found by comparing that text against
                                    // every element category in the port's database.
                                    var newValue = gridControl.EditedObjectString;
                                    //need to have parse the categories and then make a global choice fo what to add/delete.
                                    var newValues = CategoriesListDlg.GetItemsList(newValue);
                                    var itemsArray = CategoriesListDlg.GetCategoryItems(port.Database.ElementCategories);

                                    var deleted = CategoriesListDlg.DeletedItems(newValue, itemsArray);

                                    // The categories update reports its own outcome, so its result
                                    // becomes the method's return value instead of the default
                                    // true.
                                    success = CategoriesListDlg.UpdateCategories(port, newValues, deleted, newValues, true, true, false);
                                }
                                else if (storedColumnID == GridViewColumnNameIDs.MaximumConnections ||
                                    storedColumnName == FindColumnString(GridViewColumnNameIDs.MaximumConnections))
                                {
                                    // Parsed with the current culture; text that is not an integer
                                    // throws and lands in the catch. Convert.ToInt32 returns 0 for
                                    // a null string.
                                    int maxConnections = Convert.ToInt32(gridControl.EditedObjectString, System.Globalization.CultureInfo.CurrentCulture);
                                    // A value of 0 is stored as int.MaxValue, so entering "0" sets
                                    // MaxConnections to 2147483647, while "5" stays 5.
                                    if (maxConnections == 0)
                                    {
                                        maxConnections = int.MaxValue;
                                    }
                                    port.MaxConnections = maxConnections;
                                }
                                else if (storedColumnID == GridViewColumnNameIDs.AllowedElementTemplate ||
                                    storedColumnName == FindColumnString(GridViewColumnNameIDs.AllowedElementTemplate))
                                {
                                    // The "as" cast gives null for anything that is not an element
                                    // template, and that null is still assigned to the port.
                                    var selectedTemplate = gridControl.EditedObject as AFElementTemplate;
                                    port.AllowedElementTemplate = selectedTemplate;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from any setter makes the result false. Choosing Cancel in the
                // prompt sets CancelEditing; any other answer leaves it unchanged.
                success = false;
                if (DisplayRetryCancel(null, CellControl, null, null, ex, true, isLastColumn) == DialogResult.Cancel)
                {
                    CancelEditing = true;
                }
            }
            finally
            {
                // The wait cursor set at the start is reset here on every path, including the
                // exception path.
                ResetToDefaultCursor();
            }
            return success;
        }
        
        /// <summary>
        /// Draw if not null the extended properties in AF dictionary.
        /// </summary>
        /// <param name="properties">Extended properties.</param>
        /// <returns>Last AFGridViewRow.</returns>
        protected AFGridViewRow DrawExtendedProperties(IDictionary<string, object> properties)
        {
            // Returns the last row added, or null when the dictionary is empty.
            AFGridViewRow row = null;
            if (properties == null)
            {
                // A null dictionary leaves the existing rows untouched, whereas an empty one
                // clears them and adds nothing.
                return null;
            }
            Rows.Clear();

            foreach (var pair in properties)
            {
                // One row per key/value pair, in the dictionary's enumeration order. AddRow
                // reports its own errors, so one failing pair does not stop the rest.
                row = this.AddRow(pair.Key, pair.Value);
            }
            // Row indexes are refreshed once after all rows are added, not per row.
            SetRowIndexes();
            return row;
        }

        protected void DrawTraits(IAFAttribute parent, List<AFAttributeTrait> traits)
        {
            // With the Unkown trait class the attribute branch is used, so traits are looked up
            // directly on the given attribute.
            DrawTraits(parent, traits, AFAttributeTraitClass.Unkown);
        }

        internal void DrawTraits(Object parent, List<AFAttributeTrait> traits, AFAttributeTraitClass traitClass)
        {
            // A null trait list returns before Rows.Clear, so the current rows stay on screen.
            if (traits == null)
            {
                return;
            }
            Rows.Clear();

            // The parent is probed as attribute, element and element template; at most the
            // matching casts are non-null, and the trait class decides which one is used.
            var attribute = parent as IAFAttribute;
            var element = parent as AFBaseElement;
            var elementtemplate = parent as AFElementTemplate;

            //for loactions - if the attribute is top-level then the parent can be a child element or an element template
            //so what was sent can be an attribute or an element template.
            if (traitClass == AFAttributeTraitClass.Location || traitClass == AFAttributeTraitClass.Reason)
            {
                // For Location and Reason only, an attribute parent is replaced by its owning
                // element, or by its owning element template if it is not an AFAttribute. Health
                // gets no such lookup, so it needs an element or template parent.
                if (element == null && elementtemplate == null)
                {
                    if (attribute is AFAttribute)
                    {
                        element = (attribute as AFAttribute).Element;
                    }
                    else
                    {
                        elementtemplate = (attribute as AFAttributeTemplate).ElementTemplate;
                    }
                }
            }

            // Location, Reason and Health require an element or element template by now; every
            // other class requires an attribute. If the requirement fails, the method returns
            // after rows were cleared and leaves the grid empty.
            if (((traitClass == AFAttributeTraitClass.Location || traitClass == AFAttributeTraitClass.Reason || traitClass == AFAttributeTraitClass.Health) && (elementtemplate == null && element == null) || (traitClass != AFAttributeTraitClass.Location && traitClass != AFAttributeTraitClass.Reason && traitClass != AFAttributeTraitClass.Health) && attribute == null))
                return;

            foreach (var trait in traits)
            {
                // Each trait is queried on its own, so rows come out grouped trait by trait, and a
                // trait with no matches still gets its placeholder row from AddRows.
                List<AFAttributeTrait> selectedtrait = new List<AFAttributeTrait>();
                selectedtrait.Add(trait);
                // A Health parent that is an attribute has already returned above, so this branch
                // serves only non-Location, non-Reason classes with an attribute parent.
                if (attribute != null &&  
                    (traitClass != AFAttributeTraitClass.Location && traitClass != AFAttributeTraitClass.Reason))                {
                    AddRows(trait, attribute.GetAttributesByTrait(selectedtrait));
                }
                else if (element != null)
                {
                    //if the parent is an element we will then have a list of AFAttribute objects.
                    //since the Row creation references IAFAttribute objects, we need to get create a new list of these objects.
                    var atts = element.GetAttributesByTrait(selectedtrait);
                    IList<IAFAttribute> parentAttributes = new List<IAFAttribute>();
                    foreach (var att in atts)
                    {
                        parentAttributes.Add(att as IAFAttribute);
                    }

                    AddRows(trait, parentAttributes);
                }
                else
                {
                    // Reached when neither the attribute branch nor the element branch applies,
                    // meaning an element template was resolved or passed in; its attribute
                    // templates are used.
                    var atts = elementtemplate.GetAttributeTemplatesByTrait(selectedtrait);
                    // Attribute templates are copied into an IList<IAFAttribute> because AddRows
                    // takes that interface list, the same as the element branch.
                    IList<IAFAttribute> parentAttributes = new List<IAFAttribute>();
                    foreach (var att in atts)
                    {
                        parentAttributes.Add(att as IAFAttribute);
                    }
                    AddRows(trait, parentAttributes);
                }
            }
            // Indexes are refreshed once after every trait has been processed.
            SetRowIndexes();
        }

        /// <summary>
        /// Add properties to the row.
        /// </summary>
        /// <param name="trait">AF trait</param>
        /// <param name="attributes">List of AF attributes.</param>
        private void AddRows(AFAttributeTrait trait, IList<IAFAttribute> attributes)
        {
            // Every matching attribute gets its own row under the trait.
            if (attributes != null && attributes.Count > 0)
            {
                foreach (var attribute in attributes)
                {
                    AddRow(trait, attribute);
                }
            }
            else if (trait != AFAttributeTrait.Forecast)
            {
                // A placeholder row clears the select-all state, so the Apply header checkbox is
                // not shown as selected.
                this.SelectAllColumnState = false;
                AddRow(trait, null);
            }
        }

        /// <summary>
        /// Add a single trait.
        /// </summary>
        /// <param name="trait">AFtrait.</param>
        /// <param name="attribute">AFAttribute.</param>
        private void AddRow(AFAttributeTrait trait, IAFAttribute attribute)
        {
            AFGridViewRow row = null;

            try
            {
                // The row is initialised and added to the grid before UpdateTraitRow fills its
                // cells, and it takes the grid's ReadOnly setting last.
                row = new AFGridViewRow(this);

                IntializeRow(row, trait);
                row.ItemsOpened = false;

                AddRow(row);
                UpdateTraitRow(row, trait, attribute, false, false);
                row.ReadOnly = this.ReadOnly;
            }
            catch (Exception exception)
            {
                // Errors are shown here and not rethrown, so the trait loop in AddRows continues
                // with the next attribute.
                DisplayErrorMessage(this, null, null, exception, false);
            }
        }

        /// <summary>
        /// Draw if not null the AF annotations.
        /// </summary>
        /// <param name="annotations">Annotations.</param>
        /// <returns>Last AFGridViewRow.</returns>
        protected AFGridViewRow DrawAnnotations(List<AFAnnotation> annotations)
        {
            AFGridViewRow row = null;
            if (annotations == null)
            {
                // As with the other Draw methods, null keeps the existing rows and an empty list
                // clears them and returns null.
                return null;
            }
            Rows.Clear();

            foreach (var annotation in annotations)
            {
                // Returns the last annotation row; a failed row is reported by AddRow and the loop
                // continues.
                row = this.AddRow(annotation);
            }
            SetRowIndexes();
            return row;
        }

        /// <summary>
        /// Add a single AF annotation.
        /// </summary>
        /// <param name="annotation">AFAnnotation.</param>
        private AFGridViewRow AddRow(AFAnnotation annotation)
        {
            AFGridViewRow row = null;

            try
            {
                row = new AFGridViewRow(this);

                IntializeRow(row, annotation);
                // The Tag keeps the annotation object itself on the row.
                row.Tag = annotation;
                row.ItemsOpened = false;

                AddRow(row);
                // Cells are filled only after the row is in the grid, matching the order used by
                // the other AddRow overloads.
                UpdateRow(row, annotation);
            }
            catch (Exception exception)
            {
                DisplayErrorMessage(this, null, null, exception, false);
            }
            return row;
        }

        protected AFGridViewRow DisplayAFExtendedProperties(IDictionary<string, object> properties)
        {
            AFGridViewRow row = null;

            // A null dictionary returns null before any selection state is saved or any columns
            // are cleared.
            if (properties == null)
            {
                return row;
            }

            try
            {
                // IgnoreRestoreSelectedState is set while the grid is rebuilt and cleared in
                // finally, just before the single RestoreSelectedState call, so the saved
                // selection is restored once, after the new rows exist.
                this.IgnoreRestoreSelectedState = true;
                this.SaveSelectedState(false);

                ClearAllRowsAndColumns();
                AddObjectEvent(this.CollectionParent);
                // With no CollectionParent the database is null, and the columns are still built
                // with that null value.
                AFDatabase database = (this.CollectionParent == null) ? null : AFHelper.GetDatabase(this.CollectionParent);
                // Columns must exist before drawing, because UpdateRow writes the name into column
                // 0 and the value into column 1 by index.
                AddExtendedPropertiesColumns(database);
                this.ListeningForDatabaseEvents = true;
                AddObjectEvent(database);

                row = this.DrawExtendedProperties(properties);
            }
            finally
            {
                this.IgnoreRestoreSelectedState = false;
                this.RestoreSelectedState();
            }
            return row;
        }

        /// <summary>
        /// Displays AF annotations.
        /// </summary>
        /// <param name="annotations">Annotations.</param>
        protected AFGridViewRow DisplayAnnotations(List<AFAnnotation> annotations)
        {
            AFGridViewRow row = null;

            if (annotations == null)
            {
                return row;
            }

            // The sort column and order are captured before ClearAllRowsAndColumns removes the
            // columns, and they stay None/null when the grid had no columns.
            AFGridViewColumn sortColumn = null;
            SortOrder sortOrder = SortOrder.None;
            try
            {
                this.IgnoreRestoreSelectedState = true;
                this.SaveSelectedState(false);

                if (this.Columns != null && this.Columns.Count > 0)
                {
                    SaveSortInformation();
                    sortColumn = this.SavedSortColumn;
                    sortOrder = this.mSavedSortOrder;
                }

                ClearAllRowsAndColumns();
                AddObjectEvent(this.CollectionParent);
                AFDatabase database = (this.CollectionParent == null) ? null : AFHelper.GetDatabase(this.CollectionParent);
                // Annotation columns are built without the database, which is only used here for
                // event registration.
                AddAnnotationsColumns();
                this.ListeningForDatabaseEvents = true;
                AddObjectEvent(database);

                row = this.DrawAnnotations(annotations);
            }
            finally
            {
                this.IgnoreRestoreSelectedState = false;
                this.RestoreSelectedState();

                // The earlier sort is reapplied by ColumnID after the selection is restored, and
                // only when a sort column and a direction other than None were captured.
                if (sortColumn != null && sortOrder != SortOrder.None)
                {
                    this.SetSortColumn(sortColumn.ColumnID, sortOrder);
                }
            }
            return row;
        }

        /// <summary>
        /// Displays AF Traits.
        /// </summary>
        protected void DisplayTraits(IAFAttribute parent, List<AFAttributeTrait> traits, AFAttributeTraitClass traitClass)
        {
            // Forwards an attribute parent to the method that also accepts elements and element
            // templates.
            DisplayTraitsAttAndEle(parent, traits, traitClass);
        }

        internal void DisplayTraitsAttAndEle(Object parent, List<AFAttributeTrait> traits, AFAttributeTraitClass traitClass)
        {
            // A null trait list leaves the grid as it is, without saving or restoring the
            // selection.
            if (traits == null)
            {
                return;
            }

            try
            {
                // Select-all starts true, and AddRows turns it false when it adds a placeholder
                // row for a trait without attributes.
                this.SelectAllColumnState = true;
                // Any parent that is not an AFAttribute, such as an element or element template,
                // makes the cast null and sets OwningAttributeIsFromATemplate to false.
                SetIfAttributeIsFromATemplate(parent as AFAttribute);
                this.AFContext = traitClass;
                this.IgnoreRestoreSelectedState = true;
                this.SaveSelectedState(false);

                ClearAllRowsAndColumns();
                AddObjectEvent(this.CollectionParent);
                AFDatabase database = (this.CollectionParent == null) ? null : AFHelper.GetDatabase(this.CollectionParent);
                // The trait class decides which columns are built: Forecast has no Trait column,
                // and Reason and Health add a ValueType column.
                AddTraitColumns(database, traitClass);
                this.ListeningForDatabaseEvents = true;
                AddObjectEvent(database);
                DrawTraits(parent, traits, traitClass);
                // A Forecast view with no rows gets an unchecked header, since Forecast traits add
                // no placeholder rows.
                if (traitClass == AFAttributeTraitClass.Forecast && Rows.Count == 0)
                {
                    //if there are no rows don't select the cehckbox in the column header
                    this.SelectAllColumnState = false;

                }
                // With zero rows the check below returns true, so an empty trait grid also gets a
                // read-only first column. Columns[0] is the Apply checkbox added first by
                // AddTraitColumns.
                if (AllRows1stColumnReadOnly())
                {
                    //if all the rows are ReadOnly then make the first column all ready only.
                    Columns[0].ReadOnly = true;
                }
            }
            finally
            {
                this.IgnoreRestoreSelectedState = false;
                this.RestoreSelectedState();
            }
        }

        /// <summary>
        /// Returns false at the first row whose first cell is editable. It returns true only if
        /// every row's first cell is read-only, or if there are no rows.
        /// </summary>
        private bool AllRows1stColumnReadOnly()
        {
            foreach (AFGridViewRow row in Rows)
            {
                if (!row.Cells[0].ReadOnly)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// If the AF Attribute is not null then check if it is from a template.
        /// </summary>
        /// <param name="parent"></param>
        private void SetIfAttributeIsFromATemplate(AFAttribute parent)
        {
            // True only for a non-null attribute that has a Template; a null parent and an
            // attribute without a template both give false.
            if(parent!=null&&parent.Template!=null)
            {
                this.OwningAttributeIsFromATemplate = true;
            }
            else
            {
                this.OwningAttributeIsFromATemplate = false;
            }
        }

        /// <summary>
        /// Add the columns for the extended properties.
        /// </summary>
        /// <param name="database">Database</param>
        protected void AddExtendedPropertiesColumns(AFDatabase database)
        {
            // The Name column becomes index 0. It is exempt from visibility changes, fixed in
            // size, and the initial sort column.
            var index = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Resources.MENU_Name, false));
            if (index >= 0)
            {
                this.VisibilityExemptColumnIndex = index;
            }
            Columns.FixedSizedColumnIndex = Columns.Count - 1;

            InitialSortIndex = Columns.Count - 1;   //Set the Default sort to be the Name Column.

            // The Value column keeps UseAFTime off and ConvertBetweenLocalAndUniversalTime on,
            // both set only if Add returned a valid index.
            index = Columns.Add(CreateValueTypeColumn(FindColumnString(GridViewColumnNameIDs.Value), Resources.MENU_Value, false));
            if (index >= 0)
            {
                Columns[index].UseAFTime = false;
                Columns[index].ConvertBetweenLocalAndUniversalTime = true;
            }
            SetColumnWidths();

            // mViewableColumns is cleared after every column builder in this class, once widths
            // are set.
            mViewableColumns.Clear();
        }

        /// <summary>
        /// Add the columns for the annotations object.
        /// </summary>
        protected void AddAnnotationsColumns()
        {
            // Comment is column 0 and is exempt from visibility changes and fixed in size.
            var index = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Comment), Resources.MENU_Comment, false));
            if (index >= 0)
            {
                this.VisibilityExemptColumnIndex = index;
            }
            Columns.FixedSizedColumnIndex = Columns.Count - 1;

            // Name and Description are added but hidden straight away, so they can only be shown
            // by later visibility changes.
            index = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Resources.MENU_Name, true));
            this.SetColumnVisibility(index, false);
            index = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), Resources.MENU_Description, true));
            this.SetColumnVisibility(index, false);

            Columns.Add(CreateValueTypeColumn(FindColumnString(GridViewColumnNameIDs.Attachment), Resources.MENU_Attachment, false));
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.CreationDate), Resources.MENU_CreationDate, true));

            // By this point Comment, Name, Description, Attachment and CreationDate exist, so
            // Count - 1 is 4 and CreationDate is the initial sort column.
            this.InitialSortIndex = Columns.Count - 1;  //Set the Default sort to be the Creation Date Column.

            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Creator), Resources.MENU_Creator, true));

            // ModifyDate and Modifier are added hidden, like Name and Description.
            index = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.ModifyDate), Resources.MENU_ModifyDate, true));
            this.SetColumnVisibility(index, false);
            index = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Modifier), Resources.MENU_Modifier, true));
            this.SetColumnVisibility(index, false);
            SetColumnWidths();

            mViewableColumns.Clear();
        }

        /// <summary>
        /// Add the columns for the AF traits.
        /// </summary>
        /// <param name="database">AF database</param>
        /// <param name="traitClass">trait class: location, reason, value.</param>
        protected void AddTraitColumns(AFDatabase database, AFAttributeTraitClass traitClass)
        {
            int index = 0;
            // The Apply checkbox column is always index 0, and it is read-only when the grid is
            // read-only.
            index = Columns.Add(CreateCheckBoxColumn(FindColumnString(GridViewColumnNameIDs.Apply), Resources.MENU_Apply, ReadOnly));
            // The fixed index 1 is the Trait column for most classes. For Forecast, where Trait is
            // skipped, index 1 is the Attribute column, and the visibility exemption below follows
            // the same rule.
            Columns.FixedSizedColumnIndex = 1;

            if (traitClass != AFAttributeTraitClass.Forecast)
            {
                index = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Trait), Resources.MENU_Trait, true));
            }

            VisibilityExemptColumnIndex = 1;

            // The attribute combo box gets its ColumnID set explicitly from the returned index.
            index = Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.AFAttribute), Resources.IDENTITY_Attribute, false, null, false, false));
            Columns[index].ColumnID = GridViewColumnNameIDs.AFAttribute;

            // The value column header uses MENU_DefaultValue when the list is owned by an
            // attribute template or attribute monitor, and MENU_Value otherwise.
            var valString = this.AFListOwningIdentity == AFIdentity.AttributeTemplate || this.AFListOwningIdentity == AFIdentity.AttributeMonitor ? Resources.MENU_DefaultValue : Resources.MENU_Value;
            index = Columns.Add(CreateValueTypeColumn(FindColumnString(GridViewColumnNameIDs.Value), valString, false));

            if (traitClass == AFAttributeTraitClass.Reason || traitClass == AFAttributeTraitClass.Health)
            {
                index = Columns.Add(CreateTypesDropDownColumn(FindColumnString(GridViewColumnNameIDs.ValueType), Resources.MENU_ValueType, false));
            }
            // The DataReference choices come from AFHelper.DataReferences for the given database,
            // which may be null when there is no CollectionParent.
            index = Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.DataReference), Resources.MENU_DataReference, false, AFHelper.DataReferences(database, true), true, false));

            // Settings is always the last trait column, after the optional ValueType column.
            index = Columns.Add(CreateTextDialogColumn(FindColumnString(GridViewColumnNameIDs.Settings), Resources.MENU_Settings, false));
            SetColumnWidths();
            mViewableColumns.Clear();
        }

        /// <summary>
        /// Converts an AF string/value pair into a row.
        /// </summary>
        /// <param name="row">AFGridViewRow</param>
        /// <param name="name">string that is the name of the row.</param>
        /// <param name="value">object that is the value of the row.</param>
        protected void UpdateRow(AFGridViewRow row, string name, object value)
        {
            // A null row is skipped silently.
            if (row == null)
            {
                return;
            }

            // Any safe strings already on the row are cleared before the cells are rewritten, so
            // an edited row does not keep its old name.
            row.ClearSafeStrings();
            int column = 0;
            // Both cells start read-only whenever the CollectionParent is read-only.
            bool columnReadOnly = IsReadOnly(this.CollectionParent);

            // Each cell has its own try block, so a failing name cell shows an error in column 0
            // and the value in column 1 is still written.
            try
            {
                SetTextCell(row, column, name, columnReadOnly);
            }
            catch (Exception exception)
            {
                SetErrorCell(row, column, exception);
            }
            finally
            {
                ++column;
            }

            try
            {
                // A null value is shown as type object; otherwise the value's runtime type is
                // used.
                Type type = (value != null) ? value.GetType() : typeof(object);

                new AFType(type);
                // A non-null value whose type is not a supported display type is made read-only
                // even when the parent is editable; null values do not trigger this.
                columnReadOnly = columnReadOnly || (value != null && !AFType.IsSupportedDisplayType(type, false));

                AFGridViewCell valueCell = SetValueCell(row, column, value, columnReadOnly, type);

                if (valueCell != null)
                {
                    // The tooltip is the cell's text, wrapped with the FMT_LinkToolTip format when
                    // the cell holds a valid URI. An empty text skips the URI check.
                    string tooltip = valueCell.ToString();

                    if (!string.IsNullOrEmpty(tooltip) && valueCell.IsValidUri())
                    {
                        tooltip = string.Format(Resources.FMT_LinkToolTip, tooltip);
                    }

                    valueCell.ToolTip = tooltip;
                }
            }
            catch (Exception exception)
            {
                SetErrorCell(row, column, exception);
            }
            finally
            {
                ++column;
            }
        }
                
        /// <summary>
        /// AFGridViewRow created and then drawn.
        /// </summary>
        /// <param name="name">String name.</param>
        /// <param name="value">Value value.</param>
        protected AFGridViewRow AddRow(String name, Object value)
        {
            AFGridViewRow row = null;

            try
            {
                // The row is added before UpdateRow fills it, the same order as the trait and
                // annotation rows.
                row = new AFGridViewRow(this);

                IntializeRow(row, name);
                // The Tag keeps the original name and value as a KeyValuePair on the row.
                row.Tag = new KeyValuePair<string, object>(name, value);
                row.ItemsOpened = false;

                AddRow(row);
                UpdateRow(row, name, value);
            }
            catch (Exception exception)
            {
                // Errors are shown here and not rethrown; the row is still returned if it was
                // created before the failure, and null if construction failed.
                DisplayErrorMessage(this, null, null, exception, false);
            }
            return row;
        }

        private bool CommitExtendedPropertiesChange()
        {
            // Starts true, so an edit in an unrecognised column, or with no owning row, counts as
            // committed without changes.
            bool success = true;
            var isLastColumn = false;
            try
            {
                SetToWaitCursor();

                // The edit is applied only when mTableExtendedProperties is set, even though the
                // values written go into mExtendedProperties.
                if (ControlEditing(CellControl) && this.mTableExtendedProperties!=null)
                {
                    var cell = CurrentSelection as AFGridViewCell;
                    if (cell != null)
                    {
                        var row = cell.OwningRow;
                        if (row != null)
                        {
                            // Computed before any write so the catch block can pass it to the
                            // retry/cancel prompt.
                            isLastColumn = cell.ColumnIndex >= (ColumnCount - 1);
                            var gridControl = CellControl as IGridControl;
                           
                            AFGridViewColumn column = Columns[cell.ColumnIndex];
                            var storedColumnName = column.Name;
                            var storedColumnID = column.ColumnID;

                            if (!Empty(storedColumnName))
                            {
                                // Commit Name
                                if (storedColumnID == GridViewColumnNameIDs.Name ||
                                    storedColumnName == FindColumnString(GridViewColumnNameIDs.Name))
                                {
                                    // If the old name is not in the dictionary, the new key is
                                    // added with an empty string as its value.
                                    object value = String.Empty;
                                    // The cell's safe string still holds the name from before the
                                    // edit, which is the key to move.
                                    string SafeToNameString = cell.GetSafeToString();
                                    if (mExtendedProperties.ContainsKey(SafeToNameString))
                                    {
                                        value = mExtendedProperties[SafeToNameString];
                                        // The old key is removed before the add below, because
                                        // Dictionary.Add throws on a duplicate key. If the new
                                        // name already belongs to another property, the original
                                        // entry is put back, Add still throws and the
                                        // retry/cancel prompt is shown.
                                        mExtendedProperties.Remove(SafeToNameString);
                                        if (mExtendedProperties.ContainsKey(gridControl.EditedObjectString))
                                        {
                                            mExtendedProperties.Add(SafeToNameString, value);
                                        }
                                        else
                                        {
                                            //if the value contains a file, then we need to delete the file so that when it gets remade it has a different ID 
                                            //and shows as modified in the database.
                                            var file = value as AFFile;
                                            if (file != null)
                                            {
                                                var newFile = new AFFile(file);
                                                file.Delete();
                                                value = newFile;
                                            }
                                        }
                                        
                                    }

                                    // The property is stored under the edited name and the row is
                                    // redrawn from it. A duplicate name throws here, which the
                                    // catch turns into the retry/cancel prompt.
                                    mExtendedProperties.Add(gridControl.EditedObjectString, value);
                                    UpdateRow(row, gridControl.EditedObjectString, value);
                                }
                                // Commit Value
                                else if (storedColumnID == GridViewColumnNameIDs.Value ||
                                    storedColumnName == FindColumnString(GridViewColumnNameIDs.Value))
                                {
                                    // The Value column looks up the row's Name cell by column name
                                    // to find which property to change.
                                    AFGridViewCell nameCell = FindCell(row, FindColumnString(GridViewColumnNameIDs.Name));
                                    if (nameCell != null)
                                    {
                                        string name = nameCell.GetSafeToString();
                                        // A row without a name is left unchanged, and nothing is
                                        // written.
                                        if (!String.IsNullOrEmpty(name))
                                        {
                                            var value = gridControl.EditedObject;
                                            // The indexer overwrites an existing entry or adds a
                                            // new one, so it does not throw on an existing key the
                                            // way Add does.
                                            mExtendedProperties[name] = value;
                                            UpdateRow(row, name, value);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in either branch makes the result false. Cancel in the prompt sets
                // CancelEditing, and the cursor is reset in finally on every path.
                success = false;
                if (DisplayRetryCancel(null, CellControl, null, null, ex, true, isLastColumn) == DialogResult.Cancel)
                {
                    CancelEditing = true;
                }
            }
            finally
            {
                ResetToDefaultCursor();
            }
            return success;
        }
    }    

}
