/*
 * Restores saved grid state after a rebuild, fills the grid with AF tables (flat or grouped by
 * category), writes cell edits back to tables, and manages extended properties stored per data
 * column on the current AFTable. DisplayAFTables saves selection and sort, clears the grid, builds
 * columns and rows, and then in its finally block calls RestoreSelectedState. That method replays,
 * in order, expanded rows, sort, highlighted items, column widths and visibility, and the current
 * cell. For extended properties, edits flagged by ExtendedPropertiesChanged are written by
 * UpdateDataTableExtendedProperties. Removals are queued by SetExtendedPropertyAsRemoved and
 * applied by RemovePendingExtendedProperties, and column renames held in
 * ChangedDataTableChangedColumnNames are applied by RenameExtendedProperties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;

using Grids = System.Windows.Forms.DataGridView;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase :
      AFPropertyPage,
      IAFControlSecurity,
      IGridViewCellParent,
      IRawElementProviderFragmentRoot,
      IRawElementProviderFragment,
      IRawElementProviderSimple,
      ISelectionProvider,
      ITableProvider,
      IGridProvider
  {
    #region Expand Functions
    protected void RestoreExpandedRows()
    {
      // The flag is cleared before the early returns, so it is reset even when there is nothing to
      // restore.
      ExpandedSaveInProgress = false;
      if (mExpandedRows == null)
        return;

      if (mExpandedRows.Count <= 0)
        return;

      // Each pass calls the ref overload, which is expected to shrink the list as entries are
      // restored. A pass that leaves the count unchanged ends the loop, so entries whose rows
      // never appear cannot loop forever. Example: 5 entries, pass one leaves 2, pass two still
      // leaves 2, so the loop stops.
      do
      {
        int count = mExpandedRows.Count;

        RestoreExpandedRows(ref mExpandedRows);

        if (count == mExpandedRows.Count)
          break;
      }
      while (mExpandedRows.Count > 0);

      // Any entries that could not be matched are dropped here, so a later restore starts from an
      // empty list.
      SavedExpandedRowCount = 0;
      mExpandedRows.Clear();
    }

    // The HybridCollection alreadyExpanded makes sure we don't expand a child path twice via a different parent.
    private void ExpandAllChildren(ref HybridDictionary alreadyExpanded, bool open)
    {
      // The dictionary is passed by ref so that ExpandAll's repeated passes share one record of
      // tags already toggled.
      if (alreadyExpanded == null)
        alreadyExpanded = new HybridDictionary();

      try
      {
        // When grouping is on, the group rows are walked; otherwise the plain row collection is
        // walked.
        AFGridViewRows rws = (GroupingIsSet) ? mGroupRows : mRows;

        if (rws == null)
          return;

        // The count is captured once, so rows created by toggling during this pass are not visited
        // here. ExpandAll repeats the pass until the count stops changing.
        int rowCount = rws.Count;

        if (rowCount <= 0)
          return;

        for (int i = 0; i < rowCount; i++)
        {
          AFGridViewRow row = rws[i];

          if (row == null)
            continue;

          object tag = row.Tag;

          // only expand if I haven't already
          if (tag != null && !alreadyExpanded.Contains(row.Tag))
          {
            // The dictionary is used only as a set. The tag is the key and the value is unused.
            alreadyExpanded[tag] = null;
            ToggleItemsOpened(row, open);
          }
          else if (tag == null || row.ParentRow == null) // expand the group rows and top level rows
          {
            ToggleItemsOpened(row, open);
          }
        }
      }
      catch(Exception)
      {
        // do nothing
      }
    }

    protected void ExpandAll(bool open = true)
    {
      try
      {
        // RefreshAllObject is pointed at the current list before toggling. RefreshAll is reset in
        // the finally block below.
        RefreshAllObject = this.AFList;

        AFGridViewRows rws = (GroupingIsSet) ? mGroupRows : mRows;

        if (rws == null)
          return;

        int rowCount = rws.Count;
        HybridDictionary alreadyExpanded = new HybridDictionary();

        ExpandAllChildren(ref alreadyExpanded, open);

        // Passes repeat until a pass leaves the row count unchanged. Example: 3 rows become 7,
        // then 12, then stay 12, so three passes run after the first call.
        while (rws != null && rowCount != rws.Count)
        {
          rowCount = rws.Count;
          ExpandAllChildren(ref alreadyExpanded, open);
          // The collection is re-read after each pass because GroupingIsSet decides which
          // collection is live.
          rws = (GroupingIsSet) ? mGroupRows : mRows;
        }
      }
      catch(Exception)
      {
        // do nothing
      }
      finally
      {
        // This runs on every exit, including early returns and swallowed errors, so the refresh
        // flag never stays set and the grid is always repainted.
        RefreshAll = false;
        MyInvalidate();
      }
    }

    #endregion

    #region Selected State Functions

    /// <summary>
    /// Returns true and lowers difference only when the distance is strictly smaller than the best
    /// so far. Example: lastRowIndex 10, index 7 gives diff 3 and true; a later index 13 also gives
    /// 3 but returns false, so ties keep the earlier row.
    /// </summary>
    protected bool CloserIndex(int index, int lastRowIndex, ref int difference)
    {
      bool higher = false;
      int  diff = Math.Abs(index - lastRowIndex);

      if (diff < difference)
      {
        higher = true;
        difference = diff;
      }

      return higher;
    }

    protected void ClearSavedSelectedState()
    {
      // Only the current cell and selected items are dropped. Saved sort, column and expanded-row
      // state are left in place.
      mSavedCurrentSelection = null;
      mSelectedItems = null;
    }

    private bool RestoreSelectedStateQueued
    {
      get
      {
        // True while any kind of saved state is still waiting to be restored.
        return (mSavedCurrentSelection != null ||
                mSelectedItems != null ||
                SavedSortColumn != null ||
                (mColumnWidths != null && mColumnWidths.Count > 0) ||
                (mExpandedRows != null && mExpandedRows.Count > 0));
      }
    }

    private bool SavedSelectionExists()
    {
      // A saved selection counts only if it carries a tag, because restoring it works by finding
      // rows with that tag.
      return (mSavedCurrentSelection != null &&
              mSavedCurrentSelection.Tag != null);
    }

    protected void RestoreSelectedState()
    {
      // DisplayAFTables sets this flag while it rebuilds, so calls made during the rebuild do
      // nothing. The nesting counter is not touched in that case.
      if (IgnoreRestoreSelectedState)
        return;

      // The counter is decremented first. Only a call that brings it to zero or below does the
      // restore.
      SaveSelectedStateNesting--;

      if (SaveSelectedStateNesting > 0)
        return;

      int     closestRowIndex = -1;

      // Expanded rows come back first so that child rows exist when saved items are looked up by
      // tag below.
      RestoreExpandedRows();
      RestoreSortInformation();

      // int.MinValue marks that there is no saved current cell. lastTag then stays null, and the
      // tag comparison below never matches.
      int     lastRowIndex = int.MinValue;
      object  lastTag = null;

      if (mSavedCurrentSelection != null)
      {
        lastRowIndex = mSavedCurrentSelection.RowIndex;
        lastTag = mSavedCurrentSelection.Tag;
      }

      if (mSelectedItems != null)
      {
        try
        {
          ClearHighlightedRows();

          IList items;

          // mSelectedItems is turned into an IList: an IList is used as is, any other ICollection
          // is copied, and a single object is wrapped in a one-item list.
          items = mSelectedItems as IList;
          if (items == null)
          {
            if (mSelectedItems is ICollection)
              items = new ArrayList(mSelectedItems as ICollection);
            else
            {
              items = new ArrayList();
              items.Add(mSelectedItems);
            }
          }

          if (items != null)
          {
            int difference = int.MaxValue;

            for (int i = 0; i < items.Count; i++)
            {
              object item = items[i];
              if (AFBaseUserControl.AFValid(item))
              {
                // One item can occupy several rows, for example under different parents, and every
                // one of those rows is highlighted.
                ArrayList rws = FindTagRowIndex(item);
                if (rws != null)
                {
                  for (int j = 0; j < rws.Count; j++)
                  {
                    int index = (int)rws[j];

                    // Among the rows of the item that was the current cell, the one nearest its
                    // old row index wins. Example: old row 10, tag at rows 4 and 12, so 12 is
                    // chosen (distance 2 beats 6).
                    if (object.Equals(item, lastTag) && CloserIndex(index, lastRowIndex, ref difference))
                      closestRowIndex = index;

                    HighlightRow(index);
                  }
                }
              }
            }
          }
        }
        catch (Exception)
        {
        }
      }

      try
      {
        // Column widths and visibility are restored in their own try block, so a failure there
        // does not stop the current cell from being restored.
        RestoreColumnStates();
      }
      catch (Exception)
      {
      }

      try
      {
        if (mSavedCurrentSelection != null)
        {
          // This search runs when the current cell's tag was not among the selected items. If the
          // tag is found in no row at all, the old row index is used as is.
          if (closestRowIndex < 0)
          {
            ArrayList rws = FindTagRowIndex(mSavedCurrentSelection.Tag);
            if (rws != null && rws.Count > 0)
            {
              int difference = int.MaxValue;

              for (int i = 0; i < rws.Count; i++)
              {
                int index = (int)rws[i];

                if (CloserIndex(index, lastRowIndex, ref difference))
                  closestRowIndex = index;
              }
            }
            else
              closestRowIndex = mSavedCurrentSelection.RowIndex;
          }

          int     colIndex = NormalizeColumnIndex(mSavedCurrentSelection.ColumnIndex);
          int     rowIndex = NormalizeRowIndex(closestRowIndex);
          bool    foundCell = true;

          // The saved column and the chosen row are normalized first, so out-of-range values from
          // before the rebuild are not used directly.
          IGridCellBase cell = GetCell(colIndex, rowIndex);

          if (cell != null)
          {
            // The selection is applied only when a row for the cell's tag is found. Otherwise
            // foundCell stays true and the fallback below runs.
            AFGridViewRow row = FindSavedTagRow(cell.Tag, cell.RowIndex);
            if (row != null)
            {
              if (rowIndex < 0)
                rowIndex = NormalizeRowIndex(row.RowIndex); // colIndex needs to be the actual col, so we don't normalize it again

              // If the saved column is now hidden, the first valid cell on the row, scanning from
              // column -1, is used instead.
              if (!VisibleColumn(cell.ColumnIndex))
                cell = FindFirstValidCellRight(-1, rowIndex, true);

              if (cell != null)
                SelectCellBase(cell.ColumnIndex, rowIndex, true);

              foundCell = false;
            }
          }

          if (foundCell)
          {
            // Fallback: select the first valid cell on row 0, scanning from the start.
            cell = FindFirstValidCellRight(-1, 0, true);
            if (cell != null)
              SelectCellBase(cell.ColumnIndex, cell.RowIndex, true);
          }
        }
      }
      catch (Exception)
      {
      }

      try
      {
        AdjustLastColumn();

        // The saved selection is cleared only after it has been applied, so the next restore does
        // not reapply it.
        mSelectedItems = null;
        mSavedCurrentSelection = null;
      }
      catch (Exception)
      {
      }
    }

    private void RestoreColumnStates()
    {
      // Nothing to do when no column state was saved.
      if (mColumnWidths == null || mColumnWidths.Count <= 0)
        return;

      for (int i = 0; i < Columns.Count; i++)
      {
        AFGridViewColumn column = Columns[i];

        if (column == null)
          continue;

        try
        {
          // State is matched to columns by name. Columns with no saved entry keep their current
          // width and visibility.
          if (mColumnWidths.Contains(column.Name))
          {
            ColumnRestoreState columnState = mColumnWidths[column.Name] as ColumnRestoreState;
            if (columnState != null)
            {
              column.Width = columnState.Width;
              column.Visible = columnState.Visible;
            }
          }
        }
        catch (Exception)
        {
        }
      }

      // The saved state is discarded only once the grid has columns, so state saved before the
      // columns are built survives until they exist.
      if (mColumnWidths != null && this.ColumnCount > 0)
        mColumnWidths.Clear();
    }

    protected void EnsureHighlightedRow()
    {
      if (CurrentSelection == null)
      {
        // With no current cell, the first valid cell is selected.
        SelectFirstValidCell();
        
        // If that cell is on a group row, another valid cell on the same row, searched from
        // ColumnCount, replaces it and the old highlight is cleared.
        if ((CurrentSelection != null) && CurrentSelection.IsGroupRow)
        {
          IGridCellBase cell = FindFirstValidCellRight(ColumnCount, CurrentSelection.RowIndex, true);
          if (cell != null)
          {
            ClearHighlightedRows();
            SelectCellBase(cell, true);
          }
        }
      }
      else if (HighlightedCount <= 0)
        HighlightRow(CurrentSelection.RowIndex);
    }

    #endregion

    //******************************************************************
    //** DisplayTablesList
    //******************************************************************
    protected HybridDictionary GetCategories(AFTables tables, AFCategories afCategories)
    {
      // Builds a map from category name to an ArrayList of tables, including a None entry for
      // tables in no category. An invalid tables collection yields an empty map.
      HybridDictionary list = new HybridDictionary();

      if (!AFBaseUserControl.AFValid(tables))
        return list;

      // Categories are fetched from the tables' database when the caller passes none.
      if (!AFBaseUserControl.AFValid(afCategories))
        afCategories = AFHelper.GetDatabaseCategories(tables);

     ArrayList  catKeys = new ArrayList();

      // With no categories, every valid table goes under the None entry. In this branch catKeys
      // holds tables, not names.
      if (afCategories == null || !AFBaseUserControl.AFValid(afCategories) || (afCategories.Count <= 0))
      {
        foreach (AFTable table in tables)
        {
          if (AFBaseUserControl.AFValid(table))
            catKeys.Add(table);
        }

        list[Resources.LABEL_NoneEntry] = catKeys;

        return list;
      }

      // Sort the categories, but don't lose track of the None Entry
      catKeys.Add(Resources.LABEL_NoneEntry);
      // None gets its own empty list so that uncategorized tables have somewhere to go. Its key is
      // sorted along with the category names.
      list[Resources.LABEL_NoneEntry] = new ArrayList();

      if (afCategories != null)
      {
        foreach (AFCategory category in afCategories)
        { 
          if (AFBaseUserControl.AFValid(category))
          {
            catKeys.Add(category.Name);
            // Every valid category gets an empty list now, so categories without tables still
            // appear as keys; DisplayAFTables skips their empty lists.
            list[category.Name] = new ArrayList();
          }
        }

        catKeys.Sort(new SimpleSorter(false));
      }

      foreach (AFTable table in tables)
      {
        // BuildCategoriesList is given the map by ref and places each valid table under its
        // categories.
        if (AFBaseUserControl.AFValid(table))
          BuildCategoriesList(table, ref list);
      }

      // Now return a sorted list with the None Entry at the top.
      HybridDictionary newList = new HybridDictionary();

      // The result is rebuilt by inserting entries in sorted key order. Only string keys are
      // copied.
      for (int i = 0; i < catKeys.Count; i++)
      {
        string catKey = catKeys[i] as string;
        if (catKey != null)
          newList[catKey] = list[catKey];
      }

      return newList;
    }

    protected void DisplayAFTables(AFTables tables)
    {
      // Same as the full overload with bGroupRedisplay false, discarding the returned row.
      DisplayAFTables(tables, false);
    }

    protected AFGridViewRow DisplayAFTables(AFTables tables, bool bGroupRedisplay)
    {
      AFGridViewRow   firstRow = null;

      if (!AFBaseUserControl.AFValid(tables))
        return firstRow;

      AFGridViewColumn  sortColumn = null;
      SortOrder         sortOrder = SortOrder.None;

      try
      {
        // Blocks RestoreSelectedState while rows are cleared and rebuilt. The finally block lifts
        // the flag before calling it once itself.
        IgnoreRestoreSelectedState = true;

        this.SaveSelectedState(false);

        // The sort is saved only when columns already exist, since a first display has nothing to
        // save.
        if (Columns != null && Columns.Count > 0)
          SaveSortInformation();

        // Save the state of the sort column and order
        sortColumn = SavedSortColumn;
        sortOrder = mSavedSortOrder;

        // The grid is emptied, parented to the tables' database, and subscribed to its events
        // before columns and rows are added.
        ClearAllRowsAndColumns();
        this.CollectionParent = tables.Database;
        AddObjectEvent(this.CollectionParent);
        AddTableColumns(tables);
        ListeningForDatabaseEvents = true;

        if (!ShowCategories)
        {
          // Display the tables without category grouping
          foreach (AFTable table in tables)
          { 
            if (AFBaseUserControl.AFValid(table))
              firstRow = AddRow(table);
          }    
        }
        else
        {
          AFCategories databaseCategories = AFHelper.GetDatabaseCategories(tables);

          if (databaseCategories != null)
          {
            // Each group row is indented by ShiftWidth.
            int indent = this.ShiftWidth;

            foreach (DictionaryEntry dItem in GetCategories(tables, databaseCategories))
            {
              string key = dItem.Key as string;

              if (AFBaseUserControl.Empty(key))
                continue;

              // Categories are looked up by name. The None entry has no category object but is
              // still let through by the key check.
              AFCategory category = databaseCategories[key];
              if (!AFBaseUserControl.AFValid(category) && key != Resources.LABEL_NoneEntry)
                continue;

              ArrayList  tableList = dItem.Value as ArrayList;
              if (tableList == null || tableList.Count <= 0)
                continue;

              // Every valid table in the list is added as a row and attached under this group row.
              AFGridViewGroupRow groupRow = AddGroupRow(key, category, indent);

              if (groupRow != null)
              {
                for (int i = 0; i < tableList.Count; i++)
                {
                  AFTable table = tableList[i] as AFTable;
                  if (AFBaseUserControl.AFValid(table))
                  {
                    firstRow = AddRow(table);
                    if (firstRow != null)
                      groupRow.Add(firstRow);
                  }
                }
              }
            }

            // sort the rows now that the group rows are created
            SortGroupRows();
          }
        }
     }
      finally
      {
        this.IgnoreRestoreSelectedState = false;

        // Row indexes are renumbered before the restore, because it selects and highlights by
        // index.
        SetRowIndexes();
        RestoreSelectedState();

        // The sort captured before clearing is reapplied after the restore and then saved again as
        // the current sort.
        if (sortColumn != null && sortOrder != SortOrder.None)
        {
          SetSortColumn(sortColumn.ColumnID, sortOrder);
          SaveSortInformation();
        }
      }

      return firstRow;
    }

    protected void AddTableColumns(AFTables tables)
    {
      // The column order added here, Name, Description, Category, ExternalPersist, CreationDate,
      // ModifyDate, must match the order in which UpdateRow fills cells by ctlIndex.
      AFDatabase database = AFHelper.GetDatabase(tables);

      int index = this.Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Resources.MENU_Name, false));

      if (index >= 0)
      {
        // The Name column cannot be hidden and carries the tree image.
        this.VisibilityExemptColumnIndex = index;
        this.Columns[index].ShowTreeImage = true;
      }

      // On a grid that started empty, Count - 1 here is the Name column, so it becomes the
      // fixed-size column and the initial sort column.
      Columns.FixedSizedColumnIndex = Columns.Count - 1;
      this.InitialSortIndex = this.Columns.Count - 1;

      this.Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), Resources.MENU_Description, false));
      this.Columns.Add(CreateCategoriesDialogColumn(FindColumnString(GridViewColumnNameIDs.Category), Resources.MENU_Category, false));
      this.Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.ExternalPersist), Resources.MENU_ExternalPersist, true));
      index = this.Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.CreationDate), Resources.MENU_CreationDate, true));
      // Both date columns are added hidden.
      this.SetColumnVisibility(index, false);
      index = this.Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.ModifyDate), Resources.MENU_ModifyDate, true));
      this.SetColumnVisibility(index, false);

      SetColumnWidths();
    
      mViewableColumns.Clear();
    }

    protected void UpdateRow(AFGridViewRow row, AFTable table)
    {
      if ((row == null) || !AFBaseUserControl.AFValid(table))
        return;

      // Cells are refilled in column order. Each cell has its own try block, so one failure marks
      // only that cell and the rest are still filled.
      row.ClearSafeStrings();

      int     ctlIndex = 0;
      bool    readOnly = this.IsReadOnly(table);

      // Grab the default image
      string imageKey = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, table, table.Database);

      // The tree image is set only when a state image key is found.
      if (!string.IsNullOrEmpty(imageKey))
        row.TreeImage = AFImageList.ImageListAFObject20.Images[imageKey];

      try
      {
        SetTagCell(row, ctlIndex, readOnly);
      }
      catch (Exception exc)
      {
        SetErrorCell(row, ctlIndex, exc);
      }
      finally
      {
        // Incrementing in finally keeps ctlIndex aligned with the column even when a setter
        // throws.
        ctlIndex++;
      }

      try
      {
        SetTextCell(row, ctlIndex, table.Description, readOnly);
      }
      catch (Exception exc)
      {
        SetErrorCell(row, ctlIndex, exc);
      }
      finally
      {
        ctlIndex++;
      }

      try
      {
        SetAFCategoriesDialogCell(row, ctlIndex, table, readOnly);
      }
      catch (Exception)
      {
        // here to prevent further crashes
      }
      finally
      {
        ctlIndex++;
      }

      try
      {
        // ExternalPersist is always shown read-only, whatever the table's read-only state.
        SetTextCell(row, ctlIndex, table.ExternalPersist.ToString(), true);
      }
      catch (Exception exc)
      {
        SetErrorCell(row, ctlIndex, exc);
      }
      finally
      {
        ctlIndex++;
      }

      try
      {
        // If the date cannot be cast to DateTime, the exception is caught and the cell shows the
        // error instead.
        SetDateCell(row, ctlIndex, (DateTime) FindCreationDate(table), true);
      }
      catch (Exception exc)
      {
        SetErrorCell(row, ctlIndex, exc);
      }
      finally
      {
        ctlIndex++;
      }

      try
      {
        SetDateCell(row, ctlIndex, (DateTime) FindModifyDate(table), true);
      }
      catch (Exception exc)
      {
        SetErrorCell(row, ctlIndex, exc);
      }
      finally
      {
        ctlIndex++;
      }
    }

    protected AFGridViewRow AddRowToGroup(AFTable table)
    {
      AFGridViewRow row = null;

      // Without category grouping, or while a filter is set, the row is appended and the top-level
      // rows are rebuilt.
      if (!this.ShowCategories || this.FilterRows != null)
      {
        row = AddRow(table);
        RebuildTopLevelRows();
        EnsureHighlightedRow();
      }
      else
      {
        try
        {
          SetToWaitCursor();

          // With categories shown, the whole list is redisplayed so the new table appears under
          // its groups, and SelectTheRow then picks its row.
          row = DisplayAFTables(AFList as AFTables, true);
          SelectTheRow(table, ref row);

          UpdateScrollbars = true;
        }
        finally
        {
          // The cursor is reset even if the redisplay throws.
          this.ResetToDefaultCursor();
        }
      }

      return row;
    }
    
    protected AFGridViewRow AddRow(AFTable table)
    {
      if (!AFBaseUserControl.AFValid(table))
        return null;

      AFGridViewRow row = null;

      try
      {
        // The row is initialized for the table and added collapsed, and only then are its cells
        // filled. AddRow(AFTable, DataColumn) fills before adding.
        row = new AFGridViewRow(this);

        IntializeRow(row, table);

        row.ItemsOpened = false;

        AddRow(row);
        UpdateRow(row, table);
      }
      catch (Exception exc)
      {
        // On failure, the error is displayed and the row is still returned; it is null only if
        // construction itself failed.
        DisplayErrorMessage(this, null, null, exc, false);
      }

      return row;
    }

    protected void UpdateRow(AFTable table, ArrayList rowIndexes)
    {
      if (!AFBaseUserControl.AFValid(table))
        return;

      if (rowIndexes == null)
      {
        // When no indexes are given, rows are found by tag, with the flag set to !ShowCategories.
        rowIndexes = FindTagRowIndex(table, !this.ShowCategories);
        if (rowIndexes == null)
          return;
      }

      bool error = false;

      int rowCount = this.RowCount;

      AFGridViewRows rows = this.Rows;

      for (int i = 0; i < rowIndexes.Count; i++)
      {
        int index = (int)rowIndexes[i];

        // Indexes outside 0..RowCount-1 are skipped.
        if (index >= 0 && index <= rowCount-1)
        {
          try
          {
            AFGridViewRow row = rows[index];
            if (row != null)
            {
              UpdateRow(row, table);
              InvalidateRow(index);
            }
          }
          catch (Exception)
          {
            if (!error)
              error = true;
          }
        }
      }
    }

    protected bool CommitTableChange()
    {
      bool success = true;
      bool lastCell = false;
      
      try
      {
        // Only acts while the cell control is editing, and only when the current cell is tagged
        // with a valid AFTable.
        if (ControlEditing(CellControl))
        {
          AFGridViewCell  cell = CurrentSelection as AFGridViewCell;

          if (cell != null)
          {
            // True when editing the last column. It is passed to the retry dialog below.
            lastCell = cell.ColumnIndex >= this.ColumnCount - 1;

            IGridControl ctrl = CellControl as IGridControl;
            AFTable      table = cell.Tag as AFTable;

            if (AFBaseUserControl.AFValid(table) && ctrl != null)
            {
              AFGridViewColumn column = this.Columns[cell.ColumnIndex];

              string columnName = column.Name;
              GridViewColumnNameIDs columnID = column.ColumnID;

              if (!AFBaseUserControl.Empty(columnName))
              {
                // Each column is matched by its ID or by its display name, so either one
                // identifies the target property.
                if ((columnID == GridViewColumnNameIDs.Name) || (columnName == this.FindColumnString(GridViewColumnNameIDs.Name)))
                {
                  table.Name = ctrl.EditedObjectString;
                }
                else if ((columnID == GridViewColumnNameIDs.Description) || (columnName == this.FindColumnString(GridViewColumnNameIDs.Description)))
                {
                  table.Description = ctrl.EditedObjectString;
                }
                else if ((columnID == GridViewColumnNameIDs.Category) || (columnName == this.FindColumnString(GridViewColumnNameIDs.Category)))
                {
                  string      catString = ctrl.EditedObjectString;
                  // The desired categories are parsed from the edited text. Deleted items are
                  // computed against the database's table categories, and UpdateCategories reports
                  // the result.
                  StringList  desiredItems = CategoriesListDlg.GetItemsList(catString);
                  string      itemString = CategoriesListDlg.GetCategoryItems(table.Database.TableCategories);
                  StringList  deletedItems = CategoriesListDlg.DeletedItems(catString, itemString);

                  success = CategoriesListDlg.UpdateCategories(table, desiredItems, deletedItems, desiredItems, true, true, false);
                }
              }
            }
          }
        }
      }
      catch (Exception exc)
      {
        success = false;

        // Any failure returns false and shows a retry or cancel prompt. Choosing Cancel sets
        // CancelEditing.
        if (DisplayRetryCancel(null, CellControl, null, null, exc, true, lastCell) == DialogResult.Cancel)
          this.CancelEditing = true;
      }

      return success;
    }

    #region AFTable Extended Properties

    public static string UnitOfMeasurePropertyName
    {
      get
      {
        // Key under which a column's unit of measure is stored as an extended property.
        return ksUOM;
      }
    }

    public static string TimeZonePropertyName
    {
      get
      {
        // Key under which a column's time zone is stored as an extended property.
        return ksTimeZone;
      }
    }

    public static string UseImagePropertyName
    {
      get
      {
        // Key under which a column's use-image setting is stored as an extended property.
        return ksUseImage;
      }
    }

    public void UpdateDataTableExtendedProperties()
    {
      // Nothing is written unless an edit flagged the properties as changed.
      if (!this.ExtendedPropertiesChanged)
        return;

      bool success = false;

      try
      {
        // Each row stands for one data column. Its Name cell supplies the column key, and each
        // cell tagged with a DataColumn supplies one property value.
        if (AFBaseUserControl.AFValid(this.AFTable) && (this.DataTable != null))
        {
          int rowCount = this.RowCount;
          if (rowCount > 0)
          {
            AFGridViewRows rows = this.Rows;

            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
              AFGridViewRow row = rows[rowIndex];
              if ((row != null) && (row.Cells != null))
              {
                string name = FindCellValue(row, FindColumnString(GridViewColumnNameIDs.Name)) as string;

                if (!string.IsNullOrEmpty(name))
                {
                  for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                  {
                    AFGridViewCell cell = row.Cells[cellIndex];
                    if (cell != null)
                    {
                      if (cell.Tag is DataColumn)
                      {
                        AFGridViewColumn column = this.Columns[cell.ColumnIndex];
                        string columnName = (column != null) ? column.Name : string.Empty;

                        // Check the extended property name on the column first.  If found, just use that.
                        if ((column != null) && !string.IsNullOrEmpty(column.ExtendedPropertyName))
                        {
                          // A column's own ExtendedPropertyName takes priority over matching by
                          // column ID or name.
                          SetColumnProperty(name, column.ExtendedPropertyName, cell.Value);
                        }
                        else if (!AFBaseUserControl.Empty(columnName))
                        {
                          if ((column.ColumnID == GridViewColumnNameIDs.TimeZone) || (columnName == this.FindColumnString(GridViewColumnNameIDs.TimeZone)))
                          {
                            SetColumnProperty(name, TimeZonePropertyName, cell.Value);
                          }
                          else if ((column.ColumnID == GridViewColumnNameIDs.UnitOfMeasure) || (columnName == this.FindColumnString(GridViewColumnNameIDs.UnitOfMeasure)))
                          {
                            SetColumnProperty(name, UnitOfMeasurePropertyName, cell.Value);
                          }
                          else if ((column.ColumnID == GridViewColumnNameIDs.UseImage) || (columnName == this.FindColumnString(GridViewColumnNameIDs.UseImage)))
                          {
                            SetColumnProperty(name, UseImagePropertyName, cell.Value);
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }

          // The flag is cleared only on success. It stays set if the table or DataTable is missing
          // or a call throws, because exceptions are not caught here.
          success = true;
        }
      }
      finally
      {
        if (success)
          this.ExtendedPropertiesChanged = false;
      }
    }

    protected bool ExtendedPropertiesChanged
    {
      get
      {
        return this.mbExtendedPropertiesChanged;
      }
      set
      {
        this.mbExtendedPropertiesChanged = value;
      }
    }

    protected Dictionary<string, List<string>> RemovedExtendedProperties
    {
      get
      {
        return mRemovedExtendedProperties;
      }
      set
      {
        mRemovedExtendedProperties = value;
      }
    }

    protected void SetColumnProperty(string columnName, string propertyName, object property)
    {
      if (!AFBaseUserControl.AFValid(AFTable))
        return;

      if (string.IsNullOrEmpty(columnName) || string.IsNullOrEmpty(propertyName))
        return;

      // A null value clears the property by storing null.
      if (property == null)
      {
        this.AFTable.SetExtendedProperty(columnName, propertyName, null);
        return;
      }

      if (property is string)
      {
        // An empty string, or one that AFHelper.IsEntryString accepts, also clears the property.
        if (((string)property).Length == 0 || AFHelper.IsEntryString(property as string))
        {
          this.AFTable.SetExtendedProperty(columnName, propertyName, null);
          return;
        }
      }

      if (property is AFTimeZone)
      {
        // Time zones are stored by Name, and all other values by ToString(). For example, true is
        // stored as "True".
        this.AFTable.SetExtendedProperty(columnName, propertyName, ((AFTimeZone)property).Name);
      }
      else
      {
        this.AFTable.SetExtendedProperty(columnName, propertyName, property.ToString());
      }
    }

    protected void SetExtendedPropertyAsRemoved(string columnName, string propertyName)
    {
      if (!AFBaseUserControl.AFValid(AFTable))
        return;

      if (string.IsNullOrEmpty(columnName) || string.IsNullOrEmpty(propertyName))
        return;

      // Removals are queued per column name and applied later by RemovePendingExtendedProperties.
      if (mRemovedExtendedProperties == null)
        mRemovedExtendedProperties = new Dictionary<string, List<string>>();

      List<string> removed = null;

      if (!mRemovedExtendedProperties.TryGetValue(columnName, out removed) || removed == null)
      {
        removed = new List<string>();
        removed.Add(propertyName);

        mRemovedExtendedProperties[columnName] = removed;
      }
      else //exists already
      {
        if (propertyName != null)
        {
          // A property already queued for the column is not added twice.
          if (!removed.Contains(propertyName))
            removed.Add(propertyName);
        }
      }

      // Post-processing is requested so that the queued removals get applied.
      SetPostProcessEvent();
    }

    protected void RemovePendingExtendedProperties()
    {
      if (mRemovedExtendedProperties == null)
        return;

      foreach (KeyValuePair<string, List<string>> t in this.mRemovedExtendedProperties)
      {
        List<string> propertyNames = t.Value;
        if (propertyNames != null)
        {
          foreach (string name in propertyNames)
          {
            try
            {
              // Only properties that still exist are removed, and errors are ignored.
              if (ExtendedPropertyExists(t.Key, name))
                RemoveAFTableExtendedProperty(t.Key, name);
            }
            catch (Exception)
            {
              // just in case it doesn't exist
            }
          }
        }
      }

      // The queue is emptied even when some removals failed.
      mRemovedExtendedProperties.Clear();
    }

    protected void RemoveAFTableExtendedProperty(string columnName, string propertyName)
    {
      if (!AFBaseUserControl.AFValid(AFTable))
        return;

      if (string.IsNullOrEmpty(columnName) || string.IsNullOrEmpty(propertyName))
        return;

      // Removal is done by storing null under the property name.
      this.AFTable.SetExtendedProperty(columnName, propertyName, null);
    }

    // Key - new DataColumn, Value - DataColumnRename
    protected HybridDictionary ChangedDataTableChangedColumnNames
    {
      get
      {
        return mChangedDataTableChangedColumnNames;
      }
      set
      {
        mChangedDataTableChangedColumnNames = value;
      }
    }

    internal string FindOriginalColumnName(string name)
    {
      // Returns the name before any pending rename, or the name itself when none matches. Example:
      // a rename from "Temp" to "Temperature" makes "Temperature" return "Temp".
      if (string.IsNullOrEmpty(name))
        return string.Empty;

      if (this.ChangedDataTableChangedColumnNames == null)
        return name;

      foreach (DictionaryEntry entry in this.ChangedDataTableChangedColumnNames)
      {
        DataColumnRename rename = entry.Value as DataColumnRename;
        if ((rename != null) && string.Equals(rename.NewName, name))
        {
          name = rename.OldName;
          // The first matching rename wins.
          break;
        }
      }

      return name;
    }

    protected object GetColumnProperty(DataColumn dataColumn, string propertyName)
    {
      // string.Empty is returned when the table or the arguments are invalid.
      object property = string.Empty;

      if (!AFBaseUserControl.AFValid(AFTable))
        return property;

      if ((dataColumn == null) || string.IsNullOrEmpty(propertyName))
        return property;

      string columnName = dataColumn.ColumnName;

      // A renamed column is looked up under its old name until RenameExtendedProperties moves its
      // properties.
      if (this.ChangedDataTableChangedColumnNames.Contains(dataColumn))
      {
        DataColumnRename rename = ChangedDataTableChangedColumnNames[dataColumn] as DataColumnRename;
        if (rename != null)
          columnName = rename.OldName;
      }

      return GetColumnProperty(columnName, propertyName);
    }

    protected bool ExtendedPropertyExists(string columnName, string propertyName)
    {
      if (!AFBaseUserControl.AFValid(AFTable))
        return false;

      if (string.IsNullOrEmpty(columnName) || string.IsNullOrEmpty(propertyName))
        return false;

      bool exists = false;

      try
      {
        // The property counts as existing when it reads back non-null. Errors count as not
        // existing.
        exists = this.AFTable.GetExtendedProperty(columnName, propertyName) != null;
      }
      catch (Exception)
      {
      }

      return exists;
    }

     protected object GetColumnProperty(string columnName, string propertyName)
     {
      object property = string.Empty;

      if (!AFBaseUserControl.AFValid(AFTable))
        return property;

      if (string.IsNullOrEmpty(columnName) || string.IsNullOrEmpty(propertyName))
        return property;

      try
      {
        // If the read throws, string.Empty is returned. A successful read returns whatever is
        // stored, which may be null.
        property = this.AFTable.GetExtendedProperty(columnName, propertyName);
      }
      catch (Exception)
      {
      }

      return property;
    }

    public void RenameExtendedProperties()
    {
      if (!AFBaseUserControl.AFValid(AFTable))
        return;

      if ((ChangedDataTableChangedColumnNames != null) && (ChangedDataTableChangedColumnNames.Count > 0))
      {
        bool success = false;

        try
        {
          // Each pending rename moves the table's properties from the old column name to the new
          // one.
          foreach (DictionaryEntry dEntry in ChangedDataTableChangedColumnNames)
          {
            DataColumnRename rename = dEntry.Value as DataColumnRename;
            if (rename != null)
              AFTable.RenameExtendedPropertyColumn(rename.OldName, rename.NewName);
          }

          success = true;
        }
        finally
        {
          // The renames are cleared only if all of them succeeded. An exception leaves the
          // dictionary intact, even though earlier renames were already applied.
          if (success)
            ChangedDataTableChangedColumnNames.Clear();
        }
      }
    }

    #endregion

    protected void SetExtendedPropertyName(int index, string propertyName)
    {
      // A negative index is ignored.
      if (index >= 0)
      {
        AFGridViewColumn column = this.Columns[index];

        if (column != null)
          column.ExtendedPropertyName = propertyName;
      }
    }

    protected void AddDefineTableColumns(AFTable afTable)
    {
      if (!AFBaseUserControl.AFValid(afTable))
        return;

      // These indexes are set before any column is added, so they point at the last column already
      // present, or -1 on an empty grid.
      Columns.FixedSizedColumnIndex = Columns.Count - 1;
      Columns.LastBitmapColumnIndex = Columns.Count - 1;

      bool externalPersist = this.AFTable.ExternalPersist;

      // Name and ValueType are passed the table's ExternalPersist value, while the
      // extended-property columns below are passed false.
      this.Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Resources.MENU_Name, externalPersist));
      this.Columns.Add(CreateTypesDropDownColumn(FindColumnString(GridViewColumnNameIDs.ValueType), Resources.MENU_ValueType, externalPersist));

      int index = this.Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.TimeZone), Resources.MENU_TimeZone, false, AFHelper.TimeZones(true), true, false, false));
      // Tagging each column with its property name lets UpdateDataTableExtendedProperties write
      // its values without matching by column name.
      SetExtendedPropertyName(index, TimeZonePropertyName);

      index = this.Columns.Add(CreateUOMDropDownColumn(FindColumnString(GridViewColumnNameIDs.UnitOfMeasure), Resources.MENU_UnitOfMeasure, false));
      SetExtendedPropertyName(index, UnitOfMeasurePropertyName);

      index = this.Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.UseImage), Resources.MENU_UseImage, false, AFHelper.Booleans(), false, false));
      SetExtendedPropertyName(index, UseImagePropertyName);

      SetColumnWidths();

      // The viewable-column list is cleared once the column set has changed.
      mViewableColumns.Clear();
    }

    protected AFGridViewRow AddRow(AFTable afTable, DataColumn column)
    {
      if ((!AFBaseUserControl.AFValid(afTable)) || (column == null))
        return null;

      AFGridViewRow row = null;

      try
      {
        row = new AFGridViewRow(this);

        IntializeRow(row, column);

        row.ItemsOpened = false;

        // Unlike AddRow(AFTable), the cells are filled before the row is added to the grid.
        UpdateRow(row, afTable, column);

        AddRow(row);
      }
      catch (Exception exc)
      {
        DisplayErrorMessage(this, null, null, exc, false);
      }

      return row;
    }

    protected string FindExtendedPropertyName(string columnName)
    {
      // Returns string.Empty when no column has that name.
      string propertyName = string.Empty;

      AFGridViewColumn column = FindColumn(columnName);
      if (column != null)
        propertyName = column.ExtendedPropertyName;

      return propertyName;
    }

  }
}
