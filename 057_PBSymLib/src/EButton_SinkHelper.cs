/*
 * Receives button events through the EButton interface and passes each one on to the matching
 * public delegate field. An event whose delegate is null is dropped. Code outside the class sets
 * these fields after the internal constructor has cleared them. Ref arguments are passed straight
 * through, so a handler's change reaches whoever raised the event.
 */
namespace PBSymLib
{
		/// <summary>
		/// ClassInterfaceType.None stops COM from building a class interface, so COM callers reach
		/// this object only through the interfaces it implements, such as EButton.
		/// </summary>
		[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
		[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
		public sealed class EButton_SinkHelper :EButton
		{
				/// <summary>
				/// Each delegate field serves one event method below, and null means no handler is
				/// attached.
				/// </summary>
				public PBSymLib.EButton_ClickEventHandler m_ClickDelegate;
				public PBSymLib.EButton_BeforeRightClickEventHandler m_BeforeRightClickDelegate;
				public PBSymLib.EButton_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;
				public PBSymLib.EButton_MoveEventHandler m_MoveDelegate;
				public PBSymLib.EButton_BeforeDeleteEventHandler m_BeforeDeleteDelegate;
				public PBSymLib.EButton_StateChangedEventHandler m_StateChangedDelegate;
				public PBSymLib.EButton_MouseOverEventHandler m_MouseOverDelegate;
				public PBSymLib.EButton_MouseOutEventHandler m_MouseOutDelegate;
				public PBSymLib.EButton_ToolTipTextEventHandler m_ToolTipTextDelegate;
				public PBSymLib.EButton_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate;
				/// <summary>
				/// Set to 0 by the constructor; nothing in this class reads or changes it
				/// afterward.
				/// </summary>
				public int m_dwCookie;

				public void Click(int A_1, int A_2)
				{
						if (m_ClickDelegate != null)
						{
								m_ClickDelegate(A_1, A_2);
						}
				}
				/// <summary>
				/// A_1 goes to the handler by reference, so whatever value it assigns is what the
				/// caller sees; with no handler, A_1 keeps the value it arrived with.
				/// </summary>
				public void BeforeRightClick(ref bool A_1, int A_2, int A_3)
				{
						if (m_BeforeRightClickDelegate != null)
						{
								m_BeforeRightClickDelegate(ref A_1, A_2, A_3);
						}
				}
				public void BeforeDoubleClick(ref bool A_1, int A_2, int A_3)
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
				public void BeforeDelete(ref bool A_1)
				{
						if (m_BeforeDeleteDelegate != null)
						{
								m_BeforeDeleteDelegate(ref A_1);
						}
				}
				public void StateChanged(ref bool A_1)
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
				/// The handler may replace the string in A_1; without one, the caller gets back the
				/// same string it passed.
				/// </summary>
				public void ToolTipText(ref string A_1)
				{
						if (m_ToolTipTextDelegate != null)
						{
								m_ToolTipTextDelegate(ref A_1);
						}
				}
				public void TimeRangeChange(string A_1, string A_2)
				{
						if (m_TimeRangeChangeDelegate != null)
						{
								m_TimeRangeChangeDelegate(A_1, A_2);
						}
				}
				/// <summary>
				/// Internal, so only code in this assembly can create a sink; these assignments
				/// repeat the runtime's default field values.
				/// </summary>
				internal EButton_SinkHelper()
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
} // end PBSymLib 
