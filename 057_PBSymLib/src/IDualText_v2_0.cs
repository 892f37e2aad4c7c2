/*
 * Declares the earliest text-symbol COM interface in this group, extending IDualSymbol_v2_0 with a
 * capability query, tag-name lookup, value retrieval, renaming and time-range setting. Later text
 * interfaces repeat these members with the same DispIds.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PBSymLib
{
    [ComImport, Guid("3B810F82-F689-11CF-9E3D-00AA003DE8D7"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualText_v2_0 : IDualSymbol_v2_0
    {
        [DispId(65551), MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [DispId(65552), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Date and status are marshaled in only, as VARIANTs, so nothing the server writes to them
        /// reaches the caller.
        /// </summary>
        [DispId(65553), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In,MarshalAs(UnmanagedType.Struct)] object vrDate, [In,MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(65554), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In,MarshalAs(UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// Start and end times are sent as BSTR strings. The bool result reports whether the server
        /// accepted them.
        /// </summary>
        [DispId(65555), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In,MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In,MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
    }
}
