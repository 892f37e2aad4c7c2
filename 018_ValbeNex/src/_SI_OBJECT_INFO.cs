/*
 * Declares a 56-byte native-marked value type flagged UnsafeValueType, 8-byte aligned by its long
 * field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=56), NativeCppClass, MiscellaneousBits(65), UnsafeValueType, DebugInfoInPDB]
internal struct _SI_OBJECT_INFO
{
	private long alignment;
}
