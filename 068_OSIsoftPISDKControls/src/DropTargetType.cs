/*
 * The result type of ITvwNode.isValidDropTarget, ranked from Invalid (-1) to Valid (5).
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

using PISDK;
using PISDKDlg;

namespace OSIsoft.PISDK.Controls
{
	internal enum DropTargetType
	{
		Invalid			= -1,
		BadType			= 0,
		Parent			= 1,
		MySelf			= 2,
		Child			= 3,
		GrandChild		= 4,
		Valid			= 5
	}
}
