/*
 * Declares a 52-byte native-marked value type flagged UnsafeValueType, 8-byte aligned by its long
 * field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=52), NativeCppClass, MiscellaneousBits(65), UnsafeValueType, DebugInfoInPDB]
internal struct SizedBlock52
{
	private long alignment;
}
