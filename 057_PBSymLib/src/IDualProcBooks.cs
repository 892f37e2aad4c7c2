/*
 * Wraps a COM collection of procedure books. Count, Add, Open and Item reach the COM object by
 * DispId, and GetEnumerator lets managed code walk the collection with foreach. Add and Open
 * return raw IDispatch objects that the caller must cast, while Item returns a typed
 * IDualProcBook.
 */
namespace PBSymLib
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DefaultMember("Item") together with DispId 0 on Item makes Item the default member, so
    /// late-bound callers can index the collection directly.
    /// </summary>
    [ComImport, Guid("3B810F72-F689-11CF-9E3D-00AA003DE8D7"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("Item")]
    public interface IDualProcBooks : IEnumerable
    {
        /// <summary>
        /// The properties use DispIds 0x10001 to 0x10003, which are separate from the method
        /// DispIds 0, 1, 2 and -4. Late-bound lookups depend on these exact values.
        /// </summary>
        [DispId(0x10001)]
        IDualApplication Application { [DispId(0x10001), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10002)]
        int Count { [DispId(0x10002), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x10003)]
        IDualApplication Parent { [DispId(0x10003), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.IDispatch)]
        object Add([In, Optional, MarshalAs(UnmanagedType.Struct)] object varTitle);
        [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        object Open([In, MarshalAs(UnmanagedType.BStr)] string szFileName, [In, Optional, MarshalAs(UnmanagedType.Struct)] object varOpenFlags);
        /// <summary>
        /// The selector is passed as a VARIANT, so the COM object decides which selector types it
        /// accepts.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)]
        IDualProcBook Item([In, MarshalAs(UnmanagedType.Struct)] object vSelector);
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. The custom marshaler turns the IEnumVARIANT that COM
        /// returns into an IEnumerator, and new hides IEnumerable.GetEnumerator so that this
        /// COM-backed version is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)] [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
