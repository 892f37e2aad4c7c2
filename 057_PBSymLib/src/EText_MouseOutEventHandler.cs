/*
 * Parameterless delegate with the signature of EText's MouseOut callback.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void EText_MouseOutEventHandler();
}
