/*
 * Declares managed views of COM interfaces so .NET code can call into the type library's objects
 * and receive their callbacks, without running any logic itself. The IUnknown interfaces are bound
 * by vtable slot, the IDispatch event interfaces by DispId, and StateSets, which has no
 * InterfaceType, defaults to dual, so both rules apply to it. Each event interface method has a
 * delegate of the same signature further down. The enums cross the boundary as plain integers.
 * Every declaration must match the native type library exactly, because the runtime builds calls
 * from these signatures alone.
 */
namespace PISDK {
    using System.Runtime.InteropServices;


    /// <summary>
    /// Bound through the vtable, so members must stay in this exact order; moving, inserting or
    /// removing one shifts every later slot and sends calls to the wrong native method.
    /// </summary>
    [ComImport()]
    [TypeLibType(512)]
    [Guid("CBBE8EA4-CB71-11D1-80D8-00A0240B7FDC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _Chunk {
        /// <summary>
        /// PreserveSig hands back the raw native return value instead of treating it as an HRESULT,
        /// so this call and the other PreserveSig members never throw on failure and their results
        /// must be checked by the caller.
        /// </summary>
        [PreserveSig]
        int Count();

        [PreserveSig]
        int Index([In] [MarshalAs(UnmanagedType.BStr)] string key);

        [PreserveSig]
        [return: MarshalAs(UnmanagedType.BStr)]
        string key([In] int Index1);

        /// <summary>
        /// The element comes back as a bare IUnknown, so callers must cast it to the interface they
        /// expect.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object Item([In] int Index1);

        /// <summary>
        /// This member has no PreserveSig, so a failing HRESULT from it or from the other plain
        /// void members is raised as a .NET exception.
        /// </summary>
        void Add([In] [MarshalAs(UnmanagedType.IUnknown)] object pUnk, [In] [MarshalAs(UnmanagedType.BStr)] string key);

        /// <summary>
        /// C# callers may omit force, which then defaults to false.
        /// </summary>
        void Remove([In] int Index1, [In] [Optional] [DefaultParameterValue(false)] bool force);

        void Purge();

        /// <summary>
        /// Together with SetNext, this lets a chunk reach another chunk; the pointer is marshaled
        /// as this same interface type.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        _Chunk NextChunk();

        void SetNext([In] [MarshalAs(UnmanagedType.Interface)] _Chunk pNext);

        /// <summary>
        /// If Index1 is omitted it is passed as -1.
        /// </summary>
        [PreserveSig]
        int TestKey([In] [MarshalAs(UnmanagedType.BStr)] string key, [In] [Optional] [DefaultParameterValue(-1)] int Index1);

        /// <summary>
        /// With PreserveSig, the bool return uses default bool marshaling, a four-byte Win32 BOOL.
        /// </summary>
        [PreserveSig]
        bool CanRemove([In] int Index1);

        /// <summary>
        /// Unlike NextChunk, the new chunk comes back through an out parameter, so a failure here
        /// throws rather than returning a value to inspect.
        /// </summary>
        void Clone([MarshalAs(UnmanagedType.Interface)] out _Chunk pClone);

        void MergeWithNext([MarshalAs(UnmanagedType.Interface)] out _Chunk pMerged);
    }

    /// <summary>
    /// The COM object calls this dispatch interface by DispId, so the DispId values must match the
    /// type library; member order does not matter here.
    /// </summary>
    [ComImport()]
    [Guid("E4C7C20D-B27B-4EA9-94F4-7CCC7AEE9082")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DServerAvailabilityEvents {
        [DispId(1)]
        void OnAvailabilityChange([In] [MarshalAs(UnmanagedType.Interface)] Server pServer);
    }

    [ComImport()]
    [Guid("FF7C6748-0895-44A0-98B3-9B4C912B1104")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DServerDisconnectEvents {
        [DispId(1)]
        void OnDisconnect([In] [MarshalAs(UnmanagedType.Interface)] Server pServer);
    }

    /// <summary>
    /// Unlike _DServersEvents, these callbacks carry no Server argument, so the handler must
    /// already know which server it listens to.
    /// </summary>
    [ComImport()]
    [Guid("B207A964-F3A0-11D2-BD71-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DServerEvents {
        [DispId(1)]
        void OnOpen([In] [MarshalAs(UnmanagedType.BStr)] string NewUser);

        [DispId(2)]
        void OnClose([In] [MarshalAs(UnmanagedType.BStr)] string OldUser);

        /// <summary>
        /// Both property sets are passed so a handler can compare them.
        /// </summary>
        [DispId(3)]
        void OnEdit([In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues OldProperties, [In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues NewProperties);
    }

    /// <summary>
    /// Each callback passes the affected Server; OnNewDefault receives the previous default, not
    /// the new one.
    /// </summary>
    [ComImport()]
    [Guid("AA6E6BB1-F3A0-11D2-BD71-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DServersEvents {
        [DispId(1)]
        void OnAdd([In] [MarshalAs(UnmanagedType.Interface)] Server Server);

        [DispId(2)]
        void OnRemove([In] [MarshalAs(UnmanagedType.Interface)] Server Server);

        [DispId(3)]
        void OnNewDefault([In] [MarshalAs(UnmanagedType.Interface)] Server OldDefault);

        [DispId(4)]
        void OnOpen([In] [MarshalAs(UnmanagedType.Interface)] Server Server, [In] [MarshalAs(UnmanagedType.BStr)] string NewUser);

        [DispId(5)]
        void OnClose([In] [MarshalAs(UnmanagedType.Interface)] Server Server, [In] [MarshalAs(UnmanagedType.BStr)] string OldUser);

        [DispId(6)]
        void OnEdit([In] [MarshalAs(UnmanagedType.Interface)] Server Server, [In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues OldProperties, [In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues NewProperties);
    }

    [ComImport()]
    [Guid("9E679FD2-DE8C-11D3-853F-00C04F45D1DA")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DEventPipeEvents {
        /// <summary>
        /// vtEvent arrives as a VARIANT unpacked into object, so its runtime type depends on what
        /// the source sends.
        /// </summary>
        [DispId(1)]
        void OnOverflow([In] [MarshalAs(UnmanagedType.Struct)] object vtEvent, [In] OverflowCauseConstants Cause);

        /// <summary>
        /// No arguments are passed with this callback.
        /// </summary>
        [DispId(2)]
        void OnNewValue();
    }

    /// <summary>
    /// Values cross the boundary as integers and must keep these numbers to match the native
    /// constants.
    /// </summary>
    public enum TestConnectionConstants {
        tstconNameResolution = 0,
        tstconNodeExistence = 1,
        tstconServerExistence = 2,
    }

    public enum TimeStatusConstants {
        tmstatUninitialized = 0,
        tmstatValid = 1,
        tmstatInValid = 2,
    }

    /// <summary>
    /// Dual interface: DispIds serve late-bound callers and the declaration order fixes the vtable,
    /// so both must stay as they are.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("E56BEEA5-60FB-11D1-BD64-0060B0290178")]
    public interface StateSets : System.Collections.IEnumerable {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }

        [DispId(2)]
        Server Parent {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Indexer whose key is marshaled as a VARIANT, so any object the native side accepts can
        /// be passed.
        /// </summary>
        [DispId(0)]
        StateSet this[[In] [MarshalAs(UnmanagedType.Struct)] object key] {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The new modifier hides IEnumerable.GetEnumerator, so foreach uses this version, which
        /// EnumeratorToEnumVariantMarshaler wraps around the native enumerator.
        /// </summary>
        [TypeLibFunc(1)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// saStates is passed by reference, so the native side may replace the array the caller
        /// holds.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        StateSet Add([In] [MarshalAs(UnmanagedType.BStr)] string setName, [In] ref System.Array saStates);

        [DispId(4)]
        void Remove([In] [MarshalAs(UnmanagedType.BStr)] string Name);

        [DispId(5)]
        void RenameStateSet([In] [MarshalAs(UnmanagedType.BStr)] string oldName, [In] [MarshalAs(UnmanagedType.BStr)] string newName);

        /// <summary>
        /// cntns selects how nvStates is matched.
        /// </summary>
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.NamedValues Find([In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nvStates, [In] ContainsConstants cntns);

        /// <summary>
        /// Exposes the object that raises this collection's events.
        /// </summary>
        [DispId(7)]
        StateSetsEvents Events {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// Bound by vtable like _Chunk, so the three members must keep this order.
    /// </summary>
    [ComImport()]
    [TypeLibType(272)]
    [Guid("CBBE8EA2-CB71-11D1-80D8-00A0240B7FDC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _ChunkyList {
        /// <summary>
        /// The custom marshaler turns the native enumerator into a managed IEnumerator.
        /// </summary>
        [TypeLibFunc(1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();

        void Add([In] [MarshalAs(UnmanagedType.IUnknown)] object Item, [In] [MarshalAs(UnmanagedType.BStr)] string key);

        /// <summary>
        /// Remove returns the removed item as a bare IUnknown.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object Remove([MarshalAs(UnmanagedType.BStr)] string key);
    }

    /// <summary>
    /// Bound by vtable; out parameters carry the results because no member uses PreserveSig, so a
    /// failing HRESULT throws.
    /// </summary>
    [ComImport()]
    [TypeLibType(384)]
    [Guid("3970D901-A346-11D1-BED8-0060B0290178")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _IGenericPIPoint {
        void FetchAttributes([MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvAttributes, [MarshalAs(UnmanagedType.BStr)] out string className);

        /// <summary>
        /// Takes a name and returns the class name, point type and numeric ID in one call.
        /// </summary>
        void Init([In] [MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, out int ptID);

        /// <summary>
        /// vtNew is marshaled as a VARIANT, so the value's type must suit the attribute.
        /// </summary>
        void ChangeAttribute([In] [MarshalAs(UnmanagedType.Interface)] PointAttribute attrib, [In] [MarshalAs(UnmanagedType.Struct)] object vtNew);

        /// <summary>
        /// Errors come back as a separate NamedValues through nvErrors, not as an exception.
        /// </summary>
        void ModifyAttributes([In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues attributeList, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvErrors);

        void FetchSelectedAttributes([In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nvSelected, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvAttributes);

        void FetchPointType(out PointTypeConstants ptType);

        /// <summary>
        /// Only lID is required; lReserved defaults to 0 and bReserved to its declared default.
        /// </summary>
        void LocalInit([In] int lID, [In] [Optional] [DefaultParameterValue(0)] int lReserved, [In] [Optional] [DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] string bReserved);
    }

    /// <summary>
    /// ComVisible(false) keeps these delegates out of the COM view; each mirrors one event method's
    /// parameters and marshaling.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DServerEvents_OnOpenEventHandler([In] [MarshalAs(UnmanagedType.BStr)] string NewUser);

    [ComVisible(false)]
    public delegate void _DServerEvents_OnCloseEventHandler([In] [MarshalAs(UnmanagedType.BStr)] string OldUser);

    [ComVisible(false)]
    public delegate void _DServerEvents_OnEditEventHandler([In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues OldProperties, [In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues NewProperties);

    [ComVisible(false)]
    public delegate void _DServersEvents_OnAddEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Server Server);

    [ComVisible(false)]
    public delegate void _DServersEvents_OnRemoveEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Server Server);

    [ComVisible(false)]
    public delegate void _DServersEvents_OnNewDefaultEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Server OldDefault);

    [ComVisible(false)]
    public delegate void _DServersEvents_OnOpenEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Server Server, [In] [MarshalAs(UnmanagedType.BStr)] string NewUser);

    [ComVisible(false)]
    public delegate void _DServersEvents_OnCloseEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Server Server, [In] [MarshalAs(UnmanagedType.BStr)] string OldUser);

    [ComVisible(false)]
    public delegate void _DServersEvents_OnEditEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Server Server, [In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues OldProperties, [In] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues NewProperties);

    /// <summary>
    /// Matches OnOverflow, so vtEvent reaches the handler as an object.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DEventPipeEvents_OnOverflowEventHandler([In] [MarshalAs(UnmanagedType.Struct)] object vtEvent, [In] OverflowCauseConstants Cause);

    [ComVisible(false)]
    public delegate void _DEventPipeEvents_OnNewValueEventHandler();

    /// <summary>
    /// Handler shapes for the single-method disconnect and availability interfaces; each receives
    /// the Server concerned.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DServerDisconnectEvents_OnDisconnectEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Server pServer);

    [ComVisible(false)]
    public delegate void _DServerAvailabilityEvents_OnAvailabilityChangeEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Server pServer);
}
