/*
 * Describes the earlier collection-of-entries COM interface that IDualEntries extends. Item is the
 * default member at DispId 0, so COM clients can index the collection directly, and GetEnumerator
 * at DispId -4 lets foreach walk it.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    [ComImport, Guid("3B810F6C-F689-11CF-9E3D-00AA003DE8D7"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualEntries_v2_1 : System.Collections.IEnumerable
    {
        [DispId(131073)]
        IDualApplication Application { [DispId(131073), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(131074)]
        int Count { [DispId(131074), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(131075)]
        IDualProcBook Parent { [DispId(131075), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Add([In][MarshalAs(UnmanagedType.BStr)] string szLabel);

        /// <summary>
        /// The argument is sent as a VARIANT, so any value the COM side accepts as a selector can
        /// be passed; Item takes its selector the same way.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In][MarshalAs(UnmanagedType.Struct)] object vArg);

        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualEntry Item([In][MarshalAs(UnmanagedType.Struct)] object vSelector);

        /// <summary>
        /// EnumeratorToEnumVariantMarshaler wraps the returned IEnumVARIANT in a .NET IEnumerator,
        /// which is the type the IEnumerable contract needs here.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
