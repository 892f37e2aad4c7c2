/*
 * Receives the ETrend callbacks and hands each one to a delegate field of matching signature, so
 * code can attach a handler per callback by assigning that field. Each callback method checks its
 * field and returns without doing anything when it is null, so unassigned callbacks are ignored.
 * Parameters passed by ref let a handler write a value back to the caller, such as a flag or
 * replacement text. The constructor clears every field, and the integer field starts at zero.
 */
namespace PBSymLib {
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;
using ADODB;
/// <summary>
/// FHidden hides the type in type library browsers, and ClassInterfaceType.None means COM clients
/// reach it only through the interfaces it implements, not through an interface built from the
/// class's own members.
/// </summary>
[TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
public sealed class ETrend_SinkHelper: ETrend
{
  public int m_dwCookie;
  /// <summary>
  /// Each delegate field holds one handler; assigning a new one replaces the earlier one unless the
  /// caller combines delegates first.
  /// </summary>
  public ETrend_ClickEventHandler m_ClickDelegate;
  public void Click(int A_1, int A_2)
  {
    if (m_ClickDelegate != null) {
      m_ClickDelegate(A_1, A_2);
      return;
    }
  }

  public ETrend_BeforeRightClickEventHandler m_BeforeRightClickDelegate;
  /// <summary>
  /// If the handler changes A_1, the new value goes back to the caller through ref; with no handler
  /// A_1 keeps the value it came in with.
  /// </summary>
  public void BeforeRightClick(ref bool A_1, int A_2, int A_3)
  {
    if (m_BeforeRightClickDelegate != null) {
      m_BeforeRightClickDelegate(ref A_1, A_2, A_3);
      return;
    }
  }

  public ETrend_BeforeDoubleClickEventHandler m_BeforeDoubleClickDelegate;
  public void BeforeDoubleClick(ref bool A_1, int A_2, int A_3)
  {
    if (m_BeforeDoubleClickDelegate != null) {
      m_BeforeDoubleClickDelegate(ref A_1, A_2, A_3);
      return;
    }
  }

  public ETrend_MoveEventHandler m_MoveDelegate;
  public void Move()
  {
    if (m_MoveDelegate != null) {
      m_MoveDelegate();
      return;
    }
  }

  public ETrend_BeforeDeleteEventHandler m_BeforeDeleteDelegate;
  public void BeforeDelete(ref bool A_1)
  {
    if (m_BeforeDeleteDelegate != null) {
      m_BeforeDeleteDelegate(ref A_1);
      return;
    }
  }

  public ETrend_DataUpdateEventHandler m_DataUpdateDelegate;
  public void DataUpdate(short A_1)
  {
    if (m_DataUpdateDelegate != null) {
      m_DataUpdateDelegate(A_1);
      return;
    }
  }

  public ETrend_DataRefreshEventHandler m_DataRefreshDelegate;
  public void DataRefresh()
  {
    if (m_DataRefreshDelegate != null) {
      m_DataRefreshDelegate();
      return;
    }
  }

  public ETrend_DropCursorEventHandler m_DropCursorDelegate;
  public void DropCursor(ref bool A_1, short A_2, string A_3)
  {
    if (m_DropCursorDelegate != null) {
      m_DropCursorDelegate(ref A_1, A_2, A_3);
      return;
    }
  }

  public ETrend_TimeRangeChangeEventHandler m_TimeRangeChangeDelegate;
  public void TimeRangeChange(string A_1, string A_2)
  {
    if (m_TimeRangeChangeDelegate != null) {
      m_TimeRangeChangeDelegate(A_1, A_2);
      return;
    }
  }

  public ETrend_ZoomEventHandler m_ZoomDelegate;
  public void Zoom()
  {
    if (m_ZoomDelegate != null) {
      m_ZoomDelegate();
      return;
    }
  }

  public ETrend_MouseOverEventHandler m_MouseOverDelegate;
  public void MouseOver()
  {
    if (m_MouseOverDelegate != null) {
      m_MouseOverDelegate();
      return;
    }
  }

  public ETrend_MouseOutEventHandler m_MouseOutDelegate;
  public void MouseOut()
  {
    if (m_MouseOutDelegate != null) {
      m_MouseOutDelegate();
      return;
    }
  }

  public ETrend_ToolTipTextEventHandler m_ToolTipTextDelegate;
  /// <summary>
  /// A handler may replace A_1 with different text, which the caller then sees; without a handler
  /// the text is left unchanged.
  /// </summary>
  public void ToolTipText(ref string A_1)
  {
    if (m_ToolTipTextDelegate != null) {
      m_ToolTipTextDelegate(ref A_1);
      return;
    }
  }

  public ETrend_DropCursorUTCEventHandler m_DropCursorUTCDelegate;
  public void DropCursorUTC(ref bool A_1, short A_2, double A_3)
  {
    if (m_DropCursorUTCDelegate != null) {
      m_DropCursorUTCDelegate(ref A_1, A_2, A_3);
      return;
    }
  }

  public ETrend_TimeRangeChangeUTCEventHandler m_TimeRangeChangeUTCDelegate;
  /// <summary>
  /// The time range arrives here as two doubles, unlike the string pair in TimeRangeChange, and
  /// both are passed on unconverted.
  /// </summary>
  public void TimeRangeChangeUTC(double A_1, double A_2)
  {
    if (m_TimeRangeChangeUTCDelegate != null) {
      m_TimeRangeChangeUTCDelegate(A_1, A_2);
      return;
    }
  }

  public ETrend_CursorRemovedEventHandler m_CursorRemovedDelegate;
  /// <summary>
  /// As with the other ref bool callbacks, a handler's change to A_1 is returned to the caller.
  /// </summary>
  public void CursorRemoved(ref bool A_1, short A_2)
  {
    if (m_CursorRemovedDelegate != null) {
      m_CursorRemovedDelegate(ref A_1, A_2);
      return;
    }
  }

  /// <summary>
  /// Internal, so only code in this assembly can create the helper.
  /// </summary>
  internal ETrend_SinkHelper()
  {
    m_dwCookie = 0;
    m_ClickDelegate = null;
    m_BeforeRightClickDelegate = null;
    m_BeforeDoubleClickDelegate = null;
    m_MoveDelegate = null;
    m_BeforeDeleteDelegate = null;
    m_DataUpdateDelegate = null;
    m_DataRefreshDelegate = null;
    m_DropCursorDelegate = null;
    m_TimeRangeChangeDelegate = null;
    m_ZoomDelegate = null;
    m_MouseOverDelegate = null;
    m_MouseOutDelegate = null;
    m_ToolTipTextDelegate = null;
    m_DropCursorUTCDelegate = null;
    m_TimeRangeChangeUTCDelegate = null;
    m_CursorRemovedDelegate = null;
  }
}

}
