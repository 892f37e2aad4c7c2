/*
 * Implements a grid cell that takes most of its display and behaviour settings from its owning
 * column and row, paints itself, and exposes itself to accessibility tools. Property getters
 * mostly prefer the column or row over the cell's own stored value, or combine them with OR and
 * AND rules, so setters on a cell often only matter for a detached cell. PaintContents chooses
 * between a wait icon, a Gantt bar scaled from the cell's time span into the column's time window,
 * and ordinary text painting that is told whether the value is a valid link. The UI Automation
 * interfaces send selection, focus, invoke and value requests to the owning GridView, report the
 * owning row as parent and selection container, and raise selection events on that row. A nested
 * Windows Forms AccessibleObject, created lazily for each cell, supplies a cached name and value
 * plus derived state for Windows Forms accessibility clients.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using Rectangle = System.Drawing.Rectangle;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Summary description for AFGridViewCell.
    /// </summary>
    public class AFGridViewCell : AFGridViewCellBase, IGridCellBase, IRawElementProviderFragment, IRawElementProviderSimple, ITableItemProvider, IGridItemProvider, ISelectionItemProvider, IValueProvider, IInvokeProvider
    {		
		/// <summary>
        /// Constructor for AFGridViewCell
        /// </summary>
        public AFGridViewCell()
        {
			// Each constructor runs Initialize, so the cell's own control type starts as Unknown
			// and GridControlType defers to the owning column until a type is assigned.
			Initialize();
        }

        /// <summary>
        /// Constructor for AFGridViewCell
        /// </summary>
        /// <param name="gridView"></param>
        public AFGridViewCell(AFGridViewBase gridView)
            : base(gridView)
        {
			// The grid view goes to the base constructor first, and only then is the control type
			// reset.
			Initialize();
        }

        /// <summary>
        /// Constructor for AFGridViewCell
        /// </summary>
        /// <param name="owningColumn"></param>
        public AFGridViewCell(AFGridViewColumn owningColumn)
        {
			Initialize();
            // The field is set before OwningColumn is read in the test below.
            mOwningColumn = owningColumn;

			if (OwningColumn != null)
			{
				// A cell built from a column takes that column's parent and grid view, so members
				// that need GridView work without a separate assignment; with a null column both
				// keep their defaults.
				GridViewCellParent = OwningColumn.GridViewCellParent;
				GridView = OwningColumn.GridView;
			}
        }	
        
		/// <summary>
		/// Off by default; while it is false, IsValidUri returns false and GetLink returns an empty
		/// string for every value.
		/// </summary>
		bool mTestForURI;

        /// <summary>
        /// Gets or sets whether there is checking for URI
        /// </summary>
		public bool TestForURI
		{
			get { return mTestForURI; }
			set { mTestForURI = value; }
		}	

        /// <summary>
        /// Check if URI is valid
        /// </summary>
        /// <returns>true if URI is valid</returns>
		public bool IsValidUri()
		{
			// Only string values are candidates, so a non-string value, or any value while
			// TestForURI is off, is never treated as a link.
			if (TestForURI && (Value is string))
			{
				// The link is whatever GetPaintString produces for the value, so the text that is
				// validated is the text that is painted.
				string test = GetLink();

				// An empty painted string gives false before DrawingHelper.IsValidUri is asked at
				// all.
				if (string.IsNullOrEmpty(test))
				{
					return false;
				}

				return DrawingHelper.IsValidUri(test);
			}

			return false;
		}

        /// <summary>
        /// Provide link to click-able URI
        /// </summary>
        /// <returns></returns>
		public string GetLink()
		{
			if (TestForURI && (Value is string))
			{
				// Returns the same painted text that IsValidUri validates.
				return GetPaintString(Value, false);
			}

			// Callers get an empty string rather than null when no link applies, and IsValidUri
			// rejects that string.
			return string.Empty;
		}

        /// <summary>
        /// Backs HasValueEditor; this override keeps the flag in the cell instead of passing it to
        /// the base class.
        /// </summary>
        private bool mHasValueEditor;

        /// <summary>
        /// Gets or sets whether there is a value editor
        /// </summary>
		public override bool HasValueEditor
		{
			get
			{
				return mHasValueEditor;
			}
			set
			{
				mHasValueEditor = value;
			}
		}

        /// <summary>
        /// Creates a copy of AFGridViewCell
        /// </summary>
        /// <returns>An AFGridViewCell instance</returns>
		public AFGridViewCell Clone()
		{
			// MemberwiseClone copies every field of this object shallowly; the clone is then
			// handed to base.DeepCopy, which works on it in place before it is returned.
			AFGridViewCell CloneObj = this.MemberwiseClone() as AFGridViewCell;
			base.DeepCopy(CloneObj);
			
			return CloneObj;
		}
		
		/// <summary>
		/// ShowNullImage defaults to the OwningColumn property
		/// </summary>
		public override bool ShowNullImage
		{
			get
			{
				// A column's setting overrides anything stored on the cell; the cell's own value
				// is used only when there is no column.
				if (OwningColumn != null)
				{
					return OwningColumn.ShowNullImage;
				}

				return base.ShowNullImage;
			}
			set
			{
				base.ShowNullImage = value;
			}
		}

		/// <summary>
		/// Returns the specific Null Image for the cell using the OwningColumn
		/// if available
		/// </summary>
		public override Image NullImage
		{
			get
			{
				// Lookup order is the cell's own image, then the column's, then the base value,
				// which was already found to be null.
				if (base.NullImage != null)
				{
					return base.NullImage;
				}
				if (OwningColumn != null)
				{
					if (OwningColumn.NullImage != null)
						return OwningColumn.NullImage;
				}
				return base.NullImage;
			}
		}

		/// <summary>
		/// Override NullString to retrieve OwningColumn NullString property.
		/// </summary>
		public override string NullString
		{
			get
			{
				// A non-null cell string wins, even an empty one; only a null string falls through
				// to the column, and then to the base value.
				if (base.NullString != null)
				{
					return base.NullString;
				}
				if (OwningColumn != null)
				{
					if (OwningColumn.NullString != null)
						return OwningColumn.NullString;
				}
				return base.NullString;
			}
			set
			{
				base.NullString = value;
			}
		}

        /// <summary>
        /// Creates a copy of AFGridViewCell
        /// </summary>
        /// <returns>An AFGridViewCell instance</returns>
        public AFGridViewCell CloneFilterCell()
        {
            // Filter cells are copied exactly like any other cell, through Clone.
            return this.Clone();
        }

        /// <summary>
        /// Initialize the grid type to Unknown
        /// </summary>
		protected void Initialize()
		{
			// Unknown is the value GridControlType treats as not set on the cell, so it makes the
			// getter defer to the column.
			mGridControlType = GridControlType.Unknown;
		}

        private bool mIsAttributeValue;

        internal bool IsAttributeValue
        {
            get { return mIsAttributeValue; }
            set { mIsAttributeValue = value; }
        }

        /// <summary>
        /// Override ConverBetweenLocalAndUniversalTime to check parent
        /// columns.
        /// </summary>
        public override bool ConvertBetweenLocalAndUniversalTime
        {
            get
            {
                // The column wins whenever there is one. The row branch is only reached when
                // OwningColumn is null, so it uses the cell's own value.
                if (OwningColumn != null)
                {
                    return OwningColumn.ConvertBetweenLocalAndUniversalTime;
                }
                else if (OwningRow != null)
                {
                    return base.ConvertBetweenLocalAndUniversalTime;
                }
                else
                {
                    return base.ConvertBetweenLocalAndUniversalTime;
                }
            }
            set { base.ConvertBetweenLocalAndUniversalTime = value; }
        }

        /// <summary>
        /// Override UseAFTime to check parent columns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public override bool UseAFTime
        {
            get
            {
                // Same resolution as ConvertBetweenLocalAndUniversalTime: the column's setting
                // wins, and both remaining branches return the cell's own value.
                if (OwningColumn != null)
                {
                    return OwningColumn.UseAFTime;
                }
                else if (OwningRow != null)
                {
                    return base.UseAFTime;
                }
                else
                {
                    return base.UseAFTime;
                }
            }
            // The setter writes the cell's own value, which the getter ignores whenever the cell
            // has a column.
            set { base.UseAFTime = value; }
        }


        /// <summary>
        /// Gets or sets the tree image.
        /// </summary>
        public override Image TreeImage
        {
            get
            {
                // Cells draw their row's tree image; a cell without a row has none.
                if (OwningRow != null)
                {
                    return OwningRow.TreeImage;
                }
				return null;
            }
            // Assignments are ignored, so a value set here never shows through the getter.
            set
            {
				// not supported for cells
            }
        }


        /// <summary>
        /// Gets or sets whether to draw the tree image.
        /// </summary>
        public override bool ShowTreeImage
        {
            get
            {
                // The column alone decides; a cell without a column never shows a tree image.
                return OwningColumn != null && OwningColumn.ShowTreeImage;
            }
            set
            {				
				// not supported for cells
            }
        }

		
         /// <summary>
         /// Override MappingExists to check if an alternate value exists for
         /// a value.  Checks parent columns, then the gridview cell.
         /// </summary>
         /// <param name="inObj">value to check</param>
         /// <returns>True if a mapping for the value exists</returns>
         /// <seealso cref="AFDataGridViewTextBoxColumn.GetValueMapping"/>
         public override bool MappingExists(object inObj)
		 {
			bool result = false;
            // Column mappings are consulted first; a false from the column, or a missing column,
            // falls through to the cell's own mappings in the base class.
            if (OwningColumn != null)
            {
                result = OwningColumn.MappingExists(inObj);
            }

            // If mapping not found in column, look for it in grid cell.
			if (result == false)
			{
				return base.MappingExists(inObj);
			}

			return (result);
		 }

         /// <summary>
         /// Override GetDisplayString to check the string associated with
         /// the passed in object.  Checks the parent column, then the gridview cell.
         /// </summary>
         /// <param name="inObj">object to compare to value</param>
         /// <returns>string for placement in the cell</returns>
         /// <seealso cref="AFDataGridViewTextBoxColumn.MappingExists"/>
         public override string GetValueMapping(object inObj)
		 {
			// A null input maps to an empty string without consulting any mapping.
			if (inObj == null)
			{
				return(string.Empty);
			}

			string sReturn = inObj.ToString();
			
			// Unmapped values display as their ToString text; MappingExists checks both column and
			// cell, so reaching the block below means one of them has a mapping.
			if(!MappingExists(inObj))
			{
				return(sReturn);
			}

			// The column test is repeated to choose the source. Example: if the column maps 1 and
			// the cell maps 2, input 2 fails the column test and is resolved by
			// base.GetValueMapping, while input 1 uses the column's text.
			if (OwningColumn != null)
			{
				if (OwningColumn.MappingExists(inObj))
				{
					sReturn = OwningColumn.GetValueMapping(inObj);
				}
				else
				{
					sReturn = base.GetValueMapping(inObj);
				}
			}
			else
			{
				sReturn = base.GetValueMapping(inObj);
			}
			return sReturn;
		 }

        /// <summary>
        /// Paints the cell background
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="cellBounds"></param>
        /// <param name="style"></param>
        /// <param name="gridLineColor"></param>
        /// <param name="bHighlightBackgroundOnly"></param>
        public override void PaintBackground(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle style, Color gridLineColor, bool bHighlightBackgroundOnly)
        {
            // Moving down one pixel and shrinking by one keeps the bottom edge fixed while the top
            // pixel row is left out of the base painting. Example: Y 20 and Height 18 become Y 21
            // and Height 17, and the bottom stays at 38.
            cellBounds.Offset(0, 1);
            cellBounds.Height -= 1;
            base.PaintBackground(graphics, cellBounds, style, gridLineColor, bHighlightBackgroundOnly);
        }

		/// <summary>
		/// ShowNotApplicable defaults to the OwningColumns and OwningGridView property
		/// </summary>
		public override bool ShowNotApplicable
		{
			get
			{
				// A true on the cell wins outright; otherwise the column decides, and only a cell
				// without a column falls back to the mbShowNotApplicable field that the setter
				// writes.
				if( base.ShowNotApplicable)
					return true;	
				if( OwningColumn != null)
					return OwningColumn.ShowNotApplicable;
				return mbShowNotApplicable;
			}
			set
			{
				mbShowNotApplicable = value;
			}
		}

		/// <summary>
		/// ShowNoneEntry defaults to the OwningColumn Owning GridView
		/// </summary>
		public override bool ShowNoneEntry
		{
			get
			{
                // Same precedence as ShowNotApplicable: a true on the cell, then the column, then
                // mbShowNoneEntry for a cell without a column.
                if (base.ShowNoneEntry)
                    return true;
				if( this.OwningColumn != null)
				{
					return this.OwningColumn.ShowNoneEntry;
                }
				return mbShowNoneEntry;
			}
			set
			{
				mbShowNoneEntry = value;
			}
		}	
		/// <summary>
		/// ShowAllEntry defaults to the OwningColumn OwningGridView
		/// </summary>
		public override bool ShowAllEntry
		{
			get
			{
				// Same precedence again: a true on the cell, then the column, then mbShowAllEntry.
				if( base.ShowAllEntry == true)
					return true;	
				if (OwningColumn != null)
					return OwningColumn.ShowAllEntry;
				return mbShowAllEntry;
			}
			set
			{
				mbShowAllEntry = value;
			}
		}
		/// <summary>
		/// ShowAnyEntry defaults to the OwningColumn OwningGridView properties
		/// </summary>
		public override bool ShowAnyEntry
		{
			get
			{
				// A true on the cell, then the column, then mbShowAnyEntry, as for the other entry
				// flags.
				if( base.ShowAnyEntry == true)
					return true;	
				if( OwningColumn != null)
					return OwningColumn.ShowAnyEntry;
				return mbShowAnyEntry;
			}
			set
			{
				mbShowAnyEntry = value;
			}
		}
		/// <summary>
		/// Overrides UsesBaseTag
		/// Passes call to column class
		/// </summary>
		public override bool UsesBaseTag
		{
			get
			{
				// The column's value wins when there is one, so the setter only has a visible
				// effect on cells without a column.
				if (OwningColumn != null)
				{
					return OwningColumn.UsesBaseTag;
				}
				else
				{
					return base.UsesBaseTag;
				}
			}
			set
			{
				base.UsesBaseTag = value;
			}
		}
		/// <summary>
		/// Overrides Tag
		/// Returns row or column tag if base is not set
		/// </summary>
		public override object Tag
		{
			get
			{
				// Lookup order is cell, row, column: a cell with its own Tag never exposes its
				// owners' tags, and the row is preferred over the column when both exist.
				if (base.Tag != null)
				{
					return base.Tag;
				}
				else
				{
					if (OwningRow != null)
					{
						return OwningRow.Tag;
					}
					else if (OwningColumn != null)
					{
						return OwningColumn.Tag;
					}
				}
				return null;
			}
			set
			{
				base.Tag = value;
			}
		}
		/// <summary>
		/// Overrides GridControlType
		/// Returns AFColumn one if Unknown, if the owning column is unknown it will return
		/// that control type.
		/// </summary>
		public override GridControlType GridControlType
		{
			get
			{
				// An explicit type on the cell overrides the column; Unknown, the value Initialize
				// assigns, defers to the column.
				if (mGridControlType != GridControlType.Unknown)
				{
					return mGridControlType;
				}
				else 
				{
					if (OwningColumn != null)
					{
						return OwningColumn.GridControlType;
					}
				}
				// With no column the result stays Unknown.
				return mGridControlType;
			}
			set
			{
				mGridControlType = value;
			}
		}

		/// <summary>
		/// Overrides the base and returns the parent's ParentRowCount value.
		/// </summary>
		public override int ParentRowCount
		{
			get
			{
				// Delegates to the row; PaintGanttContents uses this count to choose the Gantt
				// colour set through ParentRowCount % 4.
				if (OwningRow != null)
				{
					return OwningRow.ParentRowCount;
				}
				return base.ParentRowCount;
			}
		}
        /// <summary>
        /// Overrides base and returns the parent column's value.
        /// </summary>
        public override bool Highlighted
        {
            get
            {
                // Highlighting is an OR across cell, row and column: highlighting a row or a
                // column lights every cell in it, and a false on the cell cannot turn that off.
                bool temp = base.Highlighted;
                if (temp == false)
                {
                    if (OwningRow != null)
                    {
                        temp = OwningRow.Highlighted;
                    }
                }
                if (temp == false)
                {
                    if (OwningColumn != null)
                    {
                        temp = OwningColumn.Highlighted;
                    }
                }

                return temp;
            }
            set
            {
                // Only the cell's own flag changes, so clearing it has no visible effect while the
                // row or the column stays highlighted.
                base.Highlighted = value;
            }
        }

        /// <summary>
        /// Overrides base and returns the parent column's value.
        /// </summary>
        public override bool IsGroupRow
        {
            get
            {
                // When a row exists its value replaces the cell's own; the base value is used only
                // for a cell without a row.
                bool result = base.IsGroupRow;
                if (OwningRow != null)
                {
                    result = OwningRow.IsGroupRow;
                }
                return result;
            }
        }


        /// <summary>
        /// Overrides base and returns the parent column's value.
        /// </summary>
        public override bool IsPageRow
        {
            get
            {
                // Same rule as IsGroupRow: the row's value wins whenever there is a row.
                bool result = base.IsPageRow;
                if (OwningRow != null)
                {
                    result = OwningRow.IsPageRow;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets whether the cell is hidden.
        /// </summary>
        public override bool Hidden
        {
            get
            {
                // Hidden comes only from the owners; the getter reads no hidden state of the cell
                // itself, so a cell with neither row nor column reports false.
                if (OwningRow != null)
                {
                    if (OwningRow.Hidden)
                    {
                        return true;
                    }
                }
                if (OwningColumn != null)
                {
                    if (OwningColumn.Hidden)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Overrides the ReadOnly base property to also return true if this
        /// cell belongs to a row or column that is ReadOnly.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the read-only flag.")]
        [Category("AF")]
        public override bool ReadOnly
        {
            get 
            {
                // Read-only is an OR of row, column and cell; a read-only owner forces the cell
                // read-only, which blocks Invoke and SetValue and removes the accelerator key
                // reported to automation.
                if (OwningRow != null)
                {
                    if (OwningRow.ReadOnly)
                    {
                        return true;
                    }
                }
                if (OwningColumn != null)
                {
                    if (OwningColumn.ReadOnly)
                    {
                        return true;
                    }
                }
                return base.ReadOnly;
            }
            set
            {
                // Only the cell's own flag is set; it cannot make a cell editable inside a
                // read-only row or column.
                base.ReadOnly = value;
            }
        }

        public override bool Selectable
        {
            get 
            {
                // Selectable is an AND of the cell's flag, the row and the column; a cell missing
                // either owner is never selectable, which withholds its SelectionItem pattern and
                // makes Select and SetFocus throw.
                return mbSelectable && OwningRow != null && OwningRow.Selectable && 
                                        OwningColumn != null && OwningColumn.Selectable; 
            }
            set { mbSelectable = value; }
        }

        /// <summary>
        /// Overrides Row Index.
        /// Returns the Owning Row's value
        /// </summary>
        public override int RowIndex
        {
            get 
            {
                // The index comes from the row, giving -1 for a detached cell; the same value
                // feeds the automation name, the runtime id and IGridItemProvider.Row.
                if (OwningRow != null)
                {
                    return OwningRow.Index;
                }
                
                return -1;
            }
            // Assigned values are discarded; the getter always derives the position from the
            // owning row.
            set
            {				
				// Intentionally do nothing here
            }
        }
        /// <summary>
        /// Overrides ColumnIndex.
        /// Returns the Owning Column's value.
        /// </summary>
        public override int ColumnIndex
        {
            get 
            {
                // Taken from the column, or -1 without one; Navigate adds or subtracts one from
                // this value to find sibling cells.
                if (OwningColumn != null)
                {
                    return OwningColumn.Index;
                }
                
                return -1;
            }
            set
            {				
				// Intentionally do nothing here
            }
        }

        /// <summary>
        /// Overrides Visible.
        /// </summary>
        public override bool Visible
        {
            get 
            {
                // Visibility needs both owners: a missing row or column counts as invisible, and
                // the accessible State then adds Invisible.
                bool rowVis = OwningRow != null ? OwningRow.Visible : false;
                bool colVis = OwningColumn != null ? OwningColumn.Visible : false;

                return rowVis && colVis;
            }
        }

        #region Paint Contents
        /// <summary>
        /// When true, PaintContents draws the filled background and the grid's wait icon instead of
        /// the value or a Gantt bar.
        /// </summary>
        bool mDrawWaitingIcon;

        /// <summary>
        /// Gets or sets a flag for whether the wait icon is drawn.
        /// </summary>
        public bool DrawWaitingIcon
        {
            get { return mDrawWaitingIcon; }
            set { mDrawWaitingIcon = value; }
        }


        /// <summary>
        /// Paints the contents of the AFGridViewColumnText cell class.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="cellBounds"></param>
        /// <param name="style"></param>
        /// <param name="gridLineColor"></param>
        /// <param name="bFillCellBackground"></param>
        public override void PaintContents(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle style, Color gridLineColor, bool bFillCellBackground)
        {
            // Three exclusive paths in priority order: wait icon, Gantt bar, then ordinary text;
            // the wait icon wins even for a Gantt cell.
            AFGridViewColumn col = OwningColumn;

            // If the DataGridViewCell is told to draw a waiting icon, draw one...
            if (DrawWaitingIcon)
            {
                Color foreColor = style.ForeColor;
                // The background is filled first so the icon sits on the cell's fill; foreColor is
                // passed by reference and may be changed by the call.
                this.DrawFilledBackground(graphics, cellBounds, style, ref foreColor);


                AFGridViewBase grid = this.ParentControl as AFGridViewBase;
                if (grid != null)
                {
                    Size iconSize = grid.WaitIconSize;
                    // An empty WaitIconSize leaves only the background, and a parent control that
                    // is not an AFGridViewBase also draws no icon.
                    if (!iconSize.IsEmpty)
                    {
                        // GetCenterLocation gives the top-left point that centres an icon of
                        // iconSize inside cellBounds.
                        Point iconLocation = AFGridViewCellBase.GetCenterLocation(cellBounds, iconSize);
                        grid.DrawWaitIcon(graphics, iconLocation);
                    }
                }
            }
            else if (IsGanttCell && col != null && col.IsGanttCell)
            {
                // The Gantt path needs both the cell and its column flagged as Gantt, which also
                // ensures PaintGanttContents receives a non-null column.
                this.PaintGanttContents(graphics, cellBounds, style, gridLineColor, bFillCellBackground);
            }
            else
            {   //otherwise, the cell contents would get drawn by the text drawing code
                // The link test is passed to PaintContentsSpecial so the text painting knows
                // whether the value is a valid link.
                bool bIsURI = IsValidUri();

                base.PaintContentsSpecial(graphics, cellBounds, style, gridLineColor, bFillCellBackground, bIsURI);
            }
        }

        #region Gantt Code

        #region Gantt Fields

		// The constant gantt color arrays, used to color the Gantt charts
        static readonly Color[] ganttLightColor = new Color[]
		{
			Color.FromArgb(153, 204, 102),
			Color.FromArgb(142, 180, 227),
			Color.FromArgb(217, 150, 148),
			Color.FromArgb(250, 192, 144)
		};

		/// <summary>
		/// ganttLightColor, ganttMediumColor and ganttDarkColor are parallel tables of four entries
		/// each: one index picks a light, a medium and a dark shade from the same set, matching the
		/// ParentRowCount % 4 index.
		/// </summary>
		static readonly Color[] ganttMediumColor = new Color[]
		{
			Color.FromArgb(51,153,0),
			Color.FromArgb(79,129,189),
			Color.FromArgb(192,80,77),
			Color.FromArgb(249,169,104)
		};

		static readonly Color[] ganttDarkColor = new Color[]
		{
			Color.FromArgb(56, 69, 29),
			Color.FromArgb(26, 61, 104),
			Color.FromArgb(149, 55, 53),
			Color.FromArgb(188, 89, 7)
		};

		#endregion

		/// <summary>
        /// Paint the contents for a Gantt Cell.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="cellBounds"></param>
		/// <param name="style"></param>
		/// <param name="gridLineColor"></param>
		/// <param name="bFillCellBackground"></param>
		public void PaintGanttContents(
            Graphics graphics, 
            Rectangle cellBounds, 
            DataGridViewCellStyle style, 
            Color gridLineColor, 
            bool bFillCellBackground)
        {

            // The column supplies the time window, through StartTime, EndTime and GanttRange, into
            // which the cell's own StartTime and EndTime are scaled; PaintContents only calls here
            // with a non-null column.
            AFGridViewColumn column = this.OwningColumn;
            // Rows cycle through four colour sets; for example a ParentRowCount of 6 gives index
            // 2, so the third light, medium and dark shades are used.
            int colorIndex = this.ParentRowCount % 4;

            // Both pens start as null so the finally block can dispose whichever of them were
            // created, even when an exception occurs between the two allocations.
            Pen whiteOutPen = null;
            Pen graphPen = null;
            try
            {
                // Two pixels are reserved on each side of the bar area; a cell narrower than 5
                // pixels draws nothing, and that return still runs the finally block.
                int barWidth = cellBounds.Width - 4;
                if (barWidth < 1)
                {
                    return;
                }

                int left;
                int right;
                // The column's full window in seconds, the denominator that turns a time offset
                // into a pixel offset.
                double totalTimeSpanSec = column.GanttRange().TotalSeconds;

                //Left of bar.
                if (this.StartTime < column.StartTime || this.StartTime <= AFTime.MinValue.UtcTime)
                {
                    // A start before the window, or at the AFTime minimum, puts left one pixel
                    // outside the cell, which later selects the left-edge markers for
                    // out-of-window bars.
                    left = cellBounds.X - 1;
                }
                else if (this.StartTime > column.EndTime || this.StartTime >= AFTime.MaxValue.UtcTime)
                {
                    // A start after the window puts left at the right edge, so the whole bar lies
                    // beyond the cell.
                    left = cellBounds.Right;
                }
                else
                {
                    // The offset is proportional to elapsed time. Example: barWidth 100, a 36000 s
                    // window and a start 9000 s after column.StartTime give 25 pixels; with
                    // cellBounds.X at 100, left becomes 100 + 25 + 1 = 126.
                    var ganttOffsetInPixels = (double)barWidth * this.GanttRange(column.StartTime, this.StartTime).TotalSeconds / totalTimeSpanSec;

                    // Offsets past the bar width are clamped to barWidth + 2, which puts the edge
                    // at cellBounds.X + barWidth + 3, that is cellBounds.Right - 1.
                    if (ganttOffsetInPixels > barWidth)
                    {
                        ganttOffsetInPixels = barWidth + 2;
                    }

                    // Convert.ToInt32 rounds to the nearest integer, halves going to the even
                    // value, and the + 1 moves past the cell's first pixel column.
                    left = cellBounds.X + Convert.ToInt32(ganttOffsetInPixels) + 1;
                }

                //Right of bar.
                if (this.EndTime > column.EndTime || this.EndTime >= AFTime.MaxValue.UtcTime)
                {
                    // Mirror of the left edge: an end past the window, or at the AFTime maximum,
                    // puts right on the cell's right edge.
                    right = cellBounds.Right;
                }
                else if (this.EndTime < column.StartTime || this.EndTime <= AFTime.MinValue.UtcTime)
                {
                    // An end before the window puts right one pixel left of the cell, which
                    // selects the before-window marker below.
                    right = cellBounds.X - 1;
                }
                else
                {
                    // Same scaling as for left, measured from column.StartTime to the cell's
                    // EndTime; with the numbers above and an end 27000 s into the window, the
                    // offset is 75 and right becomes 176.
                    var ganttOffsetInPixels =
                        (double)barWidth
                        * this.GanttRange(column.StartTime, this.EndTime).TotalSeconds
                        / totalTimeSpanSec;

                    if (ganttOffsetInPixels > barWidth)
                    {
                        ganttOffsetInPixels = barWidth + 2;
                    }

                    right = cellBounds.X + Convert.ToInt32(ganttOffsetInPixels) + 1;
                }

                // Vertical centre of the cell; Top 20 and Bottom 40 give 30, the row on which the
                // medium-shade line is drawn.
                int midPoint = (cellBounds.Top + cellBounds.Bottom) / 2;

                // White pen for the lines drawn just outside the coloured strokes of the bar and
                // its end ticks.
                whiteOutPen = new Pen(Color.FromArgb(255, 255, 255))
                {
                    Alignment = PenAlignment.Center,
                    Width = 1,
                    StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor,
                    EndCap = System.Drawing.Drawing2D.LineCap.NoAnchor
                };

                // Created with the dark shade; its Color is reassigned between strokes, so each
                // DrawLine uses whichever colour was set last.
                graphPen = new Pen(ganttDarkColor[colorIndex])
                {
                    Alignment = PenAlignment.Center,
                    Width = 1,
                    StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor,
                    EndCap = System.Drawing.Drawing2D.LineCap.NoAnchor
                };

                // The horizontal body needs at least two pixels between left and right: white
                // lines two rows above and below the centre enclose light, medium and dark lines
                // stacked from midPoint - 1 to midPoint + 1.
                if (right - left > 1)
                {
                    // 3D HORIZONTAL LINES, IF THERE IS ENOUGH WIDTH FOR THEM.
                    // The 3 pixel wide, three stacked shaded horizontal line that forms the Gantt bar.

                    graphics.DrawLine(
                        whiteOutPen,
                        new Point(left + 1, midPoint - 2),
                        new Point(right, midPoint - 2));

                    graphics.DrawLine(
                        whiteOutPen,
                        new Point(left + 1, midPoint + 2),
                        new Point(right, midPoint + 2));

                    graphPen.Color = ganttLightColor[colorIndex];

                    graphics.DrawLine(
                        graphPen,
                        new Point(left + 1, midPoint - 1),
                        new Point(right, midPoint - 1));

                    graphPen.Color = ganttMediumColor[colorIndex];

                    graphics.DrawLine(
                        graphPen,
                        new Point(left + 1, midPoint),
                        new Point(right, midPoint));

                    // Restores the dark shade, which the end ticks below expect as the pen's
                    // current colour; when the body is skipped the pen still holds the dark shade
                    // it was created with.
                    graphPen.Color = ganttDarkColor[colorIndex];

                    graphics.DrawLine(
                        graphPen,
                        new Point(left + 1, midPoint + 1),
                        new Point(right, midPoint + 1));


                }


                // END OF 3D HORIZONTAL LINES, IF THERE IS ENOUGH WIDTH FOR THEM.

                // 4 VERTICAL LINES

                // The four vertical lines positions left, middle, and right.
                // The three different colored vertical line that form the left edge of the vertical line that form the Gantt bar.
                int halfHeight = (cellBounds.Height - 5) / 2;

                // Half the height of the end ticks, leaving 5 pixels of margin: a 20-pixel cell
                // gives (20 - 5) / 2 = 7, so ticks span midPoint ± 7. Cells under 5 pixels high
                // give a negative value that is clamped to 0, and 0 skips all the vertical
                // drawing.
                if (halfHeight < 0)
                {
                    halfHeight = 0;
                }

                if (halfHeight > 0)
                {

                    // PAINT THE START TIME

                    if (left >= cellBounds.X && left < cellBounds.Right
                        && this.StartTime > AFTime.MinValue.UtcTime)
                    {
                        // The start tick is drawn only when left falls inside the cell and the
                        // start is a real time rather than the AFTime minimum; the white line to
                        // its left needs two pixels of room from the cell edge.
                        if (left > cellBounds.X + 1)
                        {
                            graphics.DrawLine(
                                whiteOutPen,
                                new Point(left - 1, midPoint - halfHeight),
                                new Point(left - 1, midPoint + halfHeight));
                        }

                        if (left > cellBounds.X)
                        {
                            graphics.DrawLine(
                                graphPen,
                                new Point(left, midPoint - halfHeight),
                                new Point(left, midPoint + halfHeight));
                        }

                        // White stubs one pixel inside the tick run from the tick ends toward the
                        // body, stopping short of its three coloured rows.
                        if (left + 1 <= right)
                        {
                            graphics.DrawLine(
                                whiteOutPen,
                                new Point(left + 1, midPoint - halfHeight),
                                new Point(left + 1, midPoint - 2));

                            graphics.DrawLine(
                                whiteOutPen,
                                new Point(left + 1, midPoint + halfHeight),
                                new Point(left + 1, midPoint + 2));
                        }
                    }


                    // END OF PAINT THE START TIME


                    // PAINT THE END TIME

                    if (right >= cellBounds.X && right < cellBounds.Right
                        && this.EndTime < AFTime.MaxValue.UtcTime)
                    {
                        if (right + 1 > cellBounds.Right)
                        {
                            right = cellBounds.Right - 1;
                        }

                        // The end tick mirrors the start tick: a white outer line only when a
                        // pixel remains before the right edge, then the dark tick, then inner
                        // white stubs when left + 1 < right.
                        if (right < cellBounds.Right - 1)
                        {
                            graphics.DrawLine(
                                whiteOutPen,
                                new Point(right + 1, midPoint - halfHeight),
                                new Point(right + 1, midPoint + halfHeight));
                        }

                        graphics.DrawLine(
                            graphPen,
                            new Point(right, midPoint - halfHeight),
                            new Point(right, midPoint + halfHeight));

                        if (left + 1 < right)
                        {
                            graphics.DrawLine(
                                whiteOutPen,
                                new Point(right - 1, midPoint - halfHeight),
                                new Point(right - 1, midPoint - 2));

                            graphics.DrawLine(
                                whiteOutPen,
                                new Point(right - 1, midPoint + halfHeight),
                                new Point(right - 1, midPoint + 2));
                        }
                    }


                    // END OF PAINT THE END TIME

                    // TWO VERTICAL LINES OFF TO THE SIDE, IF THE GANTT BAR IS OUT OF BOUNDS

                    if (right < cellBounds.X)
                    {
                        // To the left, overlapping the plot ends, the bar is on, by the width of the gantt bar.

                        graphPen.Color = ganttDarkColor[colorIndex];

                        // The whole bar lies before the window: three dark vertical strokes at the
                        // left edge, 2, 6 and 10 pixels tall, form a wedge pointing left.
                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.X + 0, midPoint + 0),
                            new Point(cellBounds.X + 0, midPoint + 1));

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.X + 1, midPoint - 2),
                            new Point(cellBounds.X + 1, midPoint + 3));

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.X + 2, midPoint - 4),
                            new Point(cellBounds.X + 2, midPoint + 5));



                    }
                    else if (left < cellBounds.X)
                    {
                        // Off to the left, moving parallel to the Gantt bar

                        graphics.DrawLine(
                            whiteOutPen,
                            new Point(cellBounds.X + 0, midPoint + 2),
                            new Point(cellBounds.X + 4, midPoint + 6));

                        // The bar starts before the window but reaches into it: pairs of white,
                        // light and dark diagonal strokes fan out from the left edge above and
                        // below the body, and the dark shade is set again at the end.
                        graphics.DrawLine(
                            whiteOutPen,
                            new Point(cellBounds.X + 0, midPoint - 2),
                            new Point(cellBounds.X + 5, midPoint - 7));

                        graphPen.Color = ganttLightColor[colorIndex];

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.X + 1, midPoint + 1),
                            new Point(cellBounds.X + 5, midPoint + 5));

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.X + 1, midPoint - 1),
                            new Point(cellBounds.X + 6, midPoint - 6));

                        graphPen.Color = ganttDarkColor[colorIndex];

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.X + 0, midPoint + 1),
                            new Point(cellBounds.X + 4, midPoint + 5));

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.X + 0, midPoint - 1),
                            new Point(cellBounds.X + 5, midPoint - 6));
                    }

                    // Tested independently of the left-side markers, so a bar spanning the whole
                    // window gets diagonal strokes at both edges; a start beyond the window draws
                    // the three-stroke wedge mirrored from Right - 2.
                    if (left >= cellBounds.Right)
                    {
                        // To the right, overlapping the plot ends, the bar is on, by the width of the gantt bar.

                        graphPen.Color = ganttDarkColor[colorIndex];

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.Right - 2 + 0, midPoint + 0),
                            new Point(cellBounds.Right - 2 + 0, midPoint + 1));

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.Right - 2 - 1, midPoint - 2),
                            new Point(cellBounds.Right - 2 - 1, midPoint + 3));

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.Right - 2 - 2, midPoint - 4),
                            new Point(cellBounds.Right - 2 - 2, midPoint + 5));

                    }
                    else if (right >= cellBounds.Right)
                    {
                        // Off to the right, moving parallel to the Gantt bar

                        graphics.DrawLine(
                            whiteOutPen,
                            new Point(cellBounds.Right - 2 + 0, midPoint + 2),
                            new Point(cellBounds.Right - 2 - 4, midPoint + 6));

                        // The bar runs past the window end: these diagonal strokes mirror the
                        // left-side pattern, measured back from Right - 2.
                        graphics.DrawLine(
                            whiteOutPen,
                            new Point(cellBounds.Right - 2 + 0, midPoint - 2),
                            new Point(cellBounds.Right - 2 - 5, midPoint - 7));

                        graphPen.Color = ganttLightColor[colorIndex];

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.Right - 2 - 1, midPoint + 1),
                            new Point(cellBounds.Right - 2 - 5, midPoint + 5));

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.Right - 2 - 1, midPoint - 1),
                            new Point(cellBounds.Right - 2 - 6, midPoint - 6));

                        graphPen.Color = ganttDarkColor[colorIndex];

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.Right - 2 + 0, midPoint + 1),
                            new Point(cellBounds.Right - 2 - 4, midPoint + 5));

                        graphics.DrawLine(
                            graphPen,
                            new Point(cellBounds.Right - 2 + 0, midPoint - 1),
                            new Point(cellBounds.Right - 2 - 5, midPoint - 6));
                    }

                    // END OF TWO VERTICAL LINES OFF TO THE SIDE, IF THE GANTT BAR IS OUT OF BOUNDS

                }
                // END OF 4 VERTICAL LINES
            }
            catch (Exception) { }
            finally
            {
                // Both pens are disposed whether drawing finished, returned early for a narrow
                // cell, or threw; the catch above keeps any drawing exception inside
                // PaintGanttContents.
                if (whiteOutPen != null)
                {
                    whiteOutPen.Dispose();
                    whiteOutPen = null;
                }
                if (graphPen != null)
                {
                    graphPen.Dispose();
                    graphPen = null;
                }
            }

        }
        #endregion

        #endregion

        #region Accessibility

		/// <summary>
		/// Created lazily by AccessibilityObject and kept for the life of the cell, so its cached
		/// Name and Value persist between queries.
		/// </summary>
		internal AFGridViewCellAccessibleObject mAccessibleObject;

        /// <summary>
        /// Returns the accessibility object for the cell.
        /// </summary>
        public AccessibleObject AccessibilityObject
        {
            get
            {
                // Created on first read; every later read returns the same instance.
                if (mAccessibleObject == null)
                {
                    mAccessibleObject = new AFGridViewCellAccessibleObject(this);
                }

                return mAccessibleObject;
            }
        }

        protected int ID
        {
            get
            {
                // The ID comes from the accessible object, which reports CellIndex, the cell's
                // position in its row's Cells collection.
                AFGridViewCellAccessibleObject cellAccessObj = this.AccessibilityObject as AFGridViewCellAccessibleObject;
                if (cellAccessObj != null)
                {
                    return cellAccessObj.ID;
                }

                return -1;
            }
        }

        protected int CellIndex
        {
            get
            {
                // Stays -1 for a cell without a row.
                int nReturn = -1;
                if (this.OwningRow != null)
                {
                    nReturn = this.OwningRow.Cells.IndexOf(this);
                }
                return nReturn;
            }
        }

        protected void NotifyClients()
        {
            if (this.OwningRow != null)
            {
                // Reports a Selection event for this cell through the row, passing the cell's
                // index as the child ID; a cell without a row sends nothing.
                int ID = this.ID;
                this.OwningRow.AFAccessibilityNotifyClients(this.AccessibilityObject, AccessibleEvents.Selection, ID);
            }
        }

        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                // The comparison has to come before base.Selected is set, because afterwards
                // Selected already equals value. Clients are told only about a change to selected;
                // deselecting, or selecting an already selected cell, sends nothing.
                bool changed = (value != Selected);
                base.Selected = value;
                if (changed && value)
                {
                    NotifyClients();
                }
            }
        }
        #region IInvokeProvider Members

        void IInvokeProvider.Invoke()
        {
            // Checked outside the try so ElementNotEnabledException reaches the caller as it is
            // instead of being turned into ElementNotAvailableException below.
            if (GridView == null || GridView.Enabled == false || ReadOnly == true)
                throw new ElementNotEnabledException();

            try
            {
                // Invoking commits pending edits through the grid; the cell, header and tree
                // images are refreshed only when the commit reports success.
                if (GridView.AutomationCommitChanges() == true)
                {
                    GridView.AutomationUpdateGridControl(this,
                        false, //updateOtherCells 
                        true,  //updateHeader
                        true); //updateTreeImages
                }
            }
            catch (Exception)
            {
                // Any failure while committing or refreshing reaches automation clients as
                // ElementNotAvailableException.
                throw new ElementNotAvailableException();
            }
        }

        #endregion 

        #region ITableItemProvider Members

        /// <summary>
        /// Returns the column header of the header for this column.
        /// </summary>
        /// <returns></returns>
        IRawElementProviderSimple[] ITableItemProvider.GetColumnHeaderItems()
        {
            // No header elements are reported for this cell's column or row.
            return null;
        }

        /// <summary>
        /// Returns the row header of the header for this row.
        /// </summary>
        /// <returns></returns>
        IRawElementProviderSimple[] ITableItemProvider.GetRowHeaderItems()
        {
            return null;
        }

        #endregion

        #region IGridItemProvider Members

        int IGridItemProvider.Column
        {
            get { return this.ColumnIndex; }
        }

        int IGridItemProvider.ColumnSpan
        {
            // Cells never span; each occupies exactly one row and one column.
            get { return 1; }
        }

        IRawElementProviderSimple IGridItemProvider.ContainingGrid
        {
            // The grid view itself is reported as the containing grid element.
            get { return this.GridView; }
        }

        int IGridItemProvider.Row
        {
            get { return this.RowIndex; }
        }

        int IGridItemProvider.RowSpan
        {
            get { return 1; }
        }

        #endregion

        #region IRawElementProviderSimple Members

        public object GetPatternProvider(int patternId)
        {
            // SelectionItem is offered only for selectable cells; TableItem, GridItem, Value and
            // Invoke are offered for every cell, and the cell itself implements each of them.
            bool supported = patternId == SelectionItemPatternIdentifiers.Pattern.Id && Selectable;
            if (patternId == TableItemPatternIdentifiers.Pattern.Id ||
                patternId == GridItemPatternIdentifiers.Pattern.Id ||
                supported ||
                patternId == ValuePatternIdentifiers.Pattern.Id ||
                patternId == InvokePatternIdentifiers.Pattern.Id)
            {
                return this;
            }
            return null;
        }

        public object GetPropertyValue(int propertyId)
        {
            if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
            {
                // The name combines the column header, or a numbered column identifier when the
                // header is empty or there is no column, stripped of ampersands and colons, with
                // the row index through a resource format string.
                string HeaderText = this.OwningColumn != null ? this.OwningColumn.HeaderText : string.Empty;
                if (String.IsNullOrEmpty(HeaderText))
                {
                    HeaderText = String.Format(Resources.UI_ColumnIdentifier, this.ColumnIndex);
                }
                HeaderText = DrawingHelper.StripAmpersandAndColon(HeaderText);

                return String.Format(Resources.UI_CellName, HeaderText, this.RowIndex);
            }
            else if (AutomationElementIdentifiers.AcceleratorKeyProperty.Id == propertyId)
            {
                // An accelerator key is reported only for cells that are both editable and
                // selectable.
                return (!ReadOnly && Selectable) ? Resources.UI_CellAcceleratorKey : string.Empty;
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
                // Availability of the TableItem pattern follows Selectable.
                return Selectable;
            }
            else if (AutomationElementIdentifiers.IsTablePatternAvailableProperty.Id == propertyId)
            {
                return false;
            }
            else if (AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id == propertyId)
            {
                return true;
            }
            else
            {
                // Every other property id is answered by DefaultPropertyValue.
                return DefaultPropertyValue(propertyId);
            }

        }

        public ProviderOptions ProviderOptions
        {
            get
            {
                // The cell is a server-side provider that handles focus itself, which SetFocus
                // below does through the grid.
                return ProviderOptions.ServerSideProvider | ProviderOptions.ProviderOwnsSetFocus;
            }
        }

        public IRawElementProviderSimple HostRawElementProvider
        {
            get { return null; }
        }
        #endregion

        #region IRawElementProviderFragment Members
        ///<summary>
        /// IRawElementProviderFragment.SetFocus
        ///</summary>
        void IRawElementProviderFragment.SetFocus()
        {
            // A cell that cannot be selected refuses focus with ElementNotEnabledException, while
            // a cell without a grid returns quietly.
            if (!Selectable)
            {
                throw new ElementNotEnabledException();
            }
            if (GridView == null)
            {
                return;
            }

            // Selection moves before scrolling so EnsureTheCurrentSelectionVisible brings this
            // cell, not the previous selection, into view.
            GridView.AutomationSetCurrentSelection(this);
            GridView.EnsureTheCurrentSelectionVisible();
        }

        IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots()
        {
            return null;
        }

        IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction)
        {
            // Navigation only works once the row has created its cells; otherwise every direction
            // gives null.
            if (OwningRow == null || !OwningRow.CellsCreated)
            {
                return null;
            }

            if (direction == NavigateDirection.Parent)
            {
                return OwningRow;
            }
            else if (direction == NavigateDirection.NextSibling)
            {
                // Siblings are found by column index, so their order follows ColumnIndex, and the
                // result at the first or last column is whatever OwningRow.GetCell returns.
                return OwningRow.GetCell(ColumnIndex + 1);
            }
            else if (direction == NavigateDirection.PreviousSibling)
            {
                return OwningRow.GetCell(ColumnIndex - 1);
            }
            else
            {
                // FirstChild and LastChild also land here, since a cell has no children.
                return null;
            }
        }

        ///<summary>
        /// IRawElementProviderFragment.GetRuntimeId
        ///</summary>
        protected override int[] GetTheRuntimeId()
        {			
			// The runtime id combines a fixed leading value with the row and column indices, so it
			// changes when the cell moves; detached cells all give -1 for both indices.
			return new int[] { 3, this.RowIndex, this.ColumnIndex };
        }

		int[] IRawElementProviderFragment.GetRuntimeId()
        {
            // The interface member and the protected override produce the same id.
            return GetTheRuntimeId();
        }

        IRawElementProviderFragmentRoot IRawElementProviderFragment.FragmentRoot
        {
            get
            {
                // The grid view is the fragment root for every cell.
                return GridView;
            }
        }
        System.Windows.Rect IRawElementProviderFragment.BoundingRectangle
        {
            get
            {
                // GetScreenBounds supplies screen coordinates, which are copied into the
                // System.Windows.Rect type UI Automation expects.
                Rectangle r = GetScreenBounds();
                return new System.Windows.Rect(r.X, r.Y, r.Width, r.Height);
            }
        }

        #endregion

        #region IValueProvider Members

        public void SetValue(string value)
        {
            // Without a grid the call does nothing.
            if (GridView == null)
            {
                return;
            }

            // Setting a value goes through the same commit-and-refresh path as Invoke, but a
            // read-only cell or a disabled grid is skipped without throwing.
            if (ReadOnly == false && GridView.Enabled == true && GridView.AutomationCommitChanges() == true)
            {
                GridView.AutomationUpdateGridControl(this,
                    false, //updateOtherCells 
                    true,  //updateHeader
                    true); //updateTreeImages
            }
        }

        string IValueProvider.Value
        {
            get 
            { 
                // Automation reads the value through GetSafeToString, whereas the Windows Forms
                // accessible object uses the cell's ToString.
                return this.GetSafeToString(); 
            }
        }

        ///<summary>
        /// Returns the ReadOnly value of the cell
        ///</summary>
        public bool IsReadOnly
        {
            get
            {
                // Reflects the combined read-only state of cell, row and column.
                return ReadOnly;
            }
        }
        #endregion

        #region ISelectionItemProvider Members

        bool ISelectionItemProvider.IsSelected
        {
            get
            {
                // Selection is single: the cell counts as selected only if it is the very instance
                // the grid reports as current, compared by reference.
                if (GridView == null || !Selectable)
                {
                    return false;
                }

                IGridCellBase selectedCell = GridView.AutomationCurrentSelection();
                if (this == selectedCell)
                {
                    return true;
                }
                return false;
            }
        }

        IRawElementProviderSimple ISelectionItemProvider.SelectionContainer
        {
            get
            {
                // The row, not the grid, is reported as the selection container, and the selection
                // event below is raised on the row too.
                return OwningRow;
            }
        }

        void ISelectionItemProvider.AddToSelection()
        {
            // Only single selection through Select is supported; adding to or removing from the
            // selection always throws.
            throw new InvalidOperationException();
        }

        void ISelectionItemProvider.RemoveFromSelection()
        {
            throw new InvalidOperationException();
        }

        void ISelectionItemProvider.Select()
        {
            // Same guard as SetFocus; unlike SetFocus it raises the selected event and does not
            // scroll the cell into view.
            if (!Selectable)
            {
                throw new ElementNotEnabledException();
            }

            if (GridView != null)
            {
                GridView.AutomationSetCurrentSelection(this);
                this.CheckAutomationSelectionChanged();
            }
        }

        internal void CheckAutomationSelectionChanged()
        {
            try
            {
                // The event is skipped when the grid has no subscribed automation client; a cell
                // without a grid goes on to the ClientsAreListening check.
                if (GridView != null && !GridView.AutomationClientSubscribed)
                {
                    return;
                }

                if (AutomationInteropProvider.ClientsAreListening && OwningRow != null)
                {
                    if (GridView != null)
                    {
                        // RaisingAutomationEvent stays set while the event is raised and is
                        // cleared in finally, including after the early return above.
                        GridView.RaisingAutomationEvent = true;
                    }
                    AutomationEventArgs e = new AutomationEventArgs(SelectionItemPatternIdentifiers.ElementSelectedEvent);
                    // The ElementSelected event is raised with the owning row as its source,
                    // matching SelectionContainer.
                    AutomationInteropProvider.RaiseAutomationEvent(SelectionItemPatternIdentifiers.ElementSelectedEvent, OwningRow, e);
                }
            }
            catch (Exception) { }
            finally
            {
                if (GridView != null)
                {
                    GridView.RaisingAutomationEvent = false;
                }
            }
        }

        #endregion



        #region AFGridViewCellAccessibleObject Definition

        /// <summary>
        /// Windows Forms accessibility object for a cell: it caches a name and a value the first
        /// time they are read, derives its ID, state and parent from the cell, and passes the
        /// remaining members to AccessibleObject after a trace call made only while
        /// AFGridViewBase.mShowAccessibilityMessages is set.
        /// </summary>
        internal class AFGridViewCellAccessibleObject : AccessibleObject
        {
            private AFGridViewCell mAFGridViewCell;
            /// <summary>
            /// Internal, so other code in the assembly can read or assign it; null means the name
            /// has not been built yet.
            /// </summary>
            internal string mName;
            private string mValue;

            public AFGridViewCellAccessibleObject(AFGridViewCell afGridViewCell)
            {
                mAFGridViewCell = afGridViewCell;
            }

            public AFGridViewCell Cell
            {
                get
                {
                    return mAFGridViewCell;
                }
            }


            public override Rectangle Bounds
            {
                get
                {
                    // Empty when no cell is attached, otherwise the cell's screen-relative bounds.
                    Rectangle r = Rectangle.Empty;
                    if (mAFGridViewCell != null)
                    {
                        r = mAFGridViewCell.ScreenRelativeBounds;
                    }
                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("Bounds=" + r.ToString());
                    }
                    return r;
                }
            }

            private AFGridViewRow.AFGridViewRowAccessibleObject AFGridViewRowAccessibleObject
            {
                get
                {
                    // Null when there is no parent or the parent is of another accessible type.
                    return this.Parent as AFGridViewRow.AFGridViewRowAccessibleObject;
                }
            }

            public override string Name
            {
                get
                {
                    // Built once from the column header and row index, then cached, so later
                    // header or row changes are not reflected; a missing column gives an empty
                    // header and a missing row gives index -1.
                    if (mName == null && mAFGridViewCell != null)
                    {
                        AFGridViewColumn col = mAFGridViewCell.OwningColumn;
                        string colHeaderText = col != null ? col.HeaderText : string.Empty;

                        AFGridViewRow row = mAFGridViewCell.OwningRow;
                        int rowIndex = row != null ? row.Index : -1;
                        mName = String.Format(CultureInfo.CurrentCulture, Resources.AC_FormatCellName, colHeaderText, rowIndex);
                    }

                    if (mName == null)
                    {
                        mName = string.Empty;
                    }

                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("GET: Name=" + mName.ToString());
                    }
                    return mName;
                }
                set
                {
                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("SET: Name=" + (value != null ? value.ToString() : "NULL"));
                    }
                    // Null is stored as an empty string, so after an assignment through this
                    // setter the getter no longer rebuilds the name.
                    if (value == null)
                    {
                        mName = string.Empty;
                        return;
                    }
                    mName = value;
                    return;
                }
            }

            public override string Value
            {
                get
                {
                    // The value is a snapshot of the cell's ToString taken on first read; later
                    // edits to the cell do not change it unless Value is assigned.
                    if (mValue == null && mAFGridViewCell != null)
                    {
                        mValue = mAFGridViewCell.ToString();
                    }

                    if (mValue == null)
                    {
                        mValue = string.Empty;
                    }
                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("GET: Value=" + mValue.ToString());
                    }
                    return mValue;
                }
                set
                {
                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("SET: Value=" + (mValue != null ? mValue.ToString() : "NULL"));
                    }
                    mValue = value;
                }
            }

            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", 
                Justification="Pattern")]
            public int ID
            {
                get
                {
                    // Same number as CellIndex: the cell's position within its row's Cells, or -1.
                    int ID = -1;
                    if (mAFGridViewCell != null)
                    {
                        ID = mAFGridViewCell.CellIndex;
                    }
                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("ID=" + ID.ToString());
                    }
                    return ID;
                }
            }

            public override AccessibleObject Parent
            {
                get
                {
                    AccessibleObject o = null;
                    // The row's accessible object is the parent; a cell without a row has none.
                    if (mAFGridViewCell != null && mAFGridViewCell.OwningRow != null)
                    {
                        o = mAFGridViewCell.OwningRow.AccessibilityObject;
                    }

                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        if (o != null)
                        {
                            string s = o.Name;
                        }
                        DisplayDebug("Parent=" + (o == null ? null : o.ToString()));
                    }
                    return o;
                }
            }

            public override AccessibleRole Role
            {
                get
                {
                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("Role Cell");
                    }
                    return AccessibleRole.Cell;
                }
            }

            public override AccessibleStates State
            {
                get
                {

                    // States combine: a selected cell is also marked Focused and Focusable, a
                    // selectable one Focusable and Selectable, and ReadOnly and Invisible come
                    // from the cell's derived properties.
                    AccessibleStates rc = AccessibleStates.None;
                    if (mAFGridViewCell != null)
                    {
                        if (mAFGridViewCell.Selected)
                        {
                            rc |= AccessibleStates.Selected | AccessibleStates.Focused | AccessibleStates.Focusable;
                        }
                        if (mAFGridViewCell.Selectable)
                        {
                            rc |= AccessibleStates.Focusable | AccessibleStates.Selectable;
                        }
                        if (mAFGridViewCell.ReadOnly)
                        {
                            rc |= AccessibleStates.ReadOnly;
                        }
                        if (mAFGridViewCell.Visible == false)
                        {
                            rc |= AccessibleStates.Invisible;
                        }

                    }

                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("State=" + rc.ToString());
                    }
                    return rc;
                }
            }

            private void DisplayDebug(string message)
            {
                if (AFGridViewBase.mShowAccessibilityMessages == false)
                {
                    return;
                }
                
            }

            public override int GetChildCount()
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("GetChildCount");
                }
                // Cells are leaves with no accessible children.
                return 0;
            }

            public override AccessibleObject GetChild(int index)
            {
                // From here on the overrides only trace the call while messages are enabled and
                // then defer to AccessibleObject.
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("GetChild");
                }
                return base.GetChild(index);
            }

            public override void Select(AccessibleSelection selection)
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("Select");
                }
                base.Select(selection);
            }

            public override AccessibleObject Navigate(AccessibleNavigation navdir)
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("Navigate");
                }
                return base.Navigate(navdir);
            }

            public override AccessibleObject GetFocused()
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("GetFocused()");
                }
                return base.GetFocused();
            }

            public override AccessibleObject GetSelected()
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("GetSelected");
                }
                return base.GetSelected();
            }

            public override string DefaultAction
            {
                get
                {
                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("DefaultAction");
                    }
                    return base.DefaultAction;
                }
            }

            public override string Description
            {
                get
                {
                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("Description");
                    }
                    return base.Description;
                }
            }

            public override void DoDefaultAction()
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("DoDefaultAction");
                }
                base.DoDefaultAction();
            }

            public override string Help
            {
                get
                {
                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("Help");
                    }
                    return base.Help;
                }
            }

            public override AccessibleObject HitTest(int x, int y)
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug(String.Format("HitTest::x={0} y={1}", x, y));
                }
                AccessibleObject o = base.HitTest(x, y);
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("HitTest=" + (o == null ? "NULL" : o.Name));
                }
                return o;
            }

            public override int GetHashCode()
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("GetHashCode");
                }
                return base.GetHashCode();
            }

            public override ObjRef CreateObjRef(System.Type requestedType)
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("CreateObjRef");
                }
                return base.CreateObjRef(requestedType);
            }

            public override bool Equals(object obj)
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("Equals");
                }
                return base.Equals(obj);
            }

            public override int GetHelpTopic(out string fileName)
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("GetHelpTopic");
                }
                return base.GetHelpTopic(out fileName);
            }

            public override object InitializeLifetimeService()
            {
                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("InitializeLifetimeService");
                }
                return base.InitializeLifetimeService();
            }

            public override string KeyboardShortcut
            {
                get
                {
                    if (AFGridViewBase.mShowAccessibilityMessages)
                    {
                        DisplayDebug("KeyboardShortcut");
                    }
                    return base.KeyboardShortcut;
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <returns>Text</returns>
            public override string ToString()
            {
                string sToString = String.Empty;
                if (mAFGridViewCell != null)
                {
                    // Pairs the cell's ToString text with its index in the row through a
                    // non-translated format string.
                    sToString = String.Format(CultureInfo.CurrentCulture, NonTranslatable.FMT_CellOrRowAccessibleObject, mAFGridViewCell.ToString(), mAFGridViewCell.CellIndex);
                }
                else
                {
                    sToString = base.ToString();
                }

                if (AFGridViewBase.mShowAccessibilityMessages)
                {
                    DisplayDebug("ToString =" + sToString);
                }
                return sToString;
            }
        }

        #endregion

        #endregion
    }
}
