/*
 * Declares a 16-byte native-marked value type whose long field gives it 8-byte alignment.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=16), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct _EXCEPTION_POINTERS
{
	private long alignment;
}
