/*
 * Delegate with ETrend TimeRangeChangeUTC's signature: start and end times as doubles.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_TimeRangeChangeUTCEventHandler([In] double StartTime, [In] double EndTime);
}
