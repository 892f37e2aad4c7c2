/*
 * Receives EEllipse event calls and forwards each one to a delegate held in a public field, with
 * one field per event. Code in the assembly creates the helper and assigns the delegates it needs.
 * Each event method reads its field and does nothing when that field is null. Events with ref
 * parameters pass them on by reference, so changes a handler makes reach the code that raised the
 * event.
 */
#pragma warning disable 1591

namespace PBSymLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Runtime.CompilerServices;


    /// <summary>
    /// FHidden marks the class as hidden in the type library, and ClassInterfaceType.None means no
    /// class interface is generated, so COM clients reach it only through the EEllipse interface it
    /// implements.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class EEllipse_SinkHelper : PBSymLib.EEllipse
    {
        /// <summary>
        /// The constructor sets this to zero, and nothing in this class reads or changes it
        /// afterwards.
        /// </summary>
        public int m_dwCookie;
        public PBSymLib.EEllipse_ClickEventHandler m_ClickDelegate;
        public void Click(System.Int32 A_1, System.Int32 A_2)
        {
            if (m_ClickDelegate != null)
                m_ClickDelegate(A_1, A_2);
        }
        public PBSymLib.EEllipse_BeforeRightClickEventHandler m_BeforeRightClickDelegate;
        /// <summary>
        /// A_1 goes to the handler by reference, so a handler can change the flag and the raising
        /// code sees the new value.
        /// </summary>
        public void BeforeRightClick(ref System.Boolean A_1, System.Int32 A_2, System.Int32 A_3)
        {
            if (m_BeforeRightClickDelegate != null)
                m_BeforeRightClickDelegate(ref A_1, A_2, A_3);
        }
        public PBSymLib.EEllipse_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;
        public void BeforeDoubleClick(ref System.Boolean A_1, System.Int32 A_2, System.Int32 A_3)
        {
            if (m_BeforeDoubleClickDelegate != null)
                m_BeforeDoubleClickDelegate(ref A_1, A_2, A_3);
        }
        public PBSymLib.EEllipse_MoveEventHandler m_MoveDelegate;
        public void Move()
        {
            if (m_MoveDelegate != null)
                m_MoveDelegate();
        }
        public PBSymLib.EEllipse_BeforeDeleteEventHandler m_BeforeDeleteDelegate;
        public void BeforeDelete(ref System.Boolean A_1)
        {
            if (m_BeforeDeleteDelegate != null)
                m_BeforeDeleteDelegate(ref A_1);
        }
        public PBSymLib.EEllipse_StateChangedEventHandler m_StateChangedDelegate;
        public void StateChanged(ref System.Boolean A_1)
        {
            if (m_StateChangedDelegate != null)
                m_StateChangedDelegate(ref A_1);
        }
        public PBSymLib.EEllipse_MouseOverEventHandler m_MouseOverDelegate;
        public void MouseOver()
        {
            if (m_MouseOverDelegate != null)
                m_MouseOverDelegate();
        }
        public PBSymLib.EEllipse_MouseOutEventHandler m_MouseOutDelegate;
        public void MouseOut()
        {
            if (m_MouseOutDelegate != null)
                m_MouseOutDelegate();
        }
        public PBSymLib.EEllipse_ToolTipTextEventHandler m_ToolTipTextDelegate;
        /// <summary>
        /// The handler gets A_1 by reference and may replace the string, which then returns to the
        /// caller.
        /// </summary>
        public void ToolTipText(ref System.String A_1)
        {
            if (m_ToolTipTextDelegate != null)
                m_ToolTipTextDelegate(ref A_1);
        }
        public PBSymLib.EEllipse_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate;
        public void TimeRangeChange(System.String A_1, System.String A_2)
        {
            if (m_TimeRangeChangeDelegate != null)
                m_TimeRangeChangeDelegate(A_1, A_2);
        }
        /// <summary>
        /// Only code in this assembly can create the helper. Every delegate starts null, so each
        /// event does nothing until a handler is assigned.
        /// </summary>
        internal EEllipse_SinkHelper()
        {
            m_dwCookie = 0;
            m_ClickDelegate = null;
            m_BeforeRightClickDelegate = null;
            m_BeforeDoubleClickDelegate = null;
            m_MoveDelegate = null;
            m_BeforeDeleteDelegate = null;
            m_StateChangedDelegate = null;
            m_MouseOverDelegate = null;
            m_MouseOutDelegate = null;
            m_ToolTipTextDelegate = null;
            m_TimeRangeChangeDelegate = null;
        }
    }
}
