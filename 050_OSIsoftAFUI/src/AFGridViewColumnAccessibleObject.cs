/*
 * Gives one grid column a WinForms AccessibleObject, holding a reference to the column passed to
 * its constructor.
 */
using System.Windows.Forms;
using NETGENERIC = System.Collections.Generic;

namespace OSIsoft.AF.UI
{
	internal class AFGridViewColumnAccessibleObject : AccessibleObject
	{
		private AFGridViewColumn mAFGridViewColumn;

		public AFGridViewColumnAccessibleObject(AFGridViewColumn afGridViewColumn)
		{
			this.mAFGridViewColumn = afGridViewColumn;
		}
	}
}
