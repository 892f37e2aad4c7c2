/*
 * Names image slots 0 to 14 for tree nodes, with IMG_NONE (-1) for no image; the int values fit
 * ITvwNode.setImage's index.
 */
using System.Windows.Forms;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for MDBImages.
	/// </summary>
	public enum MDBNodeImages
	{
		IMG_NONE = -1,
		IMG_SERVER = 0,
		IMG_SERVERDISC = 1,
		IMG_MODULES = 2,
		IMG_MODULE = 3,
		IMG_PIUNIT = 4,
		IMG_HDSETS = 5,
		IMG_HDSET = 6,
		IMG_HEADINGS = 7,
		IMG_HEADING = 8,
		IMG_ALIASES = 9,
		IMG_ALIAS = 10,
		IMG_PROPERTIES = 11, 
		IMG_PROPERTY = 12,
		IMG_OVERLAY = 13,
		IMG_VALUES = 14
	}
}
