using System.Runtime.InteropServices;

namespace PBSymLib
{
  /// <summary>
  /// Parameterless; matches MouseOver on EValue.
  /// </summary>
  [ComVisible(false)]
  public delegate void EValue_MouseOverEventHandler();
}
