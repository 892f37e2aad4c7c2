/*
 * Declares the managed COM view of a dual bar object, so .NET code can call it either through its
 * vtable or late-bound through IDispatch using the DispId on each member. The runtime supplies
 * every body: accessors are marked InternalCall with Runtime code type, and each call is marshaled
 * to the COM object identified by the Guid. Members cover display settings, time range and tag
 * data reads, multi-state handling, and hidden layout values. StartTime and EndTime have no
 * setters, so the range changes only through SetTimeRange.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    // Summary:
    //     Primary interface for the DualBar object (v2.3).
    [ComImport]
    [Guid("1E163A04-4166-11D4-BDFA-00C04F396A09")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
    public interface IDualBar_v2_3 : IDualBar_v2_1
    {
        /// <summary>
        /// Sets or returns the integer value of the background color
        /// </summary>
        [DispId(65537)]
        int BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65537)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65537)]
set; }

        /// <summary>
        /// Sets or returns the integer value of the fill color
        /// </summary>
        [DispId(65538)]
        int FillColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65538)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65538)]
set; }

        /// <summary>
        /// Sets or returns the integer value of the line color
        /// </summary>
        [DispId(65539)]
        int LineColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65539)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65539)]
set; }

        /// <summary>
        /// Returns the line style
        /// </summary>
        [DispId(65540)]
        IDualLineStyle LineStyle { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[return:MarshalAs(UnmanagedType.Interface)]
[DispId(65540)]
get; }

        /// <summary>
        /// Marshaled as an interface pointer typed IDualApplication, unlike Container and Parent,
        /// which come back as IDispatch and so are exposed only as object.
        /// </summary>
        [DispId(65541)]
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[return:MarshalAs(UnmanagedType.Interface)]
[DispId(65541)]
get; }

        /// <summary>
        /// Typed object because the pointer is marshaled as IDispatch; callers need late binding or
        /// a cast to a known interface to use it.
        /// </summary>
        [DispId(65542)]
        object Container { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[return:MarshalAs(UnmanagedType.IDispatch)]
[DispId(65542)]
get; }

        /// <summary>
        /// Returns the ending time of the time range.
        /// </summary>
        [DispId(65543)]
        string EndTime { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[return:MarshalAs(UnmanagedType.BStr)]
[DispId(65543)]
get; }

        /// <summary>
        /// Read-only reference, so font changes go through the returned IDualFont rather than by
        /// assigning a new one.
        /// </summary>
        [DispId(65544)]
        IDualFont Font { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[return:MarshalAs(UnmanagedType.Interface)]
[DispId(65544)]
get; }

        /// <summary>
        /// Writable both here and through SetName; the property setter reports failure only by
        /// throwing COMException, while SetName also returns a bool.
        /// </summary>
        [DispId(65545)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[return:MarshalAs(UnmanagedType.BStr)]
[DispId(65545)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65545)]
set; }

        /// <summary>
        /// Read-only IDispatch reference, marshaled the same way as Container.
        /// </summary>
        [DispId(65546)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[return:MarshalAs(UnmanagedType.IDispatch)]
[DispId(65546)]
get; }

        /// <summary>
        /// Read-only 32-bit count with no setter, so it can only change on the COM object's side.
        /// </summary>
        [DispId(65547)]
        int PtCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65547)]
get; }

        /// <summary>
        /// Returns the beginning time of the time range.
        /// </summary>
        [DispId(65548)]
        string StartTime { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[return:MarshalAs(UnmanagedType.BStr)]
[DispId(65548)]
get; }

        /// <summary>
        /// Returns value of the DualBar object type.
        /// </summary>
        [DispId(65549)]
        int Type { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65549)]
get; }

        /// <summary>
        /// Read-only flag that sits alongside GetMultiState, SetMultiState, CreateMultiState and
        /// MakeStatic.
        /// </summary>
        [DispId(65550)]
        bool IsMultiState { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65550)]
get; }

        /// <summary>
        /// The capability ID is passed by value; which IDs are valid is decided by the COM object,
        /// not by this declaration.
        /// </summary>
        [DispId(65551)]
        bool GetCapability([In] int lCapabilityID);

        /// <summary>
        /// Returns the tag at the given number as a BSTR, converted to a .NET string.
        /// </summary>
        [DispId(65552)]
        [return:MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);

        /// <summary>
        /// Hidden from type-library browsers; unlike GetValue, both VARIANT arguments are passed in
        /// by value, so any date or status the object produces cannot come back through them.
        /// </summary>
        [DispId(65553)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return:MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);

        /// <summary>
        /// Without PreserveSig, a failing HRESULT surfaces as a COMException, so the bool is the
        /// method's retval, marshaled by default as VARIANT_BOOL.
        /// </summary>
        [DispId(65554)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);

        /// <summary>
        /// Sets the beginning and ending time of the data to be requested.
        /// </summary>
        [DispId(65555)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// The four hidden position and size values are 16-bit shorts holding -32768 to 32767;
        /// assigning an int needs an explicit cast, which wraps unchecked or throws under checked
        /// arithmetic.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[TypeLibFunc(TypeLibFuncFlags.FHidden)]
[DispId(-2147397625)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[TypeLibFunc(TypeLibFuncFlags.FHidden)]
[DispId(-2147397625)]
set; }

        /// <summary>
        /// Hidden only from type-library browsing; it stays callable through the vtable or by its
        /// DispId.
        /// </summary>
        [DispId(-2147397624)]
        short _xLeft { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(-2147397624)]
[TypeLibFunc(TypeLibFuncFlags.FHidden)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(-2147397624)]
[TypeLibFunc(TypeLibFuncFlags.FHidden)]
set; }

        [DispId(-2147397623)]
        short _xHeight { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[TypeLibFunc(TypeLibFuncFlags.FHidden)]
[DispId(-2147397623)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(-2147397623)]
[TypeLibFunc(TypeLibFuncFlags.FHidden)]
set; }

        /// <summary>
        /// Its DispId is not consecutive with _xHeight; each DispId must match the object's type
        /// library exactly, or late-bound calls reach the wrong member or fail.
        /// </summary>
        [DispId(-2147397616)]
        short _xWidth { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[TypeLibFunc(TypeLibFuncFlags.FHidden)]
[DispId(-2147397616)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(-2147397616)]
[TypeLibFunc(TypeLibFuncFlags.FHidden)]
set; }

        [DispId(-2147397628)]
        bool Selected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(-2147397628)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(-2147397628)]
set; }

        /// <summary>
        /// Lower, Start and Upper are VARIANTs, so any variant-compatible value can be assigned;
        /// the COM object decides which types it accepts, and a failing HRESULT throws
        /// COMException.
        /// </summary>
        [DispId(1)]
        object Lower { [return:MarshalAs(UnmanagedType.Struct)]
[DispId(1)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
get; [DispId(1)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
set; }

        /// <summary>
        /// Plain 32-bit value, separate from Rotation, which is a short, and from Flip.
        /// </summary>
        [DispId(2)]
        int Orientation { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(2)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(2)]
set; }

        [DispId(3)]
        object Start { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[return:MarshalAs(UnmanagedType.Struct)]
[DispId(3)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(3)]
set; }

        [DispId(4)]
        object Upper { [return:MarshalAs(UnmanagedType.Struct)]
[DispId(4)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
get; [DispId(4)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
set; }

        /// <summary>
        /// Uses DispId 5, in the low range shared with Lower through DataPoint rather than the
        /// 65537-based range used by most members.
        /// </summary>
        [DispId(5)]
        bool SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpcstrTagName);

        /// <summary>
        /// Returns reference to the IDualMultiState object.
        /// </summary>
        [DispId(65556)]
        [return:MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();

        /// <summary>
        /// Takes and returns IDispatch pointers typed as object, so passing an object that cannot
        /// be marshaled as IDispatch fails before the call reaches the COM object.
        /// </summary>
        [DispId(65557)]
        [return:MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([MarshalAs(UnmanagedType.IDispatch), In] object idisp);

        /// <summary>
        /// Changes dynamic bar into static bar.
        /// </summary>
        [DispId(65558)]
        bool MakeStatic();

        /// <summary>
        /// Takes no arguments and reports its outcome only as a bool or a thrown COMException.
        /// </summary>
        [DispId(65559)]
        bool DefineMSProperties();

        /// <summary>
        /// Returns the value as a VARIANT and fills vrDate and vrStatus as out VARIANTs; a failing
        /// HRESULT throws, so the out values are only usable after a normal return.
        /// </summary>
        [DispId(65560)]
        [return:MarshalAs(UnmanagedType.Struct)]
        object GetValue([Out, MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Sets or returns the rotation of the DualBar
        /// </summary>
        [DispId(65561)]
        short Rotation { [DispId(65561)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
get; [DispId(65561)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
set; }

        [DispId(-2147397626)]
        bool Visible { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(-2147397626)]
get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(-2147397626)]
set; }

        [DispId(-2147397627)]
        bool Enabled { [DispId(-2147397627)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
get; [DispId(-2147397627)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
set; }

        [DispId(65562)]
        bool EnableScript { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
[DispId(65562)]
get; [DispId(65562)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
set; }

        /// <summary>
        /// Takes the tag name as a BSTR and returns an IDualMultiState, the same type GetMultiState
        /// returns.
        /// </summary>
        [DispId(65563)]
        [return:MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([MarshalAs(UnmanagedType.BStr), In] string TagName);

        /// <summary>
        /// pbFlipType is marshaled as its underlying integer; this declaration does not block
        /// values outside the enum.
        /// </summary>
        [DispId(65564)]
        bool Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Read-only, DispId 6, the last of the low-range members; returns an interface pointer
        /// typed IDualDataPoint.
        /// </summary>
        [DispId(6)]
        IDualDataPoint DataPoint { [return:MarshalAs(UnmanagedType.Interface)]
[DispId(6)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
get; }
    }
}
