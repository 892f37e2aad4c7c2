/*
 * Bridges the six server-collection events of a COM object to .NET delegates. Each add accessor
 * locks the provider, looks up the connection point on first use through Init, and creates a sink
 * helper with only that event's delegate set. It then registers the helper with Advise and stores
 * it with its cookie. All six events share one connection point and one helper list, so every
 * helper gets every callback but forwards only the one it was made for. A remove cancels the first
 * matching helper; when that was the last helper of any event, it releases the connection point.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

// _DServersEvents_SinkHelper sink helper implementation
// _DServersEvents_EventProvider 

namespace PISDK
{
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	sealed public class _DServersEvents_SinkHelper : _DServersEvents
	{
		/// <summary>
		/// At most one of these six delegates is set in a helper, by the add accessor that created
		/// it; the others stay null.
		/// </summary>
		public _DServersEvents_OnAddEventHandler m_OnAddDelegate;
		public _DServersEvents_OnRemoveEventHandler m_OnRemoveDelegate;
		public _DServersEvents_OnNewDefaultEventHandler m_OnNewDefaultDelegate;
		public _DServersEvents_OnOpenEventHandler m_OnOpenDelegate;
		public _DServersEvents_OnCloseEventHandler m_OnCloseDelegate;
		public _DServersEvents_OnEditEventHandler m_OnEditDelegate;
		/// <summary>
		/// Cookie from Advise, later passed to Unadvise to end only this helper's subscription.
		/// </summary>
		public int m_dwCookie;
		/// <summary>
		/// Each callback forwards its arguments only when its own delegate is set, so a helper made
		/// for a different event ignores it.
		/// </summary>
		public void OnAdd(Server serverobj)
		{
			if (m_OnAddDelegate != null) m_OnAddDelegate(serverobj);
		}
		public void OnRemove(Server serverobj)
		{
			if (m_OnRemoveDelegate != null) m_OnRemoveDelegate(serverobj);
		}
		public void OnNewDefault(Server serverobj)
		{
			if (m_OnNewDefaultDelegate != null) m_OnNewDefaultDelegate(serverobj);
		}
		public void OnOpen(Server serverobj, String FileName)
		{
			if (m_OnOpenDelegate != null) m_OnOpenDelegate(serverobj, FileName);
		}
		public void OnClose(Server serverobj, String msg)
		{
			if (m_OnCloseDelegate != null) m_OnCloseDelegate(serverobj, msg);
		}
		public void OnEdit(Server serverobj, PISDKCommon.NamedValues OldData, PISDKCommon.NamedValues NewData)
		{
			if (m_OnEditDelegate != null) m_OnEditDelegate(serverobj, OldData, NewData);
		}
		/// <summary>
		/// Starts with no delegate and a zero cookie. The add accessor fills in both after Advise
		/// succeeds.
		/// </summary>
		internal _DServersEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_OnAddDelegate = null;
			m_OnRemoveDelegate = null;
			m_OnNewDefaultDelegate = null;
			m_OnOpenDelegate = null;
			m_OnCloseDelegate = null;
			m_OnEditDelegate = null;
		}
	}

	// _DServersEvents Event Provider class implementation

	sealed internal class _DServersEvents_EventProvider : _DServersEvents_Event, IDisposable
	{
		#region Member Variables
		/// <summary>
		/// Container passed to the constructor; only Init uses it, to find the connection point.
		/// </summary>
		System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// Helpers currently advised across all six events. It is null before the first add and
		/// after the last remove.
		/// </summary>
		ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Connection point shared by every event of this provider. It is null before the first add
		/// and after the last remove.
		/// </summary>
		System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		#endregion

		#region Implementation
		private void Init()
		{ 
			System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
			// Identifies the outgoing interface whose connection point the container returns.
			Guid COMGUID = new Guid(new Byte[]{177, 107, 110, 170, 160, 243, 210, 17, 189, 113, 0, 192, 79, 119, 158, 178});
			m_ConnectionPointContainer.FindConnectionPoint(ref COMGUID, out tmp);
			m_ConnectionPoint = tmp;
			// Every Init starts a new empty list. Init runs only while the connection point is
			// null, and at those times no helpers are stored.
			m_aEventSinkHelpers = new ArrayList();
		}

		// _DServersEvents Event Provider Related Members

		public void add_OnAdd(_DServersEvents_OnAddEventHandler h)
		{ 
			 try
			 {
				 // The lock is on the provider itself and covers the lookup, Advise and the list
				 // update, so adds and removes on one provider run one at a time.
				 System.Threading.Monitor.Enter(this);
				 // The connection point is null before the first add and after the last remove, so
				 // the lookup is repeated in both cases.
				 if (m_ConnectionPoint == null)
				 {
					 Init();
				 }
				 _DServersEvents_SinkHelper aEventSinkHelper = new _DServersEvents_SinkHelper();
				 int dwCookie = 0;
				 // If Advise throws, the helper is not stored and finally still releases the lock.
				 // A null handler is still advised, and its callbacks do nothing.
				 m_ConnectionPoint.Advise(aEventSinkHelper, out dwCookie);
				 aEventSinkHelper.m_dwCookie = dwCookie;
				 // Only the OnAdd slot is set, so this helper forwards only OnAdd callbacks.
				 aEventSinkHelper.m_OnAddDelegate = h;
				 m_aEventSinkHelpers.Add(aEventSinkHelper);
			 }
			 finally
			 {
				 System.Threading.Monitor.Exit(this);
			 }
		}
		
		public void remove_OnAdd(_DServersEvents_OnAddEventHandler h)
		{ 
			try
			{
				System.Threading.Monitor.Enter(this);
				// A null list means nothing is advised; the call then changes nothing.
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int i=0; i<nSinkHelpers; i++)
					{
						_DServersEvents_SinkHelper aEventSinkHelper = (_DServersEvents_SinkHelper) m_aEventSinkHelpers[i];
						// Delegate equality compares target and method. A null handler never
						// matches, and when the same handler was added twice, the break below
						// removes just one copy.
						if (aEventSinkHelper.m_OnAddDelegate != null && aEventSinkHelper.m_OnAddDelegate.Equals(h))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							// Ends the subscription Advise gave this helper; the connection point
							// stays in use for any remaining helpers.
							m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
							// The count was read before RemoveAt, so 1 means the list is now
							// empty. Example: one OnAdd and one OnClose helper give 2, so removing
							// OnAdd keeps the connection point; removing OnClose afterwards reads
							// 1 and releases it.
							if (nSinkHelpers <= 1)
							{
								// Releasing the connection point and clearing both fields returns
								// the provider to its starting state, so the next add of any event
								// runs Init again.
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
		
		public void add_OnRemove(_DServersEvents_OnRemoveEventHandler h)
		{ 
			 try
			 {
				 System.Threading.Monitor.Enter(this);
				 if (m_ConnectionPoint == null)
				 {
					 Init();
				 }
				 _DServersEvents_SinkHelper aEventSinkHelper = new _DServersEvents_SinkHelper();
				 int dwCookie = 0;
				 m_ConnectionPoint.Advise(aEventSinkHelper, out dwCookie);
				 aEventSinkHelper.m_dwCookie = dwCookie;
				 // Only the OnRemove slot is set in this helper.
				 aEventSinkHelper.m_OnRemoveDelegate = h;
				 m_aEventSinkHelpers.Add(aEventSinkHelper);
			 }
			 finally
			 {
				 System.Threading.Monitor.Exit(this);
			 }
		}
		
		public void remove_OnRemove(_DServersEvents_OnRemoveEventHandler h)
		{ 
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int i=0; i<nSinkHelpers; i++)
					{
						_DServersEvents_SinkHelper aEventSinkHelper = (_DServersEvents_SinkHelper) m_aEventSinkHelpers[i];
						// Only helpers created by add_OnRemove can match, because only they have
						// this slot set.
						if (aEventSinkHelper.m_OnRemoveDelegate != null && aEventSinkHelper.m_OnRemoveDelegate.Equals(h))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
							// The count covers the helpers of all six events, not just the
							// OnRemove ones.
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
		
		public void add_OnNewDefault(_DServersEvents_OnNewDefaultEventHandler h)
		{ 
			 try
			 {
				 System.Threading.Monitor.Enter(this);
				 if (m_ConnectionPoint == null)
				 {
					 Init();
				 }
				 _DServersEvents_SinkHelper aEventSinkHelper = new _DServersEvents_SinkHelper();
				 int dwCookie = 0;
				 m_ConnectionPoint.Advise(aEventSinkHelper, out dwCookie);
				 aEventSinkHelper.m_dwCookie = dwCookie;
				 // Same steps as add_OnAdd, with only the OnNewDefault slot set.
				 aEventSinkHelper.m_OnNewDefaultDelegate = h;
				 m_aEventSinkHelpers.Add(aEventSinkHelper);
			 }
			 finally
			 {
				 System.Threading.Monitor.Exit(this);
			 }
		}
		
		public void remove_OnNewDefault(_DServersEvents_OnNewDefaultEventHandler h)
		{ 
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int i=0; i<nSinkHelpers; i++)
					{
						_DServersEvents_SinkHelper aEventSinkHelper = (_DServersEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (aEventSinkHelper.m_OnNewDefaultDelegate != null && aEventSinkHelper.m_OnNewDefaultDelegate.Equals(h))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
							// As in remove_OnAdd, only removing the last helper of any event
							// releases the connection point.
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
		
		public void add_OnOpen(_DServersEvents_OnOpenEventHandler h)
		{ 
			 try
			 {
				 System.Threading.Monitor.Enter(this);
				 if (m_ConnectionPoint == null)
				 {
					 Init();
				 }
				 _DServersEvents_SinkHelper aEventSinkHelper = new _DServersEvents_SinkHelper();
				 int dwCookie = 0;
				 m_ConnectionPoint.Advise(aEventSinkHelper, out dwCookie);
				 aEventSinkHelper.m_dwCookie = dwCookie;
				 // Only the OnOpen slot is set; this helper then forwards the server and the file
				 // name of each OnOpen callback.
				 aEventSinkHelper.m_OnOpenDelegate = h;
				 m_aEventSinkHelpers.Add(aEventSinkHelper);
			 }
			 finally
			 {
				 System.Threading.Monitor.Exit(this);
			 }
		}
		
		public void remove_OnOpen(_DServersEvents_OnOpenEventHandler h)
		{ 
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int i=0; i<nSinkHelpers; i++)
					{
						_DServersEvents_SinkHelper aEventSinkHelper = (_DServersEvents_SinkHelper) m_aEventSinkHelpers[i];
						// A handler that was never added, or has already been removed, finds no
						// match, and the call does nothing.
						if (aEventSinkHelper.m_OnOpenDelegate != null && aEventSinkHelper.m_OnOpenDelegate.Equals(h))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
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
		
		public void add_OnClose(_DServersEvents_OnCloseEventHandler h)
		{ 
			 try
			 {
				 System.Threading.Monitor.Enter(this);
				 if (m_ConnectionPoint == null)
				 {
					 Init();
				 }
				 _DServersEvents_SinkHelper aEventSinkHelper = new _DServersEvents_SinkHelper();
				 int dwCookie = 0;
				 m_ConnectionPoint.Advise(aEventSinkHelper, out dwCookie);
				 aEventSinkHelper.m_dwCookie = dwCookie;
				 // Only the OnClose slot is set; its callbacks carry the server and a message
				 // string.
				 aEventSinkHelper.m_OnCloseDelegate = h;
				 m_aEventSinkHelpers.Add(aEventSinkHelper);
			 }
			 finally
			 {
				 System.Threading.Monitor.Exit(this);
			 }
		}
		
		public void remove_OnClose(_DServersEvents_OnCloseEventHandler h)
		{ 
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int i=0; i<nSinkHelpers; i++)
					{
						_DServersEvents_SinkHelper aEventSinkHelper = (_DServersEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (aEventSinkHelper.m_OnCloseDelegate != null && aEventSinkHelper.m_OnCloseDelegate.Equals(h))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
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
		
		public void add_OnEdit(_DServersEvents_OnEditEventHandler h)
		{ 
			 try
			 {
				 System.Threading.Monitor.Enter(this);
				 if (m_ConnectionPoint == null)
				 {
					 Init();
				 }
				 _DServersEvents_SinkHelper aEventSinkHelper = new _DServersEvents_SinkHelper();
				 int dwCookie = 0;
				 m_ConnectionPoint.Advise(aEventSinkHelper, out dwCookie);
				 aEventSinkHelper.m_dwCookie = dwCookie;
				 // Only the OnEdit slot is set; its callbacks pass the old and new NamedValues
				 // sets.
				 aEventSinkHelper.m_OnEditDelegate = h;
				 m_aEventSinkHelpers.Add(aEventSinkHelper);
			 }
			 finally
			 {
				 System.Threading.Monitor.Exit(this);
			 }
		}
		
		public void remove_OnEdit(_DServersEvents_OnEditEventHandler h)
		{ 
			try
			{
				System.Threading.Monitor.Enter(this);
				if (m_aEventSinkHelpers != null)
				{
					int nSinkHelpers = m_aEventSinkHelpers.Count;
					for (int i=0; i<nSinkHelpers; i++)
					{
						_DServersEvents_SinkHelper aEventSinkHelper = (_DServersEvents_SinkHelper) m_aEventSinkHelpers[i];
						// Matches only helpers made by add_OnEdit.
						if (aEventSinkHelper.m_OnEditDelegate != null && aEventSinkHelper.m_OnEditDelegate.Equals(h))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(aEventSinkHelper.m_dwCookie);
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
		#endregion

		#region _DServersEvents_EventProvider Members

		public _DServersEvents_EventProvider(Object pContainer)
		{
			// The cast throws InvalidCastException when the object does not implement
			// IConnectionPointContainer. No connection point is looked up until the first add.
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) pContainer;
		}

		public void Dispose()
		{
			// Invokes the Finalize declared on object against this instance through reflection,
			// then takes the instance off the finalization queue.
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
