/*
 * Declares a 24-byte native-marked value type with five nested explicit 24-byte types. Each wraps
 * a 24-byte sequential type, which in turn nests a 16-byte explicit type around a 16-byte
 * sequential one.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
internal struct tagVARIANT
{
	/// <summary>
	/// The long field sets 8-byte alignment. None of the nested types is a field, so the outer size
	/// stays at the 24 bytes that Size gives.
	/// </summary>
	private long alignment;

	/// <summary>
	/// Declares no fields, so its 24 bytes come only from Size. LayoutKind.Explicit takes effect
	/// only for fields that carry FieldOffset, and there are none here.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size=24), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
	internal struct VariantUnionA
	{
		[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
		internal struct VariantPayloadA
		{
			/// <summary>
			/// Holds only the alignment field; VariantUnionB below is a type declaration and takes
			/// no space in this payload's 24 bytes.
			/// </summary>
			private long alignment;

			/// <summary>
			/// Second nesting level: 16 bytes set by Size, with its own 16-byte sequential payload
			/// type declared inside.
			/// </summary>
			[StructLayout(LayoutKind.Explicit, Size=16), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
			internal struct VariantUnionB
			{
				[StructLayout(LayoutKind.Sequential, Size=16), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
				internal struct VariantPayloadB
				{
					/// <summary>
					/// The long field gives 8-byte alignment within the 16 bytes that Size sets.
					/// </summary>
					private long alignment;
				}
			}
		}
	}

	[StructLayout(LayoutKind.Explicit, Size=24), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
	internal struct VariantUnionC
	{
		[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
		internal struct VariantPayloadC
		{
			private long alignment;

			[StructLayout(LayoutKind.Explicit, Size=16), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
			internal struct VariantUnionD
			{
				[StructLayout(LayoutKind.Sequential, Size=16), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
				internal struct VariantPayloadD
				{
					private long alignment;
				}
			}
		}
	}

	[StructLayout(LayoutKind.Explicit, Size=24), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
	internal struct VariantUnionE
	{
		[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
		internal struct VariantPayloadE
		{
			private long alignment;

			[StructLayout(LayoutKind.Explicit, Size=16), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
			internal struct VariantUnionF
			{
				[StructLayout(LayoutKind.Sequential, Size=16), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
				internal struct VariantPayloadF
				{
					private long alignment;
				}
			}
		}
	}

	[StructLayout(LayoutKind.Explicit, Size=24), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
	internal struct VariantUnionG
	{
		[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
		internal struct VariantPayloadG
		{
			private long alignment;

			[StructLayout(LayoutKind.Explicit, Size=16), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
			internal struct VariantUnionH
			{
				[StructLayout(LayoutKind.Sequential, Size=16), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
				internal struct VariantPayloadH
				{
					private long alignment;
				}
			}
		}
	}

	[StructLayout(LayoutKind.Explicit, Size=24), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
	internal struct VariantUnionI
	{
		[StructLayout(LayoutKind.Sequential, Size=24), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
		internal struct VariantPayloadI
		{
			private long alignment;

			[StructLayout(LayoutKind.Explicit, Size=16), NativeCppClass, MiscellaneousBits(66), DebugInfoInPDB]
			internal struct VariantUnionJ
			{
				[StructLayout(LayoutKind.Sequential, Size=16), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB]
				internal struct VariantPayloadJ
				{
					private long alignment;
				}
			}
		}
	}
}
