/*
 * Parameterless delegate matching EValue's DataUpdate, unlike ETrend's, which takes ntrace.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
  [ComVisible(false)]
  public delegate void EValue_DataUpdateEventHandler();
}
