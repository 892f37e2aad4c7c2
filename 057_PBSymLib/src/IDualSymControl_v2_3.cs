/*
 * Declares a dual COM interface for a symbol control that inherits IDualSymbol_v2_3. Its
 * properties cover colors, line style, font, name, time range, position and size, selection,
 * visibility and rotation, and its methods cover tag names, values and multistate handling. Each
 * member is an InternalCall stub that the runtime forwards to the wrapped COM object, either
 * through the vtable slot set by declaration order or by DispId for late-bound callers. Each
 * getter and setter takes its own slot in the order written, and read-only properties declare only
 * a getter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// A cast uses this Guid to query the COM object, so it must match the interface the object
    /// exposes, and the member order must match that interface's vtable.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("1E163A0F-4166-11D4-BDFA-00C04F396A09")]
    public interface IDualSymControl_v2_3 : IDualSymbol_v2_3
    {
        /// <summary>
        /// Colors pass as plain int values, and this code puts no limit on their range.
        /// </summary>
        [DispId(65537)]
        int BackgroundColor
        {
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
        /// Has a getter only, so callers receive the IDualLineStyle object and cannot assign a
        /// different one through this property.
        /// </summary>
        [DispId(65540)]
        IDualLineStyle LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65540)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65541)]
        IDualApplication Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65541)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Container, like Parent, comes back as an IDispatch object whose concrete type is not
        /// fixed here, so callers must use late binding or a cast.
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
        /// EndTime and StartTime are read-only strings here. SetTimeRange is the member that takes
        /// new values, as a start string and an end string.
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
        IDualFont Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65544)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Name has a setter that returns nothing, alongside the separate SetName method, which
        /// returns a bool.
        /// </summary>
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

        /// <summary>
        /// Exposed as a bare int with no enum, so callers compare raw numbers.
        /// </summary>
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

        /// <summary>
        /// The capability ID is a bare int, so any value can be passed, and the answer is the bool
        /// the COM side returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        bool GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);

        /// <summary>
        /// Marked hidden in the type library. Date and status go in by value, so unlike GetValue
        /// nothing comes back through them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(65553)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        bool SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        bool SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// _xTop, _xLeft, _xHeight and _xWidth are hidden short properties whose negative DispIds
        /// lie outside the 65537 to 65564 range of most other members. As shorts they only hold
        /// -32768 to 32767, so larger positions or sizes cannot be passed.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397625)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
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
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397624)]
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
            [DispId(-2147397616)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397616)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        /// <summary>
        /// Selected, Visible and Enabled also use negative DispIds, and late-bound callers must use
        /// those exact values.
        /// </summary>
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

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();

        /// <summary>
        /// Both the argument and the result are IDispatch rather than IDualMultiState, so the
        /// compiler cannot check that the object passed in is a multistate.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65557)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65558)]
        bool MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65559)]
        bool DefineMSProperties();

        /// <summary>
        /// Both out parameters and the return value are marshaled as VARIANTs and filled by the COM
        /// side, so one call yields three objects to unpack.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Rotation is a short, so any value must fit in -32768 to 32767.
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
        /// The tag name goes in as a BSTR, and the result comes back typed as IDualMultiState,
        /// unlike SetMultiState, which returns IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);

        /// <summary>
        /// The pbFlipType enum is marshaled as its underlying integer value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65564)]
        bool Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Object uses DispId 1, apart from the 65537-based range, has only a getter, and returns
        /// the COM object as IDispatch.
        /// </summary>
        [DispId(1)]
        object Object
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }
}
