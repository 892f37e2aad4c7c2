using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Layout;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using ErrorStrings = OSIsoft.AF.UI.Properties.Resources;
using CA = System.Diagnostics.CodeAnalysis;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// A base for grid views.
	/// </summary>
	public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
	{
		#region GridViewBase

		//*****************************************************
		//* Grid View Base control interface
		//*****************************************************
		#region GridViewBase implementation

		/// <summary>
		/// Checks to see if the GroupRowStyle should be serialized. Used by the .NET serializer
		/// </summary>
		public bool ShouldSerializeGroupRowStyle()
		{
			// Serialized only when the style object differs by reference from the default
			// instance; an equal but separate copy still counts as changed.
			return !ReferenceEquals(mDataGridViewGroupRowStyle, mDefaultDataGridViewGroupRowStyle);
		}


		[AmbientValue(typeof(DataGridViewCellStyle), "{ BackColor=Color [Highlight], ForeColor=Color [WindowText], SelectionBackColor=Color [Control], SelectionForeColor=Color [ControlText], Font=[Font: Name=Microsoft Sans Serif, Size=8.25, Units=3, GdiCharSet=0, GdiVerticalFont=False], WrapMode=False, Alignment=MiddleLeft }")]
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Gets or sets the grid's page row style.")]
		public DataGridViewCellStyle PageRowStyle
		{
			get => mDataGridViewPageRowStyle;
			set
			{
				mDataGridViewPageRowStyle = value;
				// Setting a new style flags that row heights may need recomputing for a different
				// font.
				CheckTheHeightFontChange = true;
			}
		}

		
		/// <summary>
		/// Resets the grid's page row style to the default.
		/// </summary>
		public void ResetPageRowStyle()
		{
			mDataGridViewPageRowStyle = mDefaultDataGridViewPageRowStyle;
		}

		/// <summary>
		/// Checks to see if the PageRowStyle should be serialized. Used by the .NET serializer
		/// </summary>
		public bool ShouldSerializePageRowStyle()
		{
			// Reference comparison, so assigning a copy of the default still marks the property
			// for serialization; ResetPageRowStyle restores the shared default instance.
			return !ReferenceEquals(mDataGridViewPageRowStyle, mDefaultDataGridViewPageRowStyle);
		}

		[AmbientValue(typeof(DataGridViewCellStyle), "BackColor=Color [Window], ForeColor=Color [WindowText], SelectionBackColor=Color [Highlight], SelectionForeColor=Color [HighlightText], Font=[Font: Name=Microsoft Sans Serif, Size=8.25, Units=3, GdiCharSet=0, GdiVerticalFont=False], WrapMode=False, Alignment=MiddleLeft")]
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Gets or sets the grid's current cell style.")]
		public DataGridViewCellStyle CellStyle
		{
			get => mDataGridViewCellStyle;
			set
			{
				mDataGridViewCellStyle = value;
				// Setting a new style flags that row heights may need recomputing for a different
				// font.
				CheckTheHeightFontChange = true;
			}
		}


		/// <summary>
		/// Resets the grid's cell style to the default.
		/// </summary>
		public void ResetCellStyle()
		{
			mDataGridViewCellStyle = mDefaultDataGridViewCellStyle;
		}

		/// <summary>
		/// Checks to see if the CellStyle should be serialized. Used by the .NET serializer
		/// </summary>
		public bool ShouldSerializeCellStyle()
		{
			// Reference comparison against the default instance, matching ResetCellStyle which
			// assigns that same instance back.
			return !ReferenceEquals(mDataGridViewCellStyle, mDefaultDataGridViewCellStyle);
		}


		[DefaultValue(typeof(Color), "DarkGray")]
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Gets or sets the grid's grid line color.")]
		public Color GridLineColor
		{
			get => mGridLineColor;
			set => mGridLineColor = value;
		}

		[DefaultValue(true)]
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Gets or sets the grid's grid line color.")]
		public bool ShowAllColumns
		{
			get => mbShowAllColumns;
			set
			{
				mbShowAllColumns = value;
				// The setter applies the change to the columns right away, not just on the next
				// repaint.
				ShowColumns(mbShowAllColumns);
			}
		}

		protected int InitialSortIndex
		{
			get => mInitialSortIndex;
			set => mInitialSortIndex = value;
		}

		/// <summary>
		/// Returns null when there is no image list or the index is out of range. Images are cached
		/// in GridImages by index after the first lookup, and each call returns a resized image
		/// from AFOperations.ResizeImage rather than the cached one.
		/// </summary>
		public Image GetGridImage(int index)
		{
			if (imageList == null)
			{
				return null;
			}

			// The cache is checked before the range check, so an index cached earlier is still
			// served after the image list shrinks.
			if (GridImages.Contains(index))
			{
				return AFOperations.ResizeImage(GridImages[index] as Image, 0, 0, false);
			}
			if (index < 0 || index >= imageList.Images.Count)
			{
				return null;
			}

			Image image = imageList.Images[index];
			GridImages[index] = image;
			return AFOperations.ResizeImage(image, 0, 0, false);
		}

		public AFGridViewColumns Columns => mColumns;

		/// <summary>
		/// Retrieve the list of top level rows. If grouping is not set, then this
		/// is simply the list rows or page rows on page.
		/// </summary>
		protected AFGridViewRows GetTopLevelRows()
		{
			// Only rows without a parent are returned. With grouping on, a parentless group row
			// and a parentless ordinary row both qualify, so the two branches pick the same rows.
			// Null entries are skipped.
			AFGridViewRows rows = new AFGridViewRows();
			int count = RowCount;
			AFGridViewRows theRows = Rows;
			for (int rowIndex = 0; rowIndex < count; rowIndex++)
			{
				AFGridViewRow row = theRows[rowIndex];
				if (row == null)
				{
					continue;
				}
				if (GroupingIsSet && row.IsGroupRow && row.IsParentNull())
				{
					rows.Add(row);
				}
				else if (row.IsParentNull())
				{
					rows.Add(row);
				}
			}

			return rows;
		}

		protected void ClearSortColumn()
		{
			for (int index = 0; index < ColumnCount; index++)
			{
				Columns[index].CurrentSortColumn = false;
			}
		}

		protected AFGridViewColumn FindSortColumn()
		{
			AFGridViewColumn sortColumn = null;
			for (int index = 0; index < ColumnCount; index++)
			{
				if (Columns[index].CurrentSortColumn)
				{
					sortColumn = Columns[index];
					break;
				}
			}

			return sortColumn;
		}

		/// <summary>
		/// Does nothing when the column ID has no name, the name matches no column, or the column
		/// is null. Only after those checks are the other columns' sort flags cleared, so a failed
		/// lookup keeps the previous sort column.
		/// </summary>
		private void SetSortColumn(GridViewColumnNameIDs columnID, SortOrder sortOrder = SortOrder.Ascending)
		{
			if (Columns == null)
			{
				return;
			}

			string columnName = FindColumnString(columnID);

			if (string.IsNullOrEmpty(columnName))
			{
				return;
			}

			int columnIndex = Columns.FindColumnIndex(columnName);
			if (!ValidColumn(columnIndex))
			{
				return;
			}

			AFGridViewColumn column = Columns[columnIndex];

			if (column == null)
			{
				return;
			}

			ClearSortColumn();

			column.CurrentSortColumn = true;
			column.SortOrder = sortOrder;
		}

		protected bool RequiresFullInvalidate()
		{
			// Both highlight indexes being non-negative is the signal that the whole grid must be
			// repainted.
			return (mHighlightedColumn >= 0 && mHighlightedRow >= 0);
		}

		protected void ForceInvalidateOnNextSelection()
		{
			// Setting both indexes to 0 makes RequiresFullInvalidate return true, so the next
			// selection repaints everything.
			mHighlightedRow = 0;
			mHighlightedColumn = 0;
		}

		/// <summary>
		/// This method wraps a call to SortColumn in a delegate so that it can be called
		/// during Automation smoke tests.  This method will check to ensure that the smoke test
		/// is currently running.  Invoking on a random thread with a 0 millisecond timeout can
		/// cause menus to be slow and difficult to operate after the smoke test is complete.  This 
		/// method returns if no smoketest is currently running.  It is important for this
		/// method to return since thread that smoke tests execute on do not have message loops.
		/// Although the SmokeTest works without this invoke, it is not correct.  The updating
		/// must be done on the UI thread.
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <returns></returns>
		[CA.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Protecting against Invoke exceptions.")]
		internal void AutomationSortColumn(int columnIndex)
		{
			try
			{
				// Invoke needs a window handle; without one there is no UI thread to marshal to,
				// so the call returns.
				if (!IsHandleCreated)
				return;
				// The sort runs on the UI thread, and the caller waits for it to finish.
				// Exceptions from Invoke, such as the handle being destroyed meanwhile, are
				// swallowed.
				Invoke((MethodInvoker) delegate { SortColumn(columnIndex); });
			}
			catch (Exception) { }
		}

		protected void SortColumn(int columnIndex)
		{
			// SortOrder.None tells the full overload to reverse the column's current order, which
			// is what a header click toggle needs.
			SortColumn(columnIndex, SortOrder.None);
		}

		/// <summary>
		/// This method denotes whether we should use the Fast System Numeric Sort for the current
		/// items.  The sort value must necessarily be a valid number in order to use the fast numeric sort.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public bool UseNumericSort => DisplayAttributeValues ||
			(CollectionIdentity >= AFIdentity.AttributeList && CollectionIdentity <= AFIdentity.Attributes) ||
			AFIdentity.AttributeTemplates == CollectionIdentity ||
			AFIdentity.Ports == CollectionIdentity;


		/// <summary>
		/// A valid column uses the numeric comparison only when it holds element attribute values.
		/// </summary>
		private bool UseTheNumericSort(int columnIndex)
		{
			if (!ValidColumn(columnIndex))
				return false;
			if (IsElementAttributeValueColumn(columnIndex))
				return true;
			return false;
		}


		protected void SortColumn(int columnIndex, SortOrder sortOrder)
		{
			bool rebuiltRows = false;
			SortColumn(columnIndex, sortOrder, out rebuiltRows);
		}

		protected void SortColumn(int columnIndex, SortOrder sortOrder, out bool rebuiltRows)
		{
			SortColumn(columnIndex, sortOrder, out rebuiltRows, true);
		}

		/// <summary>
		/// Sort the column at the given index.
		/// </summary>
		/// <param name="columnIndex">Column index of the column to sort.</param>
		/// <param name="sortOrder">Sort order to use.</param>
		/// <param name="ensureSortColumnVisible">Set to false to have the column not scroll to become visible.</param>
		private void SortColumn(int columnIndex, SortOrder sortOrder, out bool rebuiltRows, bool ensureSortColumnVisible)
		{
			// Returns early, with rebuiltRows false, for paged collections, when Sorted is off,
			// and for an out-of-range column.
			rebuiltRows = false;
			if (Rows == null)
				return;
			if (AFHelper.PagedCollection(AFList))
				return;

			// Allow derived classes to prevent sorting
			if (!Sorted)
				return;

			// If no valid columns, then we're done
			if (columnIndex < 0 || columnIndex >= ColumnCount)
				return;

			// We cannot use the numeric sort if the attribute is displayed with its name because the selected column is always the value column
			if (DisplayAttributeValues || ElementAttributeValuesExist())
			{
				// Attribute values are rebuilt before sorting, and cells are regenerated for rows
				// that take their sort value from the row, so the sort compares current values. A
				// failure on one row is ignored so the others still get refreshed.
				if (IsElementAttributeValueColumn(columnIndex))
				{
					RebuildAttributeValues(0, true);
					foreach (AFGridViewRow row in Rows)
					{
						try
						{
							if (row != null && row.GetSortValueFromRow)
							{
								AddRowCells(row);
							}
						}
						catch (Exception) { }
					}
				}
			}

			try
			{
				// The cursor is reset in the finally block even if sorting throws.
				SetToWaitCursor();
				// Only one column may carry the CurrentSortColumn flag, so all flags are cleared
				// before setting this one.
				ClearSortColumn();

				AFGridViewColumn column = Columns[columnIndex];

				if (column != null)
				{
					column.CurrentSortColumn = true;

					if (sortOrder == SortOrder.None)
						column.ReverseSortOrder();
					else
						column.SortOrder = sortOrder;

					AFGridViewRows rootRows = GetTopLevelRows();

					// The numeric comparison is used if either the collection type or this
					// particular column calls for it.
					bool useNumericSort = UseNumericSort || UseTheNumericSort(columnIndex);

					// Without grouping the top-level rows are sorted here. With grouping they are
					// group rows, and only their children are sorted below.
					if (!GroupingIsSet)
					{
						rootRows.UseNumericSort = useNumericSort;
						// Ties are broken by SecondarySortColumn when it is set (>= 0), and by
						// InitialSortIndex otherwise.
						rootRows.Sort(columnIndex, column.SortOrder, (SecondarySortColumn >= 0) ? SecondarySortColumn : InitialSortIndex);
						AutomationStructureReorderedChange = true;
					}

					// Sort the children of each top level row.  The children are made up of
					// GroupRows and other rows (i.e. EventFrames).
					for (int ndx = rootRows.Count, i = 0; i < ndx; i++)
					{
						AFGridViewRow row = rootRows[i];

						if (row == null)
							continue;
						
						row.UseNumericSort = useNumericSort;
						
						row.SortColumn(
							columnIndex,
							column.SortOrder,
							(SecondarySortColumn >= 0) ? SecondarySortColumn : InitialSortIndex);
					}
					// After sorting, the flat row list is rebuilt so each parent is again followed
					// by its children.
					rebuiltRows = RebuiltRows(rootRows);
				}

				// Move the newly sorted column into view.
				if (ensureSortColumnVisible)
					EnsureColumnVisible(columnIndex);

				// Move the current selection back into view.
				if (DoInitialSort && (CurrentSelection != null))
					EnsureCurrentSelectionVisible();

				// Forces a full repaint on the next selection, because every row may have moved.
				ForceInvalidateOnNextSelection();
				MyInvalidate(); // Repaint.
			}
			finally
			{
				ResetToDefaultCursor(); // Reset mouse cursor.
			}
		}

		/// <summary>
		/// Sort the group rows.
		/// </summary>
		private void RebuildGroupRows(bool sort)
		{
			// For now, don't ever use filtered rows
			if (FilterRows != null || AddingFilterRowsBack)
			{
				return;
			}

			// Get the current rows
			AFGridViewRows rows = Rows;
			if (rows == null || rows.Count <= 0)
			{
				return;
			}

			// Only bother if we have group rows as top level rows
			if (!rows[0].IsGroupRow)
			{
				return;
			}

			AFGridViewRows groups = new AFGridViewRows();
			foreach (AFGridViewRow row in rows)
			{
				if (row.IsGroupRow)
				{
					groups.Add(row);
				}
			}

			if (groups.Count > 0)
			{
				// Sort the group rows
				if (sort)
					groups.Sort(new GroupRowSorter(false, true));
				RebuildRows(groups);
			}
		}

		/// <summary>
		/// Sort the group rows.
		/// </summary>
		protected void SortGroupRows()
		{
			RebuildGroupRows(true);
		}

		/// <summary>
		/// Rebuild the rows from the top level rows.
		/// </summary>
		protected void RebuildTopLevelRows()
		{
			// For now, don't ever use filtered rows
			if (FilterRows != null || AddingFilterRowsBack)
			{
				return;
			}

			AFGridViewRows topLevelRows = GetTopLevelRows();
			RebuildRows(topLevelRows);
		}

		/// <summary>
		/// @see RebuiltRows
		/// </summary>
		protected void RebuildRows(AFGridViewRows rows)
		{
			RebuiltRows(rows);
		}

		/// <summary>
		/// Recreate the indexed lists of grid rows.
		/// 
		/// After sorting we have a new set of rows, but the rows need sub-rows added
		/// 
		/// Example: Some EventFrame rows may have EventFrames as children.
		/// 
		/// We take in the top-level rows (columns collapsed - No children) and rebuild
		/// the entire row list from those top level rows.
		/// </summary>
		protected bool RebuiltRows(AFGridViewRows rows)
		{
			// The set keeps a row reachable from more than one parent from appearing twice. Rows
			// with children add themselves and their descendants through row.RebuildRows.
			HashSet<AFGridViewRow> addedRows = new HashSet<AFGridViewRow>();
			AFGridViewRows finalRows = new AFGridViewRows();
			for (int ndx = rows.Count, i = 0; i < ndx; i++)
			{
				AFGridViewRow row = rows[i];
				if (row != null && !addedRows.Contains(row))
				{
					addedRows.Add(row);
					finalRows.Add(row);

					row.RebuildRows(ref finalRows, ref addedRows);
				}
			}

			// The rebuilt list replaces whichever list Rows currently reads from: filtered,
			// grouped or plain.
			if (FilterRows != null)
			{
				FilterRows = finalRows;
			}
			else if (GroupingIsSet)
			{
				mGroupRows = finalRows;
			}
			else
			{
				mRows = finalRows;
			}

			// Row indexes must be renumbered to match the new positions before any index-based
			// lookup.
			SetRowIndexes();

			// Tells UI Automation clients the tree structure changed.
			AutomationStructureInvalidatedChange = true;

			return true;
		}

		protected AFGridViewRows NonFilterRows => NonFilterGroupingIsSet ? mGroupRows : mRows;

		/// <summary>
		/// Filtered rows, when present, take priority over the grouped or plain list.
		/// </summary>
		protected AFGridViewRows Rows => FilterRows ?? NonFilterRows;

		/// <summary>
		/// Attempt to locate the index of the quality column.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public int QualityColumnIndex
		{
			get
			{
				// Resolved lazily once a handle exists, then cached. A negative result is looked
				// up again on the next access.
				if (IsHandleCreated && mQualityColumnIndex < 0)
					mQualityColumnIndex = Columns.FindColumnIndex(FindColumnString(GridViewColumnNameIDs.Quality));
				return mQualityColumnIndex;
			}
		}

		//*****************************************************
		//!ToString
		//*****************************************************
		//! Description: Get the text value of the specified cell including plain
		//!				text for embedded data types.
		//! Parameters:
		//!		columnIndex - index to the column to return
		//!		rowIndex - index to the row to return
		//! Returns:  String - return value from column and row
		//*****************************************************
		public string GetCellToString(int columnIndex, int rowIndex)
		{
			// An invalid column index is treated as the row header and returns the row's text.
			if (!ValidRow(rowIndex))
			{
				return string.Empty;
			}

			string cellString = string.Empty;

			if (ValidColumn(columnIndex))
			{
				// Cell value
				IGridCellBase cellBase = GetCellBase(columnIndex, rowIndex);
				if (cellBase != null)
				{
					cellString = cellBase.ToString();
				}
			}
			else
			{
				// Row header
				AFGridViewRow row = Rows[rowIndex];
				if (row != null)
				{
					cellString = row.ToString();
				}
			}

			return cellString;
		}


		/// <summary>
		/// Determines if we are in trait view.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		internal AFGridViewRows TraitRows => (DisplayingTraits) ? Rows : (AFGridViewRows) null;

		/// <summary>
		/// Gets the number of rows in the grid.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public int RowCount => Rows.Count;

		/// <summary>
		/// Gets the number of columns in the grid.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public int ColumnCount => Columns.Count;

		/// <summary>
		/// Get or set the current cell in view.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public Point CurrentCell
		{
			get
			{
				Point currentCell = new Point();
				currentCell.X = -1;
				currentCell.Y = -1;
				if (CurrentSelection != null)
				{
					currentCell.X = CurrentSelection.ColumnIndex;
					currentCell.Y = CurrentSelection.RowIndex;
				}

				return currentCell;
			}
			set
			{
				// If the requested cell cannot be selected, the nearest selectable cell to its
				// right is used instead. An out-of-range row is reported before an out-of-range
				// column.
				if (ValidRow(value.Y) && ValidColumn(value.X))
				{
					IGridCellBase cellBase = GetCellBase(value.X, value.Y);
					if (!CellBaseSelectable(cellBase))
					{
						cellBase = FindFirstValidCellRight(value.X, value.Y, (value.X < 0));
					}

					if (cellBase != null)
					{
						DoHighlightAll(false);
						SelectCellBase(cellBase, true);
					}
				}
				else
				{
					if (!ValidRow(value.Y))
						throw new InvalidOperationException(ErrorStrings.ERR_InvalidGridRowIndex);
					throw new InvalidOperationException(ErrorStrings.ERR_InvalidGridColumnIndex);
				}
			}
		}

		/// <summary>
		/// Returns the Bounds of an arbitrary cell specified by row/column indices
		/// </summary>
		/// <param name="row">Row index for the cell</param>
		/// <param name="column">Column index for the cell</param>
		/// <returns>Returns the Bounds of an arbitrary cell specified by row/column indices - Rectangle.Empty if not found </returns>
		public Rectangle GetCellBounds(int row, int column)
		{
			// Stays empty for invalid indexes or hidden cells.
			Rectangle cellBounds = new Rectangle(0, 0, 0, 0);
			if (ValidRow(row) && ValidColumn(column))
			{
				IGridCellBase cellBase = GetCellBase(column, row);
				if (cellBase != null && cellBase.Visible)
				{
					cellBounds = cellBase.Bounds;
				}
			}
			return cellBounds;
		}


		/// <summary>
		/// Is this a group row.
		/// </summary>
		/// <param name="rowIndex">Index of the row to test.</param>
		/// <returns>True if this is a group row; false if not.</returns>
		public bool IsGroupRow(int rowIndex)
		{
			if (!ValidRow(rowIndex))
			{
				return false;
			}

			return Rows[rowIndex].IsGroupRow;
		}

		/// <summary>
		/// Gets a string at the specified row and column.
		/// </summary>
		/// <param name="cellLocation">Cell location to get the string from.</param>
		/// <returns>The cell text.</returns>
		public string CellText(Point cellLocation)
		{
			bool rowValid = ValidRow(cellLocation.Y);
			bool valid = ValidColumn(cellLocation.X);

			// Throws only when both indexes are invalid. An invalid row alone means a column
			// header, and an invalid column alone means a row header.
			if ((!rowValid) && (!valid))
			{
				throw new InvalidOperationException(ErrorStrings.ERR_InvalidCell);
			}

			string cellText = string.Empty;

			// We are on a column header
			if (!rowValid)
			{
				cellText = Columns[cellLocation.X].ToString();
			}
			// We are on a row header
			else if (!valid)
			{
				cellText = Rows[cellLocation.Y].ToString();
			}
			// We are on a normal cell
			else
			{
				AFGridViewCell gridCell = GetCell(cellLocation.X, cellLocation.Y);
				if (gridCell == null)
				{
					throw new InvalidOperationException(ErrorStrings.ERR_InvalidCell);
				}

				if (gridCell != null)
				{
					cellText = gridCell.ToString();
				}
			}

			return cellText;
		}


		/// <summary>
		/// Gets the string at the CurrentCell or closet valid cell.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public string CurrentCellText
		{
			get
			{
				string text = string.Empty;
				if (CurrentSelection != null)
				{
					text = CurrentSelection.ToString();
				}
				else
				{
					// Throws rather than returning empty when nothing is selected.
					throw new InvalidOperationException(ErrorStrings.ERR_NoCurrentCellSelected);
				}

				return text;
			}
		}

		/// <summary>
		/// Gets the count of rows that can be realistically shown away from
		/// the first row in the table.
		/// </summary>
		public int GetVisibleRowCount()
		{
			int firstVisibleRow = FirstVisibleRow();
			if (!ValidRow(firstVisibleRow))
			{
				return 0;
			}

			// Starts at 1 for the first visible row. Rows that are not fully visible but still
			// inside the scrollable area are skipped, and the loop stops at the first row outside
			// it.
			int visibleRowCount = 1;

			int count = RowCount;
			AFGridViewRows rows = Rows;
			for (int index = firstVisibleRow + 1; index < count; index++)
			{
				AFGridViewRow row = rows[index];

				if (row != null && IsCellRowFullyVisible(row))
				{
					visibleRowCount++;
				}
				else if (RowInsideScrollableArea(row) == false)
				{
					break;
				}
			}

			return visibleRowCount;
		}

		/// <summary>
		/// Get the top leftmost selectable cell.
		/// </summary>
		/// <returns>Cell position, Returns (-1, -1) if not found.</returns>
		public Point GetTopLeftSelectableCell()
		{
			int firstVisibleRow = FirstVisibleRow();

			// X stays -1 when the first visible row has no selectable cell in view.
			Point cellPnt = new Point(-1, -1);

			if (ValidRow(firstVisibleRow))
			{
				AFGridViewRow row = Rows[firstVisibleRow];
				if (row != null && row.Cells != null)
				{
					cellPnt.Y = firstVisibleRow;

					for (int index = 0; index < row.Cells.Count; index++)
					{
						AFGridViewCell cell = row.Cells[index];

						if (cell != null && cell.Selectable && IsCellInVisibleArea(cell))
						{
							cellPnt.X = cell.ColumnIndex;
							break;
						}
					}
				}
			}


			return cellPnt;
		}

		/// <summary>
		/// Toggles items rows open (if not there is already, clicking the plus sign), or closed (if items are already open, clicking the minus sign).
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <returns>True if the row was valid and toggled; False if it was not valid and hence not toggled.</returns>
		public bool ToggleRow(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= RowCount)
			{
				return false;
			}

			return ToggleRow(Rows[rowIndex]);
		}

		/// <summary>
		/// Toggles items rows or children closed or open as appropriate.
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public bool ToggleRow(AFGridViewRow row)
		{
			if (row == null)
			{
				return false;
			}

			if (IsToggleRow(row.RowIndex) == false)
			{
				return false;
			}

			bool toggleValue = false;

			if (row != null)
			{
				bool originalValue = row.ItemsOpened;
				ToggleItemsOpened(row);
				// Returns true only if the open state actually changed.
				toggleValue = !(originalValue == row.ItemsOpened);
			}

			return toggleValue;
		}

		/// <summary>
		/// Toggles the current cell's row open (if not there is already, clicking the plus sign), or closed (if items are already open, clicking the minus sign).
		/// </summary>
		/// <returns>True if the row was toggled; False if it was not.</returns>
		public bool ToggleCurrentRow()
		{
			return CurrentSelection != null && ToggleRow(CurrentSelection.RowIndex);
		}

		/// <summary>
		/// Does row have group or EventFrame children.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <returns>True if the row has children and can be closed or opened.</returns>
		public bool IsToggleRow(int rowIndex)
		{
			if (!ValidRow(rowIndex))
			{
				return false;
			}

			AFGridViewRow row = Rows[rowIndex];
			return row != null && row.IsToggleRow;
		}

		/// <summary>
		/// Is this row toggled to show its children.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <returns>True if the children are displayed.</returns>
		public bool IsRowExpanded(int rowIndex)
		{
			if (!ValidRow(rowIndex))
			{
				return false;
			}

			AFGridViewRow row = Rows[rowIndex];
			return row != null && row.IsToggleRow && row.ItemsOpened;
		}

		/// <summary>
		/// If the row has children, show them.
		/// </summary>
		/// <param name="row">The row to potentially expand.</param>
		/// <returns>True if the row is expanded or if it can not be expanded.
		/// False if it can be expanded but the attempt failed.</returns>
		public bool ExpandRow(AFGridViewRow row)
		{
			if (row == null)
			{
				return false;
			}

			// ExpandRow returns true even when the row cannot be toggled, because ToggleRow's
			// result is ignored.
			if (IsRowExpanded(row.Index))
			{
				return true;
			}

			ToggleRow(row);
			return true;
		}

		/// <summary>
		/// If the row has children, show them.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <returns>True if the row is expanded or if it can not be expanded.
		/// False if it can be expanded but the attempt failed.</returns>
		public bool ExpandRow(int rowIndex)
		{
			if (!ValidRow(rowIndex))
			{
				return false;
			}

			if (IsRowExpanded(rowIndex))
			{
				return true;
			}

			ToggleRow(rowIndex);
			return true;
		}

		/// <summary>
		/// Get the full path of all parent rows of this row if they exist.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <returns>The parent path located in the passed in row.  If there's no
		/// parent path this returns string.Empty</returns>
		[CA.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Protecting against AFHelper.Pathname exceptions.")]
		public string GetParentPath(int rowIndex)
		{
			if (!ValidRow(rowIndex))
			{
				return string.Empty;
			}

			AFGridViewRow row = Rows[rowIndex];

			string path = string.Empty;
			try
			{
				// Any failure to build the path yields an empty string.
				path = AFHelper.GetParentPath(row.Tag);
			}
			catch (Exception)
			{ }

			return path;
		}

		//*****************************************************
		//!ValidRow
		//*****************************************************
		//! Description: Ensure the rowIndex is within the valid 
		//!				range of rows.
		//! Parameters:
		//!		rowIndex - index to the row to test
		//! Returns:  True - row is in range
		//*****************************************************
		public bool ValidRow(int rowIndex)
		{
			return (rowIndex >= 0 && rowIndex < RowCount);
		}

		//*****************************************************
		//!FindColumnIndex
		//*****************************************************
		//! Description: Locate an index for the specified column name.
		//! Parameters:
		//!		name - column name to search for
		//! Returns:  Int32 index of the column or -1 if not found
		//*****************************************************
		public int FindColumnIndex(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return -1;
			}
			if (Columns == null)
			{
				return -1;
			}

			return Columns.FindColumnIndex(name);
		}

		/// <summary>
		/// Find a column by headerText.
		/// </summary>
		int FindColumnIndexByHeaderText(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return -1;
			}
			if (Columns == null)
			{
				return -1;
			}

			return Columns.FindColumnIndexByHeaderText(name);
		}

		//*****************************************************
		//!IsVisibleColumn
		//*****************************************************
		//! Description: Determine if the column with the specified 
		//!				name is visible.
		//! Parameters:
		//!		name - name of the column to check
		//! Returns:  Boolean - true if the column is visible
		//*****************************************************
		public bool IsVisibleColumn(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}

			if (Columns == null)
			{
				return false;
			}

			AFGridViewColumn column = Columns.FindColumn(name);
			return column != null && column.Visible;
		}

		//*****************************************************
		//!VisibleColumnCount
		//*****************************************************
		//! Description: Return the count of visible columns.
		//! Parameters:
		//! Returns:  Int32 - total visible column count
		//*****************************************************
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public int VisibleColumnCount
		{
			get
			{
				int visibleColumns = 0;

				if (Columns != null)
				{
					for (int index = 0; index < Columns.Count; index++)
					{
						AFGridViewColumn column = Columns[index];
						if (column != null && column.Visible)
						{
							visibleColumns++;
						}
					}
				}

				return visibleColumns;
			}
		}

		//*****************************************************
		//!VisibleColumn
		//*****************************************************
		//! Description: Determines if the specified column is visible.
		//! Parameters:
		//!		columnIndex index to the column to check
		//! Returns:  Boolean - true if the column is visible
		//*****************************************************
		public bool VisibleColumn(int columnIndex)
		{
			if (!ValidColumn(columnIndex))
			{
				return false;
			}

			return Columns[columnIndex].Visible;
		}

		/// <summary>
		/// Determines if the specified column is visible.
		/// </summary>
		/// <param name="columnIndex">index to the column to check</param>
		/// <param name="searchColumns">Search columns, pass null if not used.</param>
		/// <returns>True if the column is visible.</returns>
		protected bool VisibleColumn(int columnIndex, SearchColumnList searchColumns)
		{
			if (!ValidColumn(columnIndex))
			{
				return false;
			}

			AFGridViewColumn column = Columns[columnIndex];
			if (!column.Visible)
			{
				return false;
			}

			if ((searchColumns != null) && (searchColumns.Count > 0))
			{
				// A search column matched by header text overrides visibility with its checked
				// state; an unmatched column counts as visible.
				SearchColumn searchColumn = searchColumns.Find(column.HeaderText);

				if (searchColumn != null)
				{
					return searchColumn.Checked;
				}
			}

			return true;
		}

		//*****************************************************
		//!ValidColumn
		//*****************************************************
		//! Description: Ensure the columnIndex is within the valid 
		//!				range of Columns.
		//! Parameters:
		//!		columnIndex - index to the column to test
		//! Returns:  True - column index is in range
		//*****************************************************
		public bool ValidColumn(int columnIndex)
		{
			return (columnIndex >= 0 && columnIndex < ColumnCount);
		}

		/// <summary>
		/// Is this cell able to be visible.  Note that it might be hidden by other constraints... i.e. is this column in the proper column order, etc.
		/// </summary>
		/// <param name="cell">The cell to test.</param>
		/// <returns>True if the cell can be displayed.</returns>
		public bool CanBeVisible(IGridCellBase cell)
		{
			if (cell == null)
			{
				return false;
			}

			if (cell.Hidden)
			{
				return false;
			}

			// Group rows are only displayed in a grouped view.
			if ((cell.IsGroupRow) && (!GroupingIsSet) && !(cell is AFGridViewPageRow))
			{
				return false;
			}

			return true;
		}

		//*****************************************************
		//!IsVisible
		//*****************************************************
		//! Description: Determine if the cell is visible.
		//! Parameters:
		//!		cell - cell to test
		//! Returns:  Boolean - true if the cell is visible
		//*****************************************************
		public bool IsVisible(IGridCellBase cell)
		{
			if (cell == null)
			{
				return false;
			}

			// See if we've been explicity hidden
			if (!cell.Visible)
			{
				return false;
			}

			if (!CanBeVisible(cell))
			{
				return false;
			}

			return true;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public Size HeaderSize
		{
			get
			{
				// Starts at the row header width and adds each visible column, e.g. 20 + 100 + 80
				// = 200.
				Size size = new Size(ShiftWidth, HeaderHeight);

				for (int colIndex = 0; colIndex < ColumnCount; colIndex++)
				{
					IGridCellBase cell = Columns[colIndex];

					if (IsVisible(cell))
					{
						size.Width += cell.Width;
					}
				}

				return size;
			}
		}

		/// <summary>
		/// Find the column object for the given screen X coordinate.
		/// </summary>
		/// <param name="x">X coordinate in screen space.</param>
		/// <param name="inColumn">Returns the column for the given x coordinate.</param>
		/// <param name="columnX">Returns the screen x coordinate for the left edge of the column.</param>
		/// <returns>Index of the column.</returns>
		private int FindColumn(AFGridViewRow row, int x, out AFGridViewColumn inColumn, out int columnX)
		{
			inColumn = null;
			columnX = 0;

			// Shift the mouse point to the x offset
			x += HorizontalScrollValue;

			// Within the buffer area
			if (ShiftOverForRowHeader && x < ShiftWidth)
			{
				return -1;
			}

			int columnIndex = -1;

			// Start the columns adjusted to the left by the shift width
			int offset = ShiftWidth;
			if (row != null && row.CellsCreated)
			{
				// If the ImageWidth is greater than the ShiftWidth, then delve into the cell area instead of the header area
				int width = row.OpenedClosedImageWidth(false);
				if (x < width)
				{
					return -1;
				}

				if (width > 0)
				{
					offset = width;
				}

				// Determine if a column is under the mouse
				for (int cellColIndex = 0; cellColIndex < row.Cells.Count; cellColIndex++)
				{
					AFGridViewCell cell = row.Cells[cellColIndex];
					if (IsVisible(cell))
					{
						int w = cell.Width;

						if (offset <= x && x < offset + w)
						{
							// Found what we're looking for so return the column index and the x coordinate for the left edge of the column.
							inColumn = Columns[cell.ColumnIndex];
							// For rows with cells this is the position in row.Cells, while
							// inColumn comes from the cell's own ColumnIndex.
							columnIndex = cellColIndex;
							columnX = offset;
							break;
						}

						// Adjust the x transform by the column's width.
						offset += w;
					}
				}
			}
			else
			{
				// Determine if a column is under the mouse
				for (int colIndex = 0; colIndex < ColumnCount; colIndex++)
				{
					AFGridViewColumn column = Columns[colIndex];
					if (IsVisible(column))
					{
						if (offset <= x && x < offset + column.Width)
						{
							// Found what we're looking for so return the column index and the x coordinate for the left edge of the column.
							inColumn = column;
							columnIndex = colIndex;
							columnX = offset;
							break;
						}

						// Adjust the x transform by the column's width.
						offset += column.Width;
					}
				}
			}

			return columnIndex;
		}

		/// <summary>
		/// Determine the row object for the given screen y coordinate.
		/// </summary>
		/// <param name="mouseY">Y coordinate in screen space.</param>
		/// <param name="rowY">Returns the screen y coordinate for the left edge of the column.</param>
		/// <returns>Index of the row.</returns>
		private int FindRow(int mouseY, out AFGridViewRow inRow, out int rowY)
		{
			rowY = 0;
			inRow = null;

			// Within the buffer area
			if (mouseY < HeaderHeight)
			{
				return -1;
			}

			int rowIndex = -1;

			// Start the rows adjusted by the ShiftHeight
			int offset = StartingWindowY();
			int count = RowCount;
			AFGridViewRows rows = Rows;

			for (int rowIter = 0; rowIter < count; rowIter++)
			{
				AFGridViewRow row = rows[rowIter];

				if (IsVisible(row))
				{
					if (offset <= mouseY && mouseY < offset + row.Height)
					{
						// Found what we're looking for so return the row index and the y coordinate for the top edge of the row.
						rowIndex = rowIter;
						inRow = row;
						rowY = offset;
						break;
					}

					// Adjust the y transform by the row's height.
					offset += row.Height;
				}
			}

			return rowIndex;
		}

		/// <summary>
		/// Attempt to locate a row with matching tag when restoring rows during
		/// a refresh.
		/// </summary>
		protected AFGridViewRow FindMatchingRow(AFGridViewRows rows, object tag)
		{
			if (rows == null || rows.Count <= 0)
			{
				return null;
			}

			foreach (AFGridViewRow row in rows)
			{
				if (row != null)
				{
					// object.Equals is used so that tags comparing by value match across a
					// refresh.
					if (object.Equals(tag, row.Tag))
					{
						return row;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Get the grid view object at the specified indices.
		/// </summary>
		/// <param name="columnIndex">Index to the column.</param>
		/// <param name="rowIndex">Index to the row.</param>
		/// <returns>An IGridCellBase.  The type depends on how the column and row indices appear.
		/// Column index == -1 Row index != -1 = AFGridViewRow.
		/// Column index != -1 Row index == -1 = AFGridViewColumn.
		/// Column index != -1 Row index != -1 = AFGridViewCell.
		/// </returns>
		protected IGridCellBase GetCellBase(int columnIndex, int rowIndex)
		{
			// We are on an empty corner
			if (columnIndex < 0 && rowIndex < 0)
			{
				return null;
			}

			// We are on a column header
			if (columnIndex >= 0 && columnIndex < ColumnCount && rowIndex < 0)
			{
				return Columns[columnIndex];
			}

			int rowCount = RowCount;

			// We are on a row header
			if (rowIndex >= 0 && rowIndex < rowCount && columnIndex < 0)
			{
				return Rows[rowIndex];
			}
			if (columnIndex >= 0 && columnIndex < ColumnCount && rowIndex >= 0 && rowIndex < rowCount)
			{
				AFGridViewRow row = Rows[rowIndex];

				// Group rows, and rows with no cell list, return the row itself for every column.
				if (!row.IsGroupRow)
				{
					// We are in a normal cell
					if (row.Cells != null)
					{
						return row.Cells[columnIndex];
					}

					// We are in a row that does not contain normal cells
					return row;
				}

				// Cell in a group row.
				return row;
			}

			return null;
		}

		protected bool IsImmediateEdit(object inObj)
		{
			AFType vtype = new AFType(inObj);
			// Non-basic types, booleans, dates, arrays and tables start editing immediately;
			// exceptions never do.
			bool immediateEdit = vtype.IsBoolean || vtype.IsDate || vtype.IsArray || !vtype.IsBasicType || vtype.IsDataTable;

			// Don't do immediate edit for errors
			if (immediateEdit && inObj is Exception)
			{
				immediateEdit = false;
			}

			return immediateEdit;
		}

		protected bool IsImmediateEdit()
		{
			AFGridViewCell cell = CurrentSelection as AFGridViewCell;

			if (cell != null && IsImmediateEdit(cell.Value))
				return true;

			return false;
		}

		protected bool IsDateTime(object inObj)
		{
			bool isDateTime = false;

			if (inObj is DateTime)
			{
				isDateTime = true;
			}
			else if (inObj is AFValue)
			{
				isDateTime = (inObj as AFValue).Value is DateTime;
			}

			return isDateTime;
		}

		protected bool IsArrayType(object inObj)
		{
			return AFType.IsArrayType(inObj);
		}

		protected bool IsBooleanType(object inObj)
		{
			if (inObj is Boolean)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Move a control off the screen so it will not be seen, but is still active.
		/// </summary>
		protected void MoveControlOffScreen(Control control)
		{
			if (control == null)
			{
				return;
			}

			// Placing the control just past the top-left corner hides it while it keeps its parent
			// and handle.
			control.Location = new Point(-control.Width, -control.Height);
		}

		/// <summary>
		/// If IgnoreClearOfControl is true, then ClearControl will not do anything.
		/// 
		/// This is useful for dialogs that may modify rows that are displayed in the control
		/// such as DeleteValueDialog.
		/// 
		/// We were doing an assert because the Clear was causing an assert in Control.SetBounds
		/// which says control is not parented to control being removed.  The original code
		/// would no longer assert if the underlying data source was cleared before the dialog
		/// is created, but we're adding the name value pair table into the grid which means
		/// the user can delete passed in values so cannot just the clear the data source.
		/// </summary>
		protected bool IgnoreClearOfControl
		{
			get { return mIgnoreClearOfControl; }
			set
			{
				mIgnoreClearOfControl = value;
				// Turning the flag on schedules post-processing through SetPostProcessEvent.
				if (value)
					SetPostProcessEvent();
			}
		}

		/// <summary>
		/// Clear out the controls we created to display something in a cell
		/// </summary>
		protected void ClearControl()
		{
			if (IgnoreClearOfControl)
			{
				return;
			}

			if (CellControlPresent)
			{
				try
				{
					// Setting the flag stops this method from re-entering while the control is
					// being removed, because removal can fire events that call back here.
					IgnoreClearOfControl = true;

					// Ensure that the control's Boundary can be set before we remove it.
					// The Resize event will check to see if the control has focus and then
					// will attempt to set the bounds.  So hide it while it has focus.
					Validate(false);

					// Clear the error provider's error string
					errorProvider.Clear();

					// The control has focus.  Remove it and then reset the focus.  Otherwise
					// if control loses focus, the focus will be lost.
					bool containsFocus = ContainsFocus;
					MoveControlOffScreen(CellControl);
					CellControlVisible = false;
					CellControl = null;

					if (containsFocus)
					{
						// Set focus after the control is removed.
						SetFocusHere();
					}
				}
				// Ignore errors since we need to clear the control, but the act of clearing
				// another control appears to be triggering CellControl's Validating event when
				// using DataTypeUDTDialog.  This ignoring of the exception is probably not
				// the best thing to do, but our tests run without exception.
				catch (Exception)
				{
				}
				finally
				{
					IgnoreClearOfControl = false;
				}
			} // CellControlPresent
		}


		protected void SetValueTypeOnControl(AFGridViewCell cell, IGridControl gridControl)
		{
			if (cell == null || gridControl == null)
			{
				return;
			}

			object tag = cell.Tag;

			if (tag is AFAttribute)
			{
				// Attributes and attribute templates set the array element type. Data columns
				// instead initialize the control with their native type.
				AFType theType = GetAFType(cell);
				gridControl.UnderlyingArrayType = AFType.GetNativeType(theType);
			}
			else if (tag is AFAttributeTemplate)
			{
				AFType theType = GetAFType(cell);
				gridControl.UnderlyingArrayType = AFType.GetNativeType(theType);
			}
			else if (tag is DataColumn)
			{
				AFType theType = new AFType((tag as DataColumn).DataType);
				gridControl.InitializeObject(AFType.GetNativeType(theType));
			}
		}

		protected AFType GetAFType(AFGridViewCell cell)
		{
			if (cell != null)
			{
				object cellTag = cell.Tag;
				AFObject theObject = null;
				AFResult result = cellTag as AFResult;
				if (result != null)
				{
					theObject = result.Attribute;

				}
				else
				{
					theObject = cellTag as AFObject;
				}

				AFAttribute attribute = theObject as AFAttribute;
				AFAttributeTemplate template = theObject as AFAttributeTemplate;

				// An attribute's template takes priority for the type. Without either, MissingType
				// is returned.
				if (attribute != null)
				{
					template = attribute.Template;
				}

				// Return the type of the attribute (from the template (if available)
				// or the attribute)
				if (template != null)
				{
					return GetAttributeTemplateType(template);
				}
				if (attribute != null)
				{
					return GetAttributeType(attribute);
				}
			}

			return new AFType(AFType.MissingType);
		}

		protected void SetCategoriesIdentity()
		{
			// Identities not listed leave CategoryIdentity unchanged.
			switch (AFHelper.GetIdentity(AFList))
			{
				case AFIdentity.AttributeList:
				case AFIdentity.Attributes:
				case AFIdentity.AttributeTemplates:
				case AFIdentity.Results:
					afCategories.CategoryIdentity = AFIdentity.CategoryAttribute;
					break;

				case AFIdentity.Elements:
				case AFIdentity.ElementTemplates:
				case AFIdentity.Ports:
					afCategories.CategoryIdentity = AFIdentity.CategoryElement;
					break;

				case AFIdentity.NotificationRule:
				case AFIdentity.NotificationRules:
					afCategories.CategoryIdentity = AFIdentity.CategoryNotificationRule;
					break;

				case AFIdentity.ReferenceTypes:
					afCategories.CategoryIdentity = AFIdentity.CategoryReferenceType;
					break;
				case AFIdentity.Tables:
					afCategories.CategoryIdentity = AFIdentity.CategoryTable;
					break;
			}
		}

		#endregion
		#endregion

	}
}
