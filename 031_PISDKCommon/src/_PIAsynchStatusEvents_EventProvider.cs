namespace PISDKCommon;

using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Provides support for firing events back to a client.
/// </summary>
/// <remarks>
/// THIS IS AN INTERNAL CLASS. DO NOT USE IN CLIENT APPLICATIONS.
/// This class was created by converting a COM class.
/// </remarks>
internal sealed partial class _PIAsynchStatusEvents_EventProvider : _PIAsynchStatusEvents_Event, IDisposable
{
    /// <summary>
    /// The Connection Point container.
    /// </summary>
    /// <remarks>
    /// This is where we will find the connection point associated with the events we are interested in.
    /// </remarks>
    private IConnectionPointContainer m_ConnectionPointContainer = null!;

    /// <summary>
    /// A list of <see cref="_PIAsynchStatusEvents_SinkHelper"/> objects.
    /// </summary>
    /// <remarks>
    /// The client sink is held in the event sink helper object.
    /// </remarks>
    private ArrayList m_aEventSinkHelpers = null!;

    /// <summary>
    /// The COM connection point.
    /// </summary>
    private IConnectionPoint m_ConnectionPoint = null!;

    /// <summary>
    /// Finds the connection point the client is interested in, then sets it up.
    /// </summary>
    private void Init()
    {
        IConnectionPoint TempConnectionPoint = null!;
        // Guid(byte[]) requires exactly 16 bytes. This identifier selects the event interface the
        // sink helper implements.
        Guid EventGUID = new(new byte[] { 0x62, 0x94, 0xfc, 0x36, 0x34, 0x53, 0xd2, 0x11, 0xbe, 0xfa, 0x0, 0x60, 0xb0, 0x29, 0x1, 0x78 });
        // The cast on the next line adds nothing. The out parameter is already an
        // IConnectionPoint.
        this.m_ConnectionPointContainer.FindConnectionPoint(ref EventGUID, out TempConnectionPoint);
        m_ConnectionPoint = (IConnectionPoint)TempConnectionPoint;
        // The sink list is created along with the connection point. The remove methods take a null
        // list to mean nothing is connected.
        m_aEventSinkHelpers = new ArrayList();
    }

    /// <summary>
    /// Registers a method to be called when the source signals 
    /// the <see cref="PIAsynchStatus"/> class's OnStatusChange event.
    /// </summary>
    /// <param name="a">
    /// Delegate (event handler) to be called.
    /// </param>
    public void add_OnStatusChange(_PIAsynchStatusEvents_OnStatusChangeEventHandler a)
    {
        // Add and remove share one lock so that the lazy Init and the sink list are not raced by
        // concurrent subscribers.
        lock (this)
        {
            // The connection is made on the first subscription. It is made again after the last
            // removal has cleared the connection point.
            if (m_ConnectionPoint == null)
            {
                this.Init();
            }

            // Each subscription gets its own sink and its own Advise call. A handler added twice
            // therefore receives every event twice.
            _PIAsynchStatusEvents_SinkHelper SinkHelper = new();
            int cookie = 0;
            // Advise runs before the sink joins the list. If it throws, nothing is recorded.
            this.m_ConnectionPoint.Advise(SinkHelper, out cookie);
            SinkHelper.m_dwCookie = cookie;

            // Events arriving between Advise and this assignment find a null delegate and are
            // dropped.
            SinkHelper.m_OnStatusChangeDelegate = a;
            m_aEventSinkHelpers.Add(SinkHelper);
        }
    }

