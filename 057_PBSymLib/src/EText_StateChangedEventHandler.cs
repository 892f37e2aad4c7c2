/*
 * Delegate with EText StateChanged's signature; bCancelDefault passed by reference.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void EText_StateChangedEventHandler([In] [Out] ref bool bCancelDefault);
}
