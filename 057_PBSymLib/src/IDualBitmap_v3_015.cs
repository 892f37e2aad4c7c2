/*
 * Declares a COM dual interface for a bitmap-like drawing object, so that managed code can call an
 * existing COM implementation through a runtime callable wrapper. No managed code implements it:
 * every member is InternalCall, and the runtime forwards each call to the COM object, either
 * through the vtable by declaration order or through IDispatch by the member's DispId. The members
 * cover colours, geometry, naming, time range, multi-state setup, image loading and saving, and
 * connector and symbol attachment queries. PreserveSig is off by default for ComImport interfaces,
 * so a failing HRESULT from the COM side surfaces as an exception, and the declared return type is
 * the COM out-retval value.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PBSymLib
{
    /// <summary>
    /// The Guid is the interface ID the COM object is queried for when a wrapper is cast to this
    /// type, so it and the FDual and FDispatchable flags must match the registered type library;
    /// FHidden only keeps the interface out of type-library browsers.
    /// </summary>
    [Guid("281F6449-8509-44A3-9413-29435FB68165")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IDualBitmap_v3_015 : IDualBitmap_v2_3
    {
        /// <summary>
        /// For early-bound calls, each member's vtable slot follows its position in this
        /// declaration, so inserting, removing or reordering members would send calls to the wrong
        /// entry. Late-bound IDispatch callers rely on the DispId values instead.
        /// </summary>
        [DispId(65537)]
        int BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65537)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(65537)][param: In] set; }
        [DispId(65538)]
        int FillColor { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65538)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(65538)][param: In] set; }
        [DispId(65539)]
        int LineColor { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65539)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(65539)][param: In] set; }
        [DispId(65540)]
        IDualLineStyle LineStyle { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65540)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65541)]
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65541)][return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Container and Parent are marshaled as raw IDispatch pointers, so managed callers get an
        /// untyped object and must cast it or use late binding to reach its members.
        /// </summary>
        [DispId(65542)]
        object Container { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65542)][return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Strings cross as BSTRs. EndTime and StartTime are read-only here, and SetTimeRange is
        /// the member that changes them, taking both ends in one call.
        /// </summary>
        [DispId(65543)]
        string EndTime { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65543)][return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(65544)]
        IDualFont Font { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65544)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65545)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65545)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(65545)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(65546)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65546)][return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(65547)]
        int PtCount { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65547)] get; }
        [DispId(65548)]
        string StartTime { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65548)][return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(65549)]
        int Type { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65549)] get; }
        [DispId(65550)]
        bool IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65550)] get; }
        /// <summary>
        /// bool results and arguments on COM interface members marshal as VARIANT_BOOL by default,
        /// not as a 4-byte Win32 BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// This hidden variant takes the date and status as input VARIANTs, whereas GetValue below
        /// returns them through out VARIANTs alongside the value itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65553)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        bool SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        bool SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// These hidden geometry properties are 16-bit, so positions and sizes outside -32768 to
        /// 32767 cannot be passed through them. Their negative DispIds are fixed values that must
        /// match the type library exactly.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop { [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397625)][TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397625)][TypeLibFunc(TypeLibFuncFlags.FHidden)][param: In] set; }
        [DispId(-2147397624)]
        short _xLeft { [MethodImpl(MethodImplOptions.InternalCall)][TypeLibFunc(TypeLibFuncFlags.FHidden)][DispId(-2147397624)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397624)][TypeLibFunc(TypeLibFuncFlags.FHidden)][param: In] set; }
        [DispId(-2147397623)]
        short _xHeight { [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397623)][TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397623)][TypeLibFunc(TypeLibFuncFlags.FHidden)][param: In] set; }
        [DispId(-2147397616)]
        short _xWidth { [MethodImpl(MethodImplOptions.InternalCall)][TypeLibFunc(TypeLibFuncFlags.FHidden)][DispId(-2147397616)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397616)][TypeLibFunc(TypeLibFuncFlags.FHidden)][param: In] set; }
        [DispId(-2147397628)]
        bool Selected { [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397628)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397628)][param: In] set; }
        /// <summary>
        /// GetMultiState returns a typed interface pointer, while SetMultiState accepts and returns
        /// an untyped IDispatch object, which the caller must cast or bind late.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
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
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// Rotation is a 16-bit short like the hidden geometry members, so larger values cannot be
        /// assigned without narrowing first.
        /// </summary>
        [DispId(65561)]
        short Rotation { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65561)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(65561)][param: In] set; }
        [DispId(-2147397626)]
        bool Visible { [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397626)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397626)][param: In] set; }
        [DispId(-2147397627)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397627)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(-2147397627)][param: In] set; }
        [DispId(65562)]
        bool EnableScript { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65562)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(65562)][param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The pbFlipType argument marshals as its underlying integer value, so the enum's
        /// numbering must match what the COM side expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65564)]
        bool Flip([In] pbFlipType FlipType);
        /// <summary>
        /// These members use the small DispIds 1 to 9, while the rest use values from 65537 upward.
        /// A late-bound caller that resolves these names gets these numbers, so the two ranges must
        /// not overlap.
        /// </summary>
        [DispId(1)]
        string Image { [MethodImpl(MethodImplOptions.InternalCall)][DispId(1)][return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(2)]
        int ImageIndex { [MethodImpl(MethodImplOptions.InternalCall)][DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(2)][param: In] set; }
        [DispId(3)]
        pbImageFormat LoadFormat { [MethodImpl(MethodImplOptions.InternalCall)][DispId(3)] get; }
        [DispId(4)]
        pbImageFormat SaveFormat { [MethodImpl(MethodImplOptions.InternalCall)][DispId(4)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(4)][param: In] set; }
        [DispId(5)]
        bool Linked { [MethodImpl(MethodImplOptions.InternalCall)][DispId(5)] get; }
        [DispId(6)]
        pbImageSizing ImageSizing { [MethodImpl(MethodImplOptions.InternalCall)][DispId(6)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(6)][param: In] set; }
        [DispId(7)]
        PBImages ImageList { [MethodImpl(MethodImplOptions.InternalCall)][DispId(7)][return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Sizing and Link are optional VARIANTs. C# callers may omit them, and the compiler then
        /// passes Type.Missing, which reaches the COM side as a missing argument rather than as a
        /// default value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void Load([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Sizing, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Link);
        /// <summary>
        /// Format and OverWrite follow the same optional-VARIANT rule as Load, and SaveFormat above
        /// is a separate readable and writable property of the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        void SaveAs([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Format, [In][Optional][MarshalAs(UnmanagedType.Struct)] object OverWrite);
        /// <summary>
        /// TypeModifier is the only string property besides Name that can be written, and both
        /// setters pass the value in as a BSTR.
        /// </summary>
        [DispId(65565)]
        string TypeModifier { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65565)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(65565)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(65566)]
        IDualNamedValues NamedValues { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65566)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65567)]
        IDualLayers Layers { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65567)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65568)]
        IDualConnectionPoints ConnectionPoints { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65568)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65569)]
        bool IsAttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65569)] get; }
        [DispId(65570)]
        bool IsConnected { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65570)] get; }
        /// <summary>
        /// GetConnectors is a method rather than a property, so late-bound callers must invoke it
        /// as a method call; a property get on its DispId would not reach it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65571)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        [DispId(65572)]
        IDualSymbolAttachments SymbolAttachments { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65572)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65573)]
        bool IsAttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65573)] get; }
        /// <summary>
        /// AttachedToSymbol and AttachedToConnector both return IDualSymbol interface pointers.
        /// Callers can check IsAttachedToSymbol or IsAttachedToConnector first to see whether an
        /// attachment exists.
        /// </summary>
        [DispId(65574)]
        IDualSymbol AttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65574)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65575)]
        IDualSymbol AttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)][DispId(65575)][return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// GetPIValue is marshaled as a bare IUnknown pointer, so the managed result is an untyped
        /// object that must be cast to a known interface before use. Each wrapper returned by these
        /// members holds a COM reference until it is released or collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65576)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
