/*
 * Delegate with ETrend BeforeDelete's signature; bCancelDefault passed by reference.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_BeforeDeleteEventHandler([In] [Out] ref bool bCancelDefault);
}
