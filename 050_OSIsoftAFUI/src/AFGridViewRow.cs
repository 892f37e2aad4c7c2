/*
 * Models one row of a hierarchical, owner-drawn grid: it holds its own cells and an ordered list
 * of child rows, so rows form a tree whose pre-order walk gives both the displayed order and the
 * RowIndex values. Layout values such as height, shift width and row header width come from the
 * parent container (GridViewCellParent) or else the grid (GridView), with the row's own field only
 * as a last fallback. Painting runs through Paint, which first refreshes the cached tree
 * indentation and sets StartPosition, then paints cells, and then the row header, whose open/close
 * glyph and dotted hierarchy lines read that StartPosition. The same row acts as a UI Automation
 * provider and owns a nested legacy accessible object; both send navigation, selection and focus
 * requests back to the grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// A row is both a cell (through its base class) and a container of child rows; the automation
	/// interfaces expose it as a selectable, expandable item whose children are its cells.
	/// </summary>
	public class AFGridViewRow : AFGridViewCellBase, IGridCellBase, IDisposable, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ISelectionItemProvider, IExpandCollapseProvider
	{
		/// <summary>
		/// Child rows, created on first read of Rows; while null, RowCount reports 0 and the
		/// indexer returns null.
		/// </summary>
		protected AFGridViewRows mRows;
		/// <summary>
		/// Cells of this row, left null until Cells is read, when the grid is asked to fill them;
		/// CellsCreated tests this field so it can check without triggering creation.
		/// </summary>
		protected AFGridViewCells mCells;
		/// <summary>
		/// Null for top-level rows; set by Add, AddUnique and Insert when a row is placed under
		/// another.
		/// </summary>
		protected AFGridViewRow mParentRow;
		/// <summary>
		/// Dotted gray pen for tree lines, created on first use by GetHierarchyLinePen and released
		/// in Dispose.
		/// </summary>
		protected Pen mHierarchyLinePen;
		protected bool mbRowHeaderVisible;
		protected bool mbHasChildren;
		protected bool mUseNumericSort;
		protected bool mUseIndividualRowColor;
		protected int mRowHeaderWidth;
		/// <summary>
		/// Cached width of the tree indentation area measured from the row's left edge;
		/// RowHeaderVisible sets it to -1, which makes CalculateOpenClosedWidth recompute it.
		/// </summary>
		protected int mOpenCloseImageWidthCache;
		protected Image mTreeImage;
		protected AFRowCellStyle mAFRowCellStyle;
		protected AFBaseSearchCriteria mBaseSearchCriteria;
		/// <summary>
		/// Created lazily by AccessibilityObject and reused for the life of the row.
		/// </summary>
		internal AFGridViewRowAccessibleObject mAccessibleObject;
		/// <summary>
		/// Caches for GetSafeToString and GetShortSafeToString; ClearSafeStrings resets both to
		/// null so the next call rebuilds them.
		/// </summary>
		private string mSafeRowString;
		private string mShortSafeRowString;
		// This is the path above me
		private string mParentRowsPath;
		// This is used by the OverriddenRowPaint routine so that it knows where the row actually starts.
		protected int mStartPosition;
		/// <summary>
		/// Width from the last Paint; the automation bounding rectangle reads it.
		/// </summary>
		private int mLastPaintedWidth;
		/// <summary>
		/// Accessible child last reported through AFAccessibilityNotifyClients; the nested
		/// accessible object returns it from GetSelected.
		/// </summary>
		private AccessibleObject mSelectedAccessibilityObject;
		// This is used when we want to put a value in this row and not have the row editable, like errors, or non editable versions
		// being sent to us
		private string mOverrideText;
		// This caches off the font used for the override
		private Font mOverrideFont;
		// This caches off the bounds used for the override
		private Rectangle mOverrideBounds;

		public override Image TreeImage
		{
			get { return mTreeImage; }
			set { mTreeImage = value; }
		}

		/// <summary>
		/// Rows start expanded; setting ItemsOpened hides or shows the direct children.
		/// </summary>
		protected bool mbItemsOpened = true;
		protected int mCurrentColumnIndex = -1;
		/// <summary>
		/// Stays -1 until SetRowIndex or the RowIndex setter assigns a position.
		/// </summary>
		protected int mRowIndex = -1;
		/// <summary>
		/// Pixels added after the glyph and its connector in VerticalTreeWidth.
		/// </summary>
		protected int mOpenClosedRightMargin = 8;
		/// <summary>
		/// -1 means no column carries override text.
		/// </summary>
		private int mOverrideColumnIndex = -1;

		#region AFGridViewRow Constructors

		/// <summary>
		/// Rows made without a grid or container start at 20 by 20; the other constructors leave
		/// sizing to the base class.
		/// </summary>
		public AFGridViewRow()
			: base()
		{
			mWidth = 20;
			mHeight = 20;
		}

		public AFGridViewRow(AFGridViewBase gridView)
			: base(gridView)
		{
		}

		public AFGridViewRow(IGridViewCellParent gridViewCellParent)
			: base(gridViewCellParent)
		{
		}

		/// <summary>
		/// Releases the resources held by the row.
		/// </summary>
		public virtual void Dispose()
		{
			// Any exception while disposing the pen is ignored so Dispose always returns normally.
			try
			{
				if (mHierarchyLinePen != null)
				{
					mHierarchyLinePen.Dispose();
					mHierarchyLinePen = null;
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Gives a clone its own row style and its own copies of the cells, each pointed back to
		/// the clone through OwningRow, so edits to the clone's cells do not reach this row.
		/// </summary>
		protected override void DeepCopy(object clone)
		{
			base.DeepCopy(clone);

			AFGridViewRow inClone = clone as AFGridViewRow;
			if (inClone == null)
				return;

			if (mAFRowCellStyle != null)
				inClone.mAFRowCellStyle = mAFRowCellStyle.Clone();

			if (mCells != null && mCells.Count > 0)
			{
				inClone.mCells = new AFGridViewCells();
				foreach (AFGridViewCell cell in mCells)
				{
					// Add returns the position of the new cell, which is read back to set its
					// owner.
					int newIndex = inClone.mCells.Add(cell.Clone());
					AFGridViewCell newCell = inClone.mCells[newIndex];
					if (newCell != null)
						newCell.OwningRow = inClone;
				}
			}
		}

		public AFGridViewRow Clone()
		{
			AFGridViewRow inClone = null;

			// MemberwiseClone copies every field, including ParentRow and the cached strings;
			// DeepCopy then replaces the style and the cells.
			inClone = this.MemberwiseClone() as AFGridViewRow;
			DeepCopy(inClone);

			// Dropping the child list means the clone starts with no children; Rows creates an
			// empty list on demand.
			inClone.mRows = null;

			return inClone;
		}

		public AFGridViewRow CloneFilterRow()
		{
			// Filter rows are copied in exactly the same way as any other row.
			return Clone();
		}

		#endregion

		public AFBaseSearchCriteria BaseSearchCriteria
		{
			get { return mBaseSearchCriteria; }
			set { mBaseSearchCriteria = value; }
		}

		/// <summary>
		/// Reads go through Index and writes set the same field, so RowIndex and Index always
		/// agree.
		/// </summary>
		public override int RowIndex
		{
			get
			{
				return this.Index;
			}
			set
			{
				mRowIndex = value;
			}
		}

		/// <summary>
		/// True when the row has no cells of its own and sort values must be looked up from the
		/// owner by Tag.
		/// </summary>
		public bool GetSortValueFromRow
		{
			get
			{
				return mCells == null;
			}
		}

		/// <summary>
		/// Picks the sort key for a column: the cell's BaseTag when the cell uses it, a GanttObject
		/// built from start and end times for Gantt cells, otherwise the cell Value. When the
		/// column is beyond this row's cells, the parent container and then the grid are asked by
		/// this row's Tag; with neither, the result is null.
		/// </summary>
		public object GetSortValue(int sortColumn)
		{
			if (mCells != null && sortColumn < mCells.Count)
			{
				AFGridViewCellBase cell = mCells[sortColumn];
				if (cell != null && cell.UsesBaseTag)
					return cell.BaseTag;

				if (cell != null && cell.IsGanttCell)
					return new AFGridViewBase.GanttObject(cell.StartTime, cell.EndTime);

				return cell.Value;
			}

			// We are missing cells so value is from our parent or something
			if (GridViewCellParent != null)
				return GridViewCellParent.GetSortValue(this.Tag, sortColumn);

			if (GridView != null)
				return GridView.GetSortValue(this.Tag, sortColumn);

			return null;
		}

		/// <summary>
		/// Text form of a column for sorting. Within range a non-null cell gives its ToString and a
		/// null cell gives null; outside range the owner's value is used, where null becomes an
		/// empty string, strings pass through and other values go through GetPaintString.
		/// </summary>
		public string GetSortCellString(int sortColumn)
		{
			if (mCells != null && sortColumn < mCells.Count)
			{
				AFGridViewCellBase cell = mCells[sortColumn];
				if (cell != null)
					return cell.ToString();
				else
					return null;
			}

			// We are missing cells so value is from our parent or something
			object val = null;
			if (GridViewCellParent != null)
				val = GridViewCellParent.GetSortValue(this.Tag, sortColumn);
			else if (GridView != null)
				val = GridView.GetSortValue(this.Tag, sortColumn);

			// If null then return an empty string
			if (val == null)
				return string.Empty;

			if (val is string)
				return val as string;

			return GetPaintString(val, false);
		}

		public override bool UseIndividualRowColor
		{
			get { return mUseIndividualRowColor; }
			set
			{
				mUseIndividualRowColor = value;

				// Turning per-row colours on guarantees a style object exists, so Paint can read
				// its RowStyle and CellStyle.
				if (value && this.RowCellStyle == null)
					this.RowCellStyle = new AFRowCellStyle();
			}
		}

		public override AFRowCellStyle RowCellStyle
		{
			get { return mAFRowCellStyle; }
			set { mAFRowCellStyle = value; }
		}

		#region Getters/Setters and Misc

		public override string ToString()
		{
			return ToString(false);
		}

		/// <summary>
		/// Attribute rows show their parent path unless ignoreFullPath is set; every row then falls
		/// back in turn to the tag's name, the tag's own ToString, the painted form of Value and
		/// finally an empty string.
		/// </summary>
		private string ToString(bool ignoreFullPath)
		{
			string retstr = string.Empty;

			object tag = this.Tag;

			if (tag is AFAttribute && !ignoreFullPath)
			{
				retstr = AFHelper.GetParentPath(tag);
				if (!string.IsNullOrEmpty(retstr))
				{
					return retstr;
				}
			}
			retstr = AFHelper.GetName(tag);
			if (!string.IsNullOrEmpty(retstr))
			{
				return retstr;
			}

			if (tag != null)
				return tag.ToString();
			else if (this.Value != null)
				return GetPaintString(this.Value);

			return string.Empty;
		}

		/// <summary>
		/// Never returns null: the list is created on first read, so reading it also allocates;
		/// code that must not allocate checks mRows or RowCount instead.
		/// </summary>
		public AFGridViewRows Rows
		{
			get
			{
				if (mRows == null)
					mRows = new AFGridViewRows();

				return mRows;
			}
		}

		/// <summary>
		/// A missing list or out-of-range index gives null instead of throwing, which is why
		/// callers test the result.
		/// </summary>
		public AFGridViewRow this[int index]
		{
			get
			{
				if (mRows == null || index < 0 || index >= mRows.Count)
					return null;

				return mRows[index];
			}
		}

		/// <summary>
		/// Inherited from the parent container, else the grid, else 0; RowHeaderWidth,
		/// OpenedClosedLeftMargin and ShiftOverForRowHeader use the same fallback order.
		/// </summary>
		public int ShiftWidth
		{
			get
			{
				if (GridViewCellParent != null)
					return GridViewCellParent.ShiftWidth;
				else if (GridView != null)
					return GridView.ShiftWidth;
				else
					return 0;
			}
		}

		/// <summary>
		/// The row's own mRowHeaderWidth is used only when the row has neither a container nor a
		/// grid.
		/// </summary>
		public int RowHeaderWidth
		{
			get
			{
				if (GridViewCellParent != null)
					return GridViewCellParent.RowHeaderWidth;
				else if (GridView != null)
					return GridView.RowHeaderWidth;

				return mRowHeaderWidth;
			}
		}

		/// <summary>
		/// A flat-list grid hides the hierarchy, so every row then reports no children whatever
		/// mbHasChildren holds.
		/// </summary>
		public virtual bool HasChildren
		{
			get
			{
				// If the grid view is told show simple list then no children are used.  
				if (GridView != null && GridView.ShowFlatList)
					return false;

				return mbHasChildren;
			}
			set { mbHasChildren = value; }
		}

		public AFGridViewRow ParentRow
		{
			get { return mParentRow; }
			set { mParentRow = value; }
		}

		/// <summary>
		/// Invalidates both cached row strings after the base caches are cleared.
		/// </summary>
		internal override void ClearSafeStrings()
		{
			base.ClearSafeStrings();

			mSafeRowString = null;
			mShortSafeRowString = null;
		}

		/// <summary>
		/// Element rows use the path built from their parent rows; all others use the base text.
		/// DontIncludeFullPath is raised only while the string is built and the finally block
		/// always lowers it again, even if building throws; the result is cached until
		/// ClearSafeStrings.
		/// </summary>
		internal override string GetSafeToString()
		{
			if (mSafeRowString == null)
			{
				try
				{
					DontIncludeFullPath = true;
					if (Tag is AFElement)
						mSafeRowString = GetParentRowsPath();
					else
						mSafeRowString = base.GetSafeToString();
				}
				finally
				{
					DontIncludeFullPath = false;
				}
			}

			return mSafeRowString;
		}

		/// <summary>
		/// Short form built with ignoreFullPath, so attribute rows show only their name; cached and
		/// guarded the same way as GetSafeToString.
		/// </summary>
		protected string GetShortSafeToString()
		{
			if (mShortSafeRowString == null)
			{
				try
				{
					DontIncludeFullPath = true;
					mShortSafeRowString = ToString(true);
				}
				finally
				{
					DontIncludeFullPath = false;
				}
			}

			return mShortSafeRowString;
		}

		// Builds the row path from all the parents that we have been given.
		internal string GetParentRowsPath()
		{
			// Recursion reaches the top row first, so segments come out root first, each level
			// adding its GetFullPathName joined by a backslash; an empty ancestor path adds no
			// separator. If the top row yields Plant and this row yields Pump1, the result is
			// Plant\Pump1.
			StringBuilder sb = new StringBuilder();

			if (ParentRow != null)
			{
				string strPath = ParentRow.GetParentRowsPath();
				if (!string.IsNullOrEmpty(strPath))
				{
					sb.Append(strPath);
					sb.Append(@"\");
				}
			}

			sb.Append(GetFullPathName());
			return sb.ToString();
		}

		// builds out the path from the parent that the UI gave us.
		internal void BuildParentRowsPath(string parentName)
		{
			// Nothing is stored when either the parent name or this row's tag name is empty, so
			// ParentRowsPath keeps its old value; parent Plant with tag name Pump1 gives
			// Plant\Pump1.
			if (string.IsNullOrEmpty(parentName))
				return;

			string name = Tag != null ? AFHelper.GetName(Tag) : null;
			if (string.IsNullOrEmpty(name))
				return;

			StringBuilder sb = new StringBuilder();
			sb.Append(parentName);
			sb.Append(@"\");
			sb.Append(name);
			this.ParentRowsPath = sb.ToString();
		}

		// Builds out the path from the parent row that is sent
		internal void BuildParentRowsPath(AFGridViewRow parentRow)
		{
			if (parentRow == null)
				return;

			// Prefers the parent's already built path so paths grow one level at a time down the
			// tree; a parent without one contributes just its tag name.
			string strPath = parentRow.ParentRowsPath;
			if (string.IsNullOrEmpty(strPath))
			{
				if (parentRow.Tag != null)
					strPath = AFHelper.GetName(parentRow.Tag);
			}
			if (string.IsNullOrEmpty(strPath))
				return;

			BuildParentRowsPath(strPath);
		}

		internal string ParentRowsPath
		{
			get { return mParentRowsPath; }
			set { mParentRowsPath = value; }
		}

		public bool ContainsWaitIconCell
		{
			get;
			set;
		}

		/// <summary>
		/// Numbers this row and its descendants in pre-order, matching display order. A row given 5
		/// whose first child has one child and who has a second child gives 5, 6, 7 and 8, leaving
		/// rowIndex at 9 for the next sibling; hidden and collapsed rows are numbered too.
		/// </summary>
		protected void SetRowIndex(ref int rowIndex)
		{
			// Set my index
			RowIndex = rowIndex++;
			// Now get all my children
			for (int i = 0; i < this.RowCount; ++i)
			{
				AFGridViewRow inRow = this[i];
				if (inRow != null)
					inRow.SetRowIndex(ref rowIndex);
			}
		}

		/// <summary>
		/// Works on mCells rather than the cells argument, so the Cells setter calls it before
		/// replacing mCells to detach the old cells and again afterwards to attach the new ones.
		/// </summary>
		protected void SetOwningRow(AFGridViewCells cells, bool bClear)
		{
			if (mCells == null)
				return;

			for (int i = 0; i < mCells.Count; ++i)
			{
				if (bClear == false)
				{
					mCells[i].OwningRow = this;
				}
				else
				{
					mCells[i].OwningRow = null;
				}
			}
		}
		#endregion

		#region Paint for AFGridViewRow

		protected int OpenedClosedLeftMargin
		{
			get
			{
				if (GridViewCellParent != null)
					return GridViewCellParent.OpenedClosedLeftMargin;
				else if (GridView != null)
					return GridView.OpenedClosedLeftMargin;
				else
					return 4;
			}
		}

		/// <summary>
		/// Open rows with children measure ClosedImage and all others OpenedImage, matching the
		/// glyph PaintOpenedClosed draws.
		/// </summary>
		protected Point GetOpenedImageLocation(Rectangle cellBounds)
		{
			Image image = null;
			// Get the image to calculate for
			if (ItemsOpened && this.RowCount > 0)
				image = ClosedImage;
			else
				image = OpenedImage;
			// Now calc off this image alone
			return GetOpenedImageLocation(cellBounds, image);
		}

		protected int OpenClosedRightMargin
		{
			get { return mOpenClosedRightMargin; }
		}

		/// <summary>
		/// Horizontal room for one tree level: the glyph, half a glyph for the connector and the
		/// right margin; a 16 pixel glyph with the default margin of 8 gives 16 + 8 + 8 = 32.
		/// </summary>
		protected int VerticalTreeWidth(int width)
		{
			return width + (width / 2) + OpenClosedRightMargin;
		}

		protected int VerticalTreeWidth(Image image)
		{
			// A missing glyph takes no room.
			if (image == null)
				return 0;
			return VerticalTreeWidth(image.Width);
		}

		protected int OpenCloseImageWidthCache
		{
			get { return mOpenCloseImageWidthCache; }
			set { mOpenCloseImageWidthCache = value; }
		}

		/// <summary>
		/// True only when the parent exists and is a group row.
		/// </summary>
		protected bool IsParentGroupRow
		{
			get
			{
				if (ParentRow == null)
					return false;

				return ParentRow.IsGroupRow;
			}
		}

		/// <summary>
		/// Measures against a rectangle at the origin, so the result is an absolute width from the
		/// row's left edge. Without a given image the wider glyph is used so either fits; callers
		/// make sure both glyphs exist. The width is the glyph's X plus one VerticalTreeWidth, and
		/// openClosedWidth only ever grows.
		/// </summary>
		private void CalculateOpenCloseImageWith(Image image, ref int openClosedWidth)
		{
			// Get the rectangle
			Rectangle inbounds = new Rectangle(0, 0, this.Size.Width, this.Size.Height);
			// Get the image to calculate for
			if (image == null)
			{
				if (ClosedImage.Width > OpenedImage.Width)
					image = ClosedImage;
				else
					image = OpenedImage;
			}
			// Get the location for the image
			Point inloc = GetOpenedImageLocation(inbounds, image);
			// Get width from this
			int width = inloc.X + VerticalTreeWidth(image.Width);
			// If that is greater then set it
			if (width > openClosedWidth)
				openClosedWidth = width;
		}

		/// <summary>
		/// Only tree-style grids have an indentation area. The cache is refreshed when asked or
		/// after it was reset to a negative value; rows at level 0, rows whose owner has no
		/// children and rows missing a glyph keep the passed-in width, which is still cached as is.
		/// </summary>
		protected void CalculateOpenClosedWidth(Image image, ref int openClosedWidth, bool bRecalculate)
		{
			if (!UseLikeATree)
				return;

			// Min level is 0 so this maybe negative to start with...
			int level = AncestorLevelCount();

			// Now do we need to get a new one?
			if (bRecalculate || OpenCloseImageWidthCache < 0)
			{
				// We need to figure out how wide we will be...
				if (OwnerContainsChildren && level > 0 &&
					 ClosedImage != null && OpenedImage != null)
				{
					// Yupper, so get the max width
					int width = openClosedWidth;
					// Now check the open and closed images to get width based upon the levels, etc.
					CalculateOpenCloseImageWith(image, ref width);
					// Now check the width against the original and set it if it is wider
					if (width > openClosedWidth)
						openClosedWidth = width;
				}
				// Cache this off
				OpenCloseImageWidthCache = openClosedWidth;
			}
		}

		/// <summary>
		/// Left offset where cells begin in tree mode. An active filter collapses it to 0. Without
		/// recalculation the cache is returned; with it, the width starts from ShiftWidth and
		/// widens for this row's depth, refreshing the cache. With ShiftWidth 20, 16 pixel glyphs,
		/// level 2 and margin 4, the glyph sits at 36 and the width becomes 36 + 32 = 68.
		/// </summary>
		public int OpenedClosedImageWidth(bool bRecalculate)
		{
			if (FilterActive)
				return 0;
			// Start with cache or shift width
			int openClosedWidth = OpenCloseImageWidthCache;
			// If we want a recalc then set this to shift width and then continue.
			if (bRecalculate)
				openClosedWidth = ShiftWidth;
			// Are we looking like a tree?
			if (!UseLikeATree)
				return openClosedWidth;
			// Now we may have to recalculate the width
			if (bRecalculate)
				CalculateOpenClosedWidth(null, ref openClosedWidth, bRecalculate);
			return openClosedWidth;
		}

		/// <summary>
		/// Same location as the two-argument overload, but also returns the indentation width
		/// through openClosedWidth: the cached value, or a recomputed one when bRecalculate is set
		/// in tree mode.
		/// </summary>
		protected Point GetOpenedImageLocation(Rectangle cellbounds, Image image, ref int openClosedWidth, bool bRecalculate)
		{
			openClosedWidth = OpenCloseImageWidthCache;
			// If we want a recalc then set this to shift width and then continue.
			if (bRecalculate)
				openClosedWidth = ShiftWidth;

			// Now get the rectangle
			Point pt = GetOpenedImageLocation(cellbounds, image);

			// Now we may have to recalculate the width
			if (bRecalculate && UseLikeATree)
				CalculateOpenClosedWidth(image, ref openClosedWidth, bRecalculate);

			return pt;
		}

		protected Point GetOpenedImageLocation(Rectangle cellBounds, Image image)
		{
			Point retPoint = new Point(0, 0);
			if (image == null)
				return retPoint;

			// The centring fixes only Y; X is then replaced by one glyph width per non-group
			// ancestor from the left edge, kept inside the bounds, plus the left margin. A 16
			// pixel glyph at level 2 with left 0 and margin 4 gives X = 36.
			retPoint = GetCenterLocation(new Rectangle(cellBounds.Left, cellBounds.Location.Y, this.Size.Width, this.Size.Height), image.Size);
			// See how many ancestors we contain
			int level = AncestorLevelCount();
			// Move it over the image size times the the level right
			retPoint.X = (image.Width * level) + cellBounds.Left;
			// If we end up beyond the bounds the back off.
			if (retPoint.X < cellBounds.X)
				retPoint.X = cellBounds.X;
			// Pad it more so that the normal location needs a little more to the left
			retPoint.X += OpenedClosedLeftMargin;

			// Return the point so that we can display
			return retPoint;
		}

		protected AFGridViewRow AFParentRow
		{
			get { return ParentRow; }
		}

		/// <summary>
		/// Position of the parent's glyph in these bounds, used to place the vertical line joining
		/// siblings; top-level rows get (0, 0).
		/// </summary>
		protected Point GetParentImageLocation(Rectangle cellBounds, Image image)
		{
			Point returnPoint = new Point(0, 0);
			if (null == this.ParentRow)
				return returnPoint;

			if (null != this.AFParentRow)
				returnPoint = AFParentRow.GetOpenedImageLocation(cellBounds, image);
			// Return the point so that we can display
			return returnPoint;
		}

		/// <summary>
		/// Whether row is the last visible child of this row: true if it is the final entry or
		/// every later sibling is hidden. Hidden rows, an empty list or a missing list give false.
		/// </summary>
		protected bool IsLastItem(AFGridViewRow row)
		{
			if (mRows == null)
				return false;

			if (row == null || row.Visible == false || this.RowCount <= 0)
				return false;

			// If we are the last row then return true
			int index = Rows.IndexOf(row);
			if (index == RowCount - 1)
				return true;

			// If all other rows are not visible then we are the last row
			bool isLast = true;
			for (int i = index + 1; i < mRows.Count; ++i)
			{
				AFGridViewRow gridRow = mRows[i];

				if (gridRow != null && gridRow.Visible == true)
				{
					isLast = false;
					break;
				}
			}

			return isLast;
		}

		protected bool IsLastItem()
		{
			// Top-level rows are never treated as last or first, because only a parent can answer.
			if (null == AFParentRow)
				return false;

			return AFParentRow.IsLastItem(this);
		}

		/// <summary>
		/// Mirror of IsLastItem: true when row is the first entry or every earlier sibling is
		/// hidden.
		/// </summary>
		protected bool IsFirstItem(AFGridViewRow row)
		{
			if (mRows == null)
				return false;

			if (row == null || row.Visible == false || this.RowCount <= 0)
				return false;

			// If we are the first row then return true
			int index = Rows.IndexOf(row);
			if (index == 0)
				return true;

			// If all other rows are not visible then we are the first row
			bool isFirst = true;
			for (int i = 0; i < index; ++i)
			{
				AFGridViewRow gridRow = mRows[i];

				if (gridRow != null && gridRow.Visible == true)
				{
					isFirst = false;
					break;
				}
			}

			return isFirst;
		}

		protected bool IsFirstItem()
		{
			if (null == AFParentRow)
				return false;

			return AFParentRow.IsFirstItem(this);
		}

		protected Pen GetHierarchyLinePen()
		{
			// Built once and reused for every tree line of this row; Dispose releases it.
			if (mHierarchyLinePen == null)
			{
				mHierarchyLinePen = new Pen(Color.Gray);
				mHierarchyLinePen.DashStyle = DashStyle.Dot;
			}
			return mHierarchyLinePen;
		}

		protected int NumberOfVisibleChildren()
		{
			return NumberOfVisibleChildren(this);
		}

		/// <summary>
		/// Returns 0 when this row has no list or the given row is hidden or has no children;
		/// otherwise counts the visible rows in this row's own child list.
		/// </summary>
		protected int NumberOfVisibleChildren(AFGridViewRow row)
		{
			if (mRows == null)
				return 0;

			if (row == null || row.Visible == false || row.Rows == null || row.RowCount <= 0)
				return 0;

			// return the visible count
			int counter = 0;
			foreach (AFGridViewRow childRow in mRows)
			{
				if (childRow != null && childRow.Visible == true)
					counter++;
			}

			return counter;
		}

		/// <summary>
		/// Counts the direct children for which NumberOfVisibleChildren reports a positive count.
		/// </summary>
		protected int NumberOfChildrenContainingChildren()
		{
			int count = 0;

			for (int i = 0; i < RowCount; i++)
			{
				AFGridViewRow row = this[i];
				if (NumberOfVisibleChildren(row) > 0)
					count++;
			}

			return count;
		}

		/// <summary>
		/// Draws the dotted tree lines within this row's height. Walking from this row up through
		/// its ancestors, each level whose parent is open, not a group row and has visible children
		/// gets a vertical line at the parent glyph's connector X. The line spans the whole row
		/// while that level still has a later visible sibling, so it joins up with the same line
		/// drawn in rows below.
		/// </summary>
		protected void DrawParentLines(Graphics graphics, Rectangle cellBounds)
		{
			// If we don't need it then just return
			if (UseLikeATree == false)
				return;
			// No need for these if we are not visible, we are not on the screen...
			if (Visible == false)
				return;
			// Create the image we need
			Image image = ClosedImage;

			// This is the pen we are going to use to draw
			Pen hierarchyPen = null;
			// Vertical middle of the row, where horizontal legs and half-height lines end.
			int iterY = (cellBounds.Top + cellBounds.Bottom) / 2;
			if (ParentRow == null)
				return;

			hierarchyPen = GetHierarchyLinePen();
			AFGridViewRow iterRow = this;

			int openClosedWidth = 0;
			Point iterPoint = GetOpenedImageLocation(cellBounds, image, ref openClosedWidth, false);
			// Centre X of this row's own glyph, where its horizontal leg begins.
			int iterX = iterPoint.X + (image.Width / 2);
			// Setup
			while (iterRow != null && iterRow.Visible)
			{
				if (null != iterRow.AFParentRow && !iterRow.AFParentRow.IsGroupRow && iterRow.AFParentRow.ItemsOpened && iterRow.AFParentRow.NumberOfVisibleChildren() > 0)
				{
					iterPoint = iterRow.GetParentImageLocation(cellBounds, image);
					int iterImageX = iterPoint.X + image.Width + (image.Width / 2);
					if (!iterRow.IsLastItem())
					{
						graphics.DrawLine(hierarchyPen, new Point(iterImageX, cellBounds.Top), new Point(iterImageX, cellBounds.Bottom));
					}
					else
					{
						// With pre-order numbering from SetRowIndex ancestors carry smaller
						// indexes, so this half-height line, the upper stroke of an L, is drawn
						// only at this row's own level.
						if (this.RowIndex <= iterRow.RowIndex)
						{
							// Last of the items so we draw down to the middle
							graphics.DrawLine(hierarchyPen, new Point(iterImageX, cellBounds.Top), new Point(iterImageX, iterY));
						}
					}
					if (iterRow == this)
					{
						// Short leg	
						int legLength = StartPosition - iterX;
						graphics.DrawLine(hierarchyPen, new Point(iterX, iterY), new Point(iterX + legLength, iterY));
					}
				}
				iterRow = iterRow.AFParentRow;
			}
		}
		#endregion

		#region Sorting/paint AFGridViewRow

		public bool IsParentNull()
		{
			return null == ParentRow;
		}

		public bool ParentsEqual(AFGridViewRow row)
		{
			// Compares parents by reference, so two top-level rows, both with null parents, count
			// as siblings.
			if (row == null)
				return false;

			return ReferenceEquals(ParentRow, row.ParentRow);
		}

		public bool UseNumericSort
		{
			get { return mUseNumericSort; }
			set { mUseNumericSort = value; }
		}

		/// <summary>
		/// Sorts this row's child list and then, recursively, each visible child's list, passing
		/// the numeric-sort choice down; hidden children keep their own order. Every level of the
		/// recursion raises a structure-reordered automation event on the grid.
		/// </summary>
		public void SortColumn(int columnIndex, SortOrder sortOrder, int secondarySortColumnIndex)
		{
			if (RowCount <= 0)
				return;

			mRows.UseNumericSort = this.UseNumericSort;
			mRows.Sort(columnIndex, sortOrder, secondarySortColumnIndex);

			for (int i = 0; i < this.RowCount; i++)
			{
				AFGridViewRow row = this[i];
				// Now sort any of my children of the row.
				if (row != null && row.Visible)
				{
					row.UseNumericSort = this.UseNumericSort;
					row.SortColumn(columnIndex, sortOrder, secondarySortColumnIndex);
				}
			}

			if (GridView != null)
				GridView.IssueAutomationStructureReorderedChange(true);
		}

		/// <summary>
		/// This will mark all rows from this point on to be deleted at the next rebuild
		/// </summary>
		public void MarkForDeletion()
		{
			// We mark ourselves first
			MarkedForDeletion = true;
			// Then all our children
			for (int i = 0; i < RowCount; ++i)
			{
				AFGridViewRow row = this[i];
				// Hidden children, and their whole subtrees, are left unmarked.
				if (row != null && row.Visible)
				{
					row.MarkForDeletion();
				}
			}
		}

		/// <summary>
		/// Appends the visible descendants, not this row itself, in pre-order to rows, creating the
		/// list when null; a hidden child's subtree is skipped entirely.
		/// </summary>
		public void RebuildRows(ref AFGridViewRows rows)
		{
			if (rows == null)
				rows = new AFGridViewRows();

			for (int i = 0; i < this.RowCount; ++i)
			{
				AFGridViewRow row = this[i];
				if (row != null && row.Visible)
				{
					rows.Add(row);
					row.RebuildRows(ref rows);
				}
			}
		}

		/// <summary>
		/// Same flattening, but a row already in alreadySeen is skipped together with its subtree,
		/// so a row reachable twice is listed once and a loop of rows cannot recurse forever.
		/// </summary>
		public void RebuildRows(ref AFGridViewRows rows, ref HashSet<AFGridViewRow> alreadySeen)
		{
			if (rows == null)
				rows = new AFGridViewRows();

			if (alreadySeen == null)
				alreadySeen = new HashSet<AFGridViewRow>();

			for (int i = 0; i < this.RowCount; ++i)
			{
				AFGridViewRow row = this[i];
				if (row != null && row.Visible)
				{
					if (!alreadySeen.Contains(row))
					{
						alreadySeen.Add(row);
						rows.Add(row);
						row.RebuildRows(ref rows, ref alreadySeen);
					}
				}
			}
		}

		public int Index
		{
			get { return mRowIndex; }
		}

		/// <summary>
		/// Counts visible, non-group ancestors all the way up, passing over group rows, whereas
		/// AncestorLevelCount stops at the first group row. With parent B, B's parent a group row G
		/// and G's parent A, this gives 2 while AncestorLevelCount gives 1.
		/// </summary>
		public override int ParentRowCount
		{
			get
			{
				int count = 0;
				AFGridViewRow inParent = ParentRow;
				while (inParent != null)
				{
					if (!inParent.IsGroupRow && inParent.Visible)
						++count;
					inParent = inParent.ParentRow;
				}

				return count;
			}
		}

		public void ClearRows()
		{
			// Removes the children from the list without disposing them or clearing their
			// ParentRow.
			if (mRows == null)
				return;
			mRows.Clear();
		}
		#endregion

		/// <summary>
		/// Widest preferred width of a column over this row and all its descendants, collapsed ones
		/// included. In tree mode the row's indentation beyond ShiftWidth is added, so deeper rows
		/// ask for more room; a column carrying override text is measured by that text instead of
		/// the cell. An out-of-range column or a row without cells gives 0.
		/// </summary>
		public int GetCellPreferredWidth(int columnIndex, Graphics graphics, Font font)
		{
			if (columnIndex < 0 || mCells == null || columnIndex >= Cells.Count)
				return 0;

			// Start with any shift width we may have
			int shiftWidth = 0;
			if (UseLikeATree)
				shiftWidth = OpenedClosedImageWidth(false) - ShiftWidth;

			// Get the initial size (not that it would fail but just to make sure) that
			// we are null safe
			int maxWidth = 0;
			// Now if we have an override then we need to get the size of that and compare...
			if (HasOverride == false || mOverrideColumnIndex != columnIndex)
				maxWidth = Cells[columnIndex].GetPreferredWidth(graphics, font);
			else
				maxWidth = GetOverridePreferredWidth(graphics);
			// Add any leftover
			maxWidth += shiftWidth;

			// Now go through and get the max we find
			for (int i = 0; i < RowCount; ++i)
			{
				int testWidth = this[i].GetCellPreferredWidth(columnIndex, graphics, font);
				if (testWidth > maxWidth)
					maxWidth = testWidth;
			}

			return maxWidth;
		}

		/// <summary>
		/// The override font is built only by DrawOverride, so before the first draw this returns
		/// 0.
		/// </summary>
		private int GetOverridePreferredWidth(Graphics graphics)
		{
			int retwidth = 0;
			// Make sure we have a graphics object and an override going on...
			if (graphics == null || HasOverride == false || mOverrideFont == null || string.IsNullOrEmpty(OverrideText))
				return retwidth;
			// Now get the width
			retwidth = StringWidth(graphics, mOverrideFont, OverrideText);
			return retwidth;
		}

		/// <summary>
		/// Sets the highlight on this row's cell and recursively on the same column of every child
		/// row.
		/// </summary>
		public void HighlightColumn(int columnIndex, bool bHighlight)
		{
			if (columnIndex < 0 || columnIndex >= this.Cells.Count)
				return;

			this.Cells[columnIndex].Highlighted = bHighlight;

			int rowCount = this.RowCount;
			for (int i = 0; i < rowCount; ++i)
			{
				this[i].HighlightColumn(columnIndex, bHighlight);
			}
		}

		/// <summary>
		/// Removes only the first direct child whose Tag is the same object; deeper rows are not
		/// searched.
		/// </summary>
		public bool RemoveRow(object inTag)
		{
			if (mRows == null)
				return false;

			bool retbool = false;

			for (int i = 0; i < RowCount; i++)
			{
				AFGridViewRow row = this[i];
				if (row != null && ReferenceEquals(row.Tag, inTag))
				{
					retbool = true;
					mRows.RemoveAt(i);
					break;
				}
			}

			return retbool;
		}

		/// <summary>
		/// Searches direct children only, matching the Tag by reference; null when none matches.
		/// </summary>
		public AFGridViewRow FindRow(object inTag)
		{
			AFGridViewRow foundRow = null;

			for (int i = 0; i < RowCount; i++)
			{
				AFGridViewRow row = this[i];
				if (row != null && ReferenceEquals(row.Tag, inTag))
				{
					foundRow = row;
					break;
				}
			}

			return foundRow;
		}

		/// <summary>
		/// Depth-first search of the subtree for the row carrying rowIndex, starting with this row.
		/// </summary>
		public AFGridViewRow FindRow(int rowIndex)
		{
			if (rowIndex == this.RowIndex)
				return this;

			AFGridViewRow foundRow = null;
			for (int i = 0; i < RowCount; i++)
			{
				AFGridViewRow row = this[i];
				if (row != null)
				{
					foundRow = row.FindRow(rowIndex);
					if (foundRow != null)
						break;
				}
			}
			return foundRow;
		}

		public bool IsVisible(AFGridViewRow row)
		{
			return (row != null && row.Visible);
		}

		/// <summary>
		/// Height of this row plus, when expanded, the total heights of visible children,
		/// recursively; a collapsed row counts only itself. A 20 pixel row with two 20 pixel leaf
		/// children gives 60 when open and 20 when closed.
		/// </summary>
		public override int TotalHeight
		{
			get
			{
				int height = Height;
				if (ItemsOpened)
				{
					for (int i = 0; i < this.RowCount; i++)
					{
						if (IsVisible(this[i]))
							height += this[i].TotalHeight;
					}
				}
				return height;
			}
		}

		/// <summary>
		/// Hit-tests a Y coordinate against this subtree laid out from Y: the row itself takes [Y,
		/// Y+Height), then each visible child takes its TotalHeight in turn. It returns the hit
		/// row's index and sets inRow and rowY to that row and its top, or returns -1. With Y 0,
		/// Height 20 and children of TotalHeight 20, mouseY 30 lands in the first child, whose top
		/// is 20.
		/// </summary>
		public int FindRow(int mouseY, int Y, ref AFGridViewRow inRow,
			ref int rowY)
		{
			int rowNumber = -1;

			if (mouseY >= Y && mouseY < Y + Height)
			{
				inRow = this;
				rowY = Y;
				return RowIndex;
			}
			else
				Y += Height;

			for (int i = 0; i < this.RowCount; i++)
			{
				AFGridViewRow newRow = this[i];
				if (IsVisible(newRow))
				{
					if (mouseY >= Y && mouseY < Y + newRow.TotalHeight)
					{
						rowNumber = newRow.FindRow(mouseY, Y, ref inRow, ref rowY);
						break;
					}
					else
						Y += newRow.TotalHeight;
				}
			}

			return rowNumber;
		}

		/// <summary>
		/// Keeps a trailing page row last: a new row goes in front of it, otherwise at the end.
		/// Callers set ParentRow; a non-null row always yields true.
		/// </summary>
		protected bool AppendRow(AFGridViewRow row)
		{
			if (row == null)
				return false;

			// Rows [a, b, Page] plus x give [a, b, x, Page].
			AFGridViewRow lastRow = RowCount > 0 ? Rows[RowCount - 1] : null;
			if (lastRow == null || !lastRow.IsPageRow)
			{
				Rows.Add(row);
			}
			else
			{
				// Insert the data before the max options
				Insert(RowCount - 1, row);
			}

			return true;
		}

		/// <summary>
		/// True only when children exist and none of them is hidden; reading Rows creates an empty
		/// list when there was none.
		/// </summary>
		public bool ChildRowsVisible()
		{
			if (Rows == null || Rows.Count <= 0)
				return false;

			foreach (AFGridViewRow row in Rows)
			{
				if (row != null && !row.Visible)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Applies the flag to every descendant, not just the direct children.
		/// </summary>
		public void SetChildrenVisibility(bool visible)
		{
			if (Rows == null || Rows.Count <= 0)
				return;

			foreach (AFGridViewRow row in Rows)
			{
				if (row != null)
				{
					row.Visible = visible;
					row.SetChildrenVisibility(visible);
				}
			}
		}

		/// <summary>
		/// Refuses a row whose Tag is already used by a direct child, compared by reference; true
		/// only when the row was added.
		/// </summary>
		public bool AddUnique(AFGridViewRow row)
		{
			bool ret = false;

			if (row != null && FindRow(row.Tag) == null)
			{
				row.ParentRow = this;
				ret = AppendRow(row);
			}

			return ret;
		}

		public void Add(AFGridViewRow row)
		{
			if (row != null)
			{
				row.ParentRow = this;
				AppendRow(row);
			}
		}

		/// <summary>
		/// Keeps a leading or trailing page row in place: index 0 moves to 1 after a leading page
		/// row, and an index at or past the end moves in front of a trailing one. For [a, b, Page],
		/// Insert(5, x) gives [a, b, x, Page].
		/// </summary>
		public void Insert(int index, AFGridViewRow row)
		{
			if (row != null)
			{
				row.ParentRow = this;

				if (RowCount > 0)
				{
					if (index == 0)
					{
						AFGridViewRow firstRow = RowCount > 0 ? Rows[0] : null;
						if (firstRow != null && firstRow.IsPageRow)
						{
							index = 1;
						}
					}
					else if (index >= RowCount)
					{
						AFGridViewRow lastRow = RowCount > 0 ? Rows[RowCount - 1] : null;
						if (lastRow != null && lastRow.IsPageRow)
						{
							index = RowCount - 1;
						}
					}
				}

				Rows.Insert(index, row);
			}
		}

		#region Getters/Setters and Misc

		#region Rows and Cells

		public bool IsToggleRow
		{
			// A row can be expanded when it is flagged as having children or already holds some.
			get { return HasChildren || RowCount > 0; }
		}

		public int RowCount
		{
			get
			{
				if (mRows == null)
					return 0;
				return mRows.Count;
			}
		}

		public override int CurrentColumnIndex
		{
			get { return mCurrentColumnIndex; }
			set { mCurrentColumnIndex = value; }
		}

		/// <summary>
		/// Out-of-range indexes give null; reading Cells may first ask the grid to build them.
		/// </summary>
		public AFGridViewCell GetCell(int index)
		{
			AFGridViewCell retCell = null;
			if (index >= 0 && index < this.Cells.Count)
				retCell = Cells[index];

			return retCell;
		}

		public bool CellsCreated
		{
			get
			{
				return mCells != null;
			}
		}

		public virtual AFGridViewCells Cells
		{
			get
			{
				// Cells are built on demand by the grid; a row with no grid keeps returning null.
				if (mCells == null && GridView != null)
				{
					// Tell the grid to add us data 
					GridView.AddRowCells(this, false, true);
				}
				return mCells;
			}
			set
			{
				// Old cells lose their owner before being replaced, and null becomes an empty
				// collection, so mCells is never null after an assignment.
				if (mCells != null)
					SetOwningRow(mCells, true);

				if (value != null)
					mCells = value;
				else
					mCells = new AFGridViewCells();

				SetOwningRow(mCells, false);
			}
		}
		#endregion

		public Size Size
		{
			get
			{
				return new Size(Width, Height);
			}
			set
			{
				// Negative sizes are clamped to 0 in each dimension.
				Width = Math.Max(0, value.Width);
				Height = Math.Max(0, value.Height);
			}
		}

		// This true/false check is required here to make the highlight
		// logic in AFGridView.cs simpler.
		public override bool Highlighted
		{
			get { return mbHighlighted; }
			set
			{
				// Taken before the field changes: an event goes out only when the combined
				// selected-or-highlighted state actually flips, so highlighting an already
				// selected row sends nothing; MassHighlightChange suppresses events during bulk
				// updates.
				bool notifySend = (value != (Selected || Highlighted));

				mbHighlighted = value;

				if (notifySend && GridView != null && GridView.MassHighlightChange == false)
				{
					if (mbHighlighted)
					{
						GridView.IssueAutomationAddedToSelectionChanged(false);
					}
					else
					{
						GridView.IssueAutomationRemovedFromSelectionChanged(false);
					}
				}

			}
		}

		/// <summary>
		/// A row is visible only when it and every ancestor are visible; the setter stores only
		/// this row's own flag.
		/// </summary>
		public override bool Visible
		{
			get
			{
				bool isVisible = base.Visible;
				if (isVisible && ParentRow != null)
					isVisible = ParentRow.Visible;

				return isVisible;
			}
			set { base.Visible = value; }
		}

		// This true/false check is required here to make the highlight
		// logic in AFGridView.cs simpler.
		public override bool Hidden
		{
			// A row counts as hidden when it or any ancestor is hidden, which is how collapsing a
			// parent hides the whole subtree.
			get
			{
				bool isHidden = base.Hidden;
				if (!isHidden && ParentRow != null)
					isHidden = ParentRow.Hidden;

				return isHidden;
			}
			set { base.Hidden = value; }
		}

		/// <summary>
		/// Only direct children get Hidden set; deeper rows inherit it through the Hidden getter
		/// walking up their parents.
		/// </summary>
		public override bool ItemsOpened
		{
			get { return mbItemsOpened; }
			set
			{
				mbItemsOpened = value;

				for (int i = 0; i < this.RowCount; i++)
					this[i].Hidden = !mbItemsOpened;
			}
		}

		public override int Width
		{
			get { return mWidth; }
			set
			{
				// Every child receives the same width and passes it on through its own setter, so
				// the whole subtree shares it.
				mWidth = Math.Max(0, value);

				for (int i = 0; i < RowCount; i++)
					this[i].Width = mWidth;
			}
		}

		public override int Height
		{
			get
			{
				// A positive explicit height wins; otherwise the container's or grid's row height
				// applies, with mHeight only for a row that has neither.
				if (base.Height > 0)
					return base.Height;
				else if (GridViewCellParent != null)
					return GridViewCellParent.RowHeight;
				else if (GridView != null)
					return GridView.RowHeight;

				return mHeight;
			}
			set
			{
				// Children receive the same value and pass it on through their own setters.
				mHeight = Math.Max(0, value);

				for (int i = 0; i < RowCount; i++)
					this[i].Height = mHeight;
			}
		}

		public bool ShiftOverForRowHeader
		{
			get
			{
				if (GridViewCellParent != null)
					return GridViewCellParent.ShiftOverForRowHeader;
				else if (GridView != null)
					return GridView.ShiftOverForRowHeader;
				else
					return false;
			}
		}

		public bool RowHeaderVisible
		{
			get { return mbRowHeaderVisible; }
			set
			{
				// Changing header visibility invalidates the cached indentation here and, through
				// the recursion, in every descendant.
				OpenCloseImageWidthCache = -1;
				mbRowHeaderVisible = value;
				for (int i = 0; i < RowCount; i++)
					this[i].RowHeaderVisible = mbRowHeaderVisible;
			}
		}

		/// <summary>
		/// Depth used for indentation: counts parents upward until a group row or the top. A row
		/// under two normal rows gives 2; a row whose parent is a group row gives 0.
		/// </summary>
		public int AncestorLevelCount()
		{
			// Count the non group ancestors above this row
			int level = 0;
			AFGridViewRow tr = ParentRow;
			while (tr != null && tr.IsGroupRow == false)
			{
				level++;
				tr = tr.ParentRow;
			}
			// Return the level
			return level;
		}
		#endregion

		#region Paint for AFGridViewRow

		/// <summary>
		/// Draws this row's tree lines and then its expand/collapse glyph. Rows with no visible
		/// children and no HasChildren flag get lines only; hidden or filtered rows draw nothing.
		/// </summary>
		public void PaintOpenedClosed(Graphics graphics, Rectangle cellBounds,
			DataGridViewCellStyle groupRowStyle)
		{
			// Are we visible
			if (!Visible || FilterActive)
				return;

			// Draw the parent lines
			DrawParentLines(graphics, cellBounds);

			if (NumberOfVisibleChildren() <= 0 && !this.HasChildren)
				return;

			Pen hierarchyPen;
			Image image = null;
			// While expanded with children ClosedImage is shown, otherwise OpenedImage, matching
			// the measuring in GetOpenedImageLocation.
			if (ItemsOpened && this.RowCount > 0)
			{
				image = ClosedImage;
			}
			else
			{
				image = OpenedImage;
			}

			if (image != null)
			{
				hierarchyPen = GetHierarchyLinePen();

				int iterY = (cellBounds.Top + cellBounds.Bottom) / 2;
				int openClosedWidth = 0;
				Point iterPoint = GetOpenedImageLocation(cellBounds, image, ref openClosedWidth, false);

				// Setup
				Point lastSibPoint = new Point(iterPoint.X + image.Width + (image.Width /
																					 2), iterPoint.Y);

				// The downward stem from the middle to the bottom of the row continues into the
				// first child's vertical line; the short leg then runs from the glyph centre to
				// StartPosition.
				if (NumberOfVisibleChildren() > 0 && UseLikeATree && !IsGroupRow && ItemsOpened)
				{
					if (ItemsOpened)
					{
						// If open then we want the line beneath to go all the way down


						// Long Stem pointed down
						graphics.DrawLine(hierarchyPen, new Point(lastSibPoint.X,
																					 iterY), new Point(lastSibPoint.X, cellBounds.Bottom));

					}

					int iterX = iterPoint.X + (image.Width / 2);
					// Short leg
					int legLength = StartPosition - iterX;
					graphics.DrawLine(hierarchyPen, new Point(iterX, iterY), new
						Point(iterX + legLength, iterY));
				}

				// Draw it
				graphics.DrawImage(image, iterPoint.X, iterPoint.Y);
			}
		}

		/// <summary>
		/// Runs only when rows shift over for a header; the button is drawn only outside tree mode,
		/// and the row image is right-aligned but never left of the bounds.
		/// </summary>
		public void PaintRowHeader(Graphics graphics, Rectangle cellBounds,
			DataGridViewCellStyle style, Color gridLineColor, Rectangle clipRect)
		{
			// Is the row header visible?  And should we actually display it?
			if (this.ShiftOverForRowHeader)
			{
				// Starts one pixel down and is one pixel shorter so the header stays inside the
				// grid lines.
				Rectangle cellRectangle = new Rectangle(cellBounds.Left,
					cellBounds.Location.Y + 1, this.Size.Width, Size.Height - 1);

				if (UseLikeATree == false && RowHeaderVisible)
					DrawButtonWithImage(graphics, cellRectangle, Image, true);

				// Paint the open and close button 
				PaintOpenedClosed(graphics, cellRectangle, style);

				// Paint the row header image
				if (Image != null)
				{
					Point loc = GetCenterLocation(cellRectangle, Image.Size);
					loc.X = cellRectangle.Right - Image.Width;
					if (loc.X < cellBounds.Left)
						loc.X = cellBounds.Left;

					graphics.DrawImage(Image, loc.X, loc.Y);
				}
			}
		}

		/// <summary>
		/// Skipped for header and tree layouts. The line is drawn at x = max(0, left) from top to
		/// bottom, and not at all when the bounds are one pixel wide or less; the pen is disposed
		/// in the finally block even on that early return.
		/// </summary>
		public override void PaintBorder(Graphics graphics, Rectangle cellBounds,
			DataGridViewCellStyle style, Color gridLineColor)
		{
			if (this.ShiftOverForRowHeader || this.UseLikeATree)
				return;

			// Tree images and rows don't need a right border around them 
			Pen gridPen = null;
			try
			{
				gridPen = GetGridLinePen(gridLineColor);

				// Draw a right border
				int rightVerticalLineX = Math.Max(0, cellBounds.Left);
				if ((cellBounds.Right - 1) <= rightVerticalLineX)
					return;

				Point verticalLineTop = new Point(rightVerticalLineX, cellBounds.Top);
				Point verticalLineBottom = new Point(rightVerticalLineX, cellBounds.Bottom);
				graphics.DrawLine(gridPen, verticalLineTop, verticalLineBottom);
			}
			finally
			{
				if (gridPen != null)
				{
					gridPen.Dispose();
					gridPen = null;
				}
			}
		}

		/// <summary>
		/// Compares cached indentation widths with the previous visible row; a smaller width there
		/// means this row sits deeper than the row above it. Row 0 never qualifies.
		/// </summary>
		protected bool PreviousRowHasLessIndentation()
		{
			// If we are the first row then we won't need to move down but we may need to move
			// out, depending on whether we have less indentation than our parents
			if (RowIndex <= 0)
				return false;

			AFGridViewRow previousRow = null;
			if (GridViewCellParent != null)
			{
				previousRow = GridViewCellParent.FindPreviousVisibleRow(RowIndex);
			}
			else if (GridView != null)
			{
				previousRow = GridView.FindPreviousVisibleRow(RowIndex);
			}

			return (previousRow != null && previousRow.OpenCloseImageWidthCache < OpenCloseImageWidthCache);
		}

		/// <summary>
		/// True when the previous visible row, found through the container or else the grid, is a
		/// group row.
		/// </summary>
		protected bool PreviousRowIsGroupRow()
		{
			if (RowIndex <= 0)
				return false;

			AFGridViewRow previousRow = null;
			if (GridViewCellParent != null)
			{
				previousRow = GridViewCellParent.FindPreviousVisibleRow(RowIndex);
			}
			else if (GridView != null)
			{
				previousRow = GridView.FindPreviousVisibleRow(RowIndex);
			}

			return (previousRow != null && previousRow.IsGroupRow);
		}

		protected int StartPosition
		{
			get { return mStartPosition; }
			set { mStartPosition = value; }
		}

		/// <summary>
		/// Page rows under a parent in tree mode start after a freshly computed indentation, others
		/// at left; StartPosition keeps the raw value while the returned value is clamped at 0.
		/// </summary>
		internal int GetGroupRowStartPosition(int left)
		{
			StartPosition = left;

			if (this.IsPageRow && this.ParentRow != null && this.UseLikeATree)
				StartPosition = this.OpenedClosedImageWidth(true) + left;

			return Math.Max(0, StartPosition);
		}

		/// <summary>
		/// Width left for a group or page row: the absolute left offset is removed, and page rows
		/// under a parent also lose their start position, never dropping below 0. With left -10 and
		/// width 500 a plain row gets 490.
		/// </summary>
		internal int GetGroupRowWidth(int left, int width)
		{
			int compLeft = Math.Abs(left);

			width -= compLeft;
			if (this.IsPageRow && this.ParentRow != null)
			{
				int startPosition = GetGroupRowStartPosition(left);
				width = Math.Max(0, width - startPosition);
			}

			return width;
		}

		/// <summary>
		/// Sets and returns StartPosition, the X of the first cell: after the tree indentation in
		/// tree mode, else the first column's start. Rows without cells return 0 and leave
		/// StartPosition as it was.
		/// </summary>
		protected int GetFirstCellStartPosition(Rectangle cellBounds)
		{
			if (Cells == null || Cells.Count <= 0)
				return 0;

			StartPosition = cellBounds.Left;
			if (UseLikeATree)
				StartPosition = OpenedClosedImageWidth(false) + cellBounds.Left;
			else
				StartPosition = ColumnStart(0);
			return StartPosition;
		}

		/// <summary>
		/// Paints one row: refreshes the indentation cache in tree mode, picks per-row or shared
		/// styles, fills the background, paints visible cells left to right within clipRect, then
		/// the row header and border. The order matters, because GetFirstCellStartPosition sets the
		/// StartPosition that the tree lines drawn from PaintRowHeader read.
		/// </summary>
		public virtual void Paint(Graphics graphics,
											Graphics scrollableGraphics,
											Rectangle cellBounds, DataGridViewCellStyle rowStyle,
											DataGridViewCellStyle cellStyle, Color gridLineColor,
											Rectangle clipRect)
		{
			// See if we have to do a recalulate..also make room for the Tree Images needing
			// shifting off the Main Cells
			if (UseLikeATree)
			{
				OpenedClosedImageWidth(true);
			}

			bool bUsesIndividualRowColors = this.UseIndividualRowColor && this.RowCellStyle != null;
			if (bUsesIndividualRowColors)
			{
				rowStyle = this.RowCellStyle.RowStyle;
				cellStyle = this.RowCellStyle.CellStyle;
			}
			// Selection colours are stored even when the bounds are empty and nothing else gets
			// painted.
			BackgroundHighlightColor = rowStyle.SelectionBackColor;
			ForegroundHighlightColor = rowStyle.SelectionForeColor;

			if (cellBounds.Width <= 0 || cellBounds.Height <= 0)
				return;

			int startingIndex = 0;

			// The bounds always take this row's own height, whatever height the caller passed.
			cellBounds.Height = this.Height;

			// Update the bitmap column width
			BitmapColumnWidth();

			// See if we can get a place to start counting for the first real cell
			int cellIterX = GetFirstCellStartPosition(cellBounds);
			bool bFirstRow = false;

			int compLeft = Math.Abs(cellBounds.Left);
			// With shared colours and a first cell right of 0, only the indentation area left of
			// that cell is overlaid; per-row colours cover the full width. Bounds at left -30 and
			// width 400 with the first cell at 68 give an overlay 68 wide; without a positive
			// first-cell X it would be 370.
			int overlayWidth = bUsesIndividualRowColors ? cellBounds.Width : cellBounds.Width - compLeft;
			if (cellIterX > 0 && !bUsesIndividualRowColors)
				overlayWidth = cellIterX;
			Rectangle rectangle = new Rectangle(Math.Max(0, cellBounds.Left), cellBounds.Top, overlayWidth,
															cellBounds.Height + 1);
			// See the parent is one of my siblings and they are a group row or if present if my parent is less indented, I would like to be drawn
			// a little further down.  This is done so that I don't interfer with the tree line uneeded if there is no previous sibling
			if (PreviousRowIsGroupRow() || PreviousRowHasLessIndentation())
			{
				// Moving down one pixel keeps the fill off the tree line or group row above.
				rectangle.Offset(0, 1);
				rectangle.Height -= 1;
			}

			if (bUsesIndividualRowColors)
			{
				// We want to clear ourselves out or else there will be a problem with our row overlapping our parents selection/paint style
				Brush newBrush = null;
				try
				{
					// The fill uses the selection back colour when highlighted so the row does not
					// show its parent's paint underneath.
					if (!Highlighted)
						newBrush = new SolidBrush(rowStyle.BackColor);
					else
						newBrush = new SolidBrush(rowStyle.SelectionBackColor);

					// Paint the background color
					graphics.FillRectangle(newBrush, rectangle);
				}
				finally
				{
					if (newBrush != null)
					{
						newBrush.Dispose();
						newBrush = null;
					}
				}
			}

			// Now see if we need to paint our highlights of the row
			if (Highlighted)
			{
				PaintBackground(graphics, rectangle, rowStyle, gridLineColor, true);
				// Reset the width
				rectangle.Width = cellBounds.Width;
			}

			// If we have no cells then we are done
			if (CellsCreated == false)
				return;

			bool bLastBitmapColumnFound = false;

			// Cells lie left to right from cellIterX, which advances even for clipped cells. Cells
			// before the clip area are skipped; once a cell has been painted, the first clipped
			// one ends the loop, since every later cell lies further right.
			for (int i = startingIndex; i < this.Cells.Count; i++)
			{
				AFGridViewCell cell = Cells[i];
				if (base.IsVisible(cell))
				{
					AFGridViewCell nextCell = null;
					if (!bLastBitmapColumnFound)
						nextCell = NextVisibleCell(i + 1);
					int width = cell.Width;
					rectangle = new Rectangle(cellIterX, cellBounds.Top, width,
														cellBounds.Height);
					cellIterX += width;
					// See if we intersect with the area that we need to 
					// paint.
					if (!DrawingHelper.Intersects(clipRect, rectangle))
					{
						if (bFirstRow)
							break;
						continue;
					}

					// FirstBitmapColumn marks the first painted cell; LastBitmapColumn marks where
					// the leading run of fixed-size columns ends, after which no further
					// look-ahead is done.
					cell.FirstBitmapColumn = (!bFirstRow);
					cell.LastBitmapColumn = (nextCell == null || !nextCell.FixedSizeColumn);
					if (!bLastBitmapColumnFound && cell.LastBitmapColumn)
						bLastBitmapColumnFound = true;
					cell.Paint(scrollableGraphics, rectangle, cellStyle,
						gridLineColor, bUsesIndividualRowColors);

					bFirstRow = true;
				}
			}

			// Paint a row header if it is turned on and visible
			PaintRowHeader(graphics, cellBounds, rowStyle, gridLineColor, clipRect);

			// Paint a right border for the entire cell
			rectangle = cellBounds;
			if (rectangle.Right > cellBounds.Right)
				rectangle.Width -= (rectangle.Right - cellBounds.Right);

			PaintBorder(graphics, rectangle, rowStyle, gridLineColor);

			// Stored for the automation bounding rectangle.
			mLastPaintedWidth = rectangle.Width;
		}

		protected int LastPaintedWidth
		{
			get { return mLastPaintedWidth; }
			set { mLastPaintedWidth = value; }
		}

		/// <summary>
		/// A negative start counts from 0; a start past the end, or no visible cell from there,
		/// gives null.
		/// </summary>
		protected AFGridViewCell NextVisibleCell(int startingIndex)
		{
			if (startingIndex < 0)
				startingIndex = 0;

			if (Cells == null || Cells.Count < startingIndex)
				return null;

			for (int i = startingIndex; i < Cells.Count; ++i)
			{
				AFGridViewCell cell = Cells[i];
				if (cell != null && cell.Visible)
					return cell;
			}
			return null;
		}

		#endregion

		#region Accessibility Support

		public AccessibleObject AccessibilityObject
		{
			get
			{
				if (mAccessibleObject == null)
				{
					mAccessibleObject = new AFGridViewRowAccessibleObject(this);
				}

				return mAccessibleObject;
			}
		}

		/// <summary>
		/// The row's index as held by its accessible object.
		/// </summary>
		protected int ID
		{
			get
			{
				int myId = -1;
				AFGridViewRowAccessibleObject accObject = AccessibilityObject as AFGridViewRowAccessibleObject;
				if (accObject != null)
					myId = accObject.ID;
				return myId;
			}
		}

		/// <summary>
		/// Reports a selection event to legacy accessibility clients under this row's ID.
		/// </summary>
		protected void NotifyClients()
		{
			if (GridView != null)
			{
				int id = ID;
				bool hl = (Selected || Highlighted);
				GridView.AFAccessibilityNotifyClients(AccessibilityObject, AccessibleEvents.Selection,
																	id);
			}
		}
		#endregion

		public override bool Selected
		{
			get { return base.Selected; }
			set
			{
				// Taken before the change, as in Highlighted; becoming selected also notifies
				// legacy accessibility clients, and a UI Automation add or remove event then
				// follows.
				bool notifySend = (value != (Selected || Highlighted));

				base.Selected = value;

				if (notifySend && value == true)
					NotifyClients();

				if (notifySend && GridView != null)
				{
					if (base.Selected)
						GridView.IssueAutomationAddedToSelectionChanged(false);
					else
						GridView.IssueAutomationRemovedFromSelectionChanged(false);
				}
			}
		}

		internal AccessibleObject SelectedAccessibilityObject
		{
			get { return mSelectedAccessibilityObject; }
			set { mSelectedAccessibilityObject = value; }
		}

		/// <summary>
		/// Called for a child accessible object: remembers it as the selected child, then forwards
		/// the event to the grid with this row's ID and the child's ID. Without a grid nothing
		/// happens and the child is not stored.
		/// </summary>
		public virtual void AFAccessibilityNotifyClients(System.Windows.Forms.AccessibleObject sender, System.Windows.Forms.AccessibleEvents accEvent, int childID)
		{
			if (mGridView == null)
				return;
			// Save off the selected child
			this.SelectedAccessibilityObject = sender;
			// Send the request off
			mGridView.AFAccessibilityNotifyClients(this.AccessibilityObject, accEvent, this.ID, childID);
		}

		// Bounds is in terms of the control but we have to turn this into screen coordinates to
		// get the accessibility to work from the root.
		internal override Rectangle ScreenRelativeBounds
		{
			// Converts control coordinates to screen coordinates and widens the rectangle to the
			// grid's full width; Rectangle.Empty without a grid.
			get
			{
				// Create this off
				Rectangle rect = Rectangle.Empty;
				if (mGridView != null)
				{
					rect = Bounds;
					// rect is in terms of the control here
					rect = mGridView.GetSafeScreenCoordinates(mGridView, rect);
					// rect is now in terms of screen coords so return the width as the control width
					rect.Width = mGridView.Width;
				}
				return rect;
			}
		}

		internal string OverrideText
		{
			get { return mOverrideText; }
			set { mOverrideText = value; }
		}

		/// <summary>
		/// Builds the italic override font once and then keeps returning it, so later styles do not
		/// change it. keepSizeSameAsNormalFont keeps the style's point size; otherwise the font's
		/// Height is passed as the size, reduced by a scaled 4 on scaled displays. A missing style
		/// or font returns the cached value, null before the first build.
		/// </summary>
		private Font OverrideFont(Rectangle bounds, DataGridViewCellStyle style, bool keepSizeSameAsNormalFont)
		{
			// Ok, see if we have an Override Font already...
			if (mOverrideFont == null)
			{
				if (style == null || style.Font == null)
					return mOverrideFont;
				// Now get the size
				float fontSize = style.Font.Size;
				if (!keepSizeSameAsNormalFont)
				{
					fontSize = style.Font.Height;
					// If we want smaller changes then subtract off a few so that we are not real
					// close to the normal looking font.
					if (AFOperations.scaleFactor > 1.0)
						fontSize -= AFOperations.ScaleInt(4);
				}
				if (mOverrideFont != null && StyleFontChanged(style))
				{
					mOverrideFont.Dispose();
					mOverrideFont = null;
				}
				mOverrideFont = AFTextBoxCtrl.GetNewStyle(style.Font, fontSize, FontStyle.Italic);
			}

			return mOverrideFont;
		}

		internal int OverrideColumnIndex
		{
			get { return mOverrideColumnIndex; }
			set { mOverrideColumnIndex = value; }
		}

		internal Rectangle OverrideBounds
		{
			get { return mOverrideBounds; }
			set { mOverrideBounds = value; }
		}

		/// <summary>
		/// Copies only the text and column; the cached font and bounds stay with each row.
		/// </summary>
		internal void CopyOverrideInfo(AFGridViewRow row)
		{
			if (row == null || row.Equals(this))
				return;

			OverrideText = row.OverrideText;
			OverrideColumnIndex = row.OverrideColumnIndex;
		}

		internal bool HasOverride
		{
			get { return !string.IsNullOrEmpty(OverrideText); }
		}

		/// <summary>
		/// A cell is overridden when its row has override text and the cell sits in the override
		/// column.
		/// </summary>
		internal static bool CellIsOverriden(AFGridViewCellBase cell)
		{
			if (cell == null || cell.OwningRow == null)
				return false;
			// Get the owning row
			AFGridViewRow row = cell.OwningRow;
			return (row.HasOverride && cell.ColumnIndex == row.OverrideColumnIndex);
		}

		/// <summary>
		/// Draws the override text on one line, vertically centred, in the inactive caption colour
		/// over a transparent background; excluded attributes keep the normal font size.
		/// </summary>
		internal void DrawOverride(Graphics graphics, Rectangle bounds, DataGridViewCellStyle style)
		{
			if (string.IsNullOrEmpty(OverrideText) || bounds.IsEmpty)
				return;
			// Get our text color from the style and assign it to the parent
			OSIsoft.AF.Asset.AFAttribute attrib = this.Tag as OSIsoft.AF.Asset.AFAttribute;
			bool isExcluded = false;
			if (null != attrib)
				isExcluded = attrib.IsExcluded;
			// Get the font to use
			Font font = OverrideFont(bounds, style, isExcluded);
			if (font != null)
			{
				// Create the flags to use
				TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl |
											   TextFormatFlags.VerticalCenter;
				TextRenderer.DrawText(graphics, OverrideText, font, bounds, SystemColors.InactiveCaptionText, Color.Transparent, flags);
			}
		}

		#region Automation/Accessibility Support

		/// <summary>
		/// Leaf state is reported only when the row has neither the HasChildren flag nor any child
		/// rows.
		/// </summary>
		ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
		{
			get
			{
				// see if we have a row and we are supposed to have attribute history
				if (HasChildren || RowCount > 0)
				{
					// Now we just want to know if the items are open or closed
					if (mbItemsOpened)
					{
						// Open
						return ExpandCollapseState.Expanded;
					}
					else
					{
						// Close
						return ExpandCollapseState.Collapsed;
					}
				}
				else // There is no row so just return a leaf node
				{
					return ExpandCollapseState.LeafNode;
				}
			}
		}

		/// <summary>
		/// The grid performs the toggle so its layout and events stay consistent; leaf rows ignore
		/// the call, and Expand below works the same way.
		/// </summary>
		void IExpandCollapseProvider.Collapse()
		{
			// Do we have rows?
			if (HasChildren == false && RowCount <= 0)
				return;
			// Toggle it closed
			if (GridView != null)
				GridView.AutomationToggleItemsOpened(this, false);
		}

		void IExpandCollapseProvider.Expand()
		{
			// Do we have rows?
			if (HasChildren == false && RowCount <= 0)
				return;
			// Toggle it open
			if (GridView != null)
				GridView.AutomationToggleItemsOpened(this, true);
		}

		/// <summary>
		/// The row itself implements the selection, selection item and expand/collapse patterns;
		/// other patterns are unsupported.
		/// </summary>
		public object GetPatternProvider(int patternId)
		{
			// Add support for Grids
			if (patternId == SelectionPatternIdentifiers.Pattern.Id || patternId == SelectionItemPatternIdentifiers.Pattern.Id || patternId == ExpandCollapsePatternIdentifiers.Pattern.Id)
				return this;

			// Default
			return null;
		}

		/// <summary>
		/// Answers automation property queries: the name comes from the short row text and index,
		/// the control type is custom with an empty localized type, selection patterns are on and
		/// table or grid item patterns are off. Anything else goes to DefaultPropertyValue.
		/// </summary>
		public object GetPropertyValue(int propertyId)
		{
			if (propertyId == System.Windows.Automation.AutomationElementIdentifiers.NameProperty.Id)
			{
				return string.Format(Properties.Resources.UI_RowName, GetShortSafeToString(), RowIndex);
			}
			else if (AutomationElementIdentifiers.LocalizedControlTypeProperty.Id == propertyId)
			{
				return string.Empty;
			}
			else if (AutomationElementIdentifiers.ControlTypeProperty.Id == propertyId)
			{
				return ControlType.Custom.Id;
			}
			else if (AutomationElementIdentifiers.IsTableItemPatternAvailableProperty.Id == propertyId)
			{
				return false;
			}
			else if (AutomationElementIdentifiers.IsGridItemPatternAvailableProperty.Id == propertyId)
			{
				return false;
			}
			else if (AutomationElementIdentifiers.IsTablePatternAvailableProperty.Id == propertyId)
			{
				return false;
			}
			else if (AutomationElementIdentifiers.IsSelectionPatternAvailableProperty.Id == propertyId)
			{
				return true;
			}
			else if (AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id == propertyId)
				return true;
			else if (AutomationElementIdentifiers.AutomationIdProperty.Id == propertyId)
			{
				// Row 7 under a parent at index 3 gives "7 -5"; a top-level row 7 gives "7 -1".
				int myId = GetParentRowNumber();
				return string.Format("{0} {1}", RowIndex, myId);
			}

			return DefaultPropertyValue(propertyId);
		}

		/// <summary>
		/// -1 for top-level rows and -2 minus the parent's index otherwise, so a parent at index 0
		/// maps to -2 and does not clash with the top-level value.
		/// </summary>
		protected int GetParentRowNumber()
		{
			int myId = 0;
			if (ParentRow != null)
				myId = -2 - ParentRow.RowIndex;
			else
				myId = -1;
			return myId;
		}

		public ProviderOptions ProviderOptions
		{
			get { return (ProviderOptions.ServerSideProvider | ProviderOptions.ProviderOwnsSetFocus); }
		}

		public IRawElementProviderSimple HostRawElementProvider
		{
			get { return null; }
		}

		void IRawElementProviderFragment.SetFocus()
		{
			// Setting focus for the row grid view should focus eh grid view
			if (GridView == null)
				return;
			// Now send the focus for the current selection
			GridView.EnsureTheCurrentSelectionVisible();
		}

		// This allows automation clients to find other bits that need to be accessible.
		IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots()
		{
			return null;
		}
		// This tells the UI how to navigate.

		IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction)
		{
			// Children are the cells, the parent is the grid, and siblings are found by flat row
			// index through the grid, so navigation follows the displayed pre-order sequence
			// rather than tree levels; before row 0 comes the grid's header row.
			if (GridView == null)
				return null;

			if (direction == NavigateDirection.FirstChild)
			{
				// see if we have cells and return the first one
				if (!CellsCreated)
					return null;

				return Cells[0];

			}
			else if (direction == NavigateDirection.LastChild)
			{
				// See if we have cells and return the last one
				if (!CellsCreated)
					return null;

				return Cells[Cells.Count - 1];
			}
			else if (direction == NavigateDirection.Parent)
			{
				return GridView;
			}
			else if (direction == NavigateDirection.NextSibling)
			{
				return GridView.GetRow(RowIndex + 1);
			}
			else if (direction == NavigateDirection.PreviousSibling)
			{
				int prevRow = RowIndex;
				if (prevRow <= 0)
					// Pass back the header
					return GridView.TheUIAHeaderRow;
				else
					return GridView.GetRow(prevRow - 1);
			}

			return null; // nothing found
		}

		protected override int[] GetTheRuntimeId()
		{
			int myId = GetParentRowNumber();
			// Row 7 under a parent at index 3 gives {3, 7, -5}.
			return new int[] { 3, RowIndex, myId };
		}

		int[] IRawElementProviderFragment.GetRuntimeId()
		{
			return GetTheRuntimeId();
		}

		IRawElementProviderFragmentRoot IRawElementProviderFragment.FragmentRoot
		{
			get { return GridView; }
		}

		/// <summary>
		/// The width is at least 26 pixels, so a row not yet painted, whose last painted width is
		/// 0, still has a usable rectangle.
		/// </summary>
		System.Windows.Rect IRawElementProviderFragment.BoundingRectangle
		{
			get
			{
				// Start off the bounds
				Rectangle bounds = GetScreenBounds();
				// Now return it as Rect
				return new System.Windows.Rect((double)bounds.X, (double)bounds.Y, Math.Max(mLastPaintedWidth, 26), bounds.Height);
			}
		}

		void ISelectionItemProvider.AddToSelection()
		{
			if (GridView != null)
				GridView.AutomationAddHighlightedRow(this, true);
		}

		void ISelectionItemProvider.RemoveFromSelection()
		{
			if (GridView != null)
				GridView.AutomationRemoveHighlightedRow(this, true);
		}

		/// <summary>
		/// Keeps the column of the current selection: clears every highlighted row, then selects
		/// the first valid cell the grid finds to the right from that column in this row; if none
		/// is found the selection stays cleared.
		/// </summary>
		void ISelectionItemProvider.Select()
		{
			if (GridView != null)
			{
				int currentColumn = -1;
				IGridCellBase currentCell = GridView.AutomationCurrentSelection();
				if (currentCell != null)
					currentColumn = currentCell.ColumnIndex;
				// It doesn't appear that I can add/remove/etc multi selected items, so I am going to clear
				// the current selection and then move to the row I want selected
				GridView.AutomationClearHighlightedRowsImmediately();
				// Now try to select the cell in place of the current selection in the given row
				currentCell = GridView.AutomationFindFirstValidCellRight(currentColumn, RowIndex, false);
				// If we found one then use it.
				if (currentCell != null)
					GridView.AutomationSetCurrentSelection(currentCell);
			}
		}

		bool ISelectionItemProvider.IsSelected
		{
			get { return (Selected || Highlighted); }
		}

		IRawElementProviderSimple ISelectionItemProvider.SelectionContainer
		{
			get { return GridView; }
		}

		bool ISelectionProvider.CanSelectMultiple
		{
			// Rows report single selection and no required selection.
			get { return false; }
		}

		bool ISelectionProvider.IsSelectionRequired
		{
			get { return false; }
		}

		/// <summary>
		/// Returns the grid's current cell only when it lies in this row, else null; rows without
		/// created cells return null without asking the grid.
		/// </summary>
		IRawElementProviderSimple[] ISelectionProvider.GetSelection()
		{
			if (CellsCreated == false)
				return null;
			// See if we have data
			AFGridViewCell cell = GridView.AutomationCurrentSelection() as AFGridViewCell;
			if (cell == null || RowIndex != cell.RowIndex)
				return null;
			// return it back as an array with this as the container
			return new List<IRawElementProviderSimple>() { cell }.ToArray();
		}
		#endregion

		/// <summary>
		/// Legacy accessibility view of a row: its children are the row's cells, and navigation and
		/// selection are routed back to the grid's accessible object.
		/// </summary>
		internal class AFGridViewRowAccessibleObject : AccessibleObject
		{
			private AFGridViewRow mAFGridViewRow;
			private string mName = null;
			private string mValue = null;

			public AFGridViewRowAccessibleObject(AFGridViewRow afGridViewRow)
			{
				mAFGridViewRow = afGridViewRow;
			}

			public override Rectangle Bounds
			{
				get
				{
					Rectangle bounds = Rectangle.Empty;

					if (mAFGridViewRow != null)
					{
						// Pass back the screen relative location
						bounds = mAFGridViewRow.ScreenRelativeBounds;
					}
					if (AFGridViewBase.mShowAccessibilityMessages)
						DisplayDebug("Bounds=" + bounds.ToString());
					return bounds;
				}
			}

			private AFGridViewBase.AFGridViewBaseControlAccessibleObject AFGridViewBaseAccessibleObject
			{
				get
				{
					// See if we have a parent and it is the right type
					return Parent as AFGridViewBase.AFGridViewBaseControlAccessibleObject;
				}
			}

			public override string Name
			{
				get
				{
					// Built once from the row index and text and cached, so later changes to the
					// row do not update it; assigning null stores an empty string.
					if (mName == null && mAFGridViewRow != null)
						mName = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.AC_RowIdentifier, mAFGridViewRow.Index, mAFGridViewRow.ToString());

					if (mName == null)
						mName = string.Empty;

					return mName;
				}
				set
				{
					if (value == null)
						mName = string.Empty;
					else
						mName = value;
				}
			}

			public override string Value
			{
				get
				{
					// Built from the row text on first read; assigning null makes the next read
					// rebuild it.
					if (mValue == null && mAFGridViewRow != null)
						mValue = mAFGridViewRow.ToString();

					if (mValue == null)
						mValue = string.Empty;

					return mValue;
				}
				set
				{
					mValue = value;
				}
			}

			public int ID
			{
				get
				{
					// The row's own index, or -1 when no row is attached.
					int id = -1;
					if (mAFGridViewRow != null)
						id = mAFGridViewRow.Index;
					if (AFGridViewBase.mShowAccessibilityMessages)
						DisplayDebug("ID=" + id.ToString());
					return id;
				}
			}

			public override AccessibleObject Parent
			{
				get
				{
					if (mAFGridViewRow != null && mAFGridViewRow.GridView != null)
						return mAFGridViewRow.GridView.AccessibilityObject;
					return null;
				}
			}

			public override AccessibleRole Role
			{
				get { return AccessibleRole.Row; }
			}

			public override AccessibleStates State
			{
				get
				{
					AccessibleStates state = AccessibleStates.None;
					if (mAFGridViewRow != null)
					{
						// Selected rows also report focused and focusable; rows under a hidden
						// ancestor also report Invisible because Visible walks up the parents.
						if (mAFGridViewRow.Selected)
							state |= AccessibleStates.Selected | AccessibleStates.Focused | AccessibleStates.Focusable;
						if (mAFGridViewRow.Selectable)
							state |= AccessibleStates.Focusable | AccessibleStates.Selectable;
						if (mAFGridViewRow.ReadOnly)
							state |= AccessibleStates.ReadOnly;
						if (!mAFGridViewRow.Visible)
							state |= AccessibleStates.Invisible;
					}
					if (AFGridViewBase.mShowAccessibilityMessages)
						DisplayDebug("State=" + state.ToString());
					return state;
				}
			}

			private void DisplayDebug(string message)
			{
				if (!AFGridViewBase.mShowAccessibilityMessages)
					return;
			}

			public override AccessibleObject Navigate(AccessibleNavigation navdir)
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("Navigate");
				// Navigation between rows is decided by the grid's accessible object.
				if (AFGridViewBaseAccessibleObject != null)
				{
					return AFGridViewBaseAccessibleObject.NavigateFromChild(this, navdir);
				}
				return null;
			}

			public override AccessibleObject GetFocused()
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("GetFocused()");
				return base.GetFocused();
			}

			public override AccessibleObject GetSelected()
			{
				// Whenever a row is attached, its remembered child replaces the base result, even
				// when that child is null.
				AccessibleObject obj = base.GetSelected();
				if (mAFGridViewRow != null)
					obj = mAFGridViewRow.SelectedAccessibilityObject;
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug(string.Format("GetSelected={0}", obj != null ? obj.Name : "NULL"));
				return obj;
			}

			public override void Select(AccessibleSelection selection)
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("Select");
				// The grid performs the selection for this accessible object.
				if (AFGridViewBaseAccessibleObject != null && mAFGridViewRow != null && mAFGridViewRow.GridView != null)
				{
					// Select the value in the grid
					mAFGridViewRow.GridView.SelectAccessibilityObject(this);
				}
			}

			#region Child Navigation

			public override int GetChildCount()
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("GetChildCount");
				// Reading Cells may ask the grid to build them first.
				if (mAFGridViewRow == null || mAFGridViewRow.Cells == null)
					return 0;
				int childCount = mAFGridViewRow.Cells.Count;
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("GetChildCount=" + childCount.ToString());
				return childCount;
			}

			public override AccessibleObject GetChild(int index)
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("GetChild index=" + index.ToString());
				if (mAFGridViewRow == null || mAFGridViewRow.Cells == null)
					return null;

				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug(string.Format("GetChild(index={0})", index));
				AccessibleObject retObject = null;

				// Out-of-range indexes give null, which ends navigation at either end of the row.
				if (index >= 0 && index < mAFGridViewRow.Cells.Count)
				{
					// Build off cells AFGridViewCell
					IGridCellBase cellObject = mAFGridViewRow.Cells[index];
					// If we have one then return the object
					if (cellObject != null)
						retObject = cellObject.AccessibilityObject;
				}
				if (AFGridViewBase.mShowAccessibilityMessages)
				{
					AFGridViewCell.AFGridViewCellAccessibleObject justGotOne = retObject as AFGridViewCell.AFGridViewCellAccessibleObject;
					if (justGotOne != null)
						DisplayDebug(string.Format("cellObject:: ID={0} {1}", justGotOne.ID, justGotOne.Cell.ToString()));
					if (retObject != null)
						DisplayDebug("child Name=" + retObject.Name);
					else
						DisplayDebug("child=NULL");
				}
				return retObject;
			}

			internal AccessibleObject NavigateFromChild(AFGridViewCell.AFGridViewCellAccessibleObject child, AccessibleNavigation navdir)
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("NavigateFromChild");
				// For any cell AccessibleObject, return this as the parent
				switch (navdir)
				{
					case AccessibleNavigation.Down:
					case AccessibleNavigation.Next:
						return GetChild(child.ID + 1);
					case AccessibleNavigation.Up:
					case AccessibleNavigation.Previous:
						return GetChild(child.ID - 1);
				}

				return null;
			}

			/// <summary>
			/// Only TakeSelection is acted on: the cell at the child's ID becomes the grid's
			/// current selection; out-of-range IDs and rows without cells are ignored.
			/// </summary>
			internal void SelectChild(AFGridViewCell.AFGridViewCellAccessibleObject child, AccessibleSelection selection)
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("SelectChild");
				if (mAFGridViewRow == null || mAFGridViewRow.GridView == null || mAFGridViewRow.Cells == null || mAFGridViewRow.Cells.Count <= 0)
					return;

				int childId = child.ID;
				if (childId < 0 || childId >= mAFGridViewRow.Cells.Count)
					return;

				if ((selection & AccessibleSelection.TakeSelection) != 0)
				{
					// Send the selection back to the gridview so that it can highlight or grab the row/range
					IGridCellBase cellObject = mAFGridViewRow.Cells[childId];
					if (cellObject != null)
						mAFGridViewRow.GridView.AutomationSetCurrentSelection(cellObject);
				}
			}
			#endregion

			#region Not Supported for Accessibility Object
			/// <summary>
			/// These overrides forward to the base implementation and return its result unchanged.
			/// </summary>
			public override string DefaultAction
			{
				get
				{
					string defaultAction = base.DefaultAction;
					if (AFGridViewBase.mShowAccessibilityMessages)
						DisplayDebug("DefaultAction=" + defaultAction);
					return defaultAction;
				}
			}

			public override string Description
			{
				get
				{
					if (AFGridViewBase.mShowAccessibilityMessages)
						DisplayDebug("Description");
					return base.Description;
				}
			}

			public override void DoDefaultAction()
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("DoDefaultAction");
				base.DoDefaultAction();
			}

			public override string Help
			{
				get
				{
					if (AFGridViewBase.mShowAccessibilityMessages)
						DisplayDebug("Help");
					return base.Help;
				}
			}

			/// <summary>
			/// Returns the first cell whose accessible bounds contain the screen point, or null;
			/// the row itself is never returned.
			/// </summary>
			public override AccessibleObject HitTest(int x, int y)
			{
				AccessibleObject foundObject = null;

				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug(string.Format("HitTest::x={0} y={1}", x, y));
				if (mAFGridViewRow != null && mAFGridViewRow.Cells != null)
				{
					foreach (AFGridViewCell obj in mAFGridViewRow.Cells)
					{
						AccessibleObject cellObject = obj.AccessibilityObject;
						if (cellObject != null)
						{
							if (cellObject.Bounds.Contains(x, y))
							{
								foundObject = cellObject;
								break;
							}
						}
					}
				}
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("HitTest=" + (foundObject != null ? foundObject.Name : "NULL"));
				// return found
				return foundObject;
			}

			public override int GetHashCode()
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("GetHashCode");
				return base.GetHashCode();
			}

			public override System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("CreateObjRef");
				return base.CreateObjRef(requestedType);
			}

			public override bool Equals(object obj)
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("Equals");
				return base.Equals(obj);
			}

			public override int GetHelpTopic(out string fileName)
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("GetHelpTopic");
				return base.GetHelpTopic(out fileName);
			}

			public override object InitializeLifetimeService()
			{
				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("InitializeLifetimeService");
				return base.InitializeLifetimeService();
			}

			public override string KeyboardShortcut
			{
				get
				{
					if (AFGridViewBase.mShowAccessibilityMessages)
						DisplayDebug("KeyboardShortcut");
					return base.KeyboardShortcut;
				}
			}

			public override string ToString()
			{
				string retval = string.Empty;
				// Uses the short row text without the full path, plus the row index.
				if (mAFGridViewRow != null)
					retval = string.Format(Properties.NonTranslatable.FMT_CellOrRowAccessibleObject, mAFGridViewRow.ToString(true), mAFGridViewRow.Index);
				else
					retval = base.ToString();

				if (AFGridViewBase.mShowAccessibilityMessages)
					DisplayDebug("ToString =" + retval);
				return retval;
			}
			#endregion
		}
	}
}
