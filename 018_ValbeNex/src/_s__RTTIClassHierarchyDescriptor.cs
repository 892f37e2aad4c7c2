/*
 * Declares a 20-byte native-marked value type whose single int field gives it 4-byte alignment.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=20), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct _s__RTTIClassHierarchyDescriptor
{
	private int alignment;
}
