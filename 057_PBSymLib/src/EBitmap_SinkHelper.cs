/*
 * Receives EBitmap callbacks and forwards each one to its matching public delegate field. Each
 * method checks only its own field and does nothing when that field is null, so a callback with no
 * handler is dropped. The ref parameters let a handler write a value back to the caller: a bool
 * flag on the Before calls, or replacement tooltip text.
 */
#pragma warning disable 1591

namespace PBSymLib
{
    /// <summary>
    /// These attributes hide the type from type library browsers and give it no class interface of
    /// its own, so callers reach its members only through EBitmap.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class EBitmap_SinkHelper : EBitmap
    {
        /// <summary>
        /// The constructor is internal, so only this assembly creates sinks, and each one starts
        /// with no handlers and a zero cookie.
        /// </summary>
        internal EBitmap_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ClickDelegate = null;
            this.m_BeforeRightClickDelegate = null;
            this.m_BeforeDoubleClickDelegate = null;
            this.m_MoveDelegate = null;
            this.m_BeforeDeleteDelegate = null;
            this.m_MouseOverDelegate = null;
            this.m_MouseOutDelegate = null;
            this.m_ToolTipTextDelegate = null;
        }

        public EBitmap_ClickEventHandler m_ClickDelegate;
        public EBitmap_BeforeRightClickEventHandler m_BeforeRightClickDelegate;
        public EBitmap_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;
        public EBitmap_MoveEventHandler m_MoveDelegate;
        public EBitmap_BeforeDeleteEventHandler m_BeforeDeleteDelegate;
        public EBitmap_MouseOverEventHandler m_MouseOverDelegate;
        public EBitmap_MouseOutEventHandler m_MouseOutDelegate;
        public EBitmap_ToolTipTextEventHandler m_ToolTipTextDelegate;
        /// <summary>
        /// Stays zero unless code outside this class sets it, and nothing here reads it.
        /// </summary>
        public int m_dwCookie;

        public void Click(int A_1, int A_2)
        {
            if (m_ClickDelegate != null)
            {
                m_ClickDelegate(A_1, A_2);
            }
        }

        /// <summary>
        /// A_1 is passed by ref, so a value the handler sets reaches the caller of this method;
        /// with no handler it comes back unchanged.
        /// </summary>
        public void BeforeRightClick(ref bool A_1, int A_2, int A_3)
        {
            if (m_BeforeRightClickDelegate != null)
            {
                m_BeforeRightClickDelegate(ref A_1, A_2, A_3);
            }
        }

        public void BeforeDoubleClick(ref bool A_1, int A_2, int A_3)
        {
            if (m_BeforeDoubleClickDelegate != null)
            {
                m_BeforeDoubleClickDelegate(ref A_1, A_2, A_3);
            }
        }

        public void Move()
        {
            if (m_MoveDelegate != null)
            {
                m_MoveDelegate();
            }
        }

        public void BeforeDelete(ref bool A_1)
        {
            if (m_BeforeDeleteDelegate != null)
            {
                m_BeforeDeleteDelegate(ref A_1);
            }
        }

        public void MouseOver()
        {
            if (m_MouseOverDelegate != null)
            {
                m_MouseOverDelegate();
            }
        }

        public void MouseOut()
        {
            if (m_MouseOutDelegate != null)
            {
                m_MouseOutDelegate();
            }
        }

        /// <summary>
        /// With no handler set, A_1 keeps whatever string the caller passed in.
        /// </summary>
        public void ToolTipText(ref string A_1)
        {
            if (m_ToolTipTextDelegate != null)
            {
                m_ToolTipTextDelegate(ref A_1);
            }
        }
    }
}
