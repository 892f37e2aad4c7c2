/*
 * Delegate with ETrend CursorRemoved's signature: in-out bCancel, short nCursor.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_CursorRemovedEventHandler([In] [Out] ref bool bCancel, [In] short nCursor);
}
