/*
 * Declares the COM dual interface for a single layer, which the runtime binds to an existing COM
 * object through a runtime callable wrapper and never implements in .NET. From a layer, callers
 * can reach the application, the layers collection that contains it, its symbol collection and its
 * named values. Every accessor is a bodyless InternalCall that the runtime forwards across the COM
 * boundary.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Because the interface is dual, callers reach its members both through vtable slots, which
    /// follow declaration order here, and through IDispatch by DispId. Reordering members or
    /// changing ids breaks callers of either kind.
    /// </summary>
    [ComImport]
    [TypeLibType(((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual) 
                | TypeLibTypeFlags.FDispatchable))]
    [Guid("C17C9898-F3D5-428B-B849-370D6B2CC21B")]
    public interface IDualLayer
    {
        [DispId(1)]
        IDualApplication Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        IDualLayers Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// These bool properties have no MarshalAs, so on COM interfaces they cross as
        /// VARIANT_BOOL, where true is -1 rather than 1.
        /// </summary>
        [DispId(3)]
        bool Active
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            get;
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(4)]
        bool Locked
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            get;
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(5)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(6)]
        bool Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            get;
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(7)]
        int Index
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            get;
        }

        [DispId(8)]
        IDualLayerSymbols LayerSymbols
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(9)]
        IDualNamedValues NamedValues
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(9)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
