/*
 * Delegate with ETrend DropCursor's signature: in-out bCancel, nCursor, BSTR NewTime.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_DropCursorEventHandler([In] [Out] ref bool bCancel, [In] short nCursor, [In] [MarshalAs(UnmanagedType.BStr)] string NewTime);
}
