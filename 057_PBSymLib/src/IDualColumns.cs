/*
 * Extends the column-name collection with Add, Remove and RemoveAll, keeping every base member at
 * its original slot.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PBSymLib {
	[ComImport]
	[Guid("9D7C7569-7B81-422E-BB3E-D1C0994012A4")]
	[DefaultMember("Item")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
	public interface IDualColumns : IDualColumns_v2_3 {
		/// <summary>
		/// Base members are redeclared with new, in the same order as the base. A ComImport
		/// interface does not inherit its base's vtable slots, so omitting them would shift Add,
		/// Remove and RemoveAll.
		/// </summary>
		[DispId(1)]
		new IDualApplication Application {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		[DispId(2)]
		new int Count {
		    get;
		}

		[DispId(3)]
		new object Parent {
		    [return: MarshalAs(UnmanagedType.IDispatch)] get;
		}

		[DispId(0)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string Item([MarshalAs(UnmanagedType.Struct), In] object vSelector);

		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		[DispId(4)]
		void Add([In] [MarshalAs(UnmanagedType.BStr)] string column);

		/// <summary>
		/// Remove takes the same VARIANT-style selector as Item.
		/// </summary>
		[DispId(5)]
		void Remove([MarshalAs(UnmanagedType.Struct), In] object vArg);

		[DispId(6)]
		void RemoveAll();
	}
}
