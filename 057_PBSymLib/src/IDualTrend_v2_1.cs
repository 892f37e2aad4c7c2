/*
 * Declares a managed view of a COM dual interface for a trend object, adding members to those of
 * IDualTrend_v2_0. Calls go through the runtime's COM interop. Early-bound callers use the vtable,
 * whose slots follow the base interface's slots in the order members are declared here. Late-bound
 * callers reach members by their DispId. Strings travel as BSTRs and object parameters as
 * VARIANTs.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport means there is no managed implementation; an instance comes from a COM object cast
    /// to this type, and the Guid must match the interface ID the COM server answers to or the cast
    /// throws.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("79981BC0-0E19-11D3-B091-00104B2D6CEE")]
    public interface IDualTrend_v2_1 : IDualTrend_v2_0
    {
        /// <summary>
        /// Declaration order sets vtable slot order, so inserting, removing or reordering members
        /// shifts every later slot and breaks early-bound calls; the DispId values must stay
        /// unchanged for IDispatch callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000F)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// This member is hidden from type library browsers; it passes its date and status VARIANTs
        /// in by value, unlike GetValue, which returns them through out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10011), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10012)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// DispIds are not in increasing order here; they are independent of slot position, which
        /// comes only from declaration order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        bool AddTrace([In, MarshalAs(UnmanagedType.BStr)] string lpszPointName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetTraceValue([In] int nValueIndex, [In, MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        bool Maximize([In] bool bDoMaximize);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        bool RemoveTrace([In] short nTraceNumber);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        bool SetTraceScale([In, MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In, MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        bool SetStartAndEndTime([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(16)]
        void AddCursor();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
        void RemoveCursor([In] short nCursorNumber);
        /// <summary>
        /// GetMultiState returns a typed interface pointer, while SetMultiState takes and returns
        /// plain IDispatch objects that callers cast themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        bool DefineMSProperties();
        /// <summary>
        /// Both out parameters arrive as VARIANTs converted to managed objects, so callers check
        /// their runtime types before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// TrendFormat is marshaled as an interface pointer in both directions, pairing GetFormat
        /// with SetFormat.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TrendFormat GetFormat();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
        void SetFormat([In, MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);
        /// <summary>
        /// nValueIndex selects the value to read; its time and status come back through out
        /// parameters, unlike the hidden _xGetTraceValue, which takes them in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetTraceValue([In] int nValueIndex, [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
    }
}
