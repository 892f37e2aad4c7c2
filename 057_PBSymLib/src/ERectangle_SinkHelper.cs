/*
 * Relays each ERectangle call to the matching delegate field, so code that sets a field receives
 * that call. Every method checks only its own field and, when the field is null, returns without
 * doing anything, leaving any ref argument as it came in. The internal constructor clears all ten
 * delegates and the cookie, so a new instance handles nothing until its fields are filled in.
 */
namespace PBSymLib {
    
    
    /// <summary>
    /// Hidden from type library browsers, and with no class interface generated, so COM clients
    /// reach the class only through the interfaces it implements.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class ERectangle_SinkHelper : ERectangle {
        
        /// <summary>
        /// Fields are public so outside code can attach and clear handlers; assigning a field
        /// replaces the handler there, while combining with += keeps the earlier ones too.
        /// </summary>
        public ERectangle_ClickEventHandler m_ClickDelegate;
        
        public ERectangle_BeforeRightClickEventHandler m_BeforeRightClickDelegate;
        
        public ERectangle_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;
        
        public ERectangle_MoveEventHandler m_MoveDelegate;
        
        public ERectangle_BeforeDeleteEventHandler m_BeforeDeleteDelegate;
        
        public ERectangle_StateChangedEventHandler m_StateChangedDelegate;
        
        public ERectangle_MouseOverEventHandler m_MouseOverDelegate;
        
        public ERectangle_MouseOutEventHandler m_MouseOutDelegate;
        
        public ERectangle_ToolTipTextEventHandler m_ToolTipTextDelegate;
        
        public ERectangle_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate;
        
        /// <summary>
        /// Set to zero by the constructor and not read by any method in this class.
        /// </summary>
        public int m_dwCookie;
        
        public void Click(int A_1, int A_2) {
            if ((this.m_ClickDelegate != null)) {
                this.m_ClickDelegate(A_1, A_2);
                return;
            }
        }
        
        /// <summary>
        /// A_1 is passed by ref straight through to the handler, so a value the handler assigns
        /// reaches the caller; with no handler the caller gets its value back unchanged.
        /// </summary>
        public void BeforeRightClick(ref bool A_1, int A_2, int A_3) {
            if ((this.m_BeforeRightClickDelegate != null)) {
                this.m_BeforeRightClickDelegate(ref A_1, A_2, A_3);
                return;
            }
        }
        
        public void BeforeDoubleClick(ref bool A_1, int A_2, int A_3) {
            if ((this.m_BeforeDoubleClickDelegate != null)) {
                this.m_BeforeDoubleClickDelegate(ref A_1, A_2, A_3);
                return;
            }
        }
        
        public void Move() {
            if ((this.m_MoveDelegate != null)) {
                this.m_MoveDelegate();
                return;
            }
        }
        
        public void BeforeDelete(ref bool A_1) {
            if ((this.m_BeforeDeleteDelegate != null)) {
                this.m_BeforeDeleteDelegate(ref A_1);
                return;
            }
        }
        
        public void StateChanged(ref bool A_1) {
            if ((this.m_StateChangedDelegate != null)) {
                this.m_StateChangedDelegate(ref A_1);
                return;
            }
        }
        
        public void MouseOver() {
            if ((this.m_MouseOverDelegate != null)) {
                this.m_MouseOverDelegate();
                return;
            }
        }
        
        public void MouseOut() {
            if ((this.m_MouseOutDelegate != null)) {
                this.m_MouseOutDelegate();
                return;
            }
        }
        
        /// <summary>
        /// The handler may replace the string in A_1, and that text is what the caller gets back;
        /// with no handler the caller's string stays as it was.
        /// </summary>
        public void ToolTipText(ref string A_1) {
            if ((this.m_ToolTipTextDelegate != null)) {
                this.m_ToolTipTextDelegate(ref A_1);
                return;
            }
        }
        
        public void TimeRangeChange(string A_1, string A_2) {
            if ((this.m_TimeRangeChangeDelegate != null)) {
                this.m_TimeRangeChangeDelegate(A_1, A_2);
                return;
            }
        }
        
        /// <summary>
        /// Internal, so only code in this assembly can create a helper; starting every delegate at
        /// null makes each call do nothing until its field is set.
        /// </summary>
        internal ERectangle_SinkHelper() {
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
