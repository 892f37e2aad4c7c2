/*
 * Declares COM interop interfaces through which .NET code reaches a native component's view
 * objects and receives its trend events. Each interface is ComImport with a fixed Guid, so the
 * runtime binds it to the existing COM type and does not generate a new one. IDualViews hands out
 * IDualView objects through Item, Add and enumeration. ITrendEvents repeats every member of
 * ITrendEvents_v3_1 in the same order before adding its own, so both interface identities expose
 * matching leading slots.
 */
namespace PBSymLib {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A dual, dispatchable interface, so each member is reachable both by its vtable slot and by
    /// its DispId. Because slots follow declaration order, reordering or inserting members would
    /// misroute calls.
    /// </summary>
    [ComImport, Guid("33B4B118-735E-434B-96C3-ACF076EAF606"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualView {
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)][return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The getter and setter share DispId 0x10002, as a COM property get/put pair does.
        /// </summary>
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)][param: In] set; }
        int Index { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)] get; }
        int Left { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10004)] get; }
        int Height { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10005)] get; }
        IDualNamedValues NamedValues { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10006)][return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Marshalled as IDispatch rather than a specific interface, so callers must cast or use
        /// late binding to reach the parent's members.
        /// </summary>
        object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10007)][return: MarshalAs(UnmanagedType.IDispatch)] get; }
        int Top { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10008)] get; }
        pbViewType Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10009)] get; }
        /// <summary>
        /// BStr marshalling converts between .NET strings and COM BSTRs in both directions.
        /// </summary>
        string Title { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000a)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000a)][param: In, MarshalAs(UnmanagedType.BStr)] set; }
        int Width { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000b)] get; }
        stdole.IPictureDisp TabIcon { [DispId(0x1000c), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IPictureDisp")] get; [DispId(0x1000c), MethodImpl(MethodImplOptions.InternalCall)][param: In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IPictureDisp")] set; }
        /// <summary>
        /// Shares DispId 0x1000c with TabIcon. This gives a second, method-shaped way to assign the
        /// picture alongside the property setter, and it must keep that DispId.
        /// </summary>
        [DispId(0x1000c), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void let_TabIcon([In, ComAliasName("stdole.IPictureDisp"), MarshalAs(UnmanagedType.Interface)] stdole.IPictureDisp retval);
    }

    /// <summary>
    /// DefaultMember "Item" together with DispId 0 on Item makes Item the collection's default
    /// member, which late-bound callers reach without naming it.
    /// </summary>
    [DefaultMember("Item"), ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("001D2765-E28C-4898-8F73-21954D37434B")]
    public interface IDualViews : IEnumerable {
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)][return: MarshalAs(UnmanagedType.Interface)] get; }
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] get; }
        object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)][return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Selector is marshalled as a VARIANT, so any value the COM object accepts can be passed.
        /// Its interpretation happens entirely on the native side.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        IDualView Item([In, MarshalAs(UnmanagedType.Struct)] object Selector);
        /// <summary>
        /// Title is Optional. When it is omitted, interop passes a missing-argument VARIANT rather
        /// than null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        IDualView Add([In] pbViewType Type, [MarshalAs(UnmanagedType.Struct), In, Optional] object Title);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Clear();
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([MarshalAs(UnmanagedType.Struct), In] object Selector);
        /// <summary>
        /// DispId -4 is the standard COM new-enum id. The custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, which lets foreach over IDualViews work.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        IEnumerator GetEnumerator();
    }

    /// <summary>
    /// An event source interface with no explicit DispIds, so the native side addresses its members
    /// by position. The first thirteen members must stay identical in signature and order to
    /// ITrendEvents_v3_1; the three below them are the additions.
    /// </summary>
    [ComImport, Guid("5B2F13D8-330C-4B7E-9CE9-A6C809BD3EBA"), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    public interface ITrendEvents : ITrendEvents_v3_1 {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Click([In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeRightClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeDoubleClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Move();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeDelete([In, Out] ref bool bCancelDefault);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataUpdate([In] short ntrace);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataRefresh();
        /// <summary>
        /// NewTime arrives as a BStr string, unlike DropCursorUTC, which receives the time as a
        /// double.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DropCursor([In, Out] ref bool bCancel, [In] short nCursor, [MarshalAs(UnmanagedType.BStr), In] string NewTime);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimeRangeChange([MarshalAs(UnmanagedType.BStr), In] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Zoom();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MouseOver();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MouseOut();
        /// <summary>
        /// ToolTip is an in/out BSTR. The handler receives the current text and can replace it, and
        /// the replacement travels back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ToolTipText([MarshalAs(UnmanagedType.BStr), In, Out] ref string ToolTip);
        /// <summary>
        /// Takes the same cancel flag and cursor number as DropCursor, but the time is a double
        /// instead of a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DropCursorUTC([In, Out] ref bool bCancel, [In] short nCursor, [In] double NewTime);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimeRangeChangeUTC([In] double StartTime, [In] double EndTime);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CursorRemoved([In, Out] ref bool bCancel, [In] short nCursor);
    }

    /// <summary>
    /// The base event interface that ITrendEvents re-declares member for member. Changing a
    /// signature or the order here without making the same change in ITrendEvents would make the
    /// two disagree.
    /// </summary>
    [ComImport, Guid("6275A903-4566-11D1-AAB1-00A0C923693B"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable)]
    public interface ITrendEvents_v3_1 {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Click([In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeRightClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeDoubleClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Move();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeDelete([In, Out] ref bool bCancelDefault);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataUpdate([In] short ntrace);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataRefresh();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DropCursor([In, Out] ref bool bCancel, [In] short nCursor, [MarshalAs(UnmanagedType.BStr), In] string NewTime);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimeRangeChange([MarshalAs(UnmanagedType.BStr), In] string StartTime, [MarshalAs(UnmanagedType.BStr), In] string EndTime);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Zoom();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MouseOver();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MouseOut();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ToolTipText([MarshalAs(UnmanagedType.BStr), Out, In] ref string ToolTip);
    }
}
