/*
 * Declares the newest COM view of a collection of entries. It repeats the members of
 * IDualEntries_v2_1 in the same order and adds two positional inserts. Calls go straight through
 * the COM vtable or by name through IDispatch. Because no member sets PreserveSig, a failed
 * HRESULT surfaces as an exception.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
	/// <summary>
	/// COM interop does not carry a base interface's slots into a derived imported interface, so
	/// every inherited member is repeated with new ahead of the additions. Reordering them would
	/// shift every later vtable slot.
	/// </summary>
	[ComImport, Guid("6E26AA0A-BFDE-11D4-823E-00C04F54000C"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IDualEntries : PBSymLib.IDualEntries_v2_1
	{
		[DispId(131073)]
		new IDualApplication Application { [DispId(131073), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(131074)]
		new int Count { [DispId(131074), MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(131075)]
		new IDualProcBook Parent { [DispId(131075), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		new object Add([In][MarshalAs(UnmanagedType.BStr)] string szLabel);

		[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
		new void Remove([In][MarshalAs(UnmanagedType.Struct)] object vArg);

		[DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IDualEntry Item([In][MarshalAs(UnmanagedType.Struct)] object vSelector);

		[DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new System.Collections.IEnumerator GetEnumerator();

		/// <summary>
		/// Placed after the redeclared members so its slot follows GetEnumerator. Like Add, it
		/// returns the new entry as a late-bound IDispatch object.
		/// </summary>
		[DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object InsertBefore([In][MarshalAs(UnmanagedType.Interface)] PBSymLib.IDualEntry pItemBefore, [In][MarshalAs(UnmanagedType.BStr)] string szLabel);

		[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object InsertAfter([In][MarshalAs(UnmanagedType.Interface)] PBSymLib.IDualEntry pItemAfter, [In][MarshalAs(UnmanagedType.BStr)] string szLabel);
	}
}
