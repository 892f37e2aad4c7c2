using System.Windows.Forms;

using PISDK;
using PISDKDlg;
using PITimeServer;

namespace OSIsoft.PISDK.Controls
{
	///   <summary>
	///   MDB Tree Control Item Menu Actions Enumeration.
	///   </summary>
	internal enum MDBModifyTypes
	{
		/// <summary>
		/// Actions passed to invokeDBModify, deleteMe, copyTo and moduleEdit. The values are
		/// explicit, so inserting a member does not renumber the others.
		/// </summary>
		MDBACT_NEW				= 0,
		MDBACT_EDIT				= 1,
		MDBACT_DEL				= 2,
		MDBACT_DEL_MODVAL		= 3,
		MDBACT_DEL_LINK			= 4,
		MDBACT_CUT				= 5,
		MDBACT_COPY				= 6,
		MDBACT_PASTE_VALUES_TREE= 7,
		MDBACT_PASTE_VALUES		= 8,
		MDBACT_PASTE_ALL		= 9,
		MDBACT_PASTE			= 10,
		MDBACT_MOVE				= 11,
		MDBACT_LINK				= 12,
		MDBACT_RENAME			= 13,
		MDBACT_DUBLICATE		= 14
	}

	///   <summary>
	///   MDB Tree Control Display Styles.
	///   </summary>
	public enum MDBStyles
	{
		/// <summary>
		/// Public display styles. The values are explicit, so adding a style leaves the existing
		/// numbers unchanged.
		/// </summary>
		MDBSTYLE_DEFAULT		= 0,
		MDBSTYLE_TAGS			= 1,
		MDBSTYLE_PIUNITS		= 2,
		MDBSTYLE_ADMIN			= 3,
		MDBSTYLE_CUSTOM			= 4
	}

}
