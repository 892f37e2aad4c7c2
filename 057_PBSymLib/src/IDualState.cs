/*
 * Describes to the runtime a dual COM interface for one state: two VARIANT bounds, an int color
 * and a blink flag, plus read-only links to its IDualMultiState parent and the application. Every
 * member is an InternalCall stub that the runtime forwards to the wrapped COM object, so nothing
 * here runs managed code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// Casting a COM object to this interface makes the runtime query it for this Guid. The
    /// declaration order sets the vtable slots, so the Guid and the member order must both stay as
    /// they are.
    /// </summary>
    [ComImport]
    [Guid("955E3D70-025F-11D3-9E5E-00C04F53FF0D")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualState
    {
        [DispId(1)]
        bool Blink
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [param: In]
            set;
        }

        [DispId(2)]
        int Color
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [param: In]
            set;
        }

        /// <summary>
        /// Marshaled as a VARIANT, so the bound can carry any VARIANT type the COM side accepts.
        /// </summary>
        [DispId(3)]
        object LowerValue
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [DispId(4)]
        object UpperValue
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [DispId(5)]
        IDualMultiState Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(6)]
        IDualApplication Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Takes both bounds and a color in one call, with the same VARIANT, VARIANT and int types
        /// that LowerValue, UpperValue and Color use. The bool result is whatever the COM side
        /// reports.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        bool DefineState([In][MarshalAs(UnmanagedType.Struct)] object vLower, [In][MarshalAs(UnmanagedType.Struct)] object vUpper, [In] int lColor);
    }
}
