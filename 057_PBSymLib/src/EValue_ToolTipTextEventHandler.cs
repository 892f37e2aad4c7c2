/*
 * Handler may replace the tool tip text, passed both ways.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void EValue_ToolTipTextEventHandler([In] [Out] [MarshalAs(UnmanagedType.BStr)] ref string ToolTip);
}
