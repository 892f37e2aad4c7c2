/*
 * Two small helpers for grid cells. QualityString turns an AF value's status into a display label
 * and a sort order. RestoreCell records a cell's row index, column index and tag.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI;

internal class QualityString : IComparable
{
	protected bool mSystemState;

	protected string mString;

	protected AFValueStatus mbStatus = AFValueStatus.Good;

	public AFValueStatus State
	{
		get
		{
			return mbStatus;
		}
		set
		{
			mbStatus = value;
		}
	}

	/// <summary>
	/// A null value counts as Bad. When the quality bits are zero, the value's text is kept for
	/// sorting, and an enumeration value is flagged as a system state.
	/// </summary>
	public QualityString(AFValue afvalue)
	{
		if (afvalue == null)
		{
			mbStatus = AFValueStatus.Bad;
			return;
		}
		mbStatus = afvalue.Status;
		if ((mbStatus & AFValueStatus.QualityMask) == 0)
		{
			if (afvalue.Value is AFEnumerationValue)
			{
				mSystemState = true;
			}
			if (afvalue.Value != null)
			{
				mString = afvalue.Value.ToString();
			}
		}
	}

	public QualityString(AFValueStatus status)
	{
		mbStatus = status;
	}

	public int CompareTo(object obj)
	{
		if (obj is QualityString qualityString)
		{
			// Compares the argument against this instance, in reverse order: status first, then
			// the system-state flag, then text. The text step is skipped when the other instance
			// has no text. A non-QualityString argument always compares equal.
			int comparison = qualityString.mbStatus.CompareTo(mbStatus);
			if (comparison == 0)
			{
				comparison = qualityString.mSystemState.CompareTo(mSystemState);
			}
			if (comparison == 0 && qualityString.mString != null)
			{
				comparison = qualityString.mString.CompareTo(mString);
			}
			return comparison;
		}
		return 0;
	}

	/// <summary>
	/// The order of checks decides the label. Zero quality bits give system-state or bad, whatever
	/// other flags are set. Next come questionable, then good-and-substituted, then annotated, and
	/// anything left is good.
	/// </summary>
	public override string ToString()
	{
		if ((mbStatus & AFValueStatus.QualityMask) == 0)
		{
			if (mSystemState)
			{
				return Resources.MSG_SystemStateQuality;
			}
			return Resources.MSG_BadQuality;
		}
		if ((mbStatus & AFValueStatus.QualityMask) == AFValueStatus.Questionable)
		{
			return Resources.MSG_QuestionableQuality;
		}
		if ((mbStatus & AFValueStatus.QualityMask) == AFValueStatus.Good && (mbStatus & AFValueStatus.Substituted) == AFValueStatus.Substituted)
		{
			return Resources.MSG_SubstitutedQuality;
		}
		if ((mbStatus & AFValueStatus.Annotated) == AFValueStatus.Annotated)
		{
			return Resources.MSG_AnnotatedQuality;
		}
		return Resources.MSG_GoodQuality;
	}
}
internal class RestoreCell
{
	protected object mTag;

	/// <summary>
	/// -1 marks a position that was never set, which is what remains when the constructor gets a
	/// null cell.
	/// </summary>
	protected int mRowIndex = -1;

	protected int mColumnIndex = -1;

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

	public object Tag
	{
		get
		{
			return mTag;
		}
		set
		{
			mTag = value;
		}
	}

	public RestoreCell(AFGridViewCell cell)
	{
		if (cell != null)
		{
			RowIndex = cell.RowIndex;
			ColumnIndex = cell.ColumnIndex;
			Tag = cell.Tag;
		}
	}

	/// <summary>
	/// Arguments are column then row, the opposite of the property order.
	/// </summary>
	public RestoreCell(int columnIndex, int rowIndex)
	{
		RowIndex = rowIndex;
		ColumnIndex = columnIndex;
	}
}
