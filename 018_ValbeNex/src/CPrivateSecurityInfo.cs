/*
 * Declares two public native-marked value types: one of 128 bytes, 8-byte aligned by a long, and
 * one of 16 bytes, 4-byte aligned by an int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=128), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
public struct CPrivateSecurityInfo
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size=16), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
public struct _GENERIC_MAPPING
{
	private int alignment;
}
