/*
 * Declares the COM interop view of a symbol object in four successive versions. Each version
 * derives from the one before, repeats every inherited member in the same order with the same
 * DispId, then appends its new members. The runtime uses that declaration order to pick the vtable
 * slot for each early-bound call, so a derived interface must restate its base members first.
 * Callers cast a COM object to the version they need, and the runtime asks the object for that
 * version's Guid; the cast throws InvalidCastException if the object does not answer to that Guid.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The dual flags expose these members both through vtable slots and through IDispatch by
    /// DispId, so reordering members or changing a DispId breaks one of the two call paths.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden), Guid("3B810F7F-F689-11CF-9E3D-00AA003DE8D7")]
    public interface IDualSymbol_v2_0
    {
        /// <summary>
        /// ComImport with InternalCall leaves the body to the runtime, which forwards the call to
        /// the COM object.
        /// </summary>
        [DispId(0x1000f), MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden in the type library; it passes date and status as input VARIANTs. Later versions
        /// add GetValue, which returns both through out parameters instead.
        /// </summary>
        [DispId(0x10011), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(0x10013), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
    }

    /// <summary>
    /// Repeats the five version 2.0 members first so their vtable slots line up with the base
    /// interface, then adds multistate, static and value members.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden), Guid("C1E05360-0E13-11D3-B091-00104B2D6CEE")]
    public interface IDualSymbol_v2_1 : PBSymLib.IDualSymbol_v2_0
    {
        [DispId(0x1000f), MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        [DispId(0x10011), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10012)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// Both the argument and the result are passed as IDispatch pointers, so the argument must
        /// be a COM object that exposes IDispatch.
        /// </summary>
        [DispId(0x10015), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [DispId(0x10016), MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();
        [DispId(0x10017), MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        /// <summary>
        /// The returned object and both out parameters carry VARIANT contents, so a caller unwraps
        /// them by checking their runtime type. Its DispId is 0x10018, separate from the hidden
        /// 0x10011 variant.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct), Out] out object vrDate, [MarshalAs(UnmanagedType.Struct), Out] out object vrStatus);
    }

    /// <summary>
    /// Keeps the version 2.1 members in their order and adds CreateMultiState and Flip after them.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden), Guid("1E163A02-4166-11D4-BDFA-00C04F396A09")]
    public interface IDualSymbol_v2_3 : PBSymLib.IDualSymbol_v2_1
    {
        [DispId(0x1000f), MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x10011), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [DispId(0x10014), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([MarshalAs(UnmanagedType.IDispatch), In] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        bool DefineMSProperties();
        [DispId(0x10018), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct), Out] out object vrDate, [MarshalAs(UnmanagedType.Struct), Out] out object vrStatus);
        /// <summary>
        /// Takes a tag name as a BSTR and returns a multistate interface pointer, or null if the
        /// COM object returns none.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001b)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([MarshalAs(UnmanagedType.BStr), In] string TagName);
        /// <summary>
        /// The pbFlipType argument crosses the COM boundary as its underlying integer value.
        /// </summary>
        [DispId(0x1001c), MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In] pbFlipType FlipType);
    }

    /// <summary>
    /// Restates the full version 2.3 member list unchanged and adds GetConnectors and GetPIValue at
    /// the end, so code written against earlier versions still finds its slots.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden), Guid("98396023-9B96-4A77-9AA8-D9CC6CAFA1C7")]
    public interface IDualSymbol_v3_015 : PBSymLib.IDualSymbol_v2_3
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [DispId(0x10010), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x10011), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10012)]
        bool SetName([MarshalAs(UnmanagedType.BStr), In] string lpszName);
        [DispId(0x10013), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([MarshalAs(UnmanagedType.BStr), In] string lpszStartTime, [MarshalAs(UnmanagedType.BStr), In] string lpszEndTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([MarshalAs(UnmanagedType.IDispatch), In] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        bool MakeStatic();
        [DispId(0x10017), MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct), Out] out object vrDate, [MarshalAs(UnmanagedType.Struct), Out] out object vrStatus);
        [DispId(0x1001b), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([MarshalAs(UnmanagedType.BStr), In] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001c)]
        bool Flip([In] pbFlipType FlipType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10023)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// Returns a raw IUnknown wrapped as object, so the caller has to cast it to a specific COM
        /// interface before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10028)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
