/*
 * Declares a public 32-byte native-marked value type that ACLUIAccessProperties.mpPrivateAccess
 * points to.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=32), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
public struct _SI_ACCESS
{
	private long alignment;
}
