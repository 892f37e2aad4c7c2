/*
 * Declares a 4-byte native-marked value type; its single int field fills the whole size.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct HINSTANCE__
{
	private int alignment;
}
