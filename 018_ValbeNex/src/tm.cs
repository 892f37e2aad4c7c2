/*
 * Declares a 36-byte native-marked value type whose int field gives it 4-byte alignment.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=36), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct tm
{
	private int alignment;
}
