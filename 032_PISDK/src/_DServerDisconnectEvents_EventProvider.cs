/*
 * Lets .NET code subscribe to a COM server's disconnect notification through the OnDisconnect
 * accessors. The first add looks up the connection point. Each add then registers a new sink
 * helper with Advise and keeps it in a list along with its cookie. A remove finds the helper
 * holding an equal delegate, cancels its subscription with Unadvise, and, once the last helper is
 * gone, releases the connection point so that the next add looks it up again. Both accessors lock
 * on the provider instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace PISDK
{
	// _DServerDisconnectEvents Event Provider class implementation
    sealed internal class _DServerDisconnectEvents_EventProvider : _DServerDisconnectEvents_Event, IDisposable
    {
        #region Member Variables
        System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        ArrayList m_aEventSinkHelpers;
        System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        #endregion

        #region Implementation
        private void Init()
        { 
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
            Guid COMGUID = new Guid(new Byte[]{72, 103, 124, 255, 149, 8, 160, 68, 152, 179, 155, 76, 145, 43, 17, 4});
            m_ConnectionPointContainer.FindConnectionPoint(ref COMGUID, out tmp);
            m_ConnectionPoint = tmp;
            m_aEventSinkHelpers = new ArrayList();
        }
        #endregion

        #region _DServerDisconnectEvents_EventProvider Members

        public void add_OnDisconnect(_DServerDisconnectEvents_OnDisconnectEventHandler h)
        { 
            try
            {
                System.Threading.Monitor.Enter(this);
                // The connection point is null before the first add and again after the last
                // remove, so Init runs in both cases.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _DServerDisconnectEvents_SinkHelper aEventSinkHelper = new _DServerDisconnectEvents_SinkHelper();
                int dwCookie = 0;
                // If Advise throws, the helper is never stored, and the finally block still
                // releases the lock.
                m_ConnectionPoint.Advise(aEventSinkHelper, out dwCookie);
                aEventSinkHelper.m_dwCookie = dwCookie;
                // The delegate is stored after Advise, so the helper does nothing if a callback
                // arrives before this line runs.
                aEventSinkHelper.m_OnDisconnectDelegate = h;
                m_aEventSinkHelpers.Add(aEventSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        public void remove_OnDisconnect(_DServerDisconnectEvents_OnDisconnectEventHandler h)
        { 
            try
            {
                System.Threading.Monitor.Enter(this);
                // A null list means no add has run or the last helper was removed; in that case
                // the call changes nothing.
                if (m_aEventSinkHelpers != null)
                {
                    int nSinkHelpers = m_aEventSinkHelpers.Count;
                    for (int i=0; i<nSinkHelpers; i++)
                    {
                        _DServerDisconnectEvents_SinkHelper aEventSinkHelper = (_DServerDisconnectEvents_SinkHelper) m_aEventSinkHelpers[i];
                        // Delegate equality compares target and method. A null handler never
                        // matches, and if the same handler was added twice, the break below
                        // removes only one copy.
                        if (aEventSinkHelper.m_OnDisconnectDelegate != null && aEventSinkHelper.m_OnDisconnectDelegate.Equals(h))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
                            // The count was read before RemoveAt, so a value of 1 means the list
                            // is now empty. Example: with two helpers the count is 2 and the
                            // connection point stays; removing the remaining one later reads 1 and
                            // releases it.
                            if (nSinkHelpers <= 1)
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



        public _DServerDisconnectEvents_EventProvider(Object pContainer)
		{
			// The cast throws InvalidCastException for an object without
			// IConnectionPointContainer. No connection point is looked up until the first add.
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) pContainer;
		}

		public void Dispose()
		{
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
