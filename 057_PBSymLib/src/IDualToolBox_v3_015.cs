/*
 * Declares a COM interface that managed code uses to drive an unmanaged toolbox symbol object: its
 * colours, fill and line style, font, name, time range, position and size, visibility, multi-state
 * setup, connections, attachments and current value. There is no managed implementation. Casting a
 * runtime callable wrapper to this type makes the runtime query the COM object for the GUID below,
 * and each member then forwards straight to the native object. No state lives on the managed side,
 * so every read goes back to the COM object and every write takes effect there.
 */
namespace PBSymLib {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The GUID is the interface identifier requested through QueryInterface. If the COM object
    /// does not support it, the cast throws InvalidCastException. ComImport with no InterfaceType
    /// attribute makes the interface dual, so slots start after the IUnknown and IDispatch methods
    /// and follow the members below in declaration order, one slot per accessor. Reordering, adding
    /// or removing a member moves every later slot and calls the wrong native function, even though
    /// the DispIds used by late binding still match.
    /// </summary>
    [Guid("3584CEB4-7B13-4939-AC87-06D79FCCB6E1")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualToolBox_v3_015 : IDualToolBox_v2_3 {
        /// <summary>
        /// Getter and setter share one DispId, and IDispatch tells them apart by invoke kind. The
        /// colour is a 32-bit integer whose encoding is decided on the native side, not here.
        /// </summary>
        [DispId(65537)]
        System.Int32 BackgroundColor {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65537)]
            get;
            // With no PreserveSig, a failing HRESULT from any member becomes an exception, and the
            // native [out, retval] slot becomes the managed return value.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65537)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Uses the same 32-bit colour form as BackgroundColor.
        /// </summary>
        [DispId(65538)]
        System.Int32 FillColor {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65538)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65538)]
            [param: In()]
            set;
        }
        
        [DispId(65539)]
        System.Int32 LineColor {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65539)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65539)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Only a getter is declared, so managed code cannot replace the line-style object; it only
        /// receives a wrapper around the native interface pointer.
        /// </summary>
        [DispId(65540)]
        PBSymLib.IDualLineStyle LineStyle {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65540)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65541)]
        PBSymLib.IDualApplication Application {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65541)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Marshalled as IDispatch, so the result arrives as a plain object. A caller needs a cast
        /// to a known interface, or late binding, to use it.
        /// </summary>
        [DispId(65542)]
        object Container {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65542)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// The BSTR returned by the native side is copied into a managed string, and the marshaller
        /// releases the native buffer.
        /// </summary>
        [DispId(65543)]
        string EndTime {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65543)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(65544)]
        PBSymLib.IDualFont Font {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65544)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Name can be changed through this setter or through SetName. Only SetName reports an
        /// outcome as a bool.
        /// </summary>
        [DispId(65545)]
        string Name {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65545)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65545)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(65546)]
        object Parent {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65546)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Read-only count supplied by the native object; nothing in managed code keeps it in step.
        /// </summary>
        [DispId(65547)]
        System.Int32 PtCount {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65547)]
            get;
        }
        
        [DispId(65548)]
        string StartTime {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65548)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(65549)]
        System.Int32 Type {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65549)]
            get;
        }
        
        /// <summary>
        /// Pairs with GetMultiState and CreateMultiState below, which work with the multi-state
        /// object itself.
        /// </summary>
        [DispId(65550)]
        bool IsMultiState {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65550)]
            get;
        }
        
        /// <summary>
        /// The bool return uses the default COM interop marshalling, a VARIANT_BOOL, so any nonzero
        /// native value comes back as true. The capability identifiers themselves are defined on
        /// the native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65551)]
        bool GetCapability([In()] System.Int32 lCapabilityID);
        
        /// <summary>
        /// The tag number is sent by value, and the tag name comes back as a BSTR copied into a
        /// managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In()] System.Int32 lTagNumber);
        
        /// <summary>
        /// Hidden from type-library browsers but still callable. Both VARIANTs are passed by value
        /// with In, so nothing the callee writes into them reaches the caller; GetValue further
        /// down declares them out instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(65553)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In()] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In()] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        
        /// <summary>
        /// Unlike the Name setter, this returns a bool that the caller can check.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65554)]
        bool SetName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszName);
        
        /// <summary>
        /// Both times cross as BSTRs, and their format is parsed by the native object. StartTime
        /// and EndTime expose the resulting range as read-only strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65555)]
        bool SetTimeRange([In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// The hidden position and size properties are 16-bit, so they only hold -32768 through
        /// 32767. An int coordinate must be cast before assignment, and a value outside that range
        /// cannot be represented.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397625)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397625)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397624)]
        short _xLeft {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397624)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397624)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397623)]
        short _xHeight {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397623)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397623)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397616)]
        short _xWidth {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397616)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397616)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Like Visible and Enabled below, it uses a DispId in the same negative block as the
        /// hidden position properties, but it is not marked hidden.
        /// </summary>
        [DispId(-2147397628)]
        bool Selected {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(-2147397628)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(-2147397628)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Returns the native multi-state object wrapped as an interface. IsMultiState can be read
        /// first to see whether the symbol is in multi-state mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PBSymLib.IDualMultiState GetMultiState();
        
        /// <summary>
        /// Both the argument and the result cross as IDispatch, so the caller may pass any
        /// automation object and must cast the returned object before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65557)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In()] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65558)]
        bool MakeStatic();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65559)]
        bool DefineMSProperties();
        
        /// <summary>
        /// The value is returned as a VARIANT, and the date and status come back through the two
        /// out VARIANTs, so all three arrive as boxed managed objects whose types depend on what
        /// the native side stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// Rotation is a 16-bit short like the hidden position properties, so wider integers must
        /// be cast before assignment.
        /// </summary>
        [DispId(65561)]
        short Rotation {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65561)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65561)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Visible and Enabled are bool properties marshalled as VARIANT_BOOL in both directions.
        /// </summary>
        [DispId(-2147397626)]
        bool Visible {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(-2147397626)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(-2147397626)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397627)]
        bool Enabled {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(-2147397627)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(-2147397627)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// A read-write flag stored and applied on the native object.
        /// </summary>
        [DispId(65562)]
        bool EnableScript {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65562)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65562)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// The tag name is passed as a BSTR, and the new multi-state object is returned already
        /// wrapped as an interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PBSymLib.IDualMultiState CreateMultiState([In()] [MarshalAs(UnmanagedType.BStr)] string TagName);
        
        /// <summary>
        /// The enum crosses as its underlying integer. SVGFlip further down exposes a read-only
        /// value of the same enum type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65564)]
        bool Flip([In()] PBSymLib.pbFlipType FlipType);
        
        /// <summary>
        /// This member and those that follow up to SVGFlip use small DispIds, starting at 1,
        /// instead of the 65537-based series used elsewhere in the interface.
        /// </summary>
        [DispId(1)]
        PBSymLib.pbTBFillStyle FillStyle {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Hidden, but readable and writable through both vtable and late-bound calls.
        /// </summary>
        [DispId(2)]
        string TBSymbolName {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(2)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(3)]
        string CategoryName {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// CategoryName has only a getter, while this hidden file property can also be set.
        /// </summary>
        [DispId(4)]
        string CategoryFile {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(4)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// A 32-bit integer stored and returned by the native object. Any meaning beyond that is up
        /// to the native side.
        /// </summary>
        [DispId(6)]
        System.Int32 TBHandle {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(6)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(6)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Read-only here, so a caller changes orientation through Flip rather than through this
        /// property.
        /// </summary>
        [DispId(7)]
        PBSymLib.pbFlipType SVGFlip {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(7)]
            get;
        }
        
        /// <summary>
        /// A read-write string marshalled as BSTR in both directions.
        /// </summary>
        [DispId(65565)]
        string TypeModifier {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65565)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65565)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Each read returns the native collection behind a runtime callable wrapper.
        /// </summary>
        [DispId(65566)]
        PBSymLib.IDualNamedValues NamedValues {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65566)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65567)]
        PBSymLib.IDualLayers Layers {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65567)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Read-only access to the connection-point collection exposed by the native symbol.
        /// </summary>
        [DispId(65568)]
        PBSymLib.IDualConnectionPoints ConnectionPoints {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65568)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// IsAttachedToConnector and IsConnected are separate native flags, each read through its
        /// own getter.
        /// </summary>
        [DispId(65569)]
        bool IsAttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65569)]
            get;
        }
        
        [DispId(65570)]
        bool IsConnected {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65570)]
            get;
        }
        
        /// <summary>
        /// Declared as a method rather than a property, so late-bound callers invoke it as a method
        /// call under its own DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65571)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PBSymLib.IDualConnectors GetConnectors();
        
        [DispId(65572)]
        PBSymLib.IDualSymbolAttachments SymbolAttachments {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65572)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// IsAttachedToSymbol and AttachedToSymbol are separate getters, so each read makes its own
        /// call to the native object.
        /// </summary>
        [DispId(65573)]
        bool IsAttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65573)]
            get;
        }
        
        [DispId(65574)]
        PBSymLib.IDualSymbol AttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65574)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65575)]
        PBSymLib.IDualSymbol AttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(65575)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Marshalled as IUnknown, so the result is an untyped object. It must be cast to an
        /// interface the native object supports before any member can be called.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(65576)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
