using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using OSIsoft.AF.UI;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Represents a windows grid that display paging row.
    /// </summary>
    public partial class AFPagingRowCtrl : AFBaseUserControl, IGridViewCellParent
    {
        /// <summary>
        /// The image displayed for a null value.
        /// </summary>
        protected Image mNullImage;

        /// <summary>
        /// The string displayed for a null value.
        /// </summary>
        protected string mNullString;

        /// <summary>
        /// The row style.
        /// </summary>
        protected DataGridViewCellStyle mDataGridViewRowStyle;

        /// <summary>
        /// The cell style.
        /// </summary>
        protected DataGridViewCellStyle mDataGridViewCellStyle;

        /// <summary>
        /// The page row style.
        /// </summary>
        protected DataGridViewCellStyle mDataGridViewPageRowStyle;

        /// <summary>
        /// These are the style instances assigned in the constructor. The Reset methods put them
        /// back, and the ShouldSerialize methods compare against them.
        /// </summary>
        private DataGridViewCellStyle mDefaultDataGridViewRowStyle;
        private DataGridViewCellStyle mDefaultDataGridViewCellStyle;
        private DataGridViewCellStyle mDefaultDataGridViewPageRowStyle;
        private AFGridViewPageRow mPageRow;
        private Font mDataGridViewPageRowStyleFont;
        private bool mPageRowHit;
        private string mActiveLinkString;
        /// <summary>
        /// This holds the starting index per result list. It is created on first add and dropped
        /// wholesale by ClearStartingIndexes.
        /// </summary>
        private Dictionary<IAFList, int> mStartingPageIndexes;

        /// <summary>
        /// Represents a windows grid that display paging row.
        /// </summary>
        public AFPagingRowCtrl()
        {
            InitializeComponent();

            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.ForeColor = SystemColors.WindowText;
            cellStyle.SelectionBackColor = SystemColors.ActiveCaption;
            cellStyle.SelectionForeColor = SystemColors.ActiveCaptionText;
            
            // This is a copy because cellStyle is changed below for RowStyle. Sharing the instance
            // would give CellStyle the Control selection colors as well.
            CellStyle = new DataGridViewCellStyle(cellStyle);

            cellStyle.SelectionBackColor = SystemColors.Control;
            cellStyle.SelectionForeColor = SystemColors.ControlText;
            RowStyle = new DataGridViewCellStyle(cellStyle);

            mDataGridViewPageRowStyle = new DataGridViewCellStyle();
            // This starts from the row-style values, including the Control selection colors, and
            // then replaces the back and fore colors.
            this.mDataGridViewPageRowStyle.ApplyStyle(cellStyle);
            mDataGridViewPageRowStyle.BackColor = SystemColors.GradientActiveCaption;
            mDataGridViewPageRowStyle.ForeColor = SystemColors.WindowText;
            // The style above sets no font, so this keeps whatever Font a fresh
            // DataGridViewCellStyle reports. StyleFontChanged compares against this value.
            mDataGridViewPageRowStyleFont = mDataGridViewCellStyle.Font;

            PageRow = new AFGridViewPageRow(this);
            PageRow.DrawGridLines = false;

            // The tooltip text is read from the page row once, at construction.
            toolTip.SetToolTip(this, PageRow.ToolTip);

            this.DoubleBuffered = true;

            // These are captured last, after every style assignment, so the Reset methods restore
            // exactly these instances. The ShouldSerialize methods compare with ==, which is
            // reference equality for DataGridViewCellStyle. Assigning an equal copy therefore
            // counts as changed, and editing the default instance in place does not.
            mDefaultDataGridViewRowStyle = mDataGridViewRowStyle;
            mDefaultDataGridViewCellStyle = mDataGridViewCellStyle;
            mDefaultDataGridViewPageRowStyle = mDataGridViewPageRowStyle;
        }

        /// <summary>
        /// Returns whether the font has changed on the style.
        /// </summary>
        /// <param name="style">Whether the font style has changed.</param>
        /// <returns>True if font style for page row has changed.</returns>
        public bool StyleFontChanged(DataGridViewCellStyle style)
        {
            // Object.Equals returns false for a null style without reading style.Font. Otherwise
            // it defers to DataGridViewCellStyle.Equals, which compares property values. Any style
            // with the same settings as the page row style therefore matches, not only that
            // instance. Its font is then checked against the one captured in the constructor.
            return Object.Equals(style, mDataGridViewPageRowStyle) && !Object.Equals(mDataGridViewPageRowStyleFont, style.Font);
        }

        /// <summary>
        /// Checks whether the control is selected.
        /// </summary>
        protected void CheckSelected()
        {
            // The old state is read before it is overwritten, so the control repaints only when
            // selection actually flips. Focus events that leave it unchanged cause no paint.
            bool bOldFocus = PageRow.Selected;
            bool bNewFocus = HasFocus;
            bool bDifferent = bOldFocus != bNewFocus;
            
            PageRow.Selected = HasFocus;

            PageRow.Highlighted = PageRow.Selected;     // works together with HasFocus for now.

            if(bDifferent)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Called when the control gets focus.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // This runs after the base handler, so GotFocus subscribers run before the selection
            // state is updated.
            CheckSelected();
        }

        /// <summary>
        /// Called when the control losses focus.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            CheckSelected();
        }

        /// <summary>
        /// Returns the row start for the control.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <returns>Row start for the control.</returns>
        public int RowStart(int rowIndex)
        {
            // This control holds one page row drawn at the top-left corner. The
            // IGridViewCellParent queries below answer with fixed values: zero offsets, no
            // previous row, no sort value, no fixed-size cells, and every cell visible and active.
            return 0;
        }

        /// <summary>
        /// Returns the column start for the control.
        /// </summary>
        /// <param name="columnIndex">The column index.</param>
        /// <param name="rowIndex">The row index.</param>
        /// <returns>Column start for the control.</returns>
        public int ColumnStart(int columnIndex, int rowIndex)
        {
            return 0;
        }

        /// <summary>
        /// Returns the previous visible row to the specified row.
        /// </summary>
        /// <param name="currentRowIndex">The row index.</param>
        /// <returns>the previous visible row to the specified row.</returns>
        public AFGridViewRow FindPreviousVisibleRow(int currentRowIndex)
        {
            return null;
        }

        /// <summary>
        /// Gets the sort value for the tag and column index.
        /// </summary>
        /// <param name="tag">The object.</param>
        /// <param name="sortColumn">The column index.</param>
        /// <returns>The sort value for the tag and column index.</returns>
        public object GetSortValue(object tag, int sortColumn)
        {
            return null;
        }

        /// <summary>
        /// Gets whether the cell is fixed size.
        /// </summary>
        /// <param name="cell">The cell object.</param>
        /// <returns>True if the cell is fixed size.</returns>
        public bool IsFixedSizeCell(IGridCellBase cell)
        {
            return false;
        }
        
        /// <summary>
        /// Gets the null image.
        /// </summary>
        /// <returns>The null image.</returns>
        public Image GetNullImage()
        {
            return mNullImage;
        }

        /// <summary>
        /// Gets the null string.
        /// </summary>
        /// <returns>The null string</returns>
        public String GetNullString()
        {
            return mNullString;
        }

        /// <summary>
        /// Gets whether the cell is visible.
        /// </summary>
        /// <param name="cell">The cell object.</param>
        /// <returns>True if the cell is visible.</returns>
        public bool IsVisible(IGridCellBase cell)
        {
            return true;
        }

        /// <summary>
        /// True if this control and the cell are the active control and the active cell.
        /// </summary>
        /// <param name="cell">The cell object.</param>
        /// <returns>True if this control and the cell are the active control and the active cell.</returns>
        public bool ActiveControlCellEqual(AFGridViewCell cell)
        {
            return true;
        } 
         
        /// <summary>
        /// Active Link is set then go to the new page.
        /// </summary>
        /// <param name="activeLink">The active link.</param>
        /// <returns>True if successful.</returns>
        public bool ShowPage(string activeLink)
        {
            if(PageRow == null)
            {
                return false;
            }

            // This returns false without raising ShowPageCalled when there is no page row.
            return ShowPage(PageRow, activeLink);
        }

        #region Properties
        /// <summary>
        /// Gets or sets whether to show word ellipsis.
        /// </summary>
        [DefaultValue(true)]
        [Bindable(true),
        Browsable(true),
        Description("Shows the ellipsis at a word break if the cell isn't large enough to display the whole text."),
        Category("AF")]
        public bool ShowWordEllipsis
        {
            set
            {
                mShowWordEllipsis = value;

                Invalidate();
            }
            get 
            {
                return mShowWordEllipsis;
            }
        }
        private bool mShowWordEllipsis = true;

        /// <summary>
        /// Not used. 
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public int ShiftWidth
        {
            set
            {
                // Not used.
            }
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Not used. 
        /// </summary>
        [
        Bindable(false),
        Browsable(false)]
        [DefaultValue(0)]
        public int RowHeaderWidth
        {
            set
            {
                // Not used.
            }
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Not used. 
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public int OpenedClosedLeftMargin
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Not used
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        [DefaultValue(0)]
        public int RowHeight
        {
            get
            {
                // The page row is as tall as the client area. The setter ignores values, so the
                // height always follows the control's size.
                return ClientSize.Height;
            }
            set
            {
                // Not used.
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public bool ShiftOverForRowHeader
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public Image AscendingImage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public Image DescendingImage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public bool ContainsChildren
        {
            get
            {
                return false;
            }

            set
            {
                // Not used.
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public bool FilterActive
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// Gets or sets whether to show the hatch mark background.
        /// </summary>
        [DefaultValue(true)]
        [Bindable(true),
        Browsable(true),
        Description("Enables or disables the display of hatched background for read-only cells."),
        Category("AF")]
        public bool ShowReadOnlyBackground
        {
            set
            {
                mShowReadOnlyBackground = value;

                Invalidate();
            }
            get 
            {
                return mShowReadOnlyBackground;
            }
        }
        private bool mShowReadOnlyBackground = true;

        /// <summary>
        /// Gets or sets the hatch style to use for an empty cell.
        /// </summary>
        [DefaultValue(HatchStyle.Percent90)]
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false),
        Description("The hatch style to use for an uninitialized cell."), Category("AF")]
        public HatchStyle UninitializedCellHatchStyle
        {
            set
            {
                mUninitializedCellHatchStyle = value;

                Invalidate();
            }
            get
            {
                return mUninitializedCellHatchStyle;
            }
        }
        protected HatchStyle mUninitializedCellHatchStyle = HatchStyle.Percent90;

        /// <summary>
        /// Gets or sets the hatch style to use for a read-only cell
        /// </summary>
        [DefaultValue(HatchStyle.BackwardDiagonal)]
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false),
        Description("The hatch style to use for a read-only cell."), Category("AF")]
        public HatchStyle ReadOnlyHatchStyle
        {
            set
            {
                mReadOnlyHatchStyle = value;

                Invalidate();
            }
            get
            {
                return mReadOnlyHatchStyle;
            }
        }
        protected HatchStyle mReadOnlyHatchStyle = HatchStyle.BackwardDiagonal;
        
        /// <summary>
        /// Gets or sets the grid's page row style
        /// </summary>
        [AmbientValue(typeof(DataGridViewCellStyle), "{ BackColor=Color [Highlight], ForeColor=Color [WindowText], SelectionBackColor=Color [Control], SelectionForeColor=Color [ControlText], Font=[Font: Name=Microsoft Sans Serif, Size=8.25, Units=3, GdiCharSet=0, GdiVerticalFont=False], WrapMode=False, Alignment=MiddleLeft }")]
        [Bindable(true),
        Browsable(true),
        Description("Gets or sets the grid's page row style."), Category("AF")]
        public DataGridViewCellStyle PageRowStyle
        {
            set
            {
                // Unlike RowStyle and CellStyle, assigning this does not request a repaint.
                mDataGridViewPageRowStyle = value;
            }
            get
            {
                return mDataGridViewPageRowStyle;
            }
        }
        /// <summary>
        /// Resets the page row style back to its default value.
        /// </summary>
        public
            void
            ResetPageRowStyle()
        {
            mDataGridViewPageRowStyle = mDefaultDataGridViewPageRowStyle;
        }
        /// <summary>
        /// Determines whether the page row style should be serialize.
        /// </summary>
        /// <returns>True if the page row style is different from the default style.</returns>
        public
            bool
            ShouldSerializePageRowStyle()
        {
            return !(mDataGridViewPageRowStyle == mDefaultDataGridViewPageRowStyle);
        }

        /// <summary>
        /// Not used.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public Image OpenedImage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public Image ClosedImage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public AFGridViewColumns Columns
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public bool UseLikeATree
        {
            set
            {
                // Not used.
            }
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets whether the grid or cell has focus.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public bool HasFocus
        {
            get
            {
                // ContainsFocus is also true when a child control has focus, so that also counts
                // as selected.
                return ContainsFocus;
            }
        }
        
        /// <summary>
        /// Gets or sets the row style.
        ///</summary>
        [AmbientValue(typeof(DataGridViewCellStyle), "BackColor=Color [Window], ForeColor=Color [WindowText], SelectionBackColor=Color [Control], SelectionForeColor=Color [ControlText], Font=[Font: Name=Microsoft Sans Serif, Size=8.25, Units=3, GdiCharSet=0, GdiVerticalFont=False], WrapMode=False, Alignment=MiddleLeft")]
        [Bindable(true),
        Browsable(true),
        Description("Gets or sets the row style."), Category("AF")]
        public DataGridViewCellStyle RowStyle
        {
            set
            {
                mDataGridViewRowStyle = value;
                Invalidate();
            }
            get
            {
                return mDataGridViewRowStyle;
            }
        }
        /// <summary>
        /// Resets the row style back to its default value.
        /// </summary>
        public
            void
            ResetRowStyle()
        {
            // Unlike the RowStyle setter, this does not request a repaint.
            mDataGridViewRowStyle = mDefaultDataGridViewRowStyle;
        }
        /// <summary>
        /// Determines whether the row style should be serialize.
        /// </summary>
        /// <returns>True if the row style is different from the default style.</returns>
        public
            bool
            ShouldSerializeRowStyle()
        {
            return !(mDataGridViewRowStyle == mDefaultDataGridViewRowStyle);
        }

        /// <summary>
        /// Gets or sets the cell style.
        /// </summary>
        [AmbientValue(typeof(DataGridViewCellStyle), "BackColor=Color [Window], ForeColor=Color [WindowText], SelectionBackColor=Color [Highlight], SelectionForeColor=Color [HighlightText], Font=[Font: Name=Microsoft Sans Serif, Size=8.25, Units=3, GdiCharSet=0, GdiVerticalFont=False], WrapMode=False, Alignment=MiddleLeft")]
        [Bindable(true),
        Browsable(true),
        Description("Gets or sets the grid's current cell style."), Category("AF")]
        public DataGridViewCellStyle CellStyle
        {
            set
            {
                mDataGridViewCellStyle = value;

                Invalidate();
            }
            get
            {
                return mDataGridViewCellStyle;
            }
        }
        /// <summary>
        /// Resets the cell style back to its default value.
        /// </summary>
        public
            void
            ResetCellStyle()
        {
            mDataGridViewCellStyle = mDefaultDataGridViewCellStyle;
        }
        /// <summary>
        /// Determines whether the cell style should be serialize.
        /// </summary>
        /// <returns>True if the cell style is different from the default style.</returns>
        public
            bool
            ShouldSerializeCellStyle()
        {
            return !(mDataGridViewCellStyle == mDefaultDataGridViewCellStyle);
        }

        /// <summary>
        /// Gets or sets the grid line color.
        /// </summary>
        [
        Bindable(false),
        DefaultValue(typeof(System.Drawing.Color), "DarkGray"),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color GridLineColor
        {
            set
            {
                mGridLineColor = value;
            }
            get
            {
                return mGridLineColor;
            }
        }
        protected Color mGridLineColor = Color.DarkGray;

        /// <summary>
        /// Gets or sets the starting index.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public int StartingIndex
        {
            set
            {
                // Invalidate only queues a paint, so calling it before the assignment still draws
                // the new index.
                Invalidate();

                PageRow.StartingIndex = value;
            }
            get
            {
                return PageRow.StartingIndex;
            }
        }

        /// <summary>
        /// Gets or sets the total item count.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public int TotalItemCount
        {
            set
            {
                PageRow.TotalItemCount = value;

                Invalidate();
            }
            get
            {
                return PageRow.TotalItemCount;
            }
        }

        /// <summary>
        /// Gets or sets the page size.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public int PageSize
        {
            set
            {
                PageRow.PageSize = value;

                Invalidate();
            }
            get
            {
                return PageRow.PageSize;
            }
        }

        /// <summary>
        /// Gets or sets whether to display the initial row.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public bool InitialPageRow
        {
            set
            {
                PageRow.InitialPageRow = value;

                Invalidate();
            }
            get
            {
                return PageRow.InitialPageRow;
            }
        }

        /// <summary>
        /// Gets the starting index of the specified active link.
        /// </summary>
        /// <returns>starting index of the specified active link.</returns>
        public int GetStartingIndex(string activeLink)
        {
            return PageRow.GetStartingIndex(activeLink);
        }

        // These two are required for derived classes that want to figure out which item is on which page.
        /// <summary>
        /// Gets or sets the tag for the grid.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public object Tag
        {
            set
            {
                // This hides Control.Tag without overriding it. The value lives on the page row,
                // and code that reads Tag through a Control reference gets the base property
                // instead.
                PageRow.Tag = value;
            }
            get
            {
                return PageRow.Tag;
            }
        }
        /// <summary>
        /// Gets or sets the AF list
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public IAFList AFList
        {
            set
            {
                PageRow.AFList = value;

                Invalidate();
            }
            get
            {
                return PageRow.AFList;
            }
        }
        
        /// <summary>
        /// Gets or sets whether the page counts has been updated.
        /// </summary>
        [
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public bool PageCountsUpdated
        {
            set
            {
                PageRow.PageCountsUpdated = value;
            }
            get
            {
                return PageRow.PageCountsUpdated;
            }
        }

        /// <summary>
        /// Clears the active link.
        /// </summary>
        public void ClearActiveLink()
        {
            PageRow.ClearActiveLink();

            Invalidate();
        }

        /// <summary>
        /// Gets the active link.
        /// </summary>
        /// <returns>the active link.</returns>
        public string GetActiveLink()
        {
            return PageRow.GetActiveLink();
        }

        /// <summary>
        /// Determines whether the mouse pointer is located on a link in the specified paging row cell.
        /// </summary>
        /// <param name="pageRow">The paging row.</param>
        /// <param name="x">The x-coordinate.</param>
        /// <returns>True if the mouse pointer is located on a link in the specified paging row cell.</returns>
        protected bool OverLinkOnPageRow(AFGridViewPageRow pageRow, int x)
        {
            if (pageRow != null)
            {
                // The link is cleared first so that a link made active at an earlier pointer
                // position does not stay active when this position is over none.
                pageRow.ClearActiveLink();

                bool bOverLink = pageRow.IsOverLink(x, 0, RowStyle, ClientRectangle.Width);

                if (bOverLink)
                {
                    Cursor = Cursors.Hand;

                    Invalidate();

                    return bOverLink;
                }

                // The cursor is reset only if it is the hand cursor this method sets. A wait
                // cursor set elsewhere is left alone.
                if (Cursor == Cursors.Hand)
                {
                    Cursor = Cursors.Default;

                    Invalidate();
                }

                return bOverLink;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets the grid's page row.
        /// </summary>
        protected AFGridViewPageRow PageRow
        {
            set
            {
                mPageRow = value;

                Invalidate();
            }
            get
            {
                return mPageRow;
            }
        }

        /// <summary>
        /// Gets or sets whether the page row is hit.
        /// </summary>
        protected bool PageRowHit
        {
            set
            {
                mPageRowHit = value;
            }
            get
            {
                return mPageRowHit;
            }
        }

        /// <summary>
        /// Gets or sets the active link string.
        /// </summary>
        protected string ActiveLinkString
        {
            set
            {
                mActiveLinkString = value;
            }
            get
            {
                return mActiveLinkString;
            }
        }

        #endregion Properties

        #region Events
        /// <summary>
        /// Event raised when the mouse down event occurs.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // This is cleared on every press so a hit from an earlier press cannot carry over.
            PageRowHit = false;

            if (e.Clicks >= 1)
            {
                if (OverLinkOnPageRow(PageRow, e.X))
                {
                    // The finally repaints even if reading the link throws; the exception itself
                    // still propagates.
                    try
                    {
                        // The pressed link is remembered so that OnMouseUp loads a page only when
                        // the release lands on that same link.
                        PageRowHit = true;

                        ActiveLinkString = PageRow.GetActiveLink();
                    }
                    finally
                    {
                        Invalidate();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Event raised when the mouse leave event occurs.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (PageRow != null)
            {
                PageRow.ClearActiveLink();
            }

            Invalidate();
        }

        /// <summary>
        /// Event raised when the mouse move event occurs.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // A control that captured the mouse on a press keeps receiving moves outside its
            // bounds. Those moves are ignored so the hover state does not change.
            if(!ClientRectangle.Contains(new Point(e.X, e.Y)))
            {
                return;
            }

            // Hit-test errors are swallowed. A failed hover test only leaves the cursor and
            // highlight as they were.
            try
            {
                Point p = new Point(e.X, e.Y);

                OverLinkOnPageRow(PageRow, p.X);
            }
            catch (Exception)
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Event raised when the mouse up event occurs.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // A release outside the client area loads nothing. The hover link is cleared so it is
            // not left highlighted.
            if(!ClientRectangle.Contains(new Point(e.X, e.Y)))
            {
                // The Mouse was probably caught during a drag, so go ahead and clear the link.
                if (PageRow != null)
                {
                    PageRow.ClearActiveLink();
                }
                Invalidate();
                return;
            }

            bool bResult = false;

            try
            {
                // A page loads only when the press hit a link, the release is still over a link,
                // and both name the same link. The links are compared with current-culture string
                // equality.
                if (PageRowHit)
                {
                    if (OverLinkOnPageRow(PageRow, e.X))
                    {
                        string activeLink = PageRow.GetActiveLink();

                        if (ActiveLinkString != null && 
                            string.Equals(activeLink, ActiveLinkString, System.StringComparison.CurrentCulture))
                        {
                            ShowPage(PageRow, activeLink);

                            PageRowHit = false;

                            ActiveLinkString = null;

                            bResult = true;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors from loading a page are shown to the user, not rethrown.
                DisplayErrorMessage(ex);
            }

            // The press state is reset on every release inside the control, whether or not a page
            // loaded.
            PageRowHit = false;

            ActiveLinkString = null;
        }

        /// <summary>
        /// Sets the cursor to the wait cursor.
        /// </summary>
        protected void SetToWaitCursor()
        {
            // The hand cursor over a link is kept; only other cursors switch to the wait cursor.
            if (Cursor != Cursors.Hand)
            {
                Cursor = Cursors.WaitCursor;
            }
        }

        /// <summary>
        /// Resets the cursor to the default cursor.
        /// </summary>
        protected void ResetToDefaultCursor()
        {
            // This follows the same rule as SetToWaitCursor: the hand cursor is left in place.
            if (Cursor != Cursors.Hand)
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns the starting index for the specified list.
        /// </summary>
        /// <param name="list">The AF list.</param>
        /// <param name="startingIndex">The starting index.</param>
        protected void AddStartingIndex(IAFList list, int startingIndex)
        {
            // Invalid lists are not recorded, so GetStartingIndex returns 0 for them.
            if (!AFValid(list))
            {
                return;
            }

            if (mStartingPageIndexes == null)
            {
                mStartingPageIndexes = new Dictionary<IAFList, int>();
            }

            // The indexer replaces any earlier index for the same key instead of throwing as Add
            // would.
            mStartingPageIndexes[list] = startingIndex;
        }

        /// <summary>
        /// Clears all the starting indexes.
        /// </summary>
        protected void ClearStartingIndexes()
        {
            if (mStartingPageIndexes != null)
            {
                mStartingPageIndexes.Clear();
            }

            // This is set to null after clearing, so the next AddStartingIndex creates a fresh
            // dictionary.
            mStartingPageIndexes = null;
        }

        /// <summary>
        /// Returns the starting index for the specified AF list.
        /// </summary>
        /// <param name="list">The AF list.</param>
        /// <returns>zero if no AF list else the starting index of the specified AF list.</returns>
        protected int GetStartingIndex(IAFList list)
        {
            // The result is 0 for an invalid list, when no table exists, and for a list that was
            // never recorded.
            int iStartIndex = 0;

            if (!AFValid(list))
            {
                return iStartIndex;
            }

            if (mStartingPageIndexes != null)
            {
                if (mStartingPageIndexes.ContainsKey(list))
                {
                    iStartIndex = mStartingPageIndexes[list];
                }
            }

            return iStartIndex;
        }

        /// <summary>
        /// Gets or sets the AF search base.
        /// </summary>
        [DefaultValue(null)]
        [Bindable(false),
        Browsable(false)]
        public AFSearchBase AFSearchBase
        {
            set
            {
                mAFSearchBase = value;
            }
            get
            {
                return mAFSearchBase;
            }
        }
        AFSearchBase mAFSearchBase;

        /// <summary>
        /// Copies search information from another grid
        /// </summary>
        /// <param name="pagingRowCtrl">The paging row control to copy from.</param>
        public void CopySearchInformation(AFPagingRowCtrl pagingRowCtrl)
        {
            // Copying from null or from this same control does nothing.
            if(pagingRowCtrl == null || Object.Equals(this, pagingRowCtrl))
            {
                return;
            }

            // This takes the other control's current starting index along with its search, so both
            // show the same page position.
            SetAFSearchBase(pagingRowCtrl.AFSearchBase, pagingRowCtrl.StartingIndex);

            if(IsHandleCreated)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Gets whether or not the collection has PI points.
        /// </summary>
        [Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public bool ContainsPIPoints
        {
            get
            {
                return mContainsPIPoints;
            }
        }
        private bool mContainsPIPoints = false;

        /// <summary>
        /// Gets the search collection.
        /// </summary>
        [Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public System.Collections.IList SearchCollection
        {
            get
            {
                return mSearchCollection;
            }
            private set
            {
                mSearchCollection = value;
            }
        }
        private System.Collections.IList mSearchCollection;

        /// <summary>
        /// Sets the AF search base.
        /// </summary>
        /// <param name="afSearchBase">The AF search base.</param>
        /// <param name="startingIndex">The starting index.</param>
        public void SetAFSearchBase(AFSearchBase afSearchBase, int startingIndex)
        {
            // A null search base is stored, but nothing else changes. AFList, the counts, the
            // starting index, SearchCollection and ContainsPIPoints keep their previous values.
            AFSearchBase = afSearchBase;

            if (AFSearchBase != null)
            {
                PIPointSearch pipointSearch = this.AFSearchBase as PIPointSearch;
                mContainsPIPoints = false;
                // PI point searches leave AFList unchanged. SearchCollection becomes the
                // criteria's point list, or null when the criteria is not a PIPointCriteria.
                if (pipointSearch != null)
                {
                    mContainsPIPoints = true;
                    PIPointCriteria criteria = pipointSearch.BaseSearchCriteria as PIPointCriteria;
                    if (criteria != null)
                    {
                        mSearchCollection = criteria.PIPoints;
                    }
                    else
                    {
                        mSearchCollection = null;
                    }
                }
                else
                {
                    mContainsPIPoints = false;
                    // Other searches page through their SearchResults, which become both AFList
                    // and SearchCollection.
                    AFList = AFSearchBase.SearchResults;
                    mSearchCollection = AFList;
                }

                this.AFSearchBase = this.AFSearchBase;

                // With no criteria, the total and the page size fall to zero. Otherwise TotalCount
                // becomes the total and MaximumQueryCount the page size. For example, 250 and 100
                // give a total of 250 shown 100 per page.
                if (AFSearchBase.BaseSearchCriteria != null)
                {
                    TotalItemCount = AFSearchBase.BaseSearchCriteria.TotalCount;

                    PageSize = AFSearchBase.BaseSearchCriteria.MaximumQueryCount;
                }
                else
                {
                    TotalItemCount = 0;

                    PageSize = 0;
                }

                StartingIndex = startingIndex;
            }
        }


        /// <summary>
        /// Display the page using the active link.
        /// </summary>
        /// <param name="pageRow">The grid views page row.</param>
        /// <param name="activeLink">The active link.</param>
        /// <returns>True if successful.</returns>
        protected bool ShowPage(AFGridViewPageRow pageRow, string activeLink)
        {
            // A null page row, or a null or empty link, returns false before ShowPageCalled is
            // raised.
            if (pageRow == null || string.IsNullOrEmpty(activeLink))
            {
                return false;
            }

            ShowPageEventArgs e = new ShowPageEventArgs(PageRow, activeLink);

            OnShowPageCalled(e);

            // ShowPageEventArgs.Result starts as true, so a handler that sets Override without
            // setting Result reports success.
            return e.Result;
        }

        /// <summary>
        /// Gets or sets the mouse cursor to restore after a forced wait cursor.
        /// </summary>
        protected Cursor PreviousCursor
        {
            get 
            {
                return mPreviousCursor; 
            }
            set 
            {
                mPreviousCursor = value; 
            }
        }
        private Cursor mPreviousCursor = Cursors.Default;

        /// <summary>
        /// Forces the control to display a wait cursor.
        /// </summary>
        protected void ForceWaitCursor()
        {
            // The cursor to restore is captured only while PreviousCursor still holds Default.
            // RestoreForcedCursor leaves PreviousCursor as it is.
            if (PreviousCursor == Cursors.Default)
            {
                PreviousCursor = Cursor;
            }

            Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// Removes the forced wait cursor.
        /// </summary>
        protected void RestoreForcedCursor()
        {
            Cursor = PreviousCursor;
        }

        /// <summary>
        /// Updates the page using the active link.
        /// </summary>
        /// <param name="pageRow">The grid views page row.</param>
        /// <param name="activeLink">The active link.</param>
        /// <returns>True if successful.</returns>
        protected bool ShowThePage(AFGridViewPageRow pageRow, string activeLink)
        {
            // Without a search base there is nothing to page, so no wait cursor is shown and false
            // is returned.
            if (AFSearchBase == null)
            {
                return false;
            }

            int iStartingIndex = 0;

            try
            {
                // The finally below restores the cursor on every path, including the early return
                // inside.
                ForceWaitCursor();

                // UpdatePage returns the new page's list and passes its first index out through
                // iStartingIndex. Any exception from here on is shown to the user, and false is
                // returned.
                IAFList searchResults = AFSearchBase.UpdatePage(this, activeLink, out iStartingIndex);

                // An invalid result list loads nothing and returns false.
                if (AFValid(searchResults))
                {
                    // If the starting index is unchanged and the counts were not updated, the page
                    // on screen is already this one. Nothing is reloaded and the caller gets
                    // false, but the outer finally still restores the cursor.
                    if (pageRow.StartingIndex == iStartingIndex && !pageRow.PageCountsUpdated)
                    {
                        return false;
                    }

                    // A failure while applying the new page is shown to the user but still returns
                    // true. The repaint in the finally runs either way.
                    try
                    {
                        try
                        {
                            // The order matters here. The index is stored against the new list and
                            // the page row is moved before AFList is assigned. ListUpdated is
                            // raised last, so handlers see the new list and index together.
                            AddStartingIndex(searchResults, iStartingIndex);

                            pageRow.StartingIndex = iStartingIndex;

                            AFList = searchResults;

                            OnListUpdated(EventArgs.Empty);
                        }
                        catch (Exception ex)
                        {
                            DisplayErrorMessage(ex);
                        }
                    }
                    finally
                    {
                        Invalidate();
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
            finally
            {
                RestoreForcedCursor();
            }

            return false;
        }

        #endregion Events

        /// <summary>
        /// Event raised when the paint event occurs.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Paint errors are swallowed. A failure leaves the area undrawn instead of raising an
            // exception from the paint message.
            try
            {
                if (PageRow != null)
                {
                    // The row starts one pixel in from the left edge and takes its height from
                    // RowHeight, which is the client height.
                    Rectangle pagRowBounds = new Rectangle(1, 0, Width - 1, RowHeight);
                    PageRow.Paint(e.Graphics, e.Graphics, pagRowBounds, PageRowStyle, CellStyle, GridLineColor, e.ClipRectangle);
                }
            }
            catch (Exception)
            {
                // Do nothing.
            }
        }

        #region Events
        /// <summary>
        /// Handles the event called when the list changed.
        /// </summary>
        public delegate void ListUpdatedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Event raised when the list is updated
        /// </summary>
        [Description("Event raised when the list is updated."), Category("AF")]
        public event ListUpdatedEventHandler ListUpdated;
        /// <summary>
        /// Event raised when the list is updated
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected virtual void OnListUpdated(EventArgs e)
        {
            if (ListUpdated != null)
            {
                ListUpdated(this, e);
            }
        }
        #endregion  Events

        /// <summary>
        /// Determines whether the specified keys is the paging home key. 
        /// </summary>
        /// <param name="keyData">One of the Keys values that represents the key to the process.</param>
        /// <param name="stripModifier">True if the modifier should be stripped.</param>
        /// <returns>True if the specified keys is the paging home key.</returns>
        public static bool IsPagingHomeKey(Keys keyData, bool stripModifier)
        {
            // This delegates to AFGridViewBase so the paging keys match those of the grids.
            return AFGridViewBase.IsPagingHomeKey(keyData, stripModifier);
        }

        /// <summary>
        /// Determines whether the specified keys is the paging end key. 
        /// </summary>
        /// <param name="keyData">One of the Keys values that represents the key to the process.</param>
        /// <param name="stripModifier">True if the modifier should be stripped.</param>
        /// <returns>True if the specified keys is the paging end key.</returns>
        public static bool IsPagingEndKey(Keys keyData, bool stripModifier)
        {
            return AFGridViewBase.IsPagingEndKey(keyData, stripModifier);
        }

        /// <summary>
        /// Determines whether the specified keys is the paging up key. 
        /// </summary>
        /// <param name="keyData">One of the Keys values that represents the key to the process.</param>
        /// <param name="stripModifier">True if the modifier should be stripped.</param>
        /// <returns>True if the specified keys is the paging up key.</returns>
        public static bool IsPagingPageUpKey(Keys keyData, bool stripModifier)
        {
            return AFGridViewBase.IsPagingPageUpKey(keyData, stripModifier);
        }

        /// <summary>
        /// Determines whether the specified keys is the paging down key. 
        /// </summary>
        /// <param name="keyData">One of the Keys values that represents the key to the process.</param>
        /// <param name="stripModifier">True if the modifier should be stripped.</param>
        /// <returns>True if the specified keys is the paging down key.</returns>
        public static bool IsPagingDownKey(Keys keyData, bool stripModifier)
        {
            return AFGridViewBase.IsPagingDownKey(keyData, stripModifier);
        }

        /// <summary>
        /// Determines whether the specified keys is the paging select page number dialog key. 
        /// </summary>
        /// <param name="keyData">One of the Keys values that represents the key to the process.</param>
        /// <param name="stripModifier">True if the modifier should be stripped.</param>
        /// <returns>True if the specified keys is the paging select page number dialog key.</returns>
        public static bool IsPagingSelectPageNumberDialogKey(Keys keyData, bool stripModifier)
        {
            return AFGridViewBase.IsPagingSelectPageNumberDialogKey(keyData, stripModifier);
        }
        
        #region Events
        /// <summary>
        /// Event raised when showing the page is called.
        /// </summary>
        [Description("Event raised when show page event occurs."), Category("AF")]
        public event ShowPageCalledEventHandler ShowPageCalled;

        /// <summary>
        /// Handles the event called when the page needs to be shown.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected virtual void OnShowPageCalled(ShowPageEventArgs e)
        {
            if (ShowPageCalled != null)
            {
                ShowPageCalled(this, e);
            }

            // Handlers run before the default load. If one sets Override, ShowThePage is skipped
            // and the handler's Result stands; otherwise ShowThePage's return value replaces
            // whatever Result the handler left.
            if (!e.Override)
            {
                e.Result = ShowThePage(e.PageRow, e.ActiveLink);
            }
        }
        #endregion Events
    }

    #region ShowPageEventArgs 
    /// <summary>
    /// Shows page event argument that provides data for AFPagingRowCtrl.ShowPageCalled event.
    /// </summary>
    public class ShowPageEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs a show page event arguments.
        /// </summary>
        /// <param name="pageRow">The paging row.</param>
        /// <param name="activeLink">The active link.</param>
        public ShowPageEventArgs(AFGridViewPageRow pageRow, string activeLink)
        {
            PageRow = pageRow;
            ActiveLink = activeLink;
        }

        /// <summary>
        /// Gets or sets whether the event just shows the page.
        /// </summary>
        public bool Override
        {
            set
            {
                mbOverride = value;
            }
            get
            {
                return mbOverride;
            }
        }
        /// <summary>
        /// Indicates whether just show the page.
        /// </summary>
        protected bool mbOverride = false;

        /// <summary>
        /// Gets or sets the paging dow.
        /// </summary>
        public AFGridViewPageRow PageRow
        {
            set
            {
                mPageRow = value;
            }
            get
            {
                return mPageRow;
            }
        }
        /// <summary>
        /// Represents a paging row.
        /// </summary>
        protected AFGridViewPageRow mPageRow = null;

        /// <summary>
        /// Gets or sets the active link used to goto the specific page.
        /// </summary>
        public string ActiveLink
        {
            set
            {
                mActiveLink = value;
            }
            get
            {
                return mActiveLink;
            }
        }
        /// <summary>
        /// Represents an active link.
        /// </summary>
        protected string mActiveLink;

        /// <summary>
        /// Gets or sets the result of showing page.
        /// </summary>
        public bool Result
        {
            set
            {
                mResult = value;
            }
            get
            {
                return mResult;
            }
        }
        /// <summary>
        /// Represents the show page result.
        /// </summary>
        protected bool mResult = true;
    }
    #endregion   ShowPageEventArgs 
}
