/*
 * Declares the COM collection of layers belonging to the display object returned by Parent. Add
 * takes a layer name plus an optional selector and returns the IDualLayer. Item looks a layer up
 * by a VARIANT selector, and Move takes source and optional destination selectors. AddSymbol,
 * RemoveSymbol and ContainingSymbol take a symbol argument at collection level, and
 * ContainingSymbol returns another IDualLayers. As with the symbols collection, Item is the
 * default member and a DispId -4 enumerator lets foreach work from .NET.
 */
namespace PBSymLib
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [ComImport, Guid("B9D88E8A-096B-4A1A-8EC4-73E830AF3E97"), TypeLibType(((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual) | TypeLibTypeFlags.FDispatchable)), DefaultMember("Item")]
    public interface IDualLayers : IEnumerable
    {
        /// <summary>
        /// The collection-level properties use ids 65537 to 65539, separate from the method ids
        /// that start at 1. Late-bound callers invoking by id must use these exact values.
        /// </summary>
        [DispId(65537)]
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(65537)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        
        [DispId(65538)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(65538)] get; }
        
        [DispId(65539)]
        IDualDisplay Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(65539)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Selector carries OptionalAttribute, so a C# caller may omit it. The compiler then passes
        /// Type.Missing, which COM receives as a VT_ERROR VARIANT holding DISP_E_PARAMNOTFOUND.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        IDualLayer Add([In, MarshalAs(UnmanagedType.BStr)] string szLayerName, [Optional, In, MarshalAs(UnmanagedType.Struct)] object Selector);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object vArg);
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void AddSymbol([In, MarshalAs(UnmanagedType.Struct)] object vSymbol);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void RemoveSymbol([In, MarshalAs(UnmanagedType.Struct)] object vArg);
        /// <summary>
        /// BeforeDestinationSelector can be omitted in the same way as Selector on Add.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void Move([In, MarshalAs(UnmanagedType.Struct)] object SourceSelector, [Optional, In, MarshalAs(UnmanagedType.Struct)] object BeforeDestinationSelector);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualLayers ContainingSymbol([In, MarshalAs(UnmanagedType.Struct)] object Symbol);
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Configure();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualLayer Item([In, MarshalAs(UnmanagedType.Struct)] object vSelector);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
    }
}
