/*
 * Lets .NET code add and remove handlers for the status and progress events of a COM asynchronous
 * status through its connection point. The first add looks up the connection point; each add then
 * wraps the handler in its own sink helper, registers it with Advise and keeps the helper with its
 * cookie. Remove finds the matching helper, unregisters it with Unadvise, and releases the
 * connection point once the last helper is gone. The next add then looks it up again. All add and
 * remove calls lock on this instance, so the helper list and connection point are never changed by
 * two threads at once.
 */
using System;
using System.Runtime.InteropServices; 
using System.Collections; 
using System.Runtime.InteropServices.ComTypes;
namespace PISDKCommon
{

	internal sealed partial class _PIAsynchStatusEvents_EventProvider : _PIAsynchStatusEvents_Event, IDisposable
	{
		 
		/// <summary>
		/// The cast throws InvalidCastException if the COM object does not expose
		/// IConnectionPointContainer.
		/// </summary>
		public _PIAsynchStatusEvents_EventProvider(object A_1)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)A_1;
		}

		/// <summary>
		/// Runs only while m_ConnectionPoint is null: on the first add, or on the first add after
		/// the last handler was removed.
		/// </summary>
		private void Init()
		{ 
			IConnectionPoint tempConnectionPoint = null; 
			// GUID of the event interface whose connection point is requested.
			Guid tempGuid = new Guid("36FC9462-5334-11D2-BEFA-0060B0290178"); 
			m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out tempConnectionPoint); 
			m_ConnectionPoint = (IConnectionPoint)tempConnectionPoint; 
			m_aEventSinkHelpers = new ArrayList(); 
		}

		
		public void add_OnStatusChange(_PIAsynchStatusEvents_OnStatusChangeEventHandler A_1)
		{
			// The lock covers lazy setup, Advise and the list add, so two adds cannot both run
			// Init.
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_PIAsynchStatusEvents_SinkHelper tempSinkHelper = new _PIAsynchStatusEvents_SinkHelper(); 
				int dwCookie = 0;
				// Advise registers the helper as an event sink; the returned cookie is kept so
				// Unadvise can remove exactly this helper later.
				m_ConnectionPoint.Advise(tempSinkHelper, out dwCookie); 
				tempSinkHelper.m_dwCookie = dwCookie; 
				tempSinkHelper.m_OnStatusChangeDelegate = A_1; 
				m_aEventSinkHelpers.Add(tempSinkHelper); 
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		 
		public void remove_OnStatusChange(_PIAsynchStatusEvents_OnStatusChangeEventHandler A_1)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				// A null list means nothing was added or the last helper was already removed, so
				// removing does nothing.
				if (m_aEventSinkHelpers != null)
				{
					int nCount = m_aEventSinkHelpers.Count;
					int i;
					for (i = 0; i < nCount; i++)
					{
						_PIAsynchStatusEvents_SinkHelper tempSinkHelper = (_PIAsynchStatusEvents_SinkHelper)m_aEventSinkHelpers[i];
						// Helpers that carry a progress delegate have a null status delegate and
						// are skipped here.
						if (tempSinkHelper.m_OnStatusChangeDelegate != null)
						{
							// Delegate equality matches the same target and method; only the first
							// match is removed, so a handler added twice must be removed twice.
							if (tempSinkHelper.m_OnStatusChangeDelegate.Equals(A_1))
							{
								m_aEventSinkHelpers.RemoveAt(i);
								m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie); 
								// nCount is the count before RemoveAt, so 1 means the list is now
								// empty; the connection point is released and both fields are
								// nulled so the next add runs Init again.
								if (nCount <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								// Stops right after the removal, so the shrunken list is never
								// indexed with the old count.
								break;
							}
						}
					}
				}
			}

			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		 
		/// <summary>
		/// Same steps as add_OnStatusChange, but the new helper carries the progress delegate and
		/// leaves the status one null.
		/// </summary>
		public void add_OnProgressChange(_PIAsynchStatusEvents_OnProgressChangeEventHandler A_1)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_PIAsynchStatusEvents_SinkHelper tempSinkHelper = new _PIAsynchStatusEvents_SinkHelper(); 
				int dwCookie = 0;
				m_ConnectionPoint.Advise(tempSinkHelper, out dwCookie); 
				tempSinkHelper.m_dwCookie = dwCookie; 
				tempSinkHelper.m_OnProgressChangeDelegate = A_1; 
				m_aEventSinkHelpers.Add(tempSinkHelper); 
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		 
		/// <summary>
		/// Same matching and teardown as remove_OnStatusChange, checking the progress delegate
		/// instead.
		/// </summary>
		public void remove_OnProgressChange(_PIAsynchStatusEvents_OnProgressChangeEventHandler A_1)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int nCount = m_aEventSinkHelpers.Count;
					int i;
					for (i = 0; i < nCount; i++)
					{
						_PIAsynchStatusEvents_SinkHelper tempSinkHelper = (_PIAsynchStatusEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (tempSinkHelper.m_OnProgressChangeDelegate != null)
						{
							if (tempSinkHelper.m_OnProgressChangeDelegate.Equals(A_1))
							{
								m_aEventSinkHelpers.RemoveAt(i);
								m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie); 
								if (nCount <= 1)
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
			}

			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		
		public void Dispose()
		{
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
		 
		private IConnectionPointContainer m_ConnectionPointContainer;

		 
		/// <summary>
		/// One sink helper per added handler, each with its own Advise cookie.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		 
		/// <summary>
		/// Null until the first add and again after the last remove.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		 
	}
}
