/*
 * Declares the COM dual interface behind a single value, whose default member is Value; IsGood and
 * Clone are dispatched by DispId to the native object.
 */
namespace PISDK
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, Guid("F293A839-D998-11D3-853F-00C04F45D1DA"), DefaultMember("Value"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface _PIValue
    {
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        bool IsGood();
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PIValue Clone();
    }
}
