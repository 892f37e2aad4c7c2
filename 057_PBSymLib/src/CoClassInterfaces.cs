/*
 * Declares the interfaces that .NET code uses in place of the symbol coclasses. Each one joins a
 * dual interface for members with an event interface for handlers, so a single reference serves
 * both. Because of the CoClass attribute, new Arc() in C# creates an ArcClass instance and hands
 * it back as Arc.
 */
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// Each interface shares its GUID with its coclass, so creating it with new goes through the
    /// coclass, as PBImage does.
    /// </summary>
    [ComImport, CoClass(typeof(ArcClass))]
    [Guid("F7A23B31-C002-11D0-BB43-00AA00BFB45A")]
    public interface Arc : IDualArc, EArc_Event
    {
    }

    /// <summary>
    /// Bar's event side adds DataUpdate and TimeRangeChangeUTC to the set that Arc has.
    /// </summary>
    [ComImport, CoClass(typeof(BarClass))]
    [Guid("3B810F77-F689-11CF-9E3D-00AA003DE8D7")]
    public interface Bar : IDualBar, EBar_Event
    {
    }

    /// <summary>
    /// Bitmap's event side has no StateChanged or TimeRangeChange.
    /// </summary>
    [ComImport, CoClass(typeof(BitmapClass))]
    [Guid("9715FDE1-C005-11D0-BB43-00AA00BFB45A")]
    public interface Bitmap : IDualBitmap, EBitmap_Event
    {
    }

    [ComImport, CoClass(typeof(ConnectorClass))]
    [Guid("0E14A7BE-32B6-4348-8394-B28BA3A4B65F")]
    public interface Connector : IDualConnector, EConnector_Event
    {
    }

    [ComImport, CoClass(typeof(EllipseClass))]
    [Guid("A2054BE1-C004-11D0-BB43-00AA00BFB45A")]
    public interface Ellipse : IDualEllipse, EEllipse_Event
    {
    }

    /// <summary>
    /// Endpoints joins no event interface, so it offers members only; TrendElements is the same.
    /// </summary>
    [ComImport, CoClass(typeof(EndpointsClass))]
    [Guid("A9A008D8-43BB-11D4-81C9-00C04F54000C")]
    public interface Endpoints : IDualEndpoints
    {
    }

    [ComImport, CoClass(typeof(LineClass))]
    [Guid("3B810F7B-F689-11CF-9E3D-00AA003DE8D7")]
    public interface Line : IDualLine, ELine_Event
    {
    }

    /// <summary>
    /// PBControl's members come from IDualSymControl, and its event interface declares no events,
    /// so there is nothing to subscribe to through it.
    /// </summary>
    [ComImport, CoClass(typeof(PBControlClass))]
    [Guid("AC4BC481-A7CA-11D0-BB2C-00AA00BFB45A")]
    public interface PBControl : IDualSymControl, ESymControl_Event
    {
    }

    [ComImport, CoClass(typeof(PolygonClass))]
    [Guid("03A60692-885D-11D1-BC25-00AA00BFB45A")]
    public interface Polygon : IDualPolygon, EPolygon_Event
    {
    }

    [ComImport, CoClass(typeof(PolylineClass))]
    [Guid("05D34AE3-DF3B-11D3-96F5-00C04F02121A")]
    public interface Polyline : IDualPolyline, EPolyline_Event
    {
    }

    [ComImport, CoClass(typeof(RectangleClass))]
    [Guid("5C18D861-BCB0-11D0-BB41-00AA00BFB45A")]
    public interface Rectangle : IDualRectangle, ERectangle_Event
    {
    }

    /// <summary>
    /// TBSymbol's members come from IDualToolBox, whose name does not follow the type's.
    /// </summary>
    [ComImport, CoClass(typeof(TBSymbolClass))]
    [Guid("CD45FF4E-AF48-4704-9DC0-A663CFAEEBD3")]
    public interface TBSymbol : IDualToolBox, ETBSymbol_Event
    {
    }

    [ComImport, CoClass(typeof(TextClass))]
    [Guid("3B810F81-F689-11CF-9E3D-00AA003DE8D7")]
    public interface Text : IDualText, EText_Event
    {
    }

    /// <summary>
    /// Trend's event side is a set of its own, with cursor, zoom and refresh events in place of
    /// StateChanged.
    /// </summary>
    [ComImport, CoClass(typeof(TrendClass))]
    [Guid("3B810F87-F689-11CF-9E3D-00AA003DE8D7")]
    public interface Trend : IDualTrend, ETrend_Event
    {
    }

    [ComImport, CoClass(typeof(TrendElementsClass))]
    [Guid("B0102B4E-2264-11D3-9F2A-0008C7BC74A0")]
    public interface TrendElements : IDualTrendElements
    {
    }

    [ComImport, CoClass(typeof(ValueClass))]
    [Guid("3B810F89-F689-11CF-9E3D-00AA003DE8D7")]
    public interface Value : IDualValue, EValue_Event
    {
    }
}
