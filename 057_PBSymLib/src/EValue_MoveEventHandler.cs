using System.Runtime.InteropServices;

namespace PBSymLib
{
  /// <summary>
  /// Parameterless; matches Move on EValue.
  /// </summary>
  [ComVisible(false)]
  public delegate void EValue_MoveEventHandler();
}
