namespace PBSymLib
{
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Serves as an EPolygon event sink helper that forwards fired events to the registered delegates.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class EPolygon_SinkHelper : EPolygon
	{
		/// <summary>
		/// Holds the connection cookie for this sink; the constructor sets it to zero and this
		/// class never changes it.
		/// </summary>
		public int m_dwCookie;
		
		
		
		/// <summary>
		/// Default constructor
		/// </summary>
		internal EPolygon_SinkHelper()
		{
			// All handlers start null, so an event arriving before its delegate is assigned simply
			// returns without doing anything.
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
			// A_1 is passed by ref so the handler's decision reaches the polygon that fired the
			// event; with no handler the value is left as given.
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
			// The handler can change this flag, and the symbol reads it back after the call; when
			// no handler is set the flag comes back unchanged.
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
			// The handler may put a new string in A_1, which the symbol reads back; without a
			// handler the text it supplied is returned as is.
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
		/// Each field is checked for null on every event, so a handler can be attached or removed
		/// at any time and applies from the next event.
		/// </summary>
		public EPolygon_ClickEventHandler m_ClickDelegate ;
		public EPolygon_BeforeRightClickEventHandler m_BeforeRightClickDelegate ;
		public EPolygon_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate ;
		public EPolygon_MoveEventHandler m_MoveDelegate ;
		public EPolygon_BeforeDeleteEventHandler m_BeforeDeleteDelegate ;
		public EPolygon_StateChangedEventHandler m_StateChangedDelegate ;
		public EPolygon_MouseOverEventHandler m_MouseOverDelegate ;
		public EPolygon_MouseOutEventHandler m_MouseOutDelegate ;
		public EPolygon_ToolTipTextEventHandler m_ToolTipTextDelegate ;
		public EPolygon_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate ;
	}
}
