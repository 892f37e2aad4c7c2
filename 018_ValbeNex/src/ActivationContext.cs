/*
 * Declares a 24-byte native-marked value type whose long field gives it 8-byte alignment.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
internal struct ActivationContext
{
	private long alignment;
}
