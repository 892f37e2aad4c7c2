/*
 * Declares a managed view of a COM dual interface, so .NET code can call a text object's
 * properties and methods. Every member is an InternalCall placeholder with no managed body, and
 * the runtime forwards each call to the underlying COM object. Along the way it converts strings
 * to BSTR, object parameters to VARIANT or IDispatch, and bool to VARIANT_BOOL. Because the
 * interface is dual, callers can bind early through the vtable or late through IDispatch using
 * each member's DispId. A property's getter and setter share one DispId and are told apart by the
 * invoke kind.
 */
namespace PBSymLib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The Guid is the interface identifier the runtime asks for through QueryInterface when a COM
    /// object is cast to this type, and a wrong value makes that cast throw InvalidCastException.
    /// Declaration order fixes the vtable slots used by early-bound calls, so members must not be
    /// reordered, inserted or removed.
    /// </summary>
    [Guid("1E163A07-4166-11D4-BDFA-00C04F396A09")]
    [ComImport()]
    [TypeLibType((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
    public interface IDualText_v2_3 : IDualText_v2_1 {
        
        /// <summary>
        /// Colors travel as plain 32-bit integers with no check on this side, so any int reaches
        /// the COM object. Because no member uses PreserveSig, a failing HRESULT from the COM side
        /// is raised here as a COMException.
        /// </summary>
        [DispId(65537)]
        int BackgroundColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65537)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65537)]
            [param: In()]
            set;
        }
        
        [DispId(65538)]
        int FillColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65538)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65538)]
            [param: In()]
            set;
        }
        
        [DispId(65539)]
        int LineColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65539)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65539)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// LineStyle has only a getter, so the line style object cannot be replaced through this
        /// interface.
        /// </summary>
        [DispId(65540)]
        IDualLineStyle LineStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65540)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65541)]
        IDualApplication Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65541)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Container and Parent are marshaled as IDispatch into a plain object, so callers get a
        /// late-bound reference with no static type and must cast it to a known interface or use
        /// dynamic.
        /// </summary>
        [DispId(65542)]
        object Container {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65542)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        [DispId(65543)]
        string EndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65543)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(65544)]
        IDualFont Font {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65544)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65545)]
        string Name {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65545)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65545)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(65546)]
        object Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65546)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        [DispId(65547)]
        int PtCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65547)]
            get;
        }
        
        [DispId(65548)]
        string StartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65548)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(65549)]
        int Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65549)]
            get;
        }
        
        [DispId(65550)]
        bool IsMultiState {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65550)]
            get;
        }
        
        /// <summary>
        /// Without PreserveSig, the COM method's trailing retval parameter becomes this return
        /// value. Its VARIANT_BOOL result maps zero to false and nonzero to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        bool GetCapability([In()] int lCapabilityID);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In()] int lTagNumber);
        
        /// <summary>
        /// _xGetValue passes date and status as in-only VARIANTs, so anything the COM side writes
        /// into them is not copied back. GetValue further down declares the same pair as out
        /// parameters and is the form that returns them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65553)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In()] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In()] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        bool SetName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszName);
        
        /// <summary>
        /// StartTime and EndTime have getters only, so this call is the one member here that
        /// changes the time range. Both ends are passed as BSTR strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        bool SetTimeRange([In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// These negative DispIds lie outside the sequential range the other members use.
        /// Late-bound callers invoke by these exact numbers, so they must stay unchanged. As 16-bit
        /// shorts, the position and size values are limited to -32768..32767.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397625)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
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
            [DispId(-2147397624)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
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
            [DispId(-2147397616)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397616)]
            [param: In()]
            set;
        }
        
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
        /// A null string is marshaled as a null BSTR in both directions, so the COM side decides
        /// how an absent Contents value is handled.
        /// </summary>
        [DispId(1)]
        string Contents {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// The returned interface pointer is wrapped in a runtime callable wrapper, which keeps the
        /// COM object alive until the wrapper is released or collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        
        /// <summary>
        /// Argument and result are both marshaled as IDispatch, so any COM-visible object can be
        /// passed in. Only the COM side decides what it accepts, and a rejection surfaces as
        /// COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65557)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In()] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65558)]
        bool MakeStatic();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65559)]
        bool DefineMSProperties();
        
        /// <summary>
        /// The value, date and status each come back as a VARIANT converted to a boxed object, for
        /// example VT_DATE becomes DateTime. Callers must pass variables with out and test the
        /// boxed type before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// Rotation is a 16-bit short, so values outside -32768..32767 cannot be passed.
        /// </summary>
        [DispId(65561)]
        short Rotation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65561)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65561)]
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
        
        [DispId(65562)]
        bool EnableScript {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65562)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65562)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// TagName is passed as a BSTR. The new IDualMultiState is returned in its own runtime
        /// callable wrapper under the same lifetime rule as GetMultiState.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In()] [MarshalAs(UnmanagedType.BStr)] string TagName);
        
        /// <summary>
        /// pbFlipType is passed as its underlying integer, so an undefined value cast to the enum
        /// compiles and reaches the COM side unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65564)]
        bool Flip([In()] pbFlipType FlipType);
    }
}
