/*
 * Declares the version 2.1 text-symbol COM interface. It repeats IDualText_v2_0's five members
 * with identical DispIds and order, then adds multi-state handling, MakeStatic, DefineMSProperties
 * and an out-parameter GetValue. Keeping the repeated members first keeps the vtable slots aligned
 * with the server's layout.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PBSymLib
{
    /// <summary>
    /// This Guid differs from the v2_0 interface, so a cast succeeds only if the COM object answers
    /// QueryInterface for this exact identifier.
    /// </summary>
    [ComImport, Guid("98059800-0EE6-11D3-9E6B-00C04F53FF0D"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualText_v2_1 : IDualText_v2_0
    {
        [DispId(65551), MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [DispId(65552), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        [DispId(65553), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In,MarshalAs(UnmanagedType.Struct)] object vrDate, [In,MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(65554), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In,MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(65555), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In,MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In,MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// GetMultiState returns a typed IDualMultiState. SetMultiState, by contrast, accepts any
        /// IDispatch object and hands back an IDispatch result that the caller must cast.
        /// </summary>
        [DispId(65556), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        [DispId(65557), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In,MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [DispId(65558), MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();
        [DispId(65559), MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        /// <summary>
        /// Unlike _xGetValue, both arguments here are out, so the caller receives the date and
        /// status alongside the returned VARIANT value.
        /// </summary>
        [DispId(65560), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([Out,MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out,MarshalAs(UnmanagedType.Struct)] out object vrStatus);
    }
}
