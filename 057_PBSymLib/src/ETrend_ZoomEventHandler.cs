/*
 * Parameterless delegate with the signature of ETrend's Zoom callback.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_ZoomEventHandler();
}
