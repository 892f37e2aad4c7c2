/*
 * Declares a 24-byte native-marked value type whose long field gives it 8-byte alignment.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct _SI_INHERIT_TYPE
{
	private long alignment;
}
