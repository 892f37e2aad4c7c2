/*
 * Delegate with ETrend TimeRangeChange's signature: start and end times as BSTR strings.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void ETrend_TimeRangeChangeEventHandler([In] [MarshalAs(UnmanagedType.BStr)] string StartTime, [In] [MarshalAs(UnmanagedType.BStr)] string EndTime);
}
