/*
 * Delegate with ETrend DropCursorUTC's signature; NewTime is a double, not string.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_DropCursorUTCEventHandler([In] [Out] ref bool bCancel, [In] short nCursor, [In] double NewTime);
}
