/*
 * Bridges COM connection-point events to .NET delegates for an object that implements
 * IConnectionPointContainer. The first add_ call looks up the connection point through Init, and
 * each later add_ call advises a new EArc_SinkHelper that holds one delegate and its cookie. Each
 * remove_ call finds the first helper whose matching delegate equals the argument, unadvises it,
 * and releases the connection point once the last helper is gone. All add_ and remove_ methods
 * lock on this instance, so the helper list and connection point are read and changed by one
 * thread at a time.
 */
namespace PBSymLib
{
	#region Namespaces

	using System;
	using System.Collections;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	#endregion Namespaces

	internal sealed partial class EArc_EventProvider : EArc_Event, IDisposable
	{
		#region Fields

		/// <summary>
		/// Holds the event source weakly, so this provider does not keep the COM object alive; Init
		/// reads Target each time it has to find the connection point again.
		/// </summary>
		private WeakReference m_wkConnectionPointContainer;

		/// <summary>
		/// Every advised sink helper, in the order it was added. It is null before the first add_
		/// call and again after the last helper is removed, and it always becomes null or non-null
		/// together with m_ConnectionPoint.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// The connection point for the one event interface Init looks up, shared by all sinks;
		/// Advise and Unadvise on it register and drop each helper.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		#endregion Fields

		#region Constructors and Destructors

