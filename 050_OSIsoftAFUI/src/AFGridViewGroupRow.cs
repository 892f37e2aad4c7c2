using System;
using System.Drawing;
using OSIsoft.AF.Asset;
using System.Security.Permissions;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// The AFGridViewGroupRow class derives from the AFGridViewRow class and should be used for
	/// group heading rows (as used in the GroupRow property).
	/// </summary>
	public class AFGridViewGroupRow : AFGridViewRow
	{
		/// <summary>
		/// Backing field for ShowTreeImage; starts false, so a new group row paints no tree image
		/// until it is set.
		/// </summary>
		private bool		mShowTreeImage ;
		private string		mIdentityString ;
		/// <summary>
		/// True only while the public GetPaintString(object) is calling the base class, so the
		/// protected override does not add the identity prefix a second time.
		/// </summary>
		private bool		mCallerApplyingIdentityString ;

		/// <summary>
		/// Initializes a new instance of the AFGridViewGroupRow class.
		/// </summary>
		/// <param name="gridView">The AFGridViewBase to assign as the GridViewParent to this instance.</param>
		public AFGridViewGroupRow(AFGridViewBase gridView) : base(gridView)
		{
		}

		/// <summary>
		/// Initializes a new instance of the AFGridViewGroupRow class.
		/// </summary>
		/// <param name="gridViewCellParent">The IGridViewCellParent to assign as the GridViewParent to this instance.</param>
		public AFGridViewGroupRow(IGridViewCellParent gridViewCellParent) : base(gridViewCellParent)
		{
		}

		/// <summary>
		/// Gets or sets the IdentityString property.
		/// </summary>
		public string IdentityString
		{
			get {return mIdentityString;}
			set {mIdentityString = value;}
		}

		/// <summary>
		/// Returns true, since this is a grouped row object.
		/// </summary>
		public override bool IsGroupRow
		{
			get {return true;}
		}

		/// <summary>
		/// Gets or sets a flag that determines whether the tree image should be 
		/// painted in this group row heading cell.
		/// </summary>
		public override bool ShowTreeImage
		{
			get {return mShowTreeImage;}
			set {mShowTreeImage = value;}
		}

		/// <summary>
		/// Paints the group row.
		/// </summary>
		public override void Paint(Graphics graphics,
				  Graphics					scrollableGraphics,
				  Rectangle					cellBounds,
				  System.Windows.Forms.DataGridViewCellStyle	groupRowStyle,
				  System.Windows.Forms.DataGridViewCellStyle	cellStyle,
				  Color				  		gridLineColor,
				  Rectangle					clipRect)
		{
			// The order matters: the background fills first, the text goes on top of it, and the
			// opened/closed glyph is painted last so it stays visible.
			DrawBackground(graphics, cellBounds, groupRowStyle, gridLineColor, clipRect);
			DrawForeground(graphics, cellBounds, groupRowStyle, gridLineColor);
			PaintOpenedClosed(graphics, cellBounds, groupRowStyle);
		}

		/// <summary>
		/// Gets the area to paint the background.
		/// </summary>
		protected virtual Rectangle GetDrawingRectangle(Rectangle cellBounds)
		{
			// Zero or negative bounds return an empty rectangle, so the fill and border draw
			// nothing.
			Rectangle rect = new Rectangle(0,0,0,0);
			int	 shift = GetGroupRowStartPosition(cellBounds.Left);

			if (cellBounds.Width <= 0 || cellBounds.Height <= 0)
			{
				return rect;
			}

			// One pixel comes off the width so the right edge of DrawRectangle stays inside the
			// cell. The height comes from the row's Height, not from the bounds passed in.
			cellBounds.Width -= 1;
			cellBounds.Height = Height;

			int	 width = GetGroupRowWidth(cellBounds.Left, cellBounds.Width);

			// A negative start position is clamped to 0, so the rectangle never begins left of the
			// control.
			rect = new Rectangle(Math.Max(0, shift), cellBounds.Top, width,
									cellBounds.Height);
			return rect;
		}

		/// <summary>
		/// Paints the group row heading background.
		/// </summary>
		protected virtual void DrawBackground(Graphics graphics,
				  Rectangle					cellBounds,
				  System.Windows.Forms.DataGridViewCellStyle	groupRowStyle,
				  Color				  		gridLineColor,
				  Rectangle					clipRect)
		{
			Rectangle rectBackground = GetDrawingRectangle(cellBounds);

			if (DrawingHelper.Intersects(clipRect, cellBounds))
			{
				System.Drawing.Brush	backBrush = null;
				Pen					gridLinePen = null;

				try
				{
                    // Selected or highlighted rows use the selection colour; every other row uses
                    // the normal back colour.
                    if (!DrawSelected && !Highlighted)
                    {
                        backBrush = BackBrush(groupRowStyle.BackColor);
                    }
                    else if (DrawSelected || Highlighted)
                    {
                        backBrush = SelectionBackBrush(
											groupRowStyle.SelectionBackColor);
                    }

					graphics.FillRectangle(backBrush, rectBackground);

					gridLinePen = GetGridLinePen(gridLineColor);

					graphics.DrawRectangle(gridLinePen, rectBackground);
				}
				finally
				{
					// The brush and pen are created on every paint, so they are disposed here even
					// when a draw call throws.
					if (backBrush != null)
					{
						backBrush.Dispose();
						backBrush = null;
					}
					if (gridLinePen != null)
					{
						gridLinePen.Dispose();
						gridLinePen = null;
					}
				}
			}
		}

		/// <summary>
		/// Gets how far the nongrouped portion of the grid is shifted to the left;
		/// returns 0 if there is no shifting.
		/// </summary>
		protected int GetShiftDistance()
		{
			// Returns the largest of Width, the row header width (only when visible) and
			// ShiftWidth. For example, Width 10, a visible header of 40 and ShiftWidth 25 give 40.
			int shift = Width;

			if (RowHeaderVisible && RowHeaderWidth > shift)
			{
				shift = RowHeaderWidth;
			}

			if (ShiftWidth > shift)
			{
				shift = ShiftWidth;
			}

			return shift;
		}

		/// <summary>
		/// Paints the group row heading display string.
		/// </summary>
		protected virtual void DrawForeground(Graphics graphics,
				  Rectangle					cellBounds,
				  System.Windows.Forms.DataGridViewCellStyle	groupRowStyle,
				  Color				  		gridLineColor)
		{
			Rectangle rectForeground = GetDrawingRectangle(cellBounds);

			int shift = GetShiftDistance();

			//In order not to draw over a gridline
			rectForeground.Offset(shift, 0);
			// The text area starts after the shift and gains 1 pixel on the right. For example, x
			// 0 and width 100 with shift 40 become x 40 and width 61.
			rectForeground.Width -= (shift - 1);

			// A row's own colours apply only when it has a RowCellStyle; otherwise the shared
			// group style is used.
			bool bUseIndividualRowColor = UseIndividualRowColor &&
											RowCellStyle != null;

			if (bUseIndividualRowColor)
			{
				groupRowStyle = RowCellStyle.RowStyle;

			}

			PaintContents(graphics, rectForeground, groupRowStyle,
						  gridLineColor, bUseIndividualRowColor);

		}

		//====================================================================
		//		Default display string methods
		//
		/// <summary>
		/// Gets the display string of this object.
		/// </summary>
		public override string ToString()
		{
			// Reference-type tags display their child group name instead of the base text.
			if (Tag is AFReferenceType)
			{
				return AFHelper.GetReferenceTypeChildGroupName(Tag as AFReferenceType);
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
			string paintString = base.GetPaintString (value, testForSafeString);

			// Skipped when the public overload is adding the prefix itself, so the identity
			// appears only once.
			if (mCallerApplyingIdentityString)
			{
				return paintString;
			}

			if (string.IsNullOrEmpty (IdentityString))
			{
				return paintString;
			}

			// No prefix is added when IdentityString is null or empty.
			return string.Format (Properties.NonTranslatable.FMT_GroupRowIdentity,
					IdentityString, paintString);
		}

		/// <summary>
		/// Gets the paint string of passed in value.
		/// </summary>
		/// <param name="value">the value to paint</param>
		public override string GetPaintString(object value)
		{
			if (value is AFReferenceType)
			{
				// Reference types get their name here without calling the base class, so the
				// re-entry flag is not needed on this path.
				string	reference = AFHelper.GetReferenceTypeChildGroupName(value as AFReferenceType);

				if (string.IsNullOrEmpty (IdentityString))
				{
					return reference;
				}

				return string.Format (Properties.NonTranslatable.FMT_GroupRowIdentity,
						IdentityString, reference);
			}

			try
			{
				// The flag is set before the base call and cleared in finally, so an exception
				// cannot leave it set.
				mCallerApplyingIdentityString = true;
				string	paintString = base.GetPaintString (value);

				if (string.IsNullOrEmpty (IdentityString))
				{
					return paintString;
				}

				return string.Format (Properties.NonTranslatable.FMT_GroupRowIdentity,
						IdentityString, paintString);
			}
			finally
			{
				mCallerApplyingIdentityString = false;
			}
		}

	}
}
