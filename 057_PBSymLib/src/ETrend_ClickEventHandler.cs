/*
 * Delegate with ETrend Click's signature, taking lvarX and lvarY integers.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_ClickEventHandler([In] int lvarX, [In] int lvarY);
}
