/*
 * Text box whose inherited drop-down button is shown from construction; helpers build a context
 * menu from a list and attach it to that button.
 */
using System.Collections;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Summary description for AFTextBoxWithDropDown.
    /// </summary>
    public class AFTextBoxWithDropDown : AFTextBoxCtrl
	{
        public AFTextBoxWithDropDown() : base()
        {
			DropDownButton.Visible = true;
		}


		internal AFContextMenuStrip CreateContextMenuStrip(IList list, bool includeChecks)
		{
			AFContextMenuStrip contextMenuDropDown = AFMenuDropDown.CreateContextMenuStrip("mContextMenuDropDown", list, includeChecks, this);
			return contextMenuDropDown;
		}

		internal void SetContextMenu(AFContextMenuStrip contextMenuDropDown)
		{
			// Returns quietly when either the menu or the button is null, leaving any existing
			// menu attached.
			if (contextMenuDropDown == null || DropDownButton == null)
				return;

			DropDownButton.DropDownContextMenuStrip = contextMenuDropDown;
		}
	}
}
