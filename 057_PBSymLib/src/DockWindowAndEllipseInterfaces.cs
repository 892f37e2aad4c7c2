/*
 * Declares COM interop interfaces for dock windows, the collection that holds them, and ellipse
 * objects exposed by an external COM server. None of the members has a managed body. ComImport
 * together with InternalCall/Runtime means each call goes through a runtime-callable wrapper to
 * the COM object, either by vtable slot or, for late-bound callers, by DispId. IDualDockWindows
 * hands out IDualDockWindow objects through Item and Add, and its enumerator yields the same
 * windows for foreach. These declarations describe vtable layouts, so member order, DispIds, GUIDs
 * and MarshalAs settings must match the server's type library exactly.
 */
namespace PBSymLib
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Extends the older dock window interface only by adding Pinned. COM interop does not place
    /// inherited interface members in the derived vtable, so every base member is declared again
    /// here, in the same order and with the same DispIds, before the new member. Dropping or
    /// reordering any of them would shift Pinned into the wrong slot. No InterfaceType is given, so
    /// the default, dual, applies.
    /// </summary>
    [ComImport, Guid("7C6D3784-8D8B-45D0-BC4C-97B6F3A27185"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualDockWindow : IDualDockWindow_v3_015
    {
        /// <summary>
        /// ActiveView is split into explicit get_/set_ methods marked SpecialName rather than a
        /// property. The getter returns a typed IDualView while the setter takes any object
        /// marshaled as IDispatch, so the two cannot form one property. Both share DispId 0x10001,
        /// as a property's accessors do.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(0x10001)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IDualView get_ActiveView();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10001), SpecialName]
        new void set_ActiveView([In, MarshalAs(UnmanagedType.IDispatch)] object retval);
        /// <summary>
        /// These members are redeclared without the new modifier but still hide the base
        /// interface's members of the same name. A caller holding IDualDockWindow binds to these,
        /// which fill this interface's own vtable slots.
        /// </summary>
        [DispId(0x10002)]
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10002)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10003)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10003)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10003)] [param: In] set; }
        [DispId(0x10004)]
        int Height { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10004)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10004)] [param: In] set; }
        [DispId(0x10005)]
        int Index { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10005)] get; }
        [DispId(0x10006)]
        int Left { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10006)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10006)] [param: In] set; }
        [DispId(0x10007)]
        IDualNamedValues NamedValues { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10007)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Parent is typed only as an object passed as IDispatch, so callers must cast it or use
        /// late binding to reach its members.
        /// </summary>
        [DispId(0x10008)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10008)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x10009)]
        pbDockPosition Position { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10009)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10009)] [param: In] set; }
        [DispId(0x1000a)]
        string Title { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000a)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000a)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x1000b)]
        int Top { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000b)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000b)] [param: In] set; }
        /// <summary>
        /// Type is read-only here; it is the value passed as the first argument to
        /// IDualDockWindows.Add.
        /// </summary>
        [DispId(0x1000c)]
        pbDockWindowType Type { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000c)] get; }
        [DispId(0x1000d)]
        IDualViews Views { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000d)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x1000e)]
        bool Visible { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000e)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000e)] [param: In] set; }
        [DispId(0x1000f)]
        int Width { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000f)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000f)] [param: In] set; }
        /// <summary>
        /// Pinned takes DispId 0x10010, the first one after the redeclared members, and occupies
        /// the last vtable slot of this interface.
        /// </summary>
        [DispId(0x10010)]
        bool Pinned { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10010)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10010)] [param: In] set; }
    }

    /// <summary>
    /// Base dock window interface, declared explicitly as dual so it supports both early binding
    /// through its vtable and IDispatch calls by DispId. None of its members uses PreserveSig, so a
    /// failing HRESULT from the server is thrown as a COMException, and the retval becomes the
    /// managed return value.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual), ComImport, Guid("1641C362-D22D-4CC9-8077-2081909CCF8B"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualDockWindow_v3_015
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10001), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualView get_ActiveView();
        /// <summary>
        /// The parameter named retval is the value being assigned. It is marshaled as IDispatch, so
        /// any COM-visible object can be passed, not only an IDualView.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10001), SpecialName]
        void set_ActiveView([In, MarshalAs(UnmanagedType.IDispatch)] object retval);
        [DispId(0x10002)]
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10002)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10003)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10003)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10003)] [param: In] set; }
        [DispId(0x10004)]
        int Height { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10004)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10004)] [param: In] set; }
        [DispId(0x10005)]
        int Index { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10005)] get; }
        [DispId(0x10006)]
        int Left { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10006)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10006)] [param: In] set; }
        [DispId(0x10007)]
        IDualNamedValues NamedValues { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10007)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10008)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10008)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x10009)]
        pbDockPosition Position { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10009)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10009)] [param: In] set; }
        /// <summary>
        /// Title crosses as a BSTR in both directions; the marshaler converts to and from ordinary
        /// managed strings.
        /// </summary>
        [DispId(0x1000a)]
        string Title { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000a)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000a)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x1000b)]
        int Top { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000b)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000b)] [param: In] set; }
        [DispId(0x1000c)]
        pbDockWindowType Type { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000c)] get; }
        [DispId(0x1000d)]
        IDualViews Views { [DispId(0x1000d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x1000e)]
        bool Visible { [DispId(0x1000e), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [DispId(0x1000e), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
        [DispId(0x1000f)]
        int Width { [DispId(0x1000f), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000f)] [param: In] set; }
    }

    /// <summary>
    /// Collection of dock windows. DefaultMember("Item"), together with Item's DispId 0
    /// (DISPID_VALUE), makes Item the default member, so late-bound callers and languages with
    /// default properties can index the collection directly.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("326A107E-B94E-43C8-AA5F-49F65B54AFB3"), DefaultMember("Item"), ComImport]
    public interface IDualDockWindows : IEnumerable
    {
        [DispId(0x10001)]
        IDualApplication Application { [DispId(0x10001), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10002)]
        int Count { [DispId(0x10002), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x10003)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10003)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Selector is an object marshaled as a VARIANT (UnmanagedType.Struct), so an int, a string
        /// or another value converts to a VARIANT. Which kinds the server accepts is not stated by
        /// this declaration.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualDockWindow Item([In, MarshalAs(UnmanagedType.Struct)] object Selector);
        /// <summary>
        /// Only Type is required. Title, Position and Visible are optional VARIANT-typed objects
        /// rather than string, pbDockPosition and bool. A C# caller may omit them; the runtime then
        /// passes Type.Missing, which reaches the server as a missing-parameter VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualDockWindow Add([In] pbDockWindowType Type, [In, MarshalAs(UnmanagedType.Struct), Optional] object Title, [In, MarshalAs(UnmanagedType.Struct), Optional] object Position, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Visible);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Clear();
        /// <summary>
        /// Remove takes the same kind of VARIANT selector as Item.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        void Remove([In, MarshalAs(UnmanagedType.Struct)] object Selector);
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. The server's IEnumVARIANT is wrapped by
        /// EnumeratorToEnumVariantMarshaler as an IEnumerator, so foreach yields each window as an
        /// object that must be cast to IDualDockWindow. The new modifier makes foreach over an
        /// IDualDockWindows variable bind to this marshaled version.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Ellipse shape interface. Its DispIds are not contiguous: 0x10019, 0x1001a and 0x1001d to
    /// 0x10022 are skipped. Each ID therefore has to be kept exactly as listed rather than
    /// renumbered in sequence.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("394963D5-9BBF-4221-A9F2-36AC979DFDEE"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IDualEllipse : IDualEllipse_v3_7
    {
        /// <summary>
        /// The bool results here and in the other methods are marshaled as VARIANT_BOOL, the COM
        /// default for bool. The meaning of a capability number is defined by the server, not here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden from type-library browsers by TypeLibFuncFlags.FHidden. Unlike GetValue, it takes
        /// the date and status VARIANTs as inputs and returns only the value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10011), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// The start and end times cross as BSTR strings. This declaration enforces no format, so
        /// parsing them is left to the server.
        /// </summary>
        [DispId(0x10013), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [MarshalAs(UnmanagedType.BStr), In] string lpszEndTime);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10014)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// Takes and returns plain IDispatch objects rather than IDualMultiState, so passing an
        /// object of the wrong kind is not caught at compile time. GetMultiState and
        /// CreateMultiState return the typed interface instead.
        /// </summary>
        [DispId(0x10015), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10016)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10017)]
        bool DefineMSProperties();
        /// <summary>
        /// Returns the value as a VARIANT result and fills vrDate and vrStatus through out
        /// VARIANTs. Because they are out parameters, whatever the caller's variables held
        /// beforehand is not sent to the server.
        /// </summary>
        [DispId(0x10018), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// Takes a tag name as a BSTR and returns the typed IDualMultiState, unlike SetMultiState's
        /// IDispatch result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1001b)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1001c)]
        bool Flip([In] pbFlipType FlipType);
        [DispId(0x10023), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// Marshaled as IUnknown rather than IDispatch or a typed interface, so callers must cast
        /// the returned object to the interface they need. The runtime-callable wrapper queries for
        /// that interface when the cast is made.
        /// </summary>
        [DispId(0x10028), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
