/*
 * Exposes an unmanaged arc drawing object to managed code as a runtime-callable wrapper. No member
 * here has a managed body, so every method call, property access and event subscription is
 * forwarded by the runtime to the one underlying COM object named by the class GUID. Most members
 * appear several times: once as a public method, then again as an explicit implementation for each
 * interface view the class lists, and every copy goes to that same object. Properties such as
 * colors, geometry, angles, name and time range exist here only on the interface views, so callers
 * reach them by casting an ArcClass reference to one of those interfaces.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PBSymLib
{
    /// <summary>
    /// ComImport tells the runtime this type wraps an existing COM class rather than holding a
    /// managed implementation, so creating an ArcClass asks COM for the object whose class
    /// identifier is the Guid below. A different Guid would create a different object or fail.
    /// TypeLibType marks the class as creatable and as a control. ClassInterface None stops the
    /// runtime from generating an extra class interface. ComSourceInterfaces names EArc as the
    /// outgoing event interface, and its string is a null-separated list that ends with a double
    /// null.
    /// </summary>
    [ComImport]
    [Guid("F7A23B31-C002-11D0-BB43-00AA00BFB45A")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("PBSymLib.EArc\0\0")]
    public class ArcClass : IDualArc, Arc, EArc_Event, IDualArc_v3_7, IDualArc_v3_015, IDualArc_v2_3, IDualSymbol_v2_3
    {
        /// <summary>
        /// InternalCall on an extern member with no body means the runtime supplies the
        /// implementation and forwards the call to the COM object. DispId gives each public member
        /// the dispatch identifier that IDispatch-based, late-bound callers use to name it.
        /// GetCapability passes a capability number by value and returns the object's bool answer.
        /// Which numbers mean anything is decided by the object, not by this wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        public virtual extern bool GetCapability([In] int lCapabilityID);
        /// <summary>
        /// The tag number goes in by value. The name comes back as a BSTR, which the marshaller
        /// copies into a managed string and then frees.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetTagName([In] int lTagNumber);
        /// <summary>
        /// FHidden keeps this member out of type-library browsers. Both arguments are marshalled in
        /// only, as VARIANTs, so nothing the object writes into them reaches the caller. To receive
        /// a date and a status, use GetValue, whose matching parameters are out. The returned
        /// VARIANT arrives as a boxed managed value; for example, a VARIANT holding a double
        /// arrives as a boxed double, and an empty VARIANT arrives as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(65553)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        /// <summary>
        /// The new name crosses as a BSTR. The bool result is produced by the object, and this
        /// wrapper adds no check of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        public virtual extern bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// Both ends of the range are passed as text rather than as DateTime values, so parsing
        /// them and deciding what they mean is left to the object. On every interface view here,
        /// StartTime and EndTime are get-only, so this method is the only member in this class that
        /// takes a start and an end time as input.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        public virtual extern bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// Returns the multistate as a typed IDualMultiState pointer, or null if the object returns
        /// a null interface pointer. SetMultiState, by contrast, deals only in untyped dispatch
        /// objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualMultiState GetMultiState();
        /// <summary>
        /// The argument and the result both travel as IDispatch and surface as plain objects. Any
        /// dispatch-capable object can be passed in. The returned object must be cast before it can
        /// be used through a typed interface such as IDualMultiState, and that cast succeeds only
        /// if the object supports the interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65557)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        /// <summary>
        /// Takes no arguments. Its whole effect is on the COM object's own state, and the outcome
        /// is reported only through the returned bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65558)]
        public virtual extern bool MakeStatic();
        /// <summary>
        /// Like MakeStatic, this takes no input and reports back only a bool from the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65559)]
        public virtual extern bool DefineMSProperties();
        /// <summary>
        /// Unlike _xGetValue, both parameters are out VARIANTs. The object fills them, and the
        /// marshaller converts each one into a managed object. After the call, vrDate and vrStatus
        /// hold whatever runtime types the object chose, so test their types before casting them.
        /// The return VARIANT carries the value and is converted in the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// The tag name goes in as a BSTR. The result comes back as a typed IDualMultiState, or as
        /// null when the object returns a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// pbFlipType is passed by value as its underlying integer. How each flip kind is applied
        /// is up to the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65564)]
        public virtual extern bool Flip([In] pbFlipType FlipType);
        /// <summary>
        /// Returns a connectors collection as a typed interface. The related read-only flags
        /// IsConnected and IsAttachedToConnector are declared here only on the interface views.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65571)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualConnectors GetConnectors();
        /// <summary>
        /// The result is marshalled as a raw IUnknown, so it arrives as a plain object. Casting it
        /// to a COM interface type makes the runtime call QueryInterface, and the cast throws
        /// InvalidCastException if the object does not support that interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65576)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetPIValue();

        /// <summary>
        /// From here up to the events, every member is an explicit interface implementation. None
        /// of them has a public name on ArcClass, so each is reached only through a reference typed
        /// as the interface in its name. The setters mark the value as In, meaning it is passed to
        /// the object and nothing is copied back. Colors are plain ints, and how they are encoded
        /// is up to the object.
        /// </summary>
        extern int IDualArc_v3_7.BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern int IDualArc_v3_7.FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern int IDualArc_v3_7.LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        /// <summary>
        /// Get-only. No different line-style object can be assigned through this view; only the
        /// object's own one can be fetched.
        /// </summary>
        extern IDualLineStyle IDualArc_v3_7.LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Application comes back as a typed interface. Container and Parent, just below, come back
        /// as IDispatch and surface as plain objects that must be cast before typed use.
        /// </summary>
        extern IDualApplication IDualArc_v3_7.Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern object IDualArc_v3_7.Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        /// <summary>
        /// Read-only on this view. The value changes only through calls on the object, such as
        /// SetTimeRange.
        /// </summary>
        extern string IDualArc_v3_7.EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        extern IDualFont IDualArc_v3_7.Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Both the read and the write marshal the name as a BSTR. A null managed string assigned
        /// here crosses as a null BSTR, and what the object does with that is its own choice.
        /// </summary>
        extern string IDualArc_v3_7.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        extern object IDualArc_v3_7.Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        /// <summary>
        /// A read-only int count reported by the object. This view offers no way to change it
        /// directly.
        /// </summary>
        extern int IDualArc_v3_7.PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        extern string IDualArc_v3_7.StartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        extern int IDualArc_v3_7.Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Read-only. It reports the object's multistate condition, while GetMultiState and
        /// CreateMultiState hand back the multistate itself.
        /// </summary>
        extern bool IDualArc_v3_7.IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// These restate the public methods for this interface. Each explicit implementation is a
        /// separate runtime-forwarded method, but a call through the IDualArc_v3_7 view and a call
        /// on the public method both reach the same COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_7.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualArc_v3_7.GetTagName([In] int lTagNumber);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualArc_v3_7._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_7.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_7.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// The _x position and size members are shorts, hidden by FHidden. A short holds only
        /// -32768 to 32767, while this same view also declares int Top, Left, Height and Width
        /// further down, which have no such limit on the managed side.
        /// </summary>
        extern short IDualArc_v3_7._xTop
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualArc_v3_7._xLeft
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualArc_v3_7._xHeight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualArc_v3_7._xWidth
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        /// <summary>
        /// Selected is read and written through this view with no managed caching. Every get asks
        /// the object again, so a value written elsewhere shows up on the next read.
        /// </summary>
        extern bool IDualArc_v3_7.Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        /// <summary>
        /// Same behaviour as the public GetMultiState: the result is typed, or null when the object
        /// returns a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualArc_v3_7.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualArc_v3_7.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_7.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_7.DefineMSProperties();
        /// <summary>
        /// Same out-parameter contract as the public GetValue. The date and status are filled by
        /// the object and must be type-tested by the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualArc_v3_7.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// Rotation is a short, so any value assigned must fit in -32768 to 32767 before it crosses
        /// to the object. Its units are not stated here.
        /// </summary>
        extern short IDualArc_v3_7.Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern bool IDualArc_v3_7.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        /// <summary>
        /// Enabled and EnableScript, just below, are separate bool flags, each read and written
        /// independently on the object.
        /// </summary>
        extern bool IDualArc_v3_7.Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern bool IDualArc_v3_7.EnableScript
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        /// <summary>
        /// Same contract as the public CreateMultiState: the tag name goes in as a BSTR, and a
        /// typed multistate, or null, comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualArc_v3_7.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_7.Flip([In] pbFlipType FlipType);
        /// <summary>
        /// StartAngle and EndAngle, just below, are shorts like Rotation, so each is limited to
        /// -32768 to 32767 on the managed side.
        /// </summary>
        extern short IDualArc_v3_7.StartAngle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern short IDualArc_v3_7.EndAngle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        /// <summary>
        /// Get-only. The endpoints are returned as a separate interface object rather than as
        /// values copied into this wrapper.
        /// </summary>
        extern Endpoints IDualArc_v3_7.Endpoints
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Readable and writable as a BSTR. Among the interfaces implemented here, it appears on
        /// IDualArc_v3_7 and IDualArc_v3_015 but not on IDualArc_v2_3.
        /// </summary>
        extern string IDualArc_v3_7.TypeModifier
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// NamedValues, Layers and ConnectionPoints, just below, are get-only typed collection
        /// interfaces. Changes go through those returned objects, not through assignment here.
        /// </summary>
        extern IDualNamedValues IDualArc_v3_7.NamedValues
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern IDualLayers IDualArc_v3_7.Layers
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern IDualConnectionPoints IDualArc_v3_7.ConnectionPoints
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// IsAttachedToConnector and IsConnected, just below, are read-only flags computed by the
        /// object. GetConnectors returns the related collection itself.
        /// </summary>
        extern bool IDualArc_v3_7.IsAttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        extern bool IDualArc_v3_7.IsConnected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualArc_v3_7.GetConnectors();
        extern IDualSymbolAttachments IDualArc_v3_7.SymbolAttachments
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern bool IDualArc_v3_7.IsAttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// AttachedToSymbol and AttachedToConnector, just below, are both typed as IDualSymbol.
        /// Whatever the arc is attached to is therefore seen through the symbol interface, and a
        /// further cast is needed to reach anything more specific.
        /// </summary>
        extern IDualSymbol IDualArc_v3_7.AttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern IDualSymbol IDualArc_v3_7.AttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Same contract as the public GetPIValue: a raw IUnknown that must be cast, and the cast
        /// throws if the interface is unsupported.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualArc_v3_7.GetPIValue();
        /// <summary>
        /// Among the interfaces implemented here, the int Top, Left, Height and Width occur only on
        /// IDualArc_v3_7. A caller holding IDualArc_v3_015 or IDualArc_v2_3 has only the short _x
        /// forms and their narrower range.
        /// </summary>
        extern int IDualArc_v3_7.Top
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern int IDualArc_v3_7.Left
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern int IDualArc_v3_7.Height
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern int IDualArc_v3_7.Width
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// The IDualArc_v3_015 view repeats the IDualArc_v3_7 members, from BackgroundColor through
        /// GetPIValue, but without the int Top, Left, Height and Width. Each copy is again its own
        /// runtime-forwarded member that goes to the same object.
        /// </summary>
        extern int IDualArc_v3_015.BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern int IDualArc_v3_015.FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern int IDualArc_v3_015.LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern IDualLineStyle IDualArc_v3_015.LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern IDualApplication IDualArc_v3_015.Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern object IDualArc_v3_015.Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        extern string IDualArc_v3_015.EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        extern IDualFont IDualArc_v3_015.Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// As on the other views, Name marshals both ways as a BSTR.
        /// </summary>
        extern string IDualArc_v3_015.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        extern object IDualArc_v3_015.Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        extern int IDualArc_v3_015.PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        extern string IDualArc_v3_015.StartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        extern int IDualArc_v3_015.Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        extern bool IDualArc_v3_015.IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_015.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualArc_v3_015.GetTagName([In] int lTagNumber);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualArc_v3_015._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_015.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_015.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// On this view, position and size exist only as these hidden shorts, so values outside
        /// -32768 to 32767 cannot be expressed through IDualArc_v3_015.
        /// </summary>
        extern short IDualArc_v3_015._xTop
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualArc_v3_015._xLeft
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualArc_v3_015._xHeight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualArc_v3_015._xWidth
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern bool IDualArc_v3_015.Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualArc_v3_015.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualArc_v3_015.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_015.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_015.DefineMSProperties();
        /// <summary>
        /// Same out-parameter contract as the public GetValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualArc_v3_015.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        extern short IDualArc_v3_015.Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern bool IDualArc_v3_015.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern bool IDualArc_v3_015.Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern bool IDualArc_v3_015.EnableScript
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualArc_v3_015.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v3_015.Flip([In] pbFlipType FlipType);
        extern short IDualArc_v3_015.StartAngle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern short IDualArc_v3_015.EndAngle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        /// <summary>
        /// Get-only. It returns the same kind of Endpoints interface object as the other views.
        /// </summary>
        extern Endpoints IDualArc_v3_015.Endpoints
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern string IDualArc_v3_015.TypeModifier
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        extern IDualNamedValues IDualArc_v3_015.NamedValues
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern IDualLayers IDualArc_v3_015.Layers
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern IDualConnectionPoints IDualArc_v3_015.ConnectionPoints
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// As on IDualArc_v3_7, these connection and attachment flags are read-only and are
        /// answered by the object on every read.
        /// </summary>
        extern bool IDualArc_v3_015.IsAttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        extern bool IDualArc_v3_015.IsConnected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualArc_v3_015.GetConnectors();
        extern IDualSymbolAttachments IDualArc_v3_015.SymbolAttachments
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern bool IDualArc_v3_015.IsAttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        extern IDualSymbol IDualArc_v3_015.AttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern IDualSymbol IDualArc_v3_015.AttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Same raw IUnknown result as the public GetPIValue, so the same casting rule applies.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualArc_v3_015.GetPIValue();

        /// <summary>
        /// The IDualArc_v2_3 view stops after Endpoints. It has no TypeModifier, NamedValues,
        /// Layers, connection or attachment members, GetConnectors, GetPIValue or int geometry.
        /// Code holding only this interface must cast to a wider view to reach those, and that cast
        /// works only if the object answers QueryInterface for the wider interface.
        /// </summary>
        extern int IDualArc_v2_3.BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern int IDualArc_v2_3.FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern int IDualArc_v2_3.LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern IDualLineStyle IDualArc_v2_3.LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern IDualApplication IDualArc_v2_3.Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern object IDualArc_v2_3.Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        extern string IDualArc_v2_3.EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        extern IDualFont IDualArc_v2_3.Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        extern string IDualArc_v2_3.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        extern object IDualArc_v2_3.Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        extern int IDualArc_v2_3.PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        extern string IDualArc_v2_3.StartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        extern int IDualArc_v2_3.Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        extern bool IDualArc_v2_3.IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v2_3.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualArc_v2_3.GetTagName([In] int lTagNumber);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualArc_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v2_3.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v2_3.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// As on IDualArc_v3_015, this view's only position and size members are the hidden short
        /// _x forms.
        /// </summary>
        extern short IDualArc_v2_3._xTop
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualArc_v2_3._xLeft
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualArc_v2_3._xHeight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern short IDualArc_v2_3._xWidth
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }
        extern bool IDualArc_v2_3.Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualArc_v2_3.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualArc_v2_3.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v2_3.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v2_3.DefineMSProperties();
        /// <summary>
        /// Same out-parameter contract as the public GetValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualArc_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        extern short IDualArc_v2_3.Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern bool IDualArc_v2_3.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern bool IDualArc_v2_3.Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern bool IDualArc_v2_3.EnableScript
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualArc_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualArc_v2_3.Flip([In] pbFlipType FlipType);
        /// <summary>
        /// StartAngle and EndAngle are shorts here too, readable and writable.
        /// </summary>
        extern short IDualArc_v2_3.StartAngle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern short IDualArc_v2_3.EndAngle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        extern Endpoints IDualArc_v2_3.Endpoints
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// IDualSymbol_v2_3 contributes only methods here, with no properties. They are the same
        /// calls as the public methods, from GetCapability to Flip, so the arc can be handed to
        /// code typed against this interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualSymbol_v2_3.GetTagName([In] int lTagNumber);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualSymbol_v2_3.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.DefineMSProperties();
        /// <summary>
        /// Same out-parameter contract as the public GetValue: vrDate and vrStatus are filled by
        /// the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// The events are public and extern. Through the EArc_Event interface in the class list and
        /// the EArc source named in ComSourceInterfaces, the runtime links managed handlers to the
        /// object's outgoing event interface. Each handler's parameters are set by its
        /// EArc_...EventHandler delegate type.
        /// </summary>
        public virtual extern event EArc_ClickEventHandler Click;
        /// <summary>
        /// BeforeRightClick, BeforeDoubleClick and BeforeDelete follow the same pattern. Their
        /// delegate types define whatever arguments a handler receives.
        /// </summary>
        public virtual extern event EArc_BeforeRightClickEventHandler BeforeRightClick;
        public virtual extern event EArc_BeforeDoubleClickEventHandler BeforeDoubleClick;
        public virtual extern event EArc_MoveEventHandler Move;
        public virtual extern event EArc_BeforeDeleteEventHandler BeforeDelete;
        /// <summary>
        /// StateChanged is declared like the other events. Its handler signature comes from
        /// EArc_StateChangedEventHandler.
        /// </summary>
        public virtual extern event EArc_StateChangedEventHandler StateChanged;
        /// <summary>
        /// MouseOver and MouseOut are separate events, so a handler added to one does not receive
        /// the other.
        /// </summary>
        public virtual extern event EArc_MouseOverEventHandler MouseOver;
        public virtual extern event EArc_MouseOutEventHandler MouseOut;
        /// <summary>
        /// ToolTipText is declared like the others. Any text a handler supplies or receives is
        /// defined by the EArc_ToolTipTextEventHandler delegate.
        /// </summary>
        public virtual extern event EArc_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// TimeRangeChange is the last event on the EArc source. Its arguments are defined by
        /// EArc_TimeRangeChangeEventHandler.
        /// </summary>
        public virtual extern event EArc_TimeRangeChangeEventHandler TimeRangeChange;
    }
}
