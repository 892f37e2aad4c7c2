/*
 * Declares a hidden COM event interface that is reached only through IDispatch, together with
 * matching .NET delegates. Its members and DispIds are the same as those of the other dispatch
 * event interfaces, and only the GUID tells it apart. By-reference parameters let a handler cancel
 * a default action or rewrite tooltip text, and the change is marshaled back after the call.
 */
namespace PBSymLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The FHidden and FDispatchable flags together with InterfaceIsIDispatch make this a
    /// dispinterface, so member order does not matter but each DispId does.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("AB36A65E-5AFA-46AA-A8E2-CC9FE0317233")]
    public interface ETBSymbol
    {
        /// <summary>
        /// PreserveSig keeps the raw HRESULT behaviour, so a failing call does not throw in managed
        /// code.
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
        [PreserveSig]
        [DispId(5)]
        void BeforeDelete([In, Out] ref bool bCancelDefault);
        /// <summary>
        /// bCancelDefault is marshaled in and back out, so the value the handler sets is what the
        /// caller sees after the call.
        /// </summary>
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
        /// Both time values arrive as input-only BSTR strings.
        /// </summary>
        [PreserveSig]
        [DispId(11)]
        void TimeRangeChange([In, MarshalAs(UnmanagedType.BStr)] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
    }
    /// <summary>
    /// ComVisible(false) keeps these delegates private to .NET, and each mirrors one callback's
    /// signature and marshaling attributes.
    /// </summary>
    [ComVisible(false)]
    public delegate void ETBSymbol_BeforeDeleteEventHandler([In, Out] ref bool bCancelDefault);
    [ComVisible(false)]
    public delegate void ETBSymbol_BeforeDoubleClickEventHandler([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void ETBSymbol_BeforeRightClickEventHandler([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void ETBSymbol_ClickEventHandler([In] int lvarX, [In] int lvarY);
    [ComVisible(false)]
    public delegate void ETBSymbol_MouseOutEventHandler();
    [ComVisible(false)]
    public delegate void ETBSymbol_MouseOverEventHandler();
    [ComVisible(false)]
    public delegate void ETBSymbol_MoveEventHandler();
    [ComVisible(false)]
    public delegate void ETBSymbol_StateChangedEventHandler([In, Out] ref bool bCancelDefault);
    [ComVisible(false)]
    public delegate void ETBSymbol_ToolTipTextEventHandler([In, Out, MarshalAs(UnmanagedType.BStr)] ref string ToolTip);
    [ComVisible(false)]
    public delegate void ETBSymbol_TimeRangeChangeEventHandler([In, MarshalAs(UnmanagedType.BStr)] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
}
