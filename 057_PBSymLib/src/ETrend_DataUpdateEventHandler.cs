/*
 * Delegate with ETrend DataUpdate's signature, taking a 16-bit short ntrace.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_DataUpdateEventHandler([In] short ntrace);
}
