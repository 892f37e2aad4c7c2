/*
 * Receives polyline events through the EPolyline members and relays each one to its own delegate
 * field. Every event method checks its field first and returns without effect when that field is
 * null, so events with no handler are dropped. The constructor leaves every delegate null and the
 * cookie at zero. Handlers and the cookie are assigned later through the public fields.
 */
namespace PBSymLib
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients see only the implemented interface and no
    /// generated class interface; FHidden marks the type as hidden in type library browsers.
    /// </summary>
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class EPolyline_SinkHelper : global::PBSymLib.EPolyline {
        /// <summary>
        /// Each delegate field stays null until a handler is assigned, and only the matching event
        /// method reads it.
        /// </summary>
        public global::PBSymLib.EPolyline_ClickEventHandler m_ClickDelegate;
        
        public global::PBSymLib.EPolyline_BeforeRightClickEventHandler m_BeforeRightClickDelegate;
        
        public global::PBSymLib.EPolyline_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;
        
        public global::PBSymLib.EPolyline_MoveEventHandler m_MoveDelegate;
        
        public global::PBSymLib.EPolyline_BeforeDeleteEventHandler m_BeforeDeleteDelegate;
        
        public global::PBSymLib.EPolyline_StateChangedEventHandler m_StateChangedDelegate;
        
        public global::PBSymLib.EPolyline_MouseOverEventHandler m_MouseOverDelegate;
        
        public global::PBSymLib.EPolyline_MouseOutEventHandler m_MouseOutDelegate;
        
        public global::PBSymLib.EPolyline_ToolTipTextEventHandler m_ToolTipTextDelegate;
        
        public global::PBSymLib.EPolyline_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate;
        
        // Cookie for maintaining a connection with the connection point.
        public int m_dwCookie;

        /// <summary>
        /// Both integers are passed to the handler unchanged.
        /// </summary>
        public void Click(int A_1, int A_2) {
            if ((this.m_ClickDelegate != null)) {
                this.m_ClickDelegate(A_1, A_2);
            }
        }

        /// <summary>
        /// The flag is passed by ref, so a value the handler sets flows back to the caller; with no
        /// handler it keeps the caller's value.
        /// </summary>
        public void BeforeRightClick(ref bool A_1, int A_2, int A_3) {
            if ((this.m_BeforeRightClickDelegate != null)) {
                this.m_BeforeRightClickDelegate(ref A_1, A_2, A_3);
            }
        }

        public void BeforeDoubleClick(ref bool A_1, int A_2, int A_3) {
            if ((this.m_BeforeDoubleClickDelegate != null)) {
                this.m_BeforeDoubleClickDelegate(ref A_1, A_2, A_3);
            }
        }

        public void Move() {
            if ((this.m_MoveDelegate != null)) {
                this.m_MoveDelegate();
            }
        }

        public void BeforeDelete(ref bool A_1) {
            if ((this.m_BeforeDeleteDelegate != null)) {
                this.m_BeforeDeleteDelegate(ref A_1);
            }
        }

        public void StateChanged(ref bool A_1) {
            if ((this.m_StateChangedDelegate != null)) {
                this.m_StateChangedDelegate(ref A_1);
            }
        }

        public void MouseOver() {
            if ((this.m_MouseOverDelegate != null)) {
                this.m_MouseOverDelegate();
            }
        }

        public void MouseOut() {
            if ((this.m_MouseOutDelegate != null)) {
                this.m_MouseOutDelegate();
            }
        }

        /// <summary>
        /// The handler may replace the string through ref; with no handler the caller's string is
        /// left as it was.
        /// </summary>
        public void ToolTipText(ref string A_1) {
            if ((this.m_ToolTipTextDelegate != null)) {
                this.m_ToolTipTextDelegate(ref A_1);
            }
        }

        /// <summary>
        /// Both strings are passed by value, so changes the handler makes to them do not reach the
        /// caller.
        /// </summary>
        public void TimeRangeChange(string A_1, string A_2) {
            if ((this.m_TimeRangeChangeDelegate != null)) {
                this.m_TimeRangeChangeDelegate(A_1, A_2);
            }
        }

        /// <summary>
        /// Being internal, the constructor can only be called from within this assembly; the
        /// explicit resets match the runtime defaults.
        /// </summary>
        internal EPolyline_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_ClickDelegate = null;
            this.m_BeforeRightClickDelegate = null;
            this.m_BeforeDoubleClickDelegate = null;
            this.m_MoveDelegate = null;
            this.m_BeforeDeleteDelegate = null;
            this.m_StateChangedDelegate = null;
            this.m_MouseOverDelegate = null;
            this.m_MouseOutDelegate = null;
            this.m_ToolTipTextDelegate = null;
            this.m_TimeRangeChangeDelegate = null;
        }
    }
}
