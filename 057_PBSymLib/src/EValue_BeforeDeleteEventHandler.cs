/*
 * Delegate with EValue BeforeDelete's signature; bCancelDefault passed by reference.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void EValue_BeforeDeleteEventHandler([In] [Out] ref bool bCancelDefault);
}
