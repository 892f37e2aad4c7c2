/*
 * Connects a COM event source's connection point to .NET delegates for its polygon events. The
 * constructor keeps only a weak reference to the source, and the first add_ call runs Init. Init
 * looks up one connection point by a fixed interface GUID and creates the helper list. Every add_
 * call advises a fresh EPolygon_SinkHelper holding one handler and its cookie. The matching
 * remove_ call finds the first helper holding an equal handler and unadvises it; when the list
 * empties, it releases the connection point so a later add_ starts over. All add_ and remove_
 * methods lock on this instance, so the list and connection point change on one thread at a time.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace PBSymLib
{
	internal sealed partial class EPolygon_EventProvider : EPolygon_Event, IDisposable
	{
		/// <summary>
		/// Held weakly so this provider does not keep the event source alive; Init reads Target, so
		/// the source must still exist when the first handler is added.
		/// </summary>
		private WeakReference m_wkConnectionPointContainer;
		/// <summary>
		/// One EPolygon_SinkHelper per add_ call, in subscription order; null before the first add_
		/// and again after the last helper is removed.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Null until Init runs and again after the last removal; every add_ method tests this
		/// field to decide whether Init must run.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Called only from add_ methods while they hold the lock; it fills the connection point
		/// and the helper list together.
		/// </summary>
		private void Init()
		{
			IConnectionPoint pConnectionPoint = null;

			// These bytes identify the outgoing interface whose connection point is requested; all
			// events in this class share that one connection point.
			Guid pcc = new Guid(new Byte[] { 0x93, 0x06, 0xa6, 0x03, 0x5d, 0x88, 0xd1, 0x11, 0xbc, 0x25, 0x00, 0xaa, 0x00, 0xbf, 0xb4, 0x5a });
			((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref pcc, out pConnectionPoint);
			m_ConnectionPoint = (IConnectionPoint)pConnectionPoint;
			// Created only here, so the list is non-null exactly when the connection point is,
			// which the remove_ methods rely on when they test the list and then call Unadvise.
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Subscribes A_1 to Click. Each call advises a new sink, so adding the same handler twice
		/// makes two helpers and two connections, and each remove_Click drops just one of them.
		/// </summary>
		public void add_Click(EPolygon_ClickEventHandler A_1)
		{
			try
			{
				// Entering the monitor on this serializes every add_ and remove_ method, so Init
				// runs once per cycle and the list is never changed by two threads at once.
				System.Threading.Monitor.Enter(this);
				// Lazy setup: the lookup happens on the first subscription and again after the
				// last removal released the connection point.
				if ((m_ConnectionPoint == null))
				{
					Init();
				}
				EPolygon_SinkHelper tmpEventSinkHelper = new EPolygon_SinkHelper();
				int dwCookie = 0;
				// Advise hands the helper to the source and returns the cookie that Unadvise later
				// needs; the helper's fields are set after this returns.
				m_ConnectionPoint.Advise(tmpEventSinkHelper, out dwCookie);
				tmpEventSinkHelper.m_dwCookie = dwCookie;
				tmpEventSinkHelper.m_ClickDelegate = A_1;
				// Added only after Advise succeeds, so a failing Advise leaves no helper in the
				// list.
				m_aEventSinkHelpers.Add(tmpEventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unsubscribes A_1 from Click. Helpers for other events have a null Click field and are
		/// skipped. Removing an unknown handler, or removing before any add_, changes nothing.
		/// </summary>
		public void remove_Click(EPolygon_ClickEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				// Null means nothing was subscribed or the last helper is already gone, so there
				// is nothing to search.
				if ((m_aEventSinkHelpers != null))
				{
					// Count is read before any removal; the loop breaks right after RemoveAt, so
					// shifted indices are never visited.
					int nCount = m_aEventSinkHelpers.Count;
					int nCnt = 0;
					EPolygon_SinkHelper tmpEventSinkHelper = null;
					while ((nCnt < nCount))
					{
						tmpEventSinkHelper = (EPolygon_SinkHelper)(m_aEventSinkHelpers[nCnt]);
						// Delegate.Equals compares target and method, so a new delegate built from
						// the same method and object matches the stored one.
						if ((tmpEventSinkHelper.m_ClickDelegate != null) && tmpEventSinkHelper.m_ClickDelegate.Equals(A_1))
						{
							m_aEventSinkHelpers.RemoveAt(nCnt);
							// Uses the cookie saved by add_Click, which ends the source's
							// callbacks to this helper.
							m_ConnectionPoint.Unadvise(tmpEventSinkHelper.m_dwCookie);
							// nCount is the size before removal, so 1 means the list is now empty.
							// Example: [Click h] gives nCount 1, the helper goes, and both fields
							// are nulled; [Click h, Move m] gives nCount 2 and the connection
							// stays for m.
							if ((nCount <= 1))
							{
								// Releasing and nulling make the next add_ call run Init again and
								// obtain a fresh connection point and list.
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						nCnt++;
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Same steps as add_Click, storing A_1 in the helper's BeforeRightClick field; the list
		/// and connection point are shared with all other events.
		/// </summary>
		public void add_BeforeRightClick(EPolygon_BeforeRightClickEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_ConnectionPoint == null))
				{
					Init();
				}
				EPolygon_SinkHelper tmpEventSinkHelper = new EPolygon_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(tmpEventSinkHelper, out dwCookie);
				tmpEventSinkHelper.m_dwCookie = dwCookie;
				tmpEventSinkHelper.m_BeforeRightClickDelegate = A_1;
				m_aEventSinkHelpers.Add(tmpEventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Same search as remove_Click, matching the BeforeRightClick field. Trace: helpers [Click
		/// c, BeforeRightClick r1, BeforeRightClick r2] with A_1 equal to r2 give nCount 3; index 0
		/// has a null field, index 1 fails Equals, and index 2 is removed and unadvised, while the
		/// connection point is kept.
		/// </summary>
		public void remove_BeforeRightClick(EPolygon_BeforeRightClickEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_aEventSinkHelpers != null))
				{
					int nCount = m_aEventSinkHelpers.Count;
					int nCnt = 0;
					EPolygon_SinkHelper tmpEventSinkHelper = null;
					while ((nCnt < nCount))
					{
						tmpEventSinkHelper = (EPolygon_SinkHelper)(m_aEventSinkHelpers[nCnt]);
						if ((tmpEventSinkHelper.m_BeforeRightClickDelegate != null) && tmpEventSinkHelper.m_BeforeRightClickDelegate.Equals(A_1))
						{
							m_aEventSinkHelpers.RemoveAt(nCnt);
							m_ConnectionPoint.Unadvise(tmpEventSinkHelper.m_dwCookie);
							// Counts helpers of every event, so the connection point outlives the
							// last BeforeRightClick handler while other events still have one.
							if ((nCount <= 1))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						nCnt++;
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds A_1 as a BeforeDoubleClick handler through its own advised helper and cookie.
		/// </summary>
		public void add_BeforeDoubleClick(EPolygon_BeforeDoubleClickEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_ConnectionPoint == null))
				{
					// Init's fields are set before Advise, so if Advise throws, the next add_
					// reuses that connection point without a new lookup.
					Init();
				}
				EPolygon_SinkHelper tmpEventSinkHelper = new EPolygon_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(tmpEventSinkHelper, out dwCookie);
				tmpEventSinkHelper.m_dwCookie = dwCookie;
				tmpEventSinkHelper.m_BeforeDoubleClickDelegate = A_1;
				m_aEventSinkHelpers.Add(tmpEventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Drops the first helper whose BeforeDoubleClick delegate equals A_1 and unadvises its
		/// cookie.
		/// </summary>
		public void remove_BeforeDoubleClick(EPolygon_BeforeDoubleClickEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_aEventSinkHelpers != null))
				{
					int nCount = m_aEventSinkHelpers.Count;
					int nCnt = 0;
					EPolygon_SinkHelper tmpEventSinkHelper = null;
					while ((nCnt < nCount))
					{
						tmpEventSinkHelper = (EPolygon_SinkHelper)(m_aEventSinkHelpers[nCnt]);
						if ((tmpEventSinkHelper.m_BeforeDoubleClickDelegate != null) && tmpEventSinkHelper.m_BeforeDoubleClickDelegate.Equals(A_1))
						{
							m_aEventSinkHelpers.RemoveAt(nCnt);
							m_ConnectionPoint.Unadvise(tmpEventSinkHelper.m_dwCookie);
							if ((nCount <= 1))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						nCnt++;
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds A_1 as a Move handler; duplicates each get their own helper.
		/// </summary>
		public void add_Move(EPolygon_MoveEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_ConnectionPoint == null))
				{
					Init();
				}
				EPolygon_SinkHelper tmpEventSinkHelper = new EPolygon_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(tmpEventSinkHelper, out dwCookie);
				tmpEventSinkHelper.m_dwCookie = dwCookie;
				tmpEventSinkHelper.m_MoveDelegate = A_1;
				m_aEventSinkHelpers.Add(tmpEventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes one helper whose Move delegate equals A_1; with several equal handlers, the
		/// earliest added goes first.
		/// </summary>
		public void remove_Move(EPolygon_MoveEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_aEventSinkHelpers != null))
				{
					int nCount = m_aEventSinkHelpers.Count;
					int nCnt = 0;
					EPolygon_SinkHelper tmpEventSinkHelper = null;
					while ((nCnt < nCount))
					{
						tmpEventSinkHelper = (EPolygon_SinkHelper)(m_aEventSinkHelpers[nCnt]);
						if ((tmpEventSinkHelper.m_MoveDelegate != null) && tmpEventSinkHelper.m_MoveDelegate.Equals(A_1))
						{
							m_aEventSinkHelpers.RemoveAt(nCnt);
							m_ConnectionPoint.Unadvise(tmpEventSinkHelper.m_dwCookie);
							if ((nCount <= 1))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						nCnt++;
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds A_1 as a BeforeDelete handler through a new advised helper.
		/// </summary>
		public void add_BeforeDelete(EPolygon_BeforeDeleteEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_ConnectionPoint == null))
				{
					Init();
				}
				EPolygon_SinkHelper tmpEventSinkHelper = new EPolygon_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(tmpEventSinkHelper, out dwCookie);
				tmpEventSinkHelper.m_dwCookie = dwCookie;
				tmpEventSinkHelper.m_BeforeDeleteDelegate = A_1;
				m_aEventSinkHelpers.Add(tmpEventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first helper whose BeforeDelete delegate equals A_1, releasing the
		/// connection point if it was the only helper of any event.
		/// </summary>
		public void remove_BeforeDelete(EPolygon_BeforeDeleteEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_aEventSinkHelpers != null))
				{
					int nCount = m_aEventSinkHelpers.Count;
					int nCnt = 0;
					EPolygon_SinkHelper tmpEventSinkHelper = null;
					while ((nCnt < nCount))
					{
						tmpEventSinkHelper = (EPolygon_SinkHelper)(m_aEventSinkHelpers[nCnt]);
						if ((tmpEventSinkHelper.m_BeforeDeleteDelegate != null) && tmpEventSinkHelper.m_BeforeDeleteDelegate.Equals(A_1))
						{
							m_aEventSinkHelpers.RemoveAt(nCnt);
							m_ConnectionPoint.Unadvise(tmpEventSinkHelper.m_dwCookie);
							if ((nCount <= 1))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						nCnt++;
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds A_1 as a StateChanged handler through a new advised helper.
		/// </summary>
		public void add_StateChanged(EPolygon_StateChangedEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_ConnectionPoint == null))
				{
					Init();
				}
				EPolygon_SinkHelper tmpEventSinkHelper = new EPolygon_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(tmpEventSinkHelper, out dwCookie);
				tmpEventSinkHelper.m_dwCookie = dwCookie;
				tmpEventSinkHelper.m_StateChangedDelegate = A_1;
				m_aEventSinkHelpers.Add(tmpEventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first helper whose StateChanged delegate equals A_1; a null A_1 matches
		/// nothing, since Equals(null) is false.
		/// </summary>
		public void remove_StateChanged(EPolygon_StateChangedEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_aEventSinkHelpers != null))
				{
					int nCount = m_aEventSinkHelpers.Count;
					int nCnt = 0;
					EPolygon_SinkHelper tmpEventSinkHelper = null;
					while ((nCnt < nCount))
					{
						tmpEventSinkHelper = (EPolygon_SinkHelper)(m_aEventSinkHelpers[nCnt]);
						if ((tmpEventSinkHelper.m_StateChangedDelegate != null) && tmpEventSinkHelper.m_StateChangedDelegate.Equals(A_1))
						{
							m_aEventSinkHelpers.RemoveAt(nCnt);
							m_ConnectionPoint.Unadvise(tmpEventSinkHelper.m_dwCookie);
							if ((nCount <= 1))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						nCnt++;
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds A_1 as a MouseOver handler through a new advised helper.
		/// </summary>
		public void add_MouseOver(EPolygon_MouseOverEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_ConnectionPoint == null))
				{
					Init();
				}
				EPolygon_SinkHelper tmpEventSinkHelper = new EPolygon_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(tmpEventSinkHelper, out dwCookie);
				tmpEventSinkHelper.m_dwCookie = dwCookie;
				tmpEventSinkHelper.m_MouseOverDelegate = A_1;
				m_aEventSinkHelpers.Add(tmpEventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first helper whose MouseOver delegate equals A_1 and unadvises it.
		/// </summary>
		public void remove_MouseOver(EPolygon_MouseOverEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_aEventSinkHelpers != null))
				{
					int nCount = m_aEventSinkHelpers.Count;
					int nCnt = 0;
					EPolygon_SinkHelper tmpEventSinkHelper = null;
					while ((nCnt < nCount))
					{
						tmpEventSinkHelper = (EPolygon_SinkHelper)(m_aEventSinkHelpers[nCnt]);
						if ((tmpEventSinkHelper.m_MouseOverDelegate != null) && tmpEventSinkHelper.m_MouseOverDelegate.Equals(A_1))
						{
							m_aEventSinkHelpers.RemoveAt(nCnt);
							m_ConnectionPoint.Unadvise(tmpEventSinkHelper.m_dwCookie);
							if ((nCount <= 1))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						nCnt++;
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds A_1 as a MouseOut handler through a new advised helper.
		/// </summary>
		public void add_MouseOut(EPolygon_MouseOutEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_ConnectionPoint == null))
				{
					Init();
				}
				EPolygon_SinkHelper tmpEventSinkHelper = new EPolygon_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(tmpEventSinkHelper, out dwCookie);
				tmpEventSinkHelper.m_dwCookie = dwCookie;
				tmpEventSinkHelper.m_MouseOutDelegate = A_1;
				m_aEventSinkHelpers.Add(tmpEventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first helper whose MouseOut delegate equals A_1 and unadvises it.
		/// </summary>
		public void remove_MouseOut(EPolygon_MouseOutEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_aEventSinkHelpers != null))
				{
					int nCount = m_aEventSinkHelpers.Count;
					int nCnt = 0;
					EPolygon_SinkHelper tmpEventSinkHelper = null;
					while ((nCnt < nCount))
					{
						tmpEventSinkHelper = (EPolygon_SinkHelper)(m_aEventSinkHelpers[nCnt]);
						if ((tmpEventSinkHelper.m_MouseOutDelegate != null) && tmpEventSinkHelper.m_MouseOutDelegate.Equals(A_1))
						{
							m_aEventSinkHelpers.RemoveAt(nCnt);
							m_ConnectionPoint.Unadvise(tmpEventSinkHelper.m_dwCookie);
							if ((nCount <= 1))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						nCnt++;
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds A_1 as a ToolTipText handler through a new advised helper.
		/// </summary>
		public void add_ToolTipText(EPolygon_ToolTipTextEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_ConnectionPoint == null))
				{
					Init();
				}
				EPolygon_SinkHelper tmpEventSinkHelper = new EPolygon_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(tmpEventSinkHelper, out dwCookie);
				tmpEventSinkHelper.m_dwCookie = dwCookie;
				tmpEventSinkHelper.m_ToolTipTextDelegate = A_1;
				m_aEventSinkHelpers.Add(tmpEventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first helper whose ToolTipText delegate equals A_1 and unadvises it.
		/// </summary>
		public void remove_ToolTipText(EPolygon_ToolTipTextEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_aEventSinkHelpers != null))
				{
					int nCount = m_aEventSinkHelpers.Count;
					int nCnt = 0;
					EPolygon_SinkHelper tmpEventSinkHelper = null;
					while ((nCnt < nCount))
					{
						tmpEventSinkHelper = (EPolygon_SinkHelper)(m_aEventSinkHelpers[nCnt]);
						if ((tmpEventSinkHelper.m_ToolTipTextDelegate != null) && tmpEventSinkHelper.m_ToolTipTextDelegate.Equals(A_1))
						{
							m_aEventSinkHelpers.RemoveAt(nCnt);
							m_ConnectionPoint.Unadvise(tmpEventSinkHelper.m_dwCookie);
							if ((nCount <= 1))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						nCnt++;
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds A_1 as a TimeRangeChange handler through a new advised helper.
		/// </summary>
		public void add_TimeRangeChange(EPolygon_TimeRangeChangeEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_ConnectionPoint == null))
				{
					Init();
				}
				EPolygon_SinkHelper tmpEventSinkHelper = new EPolygon_SinkHelper();
				int dwCookie = 0;
				m_ConnectionPoint.Advise(tmpEventSinkHelper, out dwCookie);
				tmpEventSinkHelper.m_dwCookie = dwCookie;
				tmpEventSinkHelper.m_TimeRangeChangeDelegate = A_1;
				m_aEventSinkHelpers.Add(tmpEventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first helper whose TimeRangeChange delegate equals A_1; after it, an empty
		/// list again means no connection point is held.
		/// </summary>
		public void remove_TimeRangeChange(EPolygon_TimeRangeChangeEventHandler A_1)
		{
			try
			{
				System.Threading.Monitor.Enter(this);
				if ((m_aEventSinkHelpers != null))
				{
					int nCount = m_aEventSinkHelpers.Count;
					int nCnt = 0;
					EPolygon_SinkHelper tmpEventSinkHelper = null;
					while ((nCnt < nCount))
					{
						tmpEventSinkHelper = (EPolygon_SinkHelper)(m_aEventSinkHelpers[nCnt]);
						if ((tmpEventSinkHelper.m_TimeRangeChangeDelegate != null) && tmpEventSinkHelper.m_TimeRangeChangeDelegate.Equals(A_1))
						{
							m_aEventSinkHelpers.RemoveAt(nCnt);
							m_ConnectionPoint.Unadvise(tmpEventSinkHelper.m_dwCookie);
							if ((nCount <= 1))
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						nCnt++;
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// A_1 must implement IConnectionPointContainer or the cast throws here; no connection
		/// point is looked up until the first add_ call.
		/// </summary>
		public EPolygon_EventProvider(object A_1)
		{
			// With trackResurrection false, the reference is cleared as soon as the source is
			// collected.
			m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)A_1, false);
		}

		public void Dispose()
		{
			// Cleanup runs before finalization is suppressed, so it is not repeated by a finalizer
			// for this instance.
			Cleanup();
			GC.SuppressFinalize(this);
		}
	}
}
