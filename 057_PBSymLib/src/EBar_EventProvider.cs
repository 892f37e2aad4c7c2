/*
 * Bridges COM connection-point events to .NET delegates for an EBar event source. Each add_ method
 * connects lazily to the connection point of a weakly held container. It then advises a new sink
 * helper, stores the returned cookie and the delegate in that helper, and appends it to a shared
 * list. Each remove_ method finds the first helper whose delegate of its kind equals the argument,
 * unadvises it by cookie, and releases the connection point once the list is empty. Every add and
 * remove path locks on the instance, so Init, the list and the connection point change only under
 * that lock.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
namespace PBSymLib
{
	internal sealed partial class EBar_EventProvider : EBar_Event, IDisposable
	{
		/// <summary>
		/// Holds the event source weakly, so this provider does not keep it alive; Init reads
		/// Target each time it has to connect or reconnect.
		/// </summary>
		private System.WeakReference m_wkConnectionPointContainer;
		/// <summary>
		/// One sink helper per subscription, in the order they were added and across all event
		/// kinds. It is null before the first Init and again after the last helper is removed;
		/// remove_ methods test that null to know there is nothing to undo.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Null means not connected. Every add_ method checks it to decide whether Init must run
		/// first, and a remove that empties the list releases it and sets it back to null.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;
		/// <summary>
		/// Looks up the connection point for one outgoing interface and starts an empty helper
		/// list. It runs only under the instance lock and only while m_ConnectionPoint is null, and
		/// the shown code nulls the list at the same moment, so no live helpers are replaced here.
		/// </summary>
		private void Init()
		{
			// The lookup below casts the weak reference's Target. If the source has been
			// collected, Target is null and the call throws, so the source must still be alive
			// whenever a connection has to be made.
			IConnectionPoint iConnectionPoint = null;
			// The interface ID is built from a fixed 16-byte array in Guid's byte layout; changing
			// any byte points the lookup at a different interface.
			Guid guid = new Guid(new byte[]
			{
				241, 
				76, 
				106, 
				44, 
				222, 
				8, 
				209, 
				17, 
				170, 
				152, 
				0, 
				160, 
				201, 
				35, 
				105, 
				59
			});
			((IConnectionPointContainer)this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref guid, out iConnectionPoint);
			// Assigned only after FindConnectionPoint returns. A lookup that throws leaves the
			// provider unconnected, and the next add_ call tries Init again.
			this.m_ConnectionPoint = iConnectionPoint;
			// A fresh list belongs to this connection point; the cookies stored in it are valid
			// only for Unadvise on this same point.
			this.m_aEventSinkHelpers = new ArrayList();
		}
		/// <summary>
		/// Subscribes one Click handler. Each call advises its own sink, so adding the same
		/// delegate twice creates two helpers with two cookies, and two remove_Click calls are
		/// needed to undo both.
		/// </summary>
		public void add_Click(EBar_ClickEventHandler A_1)
		{
			// Monitor.Enter sets this flag only once the lock is actually held, so the finally
			// block exits only a lock that was taken, even if Enter itself fails.
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					// Connects on first use, and reconnects after a remove has released the point
					// because the list went empty.
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				// Advise runs before the helper is stored. If it throws, nothing is added to the
				// list, and the finally block still releases the lock.
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				// The cookie is the only handle Unadvise accepts, so it has to stay with the
				// helper until removal.
				eBar_SinkHelper.m_dwCookie = dwCookie;
				// Only the Click slot is filled and the helper's other delegate slots stay null.
				// This is why each remove_ method skips helpers whose slot of its own kind is
				// null.
				eBar_SinkHelper.m_ClickDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the first helper whose Click delegate equals the argument, using delegate
		/// equality of target and method. If nothing matches, or no list exists, the call does
		/// nothing.
		/// </summary>
		public void remove_Click(EBar_ClickEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					// Count is read before any removal. After RemoveAt the list is one shorter, so
					// the break that follows is what stops the loop from indexing past the new
					// end.
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_ClickDelegate != null && eBar_SinkHelper.m_ClickDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
							// Count is the size before removal, so count <= 1 means the list is
							// now empty. Example: with one helper, count is 1, the point is
							// released and both fields are nulled. With two helpers, count is 2
							// and the connection stays for the remaining one.
							if (count <= 1)
							{
								// Releases this wrapper's reference to the COM connection point;
								// nulling the field afterwards makes the next add_ call run Init
								// again.
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								// With the list null, further remove_ calls do nothing until an
								// add_ creates a new list.
								this.m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Same subscribe path as add_Click, but it fills the BeforeRightClick slot; the helper
		/// goes into the same shared list and uses the same connection point.
		/// </summary>
		public void add_BeforeRightClick(EBar_BeforeRightClickEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				// Each Advise returns a new cookie from the connection point, even for a delegate
				// that is already subscribed.
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_BeforeRightClickDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Removes only one BeforeRightClick subscription per call, the earliest added that
		/// matches.
		/// </summary>
		public void remove_BeforeRightClick(EBar_BeforeRightClickEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_BeforeRightClickDelegate != null && eBar_SinkHelper.m_BeforeRightClickDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
							// The list is shared by all event kinds, so this fires when the very
							// last helper of any kind is removed, not the last of this kind.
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Subscribes a BeforeDoubleClick handler through its own sink helper and cookie.
		/// </summary>
		public void add_BeforeDoubleClick(EBar_BeforeDoubleClickEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_BeforeDoubleClickDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the earliest matching BeforeDoubleClick handler and unadvises its cookie.
		/// </summary>
		public void remove_BeforeDoubleClick(EBar_BeforeDoubleClickEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_BeforeDoubleClickDelegate != null && eBar_SinkHelper.m_BeforeDoubleClickDelegate.Equals(A_1))
						{
							// The helper is taken out of the list before Unadvise. If Unadvise
							// throws, the helper is already gone and the release step below is
							// skipped.
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Subscribes a Move handler; it connects first if no connection point is held.
		/// </summary>
		public void add_Move(EBar_MoveEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_MoveDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the earliest matching Move handler; a handler that was never added leaves
		/// everything unchanged.
		/// </summary>
		public void remove_Move(EBar_MoveEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_MoveDelegate != null && eBar_SinkHelper.m_MoveDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Subscribes a BeforeDelete handler, storing it with its cookie in a new helper.
		/// </summary>
		public void add_BeforeDelete(EBar_BeforeDeleteEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_BeforeDeleteDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the earliest matching BeforeDelete handler, releasing the connection if
		/// that empties the list.
		/// </summary>
		public void remove_BeforeDelete(EBar_BeforeDeleteEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_BeforeDeleteDelegate != null && eBar_SinkHelper.m_BeforeDeleteDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Subscribes a StateChanged handler using the same lock, lazy Init and Advise steps as the
		/// other add_ methods.
		/// </summary>
		public void add_StateChanged(EBar_StateChangedEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_StateChangedDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the earliest matching StateChanged handler by its cookie.
		/// </summary>
		public void remove_StateChanged(EBar_StateChangedEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_StateChangedDelegate != null && eBar_SinkHelper.m_StateChangedDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Subscribes a MouseOver handler through a new sink helper.
		/// </summary>
		public void add_MouseOver(EBar_MouseOverEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_MouseOverDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the earliest matching MouseOver handler.
		/// </summary>
		public void remove_MouseOver(EBar_MouseOverEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_MouseOverDelegate != null && eBar_SinkHelper.m_MouseOverDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Subscribes a MouseOut handler through a new sink helper.
		/// </summary>
		public void add_MouseOut(EBar_MouseOutEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_MouseOutDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the earliest matching MouseOut handler.
		/// </summary>
		public void remove_MouseOut(EBar_MouseOutEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_MouseOutDelegate != null && eBar_SinkHelper.m_MouseOutDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Subscribes a ToolTipText handler through a new sink helper.
		/// </summary>
		public void add_ToolTipText(EBar_ToolTipTextEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_ToolTipTextDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the earliest matching ToolTipText handler.
		/// </summary>
		public void remove_ToolTipText(EBar_ToolTipTextEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_ToolTipTextDelegate != null && eBar_SinkHelper.m_ToolTipTextDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Subscribes a TimeRangeChange handler. It is kept apart from the UTC variant below, so
		/// each needs its own add and remove.
		/// </summary>
		public void add_TimeRangeChange(EBar_TimeRangeChangeEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_TimeRangeChangeDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the earliest matching TimeRangeChange handler; UTC subscriptions are not
		/// matched here because only the TimeRangeChange slot is compared.
		/// </summary>
		public void remove_TimeRangeChange(EBar_TimeRangeChangeEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_TimeRangeChangeDelegate != null && eBar_SinkHelper.m_TimeRangeChangeDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Subscribes a DataUpdate handler through a new sink helper.
		/// </summary>
		public void add_DataUpdate(EBar_DataUpdateEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_DataUpdateDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the earliest matching DataUpdate handler.
		/// </summary>
		public void remove_DataUpdate(EBar_DataUpdateEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_DataUpdateDelegate != null && eBar_SinkHelper.m_DataUpdateDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Subscribes a TimeRangeChangeUTC handler, filling only that slot of the new helper.
		/// </summary>
		public void add_TimeRangeChangeUTC(EBar_TimeRangeChangeUTCEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				EBar_SinkHelper eBar_SinkHelper = new EBar_SinkHelper();
				int dwCookie = 0;
				this.m_ConnectionPoint.Advise(eBar_SinkHelper, out dwCookie);
				eBar_SinkHelper.m_dwCookie = dwCookie;
				eBar_SinkHelper.m_TimeRangeChangeUTCDelegate = A_1;
				this.m_aEventSinkHelpers.Add(eBar_SinkHelper);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// Unsubscribes the earliest matching TimeRangeChangeUTC handler; this is the last of the
		/// remove paths that can empty the shared list.
		/// </summary>
		public void remove_TimeRangeChangeUTC(EBar_TimeRangeChangeUTCEventHandler A_1)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(this, ref flag);
				if (this.m_aEventSinkHelpers != null)
				{
					int count = this.m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						EBar_SinkHelper eBar_SinkHelper = (EBar_SinkHelper)this.m_aEventSinkHelpers[i];
						if (eBar_SinkHelper.m_TimeRangeChangeUTCDelegate != null && eBar_SinkHelper.m_TimeRangeChangeUTCDelegate.Equals(A_1))
						{
							this.m_aEventSinkHelpers.RemoveAt(i);
							this.m_ConnectionPoint.Unadvise(eBar_SinkHelper.m_dwCookie);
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
			finally
			{
				if (flag)
				{
					Monitor.Exit(this);
				}
			}
		}
		/// <summary>
		/// The explicit cast throws InvalidCastException when A_1 is not a connection-point
		/// container, so a wrong argument fails at construction rather than at the first
		/// subscription. False requests a short weak reference.
		/// </summary>
		public EBar_EventProvider(object A_1)
		{
			this.m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer)A_1, false);
		}
		/// <summary>
		/// Runs the instance's finalization logic at once, then keeps the garbage collector from
		/// running it again.
		/// </summary>
		public void Dispose()
		{
			// GetMethod finds the non-public Finalize declared on object, and Invoke calls it on
			// this instance with no arguments.
			typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			// Must come after the Invoke above, so finalization is done exactly once: here and not
			// again by the collector.
			System.GC.SuppressFinalize(this);
		}
	}
}
