/*
 * Exposes a COM bar symbol object to .NET as an imported class whose members have no managed
 * bodies. Every method, property accessor and event is extern, so each call is forwarded by the
 * runtime to the COM object created for this class's CLSID. That one object is reached through
 * several interfaces. Public members answer calls made on the class and on any listed interface
 * they implement implicitly, while the explicit members answer only after a cast to IDualBar_v3_2,
 * IDualBar_v3_015, IDualBar_v2_3 or IDualSymbol_v2_0. Values cross the boundary as BSTR strings,
 * VARIANT-marshaled objects and interface pointers. Notifications come back through the EBar
 * source interface as managed events. All state lives in the COM object, so every interface view
 * reads and writes the same bar.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Because of ComImport, the Guid is the CLSID that `new BarClass()` hands to COM instead of
    /// running a managed constructor. Creation therefore throws a COMException when no class is
    /// registered for it. ClassInterfaceType.None stops an extra class interface from being
    /// generated, so late-bound callers see only the listed interfaces. ComSourceInterfaces names
    /// EBar as the event source, in a list that separates entries with null characters and ends
    /// with a double null.
    /// </summary>
    [Guid("3B810F77-F689-11CF-9E3D-00AA003DE8D7")]
    [ComSourceInterfaces("PBSymLib.EBar\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class BarClass : IDualBar, Bar, EBar_Event, IDualBar_v3_2, IDualBar_v3_015, IDualBar_v2_3, IDualSymbol_v2_0
    {
        /// <summary>
        /// The result is a COM boolean for a capability number whose meaning the COM object
        /// defines. The signature is not PreserveSig, so a failing HRESULT surfaces as an exception
        /// rather than as false, and callers must handle both outcomes. The DispId is the number
        /// IDispatch callers pass to reach this member, so changing it reroutes late-bound calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        public virtual extern bool GetCapability([In] int lCapabilityID);
        /// <summary>
        /// The tag arrives as a BSTR that the marshaler copies into a managed string and frees. The
        /// COM object decides which tag numbers are valid, and a failure it reports through its
        /// HRESULT becomes an exception here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetTagName([In] int lTagNumber);
        /// <summary>
        /// FHidden only hides this member from type-library browsers, so it can still be called.
        /// Unlike GetValue, it takes the date and status as input VARIANTs rather than handing them
        /// back. The result is a VARIANT boxed into object, so its runtime type depends on what the
        /// COM object supplies.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10011), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        /// <summary>
        /// This is one of two ways to rename the bar, since the versioned interfaces also carry a
        /// Name property with a setter. The argument travels as a BSTR, and a null string marshals
        /// as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10012)]
        public virtual extern bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// Both bounds are strings whose accepted format is up to the COM object. StartTime and
        /// EndTime have only getters, so a time range is changed through this method, or through
        /// SetUTCTimeRange when calling on the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        public virtual extern bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// Dispatch ID 5 sits outside the 0x1000x range used by most public members, as do 7 and 12
        /// on the other tag methods. Late-bound callers depend on these exact numbers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern bool SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpcstrTagName);
        /// <summary>
        /// The typed result is wrapped in a runtime callable wrapper. That wrapper holds a COM
        /// reference to the multi-state object until it is collected or released with
        /// Marshal.ReleaseComObject.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
        public virtual extern IDualMultiState GetMultiState();
        /// <summary>
        /// Both the argument and the result are untyped IDispatch pointers, unlike the typed
        /// IDualMultiState used by GetMultiState and CreateMultiState. The caller must cast the
        /// returned object to the interface it expects. A managed object passed in is exposed to
        /// COM through a COM-callable wrapper.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)]
        public virtual extern object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        /// <summary>
        /// This takes no arguments, and any error reported through the HRESULT arrives as an
        /// exception rather than a false result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        public virtual extern bool MakeStatic();
        /// <summary>
        /// Like MakeStatic, this reports success as a COM boolean, and a failing HRESULT throws
        /// instead of returning false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        public virtual extern bool DefineMSProperties();
        /// <summary>
        /// The value is the return, while the date and status come back through out VARIANTs that
        /// the marshaler assigns on return. Their runtime types are set by the COM object, so test
        /// them before casting, for example `object v = bar.GetValue(out var d, out var s);` and
        /// then `d as DateTime?`.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// This takes a tag name and returns a typed interface, where GetMultiState takes nothing.
        /// The returned wrapper holds its own COM reference, just as the one from GetMultiState
        /// does.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001b)]
        public virtual extern IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The enum crosses the boundary as its underlying integer. C# does not restrict enum
        /// values, so an undefined value such as `(pbFlipType)99` still reaches the COM object
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001c)]
        public virtual extern bool Flip([In] pbFlipType FlipType);
        /// <summary>
        /// Connectors are also exposed through IDualBar_v3_2 and IDualBar_v3_015, but not through
        /// IDualBar_v2_3.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10023)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualConnectors GetConnectors();
        /// <summary>
        /// The result is returned as a raw IUnknown object. Casting it to a COM interface performs
        /// QueryInterface and throws InvalidCastException when the object does not support that
        /// interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10028)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetPIValue();
        /// <summary>
        /// This works like SetTagName plus a pbTagInfoType argument. This method,
        /// GetResolvedTagName and SetUTCTimeRange have no explicit versioned counterparts in this
        /// class. They are reached through the class itself or through an interface these public
        /// members implement implicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        public virtual extern bool SetTagNameWithTagInfoType([In, MarshalAs(UnmanagedType.BStr)] string lpszTagName, [In] pbTagInfoType lType);
        /// <summary>
        /// This takes the same integer argument and returns the same string shape as GetTagName,
        /// but it is a distinct COM member with dispatch ID 12.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        public virtual extern string GetResolvedTagName([In] int lTagNumber);
        /// <summary>
        /// The bounds are passed as doubles, so nothing is parsed on the managed side and the
        /// values go through to the COM object unchanged. SetTimeRange is the string form of this
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1002b)]
        public virtual extern bool SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);

        // Properties
        extern int IDualBar_v3_2.BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// This IDualBar_v3_2 block begins with BackgroundColor just above and re-declares the
        /// bar's colour, geometry, tag and attachment members for that interface. Colours are plain
        /// ints whose encoding belongs to the COM object. Each accessor is a separate COM call, so
        /// a read followed by a write is not atomic with respect to other users of the object.
        /// </summary>
        extern int IDualBar_v3_2.FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualBar_v3_2.LineColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// LineStyle has no setter, so the returned interface is the only handle to the line style
        /// on this view.
        /// </summary>
        extern IDualLineStyle IDualBar_v3_2.LineStyle { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Application comes back typed, while Container and Parent arrive as untyped IDispatch
        /// objects. Those two must be cast or called late-bound.
        /// </summary>
        extern IDualApplication IDualBar_v3_2.Application { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern object IDualBar_v3_2.Container { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// EndTime is read-only here, as is StartTime, and SetTimeRange is the writer on this view.
        /// </summary>
        extern string IDualBar_v3_2.EndTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern IDualFont IDualBar_v3_2.Font { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The Name setter and SetName both pass the name as a BSTR.
        /// </summary>
        extern string IDualBar_v3_2.Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern object IDualBar_v3_2.Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// PtCount is read-only, so it can be read but not set through this interface.
        /// </summary>
        extern int IDualBar_v3_2.PtCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern string IDualBar_v3_2.StartTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IDualBar_v3_2.Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualBar_v3_2.IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// These explicit members carry no DispId. Calls through an IDualBar_v3_2 reference are
        /// dispatched via that interface, not through the public GetCapability above, even though
        /// both reach the same COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_2.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualBar_v3_2.GetTagName([In] int lTagNumber);
        /// <summary>
        /// This is the same hidden input-only variant as the public _xGetValue, reached here only
        /// through the IDualBar_v3_2 view.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualBar_v3_2._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_2.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_2.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// The hidden _x geometry properties are 16-bit. This view also has int Top, Left, Height
        /// and Width further down. A position of 40000 fits Top but not _xTop, because short stops
        /// at 32767 and an unchecked cast `(short)40000` would wrap to -25536.
        /// </summary>
        extern short IDualBar_v3_2._xTop { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualBar_v3_2._xLeft { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualBar_v3_2._xHeight { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualBar_v3_2._xWidth { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        /// <summary>
        /// Selected is readable and writable, and each access is its own COM call.
        /// </summary>
        extern bool IDualBar_v3_2.Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// Lower, Start and Upper are VARIANTs, so the boxed type decides what the COM object
        /// receives. Passing 100 sends a 32-bit integer VARIANT, while 100.0 sends a double.
        /// Whether a given type is accepted depends on the COM object.
        /// </summary>
        extern object IDualBar_v3_2.Lower { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        /// <summary>
        /// Orientation is a plain int whose valid values are defined by the COM object.
        /// </summary>
        extern int IDualBar_v3_2.Orientation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern object IDualBar_v3_2.Start { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        extern object IDualBar_v3_2.Upper { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        /// <summary>
        /// This explicit SetTagName has no counterpart here for SetTagNameWithTagInfoType. Tag info
        /// types are therefore set only through the public method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_2.SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpcstrTagName);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualBar_v3_2.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualBar_v3_2.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_2.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_2.DefineMSProperties();
        /// <summary>
        /// As with the public GetValue, both out VARIANTs are filled on return, and their contents
        /// must be type-checked by the caller.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IDualBar_v3_2.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// Rotation is a short, so values are limited to -32768 through 32767.
        /// </summary>
        extern short IDualBar_v3_2.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// Visible, Enabled and EnableScript are independent booleans, each read and written
        /// through its own COM call.
        /// </summary>
        extern bool IDualBar_v3_2.Visible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualBar_v3_2.Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualBar_v3_2.EnableScript { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// This is the explicit form of CreateMultiState for this interface, and it returns a
        /// wrapper that holds a COM reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualBar_v3_2.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_2.Flip([In] pbFlipType FlipType);
        /// <summary>
        /// DataPoint is read-only and returns a typed interface wrapper.
        /// </summary>
        extern IDualDataPoint IDualBar_v3_2.DataPoint { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// TypeModifier exists on IDualBar_v3_2 and IDualBar_v3_015 but not on IDualBar_v2_3.
        /// </summary>
        extern string IDualBar_v3_2.TypeModifier { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// NamedValues, Layers and ConnectionPoints are read-only collection interfaces. The v2_3
        /// view does not declare them.
        /// </summary>
        extern IDualNamedValues IDualBar_v3_2.NamedValues { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualLayers IDualBar_v3_2.Layers { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualConnectionPoints IDualBar_v3_2.ConnectionPoints { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Each attachment flag has a matching getter, for example IsAttachedToConnector with
        /// AttachedToConnector. What that getter returns when the flag is false is up to the COM
        /// object, and a null interface pointer marshals to null.
        /// </summary>
        extern bool IDualBar_v3_2.IsAttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualBar_v3_2.IsConnected { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualBar_v3_2.GetConnectors();
        extern IDualSymbolAttachments IDualBar_v3_2.SymbolAttachments { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern bool IDualBar_v3_2.IsAttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// AttachedToSymbol and AttachedToConnector both return IDualSymbol, so one type serves
        /// whichever object the bar is attached to.
        /// </summary>
        extern IDualSymbol IDualBar_v3_2.AttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualSymbol IDualBar_v3_2.AttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// As on the class, the result is an untyped IUnknown object that must be cast to an
        /// interface, which triggers QueryInterface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IDualBar_v3_2.GetPIValue();
        /// <summary>
        /// Of the three versioned bar views declared here, only IDualBar_v3_2 declares Top, Left,
        /// Height and Width as 32-bit ints. Callers using the other views are limited to the 16-bit
        /// _x forms.
        /// </summary>
        extern int IDualBar_v3_2.Top { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualBar_v3_2.Left { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualBar_v3_2.Height { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualBar_v3_2.Width { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// IDualBar_v3_015 declares the same members as IDualBar_v3_2 except the int Top, Left,
        /// Height and Width. Code written against this view handles geometry only through shorts.
        /// </summary>
        extern int IDualBar_v3_015.BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualBar_v3_015.FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualBar_v3_015.LineColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern IDualLineStyle IDualBar_v3_015.LineStyle { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualApplication IDualBar_v3_015.Application { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern object IDualBar_v3_015.Container { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern string IDualBar_v3_015.EndTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern IDualFont IDualBar_v3_015.Font { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern string IDualBar_v3_015.Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern object IDualBar_v3_015.Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern int IDualBar_v3_015.PtCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern string IDualBar_v3_015.StartTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IDualBar_v3_015.Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualBar_v3_015.IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Calls through an IDualBar_v3_015 reference reach the COM object through that interface's
        /// own slots. These explicit members are therefore separate from the public ones even
        /// though the signatures match.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_015.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualBar_v3_015.GetTagName([In] int lTagNumber);
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualBar_v3_015._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_015.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_015.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// On this view the hidden short properties are the only geometry members, so values beyond
        /// 32767 cannot be expressed.
        /// </summary>
        extern short IDualBar_v3_015._xTop { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualBar_v3_015._xLeft { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualBar_v3_015._xHeight { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualBar_v3_015._xWidth { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern bool IDualBar_v3_015.Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// Lower, Start and Upper carry VARIANTs here too, so the boxed runtime type chooses the
        /// VARIANT type that is sent.
        /// </summary>
        extern object IDualBar_v3_015.Lower { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        extern int IDualBar_v3_015.Orientation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern object IDualBar_v3_015.Start { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        extern object IDualBar_v3_015.Upper { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_015.SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpcstrTagName);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern IDualMultiState IDualBar_v3_015.GetMultiState();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IDualBar_v3_015.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_015.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_015.DefineMSProperties();
        /// <summary>
        /// The out VARIANTs for the date and status behave as in the public GetValue.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IDualBar_v3_015.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        extern short IDualBar_v3_015.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualBar_v3_015.Visible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualBar_v3_015.Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualBar_v3_015.EnableScript { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern IDualMultiState IDualBar_v3_015.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v3_015.Flip([In] pbFlipType FlipType);
        extern IDualDataPoint IDualBar_v3_015.DataPoint { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// TypeModifier is read and written as a BSTR on this view, just as on IDualBar_v3_2.
        /// </summary>
        extern string IDualBar_v3_015.TypeModifier { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern IDualNamedValues IDualBar_v3_015.NamedValues { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualLayers IDualBar_v3_015.Layers { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualConnectionPoints IDualBar_v3_015.ConnectionPoints { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern bool IDualBar_v3_015.IsAttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualBar_v3_015.IsConnected { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualBar_v3_015.GetConnectors();
        extern IDualSymbolAttachments IDualBar_v3_015.SymbolAttachments { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern bool IDualBar_v3_015.IsAttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern IDualSymbol IDualBar_v3_015.AttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualSymbol IDualBar_v3_015.AttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// GetPIValue is present on IDualBar_v3_015 and IDualBar_v3_2 but absent from
        /// IDualBar_v2_3.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IDualBar_v3_015.GetPIValue();
        /// <summary>
        /// IDualBar_v2_3 is the smallest bar view. It stops after DataPoint, with no TypeModifier,
        /// NamedValues, Layers, connection or attachment members, GetConnectors or GetPIValue. Code
        /// holding only this interface must cast to a later view to reach them.
        /// </summary>
        extern int IDualBar_v2_3.BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualBar_v2_3.FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualBar_v2_3.LineColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern IDualLineStyle IDualBar_v2_3.LineStyle { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern IDualApplication IDualBar_v2_3.Application { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern object IDualBar_v2_3.Container { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern string IDualBar_v2_3.EndTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern IDualFont IDualBar_v2_3.Font { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern string IDualBar_v2_3.Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern object IDualBar_v2_3.Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern int IDualBar_v2_3.PtCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern string IDualBar_v2_3.StartTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IDualBar_v2_3.Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualBar_v2_3.IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v2_3.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualBar_v2_3.GetTagName([In] int lTagNumber);
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualBar_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v2_3.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v2_3.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// This view has no int geometry, so its geometry members are limited to the 16-bit range.
        /// </summary>
        extern short IDualBar_v2_3._xTop { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualBar_v2_3._xLeft { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualBar_v2_3._xHeight { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualBar_v2_3._xWidth { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern bool IDualBar_v2_3.Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// Lower is VARIANT-typed here as well, so boxing decides the type that reaches the COM
        /// object.
        /// </summary>
        extern object IDualBar_v2_3.Lower { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        extern int IDualBar_v2_3.Orientation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern object IDualBar_v2_3.Start { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        extern object IDualBar_v2_3.Upper { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v2_3.SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpcstrTagName);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualBar_v2_3.GetMultiState();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IDualBar_v2_3.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v2_3.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v2_3.DefineMSProperties();
        /// <summary>
        /// The date and status out parameters are assigned by the marshaler on return, as in the
        /// other GetValue declarations.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualBar_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        extern short IDualBar_v2_3.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualBar_v2_3.Visible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualBar_v2_3.Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualBar_v2_3.EnableScript { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern IDualMultiState IDualBar_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The enum value passes through as its integer, just as with the public Flip.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualBar_v2_3.Flip([In] pbFlipType FlipType);
        extern IDualDataPoint IDualBar_v2_3.DataPoint { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Only five IDualSymbol_v2_0 members are implemented explicitly here: GetCapability,
        /// GetTagName, _xGetValue, SetName and SetTimeRange.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_0.GetCapability([In] int lCapabilityID);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern string IDualSymbol_v2_0.GetTagName([In] int lTagNumber);
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualSymbol_v2_0._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        /// <summary>
        /// SetName through IDualSymbol_v2_0 is another entry point to naming the same COM object
        /// that the bar views rename.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_0.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_0.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Adding a handler goes through EBar_Event, which subscribes to the COM object's EBar
        /// source through connection points. The handler then runs whenever the COM object raises
        /// Click, and removing it unsubscribes.
        /// </summary>
        public virtual extern event EBar_ClickEventHandler Click;
        /// <summary>
        /// BeforeRightClick is a separate source event with its own delegate type, so a Click
        /// handler does not receive it.
        /// </summary>
        public virtual extern event EBar_BeforeRightClickEventHandler BeforeRightClick;
        /// <summary>
        /// BeforeDoubleClick has its own delegate type, so handlers are attached to it
        /// independently of Click.
        /// </summary>
        public virtual extern event EBar_BeforeDoubleClickEventHandler BeforeDoubleClick;
        /// <summary>
        /// Move is raised by the COM object. Writing geometry properties from inside its handler
        /// makes further COM calls on the same object.
        /// </summary>
        public virtual extern event EBar_MoveEventHandler Move;
        /// <summary>
        /// BeforeDelete is subscribed independently of the other events, with its own delegate
        /// type.
        /// </summary>
        public virtual extern event EBar_BeforeDeleteEventHandler BeforeDelete;
        /// <summary>
        /// StateChanged is a separate subscription from DataUpdate, and each delivers only its own
        /// notification.
        /// </summary>
        public virtual extern event EBar_StateChangedEventHandler StateChanged;
        /// <summary>
        /// MouseOver and MouseOut are distinct events, so tracking hover needs a handler on both.
        /// </summary>
        public virtual extern event EBar_MouseOverEventHandler MouseOver;
        public virtual extern event EBar_MouseOutEventHandler MouseOut;
        /// <summary>
        /// ToolTipText has its own delegate type, and any data passed to the handler is defined by
        /// that type.
        /// </summary>
        public virtual extern event EBar_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// TimeRangeChange and TimeRangeChangeUTC are separate subscriptions, and a handler on one
        /// is not attached to the other.
        /// </summary>
        public virtual extern event EBar_TimeRangeChangeEventHandler TimeRangeChange;
        /// <summary>
        /// DataUpdate handlers run when the COM object raises this event on the EBar source.
        /// </summary>
        public virtual extern event EBar_DataUpdateEventHandler DataUpdate;
        /// <summary>
        /// This is the UTC counterpart of TimeRangeChange, mirroring how SetUTCTimeRange pairs with
        /// SetTimeRange, and it needs its own handler.
        /// </summary>
        public virtual extern event EBar_TimeRangeChangeUTCEventHandler TimeRangeChangeUTC;
    }
}
