/*
 * Declares the second bar interface revision, which extends IDualBar_v2_0 by restating its six
 * members with identical DispIds and then appending multistate access, MakeStatic,
 * DefineMSProperties and a GetValue that returns date and status through out parameters. The
 * restated members keep the first slots, so the five new ones follow them in vtable order.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("6AF31730-0EE6-11D3-9E6B-00C04F53FF0D"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualBar_v2_1 : IDualBar_v2_0
    {
        [DispId(0x1000f), MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        [DispId(0x10011), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(0x10013), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        bool SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpcstrTagName);
        /// <summary>
        /// Returns the multistate as a typed IDualMultiState, while SetMultiState below takes and
        /// returns untyped IDispatch.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x10014), MethodImpl(MethodImplOptions.InternalCall)]
        IDualMultiState GetMultiState();
        [DispId(0x10015), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [DispId(0x10016), MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();
        [DispId(0x10017), MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        /// <summary>
        /// The returned VARIANT carries the value, and vrDate and vrStatus are filled by the COM
        /// object, unlike the hidden _xGetValue, which takes them as inputs.
        /// </summary>
        [DispId(0x10018), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
    }
}
