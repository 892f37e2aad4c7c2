/*
 * Carries the result of a grid hit test: what kind of area was hit, the row and column objects
 * with their indexes and positions, and the cell, text and image rectangles with flags for each.
 * Every member is a plain get/set except Bounds, which also records that it was assigned. Index
 * and position fields start at -1, meaning no row or column was found.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI;

public class AFHitTestInfo
{
	protected bool mbValidBounds;

	protected bool mbInText;

	protected bool mOverText;

	protected bool mbInImage;

	protected AFGridViewRow mRow;

	protected AFGridViewColumn mColumn;

	protected AFHitTestInfoType mType;

	protected Rectangle mBounds;

	protected Rectangle mTextBounds;

	protected Rectangle mImageBounds;

	protected int mRowIndex = -1;

	protected int mColumnIndex = -1;

	protected int mRowY = -1;

	protected int mColumnX = -1;

	public bool InText
	{
		get
		{
			return mbInText;
		}
		set
		{
			mbInText = value;
		}
	}

	public bool OverText
	{
		get
		{
			return mOverText;
		}
		set
		{
			mOverText = value;
		}
	}

	public bool InImage
	{
		get
		{
			return mbInImage;
		}
		set
		{
			mbInImage = value;
		}
	}

	public Rectangle ImageBounds
	{
		get
		{
			return mImageBounds;
		}
		set
		{
			mImageBounds = value;
		}
	}

	public Rectangle TextBounds
	{
		get
		{
			return mTextBounds;
		}
		set
		{
			mTextBounds = value;
		}
	}

	public AFGridViewRow Row
	{
		get
		{
			return mRow;
		}
		set
		{
			mRow = value;
		}
	}

	public AFGridViewColumn Column
	{
		get
		{
			return mColumn;
		}
		set
		{
			mColumn = value;
		}
	}

	public int RowIndex
	{
		get
		{
			return mRowIndex;
		}
		set
		{
			mRowIndex = value;
		}
	}

	public int ColumnIndex
	{
		get
		{
			return mColumnIndex;
		}
		set
		{
			mColumnIndex = value;
		}
	}

	public int RowY
	{
		get
		{
			return mRowY;
		}
		set
		{
			mRowY = value;
		}
	}

	public int ColumnX
	{
		get
		{
			return mColumnX;
		}
		set
		{
			mColumnX = value;
		}
	}

	public AFHitTestInfoType Type
	{
		get
		{
			return mType;
		}
		set
		{
			mType = value;
		}
	}

	/// <summary>
	/// Becomes true the first time Bounds is assigned and is never reset. This separates a real
	/// empty rectangle from one that was never set.
	/// </summary>
	public bool ValidBounds => mbValidBounds;

	public Rectangle Bounds
	{
		get
		{
			return mBounds;
		}
		set
		{
			mBounds = value;
			mbValidBounds = true;
		}
	}

	/// <summary>
	/// Formats, with the current culture, the type, row index, column index, RowY and ColumnX, in
	/// that order, into a resource format string.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat(CultureInfo.CurrentCulture, NonTranslatable.LABEL_AFHitTestInfoString, Type.ToString(), RowIndex, ColumnIndex, RowY, ColumnX);
		return stringBuilder.ToString();
	}
}
