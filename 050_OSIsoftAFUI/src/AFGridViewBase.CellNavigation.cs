using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, ISelectionProvider, ITableProvider, IGridProvider
	{
		#region Automation Testing Methods

		/// <summary>
		/// Select the first (topleft most) selectable cell
		/// </summary>
		protected void SelectFirstValidCell()
		{
			// set this up as current selection
			CurrentSelection = GetCellBase(0, 0);

			// check this (at create) for hiding parameter groups
			if(CurrentSelection != null)
			{
				// A hidden or unselectable top-left cell is passed over by MoveCellRight, which
				// searches forward and wraps to later rows. MoveCellRight does nothing when the
				// current cell already equals FindLastCell.
				if (CurrentSelection.Selectable == false || IsVisible(CurrentSelection) == false)
				{
					MoveCellRight();
				}
			}

			// The Selected flag is set only when both indexes are non-negative. A cell reporting a
			// negative ColumnIndex, which PageUp and PageDown handle for group rows, stays
			// selected without being marked.
			if(CurrentSelection != null && CurrentSelection.Selectable && CurrentSelection.RowIndex >= 0 && CurrentSelection.ColumnIndex >= 0)
				CurrentSelection.Selected = true;
		}

		public string TestGetColumnName(int index)
		{
			return GetColumnName(index);
		}

		/// <summary>
		/// Called by the automation testing for expanding the entire tree
		/// </summary>
		public void TestExpandAll()
		{
			ExpandAll(true);
		}

		/// <summary>
		/// Returns false for an index that ValidRow rejects or for a null row, rather than
		/// throwing.
		/// </summary>
		public bool IsPagingRow(int rowIndex)
		{
			if (!ValidRow(rowIndex))
				return false;

			AFGridViewRow row = Rows[rowIndex];
			return row != null && row.IsPageRow;
		}

		public string TestGetPath(int rowIndex)
		{
			if (!ValidRow(rowIndex))
				return string.Empty;

			AFGridViewRow row = Rows[rowIndex];
			string sPath = GetPath(row, true);
			// Only one leading backslash is removed, so "\a\b" becomes "a\b" and "\\a" becomes
			// "\a".
			if(sPath.StartsWith(@"\", StringComparison.Ordinal) == true)
				sPath = sPath.Substring(1);
			return sPath;
		}

		/// <summary>
		/// Gives an empty string for an out-of-range index or a null row. Group rows, and rows
		/// whose cells are not created, contribute their ToString as the single entry. Unlike
		/// SelectedGridString, this never creates cells and never blanks cells whose Value is null.
		/// Cell visibility, not column visibility, decides what is skipped when onlyVisibleObjects
		/// is set.
		/// </summary>
		public string TestGetRowContents(int rowIndex, bool onlyVisibleObjects)
		{
			string result = string.Empty;
			int count = Rows.Count;

			if (0 <= rowIndex && rowIndex < count)
			{
				AFGridViewRow row = Rows[rowIndex];
				if (row != null)
				{
					StringList sl = new StringList();
					if (row.IsGroupRow || row.CellsCreated == false)
						sl.Add(row.ToString());
					else
					{
						foreach (AFGridViewCell cell in row.Cells)
						{
							if (cell != null)
							{
								if (onlyVisibleObjects == false || cell.Visible)
								{
									// there are cases when the cell is not valid (e.g.: attribute is chart and the rs is closed)
									// in that case throw away the value
									string cellString = cell.GetSafeToString();

									sl.Add(cellString);
								}
							}
						}
					}
					// The collected strings are joined by AFHelper.DelimitedString, so the
					// separator is whatever that helper uses.
					result = AFHelper.DelimitedString(sl);
				}
			}
			return result;
		}

		public string TestGetRowContents(int rowIndex)
		{
			return TestGetRowContents(rowIndex, false);
		}

		/// <summary>
		/// Returns a tab delimited and CRLF terminated grid string
		/// </summary>
		protected string SelectedGridString(bool bOnlyVisibleColumns)
		{
			// Builds one line per visible highlighted row, with the cells joined by
			// AFHelper.ExcelCellSeparatedString. Any exception is swallowed, and whatever text was
			// already built is returned.
			StringBuilder sb = new StringBuilder();

			try
			{
				AFGridViewRows highlightedRows = AllHighlightedRows();

				if (highlightedRows != null && highlightedRows.Count > 0)
				{
					int iGoodRows = 0;
					foreach (AFGridViewRow row in highlightedRows)
					{
						if (row != null && row.Visible)
						{
							StringList sl = new StringList();

							// A normal row without created cells has them created first so that
							// its values can be copied. If creation still leaves CellsCreated
							// false, the next test falls back to the row's ToString.
							if (!row.IsGroupRow && row.CellsCreated == false)
								AddRowCells(row);

							if (row.IsGroupRow || row.CellsCreated == false)
								sl.Add(row.ToString());
							else
							{
								foreach (AFGridViewCell cell in row.Cells)
								{
									if (cell != null)
									{
										// The column is looked up through the cell's own
										// ColumnIndex. Hiding therefore follows the column's
										// Visible flag and not the cell's.
										AFGridViewColumn column = Columns[cell.ColumnIndex];
										if (column != null)
										{
											if (!bOnlyVisibleColumns || column.Visible)
											{
												// there are cases when the cell is not valid (e.g.: attribute is chart and the rs is closed)
												// in that case throw away the value
												string cellString = cell.GetSafeToString();

												// A null Value is written as an empty field even
												// when GetSafeToString would have produced text.
												if (cell.Value == null)
													cellString = string.Empty;

												sl.Add(cellString);
											}
										}
									}
								}
							}

							iGoodRows++;

							string newSelectedString = AFHelper.ExcelCellSeparatedString(sl);

							// A line break goes between rows, never before the first one.
							if (sb.Length > 0)
							{
								sb.AppendLine();
								sb.Append(newSelectedString);
							}
							else
							{
								sb.Append(newSelectedString);
							}
						}
					}

					// A trailing terminator is added only for two or more rows. Three rows copy as
					// "r1", newline, "r2", newline, "r3", newline, while a single row copies as
					// "r1" alone.
					if (iGoodRows > 1)
						sb.AppendLine();
				}
			}
			catch (Exception) { }

			return sb.ToString();
		}

		/// <summary>
		/// test find a cell
		/// </summary>
		/// <param name="cellString"></param>
		/// <param name="startingColumnIndex"></param>
		/// <param name="startingRowIndex"></param>
		/// <returns></returns>
		public Point TestFindCell(string cellString, int startingColumnIndex, int startingRowIndex)
		{
			// A null search string is treated as empty. The result is (-1, -1) when nothing
			// matches, otherwise X is the cell's ColumnIndex and Y its RowIndex.
			if (cellString == null)
				cellString = string.Empty;

			Point point = new Point(-1, -1);

			TestFindCell(Rows, cellString, startingColumnIndex, startingRowIndex, out point);

			return point;
		}

		/// <summary>
		/// Searches rows in order and recurses into each visible row's child rows, which always
		/// restart at column 0 of child row 0. A child search that fails resets point to (-1, -1),
		/// so point holds data only when true is returned.
		/// </summary>
		protected bool TestFindCell(AFGridViewRows rows, string cellString, int startingColumnIndex, int startingRowIndex, out Point point)
		{
			if (cellString == null)
				cellString = string.Empty;

			point = new Point(-1, -1);

			// A null or empty collection ends the search at once, which also stops the recursion
			// at leaf rows.
			int iRowCount = rows != null ? rows.Count : -1;
			if (rows == null || iRowCount <= 0)
				return false;

			// A column start that is negative or at least Columns.Count falls back to 0. A row
			// start past the end returns false, and a negative row start becomes 0.
			if (startingColumnIndex < 0)
				startingColumnIndex = 0;

			if (startingColumnIndex >= Columns.Count)
				startingColumnIndex = 0;

			if (startingRowIndex >= iRowCount)
				return false;

			if (startingRowIndex < 0)
				startingRowIndex = 0;

			bool bFound = false;

			for (int iRowIndex = startingRowIndex; iRowIndex < iRowCount; iRowIndex++)
			{
				AFGridViewRow row = rows[iRowIndex];
				if (row != null && row.Visible)
				{
					// Only the starting row honours startingColumnIndex; every later row is
					// scanned from column 0. Matching uses GetSafeToString with a case-insensitive
					// current-culture comparison.
					if (!row.IsGroupRow && row.Cells != null && row.Cells.Count > 0)
					{
						// look through all the cells of this row
						for (int iColumnIndex = (iRowIndex == startingRowIndex) ? startingColumnIndex : 0; iColumnIndex < row.Cells.Count; iColumnIndex++)
						{
							AFGridViewCell cell = row.Cells[iColumnIndex];
							if (cell != null && String.Equals(cell.GetSafeToString(), cellString, StringComparison.CurrentCultureIgnoreCase))
							{
								point.X = cell.ColumnIndex;
								point.Y = cell.RowIndex;

								bFound = true;
								break;
							}
						}
					}
					else if (String.Equals(row.ToString(), cellString, StringComparison.CurrentCultureIgnoreCase))
					{
						// Group rows and rows without cells are matched on their ToString and
						// report column 0.
						point.X = 0;
						point.Y = row.RowIndex;
						bFound = true;
						break;
					}

					if (bFound)
						break;

					// When grouping is set, group rows are not searched inside. All other visible
					// rows have their children searched before the next sibling row.
					if (GroupingIsSet == false || row.IsGroupRow == false)
					{
						bFound = TestFindCell(row.Rows, cellString, 0, 0, out point);
						if (bFound)
							break;
					}
				}
			}
			return bFound;
		}

		/// <summary>
		/// Rejects indexes outside the valid column or row range before any cell is fetched. A cell
		/// must then be visible as well as Selectable.
		/// </summary>
		public bool CellSelectable(int columnIndex, int rowIndex)
		{
			if (!ValidColumn(columnIndex) || !ValidRow(rowIndex))
				return false;

			return CellBaseSelectable(GetCellBase(columnIndex, rowIndex));
		}

		protected bool CellBaseSelectable(IGridCellBase cell)
		{
			return IsVisible(cell) && cell.Selectable;
		}

		/// <summary>
		/// Selects the first valid cell up
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <param name="rowIndex"></param>
		protected void SelectFirstValidCellUp(int columnIndex, int rowIndex)
		{
			// Both indexes are clamped first. With RowCount 0, NormalizeRowIndex turns 0 into -1,
			// and the range check below returns without doing anything.
			columnIndex = NormalizeColumnIndex(columnIndex);
			rowIndex = NormalizeRowIndex(rowIndex);

			int rowCount = RowCount;
			if (rowIndex < 0 || rowIndex >= rowCount)
				return;

			IGridCellBase current = null;

			// The search starts one row above the given row and keeps the same column. A null cell
			// ends the search, and nothing is selected.
			rowIndex--;

			while (rowIndex >= 0)
			{
				IGridCellBase cell = GetCellBase(columnIndex, rowIndex);
				if (cell == null)
					break;

				if (CellBaseSelectable(cell))
				{
					current = cell;
					break;
				}

				rowIndex--;
			}

			if (current != null)
			{
				// A group row that is landed on remembers the column, so a later move off it can
				// return to that column.
				if (current.IsGroupRow)
					current.CurrentColumnIndex = columnIndex;

				SelectCellBase(current, true);
			}

			// The current selection's row is re-highlighted even when no cell was found and the
			// selection did not change.
			if (CurrentSelection != null)
				AddHighlightedRow(CurrentSelection.RowIndex, true);
		}

		/// <summary>
		/// Selects the first valid cell down
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <param name="rowIndex"></param>
		protected void SelectFirstValidCellDown(int columnIndex, int rowIndex)
		{
			columnIndex = NormalizeColumnIndex(columnIndex);
			rowIndex = NormalizeRowIndex(rowIndex);

			int rowCount = RowCount;
			if (rowIndex < 0 || rowIndex >= rowCount)
				return;

			// Leaving a group row uses the column it remembered in CurrentColumnIndex rather than
			// the column passed in. That value is used without clamping.
			AFGridViewGroupRow groupGotoRow = Rows[rowIndex] as AFGridViewGroupRow;
			if (groupGotoRow != null)
				columnIndex = groupGotoRow.CurrentColumnIndex;

			IGridCellBase current = null;

			rowIndex++;

			while (rowIndex < rowCount)
			{
				IGridCellBase cell = GetCellBase(columnIndex, rowIndex);
				if (cell == null)
					break;

				if (CellBaseSelectable(cell))
				{
					current = cell;
					break;
				}

				rowIndex++;
			}

			if (current != null)
			{
				if (current.IsGroupRow)
					current.CurrentColumnIndex = columnIndex;

				SelectCellBase(current, true);
			}

			if (CurrentSelection != null)
				AddHighlightedRow(CurrentSelection.RowIndex, true);
		}

		/// <summary>
		/// Finds the first valid cell left
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <param name="rowIndex"></param>
		protected IGridCellBase FindFirstValidCellLeft(int columnIndex, int rowIndex, bool bDecrementColumnIndex)
		{
			// Searches backwards through columns and then through earlier rows. With
			// bDecrementColumnIndex and column 0, the index goes to -1 and wraps to column
			// ColumnCount - 1 of the row above. Only the row index is clamped here.
			// SelectFirstValidCellLeft clamps the column before it calls this method.
			if (bDecrementColumnIndex)
				columnIndex--;

			IGridCellBase current = null;

			rowIndex = NormalizeRowIndex(rowIndex);
			while (true)
			{
				if (columnIndex < 0)
				{
					columnIndex = ColumnCount - 1; // the last column's index

					rowIndex--;
				}

				if (rowIndex < 0)  // this row is invalid
					break;

				// A null cell stops the search entirely instead of being skipped.
				IGridCellBase cell = GetCellBase(columnIndex, rowIndex);
				if (cell == null)
					break;

				if (CellBaseSelectable(cell))
				{
					current = cell;
					break;
				}

				columnIndex--;
			}

			return current;
		}

		/// <summary>
		/// Selects the first valid cell to the left
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <param name="rowIndex"></param>
		/// <param name="bDecrementColumnIndex"></param>
		protected void SelectFirstValidCellLeft(int columnIndex, int rowIndex, bool bDecrementColumnIndex)
		{
			columnIndex = NormalizeColumnIndex(columnIndex);
			rowIndex = NormalizeRowIndex(rowIndex);

			IGridCellBase current = FindFirstValidCellLeft(columnIndex, rowIndex, bDecrementColumnIndex);

			if (current != null)
			{
				// A found group row gets the clamped starting column as its remembered column, not
				// the column where the match was found.
				if (current.IsGroupRow)
					current.CurrentColumnIndex = columnIndex;

				SelectCellBase(current, true);
			}

			if (CurrentSelection != null)
				AddHighlightedRow(CurrentSelection.RowIndex, true);
		}

		/// <summary>
		/// Finds the first valid cell to the right -- this function is available on any thread.
		/// </summary>
		/// <param name="columnIndex">The column index.</param>
		/// <param name="rowIndex">The row index.</param>
		/// <param name="incrementColumnIndex">if set to <c>true</c> [increment column index].</param>
		/// <returns></returns>
		internal IGridCellBase AutomationFindFirstValidCellRight(int columnIndex, int rowIndex, bool incrementColumnIndex)
		{
			// Returns null when the window handle does not yet exist. Invoke runs the search on
			// the control's thread and blocks until it finishes. Any exception, for example from a
			// closed window, also yields null.
			IGridCellBase cell = null;

			try
			{
				// we can not access cell properties from other threads, so we have to make sure that this control
				// is initialized in the main thread, if not -> do not act
				if (!IsHandleCreated)
					return null;

				// run the search on the control's thread
				Invoke(new MethodInvoker(() =>
				{
					cell = FindFirstValidCellRight(columnIndex, rowIndex, incrementColumnIndex);
				}));
			}
			catch (Exception) { /* ignored -- most likely our windows closed */ }

			return cell;
		}

		/// <summary>
		/// Finds the first valid cell to the right. This function is not thread safe.
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <param name="rowIndex"></param>
		/// <param name="bIncrementColumnIndex"></param>
		/// <returns></returns>
		protected IGridCellBase FindFirstValidCellRight(int columnIndex, int rowIndex, bool bIncrementColumnIndex)
		{
			// Searches forward through columns and wraps to column 0 of the next row. With 3
			// columns, starting at (2, r) with increment gives column 3, which wraps to (0, r +
			// 1). A negative column becomes 0, and a row past the end becomes the last row.
			if (bIncrementColumnIndex)
				columnIndex++;

			if (columnIndex < 0)
				columnIndex = 0;

			int rowCount = RowCount;
			if (rowIndex >= rowCount)
				rowIndex = rowCount - 1;

			IGridCellBase current = null;

			while (true)
			{
				if (columnIndex >= ColumnCount)
				{
					columnIndex = 0;
					rowIndex++;
				}

				if (rowIndex >= rowCount)  // gone too far
					break;

				IGridCellBase cell = GetCellBase(columnIndex, rowIndex);
				if (cell == null)
					break;

				if (CellBaseSelectable(cell))
				{
					current = cell;
					break;
				}

				columnIndex++;
			}

			// A found group row stores the column index where the search stopped.
			if (current != null && current.IsGroupRow)
				current.CurrentColumnIndex = columnIndex;

			return current;
		}

		/// <summary>
		/// Selects the first valid cell to the right
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <param name="rowIndex"></param>
		protected void SelectFirstValidCellRight(int columnIndex, int rowIndex)
		{
			SelectFirstValidCellRight(columnIndex, rowIndex, true);
		}

		/// <summary>
		/// Selects the first valid cell to the right
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <param name="rowIndex"></param>
		/// <param name="bIncrementColumnIndex"></param>
		protected void SelectFirstValidCellRight(int columnIndex, int rowIndex, bool bIncrementColumnIndex)
		{
			// A negative start column turns off the increment. -1 is clamped to 0 and the search
			// starts at column 0, whereas 0 with the increment would start at column 1.
			if (columnIndex < 0)
				bIncrementColumnIndex = false;

			columnIndex = NormalizeColumnIndex(columnIndex);
			rowIndex = NormalizeRowIndex(rowIndex);

			IGridCellBase current = FindFirstValidCellRight(columnIndex, rowIndex, bIncrementColumnIndex);
			if (current != null)
			{
				// This overwrites the column stored by FindFirstValidCellRight with the clamped
				// starting column.
				if (current.IsGroupRow)
					current.CurrentColumnIndex = columnIndex;

				SelectCellBase(current, true);
			}

			if (CurrentSelection != null)
				AddHighlightedRow(CurrentSelection.RowIndex, true);
		}

		/// <summary>
		/// Moves a group row down and abandons the existing selection
		/// </summary>
		/// <param name="groupRow"></param>
		protected bool MoveGroupRowDown(AFGridViewGroupRow groupRow)
		{
			// Returns false only for a null group row, which makes MoveCellDown fall back to a
			// cell-by-cell move. Otherwise it returns true, even when no visible row exists below.
			if (groupRow == null)
				return false;

			int groupIndex = groupRow.RowIndex;
			int iCount = RowCount;
			for (int i = groupIndex + 1; i < iCount; i++)
			{
				IGridCellBase cell = Rows[i];
				if (IsVisible(cell) == false)
					continue;

				if (cell.IsGroupRow == false)
				{
					// One is subtracted because SelectFirstValidCellRight adds one back. A
					// remembered column of 2 becomes 1 and the search starts at column 2. A
					// remembered column of 0 becomes -1, which turns off the increment, so the
					// search starts at column 0. An out-of-range value gives -1 and also starts at
					// column 0.
					int nextColumn = groupRow.CurrentColumnIndex >= 0 && groupRow.CurrentColumnIndex <= ColumnCount ? groupRow.CurrentColumnIndex - 1 : -1;
					SelectFirstValidCellRight(nextColumn, cell.RowIndex);
				}
				else
				{
					// When the next visible row is also a group row, it inherits the remembered
					// column and is selected directly.
					cell.CurrentColumnIndex = groupRow.CurrentColumnIndex;
					SelectCellBase(cell, true);
				}
				break;
			}

			return true;
		}

		/// <summary>
		/// Moves a group row up and abandons the existing selection
		/// </summary>
		/// <param name="groupRow"></param>
		protected bool MoveGroupRowUp(AFGridViewGroupRow groupRow)
		{
			if (groupRow == null)
				return false;

			for (int i = groupRow.RowIndex - 1; i >= 0; i--)
			{
				IGridCellBase cell = Rows[i];
				if (IsVisible(cell) == false)
					continue;

				if (cell.IsGroupRow == false)
				{
					// No subtraction is needed here because the left search runs without
					// decrement. An out-of-range remembered column becomes ColumnCount, which is
					// clamped to the last column.
					int nextColumn = groupRow.CurrentColumnIndex >= 0 && groupRow.CurrentColumnIndex <= ColumnCount ? groupRow.CurrentColumnIndex : ColumnCount;
					SelectFirstValidCellLeft(nextColumn, cell.RowIndex, false);
				}
				else
				{
					cell.CurrentColumnIndex = groupRow.CurrentColumnIndex;
					SelectCellBase(cell, true);
				}
				break;
			}

			return true;
		}

		/// <summary>
		/// Returns -1 when nothing is selected. PageUp and PageDown rely on this -1 to skip moving.
		/// </summary>
		protected int CurrentRowIndex
		{
			get
			{
				if (CurrentSelection == null)
					return -1;

				return CurrentSelection.RowIndex;
			}
		}

		protected int CurrentColumnIndex
		{
			get
			{
				if (CurrentSelection == null)
					return -1;

				return CurrentSelection.ColumnIndex;
			}
		}

		/// <summary>
		/// moves down one cell
		/// </summary>
		protected void MoveCellDown()
		{
			int rowCount = RowCount;
			// Requires Shift alone, with no other modifier held, unlike the ShiftOn test further
			// below. This branch only rebuilds the highlighted row range.
			if (Control.ModifierKeys == Keys.Shift && MultiSelect)
			{
				int maxHighlightedIndex = -1;
				// Returns the smallest highlighted row index and, through the ref argument, the
				// largest. The current row counts toward the maximum.
				int minHighlightedIndex = FindMinimumHighlightedRowIndex(ref maxHighlightedIndex);

				int currentIndex = CurrentRowIndex;

				bool lastHighlightedSelected = false;
				// The early return below fires when the last visible row is already the top of the
				// range and already highlighted.
				int bottomMostSelectableRow = BottomMostSelectableRow(ref lastHighlightedSelected);

				// do nothing if last is selected already and all row between are highlighted
				if ((maxHighlightedIndex == minHighlightedIndex || currentIndex < maxHighlightedIndex) &&
					 bottomMostSelectableRow == maxHighlightedIndex && lastHighlightedSelected)
					return;

				ClearHighlightedRows();

				if (CurrentSelection == null)
					return;

				int currentRow = CurrentSelection.RowIndex;

				if (maxHighlightedIndex >= 0 && minHighlightedIndex >= 0)
				{
					int lastVisibleRowIndex = -1;
					// Highlighted rows 3 to 7 with the current row at 7 shrink from the top to 4
					// to 7. With the current row at 3, the range grows downward to 3 to 8 if row 8
					// is visible. The row that moved becomes the row to scroll into view.
					if (minHighlightedIndex < currentRow)
					{
						maxHighlightedIndex = currentRow;
						minHighlightedIndex = FindFirstVisibleRowDown(minHighlightedIndex);
						lastVisibleRowIndex = minHighlightedIndex;
					}
					else
					{
						minHighlightedIndex = currentRow;
						maxHighlightedIndex = FindFirstVisibleRowDown(maxHighlightedIndex);
						lastVisibleRowIndex = maxHighlightedIndex;
					}

					// make sure the indexes are in the limit (1)
					if (minHighlightedIndex >= rowCount)
						minHighlightedIndex = rowCount - 1;

					// make sure the indexes are in the limit (2)
					if (maxHighlightedIndex >= rowCount)
						maxHighlightedIndex = rowCount - 1;

					// The flag passed to AddHighlightedRow is true only when the range does not
					// exceed the scrollable area.
					bool bOneAtTime = !(RowCountGreaterThanScrollableArea(maxHighlightedIndex - minHighlightedIndex + 1));

					for (int i = minHighlightedIndex; i <= maxHighlightedIndex; i++)
					{
						AddHighlightedRow(i, bOneAtTime);
					}

					EnsureRowVisible(lastVisibleRowIndex);
				}
			}
			else
			{
				// On the last row, Down only clears highlights, with true passed, and leaves the
				// selection where it is.
				if (CurrentSelection != null && CurrentSelection.RowIndex >= rowCount - 1)
				{
					// we are at the bottom of the "grid", but some cell could be visible only, so we need to clear the selection
					ClearHighlightedRows(true);
					return;
				}

				int registeredRow = -1;
				// With Shift and multi-select, the starting row is kept as an anchor. After the
				// move, the rows between the anchor and the new selection are highlighted.
				if (ShiftOn && MultiSelect)
				{
					if (CurrentSelection != null)
					{
						registeredRow = CurrentSelection.RowIndex;
					}
				}

				ClearHighlightedRows();

				HighlightAll = false;

				// With no selection, the first valid cell is selected first. If there is still
				// none, the grid has nothing selectable and the move stops.
				if (CurrentSelection == null)
					SelectFirstValidCell();

				if (CurrentSelection == null)
					return;

				// Ctrl+Down jumps to the last row inside the visible area, keeping the current
				// column. A page row instead searches right from that column on the target row,
				// without incrementing.
				if (ControlOn == true && MultiSelect == true)
				{
					int rowInVisibleArea = LastVisibleRowInVisibleArea();
					int column = CurrentSelection.CurrentColumnIndex;

					if (CurrentSelection is AFGridViewPageRow)
					{
						// there are currently only one visible columns "before" the page row
						IGridCellBase current = FindFirstValidCellRight(column, rowInVisibleArea, false);
						if (current != null)
							SelectCellBase(current, true);
					}
					else
					{
						SelectCellBase(column, rowInVisibleArea, true);
					}
				}
				else
				{
					// A selected group row is moved by MoveGroupRowDown. Any other selection moves
					// down within its column.
					if (!MoveGroupRowDown(CurrentSelection as AFGridViewGroupRow))
					{
						SelectFirstValidCellDown(CurrentSelection.CurrentColumnIndex, CurrentSelection.RowIndex);
					}
				}

				if (registeredRow >= 0 && CurrentSelection != null)
				{
					HighlightRows(registeredRow, CurrentSelection.RowIndex, true);
				}
			}
		}

		/// <summary>
		/// Current row 5 with highlighted rows 2 and 3 gives a minimum of 2 and a maximum of 5.
		/// With no highlighted rows, both values equal the current row. With no selection, both are
		/// -1.
		/// </summary>
		protected int FindMinimumHighlightedRowIndex(ref int maximumHighlightedIndex)
		{
			maximumHighlightedIndex = -1;

			if (CurrentSelection == null)
				return -1;

			maximumHighlightedIndex = CurrentSelection.RowIndex;

			if (mHighlightedRows.Count <= 0)
				return CurrentSelection.RowIndex;

			int minIndex = int.MaxValue;

			foreach (DictionaryEntry entry in mHighlightedRows)
			{
				AFGridViewRow row = entry.Key as AFGridViewRow;
				if (row.RowIndex < minIndex)
					minIndex = row.RowIndex;

				if (row.RowIndex > maximumHighlightedIndex)
					maximumHighlightedIndex = row.RowIndex;
			}

			return minIndex;
		}

		/// <summary>
		/// Gets the top most selectable row index.
		/// </summary>
		/// <param name="highlighted">if set to <see langword="true"/>, the top most selectable row is already highlighted.</param>
		/// <returns>The highest index of the selectable row.</returns>
		protected int TopMostSelectableRow(ref bool highlighted)
		{
			// Returns the first row that passes IsVisible; Selectable is not checked. The ref flag
			// reports whether that row is highlighted. The result is -1 when no row is visible.
			highlighted = false;
			int index = -1;

			int rowCount = RowCount;
			for (int i = 0; i < rowCount; i++)
			{
				AFGridViewRow row = Rows[i];
				if (IsVisible(row))
				{
					index = i;
					highlighted = row.Highlighted;
					break;
				}
			}

			return index;
		}

		/// <summary>
		/// Gets the bottom most selectable row index.
		/// </summary>
		/// <param name="highlighted">if set to <see langword="true"/>, the bottom most selectable row is already highlighted.</param>
		/// <returns>The lowest index of the selectable row.</returns>
		protected int BottomMostSelectableRow(ref bool highlighted)
		{
			// Mirrors TopMostSelectableRow from the bottom: it returns the last visible row, or -1
			// when none is visible, and reports whether that row is highlighted.
			highlighted = false;
			int index = -1;

			int rowCount = RowCount;
			for (int i = rowCount - 1; i >= 0; i--)
			{
				AFGridViewRow row = Rows[i];
				if (IsVisible(row))
				{
					index = i;
					highlighted = row.Highlighted;
					break;
				}
			}

			return index;
		}

		/// <summary>
		/// Returns 0 for a row at or above the top. The start is clamped to the last row. When no
		/// visible row lies above, the clamped start row itself is returned.
		/// </summary>
		protected int FindFirstVisibleRowUp(int currentRow)
		{
			if (currentRow <= 0)
				return 0;

			int rowCount = RowCount;
			if (currentRow >= rowCount)
				currentRow = rowCount - 1;

			AFGridViewRows rows = Rows;
			for (int i = currentRow - 1; i >= 0; i--)
			{
				AFGridViewRow row = rows[i];

				if (row != null && IsVisible(row))
					return i;
			}

			return currentRow;
		}

		/// <summary>
		/// A negative start becomes 0, and a start at or past the end returns the last index, which
		/// is -1 for an empty grid. When no visible row lies below, the start row itself is
		/// returned.
		/// </summary>
		protected int FindFirstVisibleRowDown(int currentRow)
		{
			if (currentRow < 0)
				currentRow = 0;

			int rowCount = RowCount;
			if (currentRow >= rowCount)
				return rowCount - 1;

			AFGridViewRows rows = Rows;
			for (int i = currentRow + 1; i < rowCount; i++)
			{
				AFGridViewRow row = rows[i];

				if (row != null && IsVisible(row))
					return i;
			}

			return currentRow;
		}

		/// <summary>
		/// moves up one cell
		/// </summary>
		protected void MoveCellUp()
		{
			// Mirrors the Shift-only branch of MoveCellDown, growing or shrinking the highlighted
			// range upward.
			if (Control.ModifierKeys == Keys.Shift && MultiSelect)
			{
				int maxHighlightedIndex = -1;
				int minHighlightedIndex = FindMinimumHighlightedRowIndex(ref maxHighlightedIndex);

				int currentIndex = CurrentRowIndex;

				bool firstHighlightedSelected = false;
				int topMostSelectableRow = TopMostSelectableRow(ref firstHighlightedSelected);

				// do nothing if first is selected already and all row between are highlighted
				if ((minHighlightedIndex == maxHighlightedIndex || currentIndex > minHighlightedIndex) &&
					 topMostSelectableRow == minHighlightedIndex && firstHighlightedSelected)
					return;

				ClearHighlightedRows();

				if (CurrentSelection == null)
					return;

				int currentRow = CurrentSelection.RowIndex;

				if (maxHighlightedIndex >= 0 && minHighlightedIndex >= 0)
				{
					int registeredVisibleRow = -1;
					// With the maximum below the current row, the bottom edge moves up to the
					// previous visible row. Otherwise the top edge moves up and the range grows
					// toward row 0.
					if (maxHighlightedIndex > currentRow)
					{
						minHighlightedIndex = currentRow;
						maxHighlightedIndex = FindFirstVisibleRowUp(maxHighlightedIndex);
						registeredVisibleRow = maxHighlightedIndex;
					}
					else
					{
						maxHighlightedIndex = currentRow;
						minHighlightedIndex = FindFirstVisibleRowUp(minHighlightedIndex);
						registeredVisibleRow = minHighlightedIndex;
					}

					// make sure the indexes are in the limit (1)
					if (minHighlightedIndex < 0)
						minHighlightedIndex = 0;

					// make sure the indexes are in the limit (2)
					if (maxHighlightedIndex < 0)
						maxHighlightedIndex = 0;

					bool bOneAtTime = !(RowCountGreaterThanScrollableArea(maxHighlightedIndex - minHighlightedIndex + 1));

					for (int i = minHighlightedIndex; i <= maxHighlightedIndex; i++)
					{
						AddHighlightedRow(i, bOneAtTime);
					}

					EnsureRowVisible(registeredVisibleRow);
				}
			}
			else
			{
				// On row 0, Up only clears highlights and leaves the selection in place.
				if (CurrentSelection != null && CurrentSelection.RowIndex <= 0)
				{
					// only change the highlighted state if we could not move up anymore
					// we are at the top of the "grid", but some cell could be visible only, so we need to clear the selection
					ClearHighlightedRows(true); 
					return;
				}

				int registeredRow = -1;
				if (ShiftOn && MultiSelect)
				{
					if (CurrentSelection != null)
					{
						registeredRow = CurrentSelection.RowIndex;
					}
				}

				ClearHighlightedRows();

				HighlightAll = false;

				if (CurrentSelection == null)
					SelectFirstValidCell();

				if (CurrentSelection == null)
					return;

				if (ControlOn == true && MultiSelect == true)
				{
					// Ctrl+Up jumps to the first row in the visible area, keeping the current
					// column.
					int rowInVisibleArea = FirstVisibleRow();
					int column = CurrentSelection.CurrentColumnIndex;

					if (CurrentSelection is AFGridViewPageRow)
					{
						// there are currently only one visible columns "before" the page row
						IGridCellBase current = FindFirstValidCellRight(column, rowInVisibleArea, false);
						if (current != null)
							SelectCellBase(current, true);
					}
					else
					{
						SelectCellBase(column, rowInVisibleArea, true);
					}
				}
				else
				{
					if (!MoveGroupRowUp(CurrentSelection as AFGridViewGroupRow))
					{
						SelectFirstValidCellUp(CurrentSelection.CurrentColumnIndex, CurrentSelection.RowIndex);
					}
				}

				if (registeredRow >= 0 && CurrentSelection != null)
				{
					HighlightRows(registeredRow, CurrentSelection.RowIndex, true);
				}
			}
		}

		protected void MoveCellLeft()
		{
			// Nothing happens when the selection is already the first selectable cell of the grid.
			if (AFGridViewCellBase.CellsEqual(CurrentSelection, FindFirstCell()))
				return;

			if (!ShiftOn || !MultiSelect)
				ClearHighlightedRows();

			HighlightAll = false;

			if (CurrentSelection == null)
				SelectFirstValidCell();

			if (CurrentSelection == null)
				return;

			bool groupRow = CurrentSelection is AFGridViewGroupRow;
			int column = CurrentSelection.ColumnIndex;
			if (groupRow)
			{
				// Starting a group row at column 0 makes the decrement go to -1. The search
				// therefore wraps to the last column of the row above.
				column = 0;
			}

			if (!ControlOn || !MultiSelect)
			{
				SelectFirstValidCellLeft(column, CurrentSelection.RowIndex, true);
			}
			else
			{
				// Ctrl+Left searches forward from column 0 of the same row, landing on its first
				// selectable cell. If that row has none, the search wraps to later rows.
				SelectFirstValidCellRight(-1, CurrentSelection.RowIndex);
			}
		}

		protected void MoveCellRight()
		{
			// cell is the last one, no need for action
			if (AFGridViewCellBase.CellsEqual(CurrentSelection, FindLastCell()))
				return;

			if (!ShiftOn || !MultiSelect)
				ClearHighlightedRows();

			HighlightAll = false;

			if (CurrentSelection == null)
				SelectFirstValidCell();

			if (CurrentSelection == null)
				return;

			bool groupRow = CurrentSelection is AFGridViewGroupRow;
			int column = CurrentSelection.ColumnIndex;
			if (groupRow)
			{
				// A group row uses ColumnCount, which is clamped to the last column and then
				// incremented past the end. The search therefore wraps to column 0 of the next
				// row.
				column = ColumnCount;
			}
			if (!ControlOn || !MultiSelect)
			{
				SelectFirstValidCellRight(column, CurrentSelection.RowIndex);
			}
			else
			{
				// Ctrl+Right searches leftward from the row's last column, landing on the last
				// selectable cell of the row.
				SelectFirstValidCellLeft(ColumnCount, CurrentSelection.RowIndex, false);
			}
		}

		protected IGridCellBase FindFirstCell()
		{
			// With -1 and the increment, the search starts at (0, 0).
			return FindFirstValidCellRight(-1, 0, true);
		}

		protected IGridCellBase FindLastCell()
		{
			// Searches backward from the last row. The column is passed unclamped and without
			// decrement.
			return FindFirstValidCellLeft(ColumnCount, RowCount - 1, false);
		}

		protected void MoveCellHome()
		{
			MoveCellHome(false);
		}

		protected bool IsPageKey(string activeLink)
		{
			// Page links are considered only when exactly one row is highlighted and a selection
			// exists.
			if (HighlightedCount != 1 || CurrentSelection == null)
				return false;

			AFGridViewPageRow currentPageRow = CurrentSelection as AFGridViewPageRow;

			AFGridViewPageRow paging = null;
			bool home = false;
			bool end = false;

			bool previous = false;
			bool next = false;

			// Because of short-circuit evaluation, end is assigned only when home is false. Alt
			// uses the selected page row, or FindPageRow for the current row. Without Alt, the key
			// acts only on a selected page row at the first or last row: Home for an initial page
			// row, End for any other.
			if ((home = string.Equals(AFGridViewPageRow.Home, activeLink, StringComparison.CurrentCultureIgnoreCase)) ||
				 (end = String.Equals(AFGridViewPageRow.End, activeLink, StringComparison.CurrentCultureIgnoreCase)))
			{
				if (AltOn)
				{
					paging = currentPageRow != null ? currentPageRow : FindPageRow(CurrentSelection.RowIndex);
				}
				else if (IsFirstOrLastRow(currentPageRow))
				{
					if ((currentPageRow.InitialPageRow && home) || (!currentPageRow.InitialPageRow && end))
					{
						paging = currentPageRow;
					}
				}
			}
			else if ((previous = string.Equals(AFGridViewPageRow.Previous, activeLink, StringComparison.CurrentCultureIgnoreCase)) ||
						(next = string.Equals(AFGridViewPageRow.Next, activeLink, StringComparison.CurrentCultureIgnoreCase)))
			{
				// Ctrl without Shift-multi-select uses the page row for Previous or Next. Failing
				// that, a selected first or last page row takes Previous if it is the initial one,
				// or Next otherwise.
				if ((!ShiftOn || !MultiSelect) && ControlOn)
				{
					paging = currentPageRow != null ? currentPageRow : FindPageRow(CurrentSelection.RowIndex);
				}

				if (paging == null)
				{
					// there is no valid "next" or "previous" link, but we are at the "last" page
					if (IsFirstOrLastRow(currentPageRow))
					{
						if ((currentPageRow.InitialPageRow && previous) || (!currentPageRow.InitialPageRow && next))
						{
							paging = currentPageRow;
						}
					}
				}
			}
			else if (String.Equals(AFGridViewPageRow.PagingDialog, activeLink, StringComparison.CurrentCultureIgnoreCase))
			{
				// Ctrl opens the paging dialog for the current row's page row. Without Ctrl, only
				// a selected page row opens it.
				if (ControlOn)
				{
					paging = currentPageRow != null ? currentPageRow : FindPageRow(CurrentSelection.RowIndex);
				}
				else
				{
					if (currentPageRow != null)
						paging = currentPageRow;
				}
			}

			// A matched page row receives the link through ShowPage, and true tells the caller the
			// key was consumed.
			if (paging != null)
				ShowPage(paging, activeLink);

			return paging != null;
		}

		#endregion

		#region Paging Helpers

		/// <summary>
		/// Moves the cell home
		/// </summary>
		/// <param name="bForceToTopLeft"></param>
		protected void MoveCellHome(bool bForceToTopLeft)
		{
			// A Home key consumed by a page row ends the move here.
			if (IsPageKey(AFGridViewPageRow.Home))
				return;

			int firstSelectableRowIndex = FindFirstSelectableRowIndex(CurrentSelection != null ? CurrentSelection.ColumnIndex : -1, false);

			// Being already on the first selectable row ends the move here, before any Ctrl or
			// Shift handling.
			if (CurrentRowIndex == firstSelectableRowIndex)
				return;

			if (ControlOn == true && AFGridViewCellBase.CellsEqual(CurrentSelection, FindFirstCell()))
				return;

			// Shift with multi-select highlights from the first selectable row to the current row.
			// This is skipped when every row in that span is already highlighted.
			if (ShiftOn && MultiSelect && CurrentSelection != null)
			{
				if (AllRowsHighlighted(firstSelectableRowIndex, CurrentSelection.RowIndex))
					return;

				ClearHighlightedRows();
				HighlightRows(firstSelectableRowIndex, CurrentSelection.RowIndex, true);
				EnsureRowVisible(firstSelectableRowIndex);
				return;
			}

			if (Control.ModifierKeys != Keys.Shift || !MultiSelect)
				ClearHighlightedRows();

			// Plain Home keeps the current column on the first selectable row. Ctrl, or
			// bForceToTopLeft, searches from column 0 of that row instead.
			if (!bForceToTopLeft && (!ControlOn || !MultiSelect))
			{
				if (CurrentSelection != null)
				{
					SelectCellBase(CurrentSelection.ColumnIndex, firstSelectableRowIndex, true);
				}
				else
				{
					SelectFirstValidCellRight(-1, firstSelectableRowIndex);
				}
			}
			else
			{
				SelectFirstValidCellRight(-1, firstSelectableRowIndex);
			}
		}

		/// <summary>
		/// Moves the cell end
		/// </summary>
		protected void MoveCellEnd()
		{
			// An End key consumed by a page row ends the move here.
			if (IsPageKey(AFGridViewPageRow.End))
				return;

			int end;

			int lastSelectableRowIndex = FindLastSelectableRowIndex(CurrentSelection != null ? CurrentSelection.ColumnIndex : -1, false);

			if (CurrentRowIndex == lastSelectableRowIndex)
				return;

			if (ControlOn == true && AFGridViewCellBase.CellsEqual(CurrentSelection, FindLastCell()))
				return;

			// Shift with multi-select highlights from the current row down to the last selectable
			// row, unless all of those rows are already highlighted.
			if (ShiftOn && MultiSelect && CurrentSelection != null)
			{
				if (AllRowsHighlighted(CurrentSelection.RowIndex, lastSelectableRowIndex))
					return;

				ClearHighlightedRows();
				HighlightRows(CurrentSelection.RowIndex, lastSelectableRowIndex, true);
				EnsureRowVisible(lastSelectableRowIndex);
				return;
			}

			if (Control.ModifierKeys != Keys.Shift || !MultiSelect)
				ClearHighlightedRows();

			if (!ControlOn || !MultiSelect)
			{
				if (CurrentSelection != null)
				{
					// Column 0 and negative columns, such as those of group rows, fall back to the
					// remembered CurrentColumnIndex. The search then starts at that column on the
					// last row without incrementing.
					if (CurrentSelection.ColumnIndex > 0)
					{
						end = CurrentSelection.ColumnIndex;
					}
					else
					{
						end = CurrentSelection.CurrentColumnIndex;
					}

					SelectFirstValidCellRight(end, lastSelectableRowIndex, false);
				}
				else
				{
					SelectFirstValidCellLeft(ColumnCount, lastSelectableRowIndex, false);
				}
			}
			else
			{
				// Ctrl+End lands on the last selectable cell by searching leftward from the right
				// edge of the last selectable row.
				SelectFirstValidCellLeft(ColumnCount, lastSelectableRowIndex, false);
			}
		}

		/// <summary>
		/// Are all rows in the specified range highlighted.
		/// </summary>
		/// <param name="firstRowIndex">Index of first row.</param>
		/// <param name="lastRowIndex">Index of last row.</param>
		/// <returns></returns>
		protected bool AllRowsHighlighted(int firstRowIndex, int lastRowIndex)
		{
			// The order of the endpoints does not matter, and both are clamped. Null rows do not
			// count against the result.
			NormalizeRowIndexes(ref firstRowIndex, ref lastRowIndex);

			AFGridViewRows rows = Rows;
			for (int i = firstRowIndex; i <= lastRowIndex; i++)
			{
				AFGridViewRow row = rows[i];
				if (row != null && !row.Highlighted)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Normalizes the row indexes.
		/// </summary>
		/// <param name="smallerRowIndex">Index of the smaller row.</param>
		/// <param name="largerRowIndex">Index of the larger row.</param>
		protected void NormalizeRowIndexes(ref int smallerRowIndex, ref int largerRowIndex)
		{
			// For example, (9, 2) in a 5-row grid is swapped to (2, 9) and then clamped to (2, 4).
			if (smallerRowIndex > largerRowIndex)
			{
				int tmp = smallerRowIndex;
				smallerRowIndex = largerRowIndex;
				largerRowIndex = tmp;
			}

			smallerRowIndex = NormalizeRowIndex(smallerRowIndex);
			largerRowIndex = NormalizeRowIndex(largerRowIndex);
		}

		/// <summary>
		/// Normalizes the column index.
		/// </summary>
		/// <param name="columnIndex">Index of the column.</param>
		/// <returns></returns>
		protected int NormalizeColumnIndex(int columnIndex)
		{
			// Clamps to the range 0 to ColumnCount - 1. With no columns, any non-negative input
			// becomes -1.
			int maxColumnIndex = ColumnCount - 1;
			if (columnIndex < 0)
			{
				columnIndex = 0;
			}
			else if (columnIndex > maxColumnIndex)
			{
				columnIndex = maxColumnIndex;
			}

			return columnIndex;
		}

		/// <summary>
		/// Normalizes the row index.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <returns></returns>
		protected int NormalizeRowIndex(int rowIndex)
		{
			// Clamps to the range 0 to RowCount - 1. With no rows, any non-negative input becomes
			// -1.
			int maxRowIndex = RowCount - 1;
			if (rowIndex < 0)
			{
				rowIndex = 0;
			}
			else if (rowIndex > maxRowIndex)
			{
				rowIndex = maxRowIndex;
			}

			return rowIndex;
		}

		/// <summary>
		/// Pages up
		/// </summary>
		protected void PageUp()
		{
			// A Previous link consumed by a page row ends the move. With Shift and multi-select,
			// paging starts from the first visible row instead of the current row.
			if (IsPageKey(AFGridViewPageRow.Previous))
				return;

			bool bHighlight = ShiftOn && MultiSelect;
			int startRow = CurrentRowIndex;
			if (bHighlight)
				startRow = FindFirstVisibleRowIndex(true);

			startRow = FindStartOfPreviousPage(startRow);

			// A negative result from FindStartOfPreviousPage means there is no earlier page, and
			// nothing changes.
			if (startRow >= 0)
			{
				ClearHighlightedRows(bHighlight);

				if (!bHighlight)
				{
					int columnIndex = CurrentColumnIndex;

					// With no usable column, for example no selection or a group row, one is
					// derived from FindFirstCell. For a page row, the search runs from column 0 of
					// the target row. A group row found with a negative column is selected by row.
					if (columnIndex < 0)
					{
						IGridCellBase cell = null;
						if (!(CurrentSelection is AFGridViewPageRow))
							cell = FindFirstCell();
						else
							cell = FindFirstValidCellRight(columnIndex, startRow, false);

						if (cell != null)
						{
							columnIndex = cell.ColumnIndex;
							if (columnIndex < 0)
							{
								AFGridViewRow row = cell as AFGridViewRow;
								if (row != null && row.IsGroupRow)
								{
									SelectCellBase(columnIndex, startRow, true);
									EnsureRowVisible(startRow);
								}
							}
						}
					}

					if (columnIndex >= 0)
					{
						SelectCellBase(columnIndex, startRow, true);
						EnsureRowVisible(startRow);
					}
				}
				else
				{
					// In highlight mode, rows from the current row to the new page start are
					// highlighted, and the selection is not moved.
					HighlightRows(CurrentRowIndex, startRow, true);
				}
			}
		}

		/// <summary>
		/// Pages down
		/// </summary>
		protected void PageDown()
		{
			// A Next link consumed by a page row ends the move. With Shift and multi-select,
			// paging starts from the last visible row.
			if (IsPageKey(AFGridViewPageRow.Next))
				return;

			bool bHighlight = ShiftOn && MultiSelect;
			int startRow = CurrentRowIndex;
			if (bHighlight)
				startRow = FindLastVisibleRowIndex(true);

			startRow = FindStartOfNextPage(startRow);

			if (startRow >= 0)
			{
				ClearHighlightedRows(bHighlight);

				if (!bHighlight)
				{
					int columnIndex = CurrentColumnIndex;

					// Derives the column the same way as PageUp when the current column is
					// negative.
					if (columnIndex < 0)
					{
						IGridCellBase cell = null;
						if (!(CurrentSelection is AFGridViewPageRow))
							cell = FindFirstCell();
						else
							cell = FindFirstValidCellRight(columnIndex, startRow, false);

						if (cell != null)
						{
							columnIndex = cell.ColumnIndex;
							if (columnIndex < 0)
							{
								AFGridViewRow row = cell as AFGridViewRow;
								if (row != null && row.IsGroupRow)
								{
									SelectCellBase(columnIndex, startRow, true);
									EnsureRowVisible(startRow);
								}
							}
						}
					}

					if (columnIndex >= 0)
					{
						SelectCellBase(columnIndex, startRow, true);
						EnsureRowVisible(startRow);
					}
				}
				else
				{
					// In highlight mode, the span from the current row to the start of the next
					// page is highlighted, and the selection stays where it is.
					HighlightRows(CurrentRowIndex, startRow, true);
				}
			}
		}

		#endregion

		protected bool CellControlWasPresent
		{
			get { return mCellControlWasPresent; }
			set { mCellControlWasPresent = value; }
		}
	}
}
