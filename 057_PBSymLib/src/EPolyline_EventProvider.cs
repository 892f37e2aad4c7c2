/*
 * Connects .NET handlers to events that a COM host object raises through one connection point,
 * shared by ten events. The constructor only stores a weak reference to the host, and the
 * connection point is looked up lazily by Init on the first add_ call. Each add_ method advises a
 * new sink helper for one delegate and records it, with its cookie, in a shared list. Each remove_
 * method finds the first helper holding an equal delegate and unadvises it; if that helper was the
 * list's only entry, it releases the connection point so the next add_ starts over. Every add_ and
 * remove_ call holds a lock on this instance.
 */
#pragma warning disable 1591

namespace PBSymLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    using System.Threading;

    /// <summary>
    ///    Wrapper class handles the event related interface
    ///    implementations [from com to clr] and event management
    /// </summary>
    internal sealed partial class EPolyline_EventProvider : EPolyline_Event, IDisposable {

        // ctor
        public EPolyline_EventProvider(object host) {
            // The cast runs here, so a host that does not implement IConnectionPointContainer
            // fails now with InvalidCastException rather than at the first subscription. Because
            // it is held only through a WeakReference, this provider does not by itself keep the
            // host alive.
            m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)host);
        }

        // called lazily
        private void Init() {
            // Runs only while the caller holds the lock on this and m_ConnectionPoint is null. It
            // fills both the connection point and a new empty helper list, and the add_ methods
            // use both right after it returns.
            IConnectionPoint connectionPoint = null;
            // Interface ID of the event interface whose connection point is requested.
            // FindConnectionPoint takes it by ref, so it must be held in a local variable.
            Guid g = new Guid(new byte[] { 225, 74, 211, 5, 59, 223, 211, 17, 150, 245, 0, 192, 79, 2, 18, 26 });

            ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref g, out connectionPoint);

            // If FindConnectionPoint throws, control leaves Init before this assignment, so
            // m_ConnectionPoint stays null and the next add_ call runs Init again. The same
            // applies if the host has been collected: Target is then null, the cast gives null and
            // the call throws.
            m_ConnectionPoint = (IConnectionPoint)connectionPoint;
            // remove_ sets this list to null at the same time as the connection point, so between
            // calls the two are either both set or both null.
            m_aEventSinkHelpers = new ArrayList();
        }

        // instance data
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one EPolyline_SinkHelper for each successful add_ call, across all ten events. Its
        /// size decides when the connection is released, and adding the same delegate twice gives
        /// two separate entries.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null before the first add_ call and again after the last helper is removed. The add_
        /// methods treat a non-null value as the sign that Init has already run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        // Event: Click
        public void add_Click(EPolyline_ClickEventHandler A_1) {
            // lockTaken lets the finally block call Monitor.Exit only when Enter actually acquired
            // the lock, so an exception inside Enter never leads to an Exit on a lock that is not
            // held.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // setup connection if first time
                if (m_ConnectionPoint == null) { Init(); }

                // Each handler gets its own helper and its own Advise call, so the host holds one
                // advised sink per subscribed delegate rather than one shared sink that fans out.
                EPolyline_SinkHelper sinkHelper = new EPolyline_SinkHelper();
                int iCookie = 0;
                // Advise runs before the helper is added to the list. If Advise throws, nothing is
                // stored, so the list only ever holds helpers the host accepted.
                m_ConnectionPoint.Advise(sinkHelper, out iCookie);
                // Unadvise accepts only this cookie, so it is kept on the helper for the matching
                // remove_ call.
                sinkHelper.m_dwCookie = iCookie;
                // Only the Click field is set here, and remove_Click matches helpers on that field
                // alone.
                sinkHelper.m_ClickDelegate = A_1;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                // Because this is in finally, an exception from Init or Advise still releases the
                // lock for other threads.
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: Click
        public void remove_Click(EPolyline_ClickEventHandler A_1) {
            // Same locking as add_Click, so a remove_ call cannot run between another thread's
            // Advise and its list insert.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // check if currently advised
                if (m_aEventSinkHelpers != null) {
                    // Count is the size before removal. The loop breaks right after a match, so it
                    // never indexes the shortened list. Example: with helpers [Click A, Move B,
                    // Click A], remove_Click(A) has Count 3; index 0 matches, that helper is
                    // removed and unadvised, the loop stops, and the second Click A stays
                    // subscribed.
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++) {
                        EPolyline_SinkHelper sh = null;
                        // The cast holds because only the add_ methods fill this list, and they
                        // always add EPolyline_SinkHelper instances.
                        sh = (EPolyline_SinkHelper)m_aEventSinkHelpers[i];
                        // find it
                        if ((sh.m_ClickDelegate != null) && (sh.m_ClickDelegate.Equals(A_1))) {
                            // The entry leaves the list before Unadvise runs. If Unadvise throws,
                            // this helper is already gone and no later remove_ call will find it.
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise with the cookie saved at subscription cuts only this sink.
                            // Other helpers, even ones for the same event, stay advised.
                            m_ConnectionPoint.Unadvise(sh.m_dwCookie);

                            // Count <= 1 means this helper was the only entry in the shared list,
                            // whatever event it served. Example: with one Click and one Move
                            // helper, Count is 2, so removing Click keeps the connection open for
                            // Move.
                            if (Count <= 1) {
                                // cleanup
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                // Clearing both fields puts the provider back in its starting
                                // state, so a later add_ runs Init again and gets the connection
                                // point from the host anew.
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Only one subscription is removed per call, even when several helpers
                            // hold equal delegates.
                            break;
                        }
                    }
                }
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: BeforeRightClick
        public void add_BeforeRightClick(EPolyline_BeforeRightClickEventHandler A_1) {
            // Same steps as add_Click. Only the delegate field that gets filled is different; the
            // list and the connection point are shared with every other event.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // setup connection if first time
                if (m_ConnectionPoint == null) { Init(); }

                // A separate helper is advised for each BeforeRightClick handler, on the same
                // connection point that every event uses.
                EPolyline_SinkHelper sinkHelper = new EPolyline_SinkHelper();
                int iCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out iCookie);
                sinkHelper.m_dwCookie = iCookie;
                // remove_BeforeRightClick matches helpers on this field only.
                sinkHelper.m_BeforeRightClickDelegate = A_1;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: BeforeRightClick
        public void remove_BeforeRightClick(EPolyline_BeforeRightClickEventHandler A_1) {
            // Mirrors remove_Click but compares m_BeforeRightClickDelegate. A handler that was
            // never added, or was already removed, finds no match, and the call returns without
            // changing anything.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // check if currently advised
                if (m_aEventSinkHelpers != null) {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++) {
                        EPolyline_SinkHelper sh = null;
                        sh = (EPolyline_SinkHelper)m_aEventSinkHelpers[i];
                        // find it
                        if ((sh.m_BeforeRightClickDelegate != null) && (sh.m_BeforeRightClickDelegate.Equals(A_1))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sh.m_dwCookie);

                            // This test counts helpers of every event, so removing the last
                            // BeforeRightClick handler while other events are still subscribed
                            // leaves the connection point open.
                            if (Count <= 1) {
                                // cleanup
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: BeforeDoubleClick
        public void add_BeforeDoubleClick(EPolyline_BeforeDoubleClickEventHandler A_1) {
            // If Init throws on this first subscription, no helper is created and the finally
            // block still releases the lock.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // setup connection if first time
                if (m_ConnectionPoint == null) { Init(); }

                EPolyline_SinkHelper sinkHelper = new EPolyline_SinkHelper();
                int iCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out iCookie);
                sinkHelper.m_dwCookie = iCookie;
                // Sets only the BeforeDoubleClick field, so remove_BeforeDoubleClick is the only
                // remove_ method that can match this helper.
                sinkHelper.m_BeforeDoubleClickDelegate = A_1;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: BeforeDoubleClick
        public void remove_BeforeDoubleClick(EPolyline_BeforeDoubleClickEventHandler A_1) {
            // Delegate Equals compares target and method, so a new delegate built from the same
            // instance method removes a helper that was added with an earlier, equal delegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // check if currently advised
                if (m_aEventSinkHelpers != null) {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++) {
                        EPolyline_SinkHelper sh = null;
                        sh = (EPolyline_SinkHelper)m_aEventSinkHelpers[i];
                        // find it
                        if ((sh.m_BeforeDoubleClickDelegate != null) && (sh.m_BeforeDoubleClickDelegate.Equals(A_1))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sh.m_dwCookie);

                            // When this was the last helper of any event, the connection point is
                            // released and the list is discarded.
                            if (Count <= 1) {
                                // cleanup
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: Move
        public void add_Move(EPolyline_MoveEventHandler A_1) {
            // A handler added here is reached only through its own helper, and remove_Move needs
            // an equal delegate to find it.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // setup connection if first time
                if (m_ConnectionPoint == null) { Init(); }

                EPolyline_SinkHelper sinkHelper = new EPolyline_SinkHelper();
                int iCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out iCookie);
                sinkHelper.m_dwCookie = iCookie;
                // Only the Move field is set, so remove_Move is the only remove_ method that can
                // match this helper.
                sinkHelper.m_MoveDelegate = A_1;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: Move
        public void remove_Move(EPolyline_MoveEventHandler A_1) {
            // Returns at once when m_aEventSinkHelpers is null, which happens before any add_ call
            // and after teardown.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // check if currently advised
                if (m_aEventSinkHelpers != null) {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++) {
                        EPolyline_SinkHelper sh = null;
                        sh = (EPolyline_SinkHelper)m_aEventSinkHelpers[i];
                        // find it
                        if ((sh.m_MoveDelegate != null) && (sh.m_MoveDelegate.Equals(A_1))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sh.m_dwCookie);

                            // Example: with a single Move helper, Count is 1, so after Unadvise
                            // the connection point is released and both fields are cleared.
                            if (Count <= 1) {
                                // cleanup
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                // With this field null, the next add_ call of any event runs Init
                                // again.
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: BeforeDelete
        public void add_BeforeDelete(EPolyline_BeforeDeleteEventHandler A_1) {
            // If Advise fails, the list keeps its earlier entries and m_ConnectionPoint stays set.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // setup connection if first time
                if (m_ConnectionPoint == null) { Init(); }

                EPolyline_SinkHelper sinkHelper = new EPolyline_SinkHelper();
                int iCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out iCookie);
                sinkHelper.m_dwCookie = iCookie;
                // Stored after Advise returns, together with the cookie, on the helper that was
                // just advised.
                sinkHelper.m_BeforeDeleteDelegate = A_1;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: BeforeDelete
        public void remove_BeforeDelete(EPolyline_BeforeDeleteEventHandler A_1) {
            // Mirrors remove_Click but compares m_BeforeDeleteDelegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // check if currently advised
                if (m_aEventSinkHelpers != null) {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++) {
                        EPolyline_SinkHelper sh = null;
                        sh = (EPolyline_SinkHelper)m_aEventSinkHelpers[i];
                        // find it
                        if ((sh.m_BeforeDeleteDelegate != null) && (sh.m_BeforeDeleteDelegate.Equals(A_1))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sh.m_dwCookie);

                            // Only when Count was 1 does the connection point get released;
                            // otherwise other helpers keep it.
                            if (Count <= 1) {
                                // cleanup
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: StateChanged
        public void add_StateChanged(EPolyline_StateChangedEventHandler A_1) {
            // Same steps as add_Click, filling m_StateChangedDelegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // setup connection if first time
                if (m_ConnectionPoint == null) { Init(); }

                EPolyline_SinkHelper sinkHelper = new EPolyline_SinkHelper();
                int iCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out iCookie);
                sinkHelper.m_dwCookie = iCookie;
                // If the same delegate is added twice, two helpers with distinct cookies are kept,
                // and two remove_StateChanged calls are needed.
                sinkHelper.m_StateChangedDelegate = A_1;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: StateChanged
        public void remove_StateChanged(EPolyline_StateChangedEventHandler A_1) {
            // Matches m_StateChangedDelegate and removes at most one helper per call.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // check if currently advised
                if (m_aEventSinkHelpers != null) {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++) {
                        EPolyline_SinkHelper sh = null;
                        sh = (EPolyline_SinkHelper)m_aEventSinkHelpers[i];
                        // find it
                        if ((sh.m_StateChangedDelegate != null) && (sh.m_StateChangedDelegate.Equals(A_1))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sh.m_dwCookie);

                            // Teardown depends on the combined count of helpers for all events,
                            // not only StateChanged helpers.
                            if (Count <= 1) {
                                // cleanup
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: MouseOver
        public void add_MouseOver(EPolyline_MouseOverEventHandler A_1) {
            // Same steps as add_Click, filling m_MouseOverDelegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // setup connection if first time
                if (m_ConnectionPoint == null) { Init(); }

                EPolyline_SinkHelper sinkHelper = new EPolyline_SinkHelper();
                int iCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out iCookie);
                sinkHelper.m_dwCookie = iCookie;
                // Only this field identifies the helper as a MouseOver subscription when it is
                // removed.
                sinkHelper.m_MouseOverDelegate = A_1;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: MouseOver
        public void remove_MouseOver(EPolyline_MouseOverEventHandler A_1) {
            // Mirrors remove_Click but compares m_MouseOverDelegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // check if currently advised
                if (m_aEventSinkHelpers != null) {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++) {
                        EPolyline_SinkHelper sh = null;
                        sh = (EPolyline_SinkHelper)m_aEventSinkHelpers[i];
                        // find it
                        if ((sh.m_MouseOverDelegate != null) && (sh.m_MouseOverDelegate.Equals(A_1))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sh.m_dwCookie);

                            // Releases the connection point only when this was the list's only
                            // helper.
                            if (Count <= 1) {
                                // cleanup
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: MouseOut
        public void add_MouseOut(EPolyline_MouseOutEventHandler A_1) {
            // Same steps as add_Click, filling m_MouseOutDelegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // setup connection if first time
                if (m_ConnectionPoint == null) { Init(); }

                EPolyline_SinkHelper sinkHelper = new EPolyline_SinkHelper();
                int iCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out iCookie);
                sinkHelper.m_dwCookie = iCookie;
                // Sets only the MouseOut field, so only remove_MouseOut can match this helper.
                sinkHelper.m_MouseOutDelegate = A_1;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: MouseOut
        public void remove_MouseOut(EPolyline_MouseOutEventHandler A_1) {
            // Mirrors remove_Click but compares m_MouseOutDelegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // check if currently advised
                if (m_aEventSinkHelpers != null) {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++) {
                        EPolyline_SinkHelper sh = null;
                        sh = (EPolyline_SinkHelper)m_aEventSinkHelpers[i];
                        // find it
                        if ((sh.m_MouseOutDelegate != null) && (sh.m_MouseOutDelegate.Equals(A_1))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sh.m_dwCookie);

                            // As in the other remove_ methods, Count is the size before RemoveAt,
                            // so 1 here means the list is now empty.
                            if (Count <= 1) {
                                // cleanup
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: ToolTipText
        public void add_ToolTipText(EPolyline_ToolTipTextEventHandler A_1) {
            // Same steps as add_Click, filling m_ToolTipTextDelegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // setup connection if first time
                if (m_ConnectionPoint == null) { Init(); }

                EPolyline_SinkHelper sinkHelper = new EPolyline_SinkHelper();
                int iCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out iCookie);
                sinkHelper.m_dwCookie = iCookie;
                // Only this field links the helper to the ToolTipText event for removal.
                sinkHelper.m_ToolTipTextDelegate = A_1;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: ToolTipText
        public void remove_ToolTipText(EPolyline_ToolTipTextEventHandler A_1) {
            // Mirrors remove_Click but compares m_ToolTipTextDelegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // check if currently advised
                if (m_aEventSinkHelpers != null) {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++) {
                        EPolyline_SinkHelper sh = null;
                        sh = (EPolyline_SinkHelper)m_aEventSinkHelpers[i];
                        // find it
                        if ((sh.m_ToolTipTextDelegate != null) && (sh.m_ToolTipTextDelegate.Equals(A_1))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sh.m_dwCookie);

                            // Shared teardown: when Count was 1, the connection point is released
                            // and the list is set to null.
                            if (Count <= 1) {
                                // cleanup
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: TimeRangeChange
        public void add_TimeRangeChange(EPolyline_TimeRangeChangeEventHandler A_1) {
            // Same steps as add_Click, filling m_TimeRangeChangeDelegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // setup connection if first time
                if (m_ConnectionPoint == null) { Init(); }

                EPolyline_SinkHelper sinkHelper = new EPolyline_SinkHelper();
                int iCookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out iCookie);
                sinkHelper.m_dwCookie = iCookie;
                // Only this field links the helper to the TimeRangeChange event for removal.
                sinkHelper.m_TimeRangeChangeDelegate = A_1;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        // Event: TimeRangeChange
        public void remove_TimeRangeChange(EPolyline_TimeRangeChangeEventHandler A_1) {
            // Mirrors remove_Click but compares m_TimeRangeChangeDelegate.
            bool lockTaken = false;
            try {
                // in case multi-threaded [unlikely]
                Monitor.Enter(this, ref lockTaken);

                // check if currently advised
                if (m_aEventSinkHelpers != null) {
                    int Count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < Count; i++) {
                        EPolyline_SinkHelper sh = null;
                        sh = (EPolyline_SinkHelper)m_aEventSinkHelpers[i];
                        // find it
                        if ((sh.m_TimeRangeChangeDelegate != null) && (sh.m_TimeRangeChangeDelegate.Equals(A_1))) {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sh.m_dwCookie);

                            // Removing the last helper of any event here returns the provider to
                            // the state it had before its first add_ call.
                            if (Count <= 1) {
                                // cleanup
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                if (lockTaken) { Monitor.Exit(this); }
            }
        }

        /// <summary>
        /// Unlike the add_ and remove_ methods, Dispose does not take the lock on this before it
        /// calls Cleanup.
        /// </summary>
        public void Dispose() {
            // GC.SuppressFinalize after the direct Cleanup call keeps the runtime from calling
            // Finalize again for this object.
            Cleanup(); GC.SuppressFinalize(this);
        }

    }
}
#pragma warning restore 1591
