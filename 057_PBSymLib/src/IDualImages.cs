/*
 * Declares a COM collection of PBImage objects that can be added to, cleared, removed from,
 * indexed through the default Item member and enumerated. Unlike the entries collection, it has no
 * versioned base interface.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
	[ComImport, DefaultMember("Item"), Guid("6A8B2F21-B4C5-11D4-812F-00C04F556C75"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IDualImages : System.Collections.IEnumerable
	{
		/// <summary>
		/// All four arguments are optional VARIANTs, so callers pass only the ones they need. The
		/// new image comes back as a typed PBImage interface rather than an IDispatch object.
		/// </summary>
		[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		PBImage Add([In][MarshalAs(UnmanagedType.Struct), Optional] object Index, [In][MarshalAs(UnmanagedType.Struct), Optional] object Key, [In][MarshalAs(UnmanagedType.Struct), Optional] object Picture, [In][MarshalAs(UnmanagedType.Struct), Optional] object Linked);

		[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
		void Clear();

		[DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
		void Remove([In][MarshalAs(UnmanagedType.Struct)] object Selector);

		[DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		PBImage Item([In][MarshalAs(UnmanagedType.Struct)] object Selector);

		[DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new System.Collections.IEnumerator GetEnumerator();
	}
}
