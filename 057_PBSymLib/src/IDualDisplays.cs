/*
 * Declares the COM collection of displays: it can be enumerated with foreach, Add, Open and Item
 * create or return IDualDisplay objects, and it reports Count, Application and Parent. The runtime
 * forwards each call to the COM object, and the declaration order fixes the vtable slots.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// DefaultMember("Item"), together with DispId 0 on Item, makes Item the collection's default
    /// member for late-bound callers.
    /// </summary>
    [ComImport]
    [Guid("3B810F6A-F689-11CF-9E3D-00AA003DE8D7")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IDualDisplays : System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM enumerator ID. The custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, and the new modifier hides IEnumerable.GetEnumerator so
        /// that foreach binds to this COM-backed version.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualDisplay Add([In, MarshalAs(UnmanagedType.Struct)] object varTitle);
        /// <summary>
        /// varOpenFlags is a VARIANT that is not Optional, so C# callers must pass a value even
        /// when no flags are wanted.
        /// </summary>
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        IDualDisplay Open([In, MarshalAs(UnmanagedType.BStr)] string szFileName, [In, MarshalAs(UnmanagedType.Struct)] object varOpenFlags);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0)]
        IDualDisplay Item([In, MarshalAs(UnmanagedType.Struct)] object vSelector);

        [DispId(0x10001)]
        IDualApplication Application
        {
            [DispId(0x10001)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
        /// <summary>
        /// Count, Application and Parent use DispIds 0x10001 to 0x10003, kept apart from the method
        /// IDs 0 to 2, and Count has only a getter.
        /// </summary>
        [DispId(0x10002)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0x10002)]
            get;
        }
        [DispId(0x10003)]
        object Parent
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0x10003)]
            get;
        }
    }
}
