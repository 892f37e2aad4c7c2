using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using OSIsoft.AF.UI.Dialog;
using System.Security.Permissions;
using NETCOLLECTIONS = System.Collections;
using NETGENERIC = System.Collections.Generic;
using System.Windows.Automation.Provider;
using System.Windows;
using System.Windows.Automation;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// The AFGridViewColumn class derives from the AFGridViewCellBase class and should be used
	/// for columns which are painted in the column header row.  The column object will contain a cell object
	/// for each cell in that column (header cell, rows, group row headings).
	/// </summary>
	public class AFGridViewColumn : AFGridViewCellBase, IGridCellBase,
									IRawElementProviderFragment,
									IRawElementProviderSimple,
									IInvokeProvider
	{
		/// <summary>
		/// Property name in the SP Extended Properties for the column.
		/// </summary>
		protected string mExtendedPropertyName;

		/// <summary>
		/// Flag that determines if this column is the current sort column.  If
		/// true, the Ascending and Descending images will be painted in addition to
		/// the title.
		/// </summary>
		protected bool mbCurrentSortColumn;

		/// <summary>
		/// Flag that determines wheter or not to create a sorted list of choices
		/// for comboboxes.
		/// </summary>
		protected bool mbComboBoxSorted;

		/// <summary>
		/// Flag that determines if this column will be fixed size or not.
		/// </summary>
		protected bool mbFixedSizeColumn;

		/// <summary>
		/// Flag that determines if this column is a bitmap column.
		/// </summary>
		protected bool mFirstBitmapColumn;

		/// <summary>
		/// Flag that determines if this column is a bitmap column.
		/// </summary>
		protected bool mLastBitmapColumn;

		/// <summary>
		/// Flag that determines if the tree image should be 
		/// painted in this cell.
		/// </summary>
		protected bool mbShowTreeImage;

		/// <summary>
		/// Sort the order of the current sort column.  This flag is used when
		/// the current sort column is true to display the right image.
		/// </summary>
		protected SortOrder mSortOrder;

		/// <summary>
		/// Name of the column object, used primarily for identification.
		/// </summary>
		protected string mName = string.Empty;

		/// <summary>
		/// Contains the choices for a combobox-style editor, set through the Choices
		/// property of this object.
		/// </summary>
		protected ArrayList mChoices = new ArrayList();

		/// <summary>
		/// maintains if this column can be resized via the mouse.
		/// </summary>
		protected bool mbResizable = true;

		/// <summary>
		/// The index into the Columns array of this column. [-1] will be returned if the index has not been set.
		/// </summary>
		protected int mColumnIndex = -1;

		private GridViewColumnNameIDs mColumnID;

		private bool mIsValidSearchColumn = true;

		/// <summary>
		/// Attribute name associated with the column (if any)
		/// </summary>
		private string mAttributeName = null;

		/// <summary>
		/// Flag that determines if column is an attribute value column.
		/// </summary>
		private bool mIsAttributeValueColumn;

		/// <summary>
		/// Initializes a new instance of the AFGridViewColumn class.
		/// </summary>
		public AFGridViewColumn()
		{
		}

		/// <summary>
		/// Initializes a new instance of the AFGridViewColumn class.
		/// </summary>
		/// <param name="gridView">The AFGridViewBase to assign as the GridViewParent to this instance.</param>
		public AFGridViewColumn(AFGridViewBase gridView) : base(gridView)
		{
		}

		/// <summary>
		/// Assigns the DeepCopy items.
		/// </summary>
		protected override void DeepCopy(object clone)
		{
			// Only a non-empty choice list is copied into a new ArrayList. The items themselves
			// are shared, and an empty list stays the same instance as in the original after
			// MemberwiseClone.
			base.DeepCopy(clone);

			AFGridViewColumn clonedGridViewColumn = clone as AFGridViewColumn;
			if (clonedGridViewColumn != null && mChoices != null)
			{
				if (mChoices.Count > 0)
				{
					clonedGridViewColumn.mChoices = new ArrayList();
					for (int i = 0; i < mChoices.Count; i++)
					{
						object Choice = mChoices[i];
						clonedGridViewColumn.mChoices.Add(Choice);
					}
				}
			}
		}

		/// <summary>
		/// The column identifier.
		/// </summary>
		internal GridViewColumnNameIDs ColumnID
		{
			get {return  mColumnID;}
			set {mColumnID = value;}
		}

		/// <summary>
		/// Gets or sets the associated attribute name (if any)
		/// </summary>
		internal string AttributeName
		{
			get {return mAttributeName;}
			set {mAttributeName = value;}
		}

		/// <summary>
		/// Gets and sets if this column can participate in the free form search.
		/// </summary>
		public bool IsValidSearchColumn
		{
			get {return mIsValidSearchColumn;}
			set {mIsValidSearchColumn = value;}
		}

		/// <summary>
		/// Clone method to support explicit interface.
		/// </summary>
		/// <returns>The column object.</returns>
		public AFGridViewColumn Clone()
		{
			// MemberwiseClone shares every reference; DeepCopy then gives the clone its own list
			// of choices.
			AFGridViewColumn cloned = this.MemberwiseClone() as AFGridViewColumn;

			this.DeepCopy(cloned);

			return cloned;
		}

		/// <summary>
		/// Gets the display string of this object.
		/// </summary>
		public override string ToString()
		{
			// Precedence: Gantt text, then the tag name, then the painted Value, then HeaderText,
			// then Name.
			if (IsGanttCell == true)
			{
				return GetGanttString();
			}

			if (UseTagName == true)
			{
				return this.GetTagName();
			}
			else
			{
				if (Value != null)
				{
					return GetPaintString(Value);
				}
			}

			if (HeaderText != null)
			{
				return HeaderText;
			}

			if (Name != null)
			{
				return Name;
			}

			return base.ToString();
		}

		/// <summary>
		/// Gets the default paint string representaion of the value.
		/// </summary>
		/// <param name="value">The value</param>
		/// <param name="testForSafeString">Determines if the value needs to be tested for a safe string or not</param>
		/// <returns></returns>
		protected override string GetPaintString(object value, bool testForSafeString)
		{
			string paintString = base.GetPaintString(value, testForSafeString);

			// Ampersands are removed from plain columns. Attribute value columns are formatted
			// with the attribute path delimiter instead.
			if (IsAttributeValueColumn == false)
			{
				paintString = DrawingHelper.StripAmpersand(paintString);
			}
			else
			{
				paintString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.NonTranslatable.FMT_AttributeValueHeaderColumn,
													SelectAttributeTemplatesDialog.AttributePathDelimiter, paintString);
			}

			return paintString;
		}

		//====================================================================
		//		Properties derived from base class
		//
		/// <summary>
		/// Gets or sets a flag that determines if this column is a bitmap column.
		/// </summary>
		public override bool FirstBitmapColumn
		{
			get {return mFirstBitmapColumn;}
			set {mFirstBitmapColumn = value;}
		}


		/// <summary>
		/// Gets or sets a flag that determines if this column is a bitmap column.
		/// </summary>
		public override bool LastBitmapColumn
		{
			get {return mLastBitmapColumn;}
			set {mLastBitmapColumn = value;}
		}

		/// <summary>
		/// Gets or sets a flag that determines if this column is fixed size, i.e.
		/// it cannot be resized by the user.
		/// </summary>
		public override bool FixedSizeColumn
		{
			get {return mbFixedSizeColumn;}
			set {mbFixedSizeColumn = value;}
		}

		/// <summary>
		/// Returns true since this is a column object.
		/// </summary>
		public override bool IsColumn
		{
			get {return true;}
		}

		/// <summary>
		/// Gets or sets a flag that determines if the tree image should be 
		/// painted in this column cell.
		/// </summary>
		public override bool ShowTreeImage
		{
			get {return mbShowTreeImage;}
			set {mbShowTreeImage = value;}
		}

		/// <summary>
		/// Gets or sets the property name assigned in the SP Extended Properties (SP2 only).
		/// </summary>
		public string ExtendedPropertyName
		{
			get {return mExtendedPropertyName;}
			set {mExtendedPropertyName = value;}
		}

		/// <summary>
		/// Gets or sets a flag that determines if column is an attribute value column.
		/// </summary>
		public bool IsAttributeValueColumn
		{
			get { return mIsAttributeValueColumn; }
			set { mIsAttributeValueColumn = value; }
		}

		/// <summary>
		/// Obtain ascending arrow from the grid's parent.
		/// </summary>
		protected Image AscendingImage
		{
			get
			{
				// The cell parent's image wins over the grid's; returns null when neither exists.
				if (GridViewCellParent != null)
				{
					return GridViewCellParent.AscendingImage;
				}

				if (GridView != null)
				{
					return GridView.AscendingImage;
				}
				return null;
			}
		}

		/// <summary>
		/// Obtain descending arrow from the grid's parent.
		/// </summary>
		protected Image DescendingImage
		{
			get
			{
				if (GridViewCellParent != null)
				{
					return GridViewCellParent.DescendingImage;
				}

				if (GridView != null)
				{
					return GridView.DescendingImage;
				}
				return null;
			}
		}

		/// <summary>
		/// Paints the ascending or descending image if this column is is the current sort column.
		/// </summary>
		protected void PaintSortImage(System.Drawing.Graphics graphics, 
				  System.Drawing.Rectangle cellBounds, 
				  System.Windows.Forms.DataGridViewCellStyle style, 
				  System.Drawing.Color gridLineColor)
		{
			// Only the current sort column shows an arrow. SortOrder.None draws nothing.
			if (this.CurrentSortColumn == true)
			{
				Image img = null;

				if (SortOrder == SortOrder.Ascending )
				{
					img = this.AscendingImage;
				}
				else if (SortOrder == SortOrder.Descending)
				{
					img = this.DescendingImage;
				}

				// aligned on the right side, the right edge of the image is drawn 2 px
				// from the cell border.
				if (img != null)
				{
					System.Drawing.Point drawAt = AFGridViewCellBase.GetCenterLocation(cellBounds, img.Size);
					// The image is right-aligned 2 px from the border. If the cell is narrower
					// than that, it is centred instead. For example, left 100, width 10 and a 16
					// px image give x = 92, which is less than 100, so the centred x is used.
					int x = cellBounds.Right - img.Width - 2;
					if (x < cellBounds.Left)
					{
						x = drawAt.X;
					}

					graphics.DrawImage(img, x, drawAt.Y);
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag that determines whether the choices are sorted.
		/// </summary>
		public bool ComboBoxSorted
		{
			get {return mbComboBoxSorted;}
			set {mbComboBoxSorted = value;}
		}

		/// <summary>
		/// Gets or sets the Choices array for the combobox-style editor.
		/// </summary>
		public ArrayList Choices
		{
			get {return mChoices;}
			set
			{
				// The assigned list is sorted in place, so the caller's list is reordered.
				// ComboBoxSorted must be set before Choices for the sort to happen.
				mChoices = value;

				// sort the list if the column needs this
				if (mChoices != null && mChoices.Count > 0 && ComboBoxSorted)
				{
					// sort the collection
					mChoices.Sort(new SimpleSorter(false));
				}
			}
		}

		/// <summary>
		/// Sets the Choices Array given an IList.
		/// </summary>
		/// <param name="list">The list to use as choices for the column</param>
		public void SetTheChoices(IList list)
		{
			// Copies the list first, so sorting never reorders the caller's list. A null list
			// gives an empty choice list.
			ArrayList theChoices = null;
			if (list != null)
			{
				theChoices = new ArrayList(list);
			}
			else
			{
				theChoices = new ArrayList();
			}

			Choices = theChoices;
		}

		/// <summary>
		/// Gets or sets the CurrentSortColumn flag.
		/// </summary>
		public bool CurrentSortColumn
		{
			get {return mbCurrentSortColumn;}
			set {mbCurrentSortColumn = value;}
		}

		/// <summary>
		/// Gets or sets the SortOrder flag.
		/// </summary>
		public SortOrder SortOrder
		{
			get {return mSortOrder;}
			set {mSortOrder = value;}
		}

		/// <summary>
		/// Toggles the SortOrder flag and returns the new value.
		/// </summary>
		public SortOrder ReverseSortOrder()
		{
			// Any order other than Ascending, including None, becomes Ascending.
			if (SortOrder == System.Windows.Forms.SortOrder.Ascending)
			{
				SortOrder = System.Windows.Forms.SortOrder.Descending;
			}
			else
			{
				SortOrder = System.Windows.Forms.SortOrder.Ascending;
			}

			return SortOrder;
		}

		/// <summary>
		/// Gets the Index, the index into the Columns array of this column.
		/// </summary>
		public int Index
		{
			get {return mColumnIndex;}
		}

		/// <summary>
		/// Gets or sets the ColumnIndex, the index into the Columns array to this column.
		/// </summary>
		public override int ColumnIndex
		{
			// Index and ColumnIndex share one field, which is -1 until it is assigned.
			get {return Index;}
			set {mColumnIndex = value;}
		}

		/// <summary>
		/// Gets or sets name of this column.
		/// </summary>
		public string Name
		{
			get {return mName;}
			set {mName = value;}
		}

		/// <summary>
		/// Gets or sets the HeaderText of this column, the text displayed as the column header.
		/// </summary>
		public string HeaderText
		{
			get 
			{
				// The header text is Value's ToString. A null set stores an empty string, so this
				// getter never returns null.
				if (Value != null)
				{
					return Value.ToString();
				}

				return string.Empty;
			}

			set 
			{
				if (value != null)
				{
					Value = value;
				}
				else
				{
					Value = string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets the height of the column.
		/// </summary>
		public override int Height
		{
			get 
			{
				// Once the column is attached to a grid, its height always follows the grid's
				// HeaderHeight.
				if (mGridView != null)
				{
					return mGridView.HeaderHeight;
				}

				return mHeight;
			}
		}

		/// <summary>
		/// Gets or sets a flag that determines whether this column can be resized or not.
		/// </summary>
		public bool Resizable
		{
			get {return mbResizable;}
			set {mbResizable = value;}
		}

		//====================================================================
		//	Paint Methods 
		//
		/// <summary>
		/// Paints the column header borders.
		/// </summary>
		public override void PaintBorder (System.Drawing.Graphics graphics, 
										  System.Drawing.Rectangle cellBounds, 
										  System.Windows.Forms.DataGridViewCellStyle style, 
										  System.Drawing.Color gridLineColor)
		{
			// The border shrinks 4 px at the top and bottom and moves up 1 px. For example, a 24
			// px tall cell gets a 16 px border starting 3 px lower.
			cellBounds.Inflate(0, -4);
			cellBounds.Offset(0,  - 1);

			base.PaintBorder(graphics, cellBounds, style, gridLineColor);
		}

		/// <summary>
		/// Paints the column's contents including the sort indicator arrow.
		/// </summary>
		public override void PaintContents(System.Drawing.Graphics graphics, 
										   System.Drawing.Rectangle cellBounds, 
										   System.Windows.Forms.DataGridViewCellStyle style, 
										   System.Drawing.Color gridLineColor,
										   bool bFillCellBackground)
		{
			// Empty bounds skip both the contents and the sort arrow.
			if (cellBounds.Width <= 0 || cellBounds.Height <= 0)
			{
				return;
			}

			if (IsGanttCell == true)
			{
               PaintGanttContents(graphics, cellBounds, style, gridLineColor, bFillCellBackground);
			}
			else
			{
				base.PaintContents(graphics, cellBounds, style, gridLineColor, bFillCellBackground);
			}

			// The arrow is drawn after the contents so it sits on top of the text.
			PaintSortImage(graphics, cellBounds, style, gridLineColor);
		}

		/// <summary>
		/// Paints the Gantt column header contents: the time range title and the start and end times.
		/// </summary>
		public void PaintGanttContents(System.Drawing.Graphics graphics, 
										   System.Drawing.Rectangle cellBounds, 
										   System.Windows.Forms.DataGridViewCellStyle style, 
										   System.Drawing.Color gridLineColor,
										   bool bFillCellBackground)
		{
            if (graphics == null)
            {
                return;
            }

			if (cellBounds.Width <= 0 || cellBounds.Height <= 0)
			{
				return;
			}

			Color theColor = style.ForeColor;
			// The style's font is used only if it was changed; otherwise the grid font applies.
			Font theFont = StyleFontChanged(style) ? style.Font : GetGridFont();

			// The range text is used only when both ends are finite; otherwise the generic Gantt
			// title is shown.
			TimeSpan timeRange = this.EndTime - this.StartTime;
			bool bInfiniteStartTime = this.InfiniteAFTime(this.StartTime);
			bool bInfiniteEndTime = this.InfiniteAFTime(this.EndTime);
			string theString = !bInfiniteStartTime && !bInfiniteEndTime ? 
											string.Format(System.Globalization.CultureInfo.CurrentCulture,
															Properties.NonTranslatable.FMT_GanttRangeHeader,
															timeRange) 
											: Properties.Resources.TITLE_Gantt;

			StringFormat strVertCenterFormat = null;

			try 
			{
                strVertCenterFormat = new StringFormat();
				strVertCenterFormat.Alignment = StringAlignment.Center;
				strVertCenterFormat.LineAlignment = StringAlignment.Center;
				strVertCenterFormat.FormatFlags |= StringFormatFlags.NoWrap;

				Rectangle textBounds = cellBounds;

				// check to see if the title can actually fit in the column space
				System.Drawing.Size titleSize = DrawingHelper.MeasureDisplayStringSize(graphics, 
																		theString,
																		theFont,
																		cellBounds.Size);

				TextFormatFlags tff = TextFormatFlags.HorizontalCenter | 
									  TextFormatFlags.VerticalCenter | 
									  TextFormatFlags.WordEllipsis;

				// paint name and reference
				AFGridViewCellBase.DrawText(graphics, 
							theString,
							theFont, 
							textBounds, 
							theColor, 
							tff | TextFormatFlags.NoPrefix,
							GridView);

				// now find out how much extra space there is in the column, and split that
				int extraWidth = cellBounds.Width - titleSize.Width;

				if (extraWidth > 0 && bInfiniteStartTime == false && bInfiniteEndTime == false)
				{
					// split the extra width between the start time and end time
					tff = TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis;
					// The space left over from the title is split between the two times. For
					// example, a 200 px cell with a 120 px title leaves 80, so each time gets 40
					// px at its edge.
					int halfExtraWidth = extraWidth / 2;

					// paint start time at the top
					strVertCenterFormat.LineAlignment = StringAlignment.Near;

					Rectangle startTimeBounds = new Rectangle(cellBounds.X, cellBounds.Y, halfExtraWidth, cellBounds.Height);
					string startTimeString = !bInfiniteStartTime ? DateTimeToLocalString(this.StartTime) : Properties.Resources.TT_Open;
					AFGridViewCellBase.DrawText(graphics, 
								startTimeString,
								theFont, 
								startTimeBounds, 
								theColor, 
								tff | TextFormatFlags.NoPrefix | TextFormatFlags.Default,
								GridView);

					// paint end time at the bottom
					strVertCenterFormat.LineAlignment = StringAlignment.Far;

					Rectangle endTimeBounds = new Rectangle(cellBounds.Right - halfExtraWidth, cellBounds.Y, halfExtraWidth, cellBounds.Height);
					string endTimeString = !bInfiniteEndTime ? DateTimeToLocalString(this.EndTime) : Properties.Resources.TT_Open;
					AFGridViewCellBase.DrawText(graphics, 
								endTimeString,
								theFont, 
								endTimeBounds, 
								theColor, 
								tff | TextFormatFlags.NoPrefix | TextFormatFlags.Right,
								GridView);
				}
			}
			finally
			{
				if (strVertCenterFormat != null)
				{
					strVertCenterFormat.Dispose();
					strVertCenterFormat = null;
				}
			}
		}

		//===========================================================================
		//		UIAutomation members - responses from column header
		//
		#region "IInvokeProvider Members"

		void IInvokeProvider.Invoke()
		{
			// Pending edits are committed before sorting; if the commit fails, the sort does not
			// happen. A disabled or missing grid, or any failure, is reported to UI Automation as
			// ElementNotAvailableException.
			try{
				if(GridView != null && GridView.Enabled)
				{
					// At this point, we need to commit any changes before we change the sort.

					if (GridView.AutomationCommitChanges())
					{
						GridView.AutomationCancelTheEdit(false);
						// commit was good
						GridView.AutomationSortColumn(ColumnIndex);
					}
				}
				else
				{
					throw new ElementNotAvailableException();
				}
			}
			catch(Exception)
			{
				throw new ElementNotAvailableException();
			}
		}

		#endregion

		#region IRawElementProviderSimple Members

		/// <summary>
		/// Gets the pattern of an object.
		/// </summary>
		/// <param name="patternId">A value ID that specifies a UI Automation control pattern.</param>
		/// <returns>If successful, returns the underlying object; otherwise, returns null.</returns>
		public object GetPatternProvider(int patternId)
		{
			// Invoke is the only pattern this header supports.
			if (patternId == InvokePatternIdentifiers.Pattern.Id)
			{
				return this;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the value of a property.
		/// </summary>
		/// <param name="propertyId">
		/// A value ID that specifies a UI Automation property.
		/// A PropertyID enumeration value (37000-37027) specifies the property being requested.
		/// </param>
		/// <returns>If successful, returns the value of the property; otherwise, returns null.</returns>
		public object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
			{
				// Ampersands are stripped from the spoken name. An empty header falls back to a
				// name built from the column index.
				string title = DrawingHelper.StripAmpersand(this.HeaderText);

				if(string.IsNullOrEmpty(title))
				{
					title = string.Format(Properties.Resources.UI_ColumnIdentifier, this.ColumnIndex);
				}

				return title;
			}
			else if (AutomationElementIdentifiers.LocalizedControlTypeProperty.Id == propertyId)
			{
				// localized type name
				return Properties.Resources.UI_Column;
			}
			else if (AutomationElementIdentifiers.ControlTypeProperty.Id == propertyId)
			{
				//type of control
				return ControlType.HeaderItem.Id;
			}
			else if (AutomationElementIdentifiers.IsTableItemPatternAvailableProperty.Id == propertyId)
			{
				// Header cell - no TableItemPattern available
				return false;
			}
			else if (AutomationElementIdentifiers.IsTablePatternAvailableProperty.Id == propertyId)
			{
				// No table pattern available
				return false;
			}
			else if (AutomationElementIdentifiers.IsInvokePatternAvailableProperty.Id == propertyId)
			{
				// Has invoke pattern
				return true;
			}
			else
			{
				return this.DefaultPropertyValue(propertyId);
			}
		}

		/// <summary>
		/// Gets a value that indicates how a UI Automation client can interact with the object.
		/// </summary>
		public ProviderOptions ProviderOptions
		{
			get { return ProviderOptions.ServerSideProvider | ProviderOptions.ProviderOwnsSetFocus; }
		}

		/// <summary>
		/// Gets an object that provides UI Automation support for a host user interface framework.
		/// </summary>
		public IRawElementProviderSimple HostRawElementProvider
		{
			get { return null; }
		}

		#endregion

		#region IRawElementProviderFragment

		void IRawElementProviderFragment.SetFocus()
		{
			// Do nothing, programmatic focus changes are not supported
		}

		/// <summary>
		/// Gets an array of UI Automation providers that are descendants of this element and that are
		/// also the root element for separate provider trees.
		/// </summary>
		/// <returns></returns>
		IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots()
		{
			// No embedded fragemnts - all the children of this element are in the same tree
			return null;
		}

		/// <summary>
		/// Gets the object to use as a navigation target, in the specified direction, from the current element.
		/// </summary>
		/// <param name="direction">
		/// The direction from the current element in which to seek the navigation target.
		/// A TreeTraversalOptions enumeration value that specifies the direction in which to move. 
		/// Parent direction will return the column header cell control.
		/// Next direction units still within this column header cell that are reachable in the logical tree.
		/// </param>
		/// <returns>If successful, returns the fragment root element for the element used as the navigation target; otherwise, returns null.</returns>
		IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction)
		{
            // The Columns indexer returns null when out of range, so sibling navigation ends at
            // the first and last columns.
            if (GridView == null)return null;

			if (GridView.TheUIAHeaderRow == null)return null;

			if (direction == NavigateDirection.Parent)
			{
				return GridView.TheUIAHeaderRow;
			}

			if (direction == NavigateDirection.NextSibling)
			{
				return GridView.Columns[ColumnIndex + 1];
			}

			if (direction == NavigateDirection.PreviousSibling)
			{
				return GridView.Columns[ColumnIndex - 1];
			}

			return null;
		}

        /// <summary>
        /// Gets the run-time identifier for the element.
        /// </summary>
        protected override int[] GetTheRuntimeId()
        {
            // The runtime id is AppendRuntimeId followed by the row and column indexes, so it
            // changes when the column moves.
            return new int[] { AutomationInteropProvider.AppendRuntimeId, RowIndex, ColumnIndex };
        }

		/// <summary>
		/// Gets the run-time identifier for the element.
		/// </summary>
		/// <returns>Only one element will be returned in the array of integers</returns>
		int[] IRawElementProviderFragment.GetRuntimeId()
		{
			return GetTheRuntimeId();
		}

		/// <summary>
		/// Gets the root element for the top-level element tree that contains this element.
		/// </summary>
		IRawElementProviderFragmentRoot IRawElementProviderFragment.FragmentRoot
		{
			get { return this.GridView; }
		}

		/// <summary>
		/// Gets the bounding rectangle of this element.
		/// </summary>
		Rect IRawElementProviderFragment.BoundingRectangle
		{
			get
			{
				// Screen bounds in pixels are converted to the WPF Rect that UI Automation
				// expects.
				System.Drawing.Rectangle bounds = GetScreenBounds();

				Rect rect = new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);

				return rect;
			}
		}


		#endregion
	}
}
