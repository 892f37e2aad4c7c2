/*
 * Parameterless delegate with the signature of ETrend's MouseOver callback.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_MouseOverEventHandler();
}
