/*
 * Exposes a native trend display object to managed code as a COM interface, so callers can read
 * and change its colors, name, placement, time range, traces, cursors, scale and multi-state
 * settings. Every member is an InternalCall stub with no managed body. The runtime forwards each
 * call to the native object, through its vtable when bound early or through IDispatch by the
 * DispId when bound late. Strings cross as BSTR, object parameters typed as Struct as VARIANT, and
 * other objects as interface pointers. Nothing is cached on the managed side, so each property
 * read is a fresh call into the native object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// Casting a COM object to this type makes the runtime call QueryInterface with this Guid, and
    /// an InvalidCastException follows if the native object does not answer it. FDual marks the
    /// members as reachable both through the vtable and through IDispatch.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("1E163A10-4166-11D4-BDFA-00C04F396A09")]
    public interface IDualTrend_v2_3 : PBSymLib.IDualTrend_v2_1
    {
        /// <summary>
        /// A ComImport interface gets its vtable slots from declaration order, after the IUnknown
        /// and IDispatch slots. The base interface's members are not laid out ahead of these, so
        /// every member from here down must keep its place; inserting or moving one shifts all
        /// later slots and sends calls to the wrong native method.
        /// </summary>
        [DispId(65537)]
        int BackgroundColor
        {
            // The getter and setter share DispId 65537; a late-bound caller chooses between them
            // with the property-get or property-put invoke flag, and the value crosses as a 32-bit
            // integer both ways.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65537)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65537)]
            [param: In]
            set;
        }

        [DispId(65538)]
        int FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65538)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65538)]
            [param: In]
            set;
        }

        [DispId(65539)]
        int LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65539)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65539)]
            [param: In]
            set;
        }

        /// <summary>
        /// Read-only: there is no setter, so a different style object cannot be assigned through
        /// this interface; the getter hands back the native object's interface pointer wrapped for
        /// managed use.
        /// </summary>
        [DispId(65540)]
        PBSymLib.IDualLineStyle LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65540)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65541)]
        PBSymLib.IDualApplication Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65541)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Typed only as IDispatch, so the result is a plain object that callers must bind late or
        /// cast to an interface the native object supports.
        /// </summary>
        [DispId(65542)]
        object Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65542)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// No setter; SetTimeRange and SetStartAndEndTime are the members here that take a start
        /// and end string.
        /// </summary>
        [DispId(65543)]
        string EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65543)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(65544)]
        PBSymLib.IDualFont Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65544)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65545)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65545)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65545)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Like Container, the result comes back as an IDispatch pointer typed object.
        /// </summary>
        [DispId(65546)]
        object Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65546)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(65547)]
        int PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65547)]
            get;
        }

        [DispId(65548)]
        string StartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65548)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(65549)]
        int Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65549)]
            get;
        }

        [DispId(65550)]
        bool IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65550)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        bool GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);

        /// <summary>
        /// Hidden variant of GetValue whose date and status are passed in by value, so nothing
        /// written to them by the native side comes back to the managed caller; GetValue declares
        /// the same two as out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65553)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

        /// <summary>
        /// Sends the same BSTR as the Name setter, but returns a bool produced by the native side,
        /// where the setter returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);

        /// <summary>
        /// Same signature as SetStartAndEndTime under a different DispId, so late-bound callers
        /// reach each one by its own number.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Hidden like the other _x members. The value is 16-bit, so a coordinate outside -32768 to
        /// 32767 cannot be represented.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397625)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397625)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        [DispId(-2147397624)]
        short _xLeft
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397624)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397624)]
            [param: In]
            set;
        }

        [DispId(-2147397623)]
        short _xHeight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397623)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397623)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        [DispId(-2147397616)]
        short _xWidth
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397616)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397616)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        [DispId(-2147397628)]
        bool Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397628)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397628)]
            [param: In]
            set;
        }

        /// <summary>
        /// GetTraceValue and TraceValuesCount take no trace number, so the trace they refer to is
        /// not chosen through their own parameters.
        /// </summary>
        [DispId(1)]
        short CurrentTrace
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [param: In]
            set;
        }

        /// <summary>
        /// The VARIANT is unboxed into whichever managed type matches its variant type, so check or
        /// convert the result before treating it as a number. The only member here that writes the
        /// scale is SetTraceScale.
        /// </summary>
        [DispId(2)]
        object ScaleMax
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        [DispId(3)]
        object ScaleMin
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        /// <summary>
        /// A short, while TraceValuesCount is an int, so the number of values in a trace can exceed
        /// the range of this count.
        /// </summary>
        [DispId(4)]
        short TraceCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            get;
        }

        [DispId(5)]
        int TraceValuesCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            get;
        }

        [DispId(6)]
        string TrendTitle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        bool AddTrace([In, MarshalAs(UnmanagedType.BStr)] string lpszPointName);

        /// <summary>
        /// Hidden counterpart of GetTraceValue whose time and status go in by value and so come
        /// back unchanged to the managed caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetTraceValue([In] int nValueIndex, [In, MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

        /// <summary>
        /// IsMaximized reads back the state this requests.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        bool Maximize([In] bool bDoMaximize);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        bool RemoveTrace([In] short nTraceNumber);

        /// <summary>
        /// Each limit is marshaled as a VARIANT whose type follows the boxed value: passing 0.5
        /// sends a double variant, passing 10 sends a 32-bit integer variant, and null sends an
        /// empty variant.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        bool SetTraceScale([In, MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In, MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        bool SetStartAndEndTime([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Shares the short cursor numbering that RemoveCursor takes.
        /// </summary>
        [DispId(13)]
        short CurrentCursor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(13)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(13)]
            [param: In]
            set;
        }

        [DispId(14)]
        string CursorTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(14)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(14)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(15)]
        short CursorCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(15)]
            get;
        }

        /// <summary>
        /// Returns nothing, so the new cursor's number is not handed back; CursorCount can be read
        /// afterwards to see the new total.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        void AddCursor();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void RemoveCursor([In] short nCursorNumber);

        [DispId(18)]
        bool MultipleScales
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(18)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(18)]
            [param: In]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PBSymLib.IDualMultiState GetMultiState();

        /// <summary>
        /// Takes and returns plain IDispatch pointers, so the object passed in must be exposed to
        /// COM through IDispatch; a null idisp crosses as a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65557)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65558)]
        bool MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65559)]
        bool DefineMSProperties();

        /// <summary>
        /// Both out parameters are filled from VARIANTs the native side returns, so callers pass
        /// them unassigned and get boxed managed values, which may be null if the variant comes
        /// back empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([Out, MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PBSymLib.TrendFormat GetFormat();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        void SetFormat([In, MarshalAs(UnmanagedType.Interface)] PBSymLib.TrendFormat newFormat);

        /// <summary>
        /// nValueIndex selects one value of a trace; the time and status for that value arrive
        /// through the out parameters and the value itself through the return VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetTraceValue([In] int nValueIndex, [Out, MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// A 16-bit value, the same width as the hidden position and size members.
        /// </summary>
        [DispId(65561)]
        short Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65561)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65561)]
            [param: In]
            set;
        }

        /// <summary>
        /// Visible and Enabled use negative DispIds, as do Selected and the hidden position
        /// members, and are bound by those exact numbers.
        /// </summary>
        [DispId(-2147397626)]
        bool Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397626)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397626)]
            [param: In]
            set;
        }

        [DispId(-2147397627)]
        bool Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397627)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397627)]
            [param: In]
            set;
        }

        [DispId(65562)]
        bool EnableScript
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65562)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65562)]
            [param: In]
            set;
        }

        /// <summary>
        /// Returns an IDualMultiState, the same interface GetMultiState returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PBSymLib.IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);

        /// <summary>
        /// The enum crosses as its underlying integer value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65564)]
        bool Flip([In] pbFlipType FlipType);

        [DispId(22)]
        bool ScaleLogarithmic
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(22)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(22)]
            [param: In]
            set;
        }

        [DispId(23)]
        bool IsMaximized
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(23)]
            get;
        }

        /// <summary>
        /// Read-only; the returned data point can be passed to GetTraceIndex.
        /// </summary>
        [DispId(24)]
        PBSymLib.IDualDataPoint DataPoint
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(24)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Maps a data point object to a trace index returned as a short, the same width as the
        /// trace numbers RemoveTrace and CurrentTrace use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        short GetTraceIndex([In, MarshalAs(UnmanagedType.Interface)] PBSymLib.IDualDataPoint pDualDataPoint);
    }
}
