/*
 * Supports two grids: one that defines an AF table's columns and one that lists AF table
 * connections, and it also reorders analysis rules. In the define-table view each grid row stands
 * for one DataColumn of DataTable and is tagged with it. Edits pass through
 * CommitDefineTableChange, either into the column itself or into mTableExtendedProperties, a
 * per-column store of pending time zone, unit and use-image values that UpdateRow reads before the
 * column's own stored properties. Structural edits (move, insert, delete) need write access, a
 * successful check-out and a CommitChanges of any open cell edit; they then rebuild DataTable's
 * columns through ClearAndAddColumns and redraw. The connection view rebuilds its rows from a
 * collection and writes name and description edits straight onto each connection.
 */
namespace OSIsoft.AF.UI
{
	// OSIsoft.AF.UI.AFGridViewBase
	using System;
	using System.Collections;
	using OSIsoft.AF;
	using OSIsoft.AF.PI;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Time;
	using OSIsoft.AF.UnitsOfMeasure;
	using OSIsoft.AF.Data;
	using OSIsoft.AF.Search;
	using OSIsoft.AF.Analysis;
	using System.Data;
	using System.Data.OleDb;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.Security.Principal;
	using System.Net.NetworkInformation;
	using OSIsoft.AF.UI.PropertyPage;

