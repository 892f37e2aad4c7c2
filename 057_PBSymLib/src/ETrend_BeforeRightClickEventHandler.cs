/*
 * Delegate with ETrend BeforeRightClick's signature: ref cancel flag, lvarX, lvarY.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_BeforeRightClickEventHandler([In] [Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
}
