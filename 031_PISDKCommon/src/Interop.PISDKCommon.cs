/*
 * Declares managed bindings for a COM type library so that .NET code can create its coclasses and
 * call their interfaces with no marshaling code of its own. Each ComImport class here has only
 * extern members. Constructing one makes the runtime activate the COM object named by the class
 * Guid, and every call is forwarded through the interfaces the class lists. Strings cross as BSTR,
 * object arguments as VARIANT and interface arguments as interface pointers, as each MarshalAs
 * sets. The collections expose their COM enumerator through GetEnumerator so foreach works, and
 * the status class raises events through the dispatch interface named in ComSourceInterfaces.
 */
namespace PISDKCommon{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A creatable coclass: new PIGlobalRestorerClass() activates the COM object with this Guid.
    /// ClassInterface None means no class interface is generated, so calls reach the object only
    /// through the interfaces listed in its base list.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("908DDF81-EA77-11D3-BDC5-00C04F779EB2"), ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class PIGlobalRestorerClass : _PIGlobalRestorer, PIGlobalRestorer
    {
        /// <summary>
        /// Rebuilds an object from a BSTR persistence string and returns it as a raw IUnknown
        /// wrapped in object, so callers must cast it to the interface they expect. If pnvsContext
        /// is omitted, null is passed as a null interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object RestoreObject([In, MarshalAs(UnmanagedType.BStr)] string persistenceData, [In, MarshalAs(UnmanagedType.Interface)] NamedValues pnvsContext = null);
        /// <summary>
        /// COM methods have a single return slot, so the restored collection comes back as the
        /// return value and a second result comes back through the out PIErrors argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern NamedValues RestoreServers([In, MarshalAs(UnmanagedType.BStr)] string persistenceData, [MarshalAs(UnmanagedType.Interface)] out PIErrors hErrors, [In, MarshalAs(UnmanagedType.Interface)] NamedValues pnvsContext = null);
    }

