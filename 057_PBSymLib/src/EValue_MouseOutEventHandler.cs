/*
 * Parameterless delegate with the signature of EValue's MouseOut callback.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void EValue_MouseOutEventHandler();
}
