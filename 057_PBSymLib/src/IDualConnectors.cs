/*
 * Gives .NET code a typed view of a native collection of connectors, read by Item lookup, by
 * foreach, or narrowed to inflow or outflow subsets. Every member forwards to the COM object.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
	[Guid("0FCB15B0-381B-4B41-910B-4AE87966CB20")]
	[DefaultMember("Item")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IDualConnectors : IEnumerable
	{
		[DispId(65537)]
		IDualApplication Application { [return: MarshalAs(UnmanagedType.Interface)] [DispId(65537)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(65538)]
		int Count { [DispId(65538)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(65539)]
		object Parent { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65539)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

		[DispId(65540)]
		int Inflows { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65540)] get; }

		[DispId(65541)]
		int Outflows { [DispId(65541)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

		/// <summary>
		/// The inflow and outflow subsets come back as this same collection type, so they support
		/// Count, Item and foreach in the same way.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(1)]
		IDualConnectors GetInflowConnectors();

		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		IDualConnectors GetOutflowConnectors();

		/// <summary>
		/// Dispatch id 0 makes Item the default member for late-bound callers. The selector is
		/// passed as a VARIANT, so its accepted types are decided natively.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		Connector Item([In] [MarshalAs(UnmanagedType.Struct)] object vSelector);

		/// <summary>
		/// Dispatch id -4 marks the enumerator, and the custom marshaler wraps the native
		/// IEnumVARIANT as an IEnumerator, which is what lets foreach walk the collection.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new IEnumerator GetEnumerator();
	}
}
