/*
 * Declares the managed view of a COM dual interface for a rectangle symbol, extending
 * IDualSymbol_v2_3, so .NET code can call a native object through its runtime callable wrapper.
 * Every member is an InternalCall stub with no managed body: each call goes through COM to the
 * native object's vtable, and the DispIds serve callers that bind late through IDispatch. Because
 * PreserveSig is not set, each stub's declared return value is the native method's retval
 * parameter, and a failing HRESULT comes back as a .NET exception. Strings cross as BSTRs,
 * object-typed values as VARIANTs or IDispatch pointers, and bool as VARIANT_BOOL.
 */
namespace PBSymLib {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport means the runtime never implements this interface itself, and the Guid must equal
    /// the native IID exactly, or the QueryInterface for it fails when the wrapper is cast. For a
    /// ComImport interface, the order of members in this declaration sets the vtable slot order, so
    /// inserting, removing or reordering members makes calls land in the wrong native slots.
    /// </summary>
    [ComImport()]
    [Guid("1E163A03-4166-11D4-BDFA-00C04F396A09")]
    [TypeLibType((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
    public interface IDualRectangle_v2_3 : IDualSymbol_v2_3 {
        
        /// <summary>
        /// Each accessor repeats the property's DispId, so Invoke-based callers reach the same
        /// native get and put as vtable callers.
        /// </summary>
        [DispId(0x10001)]
        int BackgroundColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10001)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10001)]
            [param: In()]
            set;
        }
        
        [DispId(0x10002)]
        int FillColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10002)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10002)]
            [param: In()]
            set;
        }
        
        [DispId(0x10003)]
        int LineColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10003)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10003)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// This has only a getter, so the property cannot be replaced from here, and what comes
        /// back is an interface pointer to a separate COM object.
        /// </summary>
        [DispId(0x10004)]
        IDualLineStyle LineStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10004)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(0x10005)]
        IDualApplication Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10005)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Marshalled as a raw IDispatch, this arrives as a plain object, so callers need a cast,
        /// dynamic or reflection to use it.
        /// </summary>
        [DispId(0x10006)]
        object Container {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10006)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// This has no setter; SetTimeRange is the declared way to pass a start and end time in,
        /// both as BSTR strings.
        /// </summary>
        [DispId(0x10007)]
        string EndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10007)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(0x10008)]
        IDualFont Font {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10008)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Name has both a put accessor and the SetName method; the two are separate native entries
        /// with separate DispIds.
        /// </summary>
        [DispId(0x10009)]
        string Name {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10009)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10009)]
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In()]
            set;
        }
        
        [DispId(0x1000a)]
        object Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x1000a)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// PtCount is read-only and reports a count held by the native object, not one computed on
        /// the managed side.
        /// </summary>
        [DispId(0x1000b)]
        int PtCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x1000b)]
            get;
        }
        
        [DispId(0x1000c)]
        string StartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x1000c)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(0x1000d)]
        int Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x1000d)]
            get;
        }
        
        [DispId(0x1000e)]
        bool IsMultiState {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x1000e)]
            get;
        }
        
        /// <summary>
        /// The capability id is a bare int, and the result comes back as a VARIANT_BOOL mapped to
        /// bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1000f)]
        bool GetCapability([In()] int lCapabilityID);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In()] int lTagNumber);
        
        /// <summary>
        /// This hidden variant takes the date and status VARIANTs as inputs, while GetValue further
        /// down receives them as out parameters filled by the callee.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(0x10011)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In()] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In()] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10012)]
        bool SetName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10013)]
        bool SetTimeRange([In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// The hidden position and size properties are 16-bit shorts, so assigning a managed value
        /// needs an explicit narrowing cast, and anything outside -32768 to 32767 wraps.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397625)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397625)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397624)]
        short _xLeft {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397624)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397624)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397623)]
        short _xHeight {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397623)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397623)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397616)]
        short _xWidth {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397616)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397616)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Selected, Visible and Enabled use DispIds outside the 0x10001-based run the other
        /// members follow.
        /// </summary>
        [DispId(-2147397628)]
        bool Selected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397628)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397628)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// GetMultiState returns a typed interface pointer, while SetMultiState takes and returns
        /// bare IDispatch objects, so callers must cast what SetMultiState gives back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10014)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10015)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In()] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10016)]
        bool MakeStatic();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10017)]
        bool DefineMSProperties();
        
        /// <summary>
        /// Both out parameters are VARIANTs that the native side fills; the managed caller gets
        /// them as boxed objects and needs to cast or check their types.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        
        [DispId(0x10019)]
        short Rotation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10019)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x10019)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397626)]
        bool Visible {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397626)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397626)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397627)]
        bool Enabled {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397627)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397627)]
            [param: In()]
            set;
        }
        
        [DispId(0x1001a)]
        bool EnableScript {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x1001a)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x1001a)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// The tag name goes across as a BSTR, and the multi-state object comes back as a typed
        /// interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1001b)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In()] [MarshalAs(UnmanagedType.BStr)] string TagName);
        
        /// <summary>
        /// The enum is marshalled as its underlying integer value, so the native side sees only the
        /// number, not the member name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1001c)]
        bool Flip([In()] pbFlipType FlipType);
        
        /// <summary>
        /// Endpoints uses DispId 1, unlike the 0x10001-based ids of most other members here; any
        /// change must keep it, or late-bound callers that use the id will fail.
        /// </summary>
        [DispId(1)]
        Endpoints Endpoints {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
