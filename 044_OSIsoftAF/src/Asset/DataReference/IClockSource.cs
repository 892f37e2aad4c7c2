/*
 * Declares a COM interface, bound to its GUID, for reading a clock source's UTC seconds, time zone
 * object, name and description.
 */
using System;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.Asset.DataReference
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("C7F3F8C1-CA24-11d3-BDC2-00C04F779EB2")]
    internal interface IClockSource
    {
        double UTCSeconds { get; }
        object TimeZoneInfo { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        string Name { get; }
        string Description { get; }
    }
}
