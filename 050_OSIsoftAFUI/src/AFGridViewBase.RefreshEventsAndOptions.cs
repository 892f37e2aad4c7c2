using System;
using System.ComponentModel;
using System.Collections.Generic;

using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;

#region OSIsoft generic AF SDK UI

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// For internal use.
	/// </summary>
	public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity
	{
		private const AFIdentity TransferPropertiesIdentity = (AFIdentity)46;
		private const AFIdentity TransferPropertiesItemIdentity = (AFIdentity)45;
		private const AFIdentity EventFramesIdentity = (AFIdentity)2;

		private void CheckHeaderHeight(DataGridViewCellStyle style)
		{
			if ((style == null) || (style.Font == null))
				return;

			if (StyleFontChanged(style))
				CheckHeaderHeight(style.Font.Height);
		}

		///<summary>
		/// Gets or sets whether the row fonts and height for MarkExpired needs to be recalculated.
		/// </summary>
		protected bool CheckTheHeightFontChange
		{
			get { return mCheckTheHeightFontChange; }
			set
			{
				mCheckTheHeightFontChange = value;

				if (value)
					SetPostProcessEvent();
			}
		}


		/// <summary>
		/// Gets the grid control minimum height.
		/// </summary>
		protected int GetGridControlsMinimumHeight()
		{
		  int cntlMinHeight = 0;

		  foreach (Control c in Controls)
		  {
			if (c is IGridControl)
			  cntlMinHeight = Math.Max(cntlMinHeight, c.Height);
		  }

		  return (cntlMinHeight);
		}

        
        
        //The CheckHeightFontChange function checks to see if the row font is greater than the maximum allowed height 
        //of one of the grid controls (i.e. communication element control or time range control).  If it is, then
        //the row height is adjusted to be greater than or call the maximum control height.  This way when a row needs
        //to be edited and the the grid controls are placed in the row, the controls will not get clipped.
       /// <summary>
	   /// This method checks to see if the row height needs to be increased so that
	   /// the grid controls may be displayed without being clipped.
	   /// </summary>
	   protected void CheckHeightFontChange()
		{
			// Initializing is held true while heights change and is reset in finally, even when a
			// height calculation throws, so later events are not left suppressed.
			try
			{
				Initializing = true;

				// Row height is the largest font height among row, cell, page-row, group-row
				// styles and the control font, so a row never clips the tallest text it may show.
				int rowPixelHeight = Math.Max(GetFontHeight(RowStyle), GetFontHeight(CellStyle));
				rowPixelHeight = Math.Max(rowPixelHeight, GetFontHeight(PageRowStyle));
				rowPixelHeight = Math.Max(rowPixelHeight, GetFontHeight(GroupRowStyle));

				if (Font != null)
					rowPixelHeight = Math.Max(rowPixelHeight, Font.Height);

				// The tallest grid editor control sets the floor; rows shorter than it would clip
				// the editor when it is placed inline in a row.
				int cntlMinHeight = GetGridControlsMinimumHeight();

				// When text is taller than every editor, the text height drives the row height;
				// otherwise the editors do, with 2 pixels of margin (a 20 pixel editor gives a 22
				// pixel row).
				if (rowPixelHeight > cntlMinHeight)
					CheckRowHeight(rowPixelHeight);
				else if (AFOperations.scaleFactor > 1.0f)
					CheckRowHeight(AFOperations.ScaleInt(rowPixelHeight - 3));		// For some reason with large letters the extra 3 pixels make the grid look better
				else
					RowHeight = cntlMinHeight + 2;       // base this on the controls that can appear in a grid

				CheckHeaderHeight(HeaderStyle);

				if (Font != null)
					CheckHeaderHeight(Font.Height);
                		
			}
			catch (Exception)
			{
			}
			finally
			{
				Initializing = false;
			}
		}

		private void AFOperations_OptionsUpdated(EventArgs e)
		{
			// Only a change in source-UOM display or in the display UOM group forces a refresh;
			// the values are then stored so repeated option events with no change cost nothing.
			if ((mLastUseSourceUOMInAttributeDisplay != AFOperations.UseSourceUOMInAttributeDisplay) || (mLastDisplayUOMGroup != AFDatabase?.PISystem.UOMDatabase.DisplayUOMGroup))
				this.RefreshData();

			mLastUseSourceUOMInAttributeDisplay = AFOperations.UseSourceUOMInAttributeDisplay;
			// With no AFDatabase this stores null, so a later database with any display UOM group
			// counts as a change and refreshes once.
			mLastDisplayUOMGroup = AFDatabase?.PISystem.UOMDatabase.DisplayUOMGroup;
		}

		private void AFGetValueTimeOptions_TimesUpdated(EventArgs e)
		{
			RefreshData();
		}

		/// <summary>
		/// Refreshes the contents of the display but does not requery the element/attribute information.
		/// </summary>
		internal override void RefreshData()
		{
			try
			{
				// Template-property lists and transfer-property lists displaying element attribute
				// values are the only lists refreshed in place; all others are left untouched
				// here.
				bool bTemplateProperty = (AFList != null) && ((AFList.Identity == AFIdentity.Attributes) || (AFList.ItemIdentity == AFIdentity.Attribute));

				if ((((AFList != null) && (AFList.Identity == TransferPropertiesIdentity || AFList.ItemIdentity == TransferPropertiesItemIdentity)) && DisplayingElementAttributeValues) || bTemplateProperty)
				{
					AFGridViewRows allRows = Rows;

					// An empty grid returns before ClearAttributeValues, so cached attribute
					// values survive while there are no rows.
					if (allRows == null || allRows.Count <= 0)
						return;

					ClearAttributeValues();

					foreach (AFGridViewRow row in allRows)
					{
						// Rows whose cells were never created are skipped; they are filled when
						// their cells are built.
						if (row != null && row.CellsCreated)
						{
							AFBaseElement baseElement = row.Tag as AFBaseElement;

							if (AFValid(baseElement))
							{
								// A row is read-only if either the element's security or the whole
								// grid is read-only.
								bool bReadOnly = AFHelper.IsSecurityReadOnly(baseElement) || ReadOnly;
								UpdateElementAttributeValues(row, baseElement, bReadOnly);
							}
							else if (AFValid(row.Tag as AFAttribute))
							{
								UpdateTheRow(row);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		internal static ImageList GetGridImageList()
		{
			ImageList imageList = new ImageList();
			imageList.ColorDepth = ColorDepth.Depth8Bit;
			// Each image in the strip is 9 by 13 pixels, so the bitmap width must be a multiple of
			// 9; magenta pixels become transparent.
			imageList.ImageSize = new Size(9, 13);
			imageList.TransparentColor = Color.Magenta;

			Bitmap bmp = Resources.afimageGridView;
			imageList.Images.AddStrip(bmp);

			return (imageList);
		}

		private void afValueTypedCell_DialogButtonPressed(object sender, EventArgs e)
		{
			if (afValueTypedCell.HasValueEditor && afValueTypedCell.ValueEditorTag is AFGridViewCell)
				ValueEdit(afValueTypedCell.ValueEditorTag as AFGridViewCell);
		}

		/// <summary>
		/// Gets or sets the gantt column being used in the display.
		/// </summary>
		protected AFGridViewColumn GanttColumn
		{
			get { return mGanttColumn; }
			set
			{
				mGanttColumn = value;
			}
		}

		private void AFControlEventManager_ImportEvent(object sender, EventArgs e)
		{
			try
			{
				RedrawTheContents = true;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Gets or sets whether the row fonts need to be set to not hidden.
		/// </summary>
		protected bool ClearTheHighlightedRows
		{
			get { return mClearTheHighlightedRows; }
			set
			{
				mClearTheHighlightedRows = value;

				if (value)
					SetPostProcessEvent();
			}
		}

		/// <summary>
		/// Clears any highlighted rows.
		/// </summary>
		public override void ClearAllHighlightedRows()
		{
			base.ClearAllHighlightedRows();
			ClearTheHighlightedRows = true;
		}

		/// <summary>
		///  Gets whether there are any selected items in the grid.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public override bool ListHasSelectedItems
		{
			get { return SelectedRowCount > 0; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control can accept data that the user drags onto it.
        /// </summary>
        [DefaultValue(true)]
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Gets or sets a value indicating whether the control can accept data that the user drags onto it.")]
		public override bool AllowDrop
		{
			get { return base.AllowDrop; }
			set
			{
				base.AllowDrop = value;
			}
		}

		private void AFControlEventManager_RefreshEvent(object sender, ControlEventManagerEventArgs e)
		{
			try
			{
				if (Equals(e.EventObject, AFList))
				{
					RedrawTheContents = true;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Gets the bitmap qualifier being used for the current display list.
		/// </summary>
		protected string BitmapQualifier
		{
			get { return FindColumnString(GridViewColumnNameIDs.BitmapQualifier); }
		}

		private void control_SizeChanged(object sender, EventArgs e)
		{
			ResetTheScroll = true;
		}

		/// <summary>
		/// Resets the scroll state if the control isn't flagged as ignore clear and the control is visible.
		/// </summary>
		protected void ResetScroll()
		{
			if (!IgnoreClearOfControl)
			{
				if (CellControl != null && CellControl.Visible)
				{
					AFValueTypedCell valueTypedControl = CellControl as AFValueTypedCell;

					if (valueTypedControl != null)
						valueTypedControl.ResetScroll();

					AFValueCell valueControl = CellControl as AFValueCell;

					if (valueControl != null)
						valueControl.ResetScroll();
					
					IGridControl igridControl = CellControl as IGridControl;

					if (igridControl != null)
						igridControl.SelectAllText();
				}
			}
		}

        protected void UpdateGantt(AFTime afStartTime, AFTime afEndTime)
		{
			if (GanttColumn != null)
			{
				// An open-ended event (end at AFTime.MaxValue) is drawn as ending now, so the
				// column range covers it up to the current time.
				if (afEndTime == AFTime.MaxValue)
					afEndTime = AFTime.Now;

				DateTime startTime = afStartTime.UtcTime;
				DateTime endTime = afEndTime.UtcTime;

				// The gantt column range only grows: start moves earlier and end later, never
				// back; empty start times are ignored.
				if (!afStartTime.IsEmpty && startTime < GanttColumn.StartTime)
					GanttColumn.StartTime = startTime;

				if (!afStartTime.IsEmpty && startTime > GanttColumn.EndTime)
				{
                    try
                    {
                        // Adding a second past DateTime.MaxValue would throw, so near the maximum
                        // the end is set to the start itself; the catch covers the same overflow.
                        if (startTime < DateTime.MaxValue.AddSeconds(-1.0))
                            GanttColumn.EndTime = startTime.AddSeconds(1); // add a second so that MarkExpired and not billboards (appears to be happening primarily when dats are saved as UTC strings)
						else
							GanttColumn.EndTime = startTime;
					}
					catch
					{
						GanttColumn.EndTime = startTime;
                    }
				}

				// The original afEndTime is compared, but it was replaced with Now when it was
				// MaxValue, so an open-ended event also extends the end to now.
				if (afEndTime < AFTime.MaxValue && endTime > GanttColumn.EndTime)
					GanttColumn.EndTime = endTime;

                if (afEndTime < AFTime.MaxValue && endTime < GanttColumn.StartTime)
                {
                    try
                    {
                        // Mirror of the end case: one second is taken off the start unless that
                        // would go below DateTime.MinValue.
                        if (endTime > DateTime.MinValue.AddSeconds(1.0))
                            GanttColumn.StartTime = endTime.AddSeconds(-1.0);
						else
							GanttColumn.StartTime = endTime;
					}
					catch
					{
						GanttColumn.StartTime = endTime;
                    }
                }
            }
		}

		/// <summary>
		/// Gets or sets whether the row control needs to be reset to the beginning.
		/// </summary>
		protected bool ResetTheScroll
		{
			get { return mResetTheScroll; }
			set
			{
				// While the control ignores clears or has starting text, scroll reset requests are
				// dropped entirely and the flag keeps its old value.
				if (IgnoreClearOfControl || !String.IsNullOrEmpty(StartingText))
					return;

				mResetTheScroll = value;

				if (value)
					SetPostProcessEvent();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the unique id used in controlling refreshes.
		/// </summary>
		protected Guid UniqueID
		{
			get { return mUniqueID; }
			set { mUniqueID = value; }
		}

		/// <summary>
		/// Component manager dispose override
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// This handler is removed before the disposing check so it is also detached when
			// called from a finalizer path.
			PropertyPage.AFGetValueTimeOptions.TimesUpdated -= AFGetValueTimeOptions_TimesUpdated;

			if (disposing)
			{
				try
				{
					if (changeDuration != null)
					{
						changeDuration.Dispose();
						changeDuration = null;
					}
				}
				catch (Exception)
				{
				}

				if (mWaitIcon != null)
				{
					ResetWaitIcon();
					mWaitIcon = null;
				}

				if (mWaitIcons != null)
				{
					foreach (Bitmap bmp in mWaitIcons)
						if (bmp != null)
							bmp.Dispose();

					mWaitIcons.Clear();
					mWaitIcons = null;
				}

				// Handlers attached to child controls are removed here so the controls do not keep
				// calling into a disposed grid.
				for (int i = 0; i < Controls.Count; i++)
				{
					Control ctrl = Controls[i];

					if (ctrl != null)
					{
						ctrl.Validating -= control_Validating;
						ctrl.Validated -= control_Validated;
						ctrl.SizeChanged -= control_SizeChanged;

						if (ctrl is IGridControl)
						{
							IGridControl igridControl = ctrl as IGridControl;

							igridControl.CancelEdit -= control_CancelEdit;
							igridControl.Commit -= control_Commit;
						}
					}
				}

				if (components != null)
					components.Dispose();

				if (imageList != null)
					imageList.Dispose();

				imageList = null;

				// Static event sources keep a reference to this grid until these handlers are
				// removed.
				AFOperations.AFControlEventManager.RefreshEvent -= AFControlEventManager_RefreshEvent;
				AFOperations.AFControlEventManager.ImportEvent -= AFControlEventManager_ImportEvent;
				AFOperations.OptionsUpdated -= AFOperations_OptionsUpdated;

				if (mTextEditorCursor != null)
				{
					mTextEditorCursor.Dispose();
					mTextEditorCursor = null;
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		///  Gets or sets the valid columns to be displayed.
		/// </summary>
		internal List<GridViewColumnNameIDs> ValidColumnsToDisplay
		{
			get { return mValidColumnsToDisplay; }
			set { mValidColumnsToDisplay = value; }
		}

		private bool ValidColumnToDisplay(AFGridViewColumn column)
		{
			if (column == null)
				return false;

			// A null or empty list of valid columns means every non-null column may be shown.
			if ((mValidColumnsToDisplay == null) || (mValidColumnsToDisplay.Count <= 0))
				return true;

			return mValidColumnsToDisplay.Contains(column.ColumnID);
		}

		/// <summary>
		/// Gets or sets whether displayed drop down attribute value columns are shown.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool ShowDropDownAttributeValueColumns
		{
			get { return mShowDropDownAttributeValueColumns; }
			set { mShowDropDownAttributeValueColumns = value; }
		}

		/// <summary>
		/// Gets or sets whether the menu items for unit of measure and display digits should be shown.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool ShowSelectAttributeMenuItems
		{
			get { return mShowSelectAttributeMenuItems; }
			set { mShowSelectAttributeMenuItems = value; }
		}

		/// <summary>
		/// Sets whether to immdediate issue the ItemSelected event after the change in selection events.
		/// </summary>
		internal bool IssueOnItemSelectedImmediately
		{
			get { return mIssueOnItemSelectedImmediately; }
			set
			{
				mIssueOnItemSelectedImmediately = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the control is being used as a search dialog.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool InSearchDialog
		{
			get { return mInSearchDialog; }
			set { mInSearchDialog = value; }
		}

		/// <summary>
		/// Gets or sets whether the path to an item should be shown by name instead of by description.
		/// </summary>
		internal bool ShowPath
		{
			get { return mShowPath; }
			set { mShowPath = value; }
		}

        /// <summary>
        /// Gets or sets whether to show the full path or element name in the name column.
        /// </summary>
        [Bindable(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public bool ShowFullPathInNameColumn
		{
			// Issue in initializing is that ShowPath needs to be set before ShowFullPathInNameColumn, but it would be easier to set just ShowFullPathInNameColumn.
			// To get around never called set of ShowFullPathInNameColumn by the parent, the getter is called the first time to initialize the real value.
			get
			{
				// The first read, if the setter was never called, loads the stored full-path
				// setting once; later reads return the cached value.
				if ((mUserSetShowFullPathInNameColumn == false) && (mUpdatedShowFullPathInNameColumnFromRegistry == false))
				{
					mUpdatedShowFullPathInNameColumnFromRegistry = true;
					mShowFullPathInNameColumn = GetShowFullPaths();
				}

				return mShowFullPathInNameColumn;
			}
			set
			{
				// After an explicit set, the stored setting is never read, because the user-set
				// flag stays true.
				mUserSetShowFullPathInNameColumn = true;
				InitializeShowFullPathInNameColumn(value);
			}
		}

		/// <summary>
		/// Gets or sets whether to allow empty list links even if the parental application isn't PI System Explorer.
		/// </summary>
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Gets or sets the flag indicating the empty list links are allowed even if the parent application isn't PI system explorer.")]
		[DefaultValue(false)]
		public bool AllowEmptyListLinks
		{
			get { return mAllowEmptyListLinks; }
			set { mAllowEmptyListLinks = value; }
		}

		/// <summary>
		/// Gets or sets whether to disallow empty list links.
		/// </summary>
		internal bool DisallowEmptyListLinks
		{
			get { return mDisallowEmptyListLinks; }
			set { mDisallowEmptyListLinks = value; }
		}

		internal void InitializeShowFullPathInNameColumn(bool showFullPathInNameColumn)
		{
			mShowFullPathInNameColumn = showFullPathInNameColumn;

			// Parents are loaded only when full paths are turned on and the list has items.
			if (mShowFullPathInNameColumn && AFList != null && AFList.Count > 0)
				LoadParents(AFList);
		}

		/// <summary>
		/// Gets or sets the allowable instance and element types.
		/// </summary>
		internal List<InstanceAndElementType> InstanceAndElementTypes
		{
			get { return mInstanceAndElementTypes; }
			set { mInstanceAndElementTypes = value; }
		}

		/// <summary>
		/// Gets or sets the allowable element types.
		/// </summary>
		internal List<InstanceAndElementType> ElementTypes
		{
			get { return mElementTypes; }
			set { mElementTypes = value; }
		}

		private void afValueTypedCell_TypeSelected(object sender, TypeSelectedArgs e)
		{
			ResetTheValueType(e.Type);
		}

		/// <summary>
		/// Gets or sets the last selected group row.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LastSelectedGroupRow
		{
			get { return mLastSelectedGroupRow; }
			set { mLastSelectedGroupRow = value; }
		}

		/// <summary>
		/// Gets or sets the last selected item on a grid display.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public static string LastSelectedItem
		{
			get { return mLastSelectedItem; }
			set { mLastSelectedItem = value; }
		}

		/// <summary>
		///  Gets or sets the last selected item column index.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public static int LastSelectedItemColumnIndex
		{
			get { return mLastSelectedItemColumnIndex; }
			set { mLastSelectedItemColumnIndex = value; }
		}

		/// <summary>
		/// Gets or sets the last collection identity used by the last control to display data.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public static AFIdentity LastCollectionIdentity
		{
			get { return mLastCollectionIdentity; }
			set { mLastCollectionIdentity = value; }
		}

		/// <summary>
		/// Turns off the repaint until an EndUpdate is called.
		/// </summary>
		public virtual void BeginUpdate()
		{
			InternalBeginUpdate();
		}

		/// <summary>
		/// Turns on the repaint that was turned off by the latest BeginUpdate call.
		/// </summary>
		public virtual void EndUpdate()
		{
			InternalEndUpdate();
		}

		/// <summary>
		/// Gets or sets the location in the registry to store the grid data.
		/// </summary>
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Location to persist grid data in the registry.")]
		[DefaultValue("")]
		public string RegistryLocation
		{
			get { return mRegistryLocation; }
			set { mRegistryLocation = value; }
		}

		/// <summary>
		/// Gets or sets whether the word ellipsis is shown.
		/// </summary>
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Shows the ellipsis at a word break if the cell isn't large enough to display the whole text.")]
		[DefaultValue(true)]
		public bool ShowWordEllipsis
		{
			get { return mShowWordEllipsis; }
			set { mShowWordEllipsis = value; }
		}

		/// <summary>
		/// Gets or sets whether the LastSelectedGroupRow, LastSelectedItem, and LastSelectedItemColumnIndex should be set during a refresh.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SetLastSelectedItem
		{
			get { return mbSetLastSelectedItem; }
			set { mbSetLastSelectedItem = value; }
		}

		/// <summary>
		/// Gets or sets whether the control displays the read-only background.
		/// </summary>
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Enables or disables the display of hatched background for read-only cells.")]
		[DefaultValue(true)]
		public bool ShowReadOnlyBackground
		{
			get { return mShowReadOnlyBackground; }
			set { mShowReadOnlyBackground = value; }
		}

		/// <summary>
		/// Gets or sets whether the control supports the full group row selection.
		/// </summary>
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Enables or disables the full group selection with the mouse to expand or collapse a group row.")]
		[DefaultValue(true)]
		public bool FullGroupRowSelection
		{
			get { return mFullGroupRowSelection; }
			set { mFullGroupRowSelection = value; }
		}

		/// <summary>
		///  Gets the tag of the currently selected row.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SelectedRowTag
		{
			get
			{
				AFGridViewRow row = GetSelectedRow();

				if (row != null)
					return (row.Tag);

				return (null);
			}
		}

		/// <summary>
		/// Gets or sets the hatch style for read-only cells.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[Category("AF")]
		[Description("The hatch style to use for a read-only cell.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(HatchStyle.BackwardDiagonal)]
		public HatchStyle ReadOnlyHatchStyle
		{
			get { return mReadOnlyHatchStyle; }
			set { mReadOnlyHatchStyle = value; }
		}

		/// <summary>
		/// Gets or sets the hatch style for uninitialized cells.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[Category("AF")]
		[Description("The hatch style to use for an uninitialized cell.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(HatchStyle.Percent90)]
		public HatchStyle UninitializedCellHatchStyle
		{
			get { return mUninitializedCellHatchStyle; }
			set { mUninitializedCellHatchStyle = value; }
		}

		/// <summary>
		/// Gets the null image.
		/// </summary>
		public Image GetNullImage()
		{
			return mNullImage;
		}
		
		/// <summary>
		/// Gets the null string.
		/// </summary>
		public string GetNullString()
		{
			return mNullString;
		}

		/// <summary>
		/// Gets the currently selected row or null if less than or greater than one item is selected.
		/// </summary>
		public AFGridViewRow GetSelectedRow()
		{
			AFGridViewRow row = null;

			// A row is returned only for exactly one selected row with an in-range index; multiple
			// or no selection gives null.
			if (SelectedRowCount == 1 && CurrentSelection != null)
			{
				int rowIndex = CurrentSelection.RowIndex;

				if (rowIndex >= 0 && rowIndex < RowCount)
					row = Rows[rowIndex];
			}

			return row;
		}

		/// <summary>
		/// Gets or sets whether to include groups in the selected rows argument in the Selected event.
		/// </summary>
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Gets or sets the flag indicating to include the group rows in the selected rows returned from AFSelection.")]
		[DefaultValue(false)]
		public bool IncludeGroupsInItemSelectedArguments
		{
			get { return mIncludeGroupsInItemSelectedArguments; }
			set { mIncludeGroupsInItemSelectedArguments = value; }
		}

		/// <summary>
		/// Gets or sets the flag indicating to sort the grid or not.
		/// </summary>
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Gets or sets the flag indicating to sort the grid by default or not.")]
		[DefaultValue(true)]
		public bool Sorted
		{
			get { return mbSorted; }
			set { mbSorted = value; }
		}

		/// <summary>
		/// Gets or sets whether the control is being used as a value type table editor.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDefineTablePage
		{
			get { return mbIsDefineTablePage; }
			set { mbIsDefineTablePage = value; }
		}

		/// <summary>
		/// Enable or disable double click as beginning an edit in addition to F2 key.  If disabled, double clicking collapses/expands groups.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DoubleClickBeginsEdit
		{
			get { return mbDoubleClickBeginsEdit; }
			set { mbDoubleClickBeginsEdit = value; }
		}

		/// <summary>
		/// Gets or sets whether the contents of the grid need to be redrawn.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RedrawTheContents
		{
			get { return mbRedrawTheContents; }
			set
			{
				// False is stored even while a full refresh is running, but true is dropped then,
				// since the running refresh redraws anyway.
				if (!value)
				{
					mbRedrawTheContents = value;
				}

				if (RefreshAllActive)
					return;

				mbRedrawTheContents = value;

				if (value)
				{
					// A redraw also marks the UI Automation structure as changed and schedules
					// post-processing.
					AutomationStructureInvalidatedChange = true;
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Gets whether the contents of the grid have been modified.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ContentsChanged
		{
			get { return mbContentsChanged; }
			set { mbContentsChanged = value; }
		}

		/// <summary>
		/// Gets the row at a specified row index or null.
		/// </summary>
		public AFGridViewRow GetRow(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= RowCount)
				return null;

			return Rows[rowIndex];
		}

		/// <summary>
		/// Gets a specific cell in a particular column and row and null if the coordinates are invalid.
		/// </summary>
		public AFGridViewCell GetCell(int columnIndex, int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= RowCount)
				return null;

			AFGridViewRow row = Rows[rowIndex];
			AFGridViewCell cell = null;

			if (row != null && row.Cells != null)
			{
				// An out-of-range column gives null; a row with null Cells also gives null.
				if (columnIndex < 0 || columnIndex >= row.Cells.Count)
					return null;

				cell = row.Cells[columnIndex];
			}

			return cell;
		}

		/// <summary>
		/// Assumes the columns are in the order such that the bitmap columns are at the beginning.
		/// Gets whether the column is a bitmap column.
		/// </summary>
		public bool IsBitmapCell(int columnIndex)
		{
			return columnIndex <= Columns.LastBitmapColumnIndex;
		}

		/// <summary>
		/// If sorting is enabled, this may need to be modified so that a proper column index is passed.
		/// A fixed size cell is typically an attribute column.
		/// Gets whether the column is the FixedSizeColumnIndex.
		/// </summary>
		public bool IsFixedSizeCell(IGridCellBase cell)
		{
			if (cell == null)
				return false;

			return IsFixedSizeCell(cell.ColumnIndex);
		}

		/// <summary>
		/// Assumes the columns are in the order such that the bitmap columns are at the beginning.
		/// Gets whether the column is the FixedSizeColumnIndex.
		/// </summary>
		public bool IsFixedSizeCell(int columnIndex)
		{
			// whenever anything is not bitmap

			for (int i = Columns.LastBitmapColumnIndex + 1; i < Columns.Count; i++)
			{
				AFGridViewColumn column = Columns[i];

				if (column != null)
				{
					if (column.Visible == true)
						break;

					columnIndex--;
				}
			}

			return (columnIndex == Columns.FixedSizedColumnIndex);
		}

		/// <summary>
		/// Gets or sets the row filter being used by the control.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string RowFilter
		{
			get { return mRowFilter; }
			set
			{
				// A null filter is stored as an empty string, so RowFilter is never null once set.
				if (value == null)
					mRowFilter = String.Empty;
				else
					mRowFilter = value;
			}
		}

		/// <summary>
		/// Applies the specified filter to the rows.
		/// </summary>
		public virtual void ApplyFilter(string filter, AFUITextSearchOption option, SearchColumnList searchColumns, bool bIncludeChildren)
		{
			if (filter == null)
				filter = String.Empty;

			ApplyTheFilter(filter, option, searchColumns, bIncludeChildren);
		}

		/// <summary>
		/// Applies the current row filter to the rows.
		/// </summary>
		public virtual void ApplyFilter(AFUITextSearchOption option, SearchColumnList searchColumns, bool bIncludeChildren)
		{
			ApplyTheFilter(RowFilter, option, searchColumns, bIncludeChildren);
		}

		/// <summary>
		/// Restores the visibility of the rows.
		/// </summary>
		public virtual void RestoreRowsVisibility()
		{
			// Filter state is cleared before rows are restored, even when there are no rows to
			// restore.
			mFilteredGridRows = null;
			mbFilterActive = false;

			AFGridViewRows rows = NonFilterRows;

			if (rows == null || rows.Count <= 0)
				return;

			RestoreRowsVisibility(rows);

			// The sort saved before filtering is restored and saved once, then forgotten so it is
			// not applied twice.
			if (SavedSortColumnBeforeFilter != null)
			{
				SetSortColumn(SavedSortColumnBeforeFilter.ColumnID, SavedSortColumnBeforeFilter.SortOrder);
				SaveSortInformation();
				SavedSortColumnBeforeFilter = null;
			}
		}

		/// <summary>
		/// Gets whether this list has been filtered.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool FilterActive
		{
			get { return mbFilterActive; }
		}

		/// <summary>
		/// Gets the search columns.
		/// </summary>
		public SearchColumnList GetSearchColumns()
		{
			SearchColumnList list = new SearchColumnList();

			foreach (AFGridViewColumn column in Columns)
				if (column != null && column.IsValidSearchColumn && !IsBitmapCell(column.ColumnIndex) && !String.IsNullOrEmpty(column.Name) && !String.IsNullOrEmpty(column.HeaderText))
				{
					// Attribute value columns are never offered as search columns.
					if (!column.IsAttributeValueColumn)
						list.Add(new SearchColumn(column.HeaderText, true, column.Visible));
				}

			return (list);
		}

		/// <summary>
		/// Updates the display after the list has loaded by selecting already selected items.  Avoids double
		/// updating from the refresh timer expiring while loading for security.  Called from OnEvent and the
		/// refreshTimer.Tick function because the selection via a Value Only query was getting lost.
		/// </summary>
		protected override void UpdateDelayedSelection()
		{
			if (DelayedSelection == null)
				return;
			//If there is a current event pending then wait until the timer is done.  Usually only to deal with
			//the first event.
			if ((refreshTimer != null) && refreshTimer.Enabled)
				return;

			base.UpdateDelayedSelection();
		}

		private void refreshTimer_Tick(object sender, EventArgs e)
		{
			bool bRefreshAllActive = RefreshAllActive;

			// During a full refresh on a hidden control, the timer is restarted instead of
			// handled, postponing the work until the control is visible.
			if (bRefreshAllActive && !this.Visible)
			{
				RestartRefreshTimer();
				return;
			}

			refreshTimer.Stop();

			try
			{
				//Only clear the refresh events if this was caused by something other
				//than the initial query.  Otherwise, you can just do normal refresh events
				//cancelling.
				BleedOffPendingEvents();

				if (bRefreshAllActive)
				{
					// Requested events are kept when the displayed list is the event frames list
					// and cleared otherwise.
					bool bClearRequested = !(AFHelper.GetIdentity(AFList) == EventFramesIdentity);

					//Don't clear the requested events if the event frame list is the list being displayed.
					ClearRefreshEvents(bClearRequested);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// The delayed selection is applied in finally so it runs even if clearing events
				// throws.
				if (DelayedSelection != null)
					UpdateDelayedSelection();
			}
		}

		/// <summary>
		/// Safely restart the refresh timer.
		/// </summary>
		protected void RestartRefreshTimer()
		{
			try
			{
				refreshTimer.Stop();
				refreshTimer.Start();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Gets the column name but returns an empty string if the index isn't valid.
		/// </summary>
		protected string GetColumnName(int index)
		{
			if (!ValidColumn(index))
				return string.Empty;

			string columnName = string.Empty;
			AFGridViewColumn column = Columns[index];

			if (column != null)
				columnName = column.Name;

			return (columnName);
		}

		/// <summary>
		/// Gets or sets whether the rows are being added back after a filter has been removed.
		/// </summary>
		protected bool AddingFilterRowsBack
		{
			get { return mAddingFilterRowsBack; }
			set { mAddingFilterRowsBack = value; }
		}

		/// <summary>
		/// Determines if an object has children and returns the boolean result.
		/// </summary>
		/// <param name="inObj">Input Object</param>
		/// <param name="isValidParent">If inObj is not a valid type, isValidParent is FALSE</param>
		internal static bool AFObjectHasChildren(object inObj, ref bool isValidParent)
		{
			isValidParent = true;
			bool hasChildren = false;

			if (inObj is AFElement)
			{
				hasChildren = (inObj as AFElement).HasChildren;
			}
			else if (AFHelper.IsActualEventFrame(inObj))
			{
				hasChildren = (inObj as AFEventFrame).HasChildEventFrames;
			}
			else if (inObj is AFAttribute)
			{
				hasChildren = (inObj as AFAttribute).HasChildren;
			}
			else if (inObj is AFAttributeTemplate)
			{
				hasChildren = (inObj as AFAttributeTemplate).HasChildren;
			}
			else
			{
				// Objects other than elements, event frames, attributes and attribute templates
				// are reported as not valid parents and as having no children.
				isValidParent = false;
			}

			return hasChildren;
		}

		/// <summary>
		/// Determines if a tag has children, and returns the boolean result.
		/// Base grid view expects elements, attributes and event frames. For objects which don't have any
		/// children, like event frame attribute values, then overrides can be created to return false.
		/// </summary>
		protected virtual bool TagHasChildren(object tag)
		{
			var isValidParent = false;

			return AFObjectHasChildren(tag, ref isValidParent);
		}

		/// <summary>
		/// Gets whether the row has any children.
		/// </summary>
		protected bool FixHasChildren(AFGridViewRow row)
		{
			if (row == null)
				return false;

			bool hasChildren = row.IsGroupRow;

			// no longer make the expand happen if there are no children -- the expansion triangle has been removed in the case there
			// aren't any children
			object tag = row.Tag;

			// Group rows always count as having children; other rows are checked from their tag,
			// and HasChildren is written only for those rows.
			if (hasChildren == false && AFValid(tag))
			{
				if (TagHasChildren(tag))
					hasChildren = true;

				row.HasChildren = hasChildren;
			}

			return (hasChildren);
		}

		/// <summary>
		/// Gets whether the child type is included in the display.
		/// </summary>
		private bool IncludingChildren
		{
			get
			{
				if (GridViewParent == null)
					return (false);

				return (GridViewParent.IncludingChildren);
			}
		}
	}
}
#endregion
