/*
 * Manages the in-cell edit control, the cursor, paging, scrolling and the context-menu commands of
 * the AF grid view. The cell control is placed and sized from its cell's screen rectangle, then
 * clipped to the scrollable area through its Region. Paging helpers combine the AFSearchBase
 * criteria, AFHelper limits and page rows in Rows to decide whether a list is paged, what its
 * total count is and which page an index falls on. Scroll handlers commit pending edits before
 * moving, and put the old scroll value back if the commit fails. Menu handlers enable, confirm and
 * run data-table row edits and analysis/time rule plug-in settings, moves and deletes.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Automation;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Defines a base class for AF Grid Views
	/// </summary>
	public partial class AFGridViewBase : OSIsoft.AF.UI.AFPropertyPage, IAFControlSecurity, IGridViewCellParent,
		System.Windows.Automation.Provider.IRawElementProviderFragmentRoot,
		System.Windows.Automation.Provider.IRawElementProviderFragment,
		System.Windows.Automation.Provider.IRawElementProviderSimple,
		System.Windows.Automation.Provider.ISelectionProvider,
		System.Windows.Automation.Provider.ITableProvider,
		System.Windows.Automation.Provider.IGridProvider
	{
        /// <summary>
        /// Switches to the wait cursor unless a column resize is in progress or the hand cursor is
        /// showing, so neither of those cursors is replaced.
        /// </summary>
        private void SetToTheWaitCursor()
        {
            if (!ResizingColumn && Cursor != Cursors.Hand)
            {
                Cursor = Cursors.WaitCursor;
            }
        }

		#region Private Members and CellControl

		protected Cursor PreviousCursor
		{
			get
			{
				return mPreviousCursor;
			}
			set
			{
				mPreviousCursor  = value;
			}
		}
    

		/// <summary>
		/// Marshals the cursor change to the UI thread with a synchronous Invoke. When no window
		/// handle exists yet it does nothing, and any exception from Invoke is swallowed.
		/// </summary>
		protected void ForceWaitCursor()
		{
			try
			{
                if (!IsHandleCreated)
                {
                    return;
                }
				Invoke(new MethodInvoker(() =>
				{
					ForceTheWaitCursor();
				}));

			}
				// Sometimes the handle is not created and this blows up!
			catch (Exception)
			{
			}
		}

		private void ForceTheWaitCursor()
		{
			// Saves the current cursor only while the saved one is still Default. A second forced
			// call therefore does not overwrite the saved cursor with the wait cursor.
			if (PreviousCursor == Cursors.Default)
			{
				PreviousCursor = Cursor;
			}
			Cursor = Cursors.WaitCursor;
		}

		/// <summary>
		/// Counterpart of ForceWaitCursor: it puts back the saved cursor on the UI thread, with the
		/// same handle check and the same swallowed exceptions.
		/// </summary>
		protected void RestoreForcedCursor()
		{
			try
			{
                if (!IsHandleCreated)
                {
                    return;
                }
				Invoke(new MethodInvoker(() =>
				{
					RestoreTheForcedCursor();
				}));
			}
				// Sometimes the handle is not created and this blows up!
			catch (Exception)
			{
			}
		}

		private void RestoreTheForcedCursor()
		{
			Cursor = PreviousCursor;
		}

		protected void PaintFocusRectangle(Graphics graphics, Rectangle clipRect, IGridCellBase cell)
		{
			// Draws nothing for a missing cell, a hidden row or a hidden column, or a cell lying
			// outside the clip rectangle. Group rows skip the column test.
			if (graphics == null || cell == null)
			{
				return;
			}
			// a column may be not visible because of group by
			if (!cell.IsGroupRow && !ColumnVisible(cell.ColumnIndex)) return;
			// and so is a row
			if (!RowVisible(cell.RowIndex)) return;

			Rectangle cellScreenCoordinates = GetCellScreenCoordinates(cell);
			
			if (!cellScreenCoordinates.IsEmpty && DrawingHelper.Intersects(clipRect, cellScreenCoordinates))
			{
				Pen pen = null;
				try
				{
					// Draws a solid white outline first and then a dashed black outline over it,
					// so white shows in the dash gaps and the focus frame stays visible on any
					// background.
					pen = new Pen(Color.White);				
					graphics.DrawRectangle(pen, cellScreenCoordinates);
					pen.Color = Color.Black;
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

					// hackery to make the multi color group by work
					if (cell.IsGroupRow)
					{
						cellScreenCoordinates.Width -= 1;
					}

					graphics.DrawRectangle(pen, cellScreenCoordinates);

				}
				finally
				{
					if (pen != null)
					{
						pen.Dispose();
						pen = null;
					}
				}
			}			
		}

		#endregion

		#region Control Members


		#region Column Members

        protected void ShowColumns(bool bShowAllColumns)
		{
			// With no stored list of viewable columns, or when all are requested, every column
			// that CanBeVisible is shown and the others keep their current state. Otherwise a
			// column is visible only if its key from GetViewableColumnTextKey is in
			// mViewableColumns.
			if (bShowAllColumns || mViewableColumns.Count <= 0)
			{
				for (int i = 0; i < ColumnCount; ++i)
				{
					AFGridViewColumn column = Columns[i];
					if (CanBeVisible(column))
					{
						column.Visible = true;
					}
				}
			}
			else
			{
				for (int i = 0; i < ColumnCount; ++i)
				{
					AFGridViewColumn column = Columns[i];
					if (column != null)
					{
						string strTemp = string.Empty;
						string propertyName  = GetViewableColumnTextKey(column, ref strTemp);
						column.Visible = mViewableColumns.Contains(propertyName);					
					}
				}
			}

			// If the column of the cell being edited has just become hidden, the edit is cancelled
			// so the control does not stay on a column that is no longer drawn.
			IGridControl gridControl = CellControl as IGridControl;
			if (gridControl != null)
			{
				bool columnOk = true; // be optimistic
				if (gridControl.Cell != null)
				{					 
					columnOk = ColumnVisible(gridControl.Cell.ColumnIndex);
				}
				if (!columnOk)
				{
					CancelTheEdit(false);
				}
			}

			// Column visibility changes the scrollable width, so the scroll bars are recomputed
			// before the repaint.
			UpdateScrollBars(false);
			MyInvalidate();
		}

		protected bool ColumnVisible(int columnIndex)
		{
			// An index outside Columns counts as not visible rather than throwing. RowVisible
			// below follows the same rule for Rows.
			if (columnIndex < 0 || columnIndex >= Columns.Count)
			{
				return false;
			}
			return Columns[columnIndex].Visible;
		}

		protected bool RowVisible(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= Rows.Count)
			{
				return false;
			}
			return Rows[rowIndex].Visible;
		}
		#endregion

		#region Positioning Controls

		protected void UpdateControlPositionAndSize(bool bIncludeSize, bool bInvalidate)
		{
			// Runs only while the edit control is active on a cell. A check box is centred in its
			// cell; any other control fills the cell.
			IGridControl gridControl = CellControl as IGridControl;
			if (gridControl != null && gridControl.Active && gridControl.Cell != null)
			{
				Point pt;

				if (CellControl is AFCheckBox)
				{
					pt = GetCheckBoxLocation();
				}
				else
				{
					Rectangle r = GetCellScreenCoordinates(gridControl.Cell);
					// Moves the cell rectangle one pixel right and down and shrinks it by one, so
					// the control sits inside the grid lines; for example (50,100,80,24) becomes
					// (51,101,79,23).
					r.Offset(1, 1);
					r.Width -= 1;
					r.Height -= 1;


					if (bIncludeSize)
					{
						CellControl.Size = r.Size;
					}

					pt = r.Location;
					// A control shorter than the cell is centred vertically: with r.Top 101,
					// r.Height 23 and a control 19 high, Y becomes 101 + 2 = 103.
					if (CellControl.Height < r.Height)					
					{
						pt.Y = r.Top + (r.Height - CellControl.Height) / 2;
					}
				}



				CellControl.Location = pt;

				if (bInvalidate)
				{
					MyInvalidate();
				}
				
			}
		}

        // See also code DrawingHelper.DisplayPlugInControl.
        internal Point GetCheckBoxLocation()
        {
            // Returns (0,0) when the edit control is not a check box. Otherwise it centres
            // afCheckBox on both axes inside the same one-pixel inset rectangle used for other
            // controls.
            if (!(CellControl is AFCheckBox))
            {
                return new Point();
            }
            Rectangle r = GetCellScreenCoordinates(((CellControl as IGridControl).Cell));
            r.Offset(1, 1);
            r.Width -= 1;
            r.Height -= 1;
            Point pt = r.Location;
            pt.Y = r.Top + (r.Height - afCheckBox.Size.Height) / 2;
            pt.X = r.Left + (r.Width - afCheckBox.Size.Width) / 2;
            return pt;
        }

		/// <summary>
		/// True only when the edit control is active, has a cell, and that cell Equals the given
		/// one.
		/// </summary>
		public bool ActiveControlCellEqual(AFGridViewCell cell)
		{
			if (cell == null)
			{
				return false;
			}
			IGridControl gridControl = CellControl as IGridControl;
			
			if (gridControl == null || !gridControl.Active || gridControl.Cell == null)
			{
				return false;
			}

			return gridControl.Cell.Equals(cell);
		}

		/// <summary>
		/// Builds a rectangle the size of the grid at the parent rectangle's top-left, trims it to
		/// the parent's right and bottom edges, and converts it to the cell control's client
		/// coordinates. For example, parent (10,20,300,200) with a 400x150 grid gives a width of
		/// 300 and a height of 150.
		/// </summary>
		protected Rectangle ClipRegionRectangle(Rectangle parentRect)
		{
            if (CellControl == null)
			{
                return parentRect;
			}

			Rectangle rect = new Rectangle(parentRect.Left, parentRect.Top, Width, Height);
			if (rect.Right > parentRect.Right)
			{
				rect.Width -= (rect.Right - parentRect.Right);
			}
			if (rect.Bottom > parentRect.Bottom)
			{
				rect.Height -= (rect.Bottom - parentRect.Bottom);
			}

            rect = CellControl.RectangleToClient(rect);
			return rect;
		}

		protected bool UpdatingControlRegion
		{
			set { mUpdatingControlRegion = value; }
			get { return mUpdatingControlRegion; }
		}

		/// <summary>
		/// The UpdatingControlRegion flag makes nested calls return at once while a region is being
		/// assigned. The finally clears the flag even when building or setting the region throws.
		/// </summary>
		protected void UpdateControlRegion(Rectangle area)
		{
			if (UpdatingControlRegion)
			{
				return;
			}

			try
			{
                UpdatingControlRegion = true;
				// note this is done in client coordinates
				Region r = new Region(ClipRegionRectangle(area));
                CellControl.Region = r;
			}
			catch (System.Exception)
			{
			}
			finally
			{
				UpdatingControlRegion = false;
			}

		}

		/// <summary>
		/// Repositions, and resizes if asked, without a repaint. When bSetRegion is set it then
		/// clips the control to GetScrollableClipArea(true).
		/// </summary>
		protected void UpdateControlPosition(bool bSetRegion, bool bIncludeSize)
		{
			IGridControl gridControl = CellControl as IGridControl;
    		if (gridControl != null && gridControl.Active && gridControl.Cell != null)
			{
				UpdateControlPositionAndSize(bIncludeSize, false);
				if (bSetRegion)
				{
					Rectangle clipArea = GetScrollableClipArea(true);
					UpdateControlRegion(clipArea);
				}
			}
		}


		#endregion

		#region Paged Collection

		/// <summary>
		/// Tests the grid rows for any paged type
		/// </summary>
		/// <returns>True if any row is a page type row</returns>
		protected bool ContainsPagedRows()
		{
			// it's possible to have shown all rows on a given page
			// so this test is not sufficient

			if (Rows != null && Rows.Count > 0)
			{
				// Every entry in Rows is cast to AFGridViewRow, so a row of any other type would
				// throw here.
				foreach (object obj in Rows)
				{
					if (((AFGridViewRow)obj).IsPageRow)
					{
						return true;
					}
				}
			}
			return false;
		}

		protected bool PagedCollection(IAFList list)
		{
			// The following is not sufficient. In the case of a collection of AF objects
			// such as referenced elements we request the base list where the AFObjectList
			// has not been touched. Classes which inherit from this base class will have
			// their own version of PagedCollection.
			try
			{
                // A list counts as paged if any of three tests holds: the grid's own paging test,
                // AFHelper's test, or page rows present in Rows. Any exception from them yields
                // false.
                return PagedGridCollection(list) || AFHelper.PagedCollection(list) || ContainsPagedRows();
			}
			catch (System.Exception)
			{
			}
			return false;
		}

		internal bool TreatAsPagedCollection
		{
			// Latches: once AFSearchBase.Paged() has returned true, the property keeps returning
			// true without asking the search again.
			get
			{
				// true once. Obviously when paging is on
				if (mTreatAsPagedCollection)
				{
					return true;
				}

				// see if we can set it (if we have an AFSearch object)?
				if (AFSearchBase != null)
				{
					mTreatAsPagedCollection = AFSearchBase.Paged();
				}
				return mTreatAsPagedCollection;
			}
		}

		// be sure to check TreatAsPagedCollection first if you are concerned with
		// sorting already sorted paged collections 
		internal int CollectionSortLimit
		{
			get
			{
				// For a paged search, the getter overwrites the stored limit with the search's
				// MaximumQueryCount. A stored or derived value of zero or less falls back to
				// AFHelper.MaximumPageCount(AFList), and that fallback is not stored.
				if (TreatAsPagedCollection && AFSearchBase != null && AFSearchBase.BaseSearchCriteria != null)
				{
					mCollectionSortLimit = AFSearchBase.BaseSearchCriteria.MaximumQueryCount;
				}
				if (mCollectionSortLimit <= 0)
				{
					return AFHelper.MaximumPageCount(AFList);
				}
				return mCollectionSortLimit;
			}
			set 
			{ 
				mCollectionSortLimit = value; 
			}
		}

		internal int GetCollectionSortLimit(IAFList list)
		{
			if (list == null)
			{
				return 0;
			}
			// A separate actual collection, not the grid's own AFList, uses its own maximum page
			// count. Everything else uses CollectionSortLimit.
			if ((IsActualCollection(list)) && (!object.Equals(AFList, list)))
			{
				return AFHelper.MaximumPageCount(list);
			}
			return CollectionSortLimit;
		}

		protected int GetTotalCount(IAFList list)
		{
			if (!AFBaseUserControl.AFValid(list) && AFSearchBase == null)
			{
				return 0;
			}

			// Starts from the list's own Count. For the grid's AFList, a larger search TotalCount
			// replaces it: a 50-item page of a 1200-hit search reports 1200.
			int count = AFBaseUserControl.AFValid(list) ? list.Count : 0;

			// for AFTable
			// regardless of AFList type, the BaseSearchCriteria takes precedence.
			if (!object.Equals(list, AFList)) // only deal with the object AFList
			{
				return count;
			}

            if ((AFSearchBase != null) && 
				(AFSearchBase.BaseSearchCriteria != null) &&
				(AFSearchBase.BaseSearchCriteria.TotalCount > count))
            {
                count = AFSearchBase.BaseSearchCriteria.TotalCount;
            }

			return count;
		}

		protected bool PagedGridCollection(IAFList list)
		{
			try
			{
				// The search-based paging flag applies only to the grid's own AFList. Any list,
				// however, is paged when AFHelper finds it exceeds the collection sort limit.
				return (TreatAsPagedCollection && object.Equals(list, AFList)) ||
					AFHelper.ExceedsCollectionSortLimit(list);
			}
			catch (System.Exception)
			{
			}
			return false;
		}
		#endregion

		#region ScrollBars
		protected bool UpdateTheVerticalScrollTooltip
		{
			get 
			{ 
				return mUpdateTheVerticalScrollTooltip; 
			}

			set 
			{
				mUpdateTheVerticalScrollTooltip = value; 
			}
		}

		private void UpdateVerticalScrollTooltip()
		{
			// Does its work once per request: the flag is cleared first, so later calls do nothing
			// until a vertical scroll sets it again.
			if (!UpdateTheVerticalScrollTooltip)
			{
				return;
			}

			try
			{
				UpdateTheVerticalScrollTooltip = false;

				if (FirstDrawnRow != null )
				{
					// Shows the display text of the top drawn row in the TT_TopRow resource
					// format. With no top row, the tooltip is cleared.
					string str = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TT_TopRow,
						FirstDrawnRow.GetPaintString(FirstDrawnRow.Tag));
					UpdateVerticalToolTip(str);
				}
				else
				{
					toolTipScrollbar.SetToolTip(scrVertical, string.Empty);
				}
			}
			catch (System.Exception)
			{
			}
		}

		private void UpdateVerticalToolTip(string str)
		{
            // An empty text hides the tooltip. A text longer than the one currently set hides it
            // before Show is called again.
            if (String.IsNullOrEmpty(str))
			{
				toolTipScrollbar.Hide(scrVertical);
				return;
			}
			string ttip = toolTipScrollbar.GetToolTip(scrVertical);
			if (str.Length > ttip.Length)
			{
				toolTipScrollbar.Hide(scrVertical);
			}

			// Shows the tip at the scroll bar's right edge, ToolTipScrollbarHeight pixels above
			// its top, for 2000 ms.
			toolTipScrollbar.Show(str, scrVertical, scrVertical.ClientSize.Width, -ToolTipScrollbarHeight, 2000);
		}

		protected AFGridViewPageRow FindTopPageRow(int index)
		{
			// Returns null for no rows. A negative index returns the first row if it is a page
			// row. Otherwise the index is clamped to the last row.
			if (Rows == null || Rows.Count <= 0)
			{
				return null;
			}

			AFGridViewPageRow pageRow = null;

			if (index < 0)
			{
				pageRow = Rows[0] as AFGridViewPageRow;
			}
			else
			{
				if (index > Rows.Count - 1)
				{
					index = Rows.Count - 1;
				}

				AFGridViewRows viewablerows = Rows;

				// Walks back from index and stops at the first page row marked InitialPageRow. If
				// none is found, the result is whatever row 0 casts to, which may be null.
				for (int index2 = index; index2 >= 0; --index2)
				{
					pageRow = viewablerows[index2] as AFGridViewPageRow;
					if (pageRow != null && pageRow.InitialPageRow)
					{
						break;
					}
				}
			}

			return pageRow;
		}

		private int FindPageNumber(IAFList list, int index)
		{
				// prepare the answer	
			int pageNum = -1;

			// we should get a valid index
			if (index < 0)
			{
				// Returns -1 for a negative index. A page row at the top of Rows computes the page
				// itself; otherwise the static GetPageNumber uses the list's maximum page count as
				// the page size.
				return pageNum;
			}

			AFGridViewPageRow pageRow = FindTopPageRow(-1);
			if (pageRow != null)
			{
				// ok we know how to do this
				pageNum = pageRow.GetPageNumber(index);
			}
			else
			{
				pageNum = AFGridViewPageRow.GetPageNumber(index, AFHelper.MaximumPageCount(list));
			}
					
			return pageNum;
		}

		private int FindPageNumber(IAFList list, object value)
		{
		   // prepare the answer	
		      int pageNum = -1;
		      // a list was passed in 
		  	  // calculate pages is not enough
		   	  // it needs to base an exact IndexOf type calculation
		      if (!AFBaseUserControl.AFValid(list) || list.Count <= 0 || value == null)
		      {
				 return pageNum;
			  }
				
			  int index = list.IndexOf(value);
			  
			  if (index >= 0)
			  {
			    pageNum = FindPageNumber(list, index);
			  }

			  return pageNum;
		   }

		  private int CalculateIndex(int value)
		  {
		  	// Maps a vertical scroll position to an item index in proportion to the scroll range.
		  	// With RowHeight 20, value 40 becomes 41; with 100 items and Maximum 2000, 41*100/2000
		  	// = 2, capped at Count-1.
		  	if (!AFBaseUserControl.AFValid(AFList))
		  	{
		  		return 0;
		  	}
		  	
		  	// add 1 to do the next row if exactly on a row
		  	if (value % RowHeight == 0)
		  	{
		  		value++;
		  	}
		  	
		  	return Math.Min(value * AFList.Count / scrVertical.Maximum, AFList.Count - 1);
		  }

		  private int CalculateIndex()
		  {
		  	if (!AFBaseUserControl.AFValid(AFList))
		  	{
		  		return 0;
		  	}
		  	// Uses the scroll bar's current value; an invalid AFList gives 0.
		  	return CalculateIndex(scrVertical.Value);
		  }

		private void scrVertical_ValueChanged(object sender, System.EventArgs e)
		{
			// mIgnoreScrollValue blocks re-entry, because resetting scrVertical.Value below raises
			// ValueChanged again.
			if (mIgnoreScrollValue)
			{
				return;
			}

			try
			{
				mIgnoreScrollValue = true;
				// Pending edits must commit before the view moves. If the commit fails, the bar
				// snaps back to its last accepted value, and the finally still repaints and clears
				// the guard.
				if (!CommitChanges())
				{
					scrVertical.Value = mLastVerticalScrollValue;
					return;
				}

				// Removes the edit control, records the new position as the value to return to
				// later, and asks for the top-row tooltip to be refreshed.
				ClearControl();
				mLastVerticalScrollValue = scrVertical.Value;
				UpdateTheVerticalScrollTooltip = true;
			}
			catch (System.Exception)
			{
			}
			finally
			{
				MyInvalidate();
				mIgnoreScrollValue = false;
			}
		}

		private void scrHorizontal_ValueChanged(object sender, System.EventArgs e)
		{
			// Same commit-or-revert handling as the vertical bar, but with no tooltip update.
			if (mIgnoreScrollValue)
			{
				return;
			}

			try
			{
				mIgnoreScrollValue = true;
				if (!CommitChanges())
				{
					scrHorizontal.Value = mLastHorizontalScrollValue;
					return;
				}
				ClearControl();
				mLastHorizontalScrollValue = scrHorizontal.Value;
			}
			catch (System.Exception)
			{
			}
			finally
			{
				MyInvalidate();
				mIgnoreScrollValue = false;
			}
		}

        #endregion

        #region Data Table Operations
        #region Event Handling, Error Handling

        private void toolStripMenuItemDelete_Click(object sender, System.EventArgs e)
        {
            DeleteSelectedDataTableRows();
        }

        private void toolStripMenuItemInsert_Click(object sender, System.EventArgs e)
        {
            InsertDataTableRow();
        }

        private void toolStripMenuItemMoveDown_Click(object sender, System.EventArgs e)
        {
            MoveDataTableRowDown();
        }

        private void toolStripMenuItemMoveUp_Click(object sender, System.EventArgs e)
        {
            MoveDataTableRowUp();
        }
        protected void SetErrorCell(AFGridViewRow row, int index, System.Exception ex)
        {
            // Writes the exception message into the cell at index. A null row, cells or exception,
            // or an index out of range, does nothing.
            if (row == null || row.Cells == null || ex == null)
            {
                return;
            }

            if (index >= 0 && index < row.Cells.Count)
            {
                AFGridViewCell cell = row.Cells[index];
                try
                {
                    if (cell != null)
                    {
                        // get the inner exception
                        if (ex is TargetInvocationException && ex.InnerException != null)
                        {
                            ex = ex.InnerException;
                        }
                        cell.Value = ex.Message;
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
        #endregion

        #region Menu enablement

        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MoveUpEnabled
        {
            get
            {
                // Enabled only when the table is editable, exactly one row is selected, and that
                // row is not the first. MoveDownEnabled below uses the same test against the last
                // row.
                return !DefineTableReadOnly &&
                    SelectedRowCount == 1 && !FirstRowSelected();
            }
        }

        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MoveDownEnabled
        {
            get
            {
                return !DefineTableReadOnly &&
                    SelectedRowCount == 1 && !LastRowSelected();
            }
        }

        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DeleteEnabled
        {
            get
            {
                // Deleting needs a selection and either an editable table or editable analysis
                // rules.
                return (!DefineTableReadOnly
                    || !AnalysisReadOnly) && ListHasSelectedItems;
            }
        }

        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool InsertEnabled
        {
            get
            {
                return !DefineTableReadOnly || !AnalysisReadOnly;
            }
        }

        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DefineTableReadOnly
        {
            get
            {
                // Read-only when security forbids edits, when the grid is read-only, when there is
                // no valid AFTable, or when the table is persisted externally.
                return IsSecurityReadOnly ||
                    ReadOnly ||
                    !AFBaseUserControl.AFValid(AFTable) ||
                    AFTable.ExternalPersist;
            }
        }

        protected void EnableMenuItems()
        {
            toolStripMenuItemInsert.Enabled = InsertEnabled;
            toolStripMenuItemMoveDown.Enabled = MoveDownEnabled;
            toolStripMenuItemMoveUp.Enabled = MoveUpEnabled;
            toolStripMenuItemDelete.Enabled = DeleteEnabled;
        }

        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AnalysisReadOnly
        {
            get
            {
                // Read-only also when neither the analysis-rule parent nor the time-rule parent is
                // valid, since there is then nothing to edit.
                return IsSecurityReadOnly ||
                    ReadOnly ||
                    (!AFBaseUserControl.AFValid(AnalysisRuleParent) && !AFBaseUserControl.AFValid(TimeRuleParent));
            }
        }

        #endregion

        #region Context menu "plumbing"
        private void contextMenuStripDataTable_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // On the define-table page the menu is cancelled if pending edits fail to commit. The
            // item states are refreshed only after a successful commit, so they reflect committed
            // data.
            if (IsDefineTablePage)
            {
                // we need to commit any outstanding changes before we proceed
                if (!CommitChanges())
                {
                    e.Cancel = true;
                    return;
                }
                EnableMenuItems();
            }
        }
        #endregion

        #region Misc
        private int HorizontalBorderWidth(bool oneSideOnly)
        {
            // The difference between outer and client width covers both borders. For example, 404
            // - 400 = 4, and oneSideOnly gives 2 with integer division.
            int borderWidth = Width - ClientSize.Width;
            if (borderWidth > 0 & oneSideOnly)
            {
                borderWidth /= 2;
            }
            return borderWidth;
        }

        private void scrVertical_VisibleChanged(object sender, System.EventArgs e)
        {
            // Each time the vertical bar is shown or hidden, the last column is adjusted through
            // AdjustLastColumn.
            AdjustLastColumn(false, true);
        }
        #endregion
        #endregion
        #endregion

        #region IAFControlSecurity Members
        /// <summary>
        /// Returns true if data is read only, either due to security or due to the
        /// grid being generically set to read only
        /// </summary>
        protected bool IsReadOnly(object inObj)
        {
            // Checks, in order: the grid's ReadOnly flag, the object's own security, then the
            // security of CollectionParent. The parent check is skipped when the object is the
            // parent itself.
            if (ReadOnly)
            {
                return true;
            }

            if (AFHelper.IsSecurityReadOnly(inObj))
            {
                return true;
            }

            // if the data can be modified, then maybe by an external object,
            // such as a parent's security object. This is probably irrelevant
            // in the case of a row, but does not hurt to test.
            return (!object.Equals(inObj, CollectionParent) &&
                (CollectionParent != null) &&
                AFHelper.IsSecurityReadOnly(CollectionParent));
        }
        #endregion

        #region Settings Menus
        public void ShowSettings()
        {
            // Acts only when exactly one row is highlighted. Errors are shown to the user rather
            // than thrown.
            if (AnalysisReadOnly) // use this test since the buttons are not in all cells!
            {
                return;
            }
            try
            {
                AFGridViewRows rows = AllHighlightedRows();
                if (rows != null && rows.Count == 1)
                {
                    ShowSettings(rows[0]);
                }
            }
            catch (System.Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
        }
        
        
		/// <summary>
        /// <para>Tests if the selected analysis rule has a control.</para>
        /// </summary>
        bool UsesControl(AFAnalysisRule analysisRule, bool readOnly)
        {
            // When the rule's plug-in supplies a control, that control is shown in the grid and
            // true is returned so the caller skips the dialog. The readOnly parameter is not read;
            // the grid's ReadOnly property is passed instead.
            bool isControl = AFPlugInEditor.UsesAControl(analysisRule);
            if (isControl)
            {
                Control userControl = AFPlugInEditor.GetRuleControl(analysisRule, ReadOnly);
                if (userControl != null)
                {
                    DrawingHelper.DisplayPlugInControl(this, userControl);
                }
            }
            return isControl;
        }
        bool UsesControl(AFTimeRule timeRule, bool readOnly)
        {
            // Same flow as the analysis-rule overload, for a time rule's plug-in control.
            bool isControl = AFPlugInEditor.UsesAControl(timeRule);
            if (isControl)
            {
                Control userControl = AFPlugInEditor.GetRuleControl(timeRule, ReadOnly);
                if (userControl != null)
                {
					DrawingHelper.DisplayPlugInControl(this, userControl);
                }
            }	
            return isControl;
        }

        private void ShowSettings(AFGridViewRow row)
        {
            Cursor oldCursor = Cursor;
            // The text button is kept only while it is visible, so its text can be updated with
            // the new ConfigString after the dialog returns OK.
            AFTextButtonCtrl textButton =
                afTextButtonCtrl != null && afTextButtonCtrl.Visible ? afTextButtonCtrl : null;
            if (row != null)
            {
                // Analysis rules are tried first, and that branch returns, so the time-rule branch
                // runs only for rows whose Tag is not an analysis rule.
                AFAnalysisRule analysisRule = row.Tag as AFAnalysisRule;
                if (analysisRule != null)
                {
                    try
                    {
                        // make the cursor busy
                        Cursor = Cursors.WaitCursor;
                        if (!UsesControl(analysisRule, ReadOnly))
                        {
                            AFPlugInEditor plugInEditor = new AFPlugInEditor();
                            // Only an OK result refreshes the row, updates the text button and
                            // raises OnSettingsChange; cancelling leaves everything unchanged. The
                            // finally restores the cursor on every path.
                            if (plugInEditor != null && plugInEditor.AnalysisRuleShowDialog(analysisRule, ReadOnly) == DialogResult.OK)
                            {                             
								UpdateRow(row, analysisRule);

								if (textButton != null)
								{
									textButton.Text = analysisRule.ConfigString;
								}

                                OnSettingsChange(new SettingChangeEventArgs(analysisRule));
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        DisplayErrorMessage(ex);
                    }
                    finally
                    {
                        Cursor = oldCursor;
                    }
                    return;
                }

                AFTimeRule timeRule = row.Tag as AFTimeRule;
                if (timeRule != null)
                {
                    try
                    {
                        // make the cursor busy
                        Cursor = Cursors.WaitCursor;
                        if (!UsesControl(timeRule, ReadOnly))
                        {
                            AFPlugInEditor plugInEditor = new AFPlugInEditor();
                            // Same handling as the analysis-rule branch: on OK the row is updated,
                            // the button shows the time rule's ConfigString and OnSettingsChange
                            // is raised.
                            if (plugInEditor != null && plugInEditor.TimeRuleShowDialog(timeRule, ReadOnly) == DialogResult.OK)
                            {
                                // In the case of the time rule form, we could present back a modified time
                                // on the row if one were computed (named time)

								UpdateRow(row, timeRule);

                                if (textButton != null)
                                {
                                	textButton.Text = timeRule.ConfigString;
                                }
                                OnSettingsChange(new SettingChangeEventArgs(timeRule));
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        DisplayErrorMessage(ex);
                    }
                    finally
                    {
                        Cursor = oldCursor;
                    }
                    return;
                }
            }
        }

        private void toolStripMenuItemSettings_Click(object sender, System.EventArgs e)
        {
            // Guards run in order: grid read-only, a parent of the wrong type, a failed check-out,
            // then a failed commit. Any one of them stops before a dialog opens.
            if (IsSecurityReadOnly || ReadOnly)
            {
                return;
            }

            // there can be no settings of the rule except within the
            // Analysis or the Analysis Template element!!! Not referenced elements
            object inObject = CollectionParent;
            if (!(inObject is AFAnalysis) && !(inObject is AFAnalysisTemplate))
            {
                return;
            }

            // A true result from DoACheckOutOrError aborts the command.
            if (DoACheckOutOrError(this))
            {
                return;
            }

            if (!CommitChanges())
            {
                return;
            }

            try
            {
                AFGridViewRow row = GetSingleSelectedRow();
                if (row != null)
                {
                    ShowSettings(row);                    
                }
            }
            catch (System.Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
        }
        #endregion

        #region Menu Related
        private void toolStripMenuItemMoveAnalysisRuleUp_Click(object sender, System.EventArgs e)
        {
            // Shows the wait cursor during the move, reports any error in a message box, and
            // always restores the cursor. The next two handlers use the same pattern.
            Cursor oldCursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                MoveAnalysisRuleUp();
            }
            catch (System.Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                Cursor = oldCursor;
            }
        }

        private void toolStripMenuItemMoveAnalysisRuleDown_Click(object sender, System.EventArgs e)
        {
            Cursor oldCursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                MoveAnalysisRuleDown();
            }
            catch (System.Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                Cursor = oldCursor;
            }
        }

        private void toolStripMenuItemDeletePlugIn_Click(object sender, System.EventArgs e)
        {
            Cursor oldCursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                DeleteSelectedPlugIns();
            }
            catch (System.Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                Cursor = oldCursor;
            }
        }

        public bool DeleteSelectedPlugIns()
        {
            // Does nothing and returns true when no rows are highlighted. Returns false when the
            // user does not answer Yes, or when the selection includes the top plug-in.
            AFGridViewRows selectedRows = AllHighlightedRows();
            if (selectedRows != null && selectedRows.Count > 0)
            {
                // confirm the delete
                string name = AFHelper.GetName(AFList);
                string text = string.Empty;
                // Several rows use the count-and-list-name message; a single row names the plug-in
                // parent and the selected rule.
                if (selectedRows.Count > 1)
                {
                    text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_DeleteAll,
                        selectedRows.Count, name);
                }
                else
                {
                    text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_Delete,
                        AFHelper.GetIdentityString(PlugInParentIdentity), AFHelper.GetName(selectedRows[0].Tag));
                }
                DialogResult result = DialogResult.OK; // press ahead
                using (AFMessageBox confirm = new AFMessageBox())
                {
                    confirm.ShowHelp = false;
                    confirm.Message = text;
                    confirm.Text = Properties.Resources.TITLE_Delete;
                    confirm.SetStandardIcon(MessageBoxIcon.Question);
                    confirm.YesNo = true;
                    confirm.HelpButton = false;
                    result = confirm.ShowDialog(this);
                }
                if (result != DialogResult.Yes)
                {
                    return false;
                }
                
                // check if we have the parent tag in the list. If so, do not delete it.
                if (IncludesTopPlugIn(selectedRows))
                {
                    return false;
                }
                
                // create a dictionary so we can make a second pass and weed out
                // all children selected for deletion where a parent is to be deleted.
                HybridDictionary hybridDictionary = new HybridDictionary();
                foreach (AFGridViewRow row in selectedRows)
                {
                    if (row != null)
                    {
                        AFAnalysisRule analysisRule = row.Tag as AFAnalysisRule;
                        if (analysisRule != null)
                        {
                            hybridDictionary[analysisRule] = null;
                        }
                        else
                        {
                            AFTimeRule timeRule = row.Tag as AFTimeRule;
                            if (timeRule != null)
                            {
                                hybridDictionary[timeRule] = null;
                            }
                        }
                    }
                }

                // Drops any rule whose ancestor is also selected. For example, with a parent P and
                // its child C both selected, the set {P, C} shrinks to {P}.
                foreach (AFGridViewRow row in selectedRows)
                {
                    if (row != null)
                    {
                        AFAnalysisRule analysisRule = row.Tag as AFAnalysisRule;
                        if (analysisRule != null)
                        {
                            if (AncestorInDictionary(analysisRule, hybridDictionary))
                            {
                                hybridDictionary.Remove(analysisRule);
                            }
                        }
                        else
                        {
                            AFTimeRule timeRule = row.Tag as AFTimeRule;
                            if (timeRule != null && AncestorInDictionary(timeRule, hybridDictionary))
                            {
                                hybridDictionary.Remove(timeRule);
                            }
                        }
                    }
                }

                // Removes each remaining analysis rule from its parent's AnalysisRules collection;
                // a rule with no parent is left as it is.
                foreach (DictionaryEntry entry in hybridDictionary)
                {
                    AFAnalysisRule analysisRule = entry.Key as AFAnalysisRule;
                    if (analysisRule != null && analysisRule.Parent != null)
                    {
                        analysisRule.Parent.AnalysisRules.Remove(analysisRule);
                    }
                }
            }
            return true;
        }

        protected bool AncestorInDictionary(AFAnalysisRule analysisRule, HybridDictionary dictionary)
        {
            // Returns false for a null rule, a null dictionary or an empty dictionary. Otherwise
            // it follows Parent links up to the root and returns true at the first ancestor found
            // in the set.
            if (analysisRule == null || dictionary == null || dictionary.Count <= 0)
                            {
                return false;
            }

            // walk up the family tree - if any ancestor is in the dictionary, then the child
            // removal is redundant, but should not be removed
            for (AFAnalysisRule parent = analysisRule.Parent; parent != null; parent = parent.Parent)
            {
                if (dictionary.Contains(parent))
                {
                    return true;
                }
            }
            return false;
        }

        protected bool AncestorInDictionary(AFTimeRule timeRule, HybridDictionary dictionary)
        {
            // no time rules are sub-plugins
            return false;
        }

        protected bool IncludesTopPlugIn(ArrayList selectedRows)
        {
            // True when any selected row's Tag is the grid's analysis-rule parent or time-rule
            // parent. Those parents must not be deleted from this grid.
            if (selectedRows == null || selectedRows.Count <= 0)
            {
                return false;
            }
            if (AnalysisRuleParent != null || TimeRuleParent != null)
            {
                foreach (AFGridViewRow row in selectedRows)
                {
                    if (row != null)
                    {
                        if (object.Equals(row.Tag, AnalysisRuleParent) ||
                            object.Equals(row.Tag, TimeRuleParent))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PlugInSettingsEnabled
        {
            get
            {
                // Settings can be opened only when analysis rules are editable and exactly one row
                // is highlighted.
                AFGridViewRows highlightedRows = AllHighlightedRows();
                return !AnalysisReadOnly && (highlightedRows != null && highlightedRows.Count == 1);
            }
        }
        #endregion
    }
}
