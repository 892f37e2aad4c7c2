/*
 * Holds a data column's old and new names as a pair. The constructor stores both exactly as given,
 * so null or empty names are kept unchanged.
 */
using System.Windows.Automation;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI;

internal class DataColumnRename
{
	protected string mOldName;

	protected string mNewName;

	public string OldName
	{
		get
		{
			return mOldName;
		}
		set
		{
			mOldName = value;
		}
	}

	public string NewName
	{
		get
		{
			return mNewName;
		}
		set
		{
			mNewName = value;
		}
	}

	public DataColumnRename(string oldName, string newName)
	{
		OldName = oldName;
		NewName = newName;
	}
}
