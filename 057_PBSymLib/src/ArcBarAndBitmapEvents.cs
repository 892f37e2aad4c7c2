/*
 * Declares the COM event contracts for arc, bar and bitmap symbols, plus managed delegate types
 * whose parameter lists match those events. EArc, EBar and EBitmap are dispatch-only interfaces:
 * the raiser calls IDispatch::Invoke with a DispId, so the DispId attributes, not the declaration
 * order, decide which method runs. EBarEvents, EBarEvents_V3_2 and EBitmapEvents have no
 * InterfaceType or DispId attributes, so they use the runtime's default dual layout, where slot
 * order matters. Parameters declared as ref bool bCancelDefault or ref string ToolTip carry a
 * value back to the raiser after the handler returns. The delegates are ComVisible(false), so they
 * stay out of any exported type library.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport means the runtime does not define this interface; it binds to the existing COM
    /// interface by the Guid, so that Guid must stay exactly as it is. FHidden hides the type in
    /// type-library browsers, and FDispatchable marks it as callable through IDispatch.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable), Guid("A5379D11-45A0-11d1-AAB1-00A0C923693B")]
    public interface EArc
    {
        /// <summary>
        /// PreserveSig stops a failing HRESULT from being turned into a managed exception.
        /// InternalCall marks the method as implemented by the runtime, which is why it has no
        /// body. Click takes DispId 6 even though it is declared first, because dispatch matches by
        /// number and not by position.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Click([In] int lvarX, [In] int lvarY);
        /// <summary>
        /// [In, Out] on the ref bool marshals the flag both ways, so a value the handler assigns is
        /// copied back to the raiser when the call returns. BeforeDoubleClick, BeforeDelete and
        /// StateChanged use the same pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        void BeforeRightClick([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)]
        void BeforeDoubleClick([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        /// <summary>
        /// EArc uses DispIds 1, 2 and 4 to 11 and never uses 3. Because dispatch looks each call up
        /// by number, this gap does not shift any other event.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        void Move();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        void BeforeDelete([Out, In] ref bool bCancelDefault);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
        void StateChanged([Out, In] ref bool bCancelDefault);
        [DispId(8), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void MouseOver();
        [DispId(9), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void MouseOut();
        /// <summary>
        /// The tooltip string travels as a BSTR in both directions. The handler can replace it, and
        /// the replacement is marshaled back to the raiser.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)]
        void ToolTipText([MarshalAs(UnmanagedType.BStr), Out, In] ref string ToolTip);
        /// <summary>
        /// Both time values arrive as BSTR strings and are input only. EBar also has a numeric
        /// form, TimeRangeChangeUTC.
        /// </summary>
        [DispId(11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void TimeRangeChange([MarshalAs(UnmanagedType.BStr), In] string StartTime, [MarshalAs(UnmanagedType.BStr), In] string EndTime);
    }

    /// <summary>
    /// This delegate and the others below repeat, parameter for parameter, the same-named EArc
    /// member. That match lets a handler of this type take the same arguments that arrive with the
    /// event. ComVisible(false) keeps the delegates out of COM.
    /// </summary>
    [ComVisible(false)]
    public delegate void EArc_BeforeDeleteEventHandler([Out, In] ref bool bCancelDefault);

    [ComVisible(false)]
    public delegate void EArc_BeforeDoubleClickEventHandler([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);

    [ComVisible(false)]
    public delegate void EArc_BeforeRightClickEventHandler([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);

    [ComVisible(false)]
    public delegate void EArc_ClickEventHandler([In] int lvarX, [In] int lvarY);

    [ComVisible(false)]
    public delegate void EArc_MouseOutEventHandler();

    [ComVisible(false)]
    public delegate void EArc_MouseOverEventHandler();

    [ComVisible(false)]
    public delegate void EArc_MoveEventHandler();

    [ComVisible(false)]
    public delegate void EArc_StateChangedEventHandler([Out, In] ref bool bCancelDefault);

    /// <summary>
    /// The BStr marshaling on both strings matches EArc.TimeRangeChange, so a handler sees the same
    /// string values the interface method receives.
    /// </summary>
    [ComVisible(false)]
    public delegate void EArc_TimeRangeChangeEventHandler([MarshalAs(UnmanagedType.BStr), In] string StartTime, [MarshalAs(UnmanagedType.BStr), In] string EndTime);

    /// <summary>
    /// Because ToolTip is ref, a handler bound through this delegate can set the tooltip text that
    /// goes back to the raiser.
    /// </summary>
    [ComVisible(false)]
    public delegate void EArc_ToolTipTextEventHandler([MarshalAs(UnmanagedType.BStr), Out, In] ref string ToolTip);

    /// <summary>
    /// This interface has the same members and DispIds as EArc under its own Guid. It adds
    /// DataUpdate at DispId 3, the number EArc leaves unused, and TimeRangeChangeUTC at DispId 12.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable), Guid("2C6A4CF1-08DE-11d1-AA98-00A0C923693B")]
    public interface EBar
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        void Click([In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        void BeforeRightClick([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void BeforeDoubleClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Move();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        void BeforeDelete([Out, In] ref bool bCancelDefault);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
        void StateChanged([Out, In] ref bool bCancelDefault);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)]
        void MouseOver();
        [DispId(9), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void MouseOut();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)]
        void ToolTipText([MarshalAs(UnmanagedType.BStr), Out, In] ref string ToolTip);
        [DispId(11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void TimeRangeChange([MarshalAs(UnmanagedType.BStr), In] string StartTime, [MarshalAs(UnmanagedType.BStr), In] string EndTime);
        /// <summary>
        /// DataUpdate takes no arguments, so the event only signals the handler; it passes no data.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        void DataUpdate();
        /// <summary>
        /// This is the numeric counterpart of TimeRangeChange. Both values are passed by value as
        /// doubles, with no BSTR marshaling.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)]
        void TimeRangeChangeUTC([In] double StartTime, [In] double EndTime);
    }

    /// <summary>
    /// There is no InterfaceType attribute, so the runtime treats this interface as dual. Calls
    /// then go through the vtable, and a method's slot comes from its declared position. A
    /// COM-imported interface gets its slots only from the members it declares itself, so this
    /// interface repeats each EBarEvents_V3_2 member in the same order. It then appends
    /// TimeRangeChangeUTC. Reordering or removing a line would shift every later slot.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable), Guid("B6C9AAC7-DA15-476a-BC5A-34DD48E1231D")]
    public interface EBarEvents : EBarEvents_V3_2
    {
        /// <summary>
        /// Unlike the EBar methods, these methods have no PreserveSig, so a failing HRESULT
        /// surfaces as a managed exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Click([In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeRightClick([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeDoubleClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Move();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeDelete([Out, In] ref bool bCancelDefault);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void StateChanged([Out, In] ref bool bCancelDefault);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MouseOver();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MouseOut();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ToolTipText([MarshalAs(UnmanagedType.BStr), Out, In] ref string ToolTip);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimeRangeChange([MarshalAs(UnmanagedType.BStr), In] string StartTime, [MarshalAs(UnmanagedType.BStr), In] string EndTime);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataUpdate();
        /// <summary>
        /// This is the only member that EBarEvents adds beyond EBarEvents_V3_2. It must remain the
        /// last slot so that the slots before it keep their positions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimeRangeChangeUTC([In] double StartTime, [In] double EndTime);
    }

    /// <summary>
    /// This interface lists the same eleven members as EBar minus TimeRangeChangeUTC, and in the
    /// same order. It has its own Guid, so the runtime treats it as a separate COM interface from
    /// EBarEvents.
    /// </summary>
    [ComImport, Guid("6B8DC031-5209-11d1-AAB5-00A0C923693B"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable)]
    public interface EBarEvents_V3_2 : ESymbolEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Click([In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeRightClick([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeDoubleClick([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Move();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeDelete([Out, In] ref bool bCancelDefault);
        /// <summary>
        /// Listing In before Out in the attribute does not change the marshaling. The flag is still
        /// copied in both directions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void StateChanged([In, Out] ref bool bCancelDefault);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MouseOver();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MouseOut();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ToolTipText([MarshalAs(UnmanagedType.BStr), Out, In] ref string ToolTip);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimeRangeChange([In, MarshalAs(UnmanagedType.BStr)] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataUpdate();
    }

    /// <summary>
    /// The EBar delegates mirror the EBar members one for one. That includes DataUpdate and
    /// TimeRangeChangeUTC, which have no EArc counterpart.
    /// </summary>
    [ComVisible(false)]
    public delegate void EBar_BeforeDeleteEventHandler([Out, In] ref bool bCancelDefault);

    [ComVisible(false)]
    public delegate void EBar_BeforeDoubleClickEventHandler([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);

    [ComVisible(false)]
    public delegate void EBar_BeforeRightClickEventHandler([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);

    [ComVisible(false)]
    public delegate void EBar_ClickEventHandler([In] int lvarX, [In] int lvarY);

    [ComVisible(false)]
    public delegate void EBar_DataUpdateEventHandler();

    [ComVisible(false)]
    public delegate void EBar_MouseOutEventHandler();

    [ComVisible(false)]
    public delegate void EBar_MouseOverEventHandler();

    [ComVisible(false)]
    public delegate void EBar_MoveEventHandler();

    [ComVisible(false)]
    public delegate void EBar_StateChangedEventHandler([Out, In] ref bool bCancelDefault);

    /// <summary>
    /// Both strings are BSTR inputs, matching EBar.TimeRangeChange. Nothing is returned to the
    /// raiser.
    /// </summary>
    [ComVisible(false)]
    public delegate void EBar_TimeRangeChangeEventHandler([MarshalAs(UnmanagedType.BStr), In] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);

    /// <summary>
    /// The handler receives two doubles by value, exactly as EBar.TimeRangeChangeUTC declares them.
    /// </summary>
    [ComVisible(false)]
    public delegate void EBar_TimeRangeChangeUTCEventHandler([In] double StartTime, [In] double EndTime);

    [ComVisible(false)]
    public delegate void EBar_ToolTipTextEventHandler([MarshalAs(UnmanagedType.BStr), In, Out] ref string ToolTip);

    /// <summary>
    /// This dispatch interface uses the EArc DispIds but declares only eight events. It has no
    /// StateChanged (7), no TimeRangeChange (11), no DataUpdate (3) and no TimeRangeChangeUTC (12),
    /// so a bitmap handler never receives those.
    /// </summary>
    [ComImport, Guid("A5379D12-45a0-11d1-AAB1-00A0C923693B"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface EBitmap
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        void Click([In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        void BeforeRightClick([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void BeforeDoubleClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        void Move();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        void BeforeDelete([Out, In] ref bool bCancelDefault);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)]
        void MouseOver();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)]
        void MouseOut();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)]
        void ToolTipText([MarshalAs(UnmanagedType.BStr), Out, In] ref string ToolTip);
    }

    /// <summary>
    /// Like EBarEvents, this interface has no InterfaceType or DispId attributes, so it is dual and
    /// its slots follow the declared order. It lists the same eight events as EBitmap, in the same
    /// order.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable), Guid("37689AD1-FEFE-11d1-AAFA-00A0C923693B")]
    public interface EBitmapEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Click([In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeRightClick([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeDoubleClick([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Move();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeforeDelete([Out, In] ref bool bCancelDefault);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MouseOver();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MouseOut();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ToolTipText([MarshalAs(UnmanagedType.BStr), In, Out] ref string ToolTip);
    }

    /// <summary>
    /// The EBitmap delegates cover exactly the eight events of EBitmap and EBitmapEvents, with no
    /// StateChanged or TimeRange delegates.
    /// </summary>
    [ComVisible(false)]
    public delegate void EBitmap_BeforeDeleteEventHandler([Out, In] ref bool bCancelDefault);

    [ComVisible(false)]
    public delegate void EBitmap_BeforeDoubleClickEventHandler([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);

    [ComVisible(false)]
    public delegate void EBitmap_BeforeRightClickEventHandler([Out, In] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);

    [ComVisible(false)]
    public delegate void EBitmap_ClickEventHandler([In] int lvarX, [In] int lvarY);

    [ComVisible(false)]
    public delegate void EBitmap_MouseOutEventHandler();

    [ComVisible(false)]
    public delegate void EBitmap_MouseOverEventHandler();

    [ComVisible(false)]
    public delegate void EBitmap_MoveEventHandler();

    /// <summary>
    /// A handler of this type can assign a new tooltip string; because the parameter is ref BSTR,
    /// that value is passed back to the raiser.
    /// </summary>
    [ComVisible(false)]
    public delegate void EBitmap_ToolTipTextEventHandler([MarshalAs(UnmanagedType.BStr), Out, In] ref string ToolTip);
}
