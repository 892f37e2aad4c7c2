/*
 * Declares an 8-byte native-marked value type whose long field fills the whole size.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct IUnknown
{
	private long alignment;
}
