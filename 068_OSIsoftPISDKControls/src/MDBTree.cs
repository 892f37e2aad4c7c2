/*
 * Declares the delegate types for the tree control's events: errors, refresh, drag start and end,
 * node selection, check changes, expansion, and menu or menu item selection.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

using PISDK;
using PISDKDlg;

namespace OSIsoft.PISDK.Controls
{
	#region Event Handlers
	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
	public delegate void RefreshEventHandler(object sender, MDBBaseEventArgs e);
	public delegate void DragStartEventHandler(object sender, MDBBaseEventArgs e);
	public delegate void DragEndEventHandler(object sender, MDBBaseEventArgs e);
	/// <summary>
	/// Most handlers share MDBBaseEventArgs. Node selection, menu, menu item and error events carry
	/// their own argument types.
	/// </summary>
	public delegate void NodeSelectedEventHandler(object sender, NodeSelectedEventArgs e);
	public delegate void NodeCheckedChangedEventHandler(object sender, MDBBaseEventArgs e);
	public delegate void NodeExpandingEventHandler(object sender, MDBBaseEventArgs e);
	public delegate void MenuSelectedEventHandler(object sender, MenuSelectedEventArgs e);
	public delegate void MenuItemSelectedEventHandler(object sender, MenuItemSelectedEventArgs e);
	#endregion
}
