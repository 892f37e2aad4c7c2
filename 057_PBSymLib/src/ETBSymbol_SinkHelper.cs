/*
 * Forwards each call on the ETBSymbol interface to the delegate held in the public field of the
 * same event, and does nothing when that field is null. Ref arguments such as cancel, value and
 * text are handed to the handler unchanged, and whatever the handler writes to them flows back to
 * the caller. With no handler, a ref argument comes back exactly as it went in. Every field starts
 * empty, so a delegate must be stored before its event has any effect.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// With no class interface generated, COM sees only the implemented interfaces, and FHidden
    /// hides the type from type library browsers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class ETBSymbol_SinkHelper : ETBSymbol
    {
        #region Event delegate variables
        public ETBSymbol_ClickEventHandler m_ClickDelegate;
        public ETBSymbol_BeforeRightClickEventHandler m_BeforeRightClickDelegate;
        public ETBSymbol_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;
        public ETBSymbol_MoveEventHandler m_MoveDelegate;
        public ETBSymbol_BeforeDeleteEventHandler m_BeforeDeleteDelegate;
        public ETBSymbol_StateChangedEventHandler m_StateChangedDelegate;
        public ETBSymbol_MouseOverEventHandler m_MouseOverDelegate;
        public ETBSymbol_MouseOutEventHandler m_MouseOutDelegate;
        public ETBSymbol_ToolTipTextEventHandler m_ToolTipTextDelegate;
        public ETBSymbol_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate;
        /// <summary>
        /// Set to zero by the constructor and otherwise untouched by this class.
        /// </summary>
        public int m_dwCookie;
        #endregion

        #region ETBSymbol Members
        public void Click(int x, int y)
        {
            if (m_ClickDelegate != null)
            {
                m_ClickDelegate(x, y);
                return;
            }
        }

        public void BeforeRightClick(ref bool cancel, int x, int y)
        {
            if (m_BeforeRightClickDelegate != null)
            {
                m_BeforeRightClickDelegate(ref cancel, x, y);
                return;
            }
        }

        public void BeforeDoubleClick(ref bool cancel, int x, int y)
        {
            if (m_BeforeDoubleClickDelegate != null)
            {
                m_BeforeDoubleClickDelegate(ref cancel, x, y);
                return;
            }
        }

        public void Move()
        {
            if (m_MoveDelegate != null)
            {
                m_MoveDelegate();
                return;
            }
        }

        public void BeforeDelete(ref bool cancel)
        {
            if (m_BeforeDeleteDelegate != null)
            {
                // Leaving cancel unchanged when no handler is set means the caller's own default
                // decides the outcome.
                m_BeforeDeleteDelegate(ref cancel);
                return;
            }
        }

        public void StateChanged(ref bool value)
        {
            if (m_StateChangedDelegate != null)
            {
                // The handler can rewrite value, and the caller reads back whatever it holds after
                // the call.
                m_StateChangedDelegate(ref value);
                return;
            }
        }

        public void MouseOver()
        {
            if (m_MouseOverDelegate != null)
            {
                m_MouseOverDelegate();
                return;
            }
        }

        public void MouseOut()
        {
            if (m_MouseOutDelegate != null)
            {
                m_MouseOutDelegate();
                return;
            }
        }

        public void ToolTipText(ref string text)
        {
            if (m_ToolTipTextDelegate != null)
            {
                m_ToolTipTextDelegate(ref text);
                return;
            }
        }

        public void TimeRangeChange(string startTime, string endTime)
        {
            if (m_TimeRangeChangeDelegate != null)
            {
                m_TimeRangeChangeDelegate(startTime, endTime);
                return;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create instances; all
        /// delegates start null, so each event is ignored until its field is assigned.
        /// </summary>
        internal ETBSymbol_SinkHelper()
            : base()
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
        #endregion
    }
}
