/*
 * Connects .NET delegates to the COM events that an EText source object raises through a
 * connection point. The constructor keeps only a weak reference to the source's connection point
 * container, and the first add_ call runs Init to look up the connection point and create the list
 * of sink helpers. Each add_ method advises a new EText_SinkHelper on that connection point,
 * stores the returned cookie and the caller's delegate in it, and appends it to the list. Each
 * remove_ method unadvises the first helper whose matching delegate equals the argument; removing
 * the last helper releases the connection point and clears both fields, so a later add_ starts
 * over with Init. Every add_ and remove_ method holds the monitor on this instance while it reads
 * or changes that shared state.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices; 
using System.Runtime.InteropServices.ComTypes;
namespace PBSymLib
{
    internal sealed partial class EText_EventProvider : EText_Event, IDisposable
    {
        /// <summary>
        /// Held weakly so that this provider does not keep the source COM object alive; Init reads
        /// Target, so the container must still be reachable when the first handler is added.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Every advised sink helper, in the order it was added; null until the first add_ and
        /// again after the last helper is removed, which the remove_ methods use to mean there is
        /// nothing to unadvise.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Set by Init and released and set back to null when the last sink is removed; add_
        /// methods test it for null to decide whether Init must run first.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        ///<summary>
        ///The class constructor.
        ///</summary>
        ///<param name="A_1">The ConnectionPointContainer COM object under which the connection point object should be created</param>
        //*********************************************************************
        public EText_EventProvider(object A_1)
        {
            // The cast throws InvalidCastException when A_1 does not implement
            // IConnectionPointContainer; a null A_1 passes the cast and is stored as a null
            // target.
            m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)A_1);
        }
        
        ///<summary>
        ///Initialize the EText_EventProvider sources on the connection point.
        ///Connection point object will be created at demand.
        ///</summary>
        //*********************************************************************
        private void Init()
        {
            IConnectionPoint pCPoint = null;
            // The interface GUID of the event source; FindConnectionPoint uses it to pick the one
            // connection point that every sink helper in this class is advised on.
            Guid guidCP = new Guid(0xa5379d16, 0x45a0, 0x11d1, 0xaa, 0xb1, 0x0, 0xa0, 0xc9, 0x23, 0x69, 0x3b);
            ((IConnectionPointContainer) m_wkConnectionPointContainer.Target).FindConnectionPoint(ref guidCP, out pCPoint);  
            // The connection point is stored before the list is created, so if FindConnectionPoint
            // throws, both fields stay null and the next add_ tries Init again.
            m_ConnectionPoint = (IConnectionPoint)pCPoint;
            // A fresh empty list; any earlier list was already set to null by the remove_ that
            // released the previous connection point.
            m_aEventSinkHelpers = new ArrayList();
        }
        
        ///<summary>
        ///Delegate corresponding to the Click event. Each sinkHelper 
        ///representing a single Click event sink will invoke this delegate.
        ///</summary>
        //*********************************************************************
        public void add_Click(EText_ClickEventHandler A_1)
        {
            // The same pattern repeats in every add_ method below, which differ only in the
            // delegate field that is filled in.
            try
            {
                System.Threading.Monitor.Enter(this);
                // Lazy start: the connection point is looked up only when the first handler is
                // attached, or again after the last one was removed.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // One helper per added handler, so adding the same delegate twice advises two
                // separate sinks and each needs its own remove_ call.
                EText_SinkHelper pSinkHelper = new EText_SinkHelper();
                Int32 nCookie = 0;
                // Advise registers the helper with the COM source and returns a cookie that
                // identifies this connection; if Advise throws, the helper is never added to the
                // list.
                m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                // The cookie is the only handle the remove_ methods need to call Unadvise for this
                // helper later.
                pSinkHelper.m_dwCookie = nCookie;
                // Only the Click field is set, and remove_Click matches helpers by this field
                // alone.
                pSinkHelper.m_ClickDelegate = A_1;
                // The list index has no meaning of its own; the remove_ methods search the list in
                // order and take the first match.
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
            finally
            {
                // Runs even when Init or Advise throws, so a failed add does not leave the monitor
                // held.
                System.Threading.Monitor.Exit(this);
            }    
        }
        
        ///<summary>
        ///Delegate corresponding to the BeforeRightClick event. Each sinkHelper 
        ///representing a single BeforeRightClick event sink will invoke this delegate.
        ///</summary>
        //*********************************************************************
        public void add_BeforeRightClick(EText_BeforeRightClickEventHandler A_1)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Like add_Click, but the helper carries the BeforeRightClick delegate.
                EText_SinkHelper pSinkHelper = new EText_SinkHelper();
                Int32 nCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                pSinkHelper.m_dwCookie = nCookie;
                // remove_BeforeRightClick finds this helper again through this field.
                pSinkHelper.m_BeforeRightClickDelegate = A_1;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }    
        }
        
        ///<summary>
        ///Delegate corresponding to the BeforeDoubleClick event. Each sinkHelper 
        ///representing a single BeforeDoubleClick event sink will invoke this delegate.
        ///</summary>
        //*********************************************************************
        public void add_BeforeDoubleClick(EText_BeforeDoubleClickEventHandler A_1)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Each call advises another sink on the shared connection point, so the number of
                // COM connections grows with every handler added.
                EText_SinkHelper pSinkHelper = new EText_SinkHelper();
                Int32 nCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                pSinkHelper.m_dwCookie = nCookie;
                // The BeforeDoubleClick field is the key that remove_BeforeDoubleClick compares.
                pSinkHelper.m_BeforeDoubleClickDelegate = A_1;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }    
        }
        
        ///<summary>
        ///Delegate corresponding to the Move event. Each sinkHelper 
        ///representing a single Move event sink will invoke this delegate.
        ///</summary>
        //*********************************************************************
        public void add_Move(EText_MoveEventHandler A_1)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Same sequence as the other add_ methods: start lazily, advise, keep the cookie,
                // store the delegate, then append.
                EText_SinkHelper pSinkHelper = new EText_SinkHelper();
                Int32 nCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                pSinkHelper.m_dwCookie = nCookie;
                // The Move field identifies this helper for remove_Move.
                pSinkHelper.m_MoveDelegate = A_1;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }    
        }
        
        ///<summary>
        ///Delegate corresponding to the BeforeDelete event. Each sinkHelper 
        ///representing a single BeforeDelete event sink will invoke this delegate.
        ///</summary>
        //*********************************************************************
        public void add_BeforeDelete(EText_BeforeDeleteEventHandler A_1)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // The helper is created under the lock, so two threads adding at once each get
                // their own helper and cookie.
                EText_SinkHelper pSinkHelper = new EText_SinkHelper();
                Int32 nCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                pSinkHelper.m_dwCookie = nCookie;
                // The BeforeDelete field identifies this helper for remove_BeforeDelete.
                pSinkHelper.m_BeforeDeleteDelegate = A_1;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }    
        }
        
        ///<summary>
        ///Delegate corresponding to the StateChanged event. Each sinkHelper 
        ///representing a single StateChanged event sink will invoke this delegate.
        ///</summary>
        //*********************************************************************
        public void add_StateChanged(EText_StateChangedEventHandler A_1)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A new helper and a new Advise call for each StateChanged handler.
                EText_SinkHelper pSinkHelper = new EText_SinkHelper();
                Int32 nCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                pSinkHelper.m_dwCookie = nCookie;
                // The StateChanged field identifies this helper for remove_StateChanged.
                pSinkHelper.m_StateChangedDelegate = A_1;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }    
        }
        
        ///<summary>
        ///Delegate corresponding to the MouseOver event. Each sinkHelper 
        ///representing a single MouseOver event sink will invoke this delegate.
        ///</summary>
        //*********************************************************************
        public void add_MouseOver(EText_MouseOverEventHandler A_1)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A new helper and a new Advise call for each MouseOver handler.
                EText_SinkHelper pSinkHelper = new EText_SinkHelper();
                Int32 nCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                pSinkHelper.m_dwCookie = nCookie;
                // The MouseOver field identifies this helper for remove_MouseOver.
                pSinkHelper.m_MouseOverDelegate = A_1;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }    
        }
        
        ///<summary>
        ///Delegate corresponding to the MouseOut event. Each sinkHelper 
        ///representing a single MouseOut event sink will invoke this delegate.
        ///</summary>
        //*********************************************************************
        public void add_MouseOut(EText_MouseOutEventHandler A_1)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A new helper and a new Advise call for each MouseOut handler.
                EText_SinkHelper pSinkHelper = new EText_SinkHelper();
                Int32 nCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                pSinkHelper.m_dwCookie = nCookie;
                // The MouseOut field identifies this helper for remove_MouseOut.
                pSinkHelper.m_MouseOutDelegate = A_1;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }    
        }
        
        ///<summary>
        ///Delegate corresponding to the ToolTipText event. Each sinkHelper 
        ///representing a single ToolTipText event sink will invoke this delegate.
        ///</summary>
        //*********************************************************************
        public void add_ToolTipText(EText_ToolTipTextEventHandler A_1)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A new helper and a new Advise call for each ToolTipText handler.
                EText_SinkHelper pSinkHelper = new EText_SinkHelper();
                Int32 nCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                pSinkHelper.m_dwCookie = nCookie;
                // The ToolTipText field identifies this helper for remove_ToolTipText.
                pSinkHelper.m_ToolTipTextDelegate = A_1;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }    
        }
        
        ///<summary>
        ///Delegate corresponding to the TimeRangeChange event. Each sinkHelper 
        ///representing a single TimeRangeChange event sink will invoke this delegate.
        ///</summary>
        //*********************************************************************
        public void add_TimeRangeChange(EText_TimeRangeChangeEventHandler A_1)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A new helper and a new Advise call for each TimeRangeChange handler.
                EText_SinkHelper pSinkHelper = new EText_SinkHelper();
                Int32 nCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                pSinkHelper.m_dwCookie = nCookie;
                // The TimeRangeChange field identifies this helper for remove_TimeRangeChange.
                pSinkHelper.m_TimeRangeChangeDelegate = A_1;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }    
        }
        
        
        
        ///<summary>
        ///Unadvises an event sink that was previously connected to receive event notifications from this connection point .
        ///</summary>
        //*********************************************************************
        public void remove_Click (EText_ClickEventHandler A_1)
        {
           // Every remove_ method below follows this pattern and differs only in the delegate
           // field it compares.
           try
		    {
			    System.Threading.Monitor.Enter(this);
                // A null list means either Init never ran or the last sink was already removed; in
                // both cases the call does nothing.
                if (m_aEventSinkHelpers != null)
                {
                    // The count is read before any removal; because the loop breaks right after
                    // the first RemoveAt, the index never runs past the shrunken list.
                    Int32 nNum = m_aEventSinkHelpers.Count;
                    for (Int32 nIndex = 0; nIndex < nNum; nIndex++)
                    {
                       // Helpers added for other events leave this field null and are skipped by
                       // the null check that follows.
                       EText_SinkHelper pSinkHelper = (EText_SinkHelper) m_aEventSinkHelpers[nIndex];
                       // Delegate equality compares target and method, so a new delegate built
                       // from the same method and object matches; only the first matching helper
                       // is removed, so a handler added twice needs two calls.
                       if ((null != pSinkHelper.m_ClickDelegate) && (pSinkHelper.m_ClickDelegate.Equals(A_1)))
                       {
                            // The helper leaves the list before Unadvise, so if Unadvise throws,
                            // the helper stays out of the list while the connection point is kept.
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            // The cookie saved by add_Click tells the COM source which connection
                            // to drop.
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
                            // nNum is the count before RemoveAt, so 1 means the list is now empty.
                            // For example, with three helpers nNum is 3 and the connection point
                            // is kept; with one, it is released.
                            if (nNum == 1)
                            {
                                // Releases the runtime callable wrapper for the connection point
                                // now instead of waiting for garbage collection.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                // Setting both fields to null restores the state before the first
                                // add_, so the next add_ runs Init and looks up the connection
                                // point again.
                                m_aEventSinkHelpers = null;
                            }
                            // Leaves the loop at once; nNum no longer matches the list size after
                            // RemoveAt.
                            break;
                       }
                    }
                }
            }
		    finally
		    {
			    // Exits the monitor even when Unadvise or ReleaseComObject throws.
			    System.Threading.Monitor.Exit(this);
                
		    }
        }
        
        ///<summary>
        ///Unadvises an event sink that was previously connected to receive event notifications from this connection point .
        ///</summary>
        //*********************************************************************
        public void remove_BeforeRightClick (EText_BeforeRightClickEventHandler A_1)
        {
           try
		    {
			    System.Threading.Monitor.Enter(this);
                // Does nothing if no handler has been added or the last one was already removed.
                if (m_aEventSinkHelpers != null)
                {
                    Int32 nNum = m_aEventSinkHelpers.Count;
                    for (Int32 nIndex = 0; nIndex < nNum; nIndex++)
                    {
                       EText_SinkHelper pSinkHelper = (EText_SinkHelper) m_aEventSinkHelpers[nIndex];
                       // Matches only helpers created by add_BeforeRightClick, and the first equal
                       // delegate wins.
                       if ((null != pSinkHelper.m_BeforeRightClickDelegate) && (pSinkHelper.m_BeforeRightClickDelegate.Equals(A_1)))
                       {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
                            // True only when the helper just removed was the last one in the list.
                            if (nNum == 1)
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
			    System.Threading.Monitor.Exit(this);
                
		    }
        }
        
        ///<summary>
        ///Unadvises an event sink that was previously connected to receive event notifications from this connection point .
        ///</summary>
        //*********************************************************************
        public void remove_BeforeDoubleClick (EText_BeforeDoubleClickEventHandler A_1)
        {
           try
		    {
			    System.Threading.Monitor.Enter(this);
                // Does nothing if no handler has been added or the last one was already removed.
                if (m_aEventSinkHelpers != null)
                {
                    Int32 nNum = m_aEventSinkHelpers.Count;
                    for (Int32 nIndex = 0; nIndex < nNum; nIndex++)
                    {
                       EText_SinkHelper pSinkHelper = (EText_SinkHelper) m_aEventSinkHelpers[nIndex];
                       // Matches only helpers created by add_BeforeDoubleClick, and the first
                       // equal delegate wins.
                       if ((null != pSinkHelper.m_BeforeDoubleClickDelegate) && (pSinkHelper.m_BeforeDoubleClickDelegate.Equals(A_1)))
                       {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
                            // True only when the helper just removed was the last one in the list.
                            if (nNum == 1)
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
			    System.Threading.Monitor.Exit(this);
                
		    }
        }
        
        ///<summary>
        ///Unadvises an event sink that was previously connected to receive event notifications from this connection point .
        ///</summary>
        //*********************************************************************
        public void remove_Move (EText_MoveEventHandler A_1)
        {
           try
		    {
			    System.Threading.Monitor.Enter(this);
                // Does nothing if no handler has been added or the last one was already removed.
                if (m_aEventSinkHelpers != null)
                {
                    Int32 nNum = m_aEventSinkHelpers.Count;
                    for (Int32 nIndex = 0; nIndex < nNum; nIndex++)
                    {
                       EText_SinkHelper pSinkHelper = (EText_SinkHelper) m_aEventSinkHelpers[nIndex];
                       // Matches only helpers created by add_Move, and the first equal delegate
                       // wins.
                       if ((null != pSinkHelper.m_MoveDelegate) && (pSinkHelper.m_MoveDelegate.Equals(A_1)))
                       {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
                            // True only when the helper just removed was the last one in the list.
                            if (nNum == 1)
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
			    System.Threading.Monitor.Exit(this);
                
		    }
        }
        
        ///<summary>
        ///Unadvises an event sink that was previously connected to receive event notifications from this connection point .
        ///</summary>
        //*********************************************************************
        public void remove_BeforeDelete (EText_BeforeDeleteEventHandler A_1)
        {
           try
		    {
			    System.Threading.Monitor.Enter(this);
                // Does nothing if no handler has been added or the last one was already removed.
                if (m_aEventSinkHelpers != null)
                {
                    Int32 nNum = m_aEventSinkHelpers.Count;
                    for (Int32 nIndex = 0; nIndex < nNum; nIndex++)
                    {
                       EText_SinkHelper pSinkHelper = (EText_SinkHelper) m_aEventSinkHelpers[nIndex];
                       // Matches only helpers created by add_BeforeDelete, and the first equal
                       // delegate wins.
                       if ((null != pSinkHelper.m_BeforeDeleteDelegate) && (pSinkHelper.m_BeforeDeleteDelegate.Equals(A_1)))
                       {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
                            // True only when the helper just removed was the last one in the list.
                            if (nNum == 1)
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
			    System.Threading.Monitor.Exit(this);
                
		    }
        }
        
        ///<summary>
        ///Unadvises an event sink that was previously connected to receive event notifications from this connection point .
        ///</summary>
        //*********************************************************************
        public void remove_StateChanged (EText_StateChangedEventHandler A_1)
        {
           try
		    {
			    System.Threading.Monitor.Enter(this);
                // Does nothing if no handler has been added or the last one was already removed.
                if (m_aEventSinkHelpers != null)
                {
                    Int32 nNum = m_aEventSinkHelpers.Count;
                    for (Int32 nIndex = 0; nIndex < nNum; nIndex++)
                    {
                       EText_SinkHelper pSinkHelper = (EText_SinkHelper) m_aEventSinkHelpers[nIndex];
                       // Matches only helpers created by add_StateChanged, and the first equal
                       // delegate wins.
                       if ((null != pSinkHelper.m_StateChangedDelegate) && (pSinkHelper.m_StateChangedDelegate.Equals(A_1)))
                       {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
                            // True only when the helper just removed was the last one in the list.
                            if (nNum == 1)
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
			    System.Threading.Monitor.Exit(this);
                
		    }
        }
        
        ///<summary>
        ///Unadvises an event sink that was previously connected to receive event notifications from this connection point .
        ///</summary>
        //*********************************************************************
        public void remove_MouseOver (EText_MouseOverEventHandler A_1)
        {
           try
		    {
			    System.Threading.Monitor.Enter(this);
                // Does nothing if no handler has been added or the last one was already removed.
                if (m_aEventSinkHelpers != null)
                {
                    Int32 nNum = m_aEventSinkHelpers.Count;
                    for (Int32 nIndex = 0; nIndex < nNum; nIndex++)
                    {
                       EText_SinkHelper pSinkHelper = (EText_SinkHelper) m_aEventSinkHelpers[nIndex];
                       // Matches only helpers created by add_MouseOver, and the first equal
                       // delegate wins.
                       if ((null != pSinkHelper.m_MouseOverDelegate) && (pSinkHelper.m_MouseOverDelegate.Equals(A_1)))
                       {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
                            // True only when the helper just removed was the last one in the list.
                            if (nNum == 1)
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
			    System.Threading.Monitor.Exit(this);
                
		    }
        }
        
        ///<summary>
        ///Unadvises an event sink that was previously connected to receive event notifications from this connection point .
        ///</summary>
        //*********************************************************************
        public void remove_MouseOut (EText_MouseOutEventHandler A_1)
        {
           try
		    {
			    System.Threading.Monitor.Enter(this);
                // Does nothing if no handler has been added or the last one was already removed.
                if (m_aEventSinkHelpers != null)
                {
                    Int32 nNum = m_aEventSinkHelpers.Count;
                    for (Int32 nIndex = 0; nIndex < nNum; nIndex++)
                    {
                       EText_SinkHelper pSinkHelper = (EText_SinkHelper) m_aEventSinkHelpers[nIndex];
                       // Matches only helpers created by add_MouseOut, and the first equal
                       // delegate wins.
                       if ((null != pSinkHelper.m_MouseOutDelegate) && (pSinkHelper.m_MouseOutDelegate.Equals(A_1)))
                       {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
                            // True only when the helper just removed was the last one in the list.
                            if (nNum == 1)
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
			    System.Threading.Monitor.Exit(this);
                
		    }
        }
        
        ///<summary>
        ///Unadvises an event sink that was previously connected to receive event notifications from this connection point .
        ///</summary>
        //*********************************************************************
        public void remove_ToolTipText (EText_ToolTipTextEventHandler A_1)
        {
           try
		    {
			    System.Threading.Monitor.Enter(this);
                // Does nothing if no handler has been added or the last one was already removed.
                if (m_aEventSinkHelpers != null)
                {
                    Int32 nNum = m_aEventSinkHelpers.Count;
                    for (Int32 nIndex = 0; nIndex < nNum; nIndex++)
                    {
                       EText_SinkHelper pSinkHelper = (EText_SinkHelper) m_aEventSinkHelpers[nIndex];
                       // Matches only helpers created by add_ToolTipText, and the first equal
                       // delegate wins.
                       if ((null != pSinkHelper.m_ToolTipTextDelegate) && (pSinkHelper.m_ToolTipTextDelegate.Equals(A_1)))
                       {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
                            // True only when the helper just removed was the last one in the list.
                            if (nNum == 1)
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
			    System.Threading.Monitor.Exit(this);
                
		    }
        }
        
        ///<summary>
        ///Unadvises an event sink that was previously connected to receive event notifications from this connection point .
        ///</summary>
        //*********************************************************************
        public void remove_TimeRangeChange (EText_TimeRangeChangeEventHandler A_1)
        {
           try
		    {
			    System.Threading.Monitor.Enter(this);
                // Does nothing if no handler has been added or the last one was already removed.
                if (m_aEventSinkHelpers != null)
                {
                    Int32 nNum = m_aEventSinkHelpers.Count;
                    for (Int32 nIndex = 0; nIndex < nNum; nIndex++)
                    {
                       EText_SinkHelper pSinkHelper = (EText_SinkHelper) m_aEventSinkHelpers[nIndex];
                       // Matches only helpers created by add_TimeRangeChange, and the first equal
                       // delegate wins.
                       if ((null != pSinkHelper.m_TimeRangeChangeDelegate) && (pSinkHelper.m_TimeRangeChangeDelegate.Equals(A_1)))
                       {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);
                            // True only when the helper just removed was the last one in the list;
                            // the connection point is then released and the state reset for a
                            // later add_.
                            if (nNum == 1)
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
			    System.Threading.Monitor.Exit(this);
                
		    }
        }


        #region IDisposable Members
        /// <summary>
        /// Disposing runs Cleanup, which belongs to this partial class, and then tells the garbage
        /// collector not to run a finalizer for this instance.
        /// </summary>
        public void Dispose()
        {
            Cleanup();
            // Called after Cleanup so that a finalizer does not repeat the work done here.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
