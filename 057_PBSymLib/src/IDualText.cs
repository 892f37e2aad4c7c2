/*
 * Declares the newest COM dual interface for a text symbol, extending IDualText_v3_015 with name,
 * time-range, value, multi-state, flip and connector operations. Each method is an interop stub
 * that marshals its arguments, calls the COM object and converts the result back. Many of the
 * calls report their outcome as a bool.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PBSymLib
{
    /// <summary>
    /// Early-bound calls go through vtable slots assigned in declaration order. Reordering or
    /// inserting members here breaks those calls even though the DispIds stay the same.
    /// </summary>
    [ComImport, Guid("D97CDE55-F9BA-4E1F-A578-452DC6843A20"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualText : IDualText_v3_015
    {
        [DispId(65551), MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [DispId(65552), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// This hidden form takes date and status as input VARIANTs. GetValue further down returns
        /// them through out parameters instead.
        /// </summary>
        [DispId(65553), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In,MarshalAs(UnmanagedType.Struct)] object vrDate, [In,MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(65554), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In,MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(65555), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In,MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In,MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [DispId(65556), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// Takes and returns late-bound IDispatch objects, so the caller must cast the result to
        /// the interface it expects.
        /// </summary>
        [DispId(65557), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In,MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [DispId(65558), MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();
        [DispId(65559), MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        /// <summary>
        /// Returns the value as a VARIANT and fills both out arguments with the date and status the
        /// server reports.
        /// </summary>
        [DispId(65560), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([Out,MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out,MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [DispId(65563), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In,MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The flip direction is passed as the pbFlipType enum value, and the bool result reports
        /// what the server returns for the call.
        /// </summary>
        [DispId(65564), MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In] pbFlipType FlipType);
        [DispId(65571), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// Returns a raw IUnknown reference as object. The caller has to cast it to a concrete COM
        /// interface before use.
        /// </summary>
        [DispId(65576), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
