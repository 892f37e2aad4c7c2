/*
 * Declares a dual COM interface for InternalCall dispatch. It redeclares its members because a
 * ComImport interface takes its vtable layout only from its own member list, in declaration order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    [ComImport, TypeLibType(TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden), Guid("3B810F8A-F689-11CF-9E3D-00AA003DE8D7")]
    public interface IDualValue_v2_0 : IDualSymbol_v2_0
    {
        [DispId(0x1000f), MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// FHidden keeps this out of type-library browsing, but its slot still sits between
        /// GetTagName and SetName and must not move.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x10011)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([MarshalAs(UnmanagedType.BStr), In] string lpszName);
        [DispId(0x10013), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([MarshalAs(UnmanagedType.BStr), In] string lpszStartTime, [MarshalAs(UnmanagedType.BStr), In] string lpszEndTime);
        /// <summary>
        /// DispId 4 differs from the 0x1xxxx ids of the other members; late binding depends on it
        /// matching the unmanaged object.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpszTagName);
    }
}
