/*
 * Delegate with EText Click's signature, taking lvarX and lvarY integers.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void EText_ClickEventHandler([In] int lvarX, [In] int lvarY);
}
