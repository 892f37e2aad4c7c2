/*
 * Exposes a COM polyline drawing object to .NET as a wrapper in which every member is an extern
 * stub marked InternalCall, so the runtime forwards each call, property access or event
 * subscription to the underlying COM object instead of running managed code. The public virtual
 * methods carry DispIds for late-bound dispatch. The explicit implementations let callers reach
 * the same object through three versioned interfaces, IDualPolyline_v3_015, IDualPolyline_v2_3 and
 * IDualSymbol_v2_3, each mapped by the runtime to that interface's own slots. No state is kept in
 * managed code: names, colors, time ranges, flags and geometry all live in the COM object, so a
 * value set through one member is read back from native state.
 */
namespace PBSymLib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Security;

	/// <summary>
	/// ComImport with ClassInterfaceType.None marks this as a wrapper for the COM class identified
	/// by the Guid, with no generated class interface. Constructing it with new asks COM to create
	/// that class, which FCanCreate allows. ComSourceInterfaces names EPolyline as the outgoing
	/// event interface, written as a null-delimited list the way the attribute expects.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), Guid("05D34AE3-DF3B-11D3-96F5-00C04F02121A"), ComSourceInterfaces("PBSymLib.EPolyline\0\0"), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), ComImport]
	public class PolylineClass : IDualPolyline, Polyline, EPolyline_Event, IDualPolyline_v3_015, IDualPolyline_v2_3, IDualSymbol_v2_3
	{
		/// <summary>
		/// Asks the COM object whether it supports the capability with this ID. The valid IDs and
		/// what each means are defined on the native side, and only a bool comes back.
		/// </summary>
		[DispId(0x1000f), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool GetCapability([In] int lCapabilityID);
		/// <summary>
		/// Returns the tag at position lTagNumber as a BSTR converted to a managed string. The
		/// numbering base and the result for an out-of-range index depend on the COM object.
		/// </summary>
		[DispId(0x10010), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetTagName([In] int lTagNumber);
		/// <summary>
		/// Hidden from type browsers by FHidden. It takes date and status as input VARIANTs and
		/// returns a VARIANT, whereas GetValue further down hands date and status back as out
		/// parameters.
		/// </summary>
		[DispId(0x10011), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
		/// <summary>
		/// Renames the object through a method that returns a bool. The Name properties on the
		/// versioned interfaces offer a getter and a setter that return nothing.
		/// </summary>
		[DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
		/// <summary>
		/// Start and end times travel as BSTR strings, and any parsing or checking of them happens
		/// in the COM object, which reports the outcome as a bool. StartTime and EndTime below have
		/// only getters, so among these members this is the one that accepts new times.
		/// </summary>
		[DispId(0x10013), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
		/// <summary>
		/// Returns the multi-state object typed as IDualMultiState. Its counterpart SetMultiState
		/// takes and returns plain IDispatch, so a caller reading the result of that call must cast
		/// it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IDualMultiState GetMultiState();
		/// <summary>
		/// The argument is marshaled as IDispatch, so any COM object exposing IDispatch can be
		/// passed. What the IDispatch-marshaled return value refers to is decided by the COM
		/// object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
		/// <summary>
		/// Takes no arguments and reports a bool. Whatever it changes happens inside the COM
		/// object.
		/// </summary>
		[DispId(0x10016), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool MakeStatic();
		/// <summary>
		/// Like MakeStatic, this takes no arguments and reports a bool, with the work done on the
		/// native side.
		/// </summary>
		[DispId(0x10017), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool DefineMSProperties();
		/// <summary>
		/// Returns the value as a VARIANT and fills vrDate and vrStatus through out VARIANTs. Being
		/// out parameters, they need no initial value, and the runtime converts each VARIANT back
		/// into a managed object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
		/// <summary>
		/// Builds a multi-state object for the given tag name and returns it typed as
		/// IDualMultiState. SetMultiState, by contrast, takes an existing object as IDispatch.
		/// </summary>
		[DispId(0x1001b), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
		/// <summary>
		/// The pbFlipType enum crosses to COM as its underlying integer value.
		/// </summary>
		[DispId(0x1001c), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool Flip([In] pbFlipType FlipType);
		/// <summary>
		/// Returns the connectors collection typed as IDualConnectors. The v3_015 interface exposes
		/// the same call next to the connection flags IsConnected and IsAttachedToConnector.
		/// </summary>
		[DispId(0x10023), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IDualConnectors GetConnectors();
		/// <summary>
		/// The IUnknown pointer arrives as a plain object. A caller must cast it to a specific
		/// interface, and that cast makes the runtime query the COM object for the interface.
		/// </summary>
		[DispId(0x10028), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetPIValue();
		/// <summary>
		/// The explicit IDualPolyline_v3_015 members start here and can only be reached through a
		/// reference of that interface type. Colors are plain ints whose encoding is defined by the
		/// COM object.
		/// </summary>
		extern int IDualPolyline_v3_015.BackgroundColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern int IDualPolyline_v3_015.FillColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern int IDualPolyline_v3_015.LineColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		/// <summary>
		/// LineStyle has no setter, so a different line-style object cannot be assigned through
		/// this property; only the returned interface pointer is available.
		/// </summary>
		extern IDualLineStyle IDualPolyline_v3_015.LineStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		extern IDualApplication IDualPolyline_v3_015.Application
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		/// <summary>
		/// Container and Parent come back IDispatch-marshaled, so callers either use them late
		/// bound or cast them to a known interface.
		/// </summary>
		extern object IDualPolyline_v3_015.Container
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
		extern string IDualPolyline_v3_015.EndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		extern IDualFont IDualPolyline_v3_015.Font
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		extern string IDualPolyline_v3_015.Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}
		extern object IDualPolyline_v3_015.Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
		/// <summary>
		/// PtCount is read-only, and no member of this class adds or removes points.
		/// </summary>
		extern int IDualPolyline_v3_015.PtCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
		extern string IDualPolyline_v3_015.StartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		extern int IDualPolyline_v3_015.Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
		extern bool IDualPolyline_v3_015.IsMultiState
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v3_015.GetCapability([In] int lCapabilityID);
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern string IDualPolyline_v3_015.GetTagName([In] int lTagNumber);
		[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualPolyline_v3_015._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v3_015.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v3_015.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
		/// <summary>
		/// The hidden _x position and size properties are 16-bit shorts, so only values from -32768
		/// to 32767 can be passed to or read from the COM object.
		/// </summary>
		extern short IDualPolyline_v3_015._xTop
		{
			[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern short IDualPolyline_v3_015._xLeft
		{
			[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern short IDualPolyline_v3_015._xHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern short IDualPolyline_v3_015._xWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		/// <summary>
		/// Selected, Visible, Enabled and EnableScript are read-write bool flags, and the COM
		/// object applies the effect of each one when it is set.
		/// </summary>
		extern bool IDualPolyline_v3_015.Selected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualPolyline_v3_015.GetMultiState();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		extern object IDualPolyline_v3_015.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v3_015.MakeStatic();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v3_015.DefineMSProperties();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualPolyline_v3_015.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
		/// <summary>
		/// Rotation is also a short, limited to -32768 through 32767. Its unit and any normalising
		/// of the angle are handled by the COM object.
		/// </summary>
		extern short IDualPolyline_v3_015.Rotation
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern bool IDualPolyline_v3_015.Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern bool IDualPolyline_v3_015.Enabled
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern bool IDualPolyline_v3_015.EnableScript
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualPolyline_v3_015.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v3_015.Flip([In] pbFlipType FlipType);
		/// <summary>
		/// Endpoints returns a typed interface pointer. It appears on both polyline interfaces
		/// here, but not among the IDualSymbol_v2_3 members.
		/// </summary>
		extern Endpoints IDualPolyline_v3_015.Endpoints
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		/// <summary>
		/// TypeModifier is a read-write BSTR string. It and every member after it through
		/// GetPIValue appear only in the v3_015 set, so a reference typed as IDualPolyline_v2_3
		/// cannot reach them.
		/// </summary>
		extern string IDualPolyline_v3_015.TypeModifier
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}
		extern IDualNamedValues IDualPolyline_v3_015.NamedValues
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		/// <summary>
		/// Layers, NamedValues and ConnectionPoints are get-only collections returned as typed
		/// interface pointers, and any changes go through those objects.
		/// </summary>
		extern IDualLayers IDualPolyline_v3_015.Layers
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		extern IDualConnectionPoints IDualPolyline_v3_015.ConnectionPoints
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		/// <summary>
		/// IsAttachedToConnector and IsConnected are read-only flags computed by the COM object.
		/// AttachedToConnector further down returns the connector itself, typed as IDualSymbol.
		/// </summary>
		extern bool IDualPolyline_v3_015.IsAttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
		extern bool IDualPolyline_v3_015.IsConnected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualConnectors IDualPolyline_v3_015.GetConnectors();
		extern IDualSymbolAttachments IDualPolyline_v3_015.SymbolAttachments
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		/// <summary>
		/// IsAttachedToSymbol is a read-only check. AttachedToSymbol returns the symbol as
		/// IDualSymbol, and what it yields when nothing is attached depends on the COM object.
		/// </summary>
		extern bool IDualPolyline_v3_015.IsAttachedToSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
		extern IDualSymbol IDualPolyline_v3_015.AttachedToSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		extern IDualSymbol IDualPolyline_v3_015.AttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		/// <summary>
		/// Same IUnknown-as-object return as the public GetPIValue, reached through the v3_015
		/// slot.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		extern object IDualPolyline_v3_015.GetPIValue();
		/// <summary>
		/// IDualPolyline_v2_3 repeats the members from BackgroundColor through Endpoints with the
		/// same signatures. A call through this interface still goes through its own v2_3 slots
		/// rather than the v3_015 ones.
		/// </summary>
		extern int IDualPolyline_v2_3.BackgroundColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern int IDualPolyline_v2_3.FillColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern int IDualPolyline_v2_3.LineColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern IDualLineStyle IDualPolyline_v2_3.LineStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		extern IDualApplication IDualPolyline_v2_3.Application
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		extern object IDualPolyline_v2_3.Container
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
		extern string IDualPolyline_v2_3.EndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		extern IDualFont IDualPolyline_v2_3.Font
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		extern string IDualPolyline_v2_3.Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}
		extern object IDualPolyline_v2_3.Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
		/// <summary>
		/// As on v3_015, the point count is read-only here.
		/// </summary>
		extern int IDualPolyline_v2_3.PtCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
		extern string IDualPolyline_v2_3.StartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		extern int IDualPolyline_v2_3.Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
		extern bool IDualPolyline_v2_3.IsMultiState
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v2_3.GetCapability([In] int lCapabilityID);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		extern string IDualPolyline_v2_3.GetTagName([In] int lTagNumber);
		/// <summary>
		/// Same hidden VARIANT-in method as on the other interfaces; listing In after MarshalAs on
		/// vrStatus changes nothing in how it is marshaled.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualPolyline_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v2_3.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v2_3.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
		/// <summary>
		/// These hidden short position and size properties carry the same -32768 to 32767 limit as
		/// their v3_015 counterparts.
		/// </summary>
		extern short IDualPolyline_v2_3._xTop
		{
			[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}
		extern short IDualPolyline_v2_3._xLeft
		{
			[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern short IDualPolyline_v2_3._xHeight
		{
			[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern short IDualPolyline_v2_3._xWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern bool IDualPolyline_v2_3.Selected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualPolyline_v2_3.GetMultiState();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		extern object IDualPolyline_v2_3.SetMultiState([MarshalAs(UnmanagedType.IDispatch), In] object idisp);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v2_3.MakeStatic();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v2_3.DefineMSProperties();
		/// <summary>
		/// Out VARIANTs as in the public GetValue. The runtime fills both arguments on return, so
		/// callers need no initial values.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualPolyline_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
		extern short IDualPolyline_v2_3.Rotation
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern bool IDualPolyline_v2_3.Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern bool IDualPolyline_v2_3.Enabled
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		extern bool IDualPolyline_v2_3.EnableScript
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualPolyline_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualPolyline_v2_3.Flip([In] pbFlipType FlipType);
		/// <summary>
		/// Endpoints is the last v2_3 member implemented here. TypeModifier, the collections, the
		/// connection members and GetPIValue are not part of this interface.
		/// </summary>
		extern Endpoints IDualPolyline_v2_3.Endpoints
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		/// <summary>
		/// IDualSymbol_v2_3 carries only the methods shared with the polyline interfaces,
		/// GetCapability through Flip, and no properties. A reference of this type therefore cannot
		/// read colors, points or endpoints.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.GetCapability([In] int lCapabilityID);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		extern string IDualSymbol_v2_3.GetTagName([In] int lTagNumber);
		[TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualSymbol_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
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
		/// Same out-VARIANT pattern as GetValue on the other interfaces, reached through the symbol
		/// interface's slot.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualSymbol_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualSymbol_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
		/// <summary>
		/// Flip is the last symbol-interface member and takes the same pbFlipType value as the
		/// other Flip methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.Flip([In] pbFlipType FlipType);

		/// <summary>
		/// The events are extern, and subscribing works through the EPolyline_Event interface this
		/// class implements. Adding a handler subscribes to calls made through the EPolyline source
		/// interface, and removing it unsubscribes.
		/// </summary>
		public virtual extern event EPolyline_ClickEventHandler Click;
		public virtual extern event EPolyline_BeforeRightClickEventHandler BeforeRightClick;
		/// <summary>
		/// BeforeRightClick, BeforeDoubleClick and BeforeDelete are raised by the COM object, and
		/// what a handler may send back is fixed by the parameters of each delegate type.
		/// </summary>
		public virtual extern event EPolyline_BeforeDoubleClickEventHandler BeforeDoubleClick;
		public virtual extern event EPolyline_MoveEventHandler Move;
		public virtual extern event EPolyline_BeforeDeleteEventHandler BeforeDelete;
		/// <summary>
		/// StateChanged is raised from the native side, so what counts as a state change and when
		/// the event fires are decided by the COM object.
		/// </summary>
		public virtual extern event EPolyline_StateChangedEventHandler StateChanged;
		public virtual extern event EPolyline_MouseOverEventHandler MouseOver;
		public virtual extern event EPolyline_MouseOutEventHandler MouseOut;
		/// <summary>
		/// ToolTipText uses its own delegate type, and any value a handler passes back to COM is
		/// limited to that delegate's parameters.
		/// </summary>
		public virtual extern event EPolyline_ToolTipTextEventHandler ToolTipText;
		/// <summary>
		/// TimeRangeChange is the last event, and the COM object decides when it fires, including
		/// whether a call to SetTimeRange raises it.
		/// </summary>
		public virtual extern event EPolyline_TimeRangeChangeEventHandler TimeRangeChange;
	}
}
