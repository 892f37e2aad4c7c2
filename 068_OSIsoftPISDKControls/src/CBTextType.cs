using System.Windows.Forms;
using PISDKDlg;

namespace OSIsoft.PISDK.Controls
{
	//	Text Types to collect from the Tree
	//
	public enum CBTextType
	{
		/// <summary>
		/// The values are implicit from zero in declaration order, so reordering changes their
		/// numbers.
		/// </summary>
		CBTEXT_NAMES,
		CBTEXT_PATHS,
		CBTEXT_PERSISTENCE
	}
}
