/*
 * Connects a COM event source to .NET delegates for a set of connector events. Each add_ method
 * locks the instance, finds the connection point on first use through the weakly held container,
 * advises a new EConnector_SinkHelper that carries one delegate and its cookie, and keeps that
 * helper in a shared list. Each remove_ method finds the first helper whose delegate for that
 * event equals the argument and unadvises it by cookie. When that helper was the last one of any
 * event, it releases the connection point, so the next add starts again through Init.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace PBSymLib
{
    internal sealed partial class EConnector_EventProvider : EConnector_Event, System.IDisposable
    {
        /// <summary>
        /// Subscribes a Click handler. Every call advises its own sink, so adding the same delegate
        /// twice gives two sinks, two cookies and two list entries.
        /// </summary>
        public void add_Click(EConnector_ClickEventHandler A_1)
        {
            EConnector_SinkHelper obj;
            int num;
            // Locking on the instance serializes all add_ and remove_ methods, which share the
            // list and the connection point. The finally block releases the lock even when Init or
            // Advise throws.
            Monitor.Enter(this);
            try
            {
                // A null connection point means no subscription is live, either before the first
                // add or after a remove emptied the list. Init sets the connection point and a new
                // empty list together.
                if (m_ConnectionPoint == null)
                    Init();
                obj = new EConnector_SinkHelper();
                num = 0;
                // Advise registers the sink with the COM source and returns a cookie for this
                // registration. If it throws, the sink is never added to the list, so the list
                // holds only sinks whose Advise returned.
                m_ConnectionPoint.Advise(obj, out num);
                // The cookie is kept on the sink because remove_Click needs it for Unadvise. This
                // helper gets only its Click delegate assigned here.
                obj.m_dwCookie = num;
                obj.m_ClickDelegate = A_1;
                m_aEventSinkHelpers.Add(obj);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes one Click registration. If the list is null or empty, or nothing matches,
        /// it returns without changing anything.
        /// </summary>
        public void remove_Click(EConnector_ClickEventHandler A_1)
        {
            int a_;
            int num;
            EConnector_SinkHelper obj;
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                    return;
                // a_ holds the count before removal, and later decides whether this was the last
                // sink.
                a_ = m_aEventSinkHelpers.Count;
                num = 0;
                if (0 >= a_)
                    return;
                while (true)
                {
                    obj = (EConnector_SinkHelper) m_aEventSinkHelpers[num];
                    // Helpers for all events share one list, so the null test skips helpers made
                    // for other events. Delegate equality compares target and method list, so a
                    // separately built but equal delegate also matches. The search stops at the
                    // first match, so two adds of the same handler need two removes.
                    if (obj.m_ClickDelegate != null && obj.m_ClickDelegate.Equals(A_1))
                        break;
                    ++num;
                    if (num >= a_)
                        return;
                }
                m_aEventSinkHelpers.RemoveAt(num);
                // Unadvise with the stored cookie ends this sink's registration at the source.
                m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                // Example: with one Click sink and one Move sink, a_ is 2, so the method returns
                // and keeps the connection point. A later removal of the remaining sink sees a_ of
                // 1 and releases it. The count covers sinks of every event, not only Click.
                if (a_ > 1)
                    return;
                // Drops the runtime callable wrapper's reference to the connection point, then
                // clears both fields so the next add_ method sees null and calls Init again.
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Follows the same steps as add_Click, but the sink carries a BeforeRightClick delegate.
        /// It shares the list and the connection point with every other event.
        /// </summary>
        public void add_BeforeRightClick(EConnector_BeforeRightClickEventHandler A_1)
        {
            EConnector_SinkHelper obj;
            int num;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                obj = new EConnector_SinkHelper();
                num = 0;
                m_ConnectionPoint.Advise(obj, out num);
                obj.m_dwCookie = num;
                obj.m_BeforeRightClickDelegate = A_1;
                m_aEventSinkHelpers.Add(obj);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_Click. It matches on m_BeforeRightClickDelegate and releases the
        /// connection point only when this sink was the last one of any event.
        /// </summary>
        public void remove_BeforeRightClick(EConnector_BeforeRightClickEventHandler A_1)
        {
            int a_;
            int num;
            EConnector_SinkHelper obj;
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                    return;
                a_ = m_aEventSinkHelpers.Count;
                num = 0;
                if (0 >= a_)
                    return;
                while (true)
                {
                    obj = (EConnector_SinkHelper) m_aEventSinkHelpers[num];
                    if (obj.m_BeforeRightClickDelegate != null && obj.m_BeforeRightClickDelegate.Equals(A_1))
                        break;
                    ++num;
                    if (num >= a_)
                        return;
                }
                m_aEventSinkHelpers.RemoveAt(num);
                m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                if (a_ > 1)
                    return;
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Shares the lazy Init with the other add_ methods, so whichever event is subscribed first
        /// creates the connection point for all of them.
        /// </summary>
        public void add_BeforeDoubleClick(EConnector_BeforeDoubleClickEventHandler A_1)
        {
            EConnector_SinkHelper obj;
            int num;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                obj = new EConnector_SinkHelper();
                num = 0;
                m_ConnectionPoint.Advise(obj, out num);
                obj.m_dwCookie = num;
                obj.m_BeforeDoubleClickDelegate = A_1;
                m_aEventSinkHelpers.Add(obj);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// A delegate registered under another event never matches here, even if it is equal,
        /// because only the BeforeDoubleClick field is compared.
        /// </summary>
        public void remove_BeforeDoubleClick(EConnector_BeforeDoubleClickEventHandler A_1)
        {
            int a_;
            int num;
            EConnector_SinkHelper obj;
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                    return;
                a_ = m_aEventSinkHelpers.Count;
                num = 0;
                if (0 >= a_)
                    return;
                while (true)
                {
                    obj = (EConnector_SinkHelper) m_aEventSinkHelpers[num];
                    if (obj.m_BeforeDoubleClickDelegate != null && obj.m_BeforeDoubleClickDelegate.Equals(A_1))
                        break;
                    ++num;
                    if (num >= a_)
                        return;
                }
                m_aEventSinkHelpers.RemoveAt(num);
                m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                if (a_ > 1)
                    return;
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Each Move registration costs one Advise call and one list entry, the same as the other
        /// events.
        /// </summary>
        public void add_Move(EConnector_MoveEventHandler A_1)
        {
            EConnector_SinkHelper obj;
            int num;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                obj = new EConnector_SinkHelper();
                num = 0;
                m_ConnectionPoint.Advise(obj, out num);
                obj.m_dwCookie = num;
                obj.m_MoveDelegate = A_1;
                m_aEventSinkHelpers.Add(obj);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// A null A_1 matches nothing, because stored delegates pass the first test only when they
        /// are non-null, and Equals with null returns false.
        /// </summary>
        public void remove_Move(EConnector_MoveEventHandler A_1)
        {
            int a_;
            int num;
            EConnector_SinkHelper obj;
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                    return;
                a_ = m_aEventSinkHelpers.Count;
                num = 0;
                if (0 >= a_)
                    return;
                while (true)
                {
                    obj = (EConnector_SinkHelper) m_aEventSinkHelpers[num];
                    if (obj.m_MoveDelegate != null && obj.m_MoveDelegate.Equals(A_1))
                        break;
                    ++num;
                    if (num >= a_)
                        return;
                }
                m_aEventSinkHelpers.RemoveAt(num);
                m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                // As in the other remove_ methods, a_ counts sinks of all events, so a remaining
                // sink for any event keeps the connection point alive.
                if (a_ > 1)
                    return;
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// A BeforeDelete subscription advises a new sink and appends it. The list order follows
        /// subscription order across all events.
        /// </summary>
        public void add_BeforeDelete(EConnector_BeforeDeleteEventHandler A_1)
        {
            EConnector_SinkHelper obj;
            int num;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                obj = new EConnector_SinkHelper();
                num = 0;
                m_ConnectionPoint.Advise(obj, out num);
                obj.m_dwCookie = num;
                obj.m_BeforeDeleteDelegate = A_1;
                m_aEventSinkHelpers.Add(obj);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Only the first matching BeforeDelete helper is removed. Later duplicates stay advised
        /// until further calls remove them.
        /// </summary>
        public void remove_BeforeDelete(EConnector_BeforeDeleteEventHandler A_1)
        {
            int a_;
            int num;
            EConnector_SinkHelper obj;
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                    return;
                a_ = m_aEventSinkHelpers.Count;
                num = 0;
                if (0 >= a_)
                    return;
                while (true)
                {
                    obj = (EConnector_SinkHelper) m_aEventSinkHelpers[num];
                    if (obj.m_BeforeDeleteDelegate != null && obj.m_BeforeDeleteDelegate.Equals(A_1))
                        break;
                    ++num;
                    if (num >= a_)
                        return;
                }
                m_aEventSinkHelpers.RemoveAt(num);
                m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                if (a_ > 1)
                    return;
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same lazy Init and per-handler Advise as the other add_ methods, storing the delegate in
        /// m_StateChangedDelegate.
        /// </summary>
        public void add_StateChanged(EConnector_StateChangedEventHandler A_1)
        {
            EConnector_SinkHelper obj;
            int num;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                obj = new EConnector_SinkHelper();
                num = 0;
                m_ConnectionPoint.Advise(obj, out num);
                obj.m_dwCookie = num;
                obj.m_StateChangedDelegate = A_1;
                m_aEventSinkHelpers.Add(obj);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the first sink whose StateChanged delegate equals A_1, unadvises it, and tears
        /// down the connection point when it was the only sink left.
        /// </summary>
        public void remove_StateChanged(EConnector_StateChangedEventHandler A_1)
        {
            int a_;
            int num;
            EConnector_SinkHelper obj;
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                    return;
                a_ = m_aEventSinkHelpers.Count;
                num = 0;
                if (0 >= a_)
                    return;
                while (true)
                {
                    obj = (EConnector_SinkHelper) m_aEventSinkHelpers[num];
                    if (obj.m_StateChangedDelegate != null && obj.m_StateChangedDelegate.Equals(A_1))
                        break;
                    ++num;
                    if (num >= a_)
                        return;
                }
                m_aEventSinkHelpers.RemoveAt(num);
                m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                if (a_ > 1)
                    return;
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// MouseOver handlers each get their own sink and cookie, so the source holds one advise
        /// per handler.
        /// </summary>
        public void add_MouseOver(EConnector_MouseOverEventHandler A_1)
        {
            EConnector_SinkHelper obj;
            int num;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                obj = new EConnector_SinkHelper();
                num = 0;
                m_ConnectionPoint.Advise(obj, out num);
                obj.m_dwCookie = num;
                obj.m_MouseOverDelegate = A_1;
                m_aEventSinkHelpers.Add(obj);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The linear search is proportional to the number of sinks for all events, not only
        /// MouseOver ones.
        /// </summary>
        public void remove_MouseOver(EConnector_MouseOverEventHandler A_1)
        {
            int a_;
            int num;
            EConnector_SinkHelper obj;
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                    return;
                a_ = m_aEventSinkHelpers.Count;
                num = 0;
                if (0 >= a_)
                    return;
                while (true)
                {
                    obj = (EConnector_SinkHelper) m_aEventSinkHelpers[num];
                    if (obj.m_MouseOverDelegate != null && obj.m_MouseOverDelegate.Equals(A_1))
                        break;
                    ++num;
                    if (num >= a_)
                        return;
                }
                m_aEventSinkHelpers.RemoveAt(num);
                m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                if (a_ > 1)
                    return;
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adds a MouseOut handler with the same lock, lazy Init and Advise sequence.
        /// </summary>
        public void add_MouseOut(EConnector_MouseOutEventHandler A_1)
        {
            EConnector_SinkHelper obj;
            int num;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                obj = new EConnector_SinkHelper();
                num = 0;
                m_ConnectionPoint.Advise(obj, out num);
                obj.m_dwCookie = num;
                obj.m_MouseOutDelegate = A_1;
                m_aEventSinkHelpers.Add(obj);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// After teardown both fields are null, so a later remove_ call returns at the first check
        /// until an add_ call runs Init again.
        /// </summary>
        public void remove_MouseOut(EConnector_MouseOutEventHandler A_1)
        {
            int a_;
            int num;
            EConnector_SinkHelper obj;
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                    return;
                a_ = m_aEventSinkHelpers.Count;
                num = 0;
                if (0 >= a_)
                    return;
                while (true)
                {
                    obj = (EConnector_SinkHelper) m_aEventSinkHelpers[num];
                    if (obj.m_MouseOutDelegate != null && obj.m_MouseOutDelegate.Equals(A_1))
                        break;
                    ++num;
                    if (num >= a_)
                        return;
                }
                m_aEventSinkHelpers.RemoveAt(num);
                m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                if (a_ > 1)
                    return;
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the ToolTipText delegate on a freshly advised sink. Unlike the earlier steps, the
        /// delegate is set only after Advise has returned.
        /// </summary>
        public void add_ToolTipText(EConnector_ToolTipTextEventHandler A_1)
        {
            EConnector_SinkHelper obj;
            int num;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                obj = new EConnector_SinkHelper();
                num = 0;
                m_ConnectionPoint.Advise(obj, out num);
                obj.m_dwCookie = num;
                obj.m_ToolTipTextDelegate = A_1;
                m_aEventSinkHelpers.Add(obj);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches only on m_ToolTipTextDelegate and otherwise follows the same
        /// remove-then-unadvise order as the other remove_ methods.
        /// </summary>
        public void remove_ToolTipText(EConnector_ToolTipTextEventHandler A_1)
        {
            int a_;
            int num;
            EConnector_SinkHelper obj;
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                    return;
                a_ = m_aEventSinkHelpers.Count;
                num = 0;
                if (0 >= a_)
                    return;
                while (true)
                {
                    obj = (EConnector_SinkHelper) m_aEventSinkHelpers[num];
                    if (obj.m_ToolTipTextDelegate != null && obj.m_ToolTipTextDelegate.Equals(A_1))
                        break;
                    ++num;
                    if (num >= a_)
                        return;
                }
                m_aEventSinkHelpers.RemoveAt(num);
                m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                if (a_ > 1)
                    return;
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The TimeRangeChange sink joins the shared list, so it also delays release of the
        /// connection point for every other event.
        /// </summary>
        public void add_TimeRangeChange(EConnector_TimeRangeChangeEventHandler A_1)
        {
            EConnector_SinkHelper obj;
            int num;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                obj = new EConnector_SinkHelper();
                num = 0;
                m_ConnectionPoint.Advise(obj, out num);
                obj.m_dwCookie = num;
                obj.m_TimeRangeChangeDelegate = A_1;
                m_aEventSinkHelpers.Add(obj);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Last of the remove_ methods. The teardown branch clears the same two fields, keeping the
        /// rule that both are null or both are set.
        /// </summary>
        public void remove_TimeRangeChange(EConnector_TimeRangeChangeEventHandler A_1)
        {
            int a_;
            int num;
            EConnector_SinkHelper obj;
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                    return;
                a_ = m_aEventSinkHelpers.Count;
                num = 0;
                if (0 >= a_)
                    return;
                while (true)
                {
                    obj = (EConnector_SinkHelper) m_aEventSinkHelpers[num];
                    if (obj.m_TimeRangeChangeDelegate != null && obj.m_TimeRangeChangeDelegate.Equals(A_1))
                        break;
                    ++num;
                    if (num >= a_)
                        return;
                }
                m_aEventSinkHelpers.RemoveAt(num);
                m_ConnectionPoint.Unadvise(obj.m_dwCookie);
                if (a_ > 1)
                    return;
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Asks the source container for the connection point of the event interface named by riid,
        /// and starts a new sink list. It is reached only from an add_ method, with the lock held,
        /// when m_ConnectionPoint is null.
        /// </summary>
        private void Init()
        {
            IConnectionPoint ppCP;
            // The interface ID of the outgoing interface on which the sinks are advised. If the
            // source does not expose a connection point for it, FindConnectionPoint fails.
            var riid = new System.Guid("306B906D-A78B-449C-BB04-0D5572D0FE69");
            ((IConnectionPointContainer) m_wkConnectionPointContainer.Target).FindConnectionPoint(ref riid,
                out ppCP);
            // Both fields are set here and cleared together in the remove_ methods, so a null list
            // goes with a null connection point. This is why the remove_ methods test only the
            // list.
            m_ConnectionPoint = ppCP;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// A_1 must implement IConnectionPointContainer, or the cast throws InvalidCastException.
        /// No connection point is looked up until the first add_ call.
        /// </summary>
        public EConnector_EventProvider(object A_1)
        {
            // The weak reference, with trackResurrection false, keeps the provider from holding
            // the source alive. Once the source has been collected, Target returns null, which
            // Init then casts and calls.
            m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer) A_1, false);
        }

        /// <summary>
        /// After the direct call to Cleanup, SuppressFinalize keeps the finalizer from running a
        /// second time for this object.
        /// </summary>
        public void Dispose()
        {
            Cleanup();
            System.GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// The source's container, held weakly and read only by Init.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// One EConnector_SinkHelper per live subscription of any event. It is null until Init runs
        /// and again after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// The connection point all sinks are advised on. It is non-null exactly while the list is
        /// non-null.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
    }
}
