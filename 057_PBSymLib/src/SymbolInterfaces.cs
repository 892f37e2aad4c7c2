/*
 * Declares two COM interop interfaces through which .NET code drives symbol objects hosted by a
 * COM server: a collection of symbols attached to a parent symbol, and the symbol itself, with its
 * appearance, naming, time range, value, multistate, layout and connection members. Neither
 * interface has managed code. The runtime forwards each call to the COM object, using the dispatch
 * IDs for late binding and the declaration order for the dual vtable. A symbol's SymbolAttachments
 * property leads to the collection, and the collection's Item, enumerator and Parent lead back to
 * IDualSymbol instances. Strings cross as BSTRs and loosely typed arguments as VARIANTs.
 */
namespace PBSymLib
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Collection of symbols attached to one symbol. DefaultMember("Item"), with DispId 0 on Item
    /// and DispId -4 on GetEnumerator, gives it the usual COM collection shape for indexing and
    /// foreach. Early-bound calls use vtable slots in declaration order, so members and accessors
    /// must not be reordered or inserted.
    /// </summary>
    [ComImport]
    [Guid("F784DE75-EB8C-48B9-8D8B-48BFD3021E15")]
    [DefaultMember("Item")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
    public interface IDualSymbolAttachments : IEnumerable
    {
        /// <summary>
        /// Dispatch IDs are scoped to each interface: 65537 here is Application, but on IDualSymbol
        /// it is BackgroundColor, so late-bound callers must dispatch against the right interface.
        /// </summary>
        [DispId(65537)]
        IDualApplication Application
        {
            [DispId(65537)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Count is read-only; through this interface the collection changes only via Add, Remove
        /// and Clear.
        /// </summary>
        [DispId(65538)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65538)]
            get;
        }
        [DispId(65539)]
        IDualSymbol Parent
        {
            [DispId(65539)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// The symbol travels as a VARIANT rather than as IDualSymbol, so the compiler accepts any
        /// object. Whether it is a valid symbol is decided by the COM object. Because the method is
        /// not PreserveSig, a failing HRESULT is thrown as a COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void Add([MarshalAs(UnmanagedType.Struct), In] object Symbol);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Remove([MarshalAs(UnmanagedType.Struct), In] object Symbol);
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        /// <summary>
        /// Item is the default member, the target of indexer-style access in late-bound code. The
        /// selector is a VARIANT, so its accepted types and range are checked by the COM object,
        /// not here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualSymbol Item([MarshalAs(UnmanagedType.Struct), In] object vSelector);
        /// <summary>
        /// The custom marshaler wraps the enumerator the COM object returns in a managed
        /// IEnumerator, which IEnumerable.GetEnumerator and foreach expect. Its assembly reference
        /// is fixed, so the runtime must be able to load that assembly.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Dual interface for a single symbol, extending IDualSymbol_v3_2. A get/set property maps to a
    /// propget/propput pair sharing one DispId. bool members marshal as VARIANT_BOOL, the COM
    /// interface default, and strings as BSTR.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
    [Guid("64F2E871-99CE-4A52-9648-42C9DCA7856B")]
    public interface IDualSymbol : IDualSymbol_v3_2
    {
        /// <summary>
        /// The colors are plain ints passed straight through; no range or format is imposed on this
        /// side.
        /// </summary>
        [DispId(65537)]
        int BackgroundColor
        {
            [DispId(65537)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [DispId(65537)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(65538)]
        int FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65538)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65538)]
            set;
        }
        [DispId(65539)]
        int LineColor
        {
            [DispId(65539)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65539)]
            set;
        }
        /// <summary>
        /// LineStyle and Font have no setter. Each read returns a runtime callable wrapper around
        /// the interface pointer the COM object hands back.
        /// </summary>
        [DispId(65540)]
        IDualLineStyle LineStyle
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65540)]
            get;
        }
        [DispId(65541)]
        IDualApplication Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65541)]
            get;
        }
        /// <summary>
        /// Container and Parent come back as IDispatch and surface as object, so callers must cast
        /// them or use late binding.
        /// </summary>
        [DispId(65542)]
        object Container
        {
            [DispId(65542)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        /// <summary>
        /// StartTime and EndTime are read-only BSTRs. The range is changed through SetTimeRange or
        /// SetUTCTimeRange.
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
        /// Name can be written through this setter or through SetName. Only SetName returns a bool
        /// outcome; a failing put surfaces as an exception.
        /// </summary>
        [DispId(65545)]
        string Name
        {
            [DispId(65545)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.BStr), In]
            [DispId(65545)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(65546)]
        object Parent
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(65546)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [DispId(65547)]
        int PtCount
        {
            [DispId(65547)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [DispId(65548)]
        string StartTime
        {
            [DispId(65548)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [DispId(65549)]
        int Type
        {
            [DispId(65549)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [DispId(65550)]
        bool IsMultiState
        {
            [DispId(65550)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// The capability and tag numbers are plain ints with no bounds checked on the .NET side,
        /// so out-of-range values are left to the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// FHidden hides this from type-library browsers, but .NET can still call it. Unlike
        /// GetValue, it takes date and status as VARIANT inputs rather than returning them.
        /// </summary>
        [DispId(65553)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        /// <summary>
        /// The bool result is separate from the HRESULT: false is a normal return, while an error
        /// HRESULT is thrown as a COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        bool SetName([MarshalAs(UnmanagedType.BStr), In] string lpszName);
        /// <summary>
        /// Both bounds are passed as BSTR text in one call rather than through two property puts.
        /// This signature does not constrain their format.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        bool SetTimeRange([MarshalAs(UnmanagedType.BStr), In] string lpszStartTime, [MarshalAs(UnmanagedType.BStr), In] string lpszEndTime);
        /// <summary>
        /// _xTop, _xLeft, _xHeight and _xWidth are hidden short properties, limited to
        /// -32768..32767. They sit alongside the visible int-typed Top, Left, Height and Width, and
        /// each has its own DispId for get and set.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop
        {
            [DispId(-2147397625)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397625)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(-2147397624)]
        short _xLeft
        {
            [DispId(-2147397624)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397624)]
            set;
        }
        [DispId(-2147397623)]
        short _xHeight
        {
            [DispId(-2147397623)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [DispId(-2147397623)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        [DispId(-2147397616)]
        short _xWidth
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397616)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [DispId(-2147397616)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        /// <summary>
        /// Selected, Visible and Enabled have both accessors, so every assignment from .NET issues
        /// a property put to the COM object.
        /// </summary>
        [DispId(-2147397628)]
        bool Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397628)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [DispId(-2147397628)]
            set;
        }
        /// <summary>
        /// GetMultiState returns a typed interface. CreateMultiState builds one from a tag name.
        /// SetMultiState takes and returns untyped IDispatch objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65557)]
        object SetMultiState([MarshalAs(UnmanagedType.IDispatch), In] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65558)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65559)]
        bool DefineMSProperties();
        /// <summary>
        /// vrDate, vrStatus and the return value are all VARIANTs, so they arrive as object and
        /// must be checked for their actual type. Being out-only, they need no initial values.
        /// </summary>
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetValue([Out, MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// Rotation is a short, so values written from .NET are limited to -32768..32767.
        /// </summary>
        [DispId(65561)]
        short Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65561)]
            get;
            [param: In]
            [DispId(65561)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(-2147397626)]
        bool Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397626)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397626)]
            set;
        }
        [DispId(-2147397627)]
        bool Enabled
        {
            [DispId(-2147397627)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397627)]
            set;
        }
        [DispId(65562)]
        bool EnableScript
        {
            [DispId(65562)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [DispId(65562)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDualMultiState CreateMultiState([MarshalAs(UnmanagedType.BStr), In] string TagName);
        /// <summary>
        /// The pbFlipType argument is marshalled as its underlying integer. The bool result reports
        /// the outcome separately from any exception.
        /// </summary>
        [DispId(65564)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In] pbFlipType FlipType);
        [DispId(65565)]
        string TypeModifier
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65565)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(65565)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        /// <summary>
        /// NamedValues, Layers and ConnectionPoints are read-only. Each read wraps the interface
        /// pointer the COM object returns.
        /// </summary>
        [DispId(65566)]
        IDualNamedValues NamedValues
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65566)]
            get;
        }
        [DispId(65567)]
        IDualLayers Layers
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65567)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [DispId(65568)]
        IDualConnectionPoints ConnectionPoints
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65568)]
            get;
        }
        [DispId(65569)]
        bool IsAttachedToConnector
        {
            [DispId(65569)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [DispId(65570)]
        bool IsConnected
        {
            [DispId(65570)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65571)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// SymbolAttachments lists symbols attached to this one.
        /// IsAttachedToSymbol/AttachedToSymbol and IsAttachedToConnector/AttachedToConnector
        /// describe the reverse links. Checking the flag first avoids depending on what a getter
        /// returns when there is no link.
        /// </summary>
        [DispId(65572)]
        IDualSymbolAttachments SymbolAttachments
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65572)]
            get;
        }
        [DispId(65573)]
        bool IsAttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65573)]
            get;
        }
        [DispId(65574)]
        IDualSymbol AttachedToSymbol
        {
            [DispId(65574)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [DispId(65575)]
        IDualSymbol AttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65575)]
            get;
        }
        /// <summary>
        /// Marshalled as IUnknown, the result is an untyped object. Callers must cast it to a known
        /// COM interface; the cast runs QueryInterface and throws InvalidCastException if it fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(65576)]
        object GetPIValue();
        /// <summary>
        /// These int-typed position and size members sit beside the hidden short _x ones; which set
        /// a caller uses decides the range that can be written.
        /// </summary>
        [DispId(-2147397632)]
        int Top
        {
            [DispId(-2147397632)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-2147397632)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(-2147397631)]
        int Left
        {
            [DispId(-2147397631)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-2147397631)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        [DispId(-2147397630)]
        int Height
        {
            [DispId(-2147397630)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [DispId(-2147397630)]
            set;
        }
        [DispId(-2147397629)]
        int Width
        {
            [DispId(-2147397629)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [DispId(-2147397629)]
            set;
        }
        /// <summary>
        /// UTCStartTime and UTCEndTime are read-only doubles. This interface gives them no unit or
        /// epoch.
        /// </summary>
        [DispId(65577)]
        double UTCStartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65577)]
            get;
        }
        [DispId(65578)]
        double UTCEndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65578)]
            get;
        }
        /// <summary>
        /// Sets both UTC bounds in one call and returns a bool outcome, in parallel with the
        /// string-based SetTimeRange.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65579)]
        bool SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);
    }

}
