/*
 * Declares the COM dual interface for a list of unit batches, so .NET code calls the native
 * implementation through runtime interop and not through managed code. Each member is an
 * InternalCall bound by its DispId. The list can be walked with foreach, changed with Insert,
 * Remove and Merge, and exported as a record set.
 */
namespace PISDK
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    using System.Runtime.CompilerServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("88627E08-B1BD-11D3-BA4B-00C04F428C95")]
    public interface _PIUnitBatchList : IEnumerable
    {
        /// <summary>
        /// The custom marshaler turns the COM enumerator returned for DispId -4 into a .NET
        /// IEnumerator, which is what lets foreach work on this interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 1), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Insert([In, MarshalAs(UnmanagedType.Interface)] PIUnitBatch pUnitBatch);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object varUnitBatch);
        /// <summary>
        /// Read as a property (SpecialName); maxRecords is 0 when the caller omits it, and the
        /// result comes back as a bare IUnknown that the caller must cast.
        /// </summary>
        [DispId(4), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object get_RecordSet([In] int maxRecords = 0);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void Merge([In, MarshalAs(UnmanagedType.Interface)] PIUnitBatchList pList);
    }
}
