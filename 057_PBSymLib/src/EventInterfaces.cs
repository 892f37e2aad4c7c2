/*
 * Declares, for each symbol's COM source interface, the .NET interface whose events code
 * subscribes to. Where ComEventInterface is present, it ties the interface to its COM source and
 * to the provider class that implements add and remove. Those accessors attach the handler to the
 * COM object's connection point for that source. ComVisible(false) keeps every interface here out
 * of what is exposed to COM, and FHidden marks them hidden in type library browsers. The CoClass
 * interfaces inherit these, so an Arc reference already carries Arc's events.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// The .NET face of each event source interface: one event per source member, raised through
    /// the delegate of the same name. ComEventInterface names the provider that connects handlers
    /// to the COM object; ELine, ERectangle, ETBSymbol and ETrend have no provider in these files.
    /// </summary>
    [ComEventInterface(typeof(EArc), typeof(EArc_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface EArc_Event
    {
        /// <summary>
        /// These ten events, from Click to TimeRangeChange, are the common set. Button, Connector,
        /// Ellipse, Line, Polygon, Polyline, Rectangle, TBSymbol and Text declare the same names in
        /// the same order.
        /// </summary>
        event EArc_ClickEventHandler Click;
        /// <summary>
        /// Each symbol type has its own delegate types, so a delegate instance made for EArc cannot
        /// be added to another type's event, even one with the same name. A lambda or method group
        /// still converts to each delegate type separately.
        /// </summary>
        event EArc_BeforeRightClickEventHandler BeforeRightClick;
        event EArc_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event EArc_MoveEventHandler Move;
        event EArc_BeforeDeleteEventHandler BeforeDelete;
        event EArc_StateChangedEventHandler StateChanged;
        event EArc_MouseOverEventHandler MouseOver;
        event EArc_MouseOutEventHandler MouseOut;
        event EArc_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// Arc has only this form of the range event, while Bar, Value and Trend also declare a
        /// TimeRangeChangeUTC.
        /// </summary>
        event EArc_TimeRangeChangeEventHandler TimeRangeChange;
    }

    /// <summary>
    /// Bar declares Arc's ten events and then two more, DataUpdate and TimeRangeChangeUTC; Value
    /// has the same twelve.
    /// </summary>
    [ComEventInterface(typeof(EBar), typeof(EBar_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface EBar_Event
    {
        event EBar_ClickEventHandler Click;
        event EBar_BeforeRightClickEventHandler BeforeRightClick;
        event EBar_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event EBar_MoveEventHandler Move;
        event EBar_BeforeDeleteEventHandler BeforeDelete;
        event EBar_StateChangedEventHandler StateChanged;
        event EBar_MouseOverEventHandler MouseOver;
        event EBar_MouseOutEventHandler MouseOut;
        event EBar_ToolTipTextEventHandler ToolTipText;
        event EBar_TimeRangeChangeEventHandler TimeRangeChange;
        event EBar_DataUpdateEventHandler DataUpdate;
        /// <summary>
        /// This is separate from TimeRangeChange above and has its own delegate type, so a host
        /// subscribes to each form it wants.
        /// </summary>
        event EBar_TimeRangeChangeUTCEventHandler TimeRangeChangeUTC;
    }

    /// <summary>
    /// Bitmap has eight events: the common set without StateChanged and TimeRangeChange. Code that
    /// walks all symbol types must not expect those two here.
    /// </summary>
    [ComEventInterface(typeof(EBitmap), typeof(EBitmap_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface EBitmap_Event
    {
        event EBitmap_ClickEventHandler Click;
        event EBitmap_BeforeRightClickEventHandler BeforeRightClick;
        event EBitmap_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event EBitmap_MoveEventHandler Move;
        event EBitmap_BeforeDeleteEventHandler BeforeDelete;
        event EBitmap_MouseOverEventHandler MouseOver;
        event EBitmap_MouseOutEventHandler MouseOut;
        event EBitmap_ToolTipTextEventHandler ToolTipText;
    }

    /// <summary>
    /// Button has the common ten events, tied to the EButton source and its provider.
    /// </summary>
    [ComEventInterface(typeof(EButton), typeof(EButton_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface EButton_Event
    {
        event EButton_ClickEventHandler Click;
        event EButton_BeforeRightClickEventHandler BeforeRightClick;
        event EButton_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event EButton_MoveEventHandler Move;
        event EButton_BeforeDeleteEventHandler BeforeDelete;
        event EButton_StateChangedEventHandler StateChanged;
        event EButton_MouseOverEventHandler MouseOver;
        event EButton_MouseOutEventHandler MouseOut;
        event EButton_ToolTipTextEventHandler ToolTipText;
        event EButton_TimeRangeChangeEventHandler TimeRangeChange;
    }

    /// <summary>
    /// Connector has the common ten events, tied to the EConnector source and its provider.
    /// </summary>
    [ComEventInterface(typeof(EConnector), typeof(EConnector_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface EConnector_Event
    {
        event EConnector_ClickEventHandler Click;
        event EConnector_BeforeRightClickEventHandler BeforeRightClick;
        event EConnector_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event EConnector_MoveEventHandler Move;
        event EConnector_BeforeDeleteEventHandler BeforeDelete;
        event EConnector_StateChangedEventHandler StateChanged;
        event EConnector_MouseOverEventHandler MouseOver;
        event EConnector_MouseOutEventHandler MouseOut;
        event EConnector_ToolTipTextEventHandler ToolTipText;
        event EConnector_TimeRangeChangeEventHandler TimeRangeChange;
    }

    /// <summary>
    /// Ellipse has the common ten events, tied to the EEllipse source and its provider.
    /// </summary>
    [ComEventInterface(typeof(EEllipse), typeof(EEllipse_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface EEllipse_Event
    {
        event EEllipse_ClickEventHandler Click;
        event EEllipse_BeforeRightClickEventHandler BeforeRightClick;
        event EEllipse_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event EEllipse_MoveEventHandler Move;
        event EEllipse_BeforeDeleteEventHandler BeforeDelete;
        event EEllipse_StateChangedEventHandler StateChanged;
        event EEllipse_MouseOverEventHandler MouseOver;
        event EEllipse_MouseOutEventHandler MouseOut;
        event EEllipse_ToolTipTextEventHandler ToolTipText;
        event EEllipse_TimeRangeChangeEventHandler TimeRangeChange;
    }

    /// <summary>
    /// Line declares the common ten events, in the same order as Arc.
    /// </summary>
    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface ELine_Event
    {
        event ELine_ClickEventHandler Click;
        event ELine_BeforeRightClickEventHandler BeforeRightClick;
        event ELine_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event ELine_MoveEventHandler Move;
        event ELine_BeforeDeleteEventHandler BeforeDelete;
        event ELine_StateChangedEventHandler StateChanged;
        event ELine_MouseOverEventHandler MouseOver;
        event ELine_MouseOutEventHandler MouseOut;
        event ELine_ToolTipTextEventHandler ToolTipText;
        event ELine_TimeRangeChangeEventHandler TimeRangeChange;
    }

    /// <summary>
    /// Polygon has the common ten events, tied to the EPolygon source and its provider.
    /// </summary>
    [ComEventInterface(typeof(EPolygon), typeof(EPolygon_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface EPolygon_Event
    {
        event EPolygon_ClickEventHandler Click;
        event EPolygon_BeforeRightClickEventHandler BeforeRightClick;
        event EPolygon_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event EPolygon_MoveEventHandler Move;
        event EPolygon_BeforeDeleteEventHandler BeforeDelete;
        event EPolygon_StateChangedEventHandler StateChanged;
        event EPolygon_MouseOverEventHandler MouseOver;
        event EPolygon_MouseOutEventHandler MouseOut;
        event EPolygon_ToolTipTextEventHandler ToolTipText;
        event EPolygon_TimeRangeChangeEventHandler TimeRangeChange;
    }

    /// <summary>
    /// Polyline has the common ten events, tied to the EPolyline source and its provider.
    /// </summary>
    [ComEventInterface(typeof(EPolyline), typeof(EPolyline_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface EPolyline_Event
    {
        event EPolyline_ClickEventHandler Click;
        event EPolyline_BeforeRightClickEventHandler BeforeRightClick;
        event EPolyline_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event EPolyline_MoveEventHandler Move;
        event EPolyline_BeforeDeleteEventHandler BeforeDelete;
        event EPolyline_StateChangedEventHandler StateChanged;
        event EPolyline_MouseOverEventHandler MouseOver;
        event EPolyline_MouseOutEventHandler MouseOut;
        event EPolyline_ToolTipTextEventHandler ToolTipText;
        event EPolyline_TimeRangeChangeEventHandler TimeRangeChange;
    }

    /// <summary>
    /// Rectangle declares the common ten events, in the same order as Arc.
    /// </summary>
    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface ERectangle_Event
    {
        event ERectangle_ClickEventHandler Click;
        event ERectangle_BeforeRightClickEventHandler BeforeRightClick;
        event ERectangle_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event ERectangle_MoveEventHandler Move;
        event ERectangle_BeforeDeleteEventHandler BeforeDelete;
        event ERectangle_StateChangedEventHandler StateChanged;
        event ERectangle_MouseOverEventHandler MouseOver;
        event ERectangle_MouseOutEventHandler MouseOut;
        event ERectangle_ToolTipTextEventHandler ToolTipText;
        event ERectangle_TimeRangeChangeEventHandler TimeRangeChange;
    }

    /// <summary>
    /// Declares no events, although it names the ESymControl source and a provider. PBControl
    /// therefore has no events to subscribe to through it.
    /// </summary>
    [ComEventInterface(typeof(ESymControl), typeof(ESymControl_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface ESymControl_Event
    {
    }

    /// <summary>
    /// TBSymbol declares the common ten events.
    /// </summary>
    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface ETBSymbol_Event
    {
        event ETBSymbol_ClickEventHandler Click;
        event ETBSymbol_BeforeRightClickEventHandler BeforeRightClick;
        event ETBSymbol_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event ETBSymbol_MoveEventHandler Move;
        event ETBSymbol_BeforeDeleteEventHandler BeforeDelete;
        event ETBSymbol_StateChangedEventHandler StateChanged;
        event ETBSymbol_MouseOverEventHandler MouseOver;
        event ETBSymbol_MouseOutEventHandler MouseOut;
        event ETBSymbol_ToolTipTextEventHandler ToolTipText;
        event ETBSymbol_TimeRangeChangeEventHandler TimeRangeChange;
    }

    /// <summary>
    /// Text has the common ten events, tied to the EText source and its provider.
    /// </summary>
    [ComEventInterface(typeof(EText), typeof(EText_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface EText_Event
    {
        event EText_ClickEventHandler Click;
        event EText_BeforeRightClickEventHandler BeforeRightClick;
        event EText_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event EText_MoveEventHandler Move;
        event EText_BeforeDeleteEventHandler BeforeDelete;
        event EText_StateChangedEventHandler StateChanged;
        event EText_MouseOverEventHandler MouseOver;
        event EText_MouseOutEventHandler MouseOut;
        event EText_ToolTipTextEventHandler ToolTipText;
        event EText_TimeRangeChangeEventHandler TimeRangeChange;
    }

    /// <summary>
    /// Trend has its own set of sixteen. It shares Click, the two Before events, Move,
    /// BeforeDelete, mouse over and out, ToolTipText and TimeRangeChange with the others. It has no
    /// StateChanged and adds data, cursor and zoom events.
    /// </summary>
    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface ETrend_Event
    {
        event ETrend_ClickEventHandler Click;
        event ETrend_BeforeRightClickEventHandler BeforeRightClick;
        event ETrend_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event ETrend_MoveEventHandler Move;
        event ETrend_BeforeDeleteEventHandler BeforeDelete;
        event ETrend_DataUpdateEventHandler DataUpdate;
        event ETrend_DataRefreshEventHandler DataRefresh;
        event ETrend_DropCursorEventHandler DropCursor;
        event ETrend_TimeRangeChangeEventHandler TimeRangeChange;
        event ETrend_ZoomEventHandler Zoom;
        event ETrend_MouseOverEventHandler MouseOver;
        event ETrend_MouseOutEventHandler MouseOut;
        event ETrend_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// DropCursor and TimeRangeChange each come in a plain and a UTC form here, so a handler
        /// must sit on the form whose time base the host works in.
        /// </summary>
        event ETrend_DropCursorUTCEventHandler DropCursorUTC;
        event ETrend_TimeRangeChangeUTCEventHandler TimeRangeChangeUTC;
        event ETrend_CursorRemovedEventHandler CursorRemoved;
    }

    /// <summary>
    /// Value matches Bar: the common ten events, then DataUpdate and TimeRangeChangeUTC, in the
    /// same order.
    /// </summary>
    [ComEventInterface(typeof(EValue), typeof(EValue_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface EValue_Event
    {
        event EValue_ClickEventHandler Click;
        event EValue_BeforeRightClickEventHandler BeforeRightClick;
        event EValue_BeforeDoubleClickEventHandler BeforeDoubleClick;
        event EValue_MoveEventHandler Move;
        event EValue_BeforeDeleteEventHandler BeforeDelete;
        event EValue_StateChangedEventHandler StateChanged;
        event EValue_MouseOverEventHandler MouseOver;
        event EValue_MouseOutEventHandler MouseOut;
        event EValue_ToolTipTextEventHandler ToolTipText;
        event EValue_TimeRangeChangeEventHandler TimeRangeChange;
        /// <summary>
        /// DataUpdate appears only on Bar, Value and Trend.
        /// </summary>
        event EValue_DataUpdateEventHandler DataUpdate;
        event EValue_TimeRangeChangeUTCEventHandler TimeRangeChangeUTC;
    }
}
