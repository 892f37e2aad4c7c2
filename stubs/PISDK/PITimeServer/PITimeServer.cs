// Stand-in for the COM client library's time server (PITimeServer): the interop declarations
// its callers use, written from their uses. The classes behind them are in PITimeClasses.cs.
using System.Reflection;

// The callers load this library by its full name, version 1.4.0.0 (044/051 PITimeWrapper).
[assembly: AssemblyVersion("1.4.0.0")]

namespace PITimeServer
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport]
    [TypeLibType(4288)]
    [Guid("4E0EE27D-14E5-4282-AA9F-DB185CC5CAD3")]
    public interface PITimeZoneInfo
    {
        [DispId(1)]
        string Name
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(2)]
        string StandardShortName
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        /// <summary>Minutes to add to local standard time to get UTC.</summary>
        [DispId(3)]
        int Bias
        {
            [DispId(3)]
            get;
        }
    }

    [ComImport]
    [TypeLibType(4288)]
    [Guid("C76EA486-83CE-4FC7-91CF-70EB66437736")]
    public interface _PITime
    {
        [DispId(0)]
        double UTCSeconds
        {
            [DispId(0)]
            get;
            [DispId(0)]
            [param: In]
            set;
        }
        [DispId(1)]
        DateTime LocalDate
        {
            [DispId(1)]
            get;
            [DispId(1)]
            [param: In]
            set;
        }
        [DispId(2)]
        PITimeZoneInfo TimeZoneInfo
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [DispId(2)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }
        [DispId(3)]
        void SetToCurrent();
    }

    [ComImport]
    [Guid("4A3C4190-5ADA-4E56-954B-1B0B1B9E6BDF")]
    [CoClass(typeof(PITimeClass))]
    public interface PITime : _PITime
    {
    }

    [ComImport]
    [TypeLibType(4288)]
    [Guid("4E2424FC-9B0F-4692-AE70-4C48CD90C352")]
    public interface _PITimeFormat : _PITime
    {
        [DispId(10)]
        string InputString
        {
            [DispId(10)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(10)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(11)]
        string OutputString
        {
            [DispId(11)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(12)]
        string FormatString
        {
            [DispId(12)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(12)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(13)]
        bool LocaleIndependent
        {
            [DispId(13)]
            get;
            [DispId(13)]
            [param: In]
            set;
        }
    }

    [ComImport]
    [Guid("A1CF07A8-1501-4F2E-987B-B637187BCC1E")]
    [CoClass(typeof(PITimeFormatClass))]
    public interface PITimeFormat : _PITimeFormat
    {
    }

    /// <summary>What a relative time is evaluated against when it has no reference time: "now" of a server.</summary>
    [ComImport]
    [TypeLibType(4288)]
    [Guid("4148E3F5-0EC7-4503-8BEE-A0998111111B")]
    public interface IClockSource
    {
        [DispId(1)]
        double CurrentUTCSeconds
        {
            [DispId(1)]
            get;
        }
    }

    [ComImport]
    [TypeLibType(4288)]
    [Guid("D87558FD-995E-4EF5-BAF0-B52756590B02")]
    public interface _DynamicTime : _PITimeFormat
    {
        [DispId(20)]
        PITime ReferenceTime
        {
            [DispId(20)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [DispId(20)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }
        [DispId(21)]
        void SetClockSource([In, MarshalAs(UnmanagedType.Interface)] IClockSource pClockSource);
    }

    [ComImport]
    [Guid("B27DCA74-5416-4B8A-AB98-4B34AEE8A1F8")]
    [CoClass(typeof(DynamicTimeClass))]
    public interface DynamicTime : _DynamicTime
    {
    }
}
