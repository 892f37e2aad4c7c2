/*
 * Declares the newest bar interface, layered on IDualBar_v3_2. It adds tag, time-range,
 * multistate, flip, connector and value members to whatever that base supplies. Every call goes
 * straight to the native object. Early-bound calls use the order of the declarations below as
 * vtable slots, while script-style callers reach the same members through their DispIds.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The eleven members of IDualBar_v2_1 are declared again here in the same order and with the
    /// same DispIds, so their slots sit ahead of the members first added here; inserting or
    /// reordering lines shifts every later slot.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("ADF5B280-C4FB-40FF-BE47-760F0962BC75")]
    public interface IDualBar : IDualBar_v3_2
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden from type-library browsers; date and status go in by value, whereas GetValue
        /// further down hands both back through out VARIANTs.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10011), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(0x10013), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpcstrTagName);
        [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x10014), MethodImpl(MethodImplOptions.InternalCall)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// Takes and returns plain IDispatch rather than IDualMultiState, so any dispatch object
        /// compiles here and the COM side decides what it accepts.
        /// </summary>
        [DispId(0x10015), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        bool DefineMSProperties();
        [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001b)] [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001c)]
        bool Flip([In] PBSymLib.pbFlipType FlipType);
        [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10023)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// Comes back as a raw IUnknown, so callers must query it for whatever interface they need.
        /// </summary>
        [DispId(0x10028), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        bool SetTagNameWithTagInfoType([In, MarshalAs(UnmanagedType.BStr)] string lpszTagName, [In] PBSymLib.pbTagInfoType lType);
        [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        string GetResolvedTagName([In] int lTagNumber);
        /// <summary>
        /// Takes start and end as doubles, where SetTimeRange takes them as strings.
        /// </summary>
        [DispId(0x1002b), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);
    }
}
