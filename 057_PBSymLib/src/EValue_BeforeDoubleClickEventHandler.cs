/*
 * Delegate with EValue BeforeDoubleClick's signature: ref cancel flag, lvarX, lvarY.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void EValue_BeforeDoubleClickEventHandler([In] [Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
}
