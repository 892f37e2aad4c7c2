/*
 * Describes a read-only COM collection of column names, with a count, an owner, indexed lookup
 * returning a BSTR, and enumeration.
 */
using System.Runtime.InteropServices;
using System.Reflection;
using System;
using System.Collections;

namespace PBSymLib {
	[ComImport]
	[Guid("FB81437A-5C2B-41AE-A5F3-135DCC358E1B")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
	[DefaultMember("Item")]
	public interface IDualColumns_v2_3 : IEnumerable {
		[DispId(1)]
		IDualApplication Application {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		[DispId(2)]
		int Count {
		    get;
		}

		[DispId(3)]
		object Parent {
		    [return: MarshalAs(UnmanagedType.IDispatch)] get;
		}

		/// <summary>
		/// DispId 0 together with DefaultMember makes Item the default member, so a call on the
		/// collection itself resolves here.
		/// </summary>
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string Item([MarshalAs(UnmanagedType.Struct), In] object vSelector);

		/// <summary>
		/// DispId -4 is the standard enumerator id. The custom marshaler wraps the returned
		/// IEnumVARIANT as an IEnumerator so foreach works.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();
	}
}
