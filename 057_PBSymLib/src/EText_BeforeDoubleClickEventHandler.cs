/*
 * Delegate with EText BeforeDoubleClick's signature; handlers set bCancelDefault by reference.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void EText_BeforeDoubleClickEventHandler([In] [Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
}
