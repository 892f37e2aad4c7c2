/*
 * Declares the dual COM interface for a collection of symbols. Item is dispatch ID 0 and is also
 * marked as the default member, so indexer-style access reaches it. GetEnumerator uses dispatch ID
 * -4, and the custom marshaler wraps the native enumerator as a .NET IEnumerator for foreach.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;

namespace PBSymLib
{
    [ComImport]
    [Guid("5046A5D1-4DF6-11D4-BE0B-00C04F396A09")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IDualSymbols : IDualSymbols_v2_1
    {
        [DispId(131073)]
        IDualApplication Application { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(131074)]
        int Count { get; }
        [DispId(131075)]
        IDualDisplay Parent { [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Hidden from browsers; returns a plain IDispatch instead of the typed IDualSymbol that
        /// Add returns.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(1610809357)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object _xAdd([In] pbSYMBOLTYPE lType);

        /// <summary>
        /// Remove and Item take their argument as a VARIANT, so one call can carry any selector
        /// type the native collection accepts.
        /// </summary>
        [DispId(2)]
        bool Remove([In, MarshalAs(UnmanagedType.Struct)] object vArg);
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualSymbol Item([In, MarshalAs(UnmanagedType.Struct)] object vSelector);

        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// ProgID is optional; when a C# caller omits it, interop passes a missing-argument
        /// VARIANT.
        /// </summary>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualSymbol Add([In] pbSYMBOLTYPE lType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ProgID);
    }
}
