/*
 * Declares the COM collection of symbols held by one layer, with Parent pointing back to that
 * layer. Add, Remove and Item take their argument as a VARIANT-marshalled object, so the COM side
 * decides which value kinds it accepts. Because it implements IEnumerable, .NET code can iterate
 * it with foreach.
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
    [ComImport, DefaultMember("Item"), Guid("AB96CB9D-C859-4E42-98CD-C09B0EF42108"), TypeLibType(((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual) | TypeLibTypeFlags.FDispatchable))]
    public interface IDualLayerSymbols : IEnumerable
    {
        [DispId(65537)]
        IDualApplication Application { [DispId(65537), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        
        [DispId(65538)]
        int Count { [DispId(65538), MethodImpl(MethodImplOptions.InternalCall)] get; }
        
        [DispId(65539)]
        IDualLayer Parent { [DispId(65539), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void Add([In, MarshalAs(UnmanagedType.Struct)] object vArg);
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object vArg);
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDualSymbol Item([In, MarshalAs(UnmanagedType.Struct)] object vSelector);
        /// <summary>
        /// DispId -4 is the standard new-enumerator id. The custom marshaler wraps the IEnumVARIANT
        /// that COM returns as an IEnumerator.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
    }
}
