/*
 * Bridges the COM connection-point events of a container object to .NET event handlers. The
 * constructor keeps only a weak reference to the container. The first add_ call runs Init, which
 * looks up the connection point and creates the helper list. Each add_ advises a new
 * EBitmap_SinkHelper that holds one delegate and its cookie. Each remove_ finds the first helper
 * whose delegate for that event equals the handler and unadvises it; if that was the last helper
 * of any kind, it releases the connection point so a later add_ starts over. All add_ and remove_
 * calls lock on this instance, so the list and connection point are changed by one caller at a
 * time.
 */
#pragma warning disable 1591

namespace PBSymLib
{
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// Event interface provider for PBSymLib.IEBitmap.
    /// </summary>
    internal sealed partial class EBitmap_EventProvider : PBSymLib.EBitmap_Event, System.IDisposable
    {
        
        /// <summary>
        /// A WeakReference to the object to which this event provider is attached.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        
        /// <summary>
        /// A collection of the current event sink helpers
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Connection point for sinks that receive PBSymLib.IEBitmap events.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Find the connection point for this event type and hook up this event provider as a sink.
        /// </summary>
        private void Init()
        {
            #pragma warning disable 0219
            // Starts as null and is filled by the out parameter of FindConnectionPoint below.
            IConnectionPoint pCP = null;
            #pragma warning restore
            // The 16-byte array forms the interface ID of the event interface, which
            // FindConnectionPoint takes by ref. The weak reference's Target must still be alive
            // when the next line runs, because it is cast and called directly.
            System.Guid IID_PBSymLib_IEBitmap = new System.Guid(new byte[] { 18, 157, 55, 165, 160, 69, 209, 17, 170, 177, 0, 160, 201, 35, 105, 59 });
            ((IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref IID_PBSymLib_IEBitmap, out pCP);
            // From here on m_ConnectionPoint is non-null, which the add_ methods use as their
            // "already initialised" test.
            this.m_ConnectionPoint = ((IConnectionPoint)(pCP));
            // Every Init starts with an empty list, so a re-initialisation after the last handler
            // was removed does not carry over old helpers.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Add the given sink event handler to the collection of event sinks for this event.
        /// </summary>
        public void add_Click(PBSymLib.EBitmap_ClickEventHandler handler)
        {
            // The Enter overload with a ref flag sets fLock only once the lock is really taken.
            // The finally block uses the flag to decide whether to call Exit, even if Init or
            // Advise throws.
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            // Lazy setup: the connection point is looked up only when the first handler of any
            // event is added, or again after the last one was removed and the field was reset to
            // null.
            if ((this.m_ConnectionPoint == null))
            {
                this.Init();
            }
            // Each handler gets its own sink helper and its own Advise call, so the container sees
            // one advised sink per handler rather than one shared sink.
            PBSymLib.EBitmap_SinkHelper sinkHelper = new PBSymLib.EBitmap_SinkHelper();
            int cookie = 0;
            // Advise returns the cookie that identifies this sink's subscription. The helper
            // stores it so remove_Click can pass the same value to Unadvise later.
            this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
            sinkHelper.m_dwCookie = cookie;
            // Only the Click delegate is set on this helper; its other event delegates stay unset,
            // and each remove_ method skips helpers whose delegate for its own event is null.
            sinkHelper.m_ClickDelegate = handler;
            // The list is the only record of active helpers, and the remove_ methods search it to
            // find the cookie.
            this.m_aEventSinkHelpers.Add(sinkHelper);
        }
finally
{
// Exit is called only when Enter actually acquired the lock, so an exception before acquisition
// does not cause an Exit without an owner.
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Remove the given sink event handler from the collection of event sinks for this event.
        /// </summary>
        public void remove_Click(PBSymLib.EBitmap_ClickEventHandler handler)
        {
            // Uses the same instance lock as the add_ methods, so a removal cannot interleave with
            // an add on another thread.
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            // The list is null before the first add_ and after the last helper has been removed.
            // In that case removing any handler does nothing.
            if ((this.m_aEventSinkHelpers != null))
            {
                // The count covers the helpers of every event kind, not only Click, because all
                // events share one list and one connection point.
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1))
                {
                    PBSymLib.EBitmap_SinkHelper sinkHelper = ((PBSymLib.EBitmap_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    // Handlers are matched with Delegate.Equals, which compares target and method.
                    // If the same handler was added twice there are two helpers, and one call
                    // removes only the first match.
                    if (((sinkHelper.m_ClickDelegate != null) 
                                && sinkHelper.m_ClickDelegate.Equals(handler)))
                    {
                        // The helper leaves the list before Unadvise, using the cookie stored when
                        // it was advised.
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // The count was taken before RemoveAt. For example, with three helpers and
                        // a match at index 1, count is 3, the loop breaks and two helpers remain.
                        if ((count > 1))
                        {
                            break;
                        }
                        else
                        {
                            // With count 1, the removed helper was the last one. The connection
                            // point is released and both fields are cleared, so the next add_ call
                            // runs Init again. The loop then ends on its own because index 1 is
                            // not less than count 1.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_aEventSinkHelpers = null;
                            this.m_ConnectionPoint = null;
                        }
                    }
                }
            }
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Add the given sink event handler to the collection of event sinks for this event.
        /// </summary>
        public void add_BeforeRightClick(PBSymLib.EBitmap_BeforeRightClickEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            // As in add_Click, the first add of any event kind sets up the shared connection
            // point.
            if ((this.m_ConnectionPoint == null))
            {
                this.Init();
            }
            PBSymLib.EBitmap_SinkHelper sinkHelper = new PBSymLib.EBitmap_SinkHelper();
            int cookie = 0;
            // Each handler gets its own cookie from Advise, stored on its helper for Unadvise.
            this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
            sinkHelper.m_dwCookie = cookie;
            // Only the BeforeRightClick delegate is set, so remove_BeforeRightClick can find this
            // helper and the other remove_ methods skip it.
            sinkHelper.m_BeforeRightClickDelegate = handler;
            this.m_aEventSinkHelpers.Add(sinkHelper);
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Remove the given sink event handler from the collection of event sinks for this event.
        /// </summary>
        public void remove_BeforeRightClick(PBSymLib.EBitmap_BeforeRightClickEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            // Null means no helpers exist, so there is nothing to unadvise.
            if ((this.m_aEventSinkHelpers != null))
            {
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1))
                {
                    PBSymLib.EBitmap_SinkHelper sinkHelper = ((PBSymLib.EBitmap_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    // Helpers added for other events have a null BeforeRightClick delegate and are
                    // passed over here.
                    if (((sinkHelper.m_BeforeRightClickDelegate != null) 
                                && sinkHelper.m_BeforeRightClickDelegate.Equals(handler)))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // Break while other helpers remain. Otherwise this was the only helper,
                        // and the shared connection point is released.
                        if ((count > 1))
                        {
                            break;
                        }
                        else
                        {
                            // After this release, m_ConnectionPoint is null, and the next add_ of
                            // any event calls Init again.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_aEventSinkHelpers = null;
                            this.m_ConnectionPoint = null;
                        }
                    }
                }
            }
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Add the given sink event handler to the collection of event sinks for this event.
        /// </summary>
        public void add_BeforeDoubleClick(PBSymLib.EBitmap_BeforeDoubleClickEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            // Shares the lazy Init with the other add_ methods; once set up, the connection point
            // is reused for every event kind.
            if ((this.m_ConnectionPoint == null))
            {
                this.Init();
            }
            PBSymLib.EBitmap_SinkHelper sinkHelper = new PBSymLib.EBitmap_SinkHelper();
            int cookie = 0;
            // Advise comes before the cookie is stored so that the returned value can be kept on
            // the helper.
            this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
            sinkHelper.m_dwCookie = cookie;
            // Sets only the BeforeDoubleClick delegate on this helper.
            sinkHelper.m_BeforeDoubleClickDelegate = handler;
            this.m_aEventSinkHelpers.Add(sinkHelper);
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Remove the given sink event handler from the collection of event sinks for this event.
        /// </summary>
        public void remove_BeforeDoubleClick(PBSymLib.EBitmap_BeforeDoubleClickEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            if ((this.m_aEventSinkHelpers != null))
            {
                // This count includes helpers of every event. For example, with one Click helper
                // and one BeforeDoubleClick helper, count is 2, so removing the latter breaks and
                // keeps the connection point for Click.
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1))
                {
                    PBSymLib.EBitmap_SinkHelper sinkHelper = ((PBSymLib.EBitmap_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_BeforeDoubleClickDelegate != null) 
                                && sinkHelper.m_BeforeDoubleClickDelegate.Equals(handler)))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count > 1))
                        {
                            break;
                        }
                        else
                        {
                            // Reached only when the removed helper was the single entry in the
                            // list.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_aEventSinkHelpers = null;
                            this.m_ConnectionPoint = null;
                        }
                    }
                }
            }
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Add the given sink event handler to the collection of event sinks for this event.
        /// </summary>
        public void add_Move(PBSymLib.EBitmap_MoveEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            // The first add_Move on a fresh or reset provider resolves the connection point
            // through the weak reference.
            if ((this.m_ConnectionPoint == null))
            {
                this.Init();
            }
            PBSymLib.EBitmap_SinkHelper sinkHelper = new PBSymLib.EBitmap_SinkHelper();
            int cookie = 0;
            this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
            sinkHelper.m_dwCookie = cookie;
            // Sets only the Move delegate on this helper.
            sinkHelper.m_MoveDelegate = handler;
            this.m_aEventSinkHelpers.Add(sinkHelper);
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Remove the given sink event handler from the collection of event sinks for this event.
        /// </summary>
        public void remove_Move(PBSymLib.EBitmap_MoveEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            if ((this.m_aEventSinkHelpers != null))
            {
                // Taken once before the loop; after a match, the loop either breaks or ends
                // because count was 1.
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1))
                {
                    PBSymLib.EBitmap_SinkHelper sinkHelper = ((PBSymLib.EBitmap_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_MoveDelegate != null) 
                                && sinkHelper.m_MoveDelegate.Equals(handler)))
                    {
                        // Only the first helper whose Move delegate equals the handler is removed;
                        // if none matches, the list and connection point are unchanged.
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count > 1))
                        {
                            break;
                        }
                        else
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_aEventSinkHelpers = null;
                            this.m_ConnectionPoint = null;
                        }
                    }
                }
            }
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Add the given sink event handler to the collection of event sinks for this event.
        /// </summary>
        public void add_BeforeDelete(PBSymLib.EBitmap_BeforeDeleteEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            // Init also runs here if the provider was reset by the removal of its last handler.
            if ((this.m_ConnectionPoint == null))
            {
                this.Init();
            }
            PBSymLib.EBitmap_SinkHelper sinkHelper = new PBSymLib.EBitmap_SinkHelper();
            int cookie = 0;
            this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
            sinkHelper.m_dwCookie = cookie;
            // Sets only the BeforeDelete delegate on this helper.
            sinkHelper.m_BeforeDeleteDelegate = handler;
            this.m_aEventSinkHelpers.Add(sinkHelper);
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Remove the given sink event handler from the collection of event sinks for this event.
        /// </summary>
        public void remove_BeforeDelete(PBSymLib.EBitmap_BeforeDeleteEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            if ((this.m_aEventSinkHelpers != null))
            {
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1))
                {
                    PBSymLib.EBitmap_SinkHelper sinkHelper = ((PBSymLib.EBitmap_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    // Matches the handler against the BeforeDelete delegate only; a handler added
                    // under another event is not found here.
                    if (((sinkHelper.m_BeforeDeleteDelegate != null) 
                                && sinkHelper.m_BeforeDeleteDelegate.Equals(handler)))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count > 1))
                        {
                            break;
                        }
                        else
                        {
                            // Clears both fields together, so the null list and null connection
                            // point states stay in step.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_aEventSinkHelpers = null;
                            this.m_ConnectionPoint = null;
                        }
                    }
                }
            }
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Add the given sink event handler to the collection of event sinks for this event.
        /// </summary>
        public void add_MouseOver(PBSymLib.EBitmap_MouseOverEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            // The first add_MouseOver sets up the shared connection point if no handler of any
            // event is yet registered.
            if ((this.m_ConnectionPoint == null))
            {
                this.Init();
            }
            PBSymLib.EBitmap_SinkHelper sinkHelper = new PBSymLib.EBitmap_SinkHelper();
            int cookie = 0;
            this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
            sinkHelper.m_dwCookie = cookie;
            // Sets only the MouseOver delegate on this helper.
            sinkHelper.m_MouseOverDelegate = handler;
            this.m_aEventSinkHelpers.Add(sinkHelper);
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Remove the given sink event handler from the collection of event sinks for this event.
        /// </summary>
        public void remove_MouseOver(PBSymLib.EBitmap_MouseOverEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            if ((this.m_aEventSinkHelpers != null))
            {
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1))
                {
                    PBSymLib.EBitmap_SinkHelper sinkHelper = ((PBSymLib.EBitmap_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_MouseOverDelegate != null) 
                                && sinkHelper.m_MouseOverDelegate.Equals(handler)))
                    {
                        // Removal happens under the instance lock, so no add_ can append to the
                        // list between this RemoveAt and the Unadvise that follows.
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count > 1))
                        {
                            break;
                        }
                        else
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_aEventSinkHelpers = null;
                            this.m_ConnectionPoint = null;
                        }
                    }
                }
            }
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Add the given sink event handler to the collection of event sinks for this event.
        /// </summary>
        public void add_MouseOut(PBSymLib.EBitmap_MouseOutEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            // As in the other add_ methods, Init runs here only when m_ConnectionPoint is null.
            if ((this.m_ConnectionPoint == null))
            {
                this.Init();
            }
            PBSymLib.EBitmap_SinkHelper sinkHelper = new PBSymLib.EBitmap_SinkHelper();
            int cookie = 0;
            this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
            sinkHelper.m_dwCookie = cookie;
            // Sets only the MouseOut delegate on this helper.
            sinkHelper.m_MouseOutDelegate = handler;
            this.m_aEventSinkHelpers.Add(sinkHelper);
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Remove the given sink event handler from the collection of event sinks for this event.
        /// </summary>
        public void remove_MouseOut(PBSymLib.EBitmap_MouseOutEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            if ((this.m_aEventSinkHelpers != null))
            {
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1))
                {
                    PBSymLib.EBitmap_SinkHelper sinkHelper = ((PBSymLib.EBitmap_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_MouseOutDelegate != null) 
                                && sinkHelper.m_MouseOutDelegate.Equals(handler)))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // For example, with count 1, the last helper is gone, so the connection
                        // point is released rather than kept for other events.
                        if ((count > 1))
                        {
                            break;
                        }
                        else
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_aEventSinkHelpers = null;
                            this.m_ConnectionPoint = null;
                        }
                    }
                }
            }
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Add the given sink event handler to the collection of event sinks for this event.
        /// </summary>
        public void add_ToolTipText(PBSymLib.EBitmap_ToolTipTextEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            // The first add_ToolTipText resolves the connection point here if it has not been set
            // up yet.
            if ((this.m_ConnectionPoint == null))
            {
                this.Init();
            }
            PBSymLib.EBitmap_SinkHelper sinkHelper = new PBSymLib.EBitmap_SinkHelper();
            int cookie = 0;
            this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
            sinkHelper.m_dwCookie = cookie;
            // Sets only the ToolTipText delegate on this helper.
            sinkHelper.m_ToolTipTextDelegate = handler;
            this.m_aEventSinkHelpers.Add(sinkHelper);
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Remove the given sink event handler from the collection of event sinks for this event.
        /// </summary>
        public void remove_ToolTipText(PBSymLib.EBitmap_ToolTipTextEventHandler handler)
        {
            bool fLock = false;
System.Threading.Monitor.Enter(this, ref fLock);
try
{
            if ((this.m_aEventSinkHelpers != null))
            {
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1))
                {
                    PBSymLib.EBitmap_SinkHelper sinkHelper = ((PBSymLib.EBitmap_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    // Uses the same match rule as the other remove_ methods: a non-null
                    // ToolTipText delegate that equals the given handler.
                    if (((sinkHelper.m_ToolTipTextDelegate != null) 
                                && sinkHelper.m_ToolTipTextDelegate.Equals(handler)))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count > 1))
                        {
                            break;
                        }
                        else
                        {
                            // Released only when no helpers of any event remain, because the
                            // connection point is shared by all of them.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_aEventSinkHelpers = null;
                            this.m_ConnectionPoint = null;
                        }
                    }
                }
            }
        }
finally
{
if (fLock)
{
System.Threading.Monitor.Exit(this);
}
}
}
        
        /// <summary>
        /// Constructor for the event interface provider for PBSymLib.IEBitmap.
        /// </summary>
        public EBitmap_EventProvider(object pIEBitmapContainer)
        {
            // The cast requires the object to implement IConnectionPointContainer. The weak
            // reference, with resurrection tracking off, lets the container be collected while
            // this provider still exists, which is why Init reads Target instead of holding the
            // container directly.
            this.m_wkConnectionPointContainer = new System.WeakReference(((IConnectionPointContainer)(pIEBitmapContainer)), false);
        }
        
        /// <summary>
        /// Frees all resources associated with this object.
        /// </summary>
        public void Dispose()
        {
            // Cleanup runs first, then finalization is suppressed.
            this.Cleanup();
            System.GC.SuppressFinalize(this);
        }
    }
}
