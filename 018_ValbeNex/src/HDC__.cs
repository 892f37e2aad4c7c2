/*
 * Declares a 4-byte native-marked value type whose int field fills all of it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct HDC__
{
	private int alignment;
}