	/// <summary>
	/// AFGridViewBase class object
	/// </summary>
	public partial class AFGridViewBase : AFPropertyPage
	{
		/// <summary>
		/// Update Row
		/// </summary>
		protected void UpdateRow(AFGridViewRow row, AFTable afTable, DataColumn dataColumn)
		{
			// Make sure that the row and object are valid
			if (row == null || !AFBaseUserControl.AFValid(afTable) || dataColumn == null)
			{
				return;
			}

			// Clear SafeStrings
			row.ClearSafeStrings();

			// For Column Index
			int i = 0;

			// Read Only
			bool bReadOnly = this.IsReadOnly(afTable);

			// Cells are written in a fixed order: name, data type, time zone, unit of measure,
			// use-image. Each cell has its own try, and i is incremented in finally, so a failure
			// in one cell still leaves the later values in their own columns.
			try
			{
				// Set Column Name
				SetTextCell(row, i, dataColumn.ToString(), bReadOnly);
			}
			catch (Exception ex)
			{
				// Set Row Error and Get Out
				SetErrorCell(row, i, ex);
			}
			finally
			{
				// Increment Column Index
				i++;
			}

			try
			{
				// Set DataTable
				SetTypesDropDownCell(row, i, dataColumn.DataType, bReadOnly);
			}
			catch (Exception)
			{
			}
			finally
			{
				// Increment Column Index
				i++;
			}

			// The time zone cell can be edited only for DateTime and string columns; any other
			// type forces it read-only, while those two follow the page's read-only state.
			try
			{
				// We dont have a time zone as data
                bool bIsReadOnly = dataColumn.DataType != typeof(DateTime) && dataColumn.DataType != typeof(string) ? true : bReadOnly;

				// Set TimeZone
                string timeZonePropertyName = FindExtendedPropertyName(FindColumnString(GridViewColumnNameIDs.TimeZone));
                AFTimeZone timeZone = null;
                object property = null;
                // A value edited in this session (held in mTableExtendedProperties) wins over the
                // text stored on the column. The stored text goes through FindTimeZone, which
                // accepts a list index, a name or a choice's display string.
                if (!GetStoredExtendedProperty(dataColumn, timeZonePropertyName, out property))
                {
                    string s = GetColumnProperty(dataColumn, timeZonePropertyName) as string;
                    if (!string.IsNullOrEmpty(s))
                    {
                        timeZone = FindTimeZone(s);
                    }
                }
                else
                {
                    // A pending entry that is not an AFTimeZone gives null, so the cell is shown
                    // empty.
                    timeZone = property as AFTimeZone;
                }
				SetTimeZoneCell(row, i, timeZone, bIsReadOnly);
			}
			catch (Exception)
			{
			}
			finally
			{
				// Increment Column Index
				i++;
			}

			try
			{
                object property = null;
                UOM uom = null;
                string unitOfMeasurePropertyName = FindExtendedPropertyName(FindColumnString(GridViewColumnNameIDs.UnitOfMeasure));
                // Same order of lookup as the time zone: the pending value first, then the
                // column's stored text, which is resolved as a unit name.
                if (!GetStoredExtendedProperty(dataColumn, unitOfMeasurePropertyName, out property))
                {
                    string s = GetColumnProperty(dataColumn, unitOfMeasurePropertyName) as string;
					if (!string.IsNullOrEmpty(s))
                    {
                        // FillUOMCombo is called before the lookup, so afUOMDropDown is populated
                        // when FindUOM searches it.
                        FillUOMCombo();
                        uom = afUOMDropDown.FindUOM(s);
                    }
                }
                else
                {
                    uom = property as UOM;
                }
                // A unit that AFValid rejects is dropped, so the cell shows nothing rather than
                // that unit.
                if (!AFBaseUserControl.AFValid(uom))
                {
                    uom = null;
                }
				SetUOMDropDownCell(row, i, uom, bReadOnly);
			}
			catch
			{
			}
			finally
			{
				// Increment Column Index
				i++;
			}

            try
            {
                // The use-image cell can be edited only for byte-array columns. For example, a
                // byte[] column on an editable page gives bReadonly false; any other type, or a
                // read-only page, makes it read-only.
                bool bReadonly = new AFType(dataColumn.DataType).IsArrayOf(typeof(System.Byte)) ? false : true;
                bReadonly |= bReadOnly;

                bool useImage = false;
                object setting = null;
                string useImagePropertyName = FindExtendedPropertyName(FindColumnString(GridViewColumnNameIDs.UseImage));
                if (!GetStoredExtendedProperty(dataColumn, useImagePropertyName, out setting))
                {
                    // Stored text that is missing or is not "true"/"false" leaves useImage false,
                    // because TryParse sets it to false on failure.
                    bool.TryParse(GetColumnProperty(dataColumn, useImagePropertyName) as string, out useImage);
                }
                else
                {
                    // A pending value that is null or not a bool makes this cast throw; the empty
                    // catch then skips SetComboBoxCell and the cell keeps its earlier content.
                    useImage = ((bool)setting);
                }

                // Read-only cells get a null value, so the use-image choice is shown only where it
                // can be changed.
                object value = null;
                if (!bReadonly)
                {
                    value = useImage;
                }

                SetComboBoxCell(row, i, value, bReadonly, false, bReadonly);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Increment Column Index
                i++;
            }
		}
        /// <summary>
        /// Applies the open cell editor's value to the DataColumn tagged on the current cell and
        /// returns false when that fails. A Name edit renames the column, a type edit changes
        /// DataType and resets DefaultValue, and time zone, unit and use-image edits are only
        /// stored as pending extended properties. When AFTable is ExternalPersist, name and type
        /// edits are ignored, but the pending properties are still stored.
        /// </summary>
        protected bool CommitDefineTableChange()
        {
            // Success
            bool bSuccess = true;
            bool bHandlingLastColumn = false;
            object value = null;
            bool bSetCellValue = false;
            bool bDataTypeChanged = false;

            AFGridViewCell cell = null;
            try
            {
                // The wait cursor is paired with ResetToDefaultCursor in the outer finally, so it
                // is restored even after an error.
                SetToWaitCursor();

                // Check for Cell Control
                if (ControlEditing(CellControl) && AFBaseUserControl.AFValid(AFTable))
                {
                    // The current row
                    bool bExternalReadOnly = AFTable.ExternalPersist;

                    // Cell Info
                    cell = CurrentSelection as AFGridViewCell;
                    if (cell != null)
                    {
                        // The last column could cause us to resize the columns to be EQUAL then go to the next row
                        bHandlingLastColumn = (cell.ColumnIndex >= (ColumnCount - 1));

                        // Get Edited Control
                        IGridControl control = CellControl as IGridControl;

                        // Try to get a reference to our current Data Table ( set on Paint and reset on OK )
                        System.Data.DataColumn dataColumn = cell.Tag as System.Data.DataColumn;
                        if (dataColumn != null)
                        {
                            string headerName = Columns[cell.ColumnIndex].Name;
                            if (!Empty(headerName))
                            {
                                if (headerName == FindColumnString(GridViewColumnNameIDs.Name))
                                {
                                    // Change the Table Name
                                    if (!bExternalReadOnly)
                                    {
                                        string editedValue = control.EditedObjectString;
                                        if (editedValue != null)
                                        {
                                            // Surrounding whitespace is trimmed, so an entry of
                                            // only spaces counts as empty. It then throws, and the
                                            // catch turns that into the retry/cancel prompt.
                                            editedValue = editedValue.Trim();
                                        }
                                        
                                        // Check for Empty value
                                        if (!string.IsNullOrEmpty(editedValue))
                                        {
                                            // The rename is recorded before ColumnName changes, so
                                            // the first rename of a column captures its current
                                            // name as the old name.
                                            AddChangedDataTableColumnName(dataColumn, editedValue);
                                            dataColumn.ColumnName = editedValue;
                                            value = dataColumn.ColumnName;
                                            bSetCellValue = true;
                                        }
                                        else
                                        {
                                            throw new InvalidOperationException(Properties.Resources.ERR_ColumnNameCannotBeEmpty);
                                        }
                                    }
                                }
                                else if (headerName == FindColumnString(GridViewColumnNameIDs.ValueType))
                                {
                                    // Change the Data Type
                                    if (!bExternalReadOnly)
                                    {
                                        AFType afType = control.EditedObject as AFType;
                                        if (afType != null)
                                        {
                                            if (dataColumn.DataType != afType.VarType)
                                            {
                                                // Data Type changed to clear the DefaultValue
                                                dataColumn.DefaultValue = null;
                                            }
                                            dataColumn.DataType = afType.VarType;
                                            // Once the type is set, the default value becomes the
                                            // one AFTableGridPage gives for the chosen type.
                                            // bDataTypeChanged makes the finally block refresh the
                                            // whole row, since the type decides which other cells
                                            // can be edited.
                                            dataColumn.DefaultValue = PropertyPage.AFTableGridPage.GetDefaultTableObject(afType);
                                            value = afType;
                                            bSetCellValue = true;
                                            bDataTypeChanged = true;
                                        }
                                    }
                                }
                                else if (headerName == FindColumnString(GridViewColumnNameIDs.TimeZone)
                                         || headerName == FindColumnString(GridViewColumnNameIDs.UnitOfMeasure)
                                         || headerName == FindColumnString(GridViewColumnNameIDs.UseImage))
                                {
                                    // These three columns leave the DataColumn untouched: the
                                    // edited object goes into mTableExtendedProperties under the
                                    // grid column's extended property name, and
                                    // ExtendedPropertiesChanged is raised.
                                    bSetCellValue = true;
                                    value = control.EditedObject;
                                    AddExtendedProperty(dataColumn, headerName, value);
                                    ExtendedPropertiesChanged = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the user picks retry or cancel; Cancel sets CancelEditing.
                // bHandlingLastColumn passes on whether the edit was in the last column.
                bSuccess = false;
                if (DisplayRetryCancel(null, CellControl, null, null, ex, true, bHandlingLastColumn) == DialogResult.Cancel)
                {
                    CancelEditing = true;
                }
            }
            finally
            {
                // The cell value and the dirty flag are set only when a branch reached
                // bSetCellValue. A throw before that point, such as an empty name, leaves both the
                // cell and the page unchanged. Errors raised here are swallowed.
                try
                {
                    // Set the Cells Value
                    if (bSetCellValue && cell != null)
                    {
                        cell.Value = value;
                        if (bDataTypeChanged)
                        {
                            AFGridViewRow row = Rows[cell.RowIndex];
                            if (row != null)
                            {
                                // The whole row is rebuilt from the column's new type, which
                                // resets the read-only state of the time zone and use-image cells.
                                this.UpdateRow(row, this.AFTable, cell.Tag as System.Data.DataColumn);
                            }
                        }

                        // We are dirty now
                        PageDirtyFlag = true;
                    }
                }
                catch (Exception)
                {
                }

                ResetToDefaultCursor();
            }

            return bSuccess;
        }
        /// <summary>
        /// Stores a pending value under the grid column's ExtendedPropertyName in the dictionary
        /// kept for dataColumn, creating that dictionary on first use; a later value for the same
        /// name overwrites the earlier one. A grid column name that FindColumn does not know, a
        /// null dataColumn or an empty property name is ignored.
        /// </summary>
        protected void AddExtendedProperty(System.Data.DataColumn dataColumn, string columnName, object property)
        {
            AFGridViewColumn column = FindColumn(columnName);
            if (dataColumn == null || column == null)
            {
                return;
            }

            string propertyName = column.ExtendedPropertyName;
            if (!string.IsNullOrEmpty(propertyName))
            {
                if (mTableExtendedProperties.Contains(dataColumn))
                {
                    IDictionary<string, object> properties = mTableExtendedProperties[dataColumn] as IDictionary<string, object>;
                    if (properties != null)
                    {
                        properties[propertyName] = property;
                    }
                    mTableExtendedProperties[dataColumn] = properties;
                }
                else
                {
                    IDictionary<string, object> properties = new Dictionary<string, object>();
                    properties[propertyName] = property;
                    mTableExtendedProperties[dataColumn] = properties;
                }
            }
        }
        /// <summary>
        /// Returns true, with the value, only when a pending entry for propertyName exists on
        /// dataColumn; that value may itself be null. A false result tells callers to fall back to
        /// the text stored on the column.
        /// </summary>
        protected bool GetStoredExtendedProperty(System.Data.DataColumn dataColumn, string propertyName, out object property)
        {
            property = null;

            if (dataColumn == null || propertyName == null)
            {
                return false;
            }

            bool bFoundProperty = false;

            if (mTableExtendedProperties.Contains(dataColumn))
            {
                IDictionary<string, object> properties = mTableExtendedProperties[dataColumn] as IDictionary<string, object>;
                if (properties != null && properties.ContainsKey(propertyName))
                {
                    bFoundProperty = true;
                    property = properties[propertyName];
                }
            }

            return bFoundProperty;
        }
		/// <summary>
		/// Returns the highlighted row only when exactly one row is highlighted; none or several
		/// give null, which blocks the move operations.
		/// </summary>
		protected AFGridViewRow GetSingleSelectedRow()
		{
			AFGridViewRows selectedRows = AllHighlightedRows();
			if (selectedRows != null && selectedRows.Count == 1)
			{
				return selectedRows[0];
			}

			return null;
		}
		/// <summary>
		/// Finds the position the row's rule would move to within its parent's AnalysisRules: one
		/// less for up, one more for down. It returns -1 when the row, AnalysisRuleParent, the
		/// tagged rule or its parent is missing, when the rule is not in the list, or when the move
		/// would leave the list. Example with 4 rules: the rule at 0 gives -1 for up, the rule at 3
		/// gives -1 for down, and the rule at 2 gives 1 for up and 3 for down.
		/// </summary>
		protected int GetSwapIndex(AFGridViewRow row, bool up, out AFAnalysisRule analysisRule, out AFAnalysisRule parent)
		{
			parent = null;
			analysisRule = null;

			if (row == null)
			{
				return -1;
			}
			if (AnalysisRuleParent == null)
			{
				return -1;
			}

			analysisRule = row.Tag as AFAnalysisRule;
			if (analysisRule == null)
			{
				return -1;
			}

			parent = analysisRule.Parent;
			if (parent == null)
			{
				return -1;
			}

			int index = parent.AnalysisRules.IndexOf(analysisRule);
			if (index < 0)
			{
				return -1;
			}

			if (up)
			{
				if (index <= 0)
				{
					return -1;
				}
				index--;
			}
			else
			{
				index++;
				if (index >= parent.AnalysisRules.Count)
				{
					return -1;
				}
			}

			return index;
		}

        /// <summary>
        /// The guards run in this order: write access, the parent being an analysis or analysis
        /// template, check-out, then committing open edits. Any failure returns without a change.
        /// </summary>
        public void MoveAnalysisRuleUp()
        {
            // Do Check out
            if (IsSecurityReadOnly || ReadOnly)
            {
                return;
            }

            if ((!(CollectionParent is AFAnalysis) && !(CollectionParent is AFAnalysisTemplate)))
            {
                return;
            }

            if (DoACheckOutOrError(this))
            {
                return;
            }

            if (!CommitChanges())
            {
                return;
            }

            // What is the selected row
            AFGridViewRow row = GetSingleSelectedRow();
            if (row != null)
            {
                // can't move it up if it's in the first row     
                if (row.RowIndex <= 0)
                {
                    return;
                }

                AFAnalysisRule analysisRule = null;
                AFAnalysisRule parent = null;
                int index = GetSwapIndex(row, true, out analysisRule, out parent);
                if (index < 0 || analysisRule == null || parent == null)
                {
                    return;
                }

                // GetSwapIndex returned the rule's position minus one, so this swaps the rule with
                // the one before it. For example, a rule at 2 gives index 1 and Swap(1, 2).
                parent.AnalysisRules.Swap(index, index + 1);

                // Redraw
                SetAnalysisRule(AnalysisRuleParent, mRuleType, AFContext, AFPath, AFFilter);
                // The grid is rebuilt from AnalysisRuleParent just before this, so the rows show
                // the new order when the page is marked dirty.
                PageDirtyFlag = true;
            }
        }
        public void MoveAnalysisRuleDown()
        {
            // Do Check out
            if (IsSecurityReadOnly || ReadOnly)
            {
                return;
            }

			if ((!(CollectionParent is AFAnalysis) && !(CollectionParent is AFAnalysisTemplate)))
            {
                return;
            }

            if (DoACheckOutOrError(this))
            {
                return;
            }

            if (!CommitChanges())
            {
                return;
            }

            // What is the selected row
            AFGridViewRow row = GetSingleSelectedRow();
            if (row != null)
            {
                // Only a valid grid row can be moved; the last rule is rejected by GetSwapIndex.
                if (row.RowIndex < 0)
                {
                    return;
                }

                AFAnalysisRule analysisRule = null;
                AFAnalysisRule parent = null;
                int index = GetSwapIndex(row, false, out analysisRule, out parent);
                if (index < 0 || analysisRule == null || parent == null)
                {
                    return;
                }

                // Here GetSwapIndex returned the position plus one, so Swap(index, index - 1)
                // exchanges the rule with the one after it. For example, a rule at 1 gives index 2
                // and Swap(2, 1).
                parent.AnalysisRules.Swap(index, index - 1);

                // Redraw
                SetAnalysisRule(AnalysisRuleParent, mRuleType, AFContext, AFPath, AFFilter);
                PageDirtyFlag = true;
            }
        }

        [
        Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public bool MoveAnalysisRuleUpAllowed
        {
			// Runs the same selection and position checks as MoveAnalysisRuleUp, without the
			// permission, parent-type and check-out guards, so it can be queried without side
			// effects. While a time rule is being edited it always returns false.
			get
			{
				// Do not allow for time rules
				if (TimeRuleParent != null)
				{
					return (false);
				}

				// What is the selected row
				AFGridViewRow row = GetSingleSelectedRow();
				if (row == null || row.RowIndex <= 0)
				{
					return (false);
				}

				AFAnalysisRule analysisRule = null;
				AFAnalysisRule parent = null;
				if (GetSwapIndex(row, true, out analysisRule, out parent) < 0 || analysisRule == null || parent == null)
				{
					return (false);
				}

				return (true);
			}
        }
        [
        Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public bool MoveAnalysisRuleDownAllowed
        {
			// Mirror of MoveAnalysisRuleUpAllowed for the downward move; the last rule is rejected
			// by GetSwapIndex rather than by the row index check.
			get
			{
				// Do not allow for time rules
				if (TimeRuleParent != null)
				{
					return (false);
				}

				// What is the selected row
				AFGridViewRow row = GetSingleSelectedRow();
				if (row == null || row.RowIndex < 0)
				{
					return (false);
				}

				AFAnalysisRule analysisRule = null;
				AFAnalysisRule parent = null;
				if (GetSwapIndex(row, false, out analysisRule, out parent) < 0 || analysisRule == null || parent == null)
				{
					return (false);
				}

				return (true);
			}
        }
        /// <summary>
        /// Moves the selected DataColumn one place earlier in DataTable. Grid row indexes are used
        /// directly as column indexes, so row i is taken to stand for DataTable.Columns[i].
        /// </summary>
        public void MoveDataTableRowUp()
        {
            try
            {
                // Do Check out
                if (IsSecurityReadOnly || ReadOnly)
                {
                    return;
                }

                if (DoATableCheckOutOrError())
                {
                    return;
                }

                if (!CommitChanges())
                {
                    return;
                }

                // An invalid table, or one whose data is persisted externally, keeps its column
                // layout fixed.
                bool bExternalReadOnly = (!AFBaseUserControl.AFValid(AFTable) || AFTable.ExternalPersist);
                if (bExternalReadOnly)
                {
                    return;
                }

                // Must have a DataTable
                if (DataTable != null)
                {
                    // What is the selected row
                    AFGridViewRows selectedRows = AllHighlightedRows();
                    if (selectedRows != null && selectedRows.Count == 1)
                    {
                        AFGridViewRow row = selectedRows[0];
                        // Row 0 cannot move up, and only a single highlighted row is moved.
                        if (row != null && row.RowIndex > 0)
                        {
                            // Make a copy
                            DataColumn[] dataColumns = new DataColumn[DataTable.Columns.Count];
                            // The columns are copied into an array because ClearAndAddColumns
                            // empties the collection before adding the reordered set back.
                            DataTable.Columns.CopyTo(dataColumns, 0);

                            // Get the select column
                            DataColumn selectedColumn = row.Tag as DataColumn;
                            if (selectedColumn != null)
                            {
                                // Put the Selected column object where the array is
                                int index = row.RowIndex - 1;
                                // Example: selecting row 2 swaps array slots 1 and 2, so columns
                                // A,B,C become A,C,B.
                                DataColumn column = dataColumns[index];
                                dataColumns[index] = selectedColumn;
                                dataColumns[row.RowIndex] = column;

                                // Clear the Data Table as the Columns change
                                AFGridViewBase.ClearAndAddColumns(DataTable, dataColumns);

                                // Redraw
                                this.RedrawDefineTable(true);

                                // We are dirty now
                                PageDirtyFlag = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
        }
        /// <summary>
        /// Mirror of MoveDataTableRowUp that moves the selected column one place later; the
        /// RowCount - 1 check keeps the last row from moving.
        /// </summary>
        public void MoveDataTableRowDown()
        {
            try
            {
                // Do Check out
                if (IsSecurityReadOnly || ReadOnly)
                {
                    return;
                }

                if (DoATableCheckOutOrError())
                {
                    return;
                }

                if (!CommitChanges())
                {
                    return;
                }

                bool bExternalReadOnly = (!AFBaseUserControl.AFValid(AFTable) || AFTable.ExternalPersist);
                if (bExternalReadOnly)
                {
                    return;
                }

                // Must have a DataTable
                if (DataTable != null)
                {
                    // What is the selected row
                    AFGridViewRows selectedRows = AllHighlightedRows();
                    if (selectedRows != null && selectedRows.Count == 1)
                    {
                        AFGridViewRow row = selectedRows[0];
                        if (row != null && row.RowIndex < RowCount - 1)
                        {
                            // Make a copy
                            DataColumn[] dataColumns = new DataColumn[DataTable.Columns.Count];
                            DataTable.Columns.CopyTo(dataColumns, 0);

                            // Get the select column
                            DataColumn selectedColumn = row.Tag as DataColumn;
                            if (selectedColumn != null)
                            {
                                // Put the Selected column object where the aray is
                                int index = row.RowIndex + 1;
                                // Example: selecting row 0 swaps slots 0 and 1, so A,B,C becomes
                                // B,A,C.
                                DataColumn column = dataColumns[index];
                                dataColumns[index] = selectedColumn;
                                dataColumns[row.RowIndex] = column;

                                // Clear the Data Table as the Columns change
                                AFGridViewBase.ClearAndAddColumns(DataTable, dataColumns);

                                // Redraw
                                this.RedrawDefineTable(true);

                                // We are dirty now
                                PageDirtyFlag = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
        }
        /// <summary>
        /// Removes each selected column from DataTable, along with its grid row, its pending rename
        /// record and its time zone, unit and use-image properties. It then reselects a cell at the
        /// lowest removed position.
        /// </summary>
        public void DeleteSelectedDataTableRows()
        {
            try
            {
                // Do Table Check out or error
                if (IsSecurityReadOnly || ReadOnly)
                {
                    return;
                }

                if (DoATableCheckOutOrError())
                {
                    return;
                }

                if (!CommitChanges())
                {
                    return;
                }

                bool bExternalReadOnly = (!AFBaseUserControl.AFValid(AFTable) || AFTable.ExternalPersist);
                if (bExternalReadOnly)
                {
                    return;
                }

                // Must have a DataTable
                if (DataTable != null)
                {
                    // Find the highlighted rows
                    ArrayList indexes = this.SelectedRowIndexes();
                    if (indexes != null && indexes.Count > 0)
                    {
                        // lowestColumnIndex starts at Int32.MaxValue and shrinks only for indexes
                        // inside DataTable's column range. Later it is clamped to the last
                        // remaining row, which turns it to -1 when no rows are left.
                        int lowestColumnIndex = Int32.MaxValue;
                        int columnIndex = (this.CurrentSelection != null) ? this.CurrentSelection.ColumnIndex : -1;

                        // Copy Rows
                        AFGridViewRows rows = this.Rows;

                        // Start at end for smaller number change
                        for (int i = indexes.Count - 1; i >= 0; i--)
                        {
                            // Walking from the end means that, when the indexes are ascending,
                            // each removal leaves the lower indexes still pointing at the same
                            // rows.
                            int index = (int)indexes[i];

                            if (index >= 0 && index < DataTable.Columns.Count)
                            {
                                lowestColumnIndex = Math.Min(lowestColumnIndex, index);

                                // Remove the Data Column as the Columns change
                                DataColumn dataColumn = DataTable.Columns[index];

                                // Remove from Changed columns storage
                                if (dataColumn != null && this.ChangedDataTableChangedColumnNames.Contains(dataColumn))
                                {
                                    this.ChangedDataTableChangedColumnNames.Remove(dataColumn);
                                }

                                DataTable.Columns.RemoveAt(index);

                                // The column name is read from the grid row before rows.RemoveAt
                                // removes that row; it is the key for removing the row's extended
                                // properties.
                                string dataColumnName = this.FindCellValue(this.Rows[index], this.FindColumnString(GridViewColumnNameIDs.Name)) as string;
                                if (!string.IsNullOrEmpty(dataColumnName))
                                {
                                    this.RemoveRowsExtendedProperties(dataColumnName);
                                }

                                rows.RemoveAt(index);
                            }
                        }

                        // Redraw
                        SetRowIndexes();
                        this.RedrawDefineTable(true);

                        // Example: deleting rows 1 and 3 of 5 leaves 3 rows and lowestColumnIndex
                        // 1, so row 1 is selected in the previously current column, or in column 0
                        // when there was none. If every row went, the clamp gives -1 and only
                        // SelectionChanged is raised.
                        if (lowestColumnIndex >= 0)
                        {
                            // Clear image highlighted selection
                            ClearHighlightedRows();

                            // Refind selection
                            lowestColumnIndex = Math.Min(lowestColumnIndex, RowCount - 1);
                            if (lowestColumnIndex >= 0)
                            {
                                columnIndex = Math.Max(columnIndex, 0);
                                SelectCellBase(columnIndex, lowestColumnIndex, true);
                            }
                            else
                            {
                                this.SelectionChanged = true;
                            }
                        }

                        // We are dirty now
                        PageDirtyFlag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
        }
        /// <summary>
        /// Marks the time zone, unit and use-image properties of the named column as removed where
        /// they exist. The initializing state is set around the calls and restored in finally, even
        /// when a call throws.
        /// </summary>
        private void RemoveRowsExtendedProperties(string dataColumnName)
        {
            try
            {
                this.SaveInitializingState(true);

                if (!string.IsNullOrEmpty(dataColumnName))
                {
                    if (this.ExtendedPropertyExists(dataColumnName, TimeZonePropertyName))
                    {
                        this.SetExtendedPropertyAsRemoved(dataColumnName, TimeZonePropertyName);
                    }

                    if (this.ExtendedPropertyExists(dataColumnName, UnitOfMeasurePropertyName))
                    {
                        this.SetExtendedPropertyAsRemoved(dataColumnName, UnitOfMeasurePropertyName);
                    }

                    if (this.ExtendedPropertyExists(dataColumnName, UseImagePropertyName))
                    {
                        this.SetExtendedPropertyAsRemoved(dataColumnName, UseImagePropertyName);
                    }
                }
            }
            finally
            {
                this.RestoreInitializingState();
            }
        }
        /// <summary>
        /// Inserts a new string-typed column before the lowest selected column, or appends it when
        /// nothing valid is selected. The new column is named after the column it displaces, then
        /// the grid is redrawn and the new row's first cell selected.
        /// </summary>
        public void InsertDataTableRow()
        {
            try
            {
                // Do Table Check out or error
                if (IsSecurityReadOnly || ReadOnly)
                {
                    return;
                }

                if (DoATableCheckOutOrError())
                {
                    return;
                }

                if (!CommitChanges())
                {
                    return;
                }

                bool bExternalReadOnly = (!AFBaseUserControl.AFValid(AFTable) || AFTable.ExternalPersist);
                if (bExternalReadOnly)
                {
                    return;
                }

                // Must have a DataTable
                if (DataTable != null)
                {
                    // Find Selected Rows
                    int lowestColumnIndex = Int32.MaxValue;
                    ArrayList indexes = this.SelectedRowIndexes();
                    if (indexes != null && indexes.Count > 0)
                    {
                        for (int i = indexes.Count - 1; i >= 0; i--)
                        {
                            int index = (int)indexes[i];
                            if (index >= 0 && index < DataTable.Columns.Count)
                            {
                                lowestColumnIndex = Math.Min(lowestColumnIndex, index);
                            }
                        }
                    }

                    // Possible Insert point
                    int insertPoint = DataTable.Columns.Count;
                    // With no valid selection, lowestColumnIndex stays at Int32.MaxValue and the
                    // new column goes after the last one. Example: columns A,B,C with B selected
                    // give insertPoint 1.
                    if (lowestColumnIndex >= 0 && lowestColumnIndex < Int32.MaxValue)
                    {
                        insertPoint = Math.Min(lowestColumnIndex, RowCount - 1);
                    }

                    // Get New Columns
                    int index1 = 0;
                    // The array has one extra slot. Columns before insertPoint are copied, then
                    // the new one, then the rest, so A,B,C with insertPoint 1 becomes A, new, B,
                    // C.
                    DataColumn[] dataColumns = new DataColumn[DataTable.Columns.Count + 1];
                    for (int i = 0; i < insertPoint; i++)
                    {
                        dataColumns[index1] = DataTable.Columns[i];
                        index1++;
                    }

                    // Column used to base the new one on
                    DataColumn dataColumnToUse = ((insertPoint >= 0) && (insertPoint < DataTable.Columns.Count)) ? DataTable.Columns[insertPoint] : null;

                    // Create a Column for our new position
                    DataColumn dataColumn = new DataColumn(this.FindDataColumnName(dataColumnToUse), typeof(System.String));
                    // The name came from the column at insertPoint, so inserting before Value2
                    // gives Value3 unless that name is taken. When appending there is no such
                    // column, and the default label is the base.
                    if (dataColumn != null)
                    {
                        dataColumns[index1++] = dataColumn;
                    }

                    // Get old columns
                    if (insertPoint >= 0)
                    {
                        for (int i = insertPoint; i < DataTable.Columns.Count; i++)
                        {
                            dataColumns[index1] = DataTable.Columns[i];
                            index1++;
                        }
                    }

                    // Clear the Data Table as the Columns change
                    AFGridViewBase.ClearAndAddColumns(DataTable, dataColumns);

                    // Redraw
                    this.RedrawDefineTable(false);

                    // Clear image highlighted selection
                    ClearHighlightedRows();

                    // Clear the Current Selection object
                    CurrentSelection = null;

                    // Refind selection
                    AFGridViewRow row = this.FindSavedTagRow(dataColumn, 0);
                    // The new row is found by its tagged DataColumn, because the redraw rebuilt
                    // every row.
                    if (row != null)
                    {
                        SelectCellBase(0, row.RowIndex, true);
                    }

                    // We are dirty now
                    PageDirtyFlag = true;
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
        }
		
		/// <summary>
		/// Replaces DataTable's columns with dataColumns in array order. The primary key is cached
		/// and cleared first, so Columns.Clear is not blocked by key columns, and it is restored
		/// afterwards; if restoring throws, the table stays without a key and the error is ignored.
		/// A null or empty array leaves the table with no columns.
		/// </summary>
		private static void ClearAndAddColumns(DataTable datatable, DataColumn[] dataColumns)
		{
			if (datatable == null) return;
			if (datatable.Columns == null) return;

			// property cache
			DataColumn[] origPK = (datatable.Columns.Count > 0 ? datatable.PrimaryKey : null);
			try
			{
				datatable.PrimaryKey = null; 
				datatable.Columns.Clear(); 
				if (dataColumns != null && dataColumns.Length > 0)
				{
					datatable.Columns.AddRange(dataColumns);
				}
			}
			finally
			{
				// Restore old value if we had one
				try
				{
					if (origPK != null) datatable.PrimaryKey = origPK;
				}
				catch (Exception) { }
			}
		}
        /// <summary>
        /// Builds an unused column name from dataColumn's name, or from the default label when
        /// dataColumn is null. Trailing digits are split off, the number after them is tried first,
        /// and the number climbs until DataTable has no column of that name. Example: Value7 gives
        /// Value8, or Value9 if Value8 exists; a name without digits, such as Flow, starts at
        /// Flow1. Returns an empty string when there is no DataTable.
        /// </summary>
        protected string FindDataColumnName(System.Data.DataColumn dataColumn)
        {
            if (this.DataTable == null)
            {
                return string.Empty;
            }

            string dataColumnName = Properties.Resources.LABEL_DefaultDataColumnName;
            if (dataColumn != null)
            {
                dataColumnName = dataColumn.ColumnName;
            }

            char[] chars = dataColumnName.ToCharArray();
            int nameLength = dataColumnName.Length;
            string strNumber = string.Empty;
            // Scans from the end, gathering digits until the first non-digit; nameLength ends as
            // the length of the part before the digits.
            for (int i = chars.Length - 1; i >= 0; i--)
            {
                if (!Char.IsDigit(chars[i]))
                {
                    break;
                }

                strNumber = chars[i].ToString() + strNumber;
                nameLength--;
            }

            // Our default value
            int index = 1;
            if (nameLength < dataColumnName.Length)
            {
                dataColumnName = dataColumnName.Substring(0, nameLength);
                if (!string.IsNullOrEmpty(strNumber))
                {
                    // A digit run too large for an int makes Convert.ToInt32 throw
                    // OverflowException. Char.IsDigit also accepts non-ASCII decimal digits, which
                    // Convert.ToInt32 rejects with FormatException.
                    index = Convert.ToInt32(strNumber, System.Globalization.CultureInfo.InvariantCulture) + 1;
                }
            }

            // An all-digit name such as 42 leaves an empty prefix, so the default label is used
            // with index 43.
            if (dataColumnName.Length <= 0)
            {
                dataColumnName = Properties.Resources.LABEL_DefaultDataColumnName;
            }

            string dataColumnNameFull = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", dataColumnName, index++);
            while (true)
            {
                if (this.DataTable.Columns.IndexOf(dataColumnNameFull) < 0)
                {
                    break;
                }

                dataColumnNameFull = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", dataColumnName, index++);
            }

            return dataColumnNameFull;
        }
        /// <summary>
        /// Keeps one DataColumnRename per column in ChangedDataTableChangedColumnNames. The first
        /// call records the column's current name as the old name, and later calls only replace
        /// NewName, so renaming A to B and then to C is held as A to C. It must run before
        /// ColumnName is changed.
        /// </summary>
        protected void AddChangedDataTableColumnName(System.Data.DataColumn dataColumn, string newName)
        {
            if (dataColumn != null && !string.IsNullOrEmpty(newName))
            {
                if (!ChangedDataTableChangedColumnNames.Contains(dataColumn))
                {
                    ChangedDataTableChangedColumnNames[dataColumn] = new DataColumnRename(dataColumn.ColumnName, newName);
                }
                else
                {
                    DataColumnRename dataColumnRename = ChangedDataTableChangedColumnNames[dataColumn] as DataColumnRename;
                    if (dataColumnRename != null)
                    {
                        dataColumnRename.NewName = newName;
                    }
                }
            }
        }
		/// <summary>
		/// Resolves stored text to an AFTimeZone in three tries. A whole number is first mapped
		/// through UserSettings.GetTimeZoneNameByIndex, and the text is kept as it is when that
		/// gives nothing; then AFTimeZone.FromName is tried; last, the time zone column's Choices
		/// are searched for an entry whose ToString matches exactly. Returns null for empty input
		/// or when nothing matches.
		/// </summary>
		protected AFTimeZone FindTimeZone(string timeZone)
		{
			if (string.IsNullOrEmpty(timeZone))
			{
				return (null);
			}

			// Check for Index value
			int idx = -1;
			if (int.TryParse(timeZone, out idx))
			{
				string szTimeZone = UserSettings.GetTimeZoneNameByIndex(idx);
				if (!string.IsNullOrEmpty(szTimeZone))
				{
					timeZone = szTimeZone;
				}
			}

			// Attempt PI Simple
			AFTimeZone tz = OSIsoft.AF.Time.AFTimeZone.FromName(timeZone);
			if (tz != null)
			{
				return (tz);
			}

			// Find the Choices
			int index = this.Columns.FindColumnIndex(FindColumnString(GridViewColumnNameIDs.TimeZone));
			if (index >= 0)
			{
				AFGridViewColumn column = this.Columns[index];
				if (column != null)
				{
					ArrayList choices = column.Choices;
					if (choices != null)
					{
						for (int i = 0; i < choices.Count; i++)
						{
							AFTimeZone timeZoneFromList = choices[i] as AFTimeZone;
							if (!object.Equals(timeZoneFromList, null) && string.Equals(timeZoneFromList.ToString(), timeZone))
							{
								tz = timeZoneFromList;
								break;
							}
						}
					}
				}
			}

			// Not Found
			return (tz);
		}

		/// <summary>
		/// Name, Description
		/// </summary>
        protected void DisplayAFTableConnections(AFTableConnections tableConnections)
        {
            // Non-group form of the redisplay; the row the overload returns is not passed on.
            this.DisplayAFTableConnections(tableConnections, false);
        }
        /// <summary>
        /// Rebuilds the grid from tableConnections and returns the row added last, or null when
        /// none was added. Selection and sort are saved before ClearAllRowsAndColumns and restored
        /// in finally, so a failure part-way still restores them.
        /// </summary>
        protected AFGridViewRow DisplayAFTableConnections(AFTableConnections tableConnections, bool bGroupRedisplay)
        {
            // Get out if invalid
            AFGridViewRow retRow = null;
            if (!AFBaseUserControl.AFValid(tableConnections))
            {
                return retRow;
            }

			// Saved sort information
			AFGridViewColumn savedSortColumn = null;
			SortOrder savedSortDirection = SortOrder.None;

            try
            {
                // IgnoreRestoreSelectedState stays set during the rebuild and is cleared in
                // finally just before RestoreSelectedState runs.
                IgnoreRestoreSelectedState = true;
                SaveSelectedState(false);

                if (Columns != null && Columns.Count > 0)
                {
                    SaveSortInformation();
                }

				// The sort column and order are copied to locals before ClearAllRowsAndColumns
				// runs. They are reapplied only when a column with a direction other than None was
				// saved.
				savedSortColumn = SavedSortColumn;
				savedSortDirection = mSavedSortOrder;

                ClearAllRowsAndColumns();

                //
                //  Update our DataGridView
                //
                // BEG - ALWAYS REGISTER EVENTS ON DATABASE
                CollectionParent = tableConnections.Database;
                // Events are registered on the database that owns the connections before any
                // column or row is added; ListeningForDatabaseEvents is set once the columns
                // exist.
                AddObjectEvent(CollectionParent);

                // Add our columns since they are used to identify AFObjects
                AddTableColumns(tableConnections);

                ListeningForDatabaseEvents = true;

                foreach (AFTableConnection tableConnection in tableConnections)
                {
                    // Invalid connections are skipped, so retRow ends as the row of the last valid
                    // one.
                    if (AFBaseUserControl.AFValid(tableConnection))
                    {
                        retRow = AddRow(tableConnection);
                    }
                }
            }
            finally
            {
                IgnoreRestoreSelectedState = false;
                SetRowIndexes();
                RestoreSelectedState();

				if (savedSortColumn != null && savedSortDirection != SortOrder.None)
				{
					SetSortColumn(savedSortColumn.ColumnID, savedSortDirection);
					SaveSortInformation();
				}
			}

            return retRow;
        }
		/// <summary>
        /// Add the Tables Columns
		/// </summary>
        protected void AddTableColumns(AFTableConnections tableConnections)
        {
			// Adds Name, then Description. The Name column is exempt from visibility changes and
			// shows the tree image. FixedSizedColumnIndex and InitialSortIndex both take Count - 1
			// right after Name is added, which is Name's index when the grid starts empty, as it
			// does after ClearAllRowsAndColumns.
			AFDatabase database = AFHelper.GetDatabase(tableConnections);

            // Add our columns including our AFObject Tag Column, Name Column and Description Column
            int nameIndex = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Properties.Resources.MENU_Name, false));
            if (nameIndex >= 0)
            {
                this.VisibilityExemptColumnIndex = nameIndex;
                Columns[nameIndex].ShowTreeImage = true;
            }

            // Make the column resizeable
            Columns.FixedSizedColumnIndex = Columns.Count - 1;

			// Set our initial sort column to Name
			InitialSortIndex = Columns.Count - 1;

            // Add the Description column
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), Properties.Resources.MENU_Description, false));

            // Set the widths of the columns
            SetColumnWidths();

            // Clear View
            mViewableColumns.Clear();
        }
        protected void UpdateRow(AFGridViewRow row, AFTableConnection tableConnection)
        {
            // Make sure that the row and object are valid
            if (row == null || !AFBaseUserControl.AFValid(tableConnection))
            {
                return;
            }

            // For Column Index
            int i = 0;

            // Read Only
            bool bReadOnly = this.IsReadOnly(tableConnection);

            // The tree image comes from the connection's state in ImageListAFObject20 and is set
            // only when a key is found.
            string name = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, tableConnection, tableConnection.Database);
            if (!string.IsNullOrEmpty(name))
            {
                row.TreeImage = AFImageList.ImageListAFObject20.Images[name];
            }

            // Cell 0 is filled by SetTagCell and cell 1 with the description. Each has its own
            // try, so an error cell replaces only the cell that failed.
            try
            {
                this.SetTagCell(row, i, bReadOnly);
            }
            catch (Exception ex)
            {
                this.SetErrorCell(row, i, ex);
            }
            finally
            {
                i++;
            }

            try
            {
                //
                // Default Columns
                //
                SetTextCell(row, i, tableConnection.Description, bReadOnly);
            }
            catch (Exception ex)
            {
                // Set Row Error
                SetErrorCell(row, i, ex);
            }
            finally
            {
                i++;
            }
        }
        protected AFGridViewRow AddRowToGroup(AFTableConnection tableConnection)
        {
            AFGridViewRow row = null;

            // Without categories, or while FilterRows is set, the connection is appended as one
            // row and the top-level rows rebuilt. With categories shown, the whole AFList is
            // redisplayed in group mode and the connection's row is selected.
            if (!ShowCategories || FilterRows != null)
            {
                row = AddRow(tableConnection);

                RebuildTopLevelRows();
                EnsureHighlightedRow();
            }
            else
            {
                try
                {
                    this.SetToWaitCursor();

                    // AFList must be an AFTableConnections; otherwise the cast gives null and
                    // DisplayAFTableConnections returns null without touching the grid.
                    row = DisplayAFTableConnections(this.AFList as AFTableConnections, true);

                    SelectTheRow(tableConnection, ref row);

                    UpdateScrollbars = true;
                }
                finally
                {
                    ResetToDefaultCursor();
                }
            }

            return row;
        }
        /// <summary>
        /// Creates, initializes, adds and fills a collapsed row for the connection. Errors are
        /// shown to the user and the row is still returned, so a caller may receive a row that was
        /// added but not fully filled, or null if construction failed.
        /// </summary>
        protected AFGridViewRow AddRow(AFTableConnection tableConnection)
        {
            // Make sure that the row is valid
            if (!AFBaseUserControl.AFValid(tableConnection))
            {
                return null;
            }

            AFGridViewRow row = null;
            try
            {
                // Create and initialize the row
			    row = new AFGridViewRow(this);
                this.IntializeRow(row, tableConnection);

                // Make sure we are collapsed first time around
                row.ItemsOpened = false;

                // Add the row
                AddRow(row);

                // Update the row
                UpdateRow(row, tableConnection);
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(this, null, null, ex, false);
            }

            // Return the row
            return row;
        }
        /// <summary>
        /// Refreshes each grid row that shows the connection; when rowIndexes is null they are
        /// looked up with FindTagRowIndex. Indexes outside 0 to RowCount - 1 are skipped, and an
        /// exception on one row does not stop the others.
        /// </summary>
        protected void UpdateRow(AFTableConnection tableConnection, ArrayList rowIndexes)
        {
            // Make sure that the row is valid
            if (!AFBaseUserControl.AFValid(tableConnection))
            {
                return;
            }

            // Update the rows			
            if (rowIndexes == null)
            {
                rowIndexes = this.FindTagRowIndex(tableConnection, !this.ShowCategories);
                if (rowIndexes == null)
                {
                    return;
                }
            }

            bool hasProblems = false;
            int rowcount = this.RowCount;
            AFGridViewRows rows = this.Rows;
            for (int i = 0; i < rowIndexes.Count; i++)
            {
                int index = (int)rowIndexes[i];
                if (index >= 0 && index <= rowcount - 1)
                {
                    try
                    {
                        AFGridViewRow row = rows[index];
                        if (row != null)
                        {
                            UpdateRow(row, tableConnection);
                            // Each refreshed row is invalidated, so only the rows that changed are
                            // repainted.
                            InvalidateRow(index);
                        }
                    }
                    catch (Exception)
                    {
                        if (!hasProblems)
                        {
                            hasProblems = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes the open editor's text to the connection tagged on the current cell: its Name or
        /// its Description, matched by column ID or by header name. An exception from a setter
        /// returns false and shows the retry/cancel prompt, where Cancel sets CancelEditing. Unlike
        /// CommitDefineTableChange, it sets neither the cell value nor the dirty flag.
        /// </summary>
        protected bool CommitTableConnectionChange()
        {
            // Success
            bool bSuccess = true;
            bool bHandlingLastColumn = false;

            try
            {
                // Check for Cell Control
                if (ControlEditing(CellControl))
                {
                    // Cell Info
                    AFGridViewCell cell = CurrentSelection as AFGridViewCell;
                    if (cell != null)
                    {
                        // The last column could cause us to resize the columns to be EQUAL then go to the next row
                        bHandlingLastColumn = (cell.ColumnIndex >= (ColumnCount - 1));

                        // Get Edited Control
                        IGridControl control = CellControl as IGridControl;

                        // Get the selected Table Connection
                        AFTableConnection tableConnection = cell.Tag as AFTableConnection;
                        if (AFBaseUserControl.AFValid(tableConnection) && control != null)
                        {
                            // Check for General Columns
                            AFGridViewColumn column = Columns[cell.ColumnIndex];
                            string headerName = column.Name;
                            GridViewColumnNameIDs columnID = column.ColumnID;
                            if (!Empty(headerName))
                            {
                                if (columnID == GridViewColumnNameIDs.Name || headerName == FindColumnString(GridViewColumnNameIDs.Name))
                                {
                                    // The edited text goes straight onto the connection; any
                                    // exception from the setter reaches the catch below.
                                    tableConnection.Name = control.EditedObjectString;
                                }
                                else if (columnID == GridViewColumnNameIDs.Description || headerName == FindColumnString(GridViewColumnNameIDs.Description))
                                {
                                    tableConnection.Description = control.EditedObjectString;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bSuccess = false;
                if (DisplayRetryCancel(null, CellControl, null, null, ex, true, bHandlingLastColumn) == DialogResult.Cancel)
                {
                    CancelEditing = true;
                }
            }

            return bSuccess;
        }
    }
}
