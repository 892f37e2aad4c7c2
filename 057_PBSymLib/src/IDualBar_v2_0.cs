/*
 * Declares the earliest bar interface, extending IDualSymbol_v2_0 with six members: a capability
 * query, tag name get and set, name and time-range setters, and a hidden value read. IDualBar_v2_1
 * and IDualBar restate these six with unchanged DispIds, so their order here fixes the layout
 * those interfaces repeat.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("3B810F78-F689-11CF-9E3D-00AA003DE8D7")]
    public interface IDualBar_v2_0 : IDualSymbol_v2_0
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden in the type library; date and status go in by value and the result comes back as
        /// a VARIANT.
        /// </summary>
        [DispId(0x10011), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(0x10013), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpcstrTagName);
    }
}
