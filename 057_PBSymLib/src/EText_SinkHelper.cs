/*
 * Receives EText event calls and forwards each one to the matching public delegate field, doing
 * nothing when that field is null. Handlers are attached by assigning these fields. Ref parameters
 * are passed straight through, so a handler's change to them reaches the code that raised the
 * event.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ADODB;
namespace PBSymLib
{
	/// <summary>
	/// With ClassInterfaceType.None, COM sees only the implemented EText interface and no generated
	/// class interface. FHidden hides the type from type-library browsers.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class EText_SinkHelper : EText
	{
		public int m_dwCookie;
		public EText_ClickEventHandler m_ClickDelegate;
		public void Click(int A_1, int A_2)
		{
			// With no handler assigned, the event is dropped silently.
			if (m_ClickDelegate != null)
			{
				m_ClickDelegate(A_1, A_2);
			}
		}
		public EText_BeforeRightClickEventHandler m_BeforeRightClickDelegate;
		/// <summary>
		/// A handler may set A_1 by reference, and the new value flows back to whoever raised the
		/// event.
		/// </summary>
		public void BeforeRightClick(ref bool A_1, int A_2, int A_3)
		{
			if (m_BeforeRightClickDelegate != null)
			{
				m_BeforeRightClickDelegate(ref A_1, A_2, A_3);
			}
		}
		public EText_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;
		public void BeforeDoubleClick(ref bool A_1, int A_2, int A_3)
		{
			if (m_BeforeDoubleClickDelegate != null)
			{
				m_BeforeDoubleClickDelegate(ref A_1, A_2, A_3);
			}
		}
		public EText_MoveEventHandler m_MoveDelegate;
		public void Move()
		{
			if (m_MoveDelegate != null)
			{
				m_MoveDelegate();
			}
		}
		public EText_BeforeDeleteEventHandler m_BeforeDeleteDelegate;
		public void BeforeDelete(ref bool A_1)
		{
			if (m_BeforeDeleteDelegate != null)
			{
				m_BeforeDeleteDelegate(ref A_1);
			}
		}
		public EText_StateChangedEventHandler m_StateChangedDelegate;
		public void StateChanged(ref bool A_1)
		{
			if (m_StateChangedDelegate != null)
			{
				m_StateChangedDelegate(ref A_1);
			}
		}
		public EText_MouseOverEventHandler m_MouseOverDelegate;
		public void MouseOver()
		{
			if (m_MouseOverDelegate != null)
			{
				m_MouseOverDelegate();
			}
		}
		public EText_MouseOutEventHandler m_MouseOutDelegate;
		public void MouseOut()
		{
			if (m_MouseOutDelegate != null)
			{
				m_MouseOutDelegate();
			}
		}
		public EText_ToolTipTextEventHandler m_ToolTipTextDelegate;
		/// <summary>
		/// The handler can replace the string through ref, and the caller then reads the replaced
		/// text.
		/// </summary>
		public void ToolTipText(ref string A_1)
		{
			if (m_ToolTipTextDelegate != null)
			{
				m_ToolTipTextDelegate(ref A_1);
			}
		}
		public EText_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate;
		public void TimeRangeChange(string A_1, string A_2)
		{
			if (m_TimeRangeChangeDelegate != null)
			{
				m_TimeRangeChangeDelegate(A_1, A_2);
			}
		}
		/// <summary>
		/// Every delegate starts null, so each event is ignored until a handler is assigned.
		/// </summary>
		internal EText_SinkHelper()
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
		}
	}
}