    /// <summary>
    /// A dual interface (FDual) can be called through its vtable or by DispId through IDispatch.
    /// Both the order of its members and their DispIds must therefore match the type library;
    /// reordering would shift vtable slots, and calls would reach the wrong native method.
    /// </summary>
    [Guid("010F0970-5A49-11D1-8088-00A0240B7FDC")]
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
    public interface _NamedValues : System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The custom marshaler wraps the returned
        /// IEnumVARIANT in an IEnumerator, and new keeps this slot separate from the inherited
        /// IEnumerable member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler,
			MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Value is a VARIANT passed by reference, so the caller must pass an object variable with
        /// ref, and the native side can write back to it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        NamedValue Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] ref object Value);
        /// <summary>
        /// If ReplaceDuplicates is omitted, true is passed to the COM method; pass false explicitly
        /// to change that.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValue Copy([In, MarshalAs(UnmanagedType.Interface)] NamedValue pnvSource, [In] bool ReplaceDuplicates = true);
        /// <summary>
        /// Takes a whole NamedValues collection as its source, with the same ReplaceDuplicates
        /// default as Copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void Merge([In, MarshalAs(UnmanagedType.Interface)] NamedValues pnvSource, [In] bool ReplaceDuplicates = true);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void SetSize([In] int NewSize);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        void LoadFromString([In, MarshalAs(UnmanagedType.BStr)] string str);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string DumpToString();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void Freeze();
        /// <summary>
        /// RootKey and Opt are enum values, sent as integers. Opt defaults to pinvNoOptions when
        /// omitted, and DumpToRegistry below takes the same three parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        void LoadFromRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void DumpToRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
    }
    /// <summary>
    /// Lists IEnumerable directly as well as the two error interfaces, so an instance can be used
    /// in foreach without a cast. Enumeration goes through the DispId -4 member below.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), Guid("21CC3DE7-EF1F-11D3-BDC7-00C04F779EB2")]
    [ComImport]
    public class PIErrorsClass : _PIErrors, PIErrors, System.Collections.IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler,
			MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Only Number and bstrDescription are required. bstrSource, bstrHelpFile and HelpContext
        /// take their DefaultParameterValue when omitted. Cause has no default, so an omitted Cause
        /// is passed as Type.Missing, which COM interop sends as a VARIANT marking a missing
        /// optional argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PIError Add([In] int Number, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescription, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string bstrSource, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string bstrHelpFile, [In, Optional, DefaultParameterValue(0)] int HelpContext, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Cause);
        /// <summary>
        /// IUnknownConstant makes an omitted punkErrInfo pass a null IUnknown rather than
        /// Type.Missing. The argument is marshaled as a bare IUnknown pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PIError AddErrorInfo([In] int Number, [In, Optional, MarshalAs(UnmanagedType.IUnknown), IUnknownConstant] object punkErrInfo, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Cause);
        /// <summary>
        /// Marked FHidden in the type library, which hides it from type browsers; C# callers can
        /// still call it like any other member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void Freeze();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void SetSize([In] int NewSize);
    }
    /// <summary>
    /// ComVisible(false) keeps this delegate from being exported to COM. Its signature mirrors
    /// OnProgressChange in _PIAsynchStatusEvents, and that match is what lets a handler receive the
    /// event.
    /// </summary>
    [ComVisible(false)]
    public delegate void _PIAsynchStatusEvents_OnProgressChangeEventHandler([In] double NewProgress);
    /// <summary>
    /// Mirrors OnStatusChange, so the handler receives the new CallStatusConstants value.
    /// </summary>
    [ComVisible(false)]
    public delegate void _PIAsynchStatusEvents_OnStatusChangeEventHandler([In] CallStatusConstants NewStatus);
    /// <summary>
    /// An IUnknown-only interface with no IDispatch, so MTNext binds purely by vtable slot and must
    /// keep its position. Each call hands back one MTNV.
    /// </summary>
    [Guid("6555F7F0-036A-4DF5-8378-2A042BA80665"), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface _EnumMTNV
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MTNV MTNext();
    }
    [Guid("8A5AC971-5D60-11D1-808B-00A0240B7FDC"), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface _EnumNamedValue
    {
        /// <summary>
        /// Same shape as _EnumMTNV, with Next returning one NamedValue per call through the only
        /// vtable slot after IUnknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValue Next();
    }

    /// <summary>
    /// DispIds 204 and 205 also appear on _MTNVS, which causes no clash because DispIds are scoped
    /// to a single interface.
    /// </summary>
    [Guid("85681420-C2E8-4765-ADCD-56B40CE2A5F1"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    [ComImport]
    public interface _MTNV
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(204)]
        void MTRename([In, MarshalAs(UnmanagedType.BStr)] string NewName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(205)]
        void MTDetach();
    }

    /// <summary>
    /// Dual like _NamedValues, so these members keep the type library order. The DispIds are fixed
    /// values from 202 to 222 with gaps, and new members must not reuse them.
    /// </summary>
    [Guid("BF4A4267-5948-4C1E-944B-1B4408009B0E"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    [ComImport]
    public interface _MTNVS
    {
        /// <summary>
        /// As with _NamedValues.Add, Value is a VARIANT passed by reference and needs an object
        /// variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MTNV MTAdd([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] ref object Value);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MTNV MTCopy([In, MarshalAs(UnmanagedType.Interface)] MTNV pmtnvSource, [In] bool ReplaceDuplicates = true);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(204)]
        void MTMerge([In, MarshalAs(UnmanagedType.Interface)] MTNVS pmtnvSource, [In] bool ReplaceDuplicates = true);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(209), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void MTSetSize([In] int NewSize);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(210)]
        void MTLoadFromString([In, MarshalAs(UnmanagedType.BStr)] string str);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(211)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string MTDumpToString();
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(213)]
        void MTFreeze();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(214)]
        void MTLoadFromRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(215), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void MTDumpToRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        /// <summary>
        /// Takes both the old and the new name, whereas _MTNV.MTRename takes only the new name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(218)]
        void MTRename([In, MarshalAs(UnmanagedType.BStr)] string OldName, [In, MarshalAs(UnmanagedType.BStr)] string NewName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(219)]
        void MTRemove([In, MarshalAs(UnmanagedType.BStr)] string Name);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(220)]
        void MTClear();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(221)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MTNVS MTClone();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(222)]
        void MTInsert([In, MarshalAs(UnmanagedType.Interface)] MTNV toInsert);
    }

    /// <summary>
    /// A pure dispatch interface (InterfaceIsIDispatch), so the COM source calls these sink methods
    /// only through IDispatch::Invoke by DispId. DispIds 1 and 2 must therefore match the native
    /// event interface.
    /// </summary>
    [Guid("36FC9462-5334-11D2-BEFA-0060B0290178"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport]
    public interface _PIAsynchStatusEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void OnStatusChange([In] CallStatusConstants NewStatus);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void OnProgressChange([In] double NewProgress);
    }

    /// <summary>
    /// The ComSourceInterfaces string lists source interface names separated by nulls and ends with
    /// a double null. The runtime uses it to hook handlers added through
    /// _PIAsynchStatusEvents_Event to the object's connection point. The public virtual methods
    /// implement _PIAsynchStatus by DispId, while IPIAsynchStatus3 gets its own explicit
    /// implementations below.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("36FC9463-5334-11D2-BEFA-0060B0290178")]
    [ComImport, ComSourceInterfaces("PISDKCommon._PIAsynchStatusEvents\0\0")]
    public class PIAsynchStatusClass : _PIAsynchStatus, PIAsynchStatus, _PIAsynchStatusEvents_Event, IPIAsynchStatus2, IPIAsynchStatus3, IPIAsynchStatusInt
    {
        /// <summary>
        /// Calls made through a _PIAsynchStatus reference land here. Calls made through
        /// IPIAsynchStatus3 go to the explicit Cancel further down, because each COM interface has
        /// its own vtable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern void Cancel();
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern void SetComplete();
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        public virtual extern void SetErrors();

        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        public virtual extern void Reset();

        /// <summary>
        /// An explicit implementation, so it can be reached only by casting the instance to
        /// IPIAsynchStatus3. The setter is hidden in the type library but can still be called.
        /// </summary>
        extern double IPIAsynchStatus3.ProgressPercent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern CallStatusConstants IPIAsynchStatus3.Status
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        /// <summary>
        /// These four explicit externs duplicate the public methods so that IPIAsynchStatus3 has
        /// its own entries. Each one forwards through that interface's vtable on the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IPIAsynchStatus3.Cancel();
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
        extern void IPIAsynchStatus3.SetComplete();
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
        extern void IPIAsynchStatus3.SetErrors();
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
        extern void IPIAsynchStatus3.Reset();

        /// <summary>
        /// Typed as a VARIANT in both directions (UnmanagedType.Struct), so the getter can return
        /// any boxed value or COM object and the setter accepts any object.
        /// </summary>
        extern object IPIAsynchStatus3.Result
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        /// <summary>
        /// Passes its argument as a VARIANT. Unlike the public methods above, it carries no DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AttachInternalResult([In, MarshalAs(UnmanagedType.Struct)] object newVal);
    }
