/*
 * Extends the procedure book interface with a read-only flag, the file path, a modified flag,
 * activation, and the typed Displays and Entries properties. In a COM vtable the base methods come
 * first, so every inherited member is declared again here with new. Each keeps the same order and
 * DispId as in IDualProcBook_v2_0, and the new members follow after them.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("45652687-0D09-11D3-9F2A-0008C7BC74A0"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualProcBook_v2_1 : IDualProcBook_v2_0
    {
        /// <summary>
        /// The redeclared members must stay in exactly this order. Moving one shifts every later
        /// vtable slot and breaks early-bound calls into the COM object.
        /// </summary>
        [DispId(1)]
        new IDualApplication Application { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(2)]
        new IDualApplication Parent { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(3)]
        new string Title { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        new bool Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object bSave, [In, Optional, MarshalAs(UnmanagedType.Struct)] object szFileName);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        new bool Delete();
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        new bool Refresh();
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        new bool Save();
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        new bool SaveAs([In, MarshalAs(UnmanagedType.BStr)] string szFileName);

        /// <summary>
        /// The hidden members are still declared because each one takes a vtable slot between
        /// SaveAs and the added members.
        /// </summary>
        [DispId(0x60030006), IndexerName("_xDisplays")]
        new object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg] { [return: MarshalAs(UnmanagedType.IDispatch)] [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x60030006), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [return: MarshalAs(UnmanagedType.IDispatch)] [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030007), SpecialName]
        new object get__xEntries([In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg);

        /// <summary>
        /// Vtable slots follow the order of declaration, not DispId order. ReadOnly (11) through
        /// Activate (14) come before Displays (9) and Entries (10), and this order must be kept.
        /// </summary>
        [DispId(11)]
        bool ReadOnly { [DispId(11), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(12)]
        string Path { [return: MarshalAs(UnmanagedType.BStr)] [DispId(12), MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Unlike ReadOnly and Path, this property also has a setter, which passes the new flag to
        /// the COM object.
        /// </summary>
        [DispId(13)]
        bool Modified { [DispId(13), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(13), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        bool Activate();

        /// <summary>
        /// Returns the displays as a typed IDualDisplays interface pointer, whereas the hidden
        /// indexer above returns an untyped IDispatch object.
        /// </summary>
        [DispId(9)]
        IDualDisplays Displays { [DispId(9), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(10)]
        IDualEntries Entries { [return: MarshalAs(UnmanagedType.Interface)] [DispId(10), MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
}
