using System;
using System.Collections;
using System.Runtime.InteropServices;

using ADODB;

namespace PBSymLib {
/// <summary>
/// EButton_EventProvider class.
/// Wraps the connection point logic for sending events.
/// </summary>
internal sealed partial class EButton_EventProvider : EButton_Event, IDisposable {
	//WeakReference of our connectionpoint container so we don't hold onto it in
	//case it needs to goaway
	private WeakReference m_wkConnectionPointContainer;
	//Our collection of sink helpers
	private ArrayList m_aEventSinkHelpers;
	//Our cached connection point
	private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;


	//Initializes the provider (called from the CTOR)
	private void Init() {
		//Local object that will hold our Connectionpoint that we'll
		//just copy into the class member
		System.Runtime.InteropServices.ComTypes.IConnectionPoint connectPoint = null;

		//We don't have a cached connection point so get one from the container
		System.Guid guid = new System.Guid(new byte[] { 19, 157, 55, 165, 160, 69, 209, 17, 170, 177, 0, 160, 201, 35, 105, 59 });

		//Get the connection point for our source dispinterface (IDispatch receiver)
		((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref guid, out connectPoint);
		// The connection point is cached here. Init runs only while it is null, so one lookup
		// serves every handler until the last one is removed.
		this.m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)connectPoint;
		//Create our collection of sink helpers
		m_aEventSinkHelpers = new ArrayList();
	}

	//
	// Class members
	//

	//add_Click (needed to implement our COM connectable object)
	public void add_Click(EButton_ClickEventHandler A_1) {
		// One lock covers every add and remove method, because all event kinds share the same list
		// and connection point.
		lock (this) {
			//Make sure we have a valid connection point
			if (m_ConnectionPoint == null) {
				// This covers both the first add and an add after the last remove reset the
				// fields.
				Init();
			}

			//Create a new sink helper
			EButton_SinkHelper sinkHelper = new EButton_SinkHelper();
			//Advise the connection point of the delegate (and get the cookie)
			int cookie = 0;
			// Advise runs before the helper is stored. If it throws, the helper never reaches the
			// list, so every listed helper holds a cookie that Unadvise can take.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			//Save the cookie in the helper
			sinkHelper.m_dwCookie = cookie;
			//Save the delegate
			sinkHelper.m_ClickDelegate = A_1;
			//Finally add it to the collection
			m_aEventSinkHelpers.Add(sinkHelper);
		}
	}

	//remove_Click (needed to implement our COM connectable object)
	public void remove_Click(EButton_ClickEventHandler A_1) {
		// Each helper holds one delegate for one event kind. Matching checks only the Click field,
		// so a handler registered under another event is not touched.
		lock (this) {
			// The list is null before the first add and after the last removal. Removing a handler
			// in either state, or one that was never added, leaves everything unchanged.
			if (m_aEventSinkHelpers != null) {
				//Get the number of event sink helpers we have
				int iEventSinkCount = m_aEventSinkHelpers.Count;
				//Zero based collection for our event sink helpers
				for (int i=0; i < iEventSinkCount; i++) {
					//Get the sink helper
					EButton_SinkHelper SinkHelper = (EButton_SinkHelper)m_aEventSinkHelpers[i];
					//Compare the delegates and remove the removal candidate
					//in our collection if it's found
					if ((SinkHelper.m_ClickDelegate != null) && (SinkHelper.m_ClickDelegate.Equals(A_1) == true)) {
						//Found it so remove it then see if we can remove ourselves
						m_aEventSinkHelpers.RemoveAt(i);
						//Unadvise the delegate first then clear our cached pointer
						//release our com pointer
						m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
						// The count was read before RemoveAt, so a value of 1 means the list has
						// just become empty. The connection point and the list are then dropped
						// together, and the next add call runs Init again to get both back.
						if (iEventSinkCount <= 1) {
							// This releases the runtime wrapper for the connection point. The
							// field is cleared next so no later call uses the released object.
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							// Clearing the list together with the connection point keeps both null
							// or both set, which the add and remove checks rely on.
							m_aEventSinkHelpers = null;
						}
						// The break is required because the loop bound is the count taken before
						// RemoveAt, so carrying on would index past the shrunken list. It also
						// means one call removes only the first match: a handler added twice needs
						// two remove calls.
						break;
					} //if (this is our delegate?)
				} //for (loop thru our event sinks)
			} //if (Eventsinks != null)
		} //lock (this)
	} //remove_Click

