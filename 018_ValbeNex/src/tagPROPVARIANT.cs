/*
 * Declares a 24-byte native-marked value type with five nested 24-byte explicit-layout types, each
 * of which wraps one 24-byte sequential type.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct tagPROPVARIANT
{
	/// <summary>
	/// The long field gives 8-byte alignment. Nested type declarations are not fields, so they add
	/// nothing to this struct's 24 bytes.
	/// </summary>
	private long alignment;

	/// <summary>
	/// Declares no fields, so its 24 bytes come only from Size. The nested sequential type is a
	/// separate type and is not overlaid here.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size=24), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
	internal struct ExplicitUnionA
	{
		[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
		internal struct UnionPayloadA
		{
			private long alignment;
		}
	}

	/// <summary>
	/// Has the same shape as ExplicitUnionA; the B through E unions differ only in their names.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size=24), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
	internal struct ExplicitUnionB
	{
		[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
		internal struct UnionPayloadB
		{
			private long alignment;
		}
	}

	[StructLayout(LayoutKind.Explicit, Size=24), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
	internal struct ExplicitUnionC
	{
		[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
		internal struct UnionPayloadC
		{
			private long alignment;
		}
	}

	[StructLayout(LayoutKind.Explicit, Size=24), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
	internal struct ExplicitUnionD
	{
		[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
		internal struct UnionPayloadD
		{
			private long alignment;
		}
	}

	[StructLayout(LayoutKind.Explicit, Size=24), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
	internal struct ExplicitUnionE
	{
		[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
		internal struct UnionPayloadE
		{
			private long alignment;
		}
	}
}
