/*
 * Declares a dispatch-only COM event interface and one delegate per callback with matching
 * parameters and marshaling. Each callback is routed by its DispId through IDispatch, not by where
 * it is declared. Parameters passed by reference carry a value back from the handler to the code
 * that raised the event.
 */
namespace PBSymLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// FDispatchable with InterfaceIsIDispatch means callers reach these methods only through
    /// IDispatch::Invoke, and FHidden keeps the type out of type-library browsers.
    /// </summary>
    [ComImport, Guid("03A60693-885D-11D1-BC25-00AA00BFB45A"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface EPolygon
    {
        /// <summary>
        /// PreserveSig stops the runtime from turning a returned HRESULT into an exception, so a
        /// failing call returns without throwing.
        /// </summary>
        [PreserveSig]
        [DispId(6)]
        void Click([In] int lvarX, [In] int lvarY);
        /// <summary>
        /// bCancelDefault is In/Out, so whatever value the handler leaves in it is marshaled back
        /// to the caller after the call.
        /// </summary>
        [PreserveSig]
        [DispId(1)]
        void BeforeRightClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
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
        /// <summary>
        /// The tooltip travels as a BSTR in both directions, so a handler can replace the text the
        /// caller gets back.
        /// </summary>
        [PreserveSig]
        [DispId(10)]
        void ToolTipText([In, Out, MarshalAs(UnmanagedType.BStr)] ref string ToolTip);
        [PreserveSig]
        [DispId(11)]
        void TimeRangeChange([In, MarshalAs(UnmanagedType.BStr)] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
    }
    /// <summary>
    /// ComVisible(false) leaves these delegates out of COM registration, and each one mirrors one
    /// interface callback.
    /// </summary>
    [ComVisible(false)]
    public delegate void EPolygon_BeforeDeleteEventHandler([In, Out] ref bool bCancelDefault);
    [ComVisible(false)]
    public delegate void EPolygon_BeforeDoubleClickEventHandler([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void EPolygon_BeforeRightClickEventHandler([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void EPolygon_ClickEventHandler([In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void EPolygon_MouseOutEventHandler();
    [ComVisible(false)]
    public delegate void EPolygon_MouseOverEventHandler();
    [ComVisible(false)]
    public delegate void EPolygon_MoveEventHandler();
    [ComVisible(false)]
    public delegate void EPolygon_StateChangedEventHandler([In, Out] ref bool bCancelDefault);
    [ComVisible(false)]
    public delegate void EPolygon_ToolTipTextEventHandler([In, Out, MarshalAs(UnmanagedType.BStr)] ref string ToolTip);
    [ComVisible(false)]
    public delegate void EPolygon_TimeRangeChangeEventHandler([In, MarshalAs(UnmanagedType.BStr)] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
}
