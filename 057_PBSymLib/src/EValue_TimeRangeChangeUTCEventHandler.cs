using System.Runtime.InteropServices;

namespace PBSymLib
{
  /// <summary>
  /// Both times arrive as numbers, unlike TimeRangeChange, which passes strings.
  /// </summary>
  [ComVisible(false)]
  public delegate void EValue_TimeRangeChangeUTCEventHandler([In] double StartTime, [In] double EndTime);
}
