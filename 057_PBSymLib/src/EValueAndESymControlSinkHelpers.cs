/*
 * Adapts the EValue and ESymControl interfaces to plain delegate fields. Each EValue method is
 * invoked with the event's arguments and forwards them to the matching public delegate, or does
 * nothing when that field is null. Outside code attaches behaviour by assigning or combining
 * delegates on these public fields. Arguments passed by ref let handlers write results back to
 * whoever invoked the interface method.
 */
namespace PBSymLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Reflection.Emit;

    /// <summary>
    /// ClassInterfaceType.None stops COM interop from generating a class interface, so only the
    /// implemented interface is exposed; FHidden keeps the type out of type-library browsers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class EValue_SinkHelper : EValue
    {
        /// <summary>
        /// Each delegate field may be null, meaning no handler is attached; every forwarding method
        /// checks its own field first.
        /// </summary>
        public EValue_ClickEventHandler m_ClickDelegate;
        public EValue_DataUpdateEventHandler m_DataUpdateDelegate;
        public EValue_MouseOutEventHandler m_MouseOutDelegate;
        public EValue_MouseOverEventHandler m_MouseOverDelegate;
        public EValue_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate;
        public EValue_TimeRangeChangeUTCEventHandler m_TimeRangeChangeUTCDelegate;
        public EValue_ToolTipTextEventHandler m_ToolTipTextDelegate;
        public EValue_BeforeRightClickEventHandler m_BeforeRightClickDelegate;
        public EValue_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;
        public EValue_StateChangedEventHandler m_StateChangedDelegate;
        public EValue_MoveEventHandler m_MoveDelegate;
        public EValue_BeforeDeleteEventHandler m_BeforeDeleteDelegate;
        public int m_dwCookie;

        /// <summary>
        /// Because A_1 is passed by ref, a handler can change it and the caller sees the new value;
        /// with no handler, A_1 comes back unchanged.
        /// </summary>
        public void BeforeDelete(ref bool A_1)
        {
            if (this.m_BeforeDeleteDelegate != null)
            {
                this.m_BeforeDeleteDelegate(ref A_1);
            }
        }

        public void BeforeDoubleClick(ref bool A_1, int A_2, int A_3)
        {
            if (this.m_BeforeDoubleClickDelegate != null)
            {
                this.m_BeforeDoubleClickDelegate(ref A_1, A_2, A_3);
            }
        }

        public void BeforeRightClick(ref bool A_1, int A_2, int A_3)
        {
            if (this.m_BeforeRightClickDelegate != null)
            {
                this.m_BeforeRightClickDelegate(ref A_1, A_2, A_3);
            }
        }

        public void Click(int A_1, int A_2)
        {
            if (this.m_ClickDelegate != null)
            {
                this.m_ClickDelegate(A_1, A_2);
            }
        }

        public void DataUpdate()
        {
            if (this.m_DataUpdateDelegate != null)
            {
                this.m_DataUpdateDelegate();
            }
        }

        public void Move()
        {
            if (this.m_MoveDelegate != null)
            {
                this.m_MoveDelegate();
            }
        }

        public void MouseOut()
        {
            if (this.m_MouseOutDelegate != null)
            {
                this.m_MouseOutDelegate();
            }
        }

        public void MouseOver()
        {
            if (this.m_MouseOverDelegate != null)
            {
                this.m_MouseOverDelegate();
            }
        }

        public void StateChanged(ref bool A_1)
        {
            if (this.m_StateChangedDelegate != null)
            {
                this.m_StateChangedDelegate(ref A_1);
            }
        }

        /// <summary>
        /// With several handlers combined into one delegate, each sees the string left by the
        /// previous one. For example, if "a" is passed in and two handlers append "b" and "c", the
        /// caller gets "abc".
        /// </summary>
        public void ToolTipText(ref string A_1)
        {
            if (this.m_ToolTipTextDelegate != null)
            {
                this.m_ToolTipTextDelegate(ref A_1);
            }
        }

        public void TimeRangeChange(string A_1, string A_2)
        {
            if (this.m_TimeRangeChangeDelegate != null)
            {
                this.m_TimeRangeChangeDelegate(A_1, A_2);
            }
        }

        /// <summary>
        /// Same shape as TimeRangeChange but with the two bounds as doubles rather than strings.
        /// </summary>
        public void TimeRangeChangeUTC(double A_1, double A_2)
        {
            if (this.m_TimeRangeChangeUTCDelegate != null)
            {
                this.m_TimeRangeChangeUTCDelegate(A_1, A_2);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create instances.
        /// </summary>
        internal EValue_SinkHelper()
        {
        }
    }

    /// <summary>
    /// Declares no handler methods or delegates, only the cookie field.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class ESymControl_SinkHelper : ESymControl
    {
        public int m_dwCookie;

        internal ESymControl_SinkHelper()
        {
        }
    }
}
