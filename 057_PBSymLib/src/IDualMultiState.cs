/*
 * Declares a dual COM interface so that managed code can call an unmanaged multi-state object. It
 * extends IDualMultiState_v3_2. Calls bind early through the vtable or late through IDispatch
 * using the DispId on each member. Members read back the linked Application, Parent and DataPoint,
 * set or read the state count and states, and assign a point tag. They also set a time range as
 * strings or as doubles and read values from the unmanaged side.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// The Guid is the interface ID used to query the COM object, so changing it makes casts to
    /// this interface fail. For a ComImport interface, declaration order also fixes the vtable slot
    /// order, so members must not be reordered or inserted.
    /// </summary>
    [ComImport]
    [Guid("2A12FB94-01BC-4A1E-BEDF-BB8DF96804E0")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
    public interface IDualMultiState : IDualMultiState_v3_2
    {
        /// <summary>
        /// The interface-typed result comes back as a runtime-callable wrapper around the returned
        /// COM pointer.
        /// </summary>
        [DispId(1)]
        IDualApplication Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        IDualSymbol Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The getter and setter share DispId 3, matching a COM property get and put pair.
        /// </summary>
        [DispId(3)]
        int StateCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [param: In]
            set;
        }

        [DispId(4)]
        bool BlinkBadData
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [param: In]
            set;
        }

        [DispId(5)]
        int ColorBadData
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [param: In]
            set;
        }

        /// <summary>
        /// CurrentState has only a getter, so callers cannot assign it through this interface.
        /// </summary>
        [DispId(7)]
        int CurrentState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            get;
        }

        /// <summary>
        /// The managed side passes iState unchanged, with no range check against StateCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualState GetState([In] int iState);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPtTagName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        bool SetPtTagName([In][MarshalAs(UnmanagedType.BStr)] string lpszTagName);

        /// <summary>
        /// Both bounds are passed as VARIANTs, so any Automation-compatible value can be supplied.
        /// The bool return uses the interop default for COM interfaces, VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        bool DefineState([In] int nState, [In][MarshalAs(UnmanagedType.Struct)] object vLower, [In][MarshalAs(UnmanagedType.Struct)] object vUpper);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPtServerName();

        [DispId(13)]
        IDualDataPoint DataPoint
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(13)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        bool SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// The result is a raw IUnknown surfaced as object, and callers must cast it to a specific
        /// interface themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();

        /// <summary>
        /// One call returns the value plus two out VARIANTs for the date and status.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([Out][MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out][MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// This does the same job as SetPtTagName but also takes a pbTagInfoType.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        bool SetPtTagNameWithTagInfoType([In][MarshalAs(UnmanagedType.BStr)] string lpszTagName, [In] pbTagInfoType eType);

        [DispId(18)]
        string EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(18)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(19)]
        string StartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(19)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// This getter and UTCEndTime expose as doubles the range that SetUTCTimeRange sets.
        /// </summary>
        [DispId(20)]
        double UTCStartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(20)]
            get;
        }

        [DispId(21)]
        double UTCEndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(21)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        bool SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);

        [DispId(23)]
        pbTagInfoType TagInfoType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(23)]
            get;
        }

        /// <summary>
        /// This returns a separate name from GetPtTagName, and ResolvedTagInfoType is its type
        /// counterpart.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetResolvedTagName();

        [DispId(25)]
        pbTagInfoType ResolvedTagInfoType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(25)]
            get;
        }
    }
}
