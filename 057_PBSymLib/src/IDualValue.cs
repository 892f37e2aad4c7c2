/*
 * Declares the managed view of a dual COM interface, so calls on a runtime-callable wrapper go
 * straight to the unmanaged object through its vtable or through IDispatch. Every method is
 * InternalCall, so the runtime supplies the call and there is no managed body. The members from
 * IDualValue_v3_2 are declared again here because a ComImport interface builds its vtable only
 * from its own members, in the order they are written. Reordering, inserting or removing a member
 * shifts every later slot and sends calls to the wrong unmanaged function.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    [System.Runtime.InteropServices.ComImport, Guid("A8CA5909-1D50-42B5-9C23-B2BB38374AB5"), TypeLibType(TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
    public interface IDualValue : IDualValue_v3_2
    {
        /// <summary>
        /// The DispId values repeat those of the same members in IDualValue_v2_0 and
        /// IDualValue_v2_1, so late-bound callers reach the same member whichever of these
        /// interfaces they hold.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x10010), MethodImpl(MethodImplOptions.InternalCall)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// FHidden only hides this member in the type library; it still holds its vtable slot and
        /// must stay in place.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x10011), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(0x10013), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [MarshalAs(UnmanagedType.BStr), In] string lpszEndTime);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTagName([MarshalAs(UnmanagedType.BStr), In] string lpszTagName);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x10014), MethodImpl(MethodImplOptions.InternalCall)]
        IDualMultiState GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([MarshalAs(UnmanagedType.IDispatch), In] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        bool DefineMSProperties();
        /// <summary>
        /// This returns date and status through out VARIANTs, while _xGetValue takes them as in
        /// VARIANTs.
        /// </summary>
        [DispId(0x10018), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([Out, MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [DispId(0x1001b), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001c)]
        bool Flip([In] pbFlipType FlipType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10023)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// The result is a bare IUnknown, so callers must cast it to a specific interface before
        /// calling anything on it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(0x10028), MethodImpl(MethodImplOptions.InternalCall)]
        object GetPIValue();
        /// <summary>
        /// DispIds 4, 8 and 11 lie outside the 0x1xxxx range used by most members here; they must
        /// match the unmanaged dispatch table exactly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        bool SetTagNameWithTagInfoType([MarshalAs(UnmanagedType.BStr), In] string lpszTagName, [In] pbTagInfoType lType);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        string GetResolvedTagName([In] int lTagNumber);
        /// <summary>
        /// The range is given as two doubles, while SetTimeRange takes two BStr strings.
        /// </summary>
        [DispId(0x1002b), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);
    }
}
