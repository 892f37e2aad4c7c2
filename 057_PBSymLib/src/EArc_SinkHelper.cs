namespace PBSymLib
{
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Serves as an EArc event sink helper that forwards fired events to the registered delegates.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class EArc_SinkHelper : EArc
	{
		/// <summary>
		/// Holds the connection cookie for this sink; it starts at zero and nothing in this class
		/// sets it to anything else.
		/// </summary>
		public int m_dwCookie;
		
		
		
		/// <summary>
		/// Default constructor
		/// </summary>
		internal EArc_SinkHelper()
		{
			// Every handler starts null, so each event is silently ignored until a delegate is
			// assigned to its field.
			m_dwCookie=0;
			m_ClickDelegate=null;
			m_BeforeRightClickDelegate=null;
			m_BeforeDoubleClickDelegate=null;
			m_MoveDelegate=null;
			m_BeforeDeleteDelegate=null;
			m_StateChangedDelegate=null;
			m_MouseOverDelegate=null;
			m_MouseOutDelegate=null;
			m_ToolTipTextDelegate=null;
			m_TimeRangeChangeDelegate=null;
		}
		
		/// <summary>
		/// This method is called when the event is fired
		/// </summary>
		public void Click( int A_1 ,  int A_2 )
		{
			if (m_ClickDelegate != null)
				m_ClickDelegate(A_1 , A_2);
			else
				return;
		}

		/// <summary>
		/// This method is called when the event is fired
		/// </summary>
		public void BeforeRightClick( ref bool A_1 ,  int A_2 ,  int A_3 )
		{
			// The bool is passed by ref so the handler's value flows back to the symbol that fired
			// the event; with no handler it returns unchanged.
			if (m_BeforeRightClickDelegate != null)
				m_BeforeRightClickDelegate(ref A_1 , A_2 , A_3);
			else
				return;
		}

		/// <summary>
		/// This method is called when the event is fired
		/// </summary>
		public void BeforeDoubleClick( ref bool A_1 ,  int A_2 ,  int A_3 )
		{
			if (m_BeforeDoubleClickDelegate != null)
				m_BeforeDoubleClickDelegate(ref A_1 , A_2 , A_3);
			else
				return;
		}

		/// <summary>
		/// This method is called when the event is fired
		/// </summary>
		public void Move()
		{
			if (m_MoveDelegate != null)
				m_MoveDelegate();
			else
				return;
		}

		/// <summary>
		/// This method is called when the event is fired
		/// </summary>
		public void BeforeDelete( ref bool A_1 )
		{
			// The handler can change the bool, and the symbol sees that value once this returns;
			// with no handler the caller's value stays as it was.
			if (m_BeforeDeleteDelegate != null)
				m_BeforeDeleteDelegate(ref A_1);
			else
				return;
		}

		/// <summary>
		/// This method is called when the event is fired
		/// </summary>
		public void StateChanged( ref bool A_1 )
		{
			if (m_StateChangedDelegate != null)
				m_StateChangedDelegate(ref A_1);
			else
				return;
		}

		/// <summary>
		/// This method is called when the event is fired
		/// </summary>
		public void MouseOver()
		{
			if (m_MouseOverDelegate != null)
				m_MouseOverDelegate();
			else
				return;
		}

		/// <summary>
		/// This method is called when the event is fired
		/// </summary>
		public void MouseOut()
		{
			if (m_MouseOutDelegate != null)
				m_MouseOutDelegate();
			else
				return;
		}

		/// <summary>
		/// This method is called when the event is fired
		/// </summary>
		public void ToolTipText( ref string A_1 )
		{
			// The handler may replace the string, and the symbol reads it back afterwards; with no
			// handler the text it passed in comes back untouched.
			if (m_ToolTipTextDelegate != null)
				m_ToolTipTextDelegate(ref A_1);
			else
				return;
		}

		/// <summary>
		/// This method is called when the event is fired
		/// </summary>
		public void TimeRangeChange( string A_1 ,  string A_2 )
		{
			if (m_TimeRangeChangeDelegate != null)
				m_TimeRangeChangeDelegate(A_1 , A_2);
			else
				return;
		}

		/// <summary>
		/// These fields are public and are read fresh on every event, so assigning or clearing one
		/// takes effect from the next event fired.
		/// </summary>
		public EArc_ClickEventHandler m_ClickDelegate ;
		public EArc_BeforeRightClickEventHandler m_BeforeRightClickDelegate ;
		public EArc_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate ;
		public EArc_MoveEventHandler m_MoveDelegate ;
		public EArc_BeforeDeleteEventHandler m_BeforeDeleteDelegate ;
		public EArc_StateChangedEventHandler m_StateChangedDelegate ;
		public EArc_MouseOverEventHandler m_MouseOverDelegate ;
		public EArc_MouseOutEventHandler m_MouseOutDelegate ;
		public EArc_ToolTipTextEventHandler m_ToolTipTextDelegate ;
		public EArc_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate ;
	}
}
