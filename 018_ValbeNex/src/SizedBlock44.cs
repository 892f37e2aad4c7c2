/*
 * Declares a 44-byte native-marked value type whose int field gives it 4-byte alignment.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=44), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct SizedBlock44
{
	private int alignment;
}
