/*
 * Parameterless delegate with the signature of ETrend's MouseOut callback.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_MouseOutEventHandler();
}
