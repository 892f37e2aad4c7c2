/*
 * Declares a hidden, dispatch-only COM event interface and a delegate for each of its callbacks.
 * The callbacks cover clicks with integer coordinates, movement, deletion, state changes, hover,
 * tooltip text and a time range. Three of the callbacks take a by-reference flag and one takes a
 * by-reference string, so the handler can return a value to the event source.
 */
namespace PBSymLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// InterfaceIsIDispatch means no vtable layout is assumed, and binding depends only on the GUID
    /// and the DispId values below.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("A5379D17-45A0-11D1-AAB1-00A0C923693B"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface ERectangle
    {
        /// <summary>
        /// The dispatch ID, not the position in the interface, decides which method an incoming
        /// Invoke call reaches.
        /// </summary>
        [PreserveSig]
        [DispId(6)]
        void Click([In] int lvarX, [In] int lvarY);
        [PreserveSig]
        [DispId(1)]
        void BeforeRightClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [PreserveSig]
        [DispId(2)]
        void BeforeDoubleClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        [PreserveSig]
        [DispId(4)]
        void Move();
        /// <summary>
        /// The handler can change bCancelDefault, and the value it leaves is marshaled back to the
        /// caller.
        /// </summary>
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
        /// ToolTip is passed by reference as a BSTR, so a string the handler assigns replaces the
        /// one the caller passed in.
        /// </summary>
        [PreserveSig]
        [DispId(10)]
        void ToolTipText([In, Out, MarshalAs(UnmanagedType.BStr)] ref string ToolTip);
        [PreserveSig]
        [DispId(11)]
        void TimeRangeChange([In, MarshalAs(UnmanagedType.BStr)] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
    }
    /// <summary>
    /// Not exposed to COM, and each delegate has the same parameters as the interface callback it
    /// is named after.
    /// </summary>
    [ComVisible(false)]
    public delegate void ERectangle_BeforeDeleteEventHandler([In, Out] ref bool bCancelDefault);
    [ComVisible(false)]
    public delegate void ERectangle_BeforeDoubleClickEventHandler([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void ERectangle_BeforeRightClickEventHandler([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void ERectangle_ClickEventHandler([In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void ERectangle_MouseOutEventHandler();
    [ComVisible(false)]
    public delegate void ERectangle_MouseOverEventHandler();
    [ComVisible(false)]
    public delegate void ERectangle_MoveEventHandler();
    [ComVisible(false)]
    public delegate void ERectangle_StateChangedEventHandler([In, Out] ref bool bCancelDefault);
    [ComVisible(false)]
    public delegate void ERectangle_ToolTipTextEventHandler([In, Out, MarshalAs(UnmanagedType.BStr)] ref string ToolTip);
    [ComVisible(false)]
    public delegate void ERectangle_TimeRangeChangeEventHandler([In, MarshalAs(UnmanagedType.BStr)] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
}
