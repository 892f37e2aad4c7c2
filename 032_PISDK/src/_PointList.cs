/*
 * Declares the COM dual interface for an enumerable list of points, with each call dispatched by
 * DispId to the native object. Points can be added one at a time or merged in from another list,
 * and GetPoints returns a further list selected by a where-clause string sent as a BSTR.
 */
namespace PISDK
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    using System.Runtime.CompilerServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("EF9DDE15-265F-11D2-80F4-00A0240B7FDC")]
    public interface _PointList : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] PIPoint PointToAdd);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PointList GetPoints([MarshalAs(UnmanagedType.BStr), In] string WhereClause);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void Merge([In, MarshalAs(UnmanagedType.Interface)] PointList ListToMerge);
        /// <summary>
        /// DispId -4 marks the enumerator, and the marshaler adapts it for foreach.
        /// </summary>
        [TypeLibFunc((short) 1), DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }
}
