/*
 * Declares a 31-byte native-marked value type flagged UnsafeValueType, 8-byte aligned by its long
 * field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=31), NativeCppClass, MiscellaneousBits(65), UnsafeValueType, DebugInfoInPDB]
internal struct SizedBlock31
{
	private long alignment;
}
