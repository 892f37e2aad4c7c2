using System.Runtime.InteropServices;

namespace PBSymLib
{
  /// <summary>
  /// Setting bCancelDefault to true vetoes the state change.
  /// </summary>
  [ComVisible(false)]
  public delegate void EValue_StateChangedEventHandler([In] [Out] ref bool bCancelDefault);
}
