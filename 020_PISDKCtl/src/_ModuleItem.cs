/*
 * Declares the COM interface of a module item, which exposes a key count and a key lookup by
 * index.
 */
namespace PISDKCtl
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;

	[ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("BB8C2915-0B0A-4085-9F9F-3B42701673B5")]
	public interface _ModuleItem
	{
		/// <summary>
		/// Both the count and the index are 16-bit shorts, so the count tops out at 32767. idx is
		/// passed by ref and must be a variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809358)]
		short getKeyCount();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809359)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string getKey([In, Out] ref short idx);
	}
}
