/*
 * Declares a 16-byte native-marked value type flagged UnsafeValueType, 4-byte aligned by its int
 * field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=16), NativeCppClass, MiscellaneousBits(65), UnsafeValueType, DebugInfoInPDB]
internal struct _GUID
{
	private int alignment;
}
