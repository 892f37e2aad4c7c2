/*
 * Declares a 52-byte native-marked value type, 4-byte aligned by its int field and not flagged
 * UnsafeValueType.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=52), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct SizedBlock52B
{
	private int alignment;
}
