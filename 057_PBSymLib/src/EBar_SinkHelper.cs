/*
 * Receives EBar callbacks and forwards each one to a matching delegate field, so other code
 * attaches handlers by setting those fields. Each method checks only its own field and does
 * nothing when it is null. No field depends on another, and no call order is required.
 */
using System;

namespace PBSymLib
{
	/// <summary>
	/// FHidden keeps the type out of type library browsing, and ClassInterfaceType.None exposes
	/// only the EBar interface to COM, with no generated class interface.
	/// </summary>
	[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public sealed class EBar_SinkHelper:EBar
	{
		/// <summary>
		/// Public and set only to zero here, so storing any other value is left to the code that
		/// creates the helper.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// Each field holds one delegate, possibly a multicast one; assigning a new value replaces
		/// what was there, so adding a second handler means combining it with the existing
		/// delegate.
		/// </summary>
		public EBar_ClickEventHandler m_ClickDelegate;
		public EBar_BeforeRightClickEventHandler m_BeforeRightClickDelegate;
		public EBar_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;
		public EBar_MoveEventHandler m_MoveDelegate;
		public EBar_BeforeDeleteEventHandler m_BeforeDeleteDelegate;
		public EBar_StateChangedEventHandler m_StateChangedDelegate;
		public EBar_MouseOverEventHandler m_MouseOverDelegate;
		public EBar_MouseOutEventHandler m_MouseOutDelegate;
		public EBar_ToolTipTextEventHandler m_ToolTipTextDelegate;
		public EBar_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate;
		public EBar_DataUpdateEventHandler m_DataUpdateDelegate;
		public EBar_TimeRangeChangeUTCEventHandler m_TimeRangeChangeUTCDelegate;


		/// <summary>
		/// Internal, so only this assembly can create a helper, and every handler starts unset.
		/// </summary>
		internal EBar_SinkHelper()
		{
			m_dwCookie = 0;
			m_ClickDelegate = null;
			m_BeforeRightClickDelegate = null;
			m_BeforeDoubleClickDelegate = null;
			m_MoveDelegate = null;
			m_BeforeDeleteDelegate = null;
			m_StateChangedDelegate = null;
			m_MouseOverDelegate = null;
			m_MouseOutDelegate = null;
			m_ToolTipTextDelegate = null;
			m_TimeRangeChangeDelegate = null;
			m_DataUpdateDelegate = null;
			m_TimeRangeChangeUTCDelegate = null;
		}


		public void Click(System.Int32 A_1, System.Int32 A_2)
		{
			if (m_ClickDelegate != null)
			{
				m_ClickDelegate(A_1, A_2);
			}
		}


		/// <summary>
		/// A_1 is passed by reference, so a value the handler writes reaches the caller; with no
		/// handler it comes back unchanged, as in the other ref methods below.
		/// </summary>
		public void BeforeRightClick(ref System.Boolean A_1, System.Int32 A_2, System.Int32 A_3)
		{
			if (m_BeforeRightClickDelegate != null)
			{
				m_BeforeRightClickDelegate(ref A_1, A_2, A_3);
			}
		}


		public void BeforeDoubleClick(ref System.Boolean A_1, System.Int32 A_2, System.Int32 A_3)
		{
			if (m_BeforeDoubleClickDelegate != null)
			{
				m_BeforeDoubleClickDelegate(ref A_1, A_2, A_3);
			}
		}


		public void Move()
		{
			if (m_MoveDelegate != null)
			{
				m_MoveDelegate();
			}
		}


		public void BeforeDelete(ref System.Boolean A_1)
		{
			if (m_BeforeDeleteDelegate != null)
			{
				m_BeforeDeleteDelegate(ref A_1);
			}
		}


		public void StateChanged(ref System.Boolean A_1)
		{
			if (m_StateChangedDelegate != null)
			{
				m_StateChangedDelegate(ref A_1);
			}
		}


		public void MouseOver()
		{
			if (m_MouseOverDelegate != null)
			{
				m_MouseOverDelegate();
			}
		}


		public void MouseOut()
		{
			if (m_MouseOutDelegate != null)
			{
				m_MouseOutDelegate();
			}
		}


		/// <summary>
		/// The handler may replace the string the caller receives back.
		/// </summary>
		public void ToolTipText(ref System.String A_1)
		{
			if (m_ToolTipTextDelegate != null)
			{
				m_ToolTipTextDelegate(ref A_1);
			}
		}


		public void TimeRangeChange(System.String A_1, System.String A_2)
		{
			if (m_TimeRangeChangeDelegate != null)
			{
				m_TimeRangeChangeDelegate(A_1, A_2);
			}
		}


		public void DataUpdate()
		{
			if (m_DataUpdateDelegate != null)
			{
				m_DataUpdateDelegate();
			}
		}


		/// <summary>
		/// Both doubles are passed through as given, with no checking or conversion.
		/// </summary>
		public void TimeRangeChangeUTC(System.Double A_1, System.Double A_2)
		{
			if (m_TimeRangeChangeUTCDelegate != null)
			{
				m_TimeRangeChangeUTCDelegate(A_1, A_2);
			}
		}
	}
}
