namespace PISDK
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;
    


    /// <summary>
    ///The _DServerEvents_SinkHelper sink helper implements the methods specified in the COM source
    ///interface and forwards each call to the delegate registered for it.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DServerEvents_SinkHelper : global::PISDK._DServerEvents
    {
        ///<summary>
        ///The OnOpenDelegate specifies the module that will handle the Open event in the sink..
        ///</summary>
        public _DServerEvents_OnOpenEventHandler m_OnOpenDelegate;
    
        ///<summary>
        ///The OnCloseDelegate specifies the module that will handle the Close event in the sink..
        ///</summary>
        public _DServerEvents_OnCloseEventHandler m_OnCloseDelegate;
    
        ///<summary>
        ///The OnEditDelegate specifies the module that will handle the Edit event in the sink..
        ///</summary>
        public _DServerEvents_OnEditEventHandler m_OnEditDelegate;
    
        ///<summary>
        ///The m_dwCookie is the cookie associated with the sink/COM object. This value
        ///is needed to unadvise the COM object from the sink..
        ///</summary>
        public int m_dwCookie;
    
    
        /// <summary>
        /// Called by the COM server through the source interface. Each sink has only the delegate
        /// its add method assigned, so the other two handlers stay null and their notifications are
        /// dropped.
        /// </summary>
        public void OnOpen(string ConnectData)
        {
            if (m_OnOpenDelegate != null)
            {
                m_OnOpenDelegate(ConnectData);
                return;
            }
        }
    
        public void OnClose(string DisconnectData)
        {
            if (m_OnCloseDelegate != null)
            {
                m_OnCloseDelegate(DisconnectData);
                return;
            }
        }
    
        /// <summary>
        /// Old and New are handed to the delegate as received.
        /// </summary>
        public void OnEdit(PISDKCommon.NamedValues Old, PISDKCommon.NamedValues New)
        {
            if (m_OnEditDelegate != null)
            {
                m_OnEditDelegate(Old, New);
                return;
            }
        }

        /// <summary>
        /// Only code in this assembly can create sinks. The cookie stays 0 until Advise returns the
        /// real one.
        /// </summary>
        internal _DServerEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnOpenDelegate = null;
            m_OnCloseDelegate = null;
            m_OnEditDelegate = null;
        }
    }
    

    ///<summary>
    ///The _DServerEvents_EventProvider class implements the COM source interface and the connection
    ///points methods. The class collects all the sink objects in the sink list. It also supports
    ///all the COM semantics for advising and unadvising new sinks to this object. The object is thread
    ///safe.
    ///</summary>
    sealed internal partial class _DServerEvents_EventProvider : global::PISDK._DServerEvents_Event, System.IDisposable
    {
        #region Private Members
        /// <summary>
        /// Set by the constructor and used by Init to look up the connection point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
        /// <summary>
        /// Holds one sink per successful add, in subscription order. It is null before the first
        /// add and again after the last remove, together with m_ConnectionPoint.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        /// <summary>
        /// Acquired lazily by Init on the first add and released when the last sink is removed, so
        /// a provider with no subscribers holds no connection point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Initializes private variables
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // IID of the events interface that _DServerEvents_SinkHelper implements. The sinks
            // advised on this connection point must implement it.
            System.Guid tmpGUID = new Guid(0xB207A964, 0xF3A0, 0x11D2, 0xBD, 0x71, 0, 0xC0, 0x4F, 0x77, 0x9E, 0xB2);
            // Throws COMException if the container has no connection point for this IID.
            // m_ConnectionPoint then stays null, and the next add tries again.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGUID, out (tempConnectionPoint));
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            // A fresh list each time, since remove discards the old one when it releases the
            // connection point.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        #endregion
    
        #region _DServerEvents_EventProvider Implementation
        /// <summary>
        /// Each subscription gets its own sink and cookie, even for a delegate already subscribed.
        /// Adding the same handler twice delivers each notification twice and needs two removes.
        /// </summary>
        public void add_OnOpen(_DServerEvents_OnOpenEventHandler value)
        {
            _DServerEvents_SinkHelper tempSinkHelper;
            int dwCookie;
            // lockTaken lets the finally block exit the monitor only if Enter actually acquired
            // it, even when Enter is interrupted by an exception.
            bool lockTaken = false;
            
            try
            {
                // Every add and remove of this provider locks this same instance, so the sink list
                // and the connection point always change together.
                Monitor.Enter(this, ref lockTaken);
                
                // Null before the first subscription and again after the last sink was removed.
                // Both cases need a fresh lookup.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                
                tempSinkHelper = new _DServerEvents_SinkHelper();
                    
                dwCookie = 0;
                // The sink is registered before its delegate is set, so a callback arriving in
                // between finds a null delegate and is dropped. If Advise throws, the sink is
                // never listed and the finally block still releases the lock.
                m_ConnectionPoint.Advise(tempSinkHelper, out (dwCookie));
                
                
                // Kept so remove can pass it to Unadvise. Without it the connection could not be
                // broken.
                tempSinkHelper.m_dwCookie = dwCookie;
                // A null value still advises a sink. That sink forwards nothing, and no remove
                // call matches it, because removal skips sinks whose delegate is null.
                tempSinkHelper.m_OnOpenDelegate = value;
    
                // Listed only after Advise succeeded, so every listed sink holds a valid cookie.
                m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
    
        /// <summary>
        /// Removes at most one sink per call: the first whose OnOpen delegate equals value.
        /// Delegate equality compares target and method, so a new delegate built from the same
        /// instance and method matches. When nothing matches, nothing changes and no error is
        /// raised.
        /// </summary>
        public void remove_OnOpen(_DServerEvents_OnOpenEventHandler value)
        {
            int EventCount;
            int index;
            _DServerEvents_SinkHelper tempSinkHelper;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);            
                
                // Null when nothing was ever added or everything was removed, and then there is
                // nothing to do.
                if (m_aEventSinkHelpers != null)
                {
                    // This counts the sinks for all three events of this provider, not just
                    // OnOpen. It is read before the removal, and the loop stops right after
                    // removing, so the stale bound is never used past that point.
                    EventCount = m_aEventSinkHelpers.Count;
                    
                    for (index = 0; index < EventCount; index++)
                    {
                        tempSinkHelper = (_DServerEvents_SinkHelper) m_aEventSinkHelpers[index];
        
                        // Sinks advised for OnClose or OnEdit have a null OnOpen delegate and are
                        // skipped.
                        if ((tempSinkHelper.m_OnOpenDelegate != null) && tempSinkHelper.m_OnOpenDelegate.Equals(value))
                        {
                            // The sink leaves the list before Unadvise. If Unadvise throws, the
                            // sink is already gone from the list and the release below does not
                            // run.
                            m_aEventSinkHelpers.RemoveAt(index);
    
                            
                            m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            
                            // EventCount is the size before removal, so 1 means the list is now
                            // empty. Example: one OnOpen and one OnClose sink give 2, so removing
                            // the OnOpen one keeps the connection point. Removing the OnClose one
                            // afterwards sees 1 and releases it.
                            if (EventCount <= 1)
                            {
                                // Drops the wrapper's reference to the connection point. Nulling
                                // both fields makes the next add run Init again.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            
                            // Stop after one match. The loop bound was fixed before RemoveAt
                            // shifted the later items down.
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Works like add_OnOpen: one new sink and cookie per call, advised before the delegate is
        /// set, and listed only if Advise succeeds.
        /// </summary>
        public void add_OnClose(_DServerEvents_OnCloseEventHandler value)
        {
            _DServerEvents_SinkHelper tempSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);
                
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                
                tempSinkHelper = new _DServerEvents_SinkHelper();
                    
                dwCookie = 0;
                m_ConnectionPoint.Advise(tempSinkHelper, out (dwCookie));
                
                
                tempSinkHelper.m_dwCookie = dwCookie;
                tempSinkHelper.m_OnCloseDelegate = value;
    
                m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
    
        /// <summary>
        /// Removes only the first sink whose OnClose delegate equals value, and does nothing if
        /// none matches.
        /// </summary>
        public void remove_OnClose(_DServerEvents_OnCloseEventHandler value)
        {
            int EventCount;
            int index;
            _DServerEvents_SinkHelper tempSinkHelper;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);            
                
                if (m_aEventSinkHelpers != null)
                {
                    // Counts the sinks for every event of this provider, read before the removal.
                    EventCount = m_aEventSinkHelpers.Count;
                    
                    for (index = 0; index < EventCount; index++)
                    {
                        tempSinkHelper = (_DServerEvents_SinkHelper) m_aEventSinkHelpers[index];
        
                        if ((tempSinkHelper.m_OnCloseDelegate != null) && tempSinkHelper.m_OnCloseDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
    
                            
                            m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            
                            // 1 here means the removed sink was the last of any event kind. Only
                            // then are the connection point and the list dropped.
                            if (EventCount <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Works like add_OnOpen: one new sink and cookie per call, advised before the delegate is
        /// set, and listed only if Advise succeeds.
        /// </summary>
        public void add_OnEdit(_DServerEvents_OnEditEventHandler value)
        {
            _DServerEvents_SinkHelper tempSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);
                
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                
                tempSinkHelper = new _DServerEvents_SinkHelper();
                    
                dwCookie = 0;
                m_ConnectionPoint.Advise(tempSinkHelper, out (dwCookie));
                
                
                tempSinkHelper.m_dwCookie = dwCookie;
                tempSinkHelper.m_OnEditDelegate = value;
    
                m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
    
        /// <summary>
        /// Removes only the first sink whose OnEdit delegate equals value, and does nothing if none
        /// matches.
        /// </summary>
        public void remove_OnEdit(_DServerEvents_OnEditEventHandler value)
        {
            int EventCount;
            int index;
            _DServerEvents_SinkHelper tempSinkHelper;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);            
                
                if (m_aEventSinkHelpers != null)
                {
                    EventCount = m_aEventSinkHelpers.Count;
                    
                    for (index = 0; index < EventCount; index++)
                    {
                        tempSinkHelper = (_DServerEvents_SinkHelper) m_aEventSinkHelpers[index];
        
                        if ((tempSinkHelper.m_OnEditDelegate != null) && tempSinkHelper.m_OnEditDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
    
                            
                            m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            
                            // Same rule as for OnOpen: the connection point is released only when
                            // this removal emptied the list of all sinks.
                            if (EventCount <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
        #endregion
    
        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer. The connection point itself is not looked up until the first
        /// add.
        /// </summary>
        public _DServerEvents_EventProvider(object ContainerObject)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ContainerObject));
        }
    
        /// <summary>
        /// C# cannot call Finalize directly, so it is invoked through reflection. The call on the
        /// virtual object.Finalize dispatches to this type's override if it has one.
        /// SuppressFinalize then stops the runtime from running it again later, so cleanup happens
        /// once.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
    

    ///<summary>
    ///The _DEventPipeEvents_SinkHelper sink helper implements the methods specified in the COM source
    ///interface and forwards each call to the delegate registered for it.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DEventPipeEvents_SinkHelper : global::PISDK._DEventPipeEvents
    {
        ///<summary>
        ///The OnOverflowDelegate specifies the module that will handle the Overflow event in the sink..
        ///</summary>
        public _DEventPipeEvents_OnOverflowEventHandler m_OnOverflowDelegate;
    
        ///<summary>
        ///The OnNewValueDelegate specifies the module that will handle the NewValue event in the sink..
        ///</summary>
        public _DEventPipeEvents_OnNewValueEventHandler m_OnNewValueDelegate;
    
        ///<summary>
        ///The m_dwCookie is the cookie associated with the sink/COM object. This value
        ///is needed to unadvise the COM object from the sink..
        ///</summary>
        public int m_dwCookie;
    
    
        /// <summary>
        /// pPoint and cause are passed to the delegate unchanged. With no delegate set, the notice
        /// is dropped.
        /// </summary>
        public void OnOverflow(object pPoint, global::PISDK.OverflowCauseConstants cause)
        {
            if (m_OnOverflowDelegate != null)
            {
                m_OnOverflowDelegate(pPoint, cause);
                return;
            }
        }
    
        /// <summary>
        /// Carries no data. A sink advised for OnOverflow has no NewValue delegate and ignores this
        /// call.
        /// </summary>
        public void OnNewValue()
        {
            if (m_OnNewValueDelegate != null)
            {
                m_OnNewValueDelegate();
                return;
            }
        }

        /// <summary>
        /// The cookie stays 0 until the provider stores the one Advise returned.
        /// </summary>
        internal _DEventPipeEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnOverflowDelegate = null;
            m_OnNewValueDelegate = null;
        }
    }
    

    ///<summary>
    ///The _DEventPipeEvents_EventProvider class implements the COM source interface and the connection
    ///points methods. The class collects all the sink objects in the sink list. It also supports
    ///all the COM semantics for advising and unadvising new sinks to this object. The object is thread
    ///safe.
    ///</summary>
    sealed internal partial class _DEventPipeEvents_EventProvider : global::PISDK._DEventPipeEvents_Event, System.IDisposable
    {
        #region Private Members
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
        /// <summary>
        /// Null before the first add and after the last remove, together with m_ConnectionPoint.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Initializes private variables
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // IID of the events interface that _DEventPipeEvents_SinkHelper implements.
            System.Guid tmpGUID = new Guid(0x9E679FD2, 0xDE8C, 0x11D3, 0x85, 0x3F, 0, 0xC0, 0x4F, 0x45, 0xD1, 0xDA);
            // Throws COMException if the container has no matching connection point, leaving the
            // provider uninitialized for the next attempt.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGUID, out (tempConnectionPoint));
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        #endregion
    
        #region _DEventPipeEvents_EventProvider Implementation
        /// <summary>
        /// One sink per call, even for a delegate already added. The sink is advised before its
        /// delegate is set, so a callback in that gap is dropped.
        /// </summary>
        public void add_OnOverflow(_DEventPipeEvents_OnOverflowEventHandler value)
        {
            _DEventPipeEvents_SinkHelper tempSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);
                
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                
                tempSinkHelper = new _DEventPipeEvents_SinkHelper();
                    
                dwCookie = 0;
                m_ConnectionPoint.Advise(tempSinkHelper, out (dwCookie));
                
                
                tempSinkHelper.m_dwCookie = dwCookie;
                tempSinkHelper.m_OnOverflowDelegate = value;
    
                m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
    
        /// <summary>
        /// Removes at most the first sink whose OnOverflow delegate equals value. OnNewValue sinks
        /// are skipped by the null check.
        /// </summary>
        public void remove_OnOverflow(_DEventPipeEvents_OnOverflowEventHandler value)
        {
            int EventCount;
            int index;
            _DEventPipeEvents_SinkHelper tempSinkHelper;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);            
                
                if (m_aEventSinkHelpers != null)
                {
                    // Counts OnOverflow and OnNewValue sinks together, read before the removal.
                    EventCount = m_aEventSinkHelpers.Count;
                    
                    for (index = 0; index < EventCount; index++)
                    {
                        tempSinkHelper = (_DEventPipeEvents_SinkHelper) m_aEventSinkHelpers[index];
        
                        if ((tempSinkHelper.m_OnOverflowDelegate != null) && tempSinkHelper.m_OnOverflowDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
    
                            
                            m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            
                            // Example: two OnNewValue sinks and one OnOverflow sink give 3, so the
                            // connection point stays. Only a removal that sees 1 releases it.
                            if (EventCount <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Works like add_OnOverflow: separate sink and cookie, delegate set after Advise, listed
        /// only on success.
        /// </summary>
        public void add_OnNewValue(_DEventPipeEvents_OnNewValueEventHandler value)
        {
            _DEventPipeEvents_SinkHelper tempSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);
                
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                
                tempSinkHelper = new _DEventPipeEvents_SinkHelper();
                    
                dwCookie = 0;
                m_ConnectionPoint.Advise(tempSinkHelper, out (dwCookie));
                
                
                tempSinkHelper.m_dwCookie = dwCookie;
                tempSinkHelper.m_OnNewValueDelegate = value;
    
                m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
    
        /// <summary>
        /// Removes at most the first sink whose OnNewValue delegate equals value, and does nothing
        /// if none matches.
        /// </summary>
        public void remove_OnNewValue(_DEventPipeEvents_OnNewValueEventHandler value)
        {
            int EventCount;
            int index;
            _DEventPipeEvents_SinkHelper tempSinkHelper;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);            
                
                if (m_aEventSinkHelpers != null)
                {
                    EventCount = m_aEventSinkHelpers.Count;
                    
                    for (index = 0; index < EventCount; index++)
                    {
                        tempSinkHelper = (_DEventPipeEvents_SinkHelper) m_aEventSinkHelpers[index];
        
                        if ((tempSinkHelper.m_OnNewValueDelegate != null) && tempSinkHelper.m_OnNewValueDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
    
                            
                            m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            
                            // 1 means the list is empty after this removal. The connection point
                            // is released and the next add looks it up again.
                            if (EventCount <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
        #endregion
    
        /// <summary>
        /// The cast throws InvalidCastException if the object is not a connection point container.
        /// Lookup waits for the first add.
        /// </summary>
        public _DEventPipeEvents_EventProvider(object ContainerObject)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ContainerObject));
        }
    
        /// <summary>
        /// Reflection dispatches the virtual Finalize to this type's override, if any. Suppressing
        /// finalization afterwards keeps it from running twice.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
    

    ///<summary>
    ///The _DPIPointsEvents_SinkHelper sink helper implements the COM source interface and holds the
    ///cookie of its connection.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DPIPointsEvents_SinkHelper : global::PISDK._DPIPointsEvents
    {
        ///<summary>
        ///The m_dwCookie is the cookie associated with the sink/COM object. This value
        ///is needed to unadvise the COM object from the sink..
        ///</summary>
        public int m_dwCookie;

        internal _DPIPointsEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }
    

    ///<summary>
    ///The _DPIPointsEvents_EventProvider class implements the COM source interface and the connection
    ///points methods. The class collects all the sink objects in the sink list. It also supports
    ///all the COM semantics for advising and unadvising new sinks to this object. The object is thread
    ///safe.
    ///</summary>
    sealed internal partial class _DPIPointsEvents_EventProvider : global::PISDK._DPIPointsEvents_Event, System.IDisposable
    {
        #region Private Members
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Initializes private variables
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // IID of the events interface that _DPIPointsEvents_SinkHelper implements.
            System.Guid tmpGUID = new Guid(0xE5BDFC29, 0xF464, 0x11D2, 0xBD, 0x72, 0, 0xC0, 0x4F, 0x77, 0x9E, 0xB2);
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGUID, out (tempConnectionPoint));
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        #endregion
    
        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public _DPIPointsEvents_EventProvider(object ContainerObject)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ContainerObject));
        }
    
        /// <summary>
        /// Runs Finalize once through reflection, then keeps the finalizer thread from running it
        /// again.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
    

    ///<summary>
    ///The _DPIUserEvents_SinkHelper sink helper implements the COM source interface and holds the
    ///cookie of its connection.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DPIUserEvents_SinkHelper : global::PISDK._DPIUserEvents
    {
        ///<summary>
        ///The m_dwCookie is the cookie associated with the sink/COM object. This value
        ///is needed to unadvise the COM object from the sink..
        ///</summary>
        public int m_dwCookie;

        internal _DPIUserEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }
    

    ///<summary>
    ///The _DPIUserEvents_EventProvider class implements the COM source interface and the connection
    ///points methods. The class collects all the sink objects in the sink list. It also supports
    ///all the COM semantics for advising and unadvising new sinks to this object. The object is thread
    ///safe.
    ///</summary>
    sealed internal partial class _DPIUserEvents_EventProvider : global::PISDK._DPIUserEvents_Event, System.IDisposable
    {
        #region Private Members
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Initializes private variables
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // IID of the events interface that _DPIUserEvents_SinkHelper implements.
            System.Guid tmpGUID = new Guid(0xE5BDFC2C, 0xF464, 0x11D2, 0xBD, 0x72, 0, 0xC0, 0x4F, 0x77, 0x9E, 0xB2);
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGUID, out (tempConnectionPoint));
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        #endregion
    
        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public _DPIUserEvents_EventProvider(object ContainerObject)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ContainerObject));
        }
    
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
    

    ///<summary>
    ///The _DPIContextsEvents_SinkHelper sink helper implements the COM source interface and holds the
    ///cookie of its connection.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DPIContextsEvents_SinkHelper : global::PISDK._DPIContextsEvents
    {
        ///<summary>
        ///The m_dwCookie is the cookie associated with the sink/COM object. This value
        ///is needed to unadvise the COM object from the sink..
        ///</summary>
        public int m_dwCookie;

        internal _DPIContextsEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }
    

    ///<summary>
    ///The _DPIContextsEvents_EventProvider class implements the COM source interface and the connection
    ///points methods. The class collects all the sink objects in the sink list. It also supports
    ///all the COM semantics for advising and unadvising new sinks to this object. The object is thread
    ///safe.
    ///</summary>
    sealed internal partial class _DPIContextsEvents_EventProvider : global::PISDK._DPIContextsEvents_Event, System.IDisposable
    {
        #region Private Members
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Initializes private variables
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // IID of the events interface that _DPIContextsEvents_SinkHelper implements.
            System.Guid tmpGUID = new Guid(0xE5BDFC23, 0xF464, 0x11D2, 0xBD, 0x72, 0, 0xC0, 0x4F, 0x77, 0x9E, 0xB2);
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGUID, out (tempConnectionPoint));
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        #endregion
    
        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public _DPIContextsEvents_EventProvider(object ContainerObject)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ContainerObject));
        }
    
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
    

    ///<summary>
    ///The _DServerAvailabilityEvents_SinkHelper sink helper implements the methods specified in the COM source
    ///interface and forwards each call to the delegate registered for it.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DServerAvailabilityEvents_SinkHelper : global::PISDK._DServerAvailabilityEvents
    {
        ///<summary>
        ///The OnAvailabilityChangeDelegate specifies the module that will handle the AvailabilityChange event in the sink..
        ///</summary>
        public _DServerAvailabilityEvents_OnAvailabilityChangeEventHandler m_OnAvailabilityChangeDelegate;
    
        ///<summary>
        ///The m_dwCookie is the cookie associated with the sink/COM object. This value
        ///is needed to unadvise the COM object from the sink..
        ///</summary>
        public int m_dwCookie;
    
    
        /// <summary>
        /// pServer is handed to the delegate as received. With no delegate set, the change is
        /// dropped.
        /// </summary>
        public void OnAvailabilityChange(global::PISDK.Server pServer)
        {
            if (m_OnAvailabilityChangeDelegate != null)
            {
                m_OnAvailabilityChangeDelegate(pServer);
                return;
            }
        }

        /// <summary>
        /// The cookie stays 0 until the provider stores the one Advise returned.
        /// </summary>
        internal _DServerAvailabilityEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnAvailabilityChangeDelegate = null;
        }
    }
    

    ///<summary>
    ///The _DServerAvailabilityEvents_EventProvider class implements the COM source interface and the connection
    ///points methods. The class collects all the sink objects in the sink list. It also supports
    ///all the COM semantics for advising and unadvising new sinks to this object. The object is thread
    ///safe.
    ///</summary>
    sealed internal partial class _DServerAvailabilityEvents_EventProvider : global::PISDK._DServerAvailabilityEvents_Event, System.IDisposable
    {
        #region Private Members
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Initializes private variables
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // IID of the events interface that _DServerAvailabilityEvents_SinkHelper implements.
            System.Guid tmpGUID = new Guid(0xE4C7C20D, 0xB27B, 0x4EA9, 0x94, 0xF4, 0x7C, 0xCC, 0x7A, 0xEE, 0x90, 0x82);
            // Throws COMException if the container has no matching connection point. The provider
            // stays uninitialized, and the next add retries.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGUID, out (tempConnectionPoint));
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        #endregion
    
        #region _DServerAvailabilityEvents_EventProvider Implementation
        /// <summary>
        /// One sink per call, even for a delegate already added. A callback arriving between Advise
        /// and the delegate assignment is dropped.
        /// </summary>
        public void add_OnAvailabilityChange(_DServerAvailabilityEvents_OnAvailabilityChangeEventHandler value)
        {
            _DServerAvailabilityEvents_SinkHelper tempSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);
                
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                
                tempSinkHelper = new _DServerAvailabilityEvents_SinkHelper();
                    
                dwCookie = 0;
                m_ConnectionPoint.Advise(tempSinkHelper, out (dwCookie));
                
                
                tempSinkHelper.m_dwCookie = dwCookie;
                tempSinkHelper.m_OnAvailabilityChangeDelegate = value;
    
                m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
    
        /// <summary>
        /// Removes at most the first sink whose delegate equals value. With no match, or before any
        /// add, nothing changes.
        /// </summary>
        public void remove_OnAvailabilityChange(_DServerAvailabilityEvents_OnAvailabilityChangeEventHandler value)
        {
            int EventCount;
            int index;
            _DServerAvailabilityEvents_SinkHelper tempSinkHelper;
            bool lockTaken = false;
            
            try
            {
                Monitor.Enter(this, ref lockTaken);            
                
                if (m_aEventSinkHelpers != null)
                {
                    EventCount = m_aEventSinkHelpers.Count;
                    
                    for (index = 0; index < EventCount; index++)
                    {
                        tempSinkHelper = (_DServerAvailabilityEvents_SinkHelper) m_aEventSinkHelpers[index];
        
                        if ((tempSinkHelper.m_OnAvailabilityChangeDelegate != null) && tempSinkHelper.m_OnAvailabilityChangeDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
    
                            
                            m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            
                            // EventCount was taken before RemoveAt, so 1 means the last sink is
                            // gone. Releasing here lets the next add start over with Init.
                            if (EventCount <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
        }
        #endregion
    
        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer. Lookup waits for the first add.
        /// </summary>
        public _DServerAvailabilityEvents_EventProvider(object ContainerObject)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ContainerObject));
        }
    
        /// <summary>
        /// Reflection dispatches the virtual Finalize to this type's override, if any.
        /// SuppressFinalize keeps the runtime from calling it a second time.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
    

    ///<summary>
    ///The _DStateSetEvents_SinkHelper sink helper implements the COM source interface and holds the
    ///cookie of its connection.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DStateSetEvents_SinkHelper : global::PISDK._DStateSetEvents
    {
        ///<summary>
        ///The m_dwCookie is the cookie associated with the sink/COM object. This value
        ///is needed to unadvise the COM object from the sink..
        ///</summary>
        public int m_dwCookie;

        internal _DStateSetEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }
    

    ///<summary>
    ///The _DStateSetEvents_EventProvider class implements the COM source interface and the connection
    ///points methods. The class collects all the sink objects in the sink list. It also supports
    ///all the COM semantics for advising and unadvising new sinks to this object. The object is thread
    ///safe.
    ///</summary>
    sealed internal partial class _DStateSetEvents_EventProvider : global::PISDK._DStateSetEvents_Event, System.IDisposable
    {
        #region Private Members
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Initializes private variables
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // IID of the events interface that _DStateSetEvents_SinkHelper implements.
            System.Guid tmpGUID = new Guid(0xE5BDFC32, 0xF464, 0x11D2, 0xBD, 0x72, 0, 0xC0, 0x4F, 0x77, 0x9E, 0xB2);
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGUID, out (tempConnectionPoint));
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        #endregion
    
        public _DStateSetEvents_EventProvider(object ContainerObject)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ContainerObject));
        }
    
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
    

    ///<summary>
    ///The _DPointListEvents_SinkHelper sink helper implements the COM source interface and holds the
    ///cookie of its connection.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DPointListEvents_SinkHelper : global::PISDK._DPointListEvents
    {
        ///<summary>
        ///The m_dwCookie is the cookie associated with the sink/COM object. This value
        ///is needed to unadvise the COM object from the sink..
        ///</summary>
        public int m_dwCookie;

        internal _DPointListEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }
    

    ///<summary>
    ///The _DPointListEvents_EventProvider class implements the COM source interface and the connection
    ///points methods. The class collects all the sink objects in the sink list. It also supports
    ///all the COM semantics for advising and unadvising new sinks to this object. The object is thread
    ///safe.
    ///</summary>
    sealed internal partial class _DPointListEvents_EventProvider : global::PISDK._DPointListEvents_Event, System.IDisposable
    {
        #region Private Members
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Initializes private variables
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // IID of the events interface that _DPointListEvents_SinkHelper implements.
            System.Guid tmpGUID = new Guid(0xB207A97A, 0xF3A0, 0x11D2, 0xBD, 0x71, 0, 0xC0, 0x4F, 0x77, 0x9E, 0xB2);
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGUID, out (tempConnectionPoint));
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        #endregion
    
        public _DPointListEvents_EventProvider(object ContainerObject)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ContainerObject));
        }
    
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
    

    ///<summary>
    ///The _DAttributeSetsEvents_SinkHelper sink helper implements the COM source interface and holds the
    ///cookie of its connection.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DAttributeSetsEvents_SinkHelper : global::PISDK._DAttributeSetsEvents
    {
        ///<summary>
        ///The m_dwCookie is the cookie associated with the sink/COM object. This value
        ///is needed to unadvise the COM object from the sink..
        ///</summary>
        public int m_dwCookie;

        internal _DAttributeSetsEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }
    

    ///<summary>
    ///The _DAttributeSetsEvents_EventProvider class implements the COM source interface and the connection
    ///points methods. The class collects all the sink objects in the sink list. It also supports
    ///all the COM semantics for advising and unadvising new sinks to this object. The object is thread
    ///safe.
    ///</summary>
    sealed internal partial class _DAttributeSetsEvents_EventProvider : global::PISDK._DAttributeSetsEvents_Event, System.IDisposable
    {
        #region Private Members
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Initializes private variables
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // IID of the events interface that _DAttributeSetsEvents_SinkHelper implements.
            System.Guid tmpGUID = new Guid(0xE5BDFC20, 0xF464, 0x11D2, 0xBD, 0x72, 0, 0xC0, 0x4F, 0x77, 0x9E, 0xB2);
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGUID, out (tempConnectionPoint));
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        #endregion
    
        public _DAttributeSetsEvents_EventProvider(object ContainerObject)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ContainerObject));
        }
    
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
    

    ///<summary>
    ///The _DPointAttributesEvents_SinkHelper sink helper implements the COM source interface and holds the
    ///cookie of its connection.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DPointAttributesEvents_SinkHelper : global::PISDK._DPointAttributesEvents
    {
        ///<summary>
        ///The m_dwCookie is the cookie associated with the sink/COM object. This value
        ///is needed to unadvise the COM object from the sink..
        ///</summary>
        public int m_dwCookie;

        internal _DPointAttributesEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }
}
