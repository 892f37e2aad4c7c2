/*
 * Declares the COM dual interface for a line symbol, extending the base interface named in its
 * declaration with members whose dispatch ids start at 65551. It covers capability and tag-name
 * queries, renaming, setting a time range, reading the value, getting, setting or creating a
 * multi-state object, flipping, and fetching connectors. Reading the value appears twice. One
 * hidden method takes date and status as inputs, while a visible one hands them back through out
 * parameters.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [ComImport, Guid("79B602D5-55FD-41EA-91BE-AAAF2AF8E2FC"), TypeLibType(((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual) | TypeLibTypeFlags.FDispatchable))]
    public interface IDualLine : IDualLine_v3_015
    {
        [DispId(65551)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// TypeLibFunc FHidden hides this member from type-library browsers. It stays callable
        /// through its vtable slot and by DispId 65553.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(65553)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65554)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(65555)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(65557)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65558)]
        bool MakeStatic();
        [DispId(65559)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        /// <summary>
        /// The COM object fills vrDate and vrStatus as out VARIANTs alongside the returned value
        /// VARIANT, so C# callers must pass both with the out keyword.
        /// </summary>
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetValue([Out, MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [DispId(65563), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// pbFlipType is an enum, so it crosses COM as a plain integer value.
        /// </summary>
        [DispId(65564)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In] pbFlipType FlipType);
        [DispId(65571)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// The result comes back as a bare IUnknown, so callers must cast it to the interface they
        /// need.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65576)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