		/// <summary>
		/// The cast makes construction fail with InvalidCastException unless A_1 implements
		/// IConnectionPointContainer; no connection point is looked up until the first handler is
		/// added.
		/// </summary>
		public EArc_EventProvider(object A_1)
		{
			this.m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) A_1, false);
		}

		public void Dispose()
		{
			// Looks up the Finalize method declared on object through reflection and invokes it on
			// this instance, so finalization work runs when Dispose is called rather than being
			// left to the collector.
			typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			// Finalization has already run by this point, so this keeps the collector from queuing
			// the object for it a second time.
			GC.SuppressFinalize(this);
		}

		#endregion Constructors and Destructors

		#region Public Methods and Operators

		/// <summary>
		/// Each call makes its own sink and its own Advise, so adding the same delegate twice gives
		/// two sinks and two cookies, and it is called twice.
		/// </summary>
		public void add_Click(EArc_ClickEventHandler A_1)
		{
			EArc_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;

			try
			{
				// The lockTaken form ensures the finally block only exits a monitor that was
				// actually entered, even if Enter is interrupted.
				System.Threading.Monitor.Enter(this, ref lockTaken);
				// A null connection point means no handler is registered yet, or the last one was
				// removed; Init then finds the connection point again and starts an empty list.
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}

				// Only the Click delegate is set on this helper; its other delegate fields stay
				// null, which is how the remove_ methods tell which event a helper serves.
				sinkHelper = new EArc_SinkHelper();
				// Advise must succeed before the helper is stored; if it throws, nothing is added
				// to the list and the lock is still released.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				// The cookie is the only key Unadvise accepts later, so it is stored on the helper
				// that owns the registration.
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_ClickDelegate = A_1;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same sequence as add_Click, with the delegate stored in the helper's BeforeRightClick
		/// field.
		/// </summary>
		public void add_BeforeRightClick(EArc_BeforeRightClickEventHandler A_1)
		{
			EArc_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}

				sinkHelper = new EArc_SinkHelper();
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_BeforeRightClickDelegate = A_1;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same sequence as add_Click, with the delegate stored in the BeforeDoubleClick field.
		/// </summary>
		public void add_BeforeDoubleClick(EArc_BeforeDoubleClickEventHandler A_1)
		{
			EArc_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}

				sinkHelper = new EArc_SinkHelper();
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_BeforeDoubleClickDelegate = A_1;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same sequence as add_Click, with the delegate stored in the Move field.
		/// </summary>
		public void add_Move(EArc_MoveEventHandler A_1)
		{
			EArc_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}

				sinkHelper = new EArc_SinkHelper();
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_MoveDelegate = A_1;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same sequence as add_Click, with the delegate stored in the BeforeDelete field.
		/// </summary>
		public void add_BeforeDelete(EArc_BeforeDeleteEventHandler A_1)
		{
			EArc_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}

				sinkHelper = new EArc_SinkHelper();
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_BeforeDeleteDelegate = A_1;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same sequence as add_Click, with the delegate stored in the StateChanged field.
		/// </summary>
		public void add_StateChanged(EArc_StateChangedEventHandler A_1)
		{
			EArc_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}

				sinkHelper = new EArc_SinkHelper();
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_StateChangedDelegate = A_1;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same sequence as add_Click, with the delegate stored in the MouseOver field.
		/// </summary>
		public void add_MouseOver(EArc_MouseOverEventHandler A_1)
		{
			EArc_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}

				sinkHelper = new EArc_SinkHelper();
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_MouseOverDelegate = A_1;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same sequence as add_Click, with the delegate stored in the MouseOut field.
		/// </summary>
		public void add_MouseOut(EArc_MouseOutEventHandler A_1)
		{
			EArc_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}

				sinkHelper = new EArc_SinkHelper();
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_MouseOutDelegate = A_1;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same sequence as add_Click, with the delegate stored in the ToolTipText field.
		/// </summary>
		public void add_ToolTipText(EArc_ToolTipTextEventHandler A_1)
		{
			EArc_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}

				sinkHelper = new EArc_SinkHelper();
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_ToolTipTextDelegate = A_1;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same sequence as add_Click, with the delegate stored in the TimeRangeChange field.
		/// </summary>
		public void add_TimeRangeChange(EArc_TimeRangeChangeEventHandler A_1)
		{
			EArc_SinkHelper sinkHelper;
			int cookie;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}

				sinkHelper = new EArc_SinkHelper();
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_TimeRangeChangeDelegate = A_1;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Removes at most one registration per call: the first helper in list order whose Click
		/// delegate equals A_1. A handler that is not registered leaves everything unchanged.
		/// </summary>
		public void remove_Click(EArc_ClickEventHandler A_1)
		{
			int count, index;
			EArc_SinkHelper sinkHelper;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				// A null list means nothing was ever added or everything was already removed, so
				// the call does nothing.
				if (this.m_aEventSinkHelpers != null)
				{
					// count is taken before any removal, and the loop stops right after a removal,
					// so the shrinking list never shifts an index the loop still uses.
					count = this.m_aEventSinkHelpers.Count;
					index = 0;
					if (index < count)
					{
						do
						{
							sinkHelper = (EArc_SinkHelper) this.m_aEventSinkHelpers[index];
							// Delegate equality compares target and method, so a new delegate
							// built from the same instance method still matches the one that was
							// added.
							if ((sinkHelper.m_ClickDelegate != null) && sinkHelper.m_ClickDelegate.Equals(A_1))
							{
								// The helper is taken out of the list before Unadvise, so it is
								// gone from the list even if Unadvise throws.
								this.m_aEventSinkHelpers.RemoveAt(index);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// count is the size before RemoveAt. For example, with 3 helpers,
								// 3 > 1 leaves 2 still advised and keeps the connection point;
								// with 1 helper, this was the last one and teardown follows.
								if (count > 1)
								{
									break;
								}

								// With no sinks left, the COM reference to the connection point is
								// released, and both fields are set to null so the next add_ call
								// runs Init again.
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}

							// No match at this index, so move on; the loop ends after checking all
							// count entries.
							index++;
						} while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same search and teardown as remove_Click, matching on the BeforeRightClick delegate.
		/// </summary>
		public void remove_BeforeRightClick(EArc_BeforeRightClickEventHandler A_1)
		{
			int count, index;
			EArc_SinkHelper sinkHelper;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					count = this.m_aEventSinkHelpers.Count;
					index = 0;
					if (index < count)
					{
						do
						{
							sinkHelper = (EArc_SinkHelper) this.m_aEventSinkHelpers[index];
							if ((sinkHelper.m_BeforeRightClickDelegate != null)
								&& sinkHelper.m_BeforeRightClickDelegate.Equals(A_1))
							{
								this.m_aEventSinkHelpers.RemoveAt(index);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}

								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}

							index++;
						} while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same search and teardown as remove_Click, matching on the BeforeDoubleClick delegate.
		/// </summary>
		public void remove_BeforeDoubleClick(EArc_BeforeDoubleClickEventHandler A_1)
		{
			int count, index;
			EArc_SinkHelper sinkHelper;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					count = this.m_aEventSinkHelpers.Count;
					index = 0;
					if (index < count)
					{
						do
						{
							sinkHelper = (EArc_SinkHelper) this.m_aEventSinkHelpers[index];
							if ((sinkHelper.m_BeforeDoubleClickDelegate != null)
								&& sinkHelper.m_BeforeDoubleClickDelegate.Equals(A_1))
							{
								this.m_aEventSinkHelpers.RemoveAt(index);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}

								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}

							index++;
						} while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same search and teardown as remove_Click, matching on the Move delegate.
		/// </summary>
		public void remove_Move(EArc_MoveEventHandler A_1)
		{
			int count, index;
			EArc_SinkHelper sinkHelper;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					count = this.m_aEventSinkHelpers.Count;
					index = 0;
					if (index < count)
					{
						do
						{
							sinkHelper = (EArc_SinkHelper) this.m_aEventSinkHelpers[index];
							if ((sinkHelper.m_MoveDelegate != null) && sinkHelper.m_MoveDelegate.Equals(A_1))
							{
								this.m_aEventSinkHelpers.RemoveAt(index);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}

								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}

							index++;
						} while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same search and teardown as remove_Click, matching on the BeforeDelete delegate.
		/// </summary>
		public void remove_BeforeDelete(EArc_BeforeDeleteEventHandler A_1)
		{
			int count, index;
			EArc_SinkHelper sinkHelper;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					count = this.m_aEventSinkHelpers.Count;
					index = 0;
					if (index < count)
					{
						do
						{
							sinkHelper = (EArc_SinkHelper) this.m_aEventSinkHelpers[index];
							if ((sinkHelper.m_BeforeDeleteDelegate != null)
								&& sinkHelper.m_BeforeDeleteDelegate.Equals(A_1))
							{
								this.m_aEventSinkHelpers.RemoveAt(index);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}

								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}

							index++;
						} while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same search and teardown as remove_Click, matching on the StateChanged delegate.
		/// </summary>
		public void remove_StateChanged(EArc_StateChangedEventHandler A_1)
		{
			int count, index;
			EArc_SinkHelper sinkHelper;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					count = this.m_aEventSinkHelpers.Count;
					index = 0;
					if (index < count)
					{
						do
						{
							sinkHelper = (EArc_SinkHelper) this.m_aEventSinkHelpers[index];
							if ((sinkHelper.m_StateChangedDelegate != null)
								&& sinkHelper.m_StateChangedDelegate.Equals(A_1))
							{
								this.m_aEventSinkHelpers.RemoveAt(index);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}

								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}

							index++;
						} while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same search and teardown as remove_Click, matching on the MouseOver delegate.
		/// </summary>
		public void remove_MouseOver(EArc_MouseOverEventHandler A_1)
		{
			int count, index;
			EArc_SinkHelper sinkHelper;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					count = this.m_aEventSinkHelpers.Count;
					index = 0;
					if (index < count)
					{
						do
						{
							sinkHelper = (EArc_SinkHelper) this.m_aEventSinkHelpers[index];
							if ((sinkHelper.m_MouseOverDelegate != null)
								&& sinkHelper.m_MouseOverDelegate.Equals(A_1))
							{
								this.m_aEventSinkHelpers.RemoveAt(index);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}

								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}

							index++;
						} while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same search and teardown as remove_Click, matching on the MouseOut delegate.
		/// </summary>
		public void remove_MouseOut(EArc_MouseOutEventHandler A_1)
		{
			int count, index;
			EArc_SinkHelper sinkHelper;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					count = this.m_aEventSinkHelpers.Count;
					index = 0;
					if (index < count)
					{
						do
						{
							sinkHelper = (EArc_SinkHelper) this.m_aEventSinkHelpers[index];
							if ((sinkHelper.m_MouseOutDelegate != null) && sinkHelper.m_MouseOutDelegate.Equals(A_1))
							{
								this.m_aEventSinkHelpers.RemoveAt(index);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}

								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}

							index++;
						} while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same search and teardown as remove_Click, matching on the ToolTipText delegate.
		/// </summary>
		public void remove_ToolTipText(EArc_ToolTipTextEventHandler A_1)
		{
			int count, index;
			EArc_SinkHelper sinkHelper;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					count = this.m_aEventSinkHelpers.Count;
					index = 0;
					if (index < count)
					{
						do
						{
							sinkHelper = (EArc_SinkHelper) this.m_aEventSinkHelpers[index];
							if ((sinkHelper.m_ToolTipTextDelegate != null)
								&& sinkHelper.m_ToolTipTextDelegate.Equals(A_1))
							{
								this.m_aEventSinkHelpers.RemoveAt(index);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}

								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}

							index++;
						} while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same search and teardown as remove_Click, matching on the TimeRangeChange delegate.
		/// </summary>
		public void remove_TimeRangeChange(EArc_TimeRangeChangeEventHandler A_1)
		{
			int count, index;
			EArc_SinkHelper sinkHelper;
			bool lockTaken = false;

			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_aEventSinkHelpers != null)
				{
					count = this.m_aEventSinkHelpers.Count;
					index = 0;
					if (index < count)
					{
						do
						{
							sinkHelper = (EArc_SinkHelper) this.m_aEventSinkHelpers[index];
							if ((sinkHelper.m_TimeRangeChangeDelegate != null)
								&& sinkHelper.m_TimeRangeChangeDelegate.Equals(A_1))
							{
								this.m_aEventSinkHelpers.RemoveAt(index);
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count > 1)
								{
									break;
								}

								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}

							index++;
						} while (index < count);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}

		#endregion Public Methods and Operators

		#region Methods

		/// <summary>
		/// Called only from the add_ methods while they hold the lock and m_ConnectionPoint is
		/// null; it sets up both shared fields before any Advise.
		/// </summary>
		private void Init()
		{
			IConnectionPoint connectionPoint = null;
			Guid eventsGuid;

			// The interface ID of the source event interface, built from a fixed 16-byte array;
			// FindConnectionPoint uses it to pick the right connection point on the container.
			eventsGuid = new Guid(new byte[]
			{
				17, 157, 55, 165, 160, 69, 209, 17, 170, 177, 0, 160, 201, 35, 105, 59
			});
			((IConnectionPointContainer) this.m_wkConnectionPointContainer.Target).FindConnectionPoint(
				ref eventsGuid,
				out connectionPoint);
			// This is assigned only after FindConnectionPoint returns, so a failed lookup leaves
			// the provider in its empty state and a later add_ call tries again.
			this.m_ConnectionPoint = connectionPoint;
			// A new, empty list is created each time the connection point is looked up, so old
			// cookies from a released connection point are never kept.
			this.m_aEventSinkHelpers = new ArrayList();
		}

		#endregion Methods
	}
}
