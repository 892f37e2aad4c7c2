/*
 * Declares two COM interop views of a bitmap symbol object: a late version that inherits from
 * IDualSymbol_v2_3 and a current one that inherits from IDualBitmap_v3_015. Neither interface has
 * a managed body. Every member is marked InternalCall, so the runtime forwards each call to the
 * underlying COM object through a runtime-callable wrapper. Because the interfaces are dual, a
 * call can be bound early through the vtable or late through IDispatch using the DispId on each
 * member. In a ComImport interface the vtable slots follow declaration order, so members must not
 * be reordered, inserted or removed.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the interface identifier the wrapper passes to QueryInterface when casting a COM
    /// object to this type. FHidden only hides the interface from type-library browsers and does
    /// not change how calls are made.
    /// </summary>
    [ComImport, Guid("1E163A0E-4166-11D4-BDFA-00C04F396A09"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
    public interface IDualBitmap_v2_3 : IDualSymbol_v2_3
    {
        /// <summary>
        /// The colour properties travel as plain 32-bit integers. The [param: In] on each setter
        /// marshals the new value one way, into the COM object.
        /// </summary>
        [DispId(0x10001)]
        int BackgroundColor { [DispId(0x10001), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(0x10001), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(0x10002)]
        int FillColor { [DispId(0x10002), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] set; }

        [DispId(0x10003)]
        int LineColor { [DispId(0x10003), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(0x10003), MethodImpl(MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// LineStyle has a getter only. The returned IDualLineStyle is a COM interface pointer
        /// wrapped in its own runtime-callable wrapper, so changes made through it act on the COM
        /// object rather than on a copy.
        /// </summary>
        [DispId(0x10004)]
        PBSymLib.IDualLineStyle LineStyle { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x10004), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x10005)]
        PBSymLib.IDualApplication Application { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x10005), MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// Container and Parent are marshalled as bare IDispatch pointers typed object. Callers
        /// must cast them to a concrete interface or use late binding to reach their members.
        /// </summary>
        [DispId(0x10006)]
        object Container { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x10006), MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// StartTime and EndTime are read-only BSTR strings. The only way to change them through
        /// this interface is SetTimeRange, which takes both values in a single call.
        /// </summary>
        [DispId(0x10007)]
        string EndTime { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x10007), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x10008)]
        PBSymLib.IDualFont Font { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x10008), MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// Name can be assigned through this setter or through SetName. SetName returns a bool
        /// result, while the setter reports nothing back.
        /// </summary>
        [DispId(0x10009)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x10009), MethodImpl(MethodImplOptions.InternalCall)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x10009), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(0x1000a)]
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x1000a), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x1000b)]
        int PtCount { [DispId(0x1000b), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x1000c)]
        string StartTime { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x1000c), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x1000d)]
        int Type { [DispId(0x1000d), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x1000e)]
        bool IsMultiState { [DispId(0x1000e), MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// Capability ids and tag numbers are plain integers passed through unchanged. The set of
        /// valid values is decided by the COM object, not by anything in this declaration.
        /// </summary>
        [DispId(0x1000f), MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x10010), MethodImpl(MethodImplOptions.InternalCall)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// _xGetValue takes the date and status as VARIANT inputs and returns a VARIANT. GetValue
        /// instead fills both arguments as outputs. FHidden keeps this form out of type-library
        /// browsers, but it can still be called.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(0x10011)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        /// <summary>
        /// The bool result is returned directly because PreserveSig is not set. A failing HRESULT
        /// from the COM object is therefore raised as an exception rather than reported as false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10012)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        bool SetTimeRange([MarshalAs(UnmanagedType.BStr), In] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// The _x position and size members are 16-bit shorts with FHidden accessors. Their
        /// negative DispIds are used exactly as declared and must match the type library for
        /// late-bound calls to reach the right member.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop { [DispId(-2147397625), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397625), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(-2147397624)]
        short _xLeft { [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397624), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(-2147397624), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(-2147397623)]
        short _xHeight { [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397623)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397623)] set; }

        [DispId(-2147397616)]
        short _xWidth { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397616), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397616), TypeLibFunc(TypeLibFuncFlags.FHidden)] set; }

        /// <summary>
        /// Selected, Visible and Enabled also use negative DispIds. They differ from the _x members
        /// in that their accessors are not hidden.
        /// </summary>
        [DispId(-2147397628)]
        bool Selected { [DispId(-2147397628), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(-2147397628), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x10014), MethodImpl(MethodImplOptions.InternalCall)]
        PBSymLib.IDualMultiState GetMultiState();
        /// <summary>
        /// SetMultiState takes and returns IDispatch pointers. GetMultiState and CreateMultiState
        /// return the typed IDualMultiState interface instead.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(0x10015), MethodImpl(MethodImplOptions.InternalCall)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [DispId(0x10016), MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        bool DefineMSProperties();
        /// <summary>
        /// Both arguments are out VARIANTs, so the caller receives the date and status alongside
        /// the returned value. The caller supplies no input for them.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0x10018), MethodImpl(MethodImplOptions.InternalCall)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [DispId(0x10019)]
        short Rotation { [DispId(0x10019), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(0x10019), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(-2147397626)]
        bool Visible { [DispId(-2147397626), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(-2147397626), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(-2147397627)]
        bool Enabled { [DispId(-2147397627), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(-2147397627), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(0x1001a)]
        bool EnableScript { [DispId(0x1001a), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(0x1001a), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x1001b), MethodImpl(MethodImplOptions.InternalCall)]
        PBSymLib.IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// FlipType is a pbFlipType enum and is marshalled as its underlying integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001c)]
        bool Flip([In] PBSymLib.pbFlipType FlipType);
        /// <summary>
        /// DispIds 1 to 9 number the members that belong to the bitmap itself. The inherited
        /// symbol-style members use the 0x10001 to 0x1001c range.
        /// </summary>
        [DispId(1)]
        string Image { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// ImageIndex is a settable integer, while ImageList returns the PBImages collection
        /// through a COM interface pointer.
        /// </summary>
        [DispId(2)]
        int ImageIndex { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(3)]
        PBSymLib.pbImageFormat LoadFormat { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(4)]
        PBSymLib.pbImageFormat SaveFormat { [DispId(4), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(4), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(5)]
        bool Linked { [DispId(5), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(6)]
        PBSymLib.pbImageSizing ImageSizing { [DispId(6), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(6), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(7)]
        PBSymLib.PBImages ImageList { [return: MarshalAs(UnmanagedType.Interface)] [DispId(7), MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// Sizing and Link are Optional VARIANT parameters. From C# they can be omitted, in which
        /// case the compiler passes Type.Missing, which reaches the COM object as a
        /// missing-argument VARIANT.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In, MarshalAs(UnmanagedType.Struct), Optional] object Sizing, [MarshalAs(UnmanagedType.Struct), Optional, In] object Link);
        /// <summary>
        /// Format and OverWrite follow the same optional VARIANT pattern as Load. SaveFormat is a
        /// separate, settable property of type pbImageFormat.
        /// </summary>
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string FileName, [MarshalAs(UnmanagedType.Struct), Optional, In] object Format, [MarshalAs(UnmanagedType.Struct), In, Optional] object OverWrite);
    }

    /// <summary>
    /// The current interface has its own Guid, distinct from the v2_3 view. It redeclares only
    /// methods, never properties, and each redeclared method keeps the DispId it has in
    /// IDualBitmap_v2_3.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden), Guid("D8967622-C5AC-4FA5-8F40-2B5D750657EA")]
    public interface IDualBitmap : IDualBitmap_v3_015
    {
        /// <summary>
        /// This block repeats the methods of IDualBitmap_v2_3 with identical DispIds and
        /// marshalling. Late-bound calls by id therefore reach the same member through either
        /// interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        string GetTagName([In] int lTagNumber);
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0x10011), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [MarshalAs(UnmanagedType.BStr), In] string lpszEndTime);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
        PBSymLib.IDualMultiState GetMultiState();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(0x10015), MethodImpl(MethodImplOptions.InternalCall)]
        object SetMultiState([MarshalAs(UnmanagedType.IDispatch), In] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        bool MakeStatic();
        [DispId(0x10017), MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        /// <summary>
        /// GetValue has the same out-VARIANT shape here as in the v2_3 view: the date and status
        /// come back through the arguments.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0x10018), MethodImpl(MethodImplOptions.InternalCall)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001b)]
        PBSymLib.IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [DispId(0x1001c), MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In] PBSymLib.pbFlipType FlipType);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In, MarshalAs(UnmanagedType.Struct), Optional] object Sizing, [In, MarshalAs(UnmanagedType.Struct), Optional] object Link);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In, MarshalAs(UnmanagedType.Struct), Optional] object Format, [In, MarshalAs(UnmanagedType.Struct), Optional] object OverWrite);
        /// <summary>
        /// GetConnectors and GetPIValue appear only in this interface, with DispIds 0x10023 and
        /// 0x10028. They are not reachable through the IDualBitmap_v2_3 view.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10023)]
        PBSymLib.IDualConnectors GetConnectors();
        /// <summary>
        /// The return is marshalled as a raw IUnknown pointer typed object. Callers must cast it to
        /// a concrete COM interface before using it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(0x10028), MethodImpl(MethodImplOptions.InternalCall)]
        object GetPIValue();
    }
}