    /// <summary>
    /// Unregisters a method from the source's 
    /// <see cref="PIAsynchStatus"/> class's OnStatusChange event.
    /// </summary>
    /// <param name="a">
    /// Equivalent to a pointer to the previously registered method.
    /// Returns without doing anything if this delegate was not 
    /// previously registered with the src object.
    /// </param>
    public void remove_OnStatusChange(_PIAsynchStatusEvents_OnStatusChangeEventHandler a)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers != null)
            {
                int Index, Count;
                _PIAsynchStatusEvents_SinkHelper SinkHelper;

                // Loop through all the sinks looking for this delegate.
                Count = m_aEventSinkHelpers.Count;
                for (Index = 0; Index < Count; Index++)
                {
                    SinkHelper = (_PIAsynchStatusEvents_SinkHelper)m_aEventSinkHelpers[Index];
                    if ((SinkHelper.m_OnStatusChangeDelegate != null))
                    {
                        // Delegate equality compares target and method. Only the first matching
                        // sink is removed.
                        if ((SinkHelper.m_OnStatusChangeDelegate.Equals(a)))
                        {
                            // The loop breaks right after this removal, so the shifted indexes are
                            // never read.
                            m_aEventSinkHelpers.RemoveAt(Index);
                            m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);

                            // Count is the size before removal and covers sinks of both events, so
                            // 1 means the shared list is now empty. Init runs again on the next
                            // add.
                            if (Count <= 1)
                            {
                                // There are no more sinks, clean up.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null!;
                                m_aEventSinkHelpers = null!;
                            }

                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registers a method to be called when the source signals 
    /// the <see cref="PIAsynchStatus"/> class's OnProgressChange event.
    /// </summary>
    /// <param name="a">
    /// Delegate (event handler) to be called.
    /// </param>
    public void add_OnProgressChange(_PIAsynchStatusEvents_OnProgressChangeEventHandler a)
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
            {
                this.Init();
            }

            _PIAsynchStatusEvents_SinkHelper SinkHelper = new();
            int cookie = 0;
            this.m_ConnectionPoint.Advise(SinkHelper, out cookie);
            SinkHelper.m_dwCookie = cookie;

            SinkHelper.m_OnProgressChangeDelegate = a;
            m_aEventSinkHelpers.Add(SinkHelper);
        }
    }

    /// <summary>
    /// Unregisters a method from the source's 
    /// <see cref="PIAsynchStatus"/> class's OnProgressChange event.
    /// </summary>
    /// <param name="a">
    /// Equivalent to a pointer to the previously registered method.
    /// Returns without doing anything if this delegate was not 
    /// previously registered with the src object.
    /// </param>
    public void remove_OnProgressChange(_PIAsynchStatusEvents_OnProgressChangeEventHandler a)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers != null)
            {
                int Index, Count;
                _PIAsynchStatusEvents_SinkHelper SinkHelper;

                // Loop through all the sinks looking for this delegate.
                Count = m_aEventSinkHelpers.Count;
                for (Index = 0; Index < Count; Index++)
                {
                    SinkHelper = (_PIAsynchStatusEvents_SinkHelper)m_aEventSinkHelpers[Index];
                    if ((SinkHelper.m_OnProgressChangeDelegate != null))
                    {
                        if ((SinkHelper.m_OnProgressChangeDelegate.Equals(a)))

                        {
                            // Same rule as remove_OnStatusChange. The list is shared, so cleanup
                            // waits until no sink of either event remains.
                            m_aEventSinkHelpers.RemoveAt(Index);
                            m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);

                            if (Count <= 1)
                            {
                                // There are no more sinks, clean up.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null!;
                                m_aEventSinkHelpers = null!;
                            }

                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="_PIAsynchStatusEvents_EventProvider"/> class.
    /// </summary>
    /// <param name="a">
    /// Object. The PIAsynchStatus instance being watched.
    /// </param>
    public _PIAsynchStatusEvents_EventProvider(object a)
    {
        // The watched object must implement IConnectionPointContainer, or the cast throws
        // InvalidCastException. No connection is made until the first handler is added.
        this.m_ConnectionPointContainer = (IConnectionPointContainer)a;
    }

    /// <summary>
    /// Called by managed code to release resources.
    /// </summary>
    public void Dispose()
    {
        this.ReleaseSinks();
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Unadvises every sink and releases the connection point.
    /// </summary>
    private void ReleaseSinks()
    {
        lock (this)
        {
            if (m_ConnectionPoint != null)
            {
                foreach (_PIAsynchStatusEvents_SinkHelper SinkHelper in m_aEventSinkHelpers)
                {
                    m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
                }

                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null!;
                m_aEventSinkHelpers = null!;
            }
        }
    }
}
