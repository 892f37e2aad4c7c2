/*
 * Wraps a COM text symbol object so that .NET code can create it, read and set its properties,
 * call its methods and receive its events. The class is marked ComImport, so creating it asks COM
 * for the object with the class Guid. Every method and property accessor is extern with
 * InternalCall, so the runtime forwards each call to that COM object and no managed body runs. The
 * public methods carry dispatch ids and can be called directly on the class. The properties and
 * the versioned copies of the methods are explicit interface implementations, reachable only
 * through IDualText_v3_015, IDualText_v2_3 or IDualSymbol_v2_0.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PBSymLib {
/// <summary>
/// ClassInterface None means no class interface is generated, so COM clients see only the listed
/// interfaces. The source list string is a null-separated list of interface names ending in a
/// double null, and here it names the single event interface EText. FCanCreate and FControl are
/// type library flags marking the class as creatable and as a control.
/// </summary>
[ComImport, Guid("3B810F81-F689-11CF-9E3D-00AA003DE8D7"), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("PBSymLib.EText\0\0")]
public class TextClass : IDualText, IDualText_v3_015, IDualText_v2_3, Text, EText_Event, IDualSymbol_v2_0 {
    /// <summary>
    /// The int id is passed by value and the bool comes back from the COM object. Because these
    /// members are not marked PreserveSig, a failure HRESULT from the object is thrown as an
    /// exception instead of being returned as false.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
    public virtual extern bool GetCapability([In] int lCapabilityID);
    /// <summary>
    /// Which tag numbers are valid is decided by the COM object; a number it rejects with a failure
    /// HRESULT arrives as an exception, not as a null or empty name.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
    public virtual extern string GetTagName([In] int lTagNumber);
    /// <summary>
    /// Both VARIANT arguments are marked In only, so anything the COM object writes into them never
    /// reaches the caller; GetValue below takes out parameters and hands the date and status back.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10011)]
    public virtual extern object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
    /// <summary>
    /// The name is marshaled as a BSTR, and a null string goes across as a null BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10012)]
    public virtual extern bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
    /// <summary>
    /// StartTime and EndTime are get-only on both versioned interfaces, so code holding this class
    /// changes the range through this call, passing both ends as BSTR strings.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
    public virtual extern bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
    public virtual extern IDualMultiState GetMultiState();
    /// <summary>
    /// Unlike GetMultiState, both the argument and the result travel as untyped IDispatch pointers.
    /// Any IDispatch object can be passed in, and the caller must cast the result.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    public virtual extern object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
    public virtual extern bool MakeStatic();
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
    public virtual extern bool DefineMSProperties();
    /// <summary>
    /// The value, its date and its status all arrive as VARIANTs, so each comes back as object, and
    /// the caller must check the runtime type before casting.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
    public virtual extern object GetValue(out object vrDate, out object vrStatus);
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001b)]
    public virtual extern IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
    /// <summary>
    /// The enum is passed by value as its underlying integer, so casting an arbitrary int to
    /// pbFlipType still compiles and is handed to the COM object unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001c)]
    public virtual extern bool Flip([In] pbFlipType FlipType);
    /// <summary>
    /// The dispatch ids are not contiguous: 0x10018 jumps to 0x1001b, then to 0x10023 and 0x10028.
    /// A late-bound caller must use these exact ids and cannot count members to find them.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10023)]
    public virtual extern IDualConnectors GetConnectors();
    /// <summary>
    /// The result is a raw IUnknown typed as object, the loosest return type in the class; the
    /// caller must cast it to a concrete interface, which makes the runtime query the object for
    /// that interface.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10028)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    public virtual extern object GetPIValue();

    /// <summary>
    /// From here on, the IDualText_v3_015 members are explicit implementations. Properties such as
    /// BackgroundColor exist only once the object is cast to that interface, because the class
    /// exposes no public properties.
    /// </summary>
    extern int IDualText_v3_015.BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern int IDualText_v3_015.FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern int IDualText_v3_015.LineColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    /// <summary>
    /// LineStyle, Application and Font have getters only, so the returned objects cannot be
    /// replaced through this interface.
    /// </summary>
    extern IDualLineStyle IDualText_v3_015.LineStyle { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern IDualApplication IDualText_v3_015.Application { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    /// <summary>
    /// Container and Parent come back as IDispatch typed as object, so their concrete type is known
    /// only at run time.
    /// </summary>
    extern object IDualText_v3_015.Container { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    extern string IDualText_v3_015.EndTime { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern IDualFont IDualText_v3_015.Font { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    /// <summary>
    /// Name has a setter that returns nothing, while SetName takes the same string and returns a
    /// bool from the COM object.
    /// </summary>
    extern string IDualText_v3_015.Name { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern object IDualText_v3_015.Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    extern int IDualText_v3_015.PtCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern string IDualText_v3_015.StartTime { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern int IDualText_v3_015.Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    /// <summary>
    /// IsMultiState is read-only here; the multi-state object itself is reached through
    /// GetMultiState, CreateMultiState or SetMultiState.
    /// </summary>
    extern bool IDualText_v3_015.IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    /// <summary>
    /// These methods have the same signatures as the public ones above, but a call through an
    /// IDualText_v3_015 reference goes to that interface's slot on the COM object.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v3_015.GetCapability([In] int lCapabilityID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern string IDualText_v3_015.GetTagName([In] int lTagNumber);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern object IDualText_v3_015._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v3_015.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v3_015.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
    /// <summary>
    /// _xTop, _xLeft, _xHeight and _xWidth are 16-bit shorts, so only -32768 to 32767 fits. An int
    /// of 40000 cast down in an unchecked context silently wraps to -25536.
    /// </summary>
    extern short IDualText_v3_015._xTop { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern short IDualText_v3_015._xLeft { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern short IDualText_v3_015._xHeight { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern short IDualText_v3_015._xWidth { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern bool IDualText_v3_015.Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern string IDualText_v3_015.Contents { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern IDualMultiState IDualText_v3_015.GetMultiState();
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    extern object IDualText_v3_015.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v3_015.MakeStatic();
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v3_015.DefineMSProperties();
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern object IDualText_v3_015.GetValue(out object vrDate, out object vrStatus);
    /// <summary>
    /// Rotation is also a short, with the same range limit as the position and size members.
    /// </summary>
    extern short IDualText_v3_015.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern bool IDualText_v3_015.Visible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern bool IDualText_v3_015.Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern bool IDualText_v3_015.EnableScript { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern IDualMultiState IDualText_v3_015.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v3_015.Flip([In] pbFlipType FlipType);
    extern string IDualText_v3_015.TypeModifier { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    /// <summary>
    /// NamedValues, Layers, ConnectionPoints and SymbolAttachments are get-only. They appear on
    /// IDualText_v3_015 but not on IDualText_v2_3, so code holding only the older interface cannot
    /// reach them.
    /// </summary>
    extern IDualNamedValues IDualText_v3_015.NamedValues { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern IDualLayers IDualText_v3_015.Layers { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern IDualConnectionPoints IDualText_v3_015.ConnectionPoints { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    /// <summary>
    /// IsAttachedToConnector and IsConnected are read-only flags reported by the COM object, and no
    /// member of this class sets them directly.
    /// </summary>
    extern bool IDualText_v3_015.IsAttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern bool IDualText_v3_015.IsConnected { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern IDualConnectors IDualText_v3_015.GetConnectors();
    extern IDualSymbolAttachments IDualText_v3_015.SymbolAttachments { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern bool IDualText_v3_015.IsAttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    /// <summary>
    /// AttachedToSymbol and AttachedToConnector both return the IDualSymbol interface and have no
    /// setter.
    /// </summary>
    extern IDualSymbol IDualText_v3_015.AttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern IDualSymbol IDualText_v3_015.AttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    /// <summary>
    /// This copy of GetPIValue exists on IDualText_v3_015 but not on IDualText_v2_3, and it returns
    /// the same raw IUnknown form as the public method.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    extern object IDualText_v3_015.GetPIValue();

    /// <summary>
    /// IDualText_v2_3 repeats the IDualText_v3_015 members from BackgroundColor through Flip with
    /// identical signatures, so a caller holding either interface reaches the same COM object, each
    /// call going through its own interface.
    /// </summary>
    extern int IDualText_v2_3.BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern int IDualText_v2_3.FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern int IDualText_v2_3.LineColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern IDualLineStyle IDualText_v2_3.LineStyle { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern IDualApplication IDualText_v2_3.Application { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern object IDualText_v2_3.Container { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    extern string IDualText_v2_3.EndTime { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern IDualFont IDualText_v2_3.Font { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern string IDualText_v2_3.Name { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern object IDualText_v2_3.Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    extern int IDualText_v2_3.PtCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern string IDualText_v2_3.StartTime { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern int IDualText_v2_3.Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    extern bool IDualText_v2_3.IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v2_3.GetCapability([In] int lCapabilityID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern string IDualText_v2_3.GetTagName([In] int lTagNumber);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern object IDualText_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v2_3.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v2_3.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
    extern short IDualText_v2_3._xTop { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern short IDualText_v2_3._xLeft { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern short IDualText_v2_3._xHeight { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern short IDualText_v2_3._xWidth { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern bool IDualText_v2_3.Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern string IDualText_v2_3.Contents { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern IDualMultiState IDualText_v2_3.GetMultiState();
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    extern object IDualText_v2_3.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v2_3.MakeStatic();
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v2_3.DefineMSProperties();
    /// <summary>
    /// The out VARIANTs are filled by the COM object just as in the public GetValue, so both come
    /// back as object.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern object IDualText_v2_3.GetValue(out object vrDate, out object vrStatus);
    extern short IDualText_v2_3.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern bool IDualText_v2_3.Visible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern bool IDualText_v2_3.Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    extern bool IDualText_v2_3.EnableScript { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern IDualMultiState IDualText_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualText_v2_3.Flip([In] pbFlipType FlipType);

    /// <summary>
    /// For IDualSymbol_v2_0 the class explicitly implements these five calls, whose signatures
    /// match the text interfaces' methods of the same names.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualSymbol_v2_0.GetCapability([In] int lCapabilityID);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern string IDualSymbol_v2_0.GetTagName([In] int lTagNumber);
    /// <summary>
    /// The In-only VARIANT arguments carry nothing back here either, just as in the other
    /// _xGetValue copies.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern object IDualSymbol_v2_0._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualSymbol_v2_0.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern bool IDualSymbol_v2_0.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

    /// <summary>
    /// The event add and remove accessors have no managed body: subscribing hooks the handler to
    /// the EText source interface through a COM connection point, and removing it unhooks the
    /// handler.
    /// </summary>
    public virtual extern event EText_ClickEventHandler Click;
    /// <summary>
    /// BeforeRightClick, BeforeDoubleClick and BeforeDelete each use their own EText delegate type,
    /// so the arguments a handler receives are set by those delegate declarations, not by this
    /// class.
    /// </summary>
    public virtual extern event EText_BeforeRightClickEventHandler BeforeRightClick;
    public virtual extern event EText_BeforeDoubleClickEventHandler BeforeDoubleClick;
    public virtual extern event EText_MoveEventHandler Move;
    public virtual extern event EText_BeforeDeleteEventHandler BeforeDelete;
    public virtual extern event EText_StateChangedEventHandler StateChanged;
    public virtual extern event EText_MouseOverEventHandler MouseOver;
    public virtual extern event EText_MouseOutEventHandler MouseOut;
    public virtual extern event EText_ToolTipTextEventHandler ToolTipText;
    /// <summary>
    /// TimeRangeChange, like the other events, is raised by the COM object, so a handler subscribed
    /// here runs only when that object fires it.
    /// </summary>
    public virtual extern event EText_TimeRangeChangeEventHandler TimeRangeChange;
}
}
