/*
 * Declares an 8-byte native-marked value type whose short field gives it 2-byte alignment.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct _ACL
{
	private short alignment;
}
