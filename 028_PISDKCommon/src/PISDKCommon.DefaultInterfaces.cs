namespace PISDKCommon {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The PIAsynchStatusEventsProgressChangeEventHandler delegate declaration.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _PIAsynchStatusEvents_OnProgressChangeEventHandler([In] double NewProgress);
    /// <summary>
    /// The PIAsynchStatusEventsStatusChangeEventHandler delegate declaration.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _PIAsynchStatusEvents_OnStatusChangeEventHandler([In] PISDKCommon.CallStatusConstants NewStatus);
    /// <summary>
    /// The _EnumMTNV interface corresponds to the COM interface '_EnumMTNV'.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
    [Guid("6555F7F0-036A-4DF5-8378-2A042BA80665")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _EnumMTNV {
        
        /// <summary>
        /// This interface derives from IUnknown, not IDispatch, so the runtime calls it by vtable
        /// slot. Its one method must stay first and keep this signature, or calls will reach the
        /// wrong entry.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        MTNV MTNext();
    }
    /// <summary>
    /// The _EnumNamedValue interface corresponds to the COM interface '_EnumNamedValue'.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation)]
    [Guid("8A5AC971-5D60-11D1-808B-00A0240B7FDC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _EnumNamedValue {
        
        /// <summary>
        /// This is bound by vtable position like the enumerator above, so adding, removing or
        /// reordering members here breaks the binding.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValue Next();
    }
    /// <summary>
    /// The _MTNV interface corresponds to the COM interface '_MTNV'.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    [Guid("85681420-C2E8-4765-ADCD-56B40CE2A5F1")]
    public interface _MTNV {
        
        /// <summary>
        /// The DispId values must match the type library. Late-bound callers use the number, not
        /// the name, so renaming the C# method is harmless but changing the number is not.
        /// </summary>
        [DispId(204)]
        void MTRename([In()] [MarshalAs(UnmanagedType.BStr)] string NewName);
        
        [DispId(205)]
        void MTDetach();
    }
    /// <summary>
    /// The _MTNVS interface corresponds to the COM interface '_MTNVS'.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    [Guid("BF4A4267-5948-4C1E-944B-1B4408009B0E")]
    public interface _MTNVS {
        
        /// <summary>
        /// Value is marshalled as a VARIANT passed by reference, so callers must pass a boxed
        /// object variable, not a literal.
        /// </summary>
        [DispId(202)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MTNV MTAdd([In()] [MarshalAs(UnmanagedType.BStr)] string Name, [In()] [MarshalAs(UnmanagedType.Struct)] ref object Value);
        
        [DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MTNV MTCopy([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.MTNV pmtnvSource, [In()] bool ReplaceDuplicates =true);
        
        [DispId(204)]
        void MTMerge([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.MTNVS pmtnvSource, [In()] bool ReplaceDuplicates =true);
        
        [DispId(209)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void MTSetSize([In()] int NewSize);
        
        [DispId(210)]
        void MTLoadFromString([In()] [MarshalAs(UnmanagedType.BStr)] string str);
        
        [DispId(211)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string MTDumpToString();
        
        [DispId(213)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void MTFreeze();
        
        /// <summary>
        /// Opt defaults to pinvNoOptions on the C# side. The same default applies in
        /// DumpToRegistry, so both calls agree when neither passes an option.
        /// </summary>
        [DispId(214)]
        void MTLoadFromRegistry([In()] PISDKCommon.pinvRegistryKeyConstants RootKey, [In()] [MarshalAs(UnmanagedType.BStr)] string SubKey, [In()] PISDKCommon.pinvRegistryOptions Opt =PISDKCommon.pinvRegistryOptions.pinvNoOptions);
        
        [DispId(215)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void MTDumpToRegistry([In()] PISDKCommon.pinvRegistryKeyConstants RootKey, [In()] [MarshalAs(UnmanagedType.BStr)] string SubKey, [In()] PISDKCommon.pinvRegistryOptions Opt =PISDKCommon.pinvRegistryOptions.pinvNoOptions);
        
        /// <summary>
        /// This overload takes both the old and the new name. The single-name MTRename on _MTNV
        /// uses DispId 204, which is a different interface, so the two numbers do not collide.
        /// </summary>
        [DispId(218)]
        void MTRename([In()] [MarshalAs(UnmanagedType.BStr)] string OldName, [In()] [MarshalAs(UnmanagedType.BStr)] string NewName);
        
        [DispId(219)]
        void MTRemove([In()] [MarshalAs(UnmanagedType.BStr)] string Name);
        
        [DispId(220)]
        void MTClear();
        
        [DispId(221)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.MTNVS MTClone();
        
        [DispId(222)]
        void MTInsert([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.MTNV toInsert);
    }
    /// <summary>
    /// The _NamedValues interface corresponds to the COM interface '_NamedValues'.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
    [Guid("010F0970-5A49-11D1-8088-00A0240B7FDC")]
    public interface _NamedValues : System.Collections.IEnumerable {
        
        /// <summary>
        /// Add returns the entry it created as a NamedValue interface pointer, so callers can keep
        /// it without looking it up again.
        /// </summary>
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValue Add([In()] [MarshalAs(UnmanagedType.BStr)] string Name, [In()] [MarshalAs(UnmanagedType.Struct)] ref object Value);
        
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValue Copy([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValue pnvSource, [In()] bool ReplaceDuplicates =true);
        
        [DispId(4)]
        void Merge([In()] [MarshalAs(UnmanagedType.Interface)] NamedValues pnvSource, [In()] bool ReplaceDuplicates =true);
        
        [DispId(9)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void SetSize([In()] int NewSize);
        
        [DispId(10)]
        void LoadFromString([In()] [MarshalAs(UnmanagedType.BStr)] string str);
        
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string DumpToString();
        
        [DispId(13)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void Freeze();
        
        [DispId(14)]
        void LoadFromRegistry([In()] PISDKCommon.pinvRegistryKeyConstants RootKey, [In()] [MarshalAs(UnmanagedType.BStr)] string SubKey, [In()] PISDKCommon.pinvRegistryOptions Opt =PISDKCommon.pinvRegistryOptions.pinvNoOptions);
        
        [DispId(15)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void DumpToRegistry([In()] PISDKCommon.pinvRegistryKeyConstants RootKey, [In()] [MarshalAs(UnmanagedType.BStr)] string SubKey, [In()] PISDKCommon.pinvRegistryOptions Opt =PISDKCommon.pinvRegistryOptions.pinvNoOptions);
        
        /// <summary>
        /// DispId -4 is the COM standard id for the new-enumerator member. The custom marshaler
        /// turns the returned IEnumVARIANT into a .NET IEnumerator, which is what lets foreach work
        /// over this collection. The marshaler type string must stay an exact assembly-qualified
        /// name, or enumeration fails when first called.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, " +
            "CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50" +
            "a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// The _PIAsynchStatus interface corresponds to the COM interface '_PIAsynchStatus'.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    [Guid("36FC9461-5334-11D2-BEFA-0060B0290178")]
    public interface _PIAsynchStatus {
        
        [DispId(3)]
        void Cancel();
        
        [DispId(5)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void SetComplete();
        
        [DispId(6)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void SetErrors();
        
        [DispId(7)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void Reset();
    }
    /// <summary>
    /// The _PIAsynchStatusEvents interface corresponds to the COM interface '_PIAsynchStatusEvents'.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("36FC9462-5334-11D2-BEFA-0060B0290178")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _PIAsynchStatusEvents {
        
        [DispId(1)]
        void OnStatusChange([In()] PISDKCommon.CallStatusConstants NewStatus);
        
        [DispId(2)]
        void OnProgressChange([In()] double NewProgress);
    }
    /// <summary>
    /// The _PIErrors interface corresponds to the COM interface '_PIErrors'.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
    [Guid("21CC3DE6-EF1F-11D3-BDC7-00C04F779EB2")]
    public interface _PIErrors : System.Collections.IEnumerable {
        
        /// <summary>
        /// The optional strings default to empty, HelpContext to 0, and Cause is a VARIANT that may
        /// be left missing. When Cause is omitted, interop passes a missing-parameter value rather
        /// than null.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.PIError Add([In()] int Number, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrDescription, [In()] [DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] [Optional()] string bstrSource, [In()] [DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] [Optional()] string bstrHelpFile, [In()] [DefaultParameterValue(0)] [Optional()] int HelpContext, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Cause);
        
        /// <summary>
        /// punkErrInfo is marshalled as a raw IUnknown. IUnknownConstant makes an omitted argument
        /// go across as a null IUnknown.
        /// </summary>
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.PIError AddErrorInfo([In()] int Number, [In()] [Optional()] [MarshalAs(UnmanagedType.IUnknown), IUnknownConstant()] object punkErrInfo, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Cause);
        
        [DispId(5)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void Freeze();
        
        [DispId(6)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void SetSize([In()] int NewSize);
        
        /// <summary>
        /// This is the same DISPID_NEWENUM enumerator bridge as in _NamedValues, so the same exact
        /// marshaler name is required.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, " +
            "CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50" +
            "a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }
    
#if !PISDK_STANDIN // the stand-in's PIErrorsClass, PIAsynchStatusClass and PIGlobalRestorerClass (stubs/PISDK) are built in place of these [ComImport] shells
    /// <summary>
    /// This is a runtime-callable wrapper class. Each extern member has no body in C#, and the CLR
    /// forwards each call to the COM object created from this CLSID. The members must mirror the
    /// interface declarations exactly, including DispIds and marshalling attributes.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("21CC3DE7-EF1F-11D3-BDC7-00C04F779EB2")]
    [ComImport()]
    public class PIErrorsClass : _PIErrors, PIErrors, System.Collections.IEnumerable {
        
        [DispId(1)]
        public virtual extern int Count { [DispId(1)] get; }
        
        [DispId(0)]
        public virtual extern PIError this[[In()] int Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        
        /// <summary>
        /// The signature is duplicated from _PIErrors.Add. If either one drifts, calls through the
        /// class and calls through the interface no longer agree.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PIError Add([In()] int Number, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrDescription, [In()] [DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] [Optional()] string bstrSource, [In()] [DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] [Optional()] string bstrHelpFile, [In()] [DefaultParameterValue(0)] [Optional()] int HelpContext, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Cause);
        
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PIError AddErrorInfo([In()] int Number, [In()] [Optional()] [MarshalAs(UnmanagedType.IUnknown), IUnknownConstant()] object punkErrInfo, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Cause);
        
        [DispId(5)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void Freeze();
        
        [DispId(6)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void SetSize([In()] int NewSize);
        
        /// <summary>
        /// Exposing GetEnumerator publicly on the class lets foreach work directly on a
        /// PIErrorsClass instance without casting it.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, " +
            "CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50" +
            "a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// This is a runtime-callable wrapper for the status object that also raises events.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("36FC9463-5334-11D2-BEFA-0060B0290178")]
    [ComSourceInterfaces("PISDKCommon._PIAsynchStatusEvents\0\0")]
    [ComImport()]
    public class PIAsynchStatusClass : _PIAsynchStatus, PIAsynchStatus, _PIAsynchStatusEvents_Event, IPIAsynchStatus2, IPIAsynchStatus3, IPIAsynchStatusInt {
        
        [DispId(3)]
        public virtual extern void Cancel();
        
        [DispId(5)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void SetComplete();
        
        [DispId(6)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void SetErrors();
        
        [DispId(7)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void Reset();
        
        /// <summary>
        /// These are explicit implementations, so Status, ProgressPercent and Result are reachable
        /// only through an IPIAsynchStatus3 reference. Their setters are hidden in the type library
        /// but still callable.
        /// </summary>
        extern PISDKCommon.CallStatusConstants IPIAsynchStatus3.Status {
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        extern double IPIAsynchStatus3.ProgressPercent {
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// This explicit Cancel is a separate slot from the public Cancel above. Both are extern,
        /// so each forwards through its own interface.
        /// </summary>
        extern void IPIAsynchStatus3.Cancel();
        
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern void IPIAsynchStatus3.SetComplete();
        
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern void IPIAsynchStatus3.SetErrors();
        
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern void IPIAsynchStatus3.Reset();
        
        /// <summary>
        /// Result travels as a VARIANT in both directions, so its boxed type depends on what the
        /// COM side stored.
        /// </summary>
        extern object IPIAsynchStatus3.Result {
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        
        /// <summary>
        /// This has no DispId and belongs to one of the implemented interfaces other than
        /// _PIAsynchStatus. It is callable only through an early-bound reference to that interface.
        /// </summary>
        public virtual extern void AttachInternalResult([In()] [MarshalAs(UnmanagedType.Struct)] object newVal);
    }
    
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("908DDF81-EA77-11D3-BDC5-00C04F779EB2")]
    [ComImport()]
    public class PIGlobalRestorerClass : _PIGlobalRestorer, PIGlobalRestorer {
        
        /// <summary>
        /// pnvsContext defaults to null, so callers can omit the context list. The result is a bare
        /// IUnknown, and callers must cast it to the interface they expect.
        /// </summary>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object RestoreObject([In()] [MarshalAs(UnmanagedType.BStr)] string persistenceData, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues pnvsContext = null);
        
        /// <summary>
        /// hErrors is an out parameter and is always assigned by the call, so callers must declare
        /// a variable for it even when they ignore the errors. It is placed before the optional
        /// pnvsContext because C# requires optional parameters to come last.
        /// </summary>
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PISDKCommon.NamedValues RestoreServers([In()] [MarshalAs(UnmanagedType.BStr)] string persistenceData, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.PIErrors hErrors, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues pnvsContext = null);
    }
#endif
}
