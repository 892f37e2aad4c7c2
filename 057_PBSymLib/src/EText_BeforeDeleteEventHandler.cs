/*
 * Delegate matching EText's BeforeDelete callback; bCancelDefault goes back to the caller.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void EText_BeforeDeleteEventHandler([In] [Out] ref bool bCancelDefault);
}
