/*
 * Implements the control's event dispatch interface and forwards each incoming call to the stored
 * delegate of that kind. The provider fills exactly one delegate field per sink plus the Advise
 * cookie, so a sink forwards one event kind and returns without effect for the others.
 */
using System.Runtime.InteropServices;

namespace PISDKCtl
{
	/// <summary>
	/// Helper class to define the public event
	/// </summary>

	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class __PISrvPickList_SinkHelper : PISDKCtl.__PISrvPickList
	{
		public	__PISrvPickList_ClickEventHandler			m_ClickDelegate; 
		public	__PISrvPickList_KeyDownEventHandler			m_KeyDownDelegate; 
		public	__PISrvPickList_KeyPressEventHandler			m_KeyPressDelegate; 
		public	__PISrvPickList_KeyUpEventHandler			m_KeyUpDelegate; 
		/// <summary>
		/// Cookie returned by Advise; the provider passes it to Unadvise when the matching handler
		/// is removed.
		/// </summary>
		public	int							m_dwCookie;

		#region __PISrvPickList Members
		public void Click()
		{
			if( m_ClickDelegate != null )
				m_ClickDelegate();
				return;
		}
		/// <summary>
		/// KeyCode and Shift go to the handler by reference, so any value it assigns is what the
		/// control gets back.
		/// </summary>
		public void KeyDown(ref  short  KeyCode,ref  short  Shift)
		{
			if( m_KeyDownDelegate != null )
				m_KeyDownDelegate(ref KeyCode,ref Shift);
				return;
		}
		public void KeyPress(ref  short  KeyAscii)
		{
			if( m_KeyPressDelegate != null )
				m_KeyPressDelegate(ref KeyAscii);
				return;
		}
		public void KeyUp(ref  short  KeyCode,ref  short  Shift)
		{
			if( m_KeyUpDelegate != null )
				m_KeyUpDelegate(ref KeyCode,ref Shift);
				return;
		}
		#endregion
		#region Constructor/Destructor

		/// <summary>
		/// Internal, so sinks are created only within this assembly; the provider sets the cookie
		/// and one delegate after Advise.
		/// </summary>
		internal __PISrvPickList_SinkHelper()
		{
			m_dwCookie			= 0;
			m_ClickDelegate			= null;
			m_KeyDownDelegate			= null;
			m_KeyPressDelegate			= null;
			m_KeyUpDelegate			= null;
		}
		#endregion
	}
}
