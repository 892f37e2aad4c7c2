/*
 * Declares a dispatch-only COM event interface with the same ten callbacks and DispIds as the
 * other dispatch event interfaces here, told apart only by its GUID. Each callback also gets a
 * .NET delegate with an identical signature. Events arrive through IDispatch::Invoke and are
 * matched by DispId, so changing a DispId breaks the binding while reordering members does not.
 */
namespace PBSymLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The GUID identifies this outgoing interface when a sink connects, so it must match the one
    /// the event source advertises.
    /// </summary>
    [ComImport, Guid("05D34AE1-DF3B-11D3-96F5-00C04F02121A"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface EPolyline
    {
        /// <summary>
        /// Because of PreserveSig, an error HRESULT from this void call is dropped and does not
        /// reach managed code as an exception.
        /// </summary>
        [PreserveSig]
        [DispId(6)]
        void Click([In] int lvarX, [In] int lvarY);
        [PreserveSig]
        [DispId(1)]
        void BeforeRightClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        /// <summary>
        /// As with the right-click callback, the handler's final bCancelDefault value is copied
        /// back to the caller.
        /// </summary>
        [PreserveSig]
        [DispId(2)]
        void BeforeDoubleClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [PreserveSig]
        [DispId(4)]
        void Move();
        [PreserveSig]
        [DispId(5)]
        void BeforeDelete([In, Out] ref bool bCancelDefault);
        [PreserveSig]
        [DispId(7)]
        void StateChanged([In, Out] ref bool bCancelDefault);
        [PreserveSig]
        [DispId(8)]
        void MouseOver();
        [PreserveSig]
        [DispId(9)]
        void MouseOut();
        [PreserveSig]
        [DispId(10)]
        void ToolTipText([In, Out, MarshalAs(UnmanagedType.BStr)] ref string ToolTip);
        /// <summary>
        /// StartTime and EndTime are input-only BSTRs, and nothing the handler does to them is
        /// returned.
        /// </summary>
        [PreserveSig]
        [DispId(11)]
        void TimeRangeChange([In, MarshalAs(UnmanagedType.BStr)] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
    }
    /// <summary>
    /// Each delegate copies the In/Out and BStr attributes of its callback, so a handler stays
    /// compatible with the interface method.
    /// </summary>
    [ComVisible(false)]
    public delegate void EPolyline_BeforeDeleteEventHandler([In, Out] ref bool bCancelDefault);
    [ComVisible(false)]
    public delegate void EPolyline_BeforeDoubleClickEventHandler([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void EPolyline_BeforeRightClickEventHandler([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void EPolyline_ClickEventHandler([In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void EPolyline_MouseOutEventHandler();
    [ComVisible(false)]
    public delegate void EPolyline_MouseOverEventHandler();
    [ComVisible(false)]
    public delegate void EPolyline_MoveEventHandler();
    [ComVisible(false)]
    public delegate void EPolyline_StateChangedEventHandler([In, Out] ref bool bCancelDefault);
    [ComVisible(false)]
    public delegate void EPolyline_ToolTipTextEventHandler([In, Out, MarshalAs(UnmanagedType.BStr)] ref string ToolTip);
    [ComVisible(false)]
    public delegate void EPolyline_TimeRangeChangeEventHandler([In, MarshalAs(UnmanagedType.BStr)] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
}