/// <summary>
/// Carries DispIds 3, 5, 6 and 7, the same values on PIAsynchStatusClass's public methods; changing
/// one side alone would break late-bound calls.
/// </summary>
[Guid("36FC9461-5334-11D2-BEFA-0060B0290178"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual), ComImport]
public interface _PIAsynchStatus
{
	[MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
	void Cancel();
	[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
	void SetComplete();
	[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
	void SetErrors();
	[DispId(7), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
	void Reset();
}

/// <summary>
/// Mirrors PIErrorsClass member for member with the same DispIds and flags. The class methods are
/// what implement this interface.
/// </summary>
[Guid("21CC3DE6-EF1F-11D3-BDC7-00C04F779EB2"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden), ComImport]
public interface _PIErrors : System.Collections.IEnumerable
{
	[MethodImpl(MethodImplOptions.InternalCall), DispId(-4), TypeLibFunc(TypeLibFuncFlags.FHidden)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler,
			MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	new System.Collections.IEnumerator GetEnumerator();
	/// <summary>
	/// Has the same optional parameters as PIErrorsClass.Add. C# applies the defaults of the static
	/// type used at the call, so both declarations must keep identical defaults.
	/// </summary>
	[return: MarshalAs(UnmanagedType.Interface)]
	[MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
	PIError Add([In] int Number, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescription, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string bstrSource, [In, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] string bstrHelpFile, [In, Optional, DefaultParameterValue(0)] int HelpContext, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Cause);
	[DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Interface)]
	PIError AddErrorInfo([In] int Number, [In, Optional, MarshalAs(UnmanagedType.IUnknown), IUnknownConstant] object punkErrInfo, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Cause);
	/// <summary>
	/// Hidden in the type library like the class's Freeze, and still callable through a _PIErrors
	/// reference.
	/// </summary>
	[DispId(5), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
	void Freeze();
	[DispId(6), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
	void SetSize([In] int NewSize);
}
}
