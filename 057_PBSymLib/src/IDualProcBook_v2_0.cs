/*
 * Declares a procedure book COM object as a dual interface, so callers can reach it either
 * early-bound through its vtable or late-bound through IDispatch by DispId. Every member is
 * forwarded by the runtime to the COM object, and no managed code runs here.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The GUID identifies this COM interface, so it has to match the interface the COM server
    /// exposes.
    /// </summary>
    [ComImport, Guid("3B810F84-F689-11CF-9E3D-00AA003DE8D7"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualProcBook_v2_0
    {
        [DispId(1)]
        IDualApplication Application { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(2)]
        IDualApplication Parent { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(3)]
        string Title { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// Both parameters cross as VARIANTs and are optional, so the caller can leave out the save
        /// flag, the file name or both.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        bool Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object bSave, [In, Optional, MarshalAs(UnmanagedType.Struct)] object szFileName);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        bool Delete();
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        bool Refresh();
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        bool Save();
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        bool SaveAs([In, MarshalAs(UnmanagedType.BStr)] string szFileName);

        /// <summary>
        /// Hidden indexed getter exposed under the name _xDisplays. It takes one optional VARIANT
        /// argument and returns a raw IDispatch object that the caller must cast.
        /// </summary>
        [IndexerName("_xDisplays"), DispId(0x60030006)]
        object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg] { [return: MarshalAs(UnmanagedType.IDispatch)] [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x60030006), MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// SpecialName marks this method as the getter of the hidden _xEntries property, which
        /// takes one optional VARIANT argument and returns IDispatch.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030007), SpecialName] [return: MarshalAs(UnmanagedType.IDispatch)]
        object get__xEntries([In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg);
    }
}
