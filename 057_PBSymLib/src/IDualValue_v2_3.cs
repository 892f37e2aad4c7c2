/*
 * Declares, for managed callers, a COM dual interface to a native object that has appearance
 * settings (colors, font, line style, position, size, rotation, visibility), a name and tag, a
 * time range, a number format, multi-state objects and a current value with date and status. No
 * member has a managed body. An early-bound C# call goes through the vtable slot set by the
 * member's place in the declaration order, while a late-bound caller reaches the same member
 * through IDispatch using its DispId. Getters such as Application, Container, Parent, Font,
 * LineStyle and DataPoint return further COM objects wrapped for managed use, so callers move from
 * this object to related ones by reading these properties.
 */
namespace PBSymLib {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport with this GUID makes a cast of a COM object to this interface call QueryInterface
    /// for exactly this interface id, and the cast throws InvalidCastException if the object lacks
    /// it, so the GUID must stay equal to the native id. FDual and FDispatchable mark the interface
    /// as reachable both through the vtable and through IDispatch. FHidden keeps it out of object
    /// browsers.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("1E163A08-4166-11D4-BDFA-00C04F396A09")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute((System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | (System.Runtime.InteropServices.TypeLibTypeFlags.FDual | (System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable))))]
    public interface IDualValue_v2_3 : IDualValue_v2_1 {
        
