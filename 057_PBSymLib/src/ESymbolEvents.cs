/*
 * Declares a COM event interface with the same ten callbacks as the dispatch-only interfaces, but
 * without an InterfaceType attribute, so it binds as a dual interface whose vtable follows
 * declaration order.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FOleAutomation), Guid("6275A901-4566-11D1-AAB1-00A0C923693B")]
    public interface ESymbolEvents
    {
        /// <summary>
        /// Without PreserveSig, a failing HRESULT is raised as a COMException, and reordering these
        /// members would shift their vtable slots.
        /// </summary>
        void Click([In] int lvarX, [In] int lvarY);
        void BeforeRightClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        void BeforeDoubleClick([In, Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);
        void Move();
        void BeforeDelete([In, Out] ref bool bCancelDefault);
        void StateChanged([In, Out] ref bool bCancelDefault);
        void MouseOver();
        void MouseOut();
        void ToolTipText([In, Out, MarshalAs(UnmanagedType.BStr)] ref string ToolTip);
        void TimeRangeChange([In, MarshalAs(UnmanagedType.BStr)] string StartTime, [In, MarshalAs(UnmanagedType.BStr)] string EndTime);
    }
}
