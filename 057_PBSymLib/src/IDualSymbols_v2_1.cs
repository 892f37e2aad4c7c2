/*
 * Declares the COM-imported dual interface for a collection of symbols. Managed code uses it to
 * read the owning application, the parent display and the count, to add or remove symbols, to look
 * one up, and to iterate with foreach. Each member is an interop stub: the runtime marshals the
 * arguments, calls the COM object and converts the result back.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PBSymLib
{
    /// <summary>
    /// The Guid must match the COM interface identifier. DefaultMember pairs with DispId 0 on Item,
    /// so late-bound callers can index the collection without naming Item.
    /// </summary>
    [ComImport, Guid("3B810F76-F689-11CF-9E3D-00AA003DE8D7"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("Item")]
    public interface IDualSymbols_v2_1 : System.Collections.IEnumerable
    {
        [DispId(131073)]
        IDualApplication Application
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(131073)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(131074)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(131074)]
            get;
        }

        [DispId(131075)]
        IDualDisplay Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(131075)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Hidden from type-library browsers. The symbol type enum is passed by value, and the new
        /// symbol comes back as a late-bound IDispatch object that the caller must cast.
        /// </summary>
        [DispId(1610809357), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object _xAdd([In] pbSYMBOLTYPE lType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        bool Remove([In,MarshalAs(UnmanagedType.Struct)] object vArg);

        /// <summary>
        /// The selector travels as a VARIANT, as does Remove's argument, so any value the server
        /// accepts can be passed.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualSymbol Item([In,MarshalAs(UnmanagedType.Struct)] object vSelector);
        /// <summary>
        /// DispId -4 is the standard COM enumeration member. The custom marshaler wraps the
        /// returned IEnumVARIANT as an IEnumerator, which is what lets foreach walk the collection.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
    }
}
