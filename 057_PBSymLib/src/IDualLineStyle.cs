/*
 * Declares the COM dual interface for the line style attached to a symbol, linking back to that
 * symbol through Parent and to the application. Style, Weight and End are read-write integers
 * passed as 32-bit values. This declaration checks no range on them, so any limits come from the
 * object behind the wrapper.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [ComImport]
    [TypeLibType(((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual) 
                | TypeLibTypeFlags.FDispatchable)), Guid("3B810F6E-F689-11CF-9E3D-00AA003DE8D7")]
    public interface IDualLineStyle
    {
        [DispId(1)]
        IDualSymbol Parent
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(2)]
        IDualApplication Application
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
        }

        /// <summary>
        /// Each getter and setter shares its property's DispId. IDispatch tells them apart by the
        /// property-get versus property-put invoke flag.
        /// </summary>
        [DispId(3)]
        int Style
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
        int Weight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [DispId(4)]
            set;
        }

        [DispId(5)]
        int End
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            get;
            [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
    }
}
