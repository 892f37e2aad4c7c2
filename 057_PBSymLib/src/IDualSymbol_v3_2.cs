/*
 * Declares a dual COM interface through which .NET code reaches a symbol object implemented
 * outside the runtime. Each member carries a dispatch ID for late-bound IDispatch callers, while
 * early-bound callers go through the vtable. Because this is a ComImport interface, the order of
 * declarations fixes that vtable layout, so reordering, inserting or removing members changes
 * which native method a call reaches. Strings cross as BSTRs, object-typed values as IDispatch,
 * IUnknown or VARIANT, and interface-typed values as COM interface pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// The Guid must equal the interface ID the native object accepts in QueryInterface; otherwise
    /// casting a symbol to this interface fails.
    /// </summary>
    [ComImport]
    [Guid("84FC8EF6-F71C-41D8-BA11-A4C5F4E370BE")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualSymbol_v3_2 : IDualSymbol_v3_015
    {
        [DispId(65537)]
        int BackgroundColor { get; set; }
        [DispId(65538)]
        int FillColor { get; set; }
        [DispId(65539)]
        int LineColor { get; set; }
        [DispId(65540)]
        IDualLineStyle LineStyle { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65541)]
        IDualApplication Application { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65542)]
        object Container { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(65543)]
        string EndTime { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(65544)]
        IDualFont Font { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65545)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(65546)]
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(65547)]
        int PtCount { get; }
        [DispId(65548)]
        string StartTime { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(65549)]
        int Type { get; }
        [DispId(65550)]
        bool IsMultiState { get; }

        [DispId(65551)]
        bool GetCapability([In] int lCapabilityID);
        [DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden from type library browsers; takes date and status as VARIANT inputs, whereas
        /// GetValue returns them through out parameters.
        /// </summary>
        [DispId(65553)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(65554)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(65555)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// These hidden short-typed geometry properties have their own dispatch IDs, apart from the
        /// int-typed Top, Left, Height and Width declared at the end.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop { [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden)] set; }
        [DispId(-2147397624)]
        short _xLeft { [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden)] set; }
        [DispId(-2147397623)]
        short _xHeight { [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden)] set; }
        [DispId(-2147397616)]
        short _xWidth { [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden)] set; }
        [DispId(-2147397628)]
        bool Selected { get; set; }

        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        [DispId(65557)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [DispId(65558)]
        bool MakeStatic();
        [DispId(65559)]
        bool DefineMSProperties();
        /// <summary>
        /// Value, date and status all come back as VARIANTs, so callers must check the runtime type
        /// of each object.
        /// </summary>
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        [DispId(65561)]
        short Rotation { get; set; }
        [DispId(-2147397626)]
        bool Visible { get; set; }
        [DispId(-2147397627)]
        bool Enabled { get; set; }
        [DispId(65562)]
        bool EnableScript { get; set; }
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The pbFlipType value crosses as its underlying integer.
        /// </summary>
        [DispId(65564)]
        bool Flip([In] pbFlipType FlipType);
        [DispId(65565)]
        string TypeModifier { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(65566)]
        IDualNamedValues NamedValues { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65567)]
        IDualLayers Layers { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65568)]
        IDualConnectionPoints ConnectionPoints { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65569)]
        bool IsAttachedToConnector { get; }
        [DispId(65570)]
        bool IsConnected { get; }
        [DispId(65571)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        [DispId(65572)]
        IDualSymbolAttachments SymbolAttachments { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65573)]
        bool IsAttachedToSymbol { get; }
        [DispId(65574)]
        IDualSymbol AttachedToSymbol { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65575)]
        IDualSymbol AttachedToConnector { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Returned as a bare IUnknown; callers must cast it to a concrete interface before using
        /// it.
        /// </summary>
        [DispId(65576)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();

        /// <summary>
        /// Int-typed geometry properties, distinct in type and dispatch ID from the hidden
        /// short-typed ones above.
        /// </summary>
        [DispId(-2147397632)]
        int Top { get; set; }
        [DispId(-2147397631)]
        int Left { get; set; }
        [DispId(-2147397630)]
        int Height { get; set; }
        [DispId(-2147397629)]
        int Width { get; set; }
    }
}
