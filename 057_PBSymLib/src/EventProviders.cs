/*
 * Gives each symbol event provider explicit event accessors and a finalizer that ends its COM
 * event subscription. Each provider keeps a connection point and an ArrayList of sink helpers, and
 * each helper carries the m_dwCookie that Unadvise needs. Subscribing to or unsubscribing from an
 * event goes through the provider's add_ or remove_ method. When a provider is finalized, its
 * Cleanup passes both fields by reference to one shared Release routine, along with a cast that
 * reads the cookie from that provider's own helper type. Release unadvises every cookie, releases
 * the connection point and nulls both fields, so a later call finds nothing to do.
 */
namespace PBSymLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// What each event provider does when it is disposed or finalized: every sink helper still
    /// advised is unadvised and the connection point is released, so the symbol stops calling
    /// into handlers that are gone. Errors are swallowed, since this also runs on the finalizer
    /// thread.
    /// </summary>
    internal static class EventProviderCleanup
    {
        /// <summary>
        /// The fields come in by ref so that clearing them here clears the provider's own fields.
        /// The cookieOf delegate is needed because each provider stores a different sink helper
        /// type, and their m_dwCookie fields share no common type to read through. For example,
        /// EBar_EventProvider passes a lambda that casts to EBar_SinkHelper.
        /// </summary>
        internal static void Release(object provider, ref IConnectionPoint connectionPoint, ref ArrayList sinkHelpers, Func<object, int> cookieOf)
        {
            // Locking on the provider instance serializes this teardown with any other code that
            // takes a lock on the same instance.
            lock (provider)
            {
                // Everything that can fail is inside this try: a null helper list, a helper of the
                // wrong type in the cast, or a COM error from Unadvise or ReleaseComObject. Any of
                // these ends the block early and is dropped, and the fields are still cleared
                // below.
                try
                {
                    // A null connection point means Release already ran or the field was never
                    // set. Returning here leaves both fields as they are, so repeated calls do
                    // nothing.
                    if (connectionPoint == null)
                        return;
                    // Each cookie tells the connection point which advise to cancel. An empty list
                    // skips the loop and the connection point is still released. An exception from
                    // one Unadvise skips the remaining helpers and the release as well.
                    foreach (object helper in sinkHelpers)
                        connectionPoint.Unadvise(cookieOf(helper));
                    // Drops this runtime wrapper's reference to the connection point now instead
                    // of when the wrapper is collected. It must come after the loop because
                    // Unadvise needs the live connection point.
                    Marshal.ReleaseComObject(connectionPoint);
                }
                catch (Exception)
                {
                }
                // Reached after success or after a swallowed exception, so a teardown that failed
                // part way is not tried again on a later call.
                connectionPoint = null;
                // Letting go of the list means the helpers can be collected once nothing else
                // refers to them.
                sinkHelpers = null;
            }
        }
    }

    /// <summary>
    /// The events of EArc_Event, each handed to its add_ and remove_ method.
    /// </summary>
    internal sealed partial class EArc_EventProvider
    {
        event EArc_ClickEventHandler EArc_Event.Click { add { add_Click(value); } remove { remove_Click(value); } }
        event EArc_BeforeRightClickEventHandler EArc_Event.BeforeRightClick { add { add_BeforeRightClick(value); } remove { remove_BeforeRightClick(value); } }
        event EArc_BeforeDoubleClickEventHandler EArc_Event.BeforeDoubleClick { add { add_BeforeDoubleClick(value); } remove { remove_BeforeDoubleClick(value); } }
        event EArc_MoveEventHandler EArc_Event.Move { add { add_Move(value); } remove { remove_Move(value); } }
        event EArc_BeforeDeleteEventHandler EArc_Event.BeforeDelete { add { add_BeforeDelete(value); } remove { remove_BeforeDelete(value); } }
        event EArc_StateChangedEventHandler EArc_Event.StateChanged { add { add_StateChanged(value); } remove { remove_StateChanged(value); } }
        event EArc_MouseOverEventHandler EArc_Event.MouseOver { add { add_MouseOver(value); } remove { remove_MouseOver(value); } }
        event EArc_MouseOutEventHandler EArc_Event.MouseOut { add { add_MouseOut(value); } remove { remove_MouseOut(value); } }
        event EArc_ToolTipTextEventHandler EArc_Event.ToolTipText { add { add_ToolTipText(value); } remove { remove_ToolTipText(value); } }
        /// <summary>
        /// TimeRangeChange is the last of ten events here; the arc provider routes no DataUpdate or
        /// TimeRangeChangeUTC, unlike the bar and value providers.
        /// </summary>
        event EArc_TimeRangeChangeEventHandler EArc_Event.TimeRangeChange { add { add_TimeRangeChange(value); } remove { remove_TimeRangeChange(value); } }

        /// <summary>
        /// Cleanup runs from here when the garbage collector finalizes the provider, so until that
        /// point the connection point stays advised unless something else releases it.
        /// </summary>
        ~EArc_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // The cast throws InvalidCastException for any list entry that is not an
            // EArc_SinkHelper. Release catches it, stops unadvising and still clears both fields.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((EArc_SinkHelper) helper).m_dwCookie);
        }
    }

    internal sealed partial class EBar_EventProvider
    {
        /// <summary>
        /// The same explicit routing as the arc provider, but with twelve events. Each accessor
        /// passes the delegate unchanged to the matching add_ or remove_ method. These events are
        /// reachable only through an EBar_Event reference.
        /// </summary>
        event EBar_ClickEventHandler EBar_Event.Click { add { add_Click(value); } remove { remove_Click(value); } }
        event EBar_BeforeRightClickEventHandler EBar_Event.BeforeRightClick { add { add_BeforeRightClick(value); } remove { remove_BeforeRightClick(value); } }
        event EBar_BeforeDoubleClickEventHandler EBar_Event.BeforeDoubleClick { add { add_BeforeDoubleClick(value); } remove { remove_BeforeDoubleClick(value); } }
        event EBar_MoveEventHandler EBar_Event.Move { add { add_Move(value); } remove { remove_Move(value); } }
        event EBar_BeforeDeleteEventHandler EBar_Event.BeforeDelete { add { add_BeforeDelete(value); } remove { remove_BeforeDelete(value); } }
        event EBar_StateChangedEventHandler EBar_Event.StateChanged { add { add_StateChanged(value); } remove { remove_StateChanged(value); } }
        event EBar_MouseOverEventHandler EBar_Event.MouseOver { add { add_MouseOver(value); } remove { remove_MouseOver(value); } }
        event EBar_MouseOutEventHandler EBar_Event.MouseOut { add { add_MouseOut(value); } remove { remove_MouseOut(value); } }
        event EBar_ToolTipTextEventHandler EBar_Event.ToolTipText { add { add_ToolTipText(value); } remove { remove_ToolTipText(value); } }
        event EBar_TimeRangeChangeEventHandler EBar_Event.TimeRangeChange { add { add_TimeRangeChange(value); } remove { remove_TimeRangeChange(value); } }
        /// <summary>
        /// DataUpdate and TimeRangeChangeUTC appear in this file only on the bar and value
        /// providers. Subscribing to them follows the same add_ path as the other events.
        /// </summary>
        event EBar_DataUpdateEventHandler EBar_Event.DataUpdate { add { add_DataUpdate(value); } remove { remove_DataUpdate(value); } }
        event EBar_TimeRangeChangeUTCEventHandler EBar_Event.TimeRangeChangeUTC { add { add_TimeRangeChangeUTC(value); } remove { remove_TimeRangeChangeUTC(value); } }

        /// <summary>
        /// The finalizer hands teardown to Cleanup, which runs on the finalizer thread with this
        /// provider as the lock object.
        /// </summary>
        ~EBar_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Cookies are read from EBar_SinkHelper.m_dwCookie. If the list holds an entry of
            // another type, the cast ends the loop, and the remaining advises stay in place.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((EBar_SinkHelper) helper).m_dwCookie);
        }
    }

    internal sealed partial class EBitmap_EventProvider
    {
        /// <summary>
        /// This provider routes eight events and, unlike the arc and bar providers, has no
        /// StateChanged or TimeRangeChange accessors.
        /// </summary>
        event EBitmap_ClickEventHandler EBitmap_Event.Click { add { add_Click(value); } remove { remove_Click(value); } }
        event EBitmap_BeforeRightClickEventHandler EBitmap_Event.BeforeRightClick { add { add_BeforeRightClick(value); } remove { remove_BeforeRightClick(value); } }
        event EBitmap_BeforeDoubleClickEventHandler EBitmap_Event.BeforeDoubleClick { add { add_BeforeDoubleClick(value); } remove { remove_BeforeDoubleClick(value); } }
        event EBitmap_MoveEventHandler EBitmap_Event.Move { add { add_Move(value); } remove { remove_Move(value); } }
        event EBitmap_BeforeDeleteEventHandler EBitmap_Event.BeforeDelete { add { add_BeforeDelete(value); } remove { remove_BeforeDelete(value); } }
        event EBitmap_MouseOverEventHandler EBitmap_Event.MouseOver { add { add_MouseOver(value); } remove { remove_MouseOver(value); } }
        event EBitmap_MouseOutEventHandler EBitmap_Event.MouseOut { add { add_MouseOut(value); } remove { remove_MouseOut(value); } }
        event EBitmap_ToolTipTextEventHandler EBitmap_Event.ToolTipText { add { add_ToolTipText(value); } remove { remove_ToolTipText(value); } }

        ~EBitmap_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Teardown is the same as for the other providers, reading cookies from
            // EBitmap_SinkHelper.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((EBitmap_SinkHelper) helper).m_dwCookie);
        }
    }

    internal sealed partial class EButton_EventProvider
    {
        /// <summary>
        /// The button provider exposes the same ten events as the arc provider, each forwarded to
        /// its add_ or remove_ method.
        /// </summary>
        event EButton_ClickEventHandler EButton_Event.Click { add { add_Click(value); } remove { remove_Click(value); } }
        event EButton_BeforeRightClickEventHandler EButton_Event.BeforeRightClick { add { add_BeforeRightClick(value); } remove { remove_BeforeRightClick(value); } }
        event EButton_BeforeDoubleClickEventHandler EButton_Event.BeforeDoubleClick { add { add_BeforeDoubleClick(value); } remove { remove_BeforeDoubleClick(value); } }
        event EButton_MoveEventHandler EButton_Event.Move { add { add_Move(value); } remove { remove_Move(value); } }
        event EButton_BeforeDeleteEventHandler EButton_Event.BeforeDelete { add { add_BeforeDelete(value); } remove { remove_BeforeDelete(value); } }
        event EButton_StateChangedEventHandler EButton_Event.StateChanged { add { add_StateChanged(value); } remove { remove_StateChanged(value); } }
        event EButton_MouseOverEventHandler EButton_Event.MouseOver { add { add_MouseOver(value); } remove { remove_MouseOver(value); } }
        event EButton_MouseOutEventHandler EButton_Event.MouseOut { add { add_MouseOut(value); } remove { remove_MouseOut(value); } }
        event EButton_ToolTipTextEventHandler EButton_Event.ToolTipText { add { add_ToolTipText(value); } remove { remove_ToolTipText(value); } }
        event EButton_TimeRangeChangeEventHandler EButton_Event.TimeRangeChange { add { add_TimeRangeChange(value); } remove { remove_TimeRangeChange(value); } }

        /// <summary>
        /// Finalization triggers the shared teardown, so the button's connection point is unadvised
        /// and released then.
        /// </summary>
        ~EButton_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Cookies come from EButton_SinkHelper.m_dwCookie, one per helper in
            // m_aEventSinkHelpers.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((EButton_SinkHelper) helper).m_dwCookie);
        }
    }

    internal sealed partial class EConnector_EventProvider
    {
        /// <summary>
        /// The connector provider routes the same ten events as the arc and button providers.
        /// </summary>
        event EConnector_ClickEventHandler EConnector_Event.Click { add { add_Click(value); } remove { remove_Click(value); } }
        event EConnector_BeforeRightClickEventHandler EConnector_Event.BeforeRightClick { add { add_BeforeRightClick(value); } remove { remove_BeforeRightClick(value); } }
        event EConnector_BeforeDoubleClickEventHandler EConnector_Event.BeforeDoubleClick { add { add_BeforeDoubleClick(value); } remove { remove_BeforeDoubleClick(value); } }
        event EConnector_MoveEventHandler EConnector_Event.Move { add { add_Move(value); } remove { remove_Move(value); } }
        event EConnector_BeforeDeleteEventHandler EConnector_Event.BeforeDelete { add { add_BeforeDelete(value); } remove { remove_BeforeDelete(value); } }
        event EConnector_StateChangedEventHandler EConnector_Event.StateChanged { add { add_StateChanged(value); } remove { remove_StateChanged(value); } }
        event EConnector_MouseOverEventHandler EConnector_Event.MouseOver { add { add_MouseOver(value); } remove { remove_MouseOver(value); } }
        event EConnector_MouseOutEventHandler EConnector_Event.MouseOut { add { add_MouseOut(value); } remove { remove_MouseOut(value); } }
        event EConnector_ToolTipTextEventHandler EConnector_Event.ToolTipText { add { add_ToolTipText(value); } remove { remove_ToolTipText(value); } }
        event EConnector_TimeRangeChangeEventHandler EConnector_Event.TimeRangeChange { add { add_TimeRangeChange(value); } remove { remove_TimeRangeChange(value); } }

        ~EConnector_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Teardown reads cookies from EConnector_SinkHelper; once it runs, m_ConnectionPoint
            // is null and any later Cleanup returns at once.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((EConnector_SinkHelper) helper).m_dwCookie);
        }
    }

    internal sealed partial class EEllipse_EventProvider
    {
        /// <summary>
        /// The ellipse provider routes the same ten events.
        /// </summary>
        event EEllipse_ClickEventHandler EEllipse_Event.Click { add { add_Click(value); } remove { remove_Click(value); } }
        event EEllipse_BeforeRightClickEventHandler EEllipse_Event.BeforeRightClick { add { add_BeforeRightClick(value); } remove { remove_BeforeRightClick(value); } }
        event EEllipse_BeforeDoubleClickEventHandler EEllipse_Event.BeforeDoubleClick { add { add_BeforeDoubleClick(value); } remove { remove_BeforeDoubleClick(value); } }
        event EEllipse_MoveEventHandler EEllipse_Event.Move { add { add_Move(value); } remove { remove_Move(value); } }
        event EEllipse_BeforeDeleteEventHandler EEllipse_Event.BeforeDelete { add { add_BeforeDelete(value); } remove { remove_BeforeDelete(value); } }
        event EEllipse_StateChangedEventHandler EEllipse_Event.StateChanged { add { add_StateChanged(value); } remove { remove_StateChanged(value); } }
        event EEllipse_MouseOverEventHandler EEllipse_Event.MouseOver { add { add_MouseOver(value); } remove { remove_MouseOver(value); } }
        event EEllipse_MouseOutEventHandler EEllipse_Event.MouseOut { add { add_MouseOut(value); } remove { remove_MouseOut(value); } }
        event EEllipse_ToolTipTextEventHandler EEllipse_Event.ToolTipText { add { add_ToolTipText(value); } remove { remove_ToolTipText(value); } }
        event EEllipse_TimeRangeChangeEventHandler EEllipse_Event.TimeRangeChange { add { add_TimeRangeChange(value); } remove { remove_TimeRangeChange(value); } }

        /// <summary>
        /// The finalizer is where the ellipse provider's sinks are unadvised.
        /// </summary>
        ~EEllipse_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Reads cookies through EEllipse_SinkHelper for the shared Release routine.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((EEllipse_SinkHelper) helper).m_dwCookie);
        }
    }

    internal sealed partial class EPolygon_EventProvider
    {
        /// <summary>
        /// The polygon provider routes the same ten events.
        /// </summary>
        event EPolygon_ClickEventHandler EPolygon_Event.Click { add { add_Click(value); } remove { remove_Click(value); } }
        event EPolygon_BeforeRightClickEventHandler EPolygon_Event.BeforeRightClick { add { add_BeforeRightClick(value); } remove { remove_BeforeRightClick(value); } }
        event EPolygon_BeforeDoubleClickEventHandler EPolygon_Event.BeforeDoubleClick { add { add_BeforeDoubleClick(value); } remove { remove_BeforeDoubleClick(value); } }
        event EPolygon_MoveEventHandler EPolygon_Event.Move { add { add_Move(value); } remove { remove_Move(value); } }
        event EPolygon_BeforeDeleteEventHandler EPolygon_Event.BeforeDelete { add { add_BeforeDelete(value); } remove { remove_BeforeDelete(value); } }
        event EPolygon_StateChangedEventHandler EPolygon_Event.StateChanged { add { add_StateChanged(value); } remove { remove_StateChanged(value); } }
        event EPolygon_MouseOverEventHandler EPolygon_Event.MouseOver { add { add_MouseOver(value); } remove { remove_MouseOver(value); } }
        event EPolygon_MouseOutEventHandler EPolygon_Event.MouseOut { add { add_MouseOut(value); } remove { remove_MouseOut(value); } }
        event EPolygon_ToolTipTextEventHandler EPolygon_Event.ToolTipText { add { add_ToolTipText(value); } remove { remove_ToolTipText(value); } }
        event EPolygon_TimeRangeChangeEventHandler EPolygon_Event.TimeRangeChange { add { add_TimeRangeChange(value); } remove { remove_TimeRangeChange(value); } }

        ~EPolygon_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Cookies come from EPolygon_SinkHelper; an exception during teardown is swallowed and
            // both fields still end up null.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((EPolygon_SinkHelper) helper).m_dwCookie);
        }
    }

    internal sealed partial class EPolyline_EventProvider
    {
        /// <summary>
        /// The polyline provider routes the same ten events.
        /// </summary>
        event EPolyline_ClickEventHandler EPolyline_Event.Click { add { add_Click(value); } remove { remove_Click(value); } }
        event EPolyline_BeforeRightClickEventHandler EPolyline_Event.BeforeRightClick { add { add_BeforeRightClick(value); } remove { remove_BeforeRightClick(value); } }
        event EPolyline_BeforeDoubleClickEventHandler EPolyline_Event.BeforeDoubleClick { add { add_BeforeDoubleClick(value); } remove { remove_BeforeDoubleClick(value); } }
        event EPolyline_MoveEventHandler EPolyline_Event.Move { add { add_Move(value); } remove { remove_Move(value); } }
        event EPolyline_BeforeDeleteEventHandler EPolyline_Event.BeforeDelete { add { add_BeforeDelete(value); } remove { remove_BeforeDelete(value); } }
        event EPolyline_StateChangedEventHandler EPolyline_Event.StateChanged { add { add_StateChanged(value); } remove { remove_StateChanged(value); } }
        event EPolyline_MouseOverEventHandler EPolyline_Event.MouseOver { add { add_MouseOver(value); } remove { remove_MouseOver(value); } }
        event EPolyline_MouseOutEventHandler EPolyline_Event.MouseOut { add { add_MouseOut(value); } remove { remove_MouseOut(value); } }
        event EPolyline_ToolTipTextEventHandler EPolyline_Event.ToolTipText { add { add_ToolTipText(value); } remove { remove_ToolTipText(value); } }
        event EPolyline_TimeRangeChangeEventHandler EPolyline_Event.TimeRangeChange { add { add_TimeRangeChange(value); } remove { remove_TimeRangeChange(value); } }

        ~EPolyline_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Reads cookies through EPolyline_SinkHelper for the shared Release routine.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((EPolyline_SinkHelper) helper).m_dwCookie);
        }
    }

    internal sealed partial class ESymControl_EventProvider
    {
        /// <summary>
        /// This provider gets the same finalizer and cookie-based teardown as the others but
        /// declares no explicit event accessors.
        /// </summary>
        ~ESymControl_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Cookies come from ESymControl_SinkHelper.m_dwCookie.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((ESymControl_SinkHelper) helper).m_dwCookie);
        }
    }

    internal sealed partial class EText_EventProvider
    {
        /// <summary>
        /// The text provider routes the same ten events.
        /// </summary>
        event EText_ClickEventHandler EText_Event.Click { add { add_Click(value); } remove { remove_Click(value); } }
        event EText_BeforeRightClickEventHandler EText_Event.BeforeRightClick { add { add_BeforeRightClick(value); } remove { remove_BeforeRightClick(value); } }
        event EText_BeforeDoubleClickEventHandler EText_Event.BeforeDoubleClick { add { add_BeforeDoubleClick(value); } remove { remove_BeforeDoubleClick(value); } }
        event EText_MoveEventHandler EText_Event.Move { add { add_Move(value); } remove { remove_Move(value); } }
        event EText_BeforeDeleteEventHandler EText_Event.BeforeDelete { add { add_BeforeDelete(value); } remove { remove_BeforeDelete(value); } }
        event EText_StateChangedEventHandler EText_Event.StateChanged { add { add_StateChanged(value); } remove { remove_StateChanged(value); } }
        event EText_MouseOverEventHandler EText_Event.MouseOver { add { add_MouseOver(value); } remove { remove_MouseOver(value); } }
        event EText_MouseOutEventHandler EText_Event.MouseOut { add { add_MouseOut(value); } remove { remove_MouseOut(value); } }
        event EText_ToolTipTextEventHandler EText_Event.ToolTipText { add { add_ToolTipText(value); } remove { remove_ToolTipText(value); } }
        event EText_TimeRangeChangeEventHandler EText_Event.TimeRangeChange { add { add_TimeRangeChange(value); } remove { remove_TimeRangeChange(value); } }

        ~EText_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Reads cookies through EText_SinkHelper for the shared Release routine.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((EText_SinkHelper) helper).m_dwCookie);
        }
    }

    internal sealed partial class EValue_EventProvider
    {
        /// <summary>
        /// Like the bar provider, the value provider routes twelve events, including DataUpdate and
        /// TimeRangeChangeUTC.
        /// </summary>
        event EValue_ClickEventHandler EValue_Event.Click { add { add_Click(value); } remove { remove_Click(value); } }
        event EValue_BeforeRightClickEventHandler EValue_Event.BeforeRightClick { add { add_BeforeRightClick(value); } remove { remove_BeforeRightClick(value); } }
        event EValue_BeforeDoubleClickEventHandler EValue_Event.BeforeDoubleClick { add { add_BeforeDoubleClick(value); } remove { remove_BeforeDoubleClick(value); } }
        event EValue_MoveEventHandler EValue_Event.Move { add { add_Move(value); } remove { remove_Move(value); } }
        event EValue_BeforeDeleteEventHandler EValue_Event.BeforeDelete { add { add_BeforeDelete(value); } remove { remove_BeforeDelete(value); } }
        event EValue_StateChangedEventHandler EValue_Event.StateChanged { add { add_StateChanged(value); } remove { remove_StateChanged(value); } }
        event EValue_MouseOverEventHandler EValue_Event.MouseOver { add { add_MouseOver(value); } remove { remove_MouseOver(value); } }
        event EValue_MouseOutEventHandler EValue_Event.MouseOut { add { add_MouseOut(value); } remove { remove_MouseOut(value); } }
        event EValue_ToolTipTextEventHandler EValue_Event.ToolTipText { add { add_ToolTipText(value); } remove { remove_ToolTipText(value); } }
        event EValue_TimeRangeChangeEventHandler EValue_Event.TimeRangeChange { add { add_TimeRangeChange(value); } remove { remove_TimeRangeChange(value); } }
        event EValue_DataUpdateEventHandler EValue_Event.DataUpdate { add { add_DataUpdate(value); } remove { remove_DataUpdate(value); } }
        event EValue_TimeRangeChangeUTCEventHandler EValue_Event.TimeRangeChangeUTC { add { add_TimeRangeChangeUTC(value); } remove { remove_TimeRangeChangeUTC(value); } }

        /// <summary>
        /// Finalization unadvises every value-event sink through Cleanup.
        /// </summary>
        ~EValue_EventProvider()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Cookies come from EValue_SinkHelper; Release holds the lock on this provider while
            // it walks them.
            EventProviderCleanup.Release(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((EValue_SinkHelper) helper).m_dwCookie);
        }
    }
}
