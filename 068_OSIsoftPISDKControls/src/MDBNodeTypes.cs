/*
 * Kinds of module database nodes, returned by ITvwNode.getNodeType; N_NONE (-1) and N_EMPTY (0)
 * sit below the real kinds.
 */
using System.Windows.Forms;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for MDBNodeTypes.
	/// </summary>
	public enum MDBNodeTypes
	{
		N_NONE					= -1,
		N_EMPTY					= 0,
		N_DATABASE				= 1,
		N_HEADINGSETS			= 2,
		N_HEADINGSET			= 3,
		N_HEADINGS				= 4,
		N_HEADING				= 5,
		N_MODULES				= 6,
		N_MODULE				= 7,
		N_PIUNIT				= 8,
		N_MODDATA				= 9,
		N_ALIASES				= 10,
		N_ALIAS					= 11,
		N_PROPERTIES			= 12,
		N_PROPERTY				= 13
	}
}
