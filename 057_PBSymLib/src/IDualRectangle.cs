/*
 * Declares a rectangle symbol interface built on IDualRectangle_v3_7. It adds capability and tag
 * queries, value reads, naming, time ranges, multi-state handling, flipping and access to
 * connectors. The runtime forwards each call to the COM object, early-bound through the vtable or
 * late-bound by DispId.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("73A2AA7F-A1DE-431B-8D7A-5DE4823336F6"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualRectangle : IDualRectangle_v3_7
    {
        /// <summary>
        /// The capability ID is a plain int, and the COM object decides which IDs are valid.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x10010)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden form of the value read that passes date and status in as VARIANTs. GetValue below
        /// returns them through out parameters instead.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)] [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(0x10011)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10012)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// Takes any IDispatch object and returns another untyped IDispatch object, so the caller
        /// has to cast the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x10015)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        bool DefineMSProperties();
        /// <summary>
        /// Returns the value as a VARIANT and fills vrDate and vrStatus on return. Because they are
        /// out parameters, callers do not need to initialise them.
        /// </summary>
        [DispId(0x10018)] [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall)]
        object GetValue([MarshalAs(UnmanagedType.Struct), Out] out object vrDate, [MarshalAs(UnmanagedType.Struct), Out] out object vrStatus);
        [DispId(0x1001b)] [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The pbFlipType value crosses the COM boundary as its underlying integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001c)]
        bool Flip([In] pbFlipType FlipType);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x10023)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// Returns an IUnknown pointer typed as object, so the caller must cast it or query it for
        /// the interface it needs.
        /// </summary>
        [DispId(0x10028), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
