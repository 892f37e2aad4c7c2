/*
 * Receives event calls through the ELine interface and forwards each one to the matching public
 * delegate field, doing nothing when that field is null. The constructor is internal, so only code
 * in the same assembly creates the helper and then sets or clears its delegate fields. Each
 * callback copies its field into a local before testing it, so if the field is cleared between the
 * test and the call, the call still runs on the copied delegate rather than on null.
 */
#pragma warning disable 1591

namespace PBSymLib
{
    using System.ComponentModel.Design;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Forms;

    /// <summary>
    /// With ClassInterfaceType.None, COM clients see only the implemented ELine interface, not a
    /// generated class interface, and FHidden keeps the type out of type library browsers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class ELine_SinkHelper : PBSymLib.ELine
    {
        public void Click(int A_1, int A_2)
        {
            // Reading the field once means the null test and the invocation use the same delegate
            // even if another thread reassigns the field.
            ELine_ClickEventHandler clickDelegate = this.m_ClickDelegate;
            if (clickDelegate != null)
            {
                clickDelegate(A_1, A_2);
            }
        }

        /// <summary>
        /// A_1 is passed by ref, so a value the handler assigns to it reaches the caller; with no
        /// handler the caller's value is left as it was.
        /// </summary>
        public void BeforeRightClick(ref bool A_1, int A_2, int A_3)
        {
            ELine_BeforeRightClickEventHandler beforeRightClickDelegate = this.m_BeforeRightClickDelegate;
            if (beforeRightClickDelegate != null)
            {
                beforeRightClickDelegate(ref A_1, A_2, A_3);
            }
        }

        public void BeforeDoubleClick(ref bool A_1, int A_2, int A_3)
        {
            ELine_BeforeDoubleClickEventHandler beforeDoubleClickDelegate = this.m_BeforeDoubleClickDelegate;
            if (beforeDoubleClickDelegate != null)
            {
                beforeDoubleClickDelegate(ref A_1, A_2, A_3);
            }
        }

        public void Move()
        {
            ELine_MoveEventHandler moveDelegate = this.m_MoveDelegate;
            if (moveDelegate != null)
            {
                moveDelegate();
            }
        }

        /// <summary>
        /// As with the click callbacks, a handler's write to A_1 flows back to the caller through
        /// the ref parameter.
        /// </summary>
        public void BeforeDelete(ref bool A_1)
        {
            ELine_BeforeDeleteEventHandler beforeDeleteDelegate = this.m_BeforeDeleteDelegate;
            if (beforeDeleteDelegate != null)
            {
                beforeDeleteDelegate(ref A_1);
            }
        }

        public void StateChanged(ref bool A_1)
        {
            ELine_StateChangedEventHandler stateChangedDelegate = this.m_StateChangedDelegate;
            if (stateChangedDelegate != null)
            {
                stateChangedDelegate(ref A_1);
            }
        }

        public void MouseOver()
        {
            ELine_MouseOverEventHandler mouseOverDelegate = this.m_MouseOverDelegate;
            if (mouseOverDelegate != null)
            {
                mouseOverDelegate();
            }
        }

        public void MouseOut()
        {
            ELine_MouseOutEventHandler mouseOutDelegate = this.m_MouseOutDelegate;
            if (mouseOutDelegate != null)
            {
                mouseOutDelegate();
            }
        }

        /// <summary>
        /// The handler may replace A_1 with a different string, which the caller then sees; with no
        /// handler the caller's string is left unchanged.
        /// </summary>
        public void ToolTipText(ref string A_1)
        {
            ELine_ToolTipTextEventHandler toolTipTextDelegate = this.m_ToolTipTextDelegate;
            if (toolTipTextDelegate != null)
            {
                toolTipTextDelegate(ref A_1);
            }
        }

        public void TimeRangeChange(string A_1, string A_2)
        {
            ELine_TimeRangeChangeEventHandler timeRangeChangeDelegate = this.m_TimeRangeChangeDelegate;
            if (timeRangeChangeDelegate != null)
            {
                timeRangeChangeDelegate(A_1, A_2);
            }
        }

        /// <summary>
        /// Every delegate starts null, so each callback is a no-op until a handler is assigned.
        /// </summary>
        internal ELine_SinkHelper()
        {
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

        /// <summary>
        /// Assigning to this public field replaces any earlier handler, but a combined multicast
        /// delegate stored here invokes all of its handlers in order.
        /// </summary>
        public ELine_ClickEventHandler m_ClickDelegate;

        public ELine_BeforeRightClickEventHandler m_BeforeRightClickDelegate;

        public ELine_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;

        public ELine_MoveEventHandler m_MoveDelegate;

        public ELine_BeforeDeleteEventHandler m_BeforeDeleteDelegate;

        public ELine_StateChangedEventHandler m_StateChangedDelegate;

        public ELine_MouseOverEventHandler m_MouseOverDelegate;

        public ELine_MouseOutEventHandler m_MouseOutDelegate;

        public ELine_ToolTipTextEventHandler m_ToolTipTextDelegate;

        public ELine_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate;

        /// <summary>
        /// Starts at zero and is only stored by this class; no code here reads it.
        /// </summary>
        public int m_dwCookie;
    }
}
