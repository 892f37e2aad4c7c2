namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Interface for the internal events interface.
/// </summary>
/// <remarks>
/// THIS IS AN INTERNAL CLASS. DO NOT USE IN CLIENT APPLICATIONS.
/// This class was created by converting a COM class.
/// </remarks>
[TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
public sealed class _PIAsynchStatusEvents_SinkHelper : _PIAsynchStatusEvents
{
    /// <summary>
    /// The delegate for the OnStatusChange event.
    /// </summary>
    public _PIAsynchStatusEvents_OnStatusChangeEventHandler? m_OnStatusChangeDelegate;

    /// <summary>
    /// The delegate for the OnProgressChange event.
    /// </summary>
    public _PIAsynchStatusEvents_OnProgressChangeEventHandler? m_OnProgressChangeDelegate;

    /// <summary>
    /// The cookie for the connection point.
    /// </summary>
    public int m_dwCookie;

    /// <summary>
    /// Initializes a new instance of the <see cref="_PIAsynchStatusEvents_SinkHelper"/> class.
    /// </summary>
    internal _PIAsynchStatusEvents_SinkHelper()
    {
        // The provider sets the cookie from Advise right after construction and passes it back to
        // Unadvise on removal.
        this.m_dwCookie = 0;
        this.m_OnStatusChangeDelegate = null;
        this.m_OnProgressChangeDelegate = null;
    }

    /// <summary>
    /// Called by the <see cref="PIAsynchStatus"/> class when an OnStatusChange event has fired.
    /// </summary>
    /// <param name="a">
    /// <see cref="CallStatusConstants"/>. The new status.
    /// </param>
    public void OnStatusChange(CallStatusConstants a)
    {
        // Each sink is given only one of the two delegates, so the other event reaches this sink
        // and is dropped here.
        if (m_OnStatusChangeDelegate != null)
        {
            m_OnStatusChangeDelegate(a);
        }
    }

    /// <summary>
    /// Called by the <see cref="PIAsynchStatus"/> class when an OnProgressChange event has fired.
    /// </summary>
    /// <param name="a">
    /// Double. The percent completion (0 - 100).
    /// </param>
    public void OnProgressChange(double a)
    {
        // The percentage is passed through unchanged. No check on the 0 - 100 range is made here.
        if (m_OnProgressChangeDelegate != null)
        {
            m_OnProgressChangeDelegate(a);
        }
    }
}
