/*
 * Turns .NET event subscriptions into COM connection-point advises. Each add_ method connects on
 * first use through Init, creates one EValue_SinkHelper, registers it with Advise, and stores the
 * returned cookie and the handler in that helper. Each remove_ method finds the first helper whose
 * matching delegate equals the handler and calls Unadvise with its cookie. When that helper was
 * the last one, it also releases the connection point, so the next add_ starts over. Every add_
 * and remove_ call locks on this provider, so the list, the connection point and the cookies
 * change together.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace PBSymLib
{
    internal sealed partial class EValue_EventProvider : EValue_Event, IDisposable
    {
        /// <summary>
        /// Weak reference to the object passed to the constructor. Init reads its Target each time
        /// the connection point has to be found again.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one EValue_SinkHelper per successful add_ call, in subscription order. It is null
        /// before the first add_ and again after the last helper is removed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// The connection point found by Init. Null means not connected, and every add_ method
        /// tests it to decide whether Init must run first.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the connection point for a fixed interface ID and starts a fresh helper list. Only
        /// add_ methods call it, under the lock and with the connection point null; in the shown
        /// add/remove cycle that happens only before any subscription or after the last helper was
        /// removed.
        /// </summary>
        private void Init()
        {
            IConnectionPoint connectionPoint = null;
            // The interface ID is built from these sixteen bytes in the order Guid's byte-array
            // constructor expects. FindConnectionPoint writes its result into the local, which is
            // stored next.
            Guid riid = new Guid(new byte[] { 0x70, 0x62, 0xfe, 0xbc, 0x2c, 0xa5, 0xd0, 0x11, 0x8f, 0xd0, 0, 170, 0, 0x42, 0x2a, 0x4a });
            ((IConnectionPointContainer) this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref riid, out connectionPoint);
            this.m_ConnectionPoint = (IConnectionPoint) connectionPoint;
            // A new list comes with each new connection, so helpers advised on an earlier,
            // released connection point are not carried over.
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Subscribes one Click handler by advising a fresh sink helper. Adding the same handler
        /// twice advises two helpers with two cookies, and each remove_Click call then drops one of
        /// them.
        /// </summary>
        public void add_Click(EValue_ClickEventHandler A_1)
        {
            // The lock keeps the null test, Init, Advise and the list append together, so two
            // threads cannot both run Init or interleave their appends.
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                // The helper, not this provider, is the sink handed to Advise. The cast below
                // requires it to implement EValue.
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                // Advise registers the helper with the COM source and returns the cookie that
                // Unadvise needs later. If Advise throws, nothing has been added to the list yet.
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                // Kept on the helper so that remove_Click can unadvise exactly this subscription
                // and no other.
                helper.m_dwCookie = corCookie;
                // This code sets only the Click field, which is what lets remove_Click tell Click
                // helpers apart from helpers added for other events.
                helper.m_ClickDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes the first helper, in list order, whose Click delegate equals the handler. A
        /// handler that was never added, or a call made before any add_, changes nothing.
        /// </summary>
        public void remove_Click(EValue_ClickEventHandler A_1)
        {
            lock (this)
            {
                // The list is null before the first add_ and after the last removal, so removing
                // at those times is a no-op instead of a null access.
                if (this.m_aEventSinkHelpers != null)
                {
                    // The count is read once before the loop. The loop breaks right after
                    // RemoveAt, so the shifted indexes and the stale count are never used.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Delegate.Equals compares target and method, so a new delegate built from
                        // the same object and method matches a stored one. Helpers added for other
                        // events have no Click delegate set here and are skipped.
                        if ((helper.m_ClickDelegate != null) && helper.m_ClickDelegate.Equals(A_1))
                        {
                            // The helper leaves the list before Unadvise runs, so if Unadvise
                            // throws, the helper is already gone from the list.
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count is the size before removal, so count <= 1 means the list is
                            // now empty. Example: with helpers [Click, Move], count is 2, so
                            // removing Click keeps the connection; removing Move next sees count 1
                            // and disconnects.
                            if (count <= 1)
                            {
                                // Releasing the runtime wrapper and clearing both fields puts the
                                // provider back in its unconnected state, so the next add_ call of
                                // any event goes through Init again.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as add_Click for BeforeRightClick: a fresh helper, its own
        /// cookie, and only the BeforeRightClick delegate set.
        /// </summary>
        public void add_BeforeRightClick(EValue_BeforeRightClickEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_BeforeRightClickDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Matches on the BeforeRightClick delegate only, so helpers added through other add_
        /// methods are skipped even though they share the list.
        /// </summary>
        public void remove_BeforeRightClick(EValue_BeforeRightClickEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_BeforeRightClickDelegate != null) && helper.m_BeforeRightClickDelegate.Equals(A_1))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Disconnects only when this was the last helper of any event, not
                            // merely the last BeforeRightClick one. With one Click and one
                            // BeforeRightClick helper, count is 2 here, so the connection stays
                            // open.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a BeforeDoubleClick handler. The connection point and list are shared with
        /// every other event, so Init runs only if nothing is currently subscribed.
        /// </summary>
        public void add_BeforeDoubleClick(EValue_BeforeDoubleClickEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_BeforeDoubleClickDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes one BeforeDoubleClick handler. If it was added twice, only the earlier of
        /// its two helpers is removed per call.
        /// </summary>
        public void remove_BeforeDoubleClick(EValue_BeforeDoubleClickEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_BeforeDoubleClickDelegate != null) && helper.m_BeforeDoubleClickDelegate.Equals(A_1))
                        {
                            // Example: with helpers [Move, BeforeDoubleClick, Click] and a match
                            // at i = 1, the middle entry is removed, leaving [Move, Click], and
                            // the connection stays because count was 3.
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a Move handler through its own advised helper and cookie, creating the
        /// connection first if none exists.
        /// </summary>
        public void add_Move(EValue_MoveEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_MoveDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes one Move handler and disconnects when that empties the shared list.
        /// </summary>
        public void remove_Move(EValue_MoveEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        // A helper added for another event fails the null test here and is passed
                        // over without an Equals call.
                        if ((helper.m_MoveDelegate != null) && helper.m_MoveDelegate.Equals(A_1))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a BeforeDelete handler. Advise runs before the helper is added to the list,
        /// so a failed Advise leaves the list unchanged.
        /// </summary>
        public void add_BeforeDelete(EValue_BeforeDeleteEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_BeforeDeleteDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes one BeforeDelete handler, matching on the BeforeDelete delegate only.
        /// </summary>
        public void remove_BeforeDelete(EValue_BeforeDeleteEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_BeforeDeleteDelegate != null) && helper.m_BeforeDeleteDelegate.Equals(A_1))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            // The cookie stored when the helper was added identifies this one
                            // subscription, so other subscriptions of the same event keep
                            // receiving calls.
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a StateChanged handler with its own helper, so each subscription gets a
        /// separate Advise on the COM source.
        /// </summary>
        public void add_StateChanged(EValue_StateChangedEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_StateChangedDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes one StateChanged handler. A handler that does not match any helper leaves
        /// the list and connection as they are.
        /// </summary>
        public void remove_StateChanged(EValue_StateChangedEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_StateChangedDelegate != null) && helper.m_StateChangedDelegate.Equals(A_1))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Because count was taken before RemoveAt, a list of exactly one
                            // helper is the only case that reaches the release.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a MouseOver handler, connecting through Init first when the connection point
        /// is null.
        /// </summary>
        public void add_MouseOver(EValue_MouseOverEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_MouseOverDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes one MouseOver handler by delegate equality on the MouseOver field.
        /// </summary>
        public void remove_MouseOver(EValue_MouseOverEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_MouseOverDelegate != null) && helper.m_MouseOverDelegate.Equals(A_1))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a MouseOut handler. Its helper is appended at the end, so it is searched
        /// after any helpers added earlier.
        /// </summary>
        public void add_MouseOut(EValue_MouseOutEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_MouseOutDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes the first matching MouseOut helper. Any later duplicates of the same
        /// handler stay advised.
        /// </summary>
        public void remove_MouseOut(EValue_MouseOutEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_MouseOutDelegate != null) && helper.m_MouseOutDelegate.Equals(A_1))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a ToolTipText handler with its own helper and cookie.
        /// </summary>
        public void add_ToolTipText(EValue_ToolTipTextEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_ToolTipTextDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes one ToolTipText handler and, if the list becomes empty, releases the shared
        /// connection point.
        /// </summary>
        public void remove_ToolTipText(EValue_ToolTipTextEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_ToolTipTextDelegate != null) && helper.m_ToolTipTextDelegate.Equals(A_1))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a TimeRangeChange handler. This is separate from TimeRangeChangeUTC: each
        /// uses its own delegate field and is removed only by its own remove_ method.
        /// </summary>
        public void add_TimeRangeChange(EValue_TimeRangeChangeEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_TimeRangeChangeDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes one TimeRangeChange handler, matching only the TimeRangeChange field and
        /// not the UTC one.
        /// </summary>
        public void remove_TimeRangeChange(EValue_TimeRangeChangeEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_TimeRangeChangeDelegate != null) && helper.m_TimeRangeChangeDelegate.Equals(A_1))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a DataUpdate handler through a fresh advised helper.
        /// </summary>
        public void add_DataUpdate(EValue_DataUpdateEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_DataUpdateDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes one DataUpdate handler. Removing it while other events still have helpers
        /// keeps the connection open.
        /// </summary>
        public void remove_DataUpdate(EValue_DataUpdateEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_DataUpdateDelegate != null) && helper.m_DataUpdateDelegate.Equals(A_1))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a TimeRangeChangeUTC handler, kept apart from TimeRangeChange by its own
        /// delegate field.
        /// </summary>
        public void add_TimeRangeChangeUTC(EValue_TimeRangeChangeUTCEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                EValue_SinkHelper helper = new EValue_SinkHelper();
                int corCookie = 0;
                this.m_ConnectionPoint.Advise((EValue) helper, out corCookie);
                helper.m_dwCookie = corCookie;
                helper.m_TimeRangeChangeUTCDelegate = A_1;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Unsubscribes one TimeRangeChangeUTC handler, matching on the UTC delegate field only.
        /// </summary>
        public void remove_TimeRangeChangeUTC(EValue_TimeRangeChangeUTCEventHandler A_1)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EValue_SinkHelper helper = (EValue_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_TimeRangeChangeUTCDelegate != null) && helper.m_TimeRangeChangeUTCDelegate.Equals(A_1))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                // After this release both fields are null, so any later remove_
                                // call returns at the list check and the next add_ reconnects
                                // through Init.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the container weakly. No COM call happens until the first add_ method runs
        /// Init, and a non-null argument that does not implement IConnectionPointContainer throws
        /// InvalidCastException here.
        /// </summary>
        public EValue_EventProvider(object A_1)
        {
            this.m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) A_1, false);
        }

        /// <summary>
        /// Runs Cleanup, then GC.SuppressFinalize, so the runtime does not queue this object for
        /// finalization after Cleanup has run.
        /// </summary>
        public void Dispose()
        {
            this.Cleanup();
            GC.SuppressFinalize(this);
        }
    }
}
