/*
 * Opaque value types that give managed code blocks of fixed native size. The Size in StructLayout
 * sets each type's total size, while the single private field only fixes alignment, so none of the
 * contents can be read from managed code. Changing a Size shifts the layout of anything that
 * embeds the type or does pointer arithmetic over it.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
[StructLayout(LayoutKind.Sequential, Size = 88)]
[NativeCppClass]
internal struct PIQuickLock
{
	private long _value;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct PIcriticalsection
{
	private long _value;
}
[StructLayout(LayoutKind.Sequential, Size = 384)]
[UnsafeValueType]
[NativeCppClass]
internal struct PIrpcarglist
{
	private long _value;
}
[StructLayout(LayoutKind.Sequential, Size = 1976)]
[NativeCppClass]
[UnsafeValueType]
internal struct PIsessionmgr
{
	private long _value;
}
[StructLayout(LayoutKind.Sequential, Size = 312)]
[NativeCppClass]
internal partial struct PIstream
{
	private long _value;
}
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
internal struct PIthreadsafeobject
{
	private long _value;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct _EVENT_DESCRIPTOR
{
	private long _value;
}
/// <summary>
/// This one holds an int rather than a long, so its alignment is 4 bytes, which fits a Size of 36
/// that is not a multiple of 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
	private int _value;
}
namespace OSIsoft.PI.Native
{
	[StructLayout(LayoutKind.Sequential, Size = 72)]
	[NativeCppClass]
	internal struct BufferManager
	{
		private long _value;
	}
}
