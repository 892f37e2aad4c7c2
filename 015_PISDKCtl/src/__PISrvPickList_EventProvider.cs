/*
 * Bridges the control's COM connection-point events to managed delegates. Built around the
 * control's runtime callable wrapper, it finds the connection point lazily on the first
 * subscription. Each added handler gets its own sink helper, which is advised, given the returned
 * cookie and kept in a shared list. Removing a handler finds the first sink holding an equal
 * delegate and unadvises it by cookie. If that was the last sink, the connection point is
 * released, so the next add starts over through Init. Every add and remove on the four events
 * locks on the provider instance.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;
using System.Reflection;
using System.Threading;

namespace  PISDKCtl
{
	/// <summary>
	/// Provides access to the managed version of the
	/// events exposed by the PISDKCtl.PISrvPickList CoClass.
	/// </summary>
	internal sealed partial class __PISrvPickList_EventProvider : __PISrvPickList_Event, IDisposable
	{

		/// <summary>
		/// Set once in the constructor and read only by Init.
		/// </summary>
		private	IConnectionPointContainer 	m_ConnectionPointContainer;
		/// <summary>
		/// One entry per successful add across all four events. Null before the first add and again
		/// after the last sink is removed.
		/// </summary>
		private	ArrayList				m_aEventSinkHelpers;
		/// <summary>
		/// Null means not connected; each add tests it to decide whether Init must run first.
		/// </summary>
		private	IConnectionPoint			m_ConnectionPoint;

		private void Init()
		{
			IConnectionPoint tmpConnectionPoint = null;
			// The connection point is looked up by this fixed interface ID. A failing HRESULT from
			// FindConnectionPoint surfaces as an exception, so the add fails before anything is
			// advised.
			Guid	tmpIID = new Guid(new byte[] { 158, 221, 34, 90, 228, 131, 190, 76, 176, 248, 173, 161, 94, 235, 225, 101 });
			m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID,out tmpConnectionPoint);
			m_ConnectionPoint	= (IConnectionPoint)tmpConnectionPoint;
			// Init replaces the list. It runs only while m_ConnectionPoint is null, which holds
			// before the first add and after the last removal has nulled both fields.
			m_aEventSinkHelpers	= new ArrayList();
		}	

		#region Constructor
		public __PISrvPickList_EventProvider(object RCWObject)
		{
			// The cast throws InvalidCastException if the object does not expose
			// IConnectionPointContainer. Nothing is connected until a handler is added.
			m_ConnectionPointContainer = (IConnectionPointContainer)RCWObject;
		}
		#endregion

		#region __PISrvPickList Members

		public event __PISrvPickList_ClickEventHandler Click
		{
			add
			{
				// Locking on the provider serialises adds and removes on all four events, since
				// they share one connection point and one list.
				Monitor.Enter(this);
				try
				{
					if( m_ConnectionPoint == null )
					{
						Init();
					}
					// A new sink is made on every add, even for a delegate already added, so
					// adding a handler twice needs two removes.
					__PISrvPickList_SinkHelper	EvSink = new __PISrvPickList_SinkHelper();;
					int targetCookie	= 0;
					// Advise gives the sink to the control and returns the cookie that Unadvise
					// needs later. If it throws, the sink is never stored in the list.
					m_ConnectionPoint.Advise((__PISrvPickList_SinkHelper)EvSink, out targetCookie);
					EvSink.m_dwCookie = targetCookie;
					EvSink.m_ClickDelegate = value;
					m_aEventSinkHelpers.Add(EvSink);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			remove
			{
				Monitor.Enter(this);
				try
				{
					// Removing before any add, or after the last sink was removed, finds a null
					// list and does nothing. A handler with no matching sink is ignored too.
					if( m_aEventSinkHelpers != null )
					{
						// Count is read before RemoveAt, so targetObjCnt <= 1 below means the
						// matched sink was the only one. Example: with one Click and one KeyUp
						// sink, removing Click sees 2 and keeps the connection; removing KeyUp
						// then sees 1 and releases it.
						int targetObjCnt = m_aEventSinkHelpers.Count;	
						for (int tmpObjCnt = 0; tmpObjCnt < targetObjCnt; tmpObjCnt++)
						{
							__PISrvPickList_SinkHelper	tmpEvSink = (__PISrvPickList_SinkHelper)m_aEventSinkHelpers[tmpObjCnt];
							// Only sinks created by the Click add have this field set. Delegate
							// Equals compares target and method, so a new delegate for the same
							// method and object matches.
							if ( (tmpEvSink.m_ClickDelegate != null) && 
								tmpEvSink.m_ClickDelegate.Equals(value))
							{
								// The break right after RemoveAt ends the loop, so it never reads
								// the shifted indexes.
								m_aEventSinkHelpers.RemoveAt(tmpObjCnt);
								m_ConnectionPoint.Unadvise(tmpEvSink.m_dwCookie);
								if( targetObjCnt <= 1 )
								{	
									// Releasing the connection point and nulling both fields
									// returns the provider to its unconnected state.
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint	= null;
									m_aEventSinkHelpers	= null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}			
			}
		}

		/// <summary>
		/// Same add/remove scheme as Click, matched on m_KeyDownDelegate.
		/// </summary>
		public event __PISrvPickList_KeyDownEventHandler KeyDown
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if( m_ConnectionPoint == null )
					{
						Init();
					}
					__PISrvPickList_SinkHelper	EvSink = new __PISrvPickList_SinkHelper();;
					int targetCookie	= 0;
					m_ConnectionPoint.Advise((__PISrvPickList_SinkHelper)EvSink, out targetCookie);
					EvSink.m_dwCookie = targetCookie;
					EvSink.m_KeyDownDelegate = value;
					m_aEventSinkHelpers.Add(EvSink);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			remove
			{
				Monitor.Enter(this);
				try
				{
					if( m_aEventSinkHelpers != null )
					{
						int targetObjCnt = m_aEventSinkHelpers.Count;	
						for (int tmpObjCnt = 0; tmpObjCnt < targetObjCnt; tmpObjCnt++)
						{
							__PISrvPickList_SinkHelper	tmpEvSink = (__PISrvPickList_SinkHelper)m_aEventSinkHelpers[tmpObjCnt];
							if ( (tmpEvSink.m_KeyDownDelegate != null) && 
								tmpEvSink.m_KeyDownDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(tmpObjCnt);
								m_ConnectionPoint.Unadvise(tmpEvSink.m_dwCookie);
								if( targetObjCnt <= 1 )
								{	
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint	= null;
									m_aEventSinkHelpers	= null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}			
			}
		}

		/// <summary>
		/// Same scheme again, matched on m_KeyPressDelegate.
		/// </summary>
		public event __PISrvPickList_KeyPressEventHandler KeyPress
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if( m_ConnectionPoint == null )
					{
						Init();
					}
					__PISrvPickList_SinkHelper	EvSink = new __PISrvPickList_SinkHelper();;
					int targetCookie	= 0;
					m_ConnectionPoint.Advise((__PISrvPickList_SinkHelper)EvSink, out targetCookie);
					EvSink.m_dwCookie = targetCookie;
					EvSink.m_KeyPressDelegate = value;
					m_aEventSinkHelpers.Add(EvSink);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			remove
			{
				Monitor.Enter(this);
				try
				{
					if( m_aEventSinkHelpers != null )
					{
						int targetObjCnt = m_aEventSinkHelpers.Count;	
						for (int tmpObjCnt = 0; tmpObjCnt < targetObjCnt; tmpObjCnt++)
						{
							__PISrvPickList_SinkHelper	tmpEvSink = (__PISrvPickList_SinkHelper)m_aEventSinkHelpers[tmpObjCnt];
							if ( (tmpEvSink.m_KeyPressDelegate != null) && 
								tmpEvSink.m_KeyPressDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(tmpObjCnt);
								m_ConnectionPoint.Unadvise(tmpEvSink.m_dwCookie);
								if( targetObjCnt <= 1 )
								{	
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint	= null;
									m_aEventSinkHelpers	= null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}			
			}
		}

		/// <summary>
		/// Same scheme again, matched on m_KeyUpDelegate.
		/// </summary>
		public event __PISrvPickList_KeyUpEventHandler KeyUp
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if( m_ConnectionPoint == null )
					{
						Init();
					}
					__PISrvPickList_SinkHelper	EvSink = new __PISrvPickList_SinkHelper();;
					int targetCookie	= 0;
					m_ConnectionPoint.Advise((__PISrvPickList_SinkHelper)EvSink, out targetCookie);
					EvSink.m_dwCookie = targetCookie;
					EvSink.m_KeyUpDelegate = value;
					m_aEventSinkHelpers.Add(EvSink);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}

			remove
			{
				Monitor.Enter(this);
				try
				{
					if( m_aEventSinkHelpers != null )
					{
						int targetObjCnt = m_aEventSinkHelpers.Count;	
						for (int tmpObjCnt = 0; tmpObjCnt < targetObjCnt; tmpObjCnt++)
						{
							__PISrvPickList_SinkHelper	tmpEvSink = (__PISrvPickList_SinkHelper)m_aEventSinkHelpers[tmpObjCnt];
							if ( (tmpEvSink.m_KeyUpDelegate != null) && 
								tmpEvSink.m_KeyUpDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(tmpObjCnt);
								m_ConnectionPoint.Unadvise(tmpEvSink.m_dwCookie);
								if( targetObjCnt <= 1 )
								{	
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint	= null;
									m_aEventSinkHelpers	= null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}			
			}
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			// Invokes, through reflection, the Finalize method found for this instance's runtime
			// type. It then suppresses finalization so the collector does not run it a second
			// time.
			GetType().GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
