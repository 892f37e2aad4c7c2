/*
 * Records a column's width and visibility so they can be put back later; a null column leaves
 * width 0 and visible true.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace OSIsoft.AF.UI;

internal class ColumnRestoreState
{
	protected int mWidth;

	protected bool mVisible = true;

	public int Width
	{
		get
		{
			return mWidth;
		}
		set
		{
			mWidth = value;
		}
	}

	public bool Visible
	{
		get
		{
			return mVisible;
		}
		set
		{
			mVisible = value;
		}
	}

	public ColumnRestoreState(AFGridViewColumn column)
	{
		if (column != null)
		{
			Width = column.Width;
			Visible = column.Visible;
		}
	}
}