        /// <summary>
        /// Vtable slots come only from the order of members declared in this interface, after the
        /// IUnknown and IDispatch methods, and not from IDualValue_v2_1. Moving, inserting or
        /// removing any member here shifts every later slot, and calls then land on the wrong
        /// native method.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65537)]
        int BackgroundColor {
            // The getter and setter carry the same DispId as the property. A late-bound read and
            // write therefore both address this one id and differ only in the property-get or
            // property-put flag.
            [System.Runtime.InteropServices.DispIdAttribute(65537)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // [In] makes the value travel only from caller to native object. Nothing is copied
            // back after the setter returns.
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.DispIdAttribute(65537)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Uses the same 32-bit get and put pattern as BackgroundColor, but has its own DispId.
        /// Swapping DispIds between these color properties would make late-bound callers change the
        /// wrong color while early-bound callers stay correct.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65538)]
        int FillColor {
            [System.Runtime.InteropServices.DispIdAttribute(65538)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.DispIdAttribute(65538)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Another int get and put pair. Its vtable slot is the fifth one after the IDispatch
        /// methods, because BackgroundColor and FillColor each take two slots before it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65539)]
        int LineColor {
            [System.Runtime.InteropServices.DispIdAttribute(65539)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.DispIdAttribute(65539)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Read-only here because no setter is declared. The returned pointer is marshaled as
        /// UnmanagedType.Interface, so the caller gets a wrapper already typed as IDualLineStyle
        /// and needs no further cast.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65540)]
        IDualLineStyle LineStyle {
            [System.Runtime.InteropServices.DispIdAttribute(65540)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only link to the application object, returned as an IDualApplication wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65541)]
        IDualApplication Application {
            [System.Runtime.InteropServices.DispIdAttribute(65541)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Marshaled as IDispatch and typed object. Callers must cast it to a known COM interface
        /// or use late binding to use it. A null pointer from the native side arrives as null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65542)]
        object Container {
            [System.Runtime.InteropServices.DispIdAttribute(65542)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only BSTR converted to a .NET string. In this interface, SetTimeRange is the only
        /// member that takes an end time as input.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65543)]
        string EndTime {
            [System.Runtime.InteropServices.DispIdAttribute(65543)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only reference to a font object returned as an IDualFont wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65544)]
        IDualFont Font {
            [System.Runtime.InteropServices.DispIdAttribute(65544)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Name can be written through this setter or through SetName. The setter reports nothing
        /// back, but SetName returns a bool that the caller can check.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65545)]
        string Name {
            [System.Runtime.InteropServices.DispIdAttribute(65545)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // MarshalAs BStr copies the managed string into a newly allocated BSTR for the call,
            // and the marshaler frees it afterwards.
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(65545)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Returned as an IDispatch typed object, like Container, so it needs a cast or late
        /// binding before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65546)]
        object Parent {
            [System.Runtime.InteropServices.DispIdAttribute(65546)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only 32-bit count with no setter in this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65547)]
        int PtCount {
            [System.Runtime.InteropServices.DispIdAttribute(65547)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only BSTR that forms a pair with EndTime. Both are given as strings to
        /// SetTimeRange.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65548)]
        string StartTime {
            [System.Runtime.InteropServices.DispIdAttribute(65548)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only int. The meaning of its values is not defined in this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65549)]
        int Type {
            [System.Runtime.InteropServices.DispIdAttribute(65549)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// A read-only flag kept next to the multi-state members GetMultiState, SetMultiState,
        /// CreateMultiState and DefineMSProperties.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65550)]
        bool IsMultiState {
            [System.Runtime.InteropServices.DispIdAttribute(65550)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// PreserveSig is not set, so a failing HRESULT is thrown as an exception, typically
        /// COMException. The bool result is the native [out, retval] value, marshaled as
        /// VARIANT_BOOL because this is a COM interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65551)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetCapability([System.Runtime.InteropServices.In()] int lCapabilityID);
        
        /// <summary>
        /// Sends an int and receives a BSTR that arrives as a .NET string. What the number indexes
        /// is left to the native side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65552)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        string GetTagName([System.Runtime.InteropServices.In()] int lTagNumber);
        
        /// <summary>
        /// Hidden from type browsers. Both VARIANT arguments go in only, so unlike GetValue the
        /// caller's date and status objects are never written back. The result comes back as a
        /// VARIANT converted to a boxed .NET value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65553)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object _xGetValue([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrDate, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrStatus);
        
        /// <summary>
        /// Returns VARIANT_BOOL as bool. A failing HRESULT raises an exception instead of returning
        /// false.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65554)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetName([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszName);
        
        /// <summary>
        /// Passes both times as BSTRs in one call. Each .NET string is copied into its own BSTR for
        /// the call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65555)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTimeRange([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszStartTime, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// Hidden 16-bit property with a negative DispId. Late-bound callers must use this exact
        /// id, and early-bound callers depend only on the member's position.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397625)]
        short _xTop {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397625)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397625)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Same hidden short get and put pattern as _xTop, with the next DispId. As with the other
        /// members, its place in the order fixes its vtable slot.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397624)]
        short _xLeft {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397624)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397624)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Hidden short property. Values outside the short range cannot be passed because the
        /// managed type is 16-bit.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397623)]
        short _xHeight {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397623)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397623)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Hidden short property whose DispId does not follow straight on from _xHeight. That is
        /// harmless, because the vtable slot depends only on declaration order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397616)]
        short _xWidth {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397616)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397616)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Bool get and put marshaled as VARIANT_BOOL, where true travels as -1 and false as 0.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397628)]
        bool Selected {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397628)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397628)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// The DispIds from 1 to 5 (NumberFormat, DisplayPointName, DisplayTimeStamp, SetTagName,
        /// DataPoint) sit among the other members in declaration order. For example, a late-bound
        /// read of this property calls IDispatch::Invoke with id 1 and the property-get flag.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        string NumberFormat {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Typed short rather than bool, so any 16-bit value passes through unchanged in both
        /// directions.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        short DisplayPointName {
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Another short get and put pair with DispId 3, marshaled the same way as
        /// DisplayPointName.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        short DisplayTimeStamp {
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Takes a BSTR tag name and returns VARIANT_BOOL. It can be compared with GetTagName,
        /// which reads a tag name by number instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTagName([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszTagName);
        
        /// <summary>
        /// Returns an interface pointer wrapped as IDualMultiState, with no arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65556)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IDualMultiState GetMultiState();
        
        /// <summary>
        /// Accepts and returns IDispatch pointers typed object. Passing null sends a null pointer,
        /// and a returned null arrives as null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65557)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object SetMultiState([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object idisp);
        
        /// <summary>
        /// No arguments. The bool result is the retval, and failures surface as exceptions because
        /// PreserveSig is not set.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65558)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool MakeStatic();
        
        /// <summary>
        /// No arguments, bool result. It is marshaled the same way as MakeStatic.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65559)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        
        /// <summary>
        /// Both out parameters are filled from VARIANTs when the call returns, and the value itself
        /// is the retval VARIANT. Each VARIANT becomes a boxed .NET value: for example, a VT_R8
        /// arrives as a boxed double and a VT_DATE as a DateTime.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65560)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrDate, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// Short get and put pair. Only 16-bit values fit.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65561)]
        short Rotation {
            [System.Runtime.InteropServices.DispIdAttribute(65561)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.DispIdAttribute(65561)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Bool get and put pair using a negative DispId. Late-bound callers must match this id
        /// exactly.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397626)]
        bool Visible {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397626)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397626)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Uses the negative DispId next to the one for Visible. Otherwise it is marshaled the same
        /// way as Visible.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397627)]
        bool Enabled {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397627)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397627)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Bool get and put pair in the positive DispId range.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65562)]
        bool EnableScript {
            [System.Runtime.InteropServices.DispIdAttribute(65562)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.DispIdAttribute(65562)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Takes the tag name as a BSTR and returns a new reference wrapped as IDualMultiState. It
        /// is the only member here that creates a multi-state object from a name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65563)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IDualMultiState CreateMultiState([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string TagName);
        
        /// <summary>
        /// The pbFlipType argument is passed by value as its underlying integer. The bool retval
        /// and exception behavior match the other bool methods here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65564)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Flip([System.Runtime.InteropServices.In()] pbFlipType FlipType);
        
        /// <summary>
        /// Last vtable slot, so any member added after it must also be added after it on the native
        /// side. Read-only, and returned as an IDualDataPoint wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        IDualDataPoint DataPoint {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