	//add_BeforeRightClick (needed to implement our COM connectable object)
	public void add_BeforeRightClick(EButton_BeforeRightClickEventHandler A_1) {
		// This follows the same locking and lazy Init rules as add_Click.
		lock (this) {
			//Make sure we have a valid connection point
			if (m_ConnectionPoint == null) {
				Init();
			}

			//Create a new sink helper
			EButton_SinkHelper sinkHelper = new EButton_SinkHelper();
			//Advise the connection point of the delegate (and get the cookie)
			int cookie = 0;
			// This follows the same order as add_Click: advise first, then store the cookie and
			// delegate, then list the helper.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			//Save the cookie in the helper
			sinkHelper.m_dwCookie = cookie;
			//Save the delegate
			sinkHelper.m_BeforeRightClickDelegate = A_1;
			//Finally add it to the collection
			m_aEventSinkHelpers.Add(sinkHelper);
		}
	}

	//remove_BeforeRightClick (needed to implement our COM connectable object)
	public void remove_BeforeRightClick(EButton_BeforeRightClickEventHandler A_1) {
		lock (this) {
			if (m_aEventSinkHelpers != null) {
				//Get the number of event sink helpers we have
				int iEventSinkCount = m_aEventSinkHelpers.Count;
				//Zero based collection for our event sink helpers
				for (int i=0; i < iEventSinkCount; i++) {
					//Get the sink helper
					EButton_SinkHelper SinkHelper = (EButton_SinkHelper)m_aEventSinkHelpers[i];
					//Compare the delegates and remove the removal candidate
					//in our collection if it's found
					if ((SinkHelper.m_BeforeRightClickDelegate != null) && (SinkHelper.m_BeforeRightClickDelegate.Equals(A_1) == true)) {
						//Found it so remove it then see if we can remove ourselves
						m_aEventSinkHelpers.RemoveAt(i);
						//Unadvise the delegate first then clear our cached pointer
						//release our com pointer
						m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
						// The count was taken before removal, so 1 means the list is now empty and
						// the shared state is reset.
						if (iEventSinkCount <= 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// The stale loop bound makes this break necessary, as in remove_Click.
						break;
					} //if (this is our delegate?)
				} //for (loop thru our event sinks)
			} //if (Eventsinks != null)
		} //lock (this)
	} //remove_BeforeRightClick

	//add_BeforeDoubleClick (needed to implement our COM connectable object)
	public void add_BeforeDoubleClick(EButton_BeforeDoubleClickEventHandler A_1) {
		// This follows the same locking and lazy Init rules as add_Click.
		lock (this) {
			//Make sure we have a valid connection point
			if (m_ConnectionPoint == null) {
				Init();
			}

			//Create a new sink helper
			EButton_SinkHelper sinkHelper = new EButton_SinkHelper();
			//Advise the connection point of the delegate (and get the cookie)
			int cookie = 0;
			// If Advise throws, the helper is not listed.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			//Save the cookie in the helper
			sinkHelper.m_dwCookie = cookie;
			//Save the delegate
			sinkHelper.m_BeforeDoubleClickDelegate = A_1;
			//Finally add it to the collection
			m_aEventSinkHelpers.Add(sinkHelper);
		}
	}

	//remove_BeforeDoubleClick (needed to implement our COM connectable object)
	public void remove_BeforeDoubleClick(EButton_BeforeDoubleClickEventHandler A_1) {
		lock (this) {
			if (m_aEventSinkHelpers != null) {
				//Get the number of event sink helpers we have
				int iEventSinkCount = m_aEventSinkHelpers.Count;
				//Zero based collection for our event sink helpers
				for (int i=0; i < iEventSinkCount; i++) {
					//Get the sink helper
					EButton_SinkHelper SinkHelper = (EButton_SinkHelper)m_aEventSinkHelpers[i];
					//Compare the delegates and remove the removal candidate
					//in our collection if it's found
					if ((SinkHelper.m_BeforeDoubleClickDelegate != null) && (SinkHelper.m_BeforeDoubleClickDelegate.Equals(A_1) == true)) {
						//Found it so remove it then see if we can remove ourselves
						m_aEventSinkHelpers.RemoveAt(i);
						//Unadvise the delegate first then clear our cached pointer
						//release our com pointer
						m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
						// The count was taken before removal, so 1 means the list is now empty and
						// the shared state is reset.
						if (iEventSinkCount <= 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// The stale loop bound makes this break necessary, as in remove_Click.
						break;
					} //if (this is our delegate?)
				} //for (loop thru our event sinks)
			} //if (Eventsinks != null)
		} //lock (this)
	} //remove_BeforeDoubleClick

	//add_Move (needed to implement our COM connectable object)
	public void add_Move(EButton_MoveEventHandler A_1) {
		// This follows the same locking and lazy Init rules as add_Click.
		lock (this) {
			//Make sure we have a valid connection point
			if (m_ConnectionPoint == null) {
				Init();
			}

			//Create a new sink helper
			EButton_SinkHelper sinkHelper = new EButton_SinkHelper();
			//Advise the connection point of the delegate (and get the cookie)
			int cookie = 0;
			// If Advise throws, the helper is not listed.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			//Save the cookie in the helper
			sinkHelper.m_dwCookie = cookie;
			//Save the delegate
			sinkHelper.m_MoveDelegate = A_1;
			//Finally add it to the collection
			m_aEventSinkHelpers.Add(sinkHelper);
		}
	}

	//remove_Move (needed to implement our COM connectable object)
	public void remove_Move(EButton_MoveEventHandler A_1) {
		lock (this) {
			if (m_aEventSinkHelpers != null) {
				//Get the number of event sink helpers we have
				int iEventSinkCount = m_aEventSinkHelpers.Count;
				//Zero based collection for our event sink helpers
				for (int i=0; i < iEventSinkCount; i++) {
					//Get the sink helper
					EButton_SinkHelper SinkHelper = (EButton_SinkHelper)m_aEventSinkHelpers[i];
					//Compare the delegates and remove the removal candidate
					//in our collection if it's found
					if ((SinkHelper.m_MoveDelegate != null) && (SinkHelper.m_MoveDelegate.Equals(A_1) == true)) {
						//Found it so remove it then see if we can remove ourselves
						m_aEventSinkHelpers.RemoveAt(i);
						//Unadvise the delegate first then clear our cached pointer
						//release our com pointer
						m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
						// The count was taken before removal, so 1 means the list is now empty and
						// the shared state is reset.
						if (iEventSinkCount <= 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// The stale loop bound makes this break necessary, as in remove_Click.
						break;
					} //if (this is our delegate?)
				} //for (loop thru our event sinks)
			} //if (Eventsinks != null)
		} //lock (this)
	} //remove_Move

	//add_BeforeDelete (needed to implement our COM connectable object)
	public void add_BeforeDelete(EButton_BeforeDeleteEventHandler A_1) {
		// This follows the same locking and lazy Init rules as add_Click.
		lock (this) {
			//Make sure we have a valid connection point
			if (m_ConnectionPoint == null) {
				Init();
			}

			//Create a new sink helper
			EButton_SinkHelper sinkHelper = new EButton_SinkHelper();
			//Advise the connection point of the delegate (and get the cookie)
			int cookie = 0;
			// If Advise throws, the helper is not listed.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			//Save the cookie in the helper
			sinkHelper.m_dwCookie = cookie;
			//Save the delegate
			sinkHelper.m_BeforeDeleteDelegate = A_1;
			//Finally add it to the collection
			m_aEventSinkHelpers.Add(sinkHelper);
		}
	}

	//remove_BeforeDelete (needed to implement our COM connectable object)
	public void remove_BeforeDelete(EButton_BeforeDeleteEventHandler A_1) {
		lock (this) {
			if (m_aEventSinkHelpers != null) {
				//Get the number of event sink helpers we have
				int iEventSinkCount = m_aEventSinkHelpers.Count;
				//Zero based collection for our event sink helpers
				for (int i=0; i < iEventSinkCount; i++) {
					//Get the sink helper
					EButton_SinkHelper SinkHelper = (EButton_SinkHelper)m_aEventSinkHelpers[i];
					//Compare the delegates and remove the removal candidate
					//in our collection if it's found
					if ((SinkHelper.m_BeforeDeleteDelegate != null) && (SinkHelper.m_BeforeDeleteDelegate.Equals(A_1) == true)) {
						//Found it so remove it then see if we can remove ourselves
						m_aEventSinkHelpers.RemoveAt(i);
						//Unadvise the delegate first then clear our cached pointer
						//release our com pointer
						m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
						// The count was taken before removal, so 1 means the list is now empty and
						// the shared state is reset.
						if (iEventSinkCount <= 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// The stale loop bound makes this break necessary, as in remove_Click.
						break;
					} //if (this is our delegate?)
				} //for (loop thru our event sinks)
			} //if (Eventsinks != null)
		} //lock (this)
	} //remove_BeforeDelete

	//add_StateChanged (needed to implement our COM connectable object)
	public void add_StateChanged(EButton_StateChangedEventHandler A_1) {
		// This follows the same locking and lazy Init rules as add_Click.
		lock (this) {
			//Make sure we have a valid connection point
			if (m_ConnectionPoint == null) {
				Init();
			}

			//Create a new sink helper
			EButton_SinkHelper sinkHelper = new EButton_SinkHelper();
			//Advise the connection point of the delegate (and get the cookie)
			int cookie = 0;
			// If Advise throws, the helper is not listed.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			//Save the cookie in the helper
			sinkHelper.m_dwCookie = cookie;
			//Save the delegate
			sinkHelper.m_StateChangedDelegate = A_1;
			//Finally add it to the collection
			m_aEventSinkHelpers.Add(sinkHelper);
		}
	}

	//remove_StateChanged (needed to implement our COM connectable object)
	public void remove_StateChanged(EButton_StateChangedEventHandler A_1) {
		lock (this) {
			if (m_aEventSinkHelpers != null) {
				//Get the number of event sink helpers we have
				int iEventSinkCount = m_aEventSinkHelpers.Count;
				//Zero based collection for our event sink helpers
				for (int i=0; i < iEventSinkCount; i++) {
					//Get the sink helper
					EButton_SinkHelper SinkHelper = (EButton_SinkHelper)m_aEventSinkHelpers[i];
					//Compare the delegates and remove the removal candidate
					//in our collection if it's found
					if ((SinkHelper.m_StateChangedDelegate != null) && (SinkHelper.m_StateChangedDelegate.Equals(A_1) == true)) {
						//Found it so remove it then see if we can remove ourselves
						m_aEventSinkHelpers.RemoveAt(i);
						//Unadvise the delegate first then clear our cached pointer
						//release our com pointer
						m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
						// The count was taken before removal, so 1 means the list is now empty and
						// the shared state is reset.
						if (iEventSinkCount <= 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// The stale loop bound makes this break necessary, as in remove_Click.
						break;
					} //if (this is our delegate?)
				} //for (loop thru our event sinks)
			} //if (Eventsinks != null)
		} //lock (this)
	} //remove_StateChanged

	//add_MouseOver (needed to implement our COM connectable object)
	public void add_MouseOver(EButton_MouseOverEventHandler A_1) {
		// This follows the same locking and lazy Init rules as add_Click.
		lock (this) {
			//Make sure we have a valid connection point
			if (m_ConnectionPoint == null) {
				Init();
			}

			//Create a new sink helper
			EButton_SinkHelper sinkHelper = new EButton_SinkHelper();
			//Advise the connection point of the delegate (and get the cookie)
			int cookie = 0;
			// If Advise throws, the helper is not listed.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			//Save the cookie in the helper
			sinkHelper.m_dwCookie = cookie;
			//Save the delegate
			sinkHelper.m_MouseOverDelegate = A_1;
			//Finally add it to the collection
			m_aEventSinkHelpers.Add(sinkHelper);
		}
	}

	//remove_MouseOver (needed to implement our COM connectable object)
	public void remove_MouseOver(EButton_MouseOverEventHandler A_1) {
		lock (this) {
			if (m_aEventSinkHelpers != null) {
				//Get the number of event sink helpers we have
				int iEventSinkCount = m_aEventSinkHelpers.Count;
				//Zero based collection for our event sink helpers
				for (int i=0; i < iEventSinkCount; i++) {
					//Get the sink helper
					EButton_SinkHelper SinkHelper = (EButton_SinkHelper)m_aEventSinkHelpers[i];
					//Compare the delegates and remove the removal candidate
					//in our collection if it's found
					if ((SinkHelper.m_MouseOverDelegate != null) && (SinkHelper.m_MouseOverDelegate.Equals(A_1) == true)) {
						//Found it so remove it then see if we can remove ourselves
						m_aEventSinkHelpers.RemoveAt(i);
						//Unadvise the delegate first then clear our cached pointer
						//release our com pointer
						m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
						// The count was taken before removal, so 1 means the list is now empty and
						// the shared state is reset.
						if (iEventSinkCount <= 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// The stale loop bound makes this break necessary, as in remove_Click.
						break;
					} //if (this is our delegate?)
				} //for (loop thru our event sinks)
			} //if (Eventsinks != null)
		} //lock (this)
	} //remove_MouseOver

	//add_MouseOut (needed to implement our COM connectable object)
	public void add_MouseOut(EButton_MouseOutEventHandler A_1) {
		// This follows the same locking and lazy Init rules as add_Click.
		lock (this) {
			//Make sure we have a valid connection point
			if (m_ConnectionPoint == null) {
				Init();
			}

			//Create a new sink helper
			EButton_SinkHelper sinkHelper = new EButton_SinkHelper();
			//Advise the connection point of the delegate (and get the cookie)
			int cookie = 0;
			// If Advise throws, the helper is not listed.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			//Save the cookie in the helper
			sinkHelper.m_dwCookie = cookie;
			//Save the delegate
			sinkHelper.m_MouseOutDelegate = A_1;
			//Finally add it to the collection
			m_aEventSinkHelpers.Add(sinkHelper);
		}
	}

	//remove_MouseOut (needed to implement our COM connectable object)
	public void remove_MouseOut(EButton_MouseOutEventHandler A_1) {
		lock (this) {
			if (m_aEventSinkHelpers != null) {
				//Get the number of event sink helpers we have
				int iEventSinkCount = m_aEventSinkHelpers.Count;
				//Zero based collection for our event sink helpers
				for (int i=0; i < iEventSinkCount; i++) {
					//Get the sink helper
					EButton_SinkHelper SinkHelper = (EButton_SinkHelper)m_aEventSinkHelpers[i];
					//Compare the delegates and remove the removal candidate
					//in our collection if it's found
					if ((SinkHelper.m_MouseOutDelegate != null) && (SinkHelper.m_MouseOutDelegate.Equals(A_1) == true)) {
						//Found it so remove it then see if we can remove ourselves
						m_aEventSinkHelpers.RemoveAt(i);
						//Unadvise the delegate first then clear our cached pointer
						//release our com pointer
						m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
						// The count was taken before removal, so 1 means the list is now empty and
						// the shared state is reset.
						if (iEventSinkCount <= 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// The stale loop bound makes this break necessary, as in remove_Click.
						break;
					} //if (this is our delegate?)
				} //for (loop thru our event sinks)
			} //if (Eventsinks != null)
		} //lock (this)
	} //remove_MouseOut

	//add_ToolTipText (needed to implement our COM connectable object)
	public void add_ToolTipText(EButton_ToolTipTextEventHandler A_1) {
		// This follows the same locking and lazy Init rules as add_Click.
		lock (this) {
			//Make sure we have a valid connection point
			if (m_ConnectionPoint == null) {
				Init();
			}

			//Create a new sink helper
			EButton_SinkHelper sinkHelper = new EButton_SinkHelper();
			//Advise the connection point of the delegate (and get the cookie)
			int cookie = 0;
			// If Advise throws, the helper is not listed.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			//Save the cookie in the helper
			sinkHelper.m_dwCookie = cookie;
			//Save the delegate
			sinkHelper.m_ToolTipTextDelegate = A_1;
			//Finally add it to the collection
			m_aEventSinkHelpers.Add(sinkHelper);
		}
	}

	//remove_ToolTipText (needed to implement our COM connectable object)
	public void remove_ToolTipText(EButton_ToolTipTextEventHandler A_1) {
		lock (this) {
			if (m_aEventSinkHelpers != null) {
				//Get the number of event sink helpers we have
				int iEventSinkCount = m_aEventSinkHelpers.Count;
				//Zero based collection for our event sink helpers
				for (int i=0; i < iEventSinkCount; i++) {
					//Get the sink helper
					EButton_SinkHelper SinkHelper = (EButton_SinkHelper)m_aEventSinkHelpers[i];
					//Compare the delegates and remove the removal candidate
					//in our collection if it's found
					if ((SinkHelper.m_ToolTipTextDelegate != null) && (SinkHelper.m_ToolTipTextDelegate.Equals(A_1) == true)) {
						//Found it so remove it then see if we can remove ourselves
						m_aEventSinkHelpers.RemoveAt(i);
						//Unadvise the delegate first then clear our cached pointer
						//release our com pointer
						m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
						// The count was taken before removal, so 1 means the list is now empty and
						// the shared state is reset.
						if (iEventSinkCount <= 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// The stale loop bound makes this break necessary, as in remove_Click.
						break;
					} //if (this is our delegate?)
				} //for (loop thru our event sinks)
			} //if (Eventsinks != null)
		} //lock (this)
	} //remove_ToolTipText

	//add_TimeRangeChange (needed to implement our COM connectable object)
	public void add_TimeRangeChange(EButton_TimeRangeChangeEventHandler A_1) {
		// This follows the same locking and lazy Init rules as add_Click.
		lock (this) {
			//Make sure we have a valid connection point
			if (m_ConnectionPoint == null) {
				Init();
			}

			//Create a new sink helper
			EButton_SinkHelper sinkHelper = new EButton_SinkHelper();
			//Advise the connection point of the delegate (and get the cookie)
			int cookie = 0;
			// If Advise throws, the helper is not listed.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			//Save the cookie in the helper
			sinkHelper.m_dwCookie = cookie;
			//Save the delegate
			sinkHelper.m_TimeRangeChangeDelegate = A_1;
			//Finally add it to the collection
			m_aEventSinkHelpers.Add(sinkHelper);
		}
	}

	//remove_TimeRangeChange (needed to implement our COM connectable object)
	public void remove_TimeRangeChange(EButton_TimeRangeChangeEventHandler A_1) {
		lock (this) {
			if (m_aEventSinkHelpers != null) {
				//Get the number of event sink helpers we have
				int iEventSinkCount = m_aEventSinkHelpers.Count;
				//Zero based collection for our event sink helpers
				for (int i=0; i < iEventSinkCount; i++) {
					//Get the sink helper
					EButton_SinkHelper SinkHelper = (EButton_SinkHelper)m_aEventSinkHelpers[i];
					//Compare the delegates and remove the removal candidate
					//in our collection if it's found
					if ((SinkHelper.m_TimeRangeChangeDelegate != null) && (SinkHelper.m_TimeRangeChangeDelegate.Equals(A_1) == true)) {
						//Found it so remove it then see if we can remove ourselves
						m_aEventSinkHelpers.RemoveAt(i);
						//Unadvise the delegate first then clear our cached pointer
						//release our com pointer
						m_ConnectionPoint.Unadvise(SinkHelper.m_dwCookie);
						// The count was taken before removal, so 1 means the list is now empty and
						// the shared state is reset.
						if (iEventSinkCount <= 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// The stale loop bound makes this break necessary, as in remove_Click.
						break;
					} //if (this is our delegate?)
				} //for (loop thru our event sinks)
			} //if (Eventsinks != null)
		} //lock (this)
	} //remove_TimeRangeChange

	/// <summary>
	/// CTOR.
	/// </summary>
	/// <param name="A_1">Parameter of type Object </param>
	public EButton_EventProvider(Object A_1) {
		// Only a weak reference to the container is kept. Init reads Target, so the container must
		// still be alive whenever the first handler is added, including the first add after all
		// handlers were removed.
		m_wkConnectionPointContainer = new WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)A_1), false);
	} //CTOR
	#region IDisposable Members
	public void Dispose() {
		this.Cleanup();
		System.GC.SuppressFinalize(this);
	}
	#endregion
}
}
