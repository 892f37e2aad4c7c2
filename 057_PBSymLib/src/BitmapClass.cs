/*
 * Exposes a COM drawing object that shows a bitmap image, with its colors, geometry, image file
 * handling, multi-state, connector and attachment queries, and mouse events. Every member is an
 * extern stub marked InternalCall, so the runtime supplies each body by calling into the COM
 * object behind the wrapper. The public virtual methods are bound to dispatch identifiers and can
 * be called on the class directly. The same operations are also implemented explicitly for the
 * versioned interfaces IDualBitmap_v3_015, IDualBitmap_v2_3 and IDualSymbol_v2_3. Events are
 * raised from the COM side through the source interface named in the class attributes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PBSymLib
{
	/// <summary>
	/// ComImport means the class has no managed implementation. Constructing it with new asks COM
	/// to create the object registered under the CLSID in the Guid attribute, and every extern
	/// member below is forwarded to that object.
	/// </summary>
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("9715FDE1-C005-11D0-BB43-00AA00BFB45A")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
	[ComSourceInterfaces("PBSymLib.EBitmap\0\0")]
	public class BitmapClass : IDualBitmap, Bitmap, EBitmap_Event, IDualBitmap_v3_015, IDualBitmap_v2_3, IDualSymbol_v2_3
	{
		/// <summary>
		/// InternalCall together with extern lets the runtime route the call to the COM object. The
		/// DispId is the identifier used when this member is invoked late-bound through IDispatch.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65551)]
		public virtual extern bool GetCapability([In] int lCapabilityID);

		/// <summary>
		/// The tag number is passed by value, and the BSTR that comes back is converted to a
		/// managed string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65552)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetTagName([In] int lTagNumber);

		/// <summary>
		/// FHidden hides this member from type library browsers. Unlike GetValue, it takes the date
		/// and status as input VARIANTs instead of returning them as out parameters, and its own
		/// result is a VARIANT surfaced as object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65553)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object _xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);

		/// <summary>
		/// The name is marshaled as a BSTR, and the Boolean result is the COM object's own return
		/// value, passed through unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65554)]
		public virtual extern bool SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);

		/// <summary>
		/// Both times cross as plain BSTR text and are not parsed on the managed side, so the COM
		/// object alone decides which formats it accepts. StartTime and EndTime below have getters
		/// only, so among the members shown here this call is the way to change them.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65555)]
		public virtual extern bool SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

		/// <summary>
		/// The returned interface pointer is wrapped as an IDualMultiState runtime-callable
		/// wrapper.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65556)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IDualMultiState GetMultiState();

		/// <summary>
		/// Both the argument and the result are marshaled as IDispatch, so the result arrives as an
		/// untyped object that callers must cast before using typed members.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65557)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);

		/// <summary>
		/// The Boolean result comes straight from the COM object, and nothing on the managed side
		/// checks it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65558)]
		public virtual extern bool MakeStatic();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65559)]
		public virtual extern bool DefineMSProperties();

		/// <summary>
		/// Besides the returned value, the date and status come back through out VARIANTs, so
		/// callers must supply variables for both. The managed type of each result depends on the
		/// VARIANT type the COM object fills in.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65560)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

		/// <summary>
		/// The tag name is passed as a BSTR, and the new multi-state object comes back as an
		/// IDualMultiState wrapper.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65563)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IDualMultiState CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);

		/// <summary>
		/// The pbFlipType enum value crosses the boundary as its underlying integer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65564)]
		public virtual extern bool Flip([In] pbFlipType FlipType);

		/// <summary>
		/// Sizing and Link are optional VARIANT parameters, so a caller may leave them out and the
		/// COM object sees them as not supplied. The file name crosses as a BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		public virtual extern void Load([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Sizing, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Link);

		/// <summary>
		/// Format and OverWrite are optional VARIANTs like the extra Load arguments. The file name
		/// is passed through as text, and no check happens on the managed side.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		public virtual extern void SaveAs([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Format, [In][Optional][MarshalAs(UnmanagedType.Struct)] object OverWrite);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65571)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IDualConnectors GetConnectors();

		/// <summary>
		/// With IUnknown marshaling the result is a plain COM object carrying no typed interface,
		/// so callers must cast it to whatever interface they expect.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65576)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetPIValue();

		/// <summary>
		/// From here on, members are explicit implementations of IDualBitmap_v3_015.
		/// BackgroundColor and the other properties are therefore reachable only after a cast to
		/// that interface, and the runtime calls them through that interface on the COM object.
		/// </summary>
		extern int IDualBitmap_v3_015.BackgroundColor
		{
			// Each accessor needs its own InternalCall attribute, because the getter and setter
			// are separate methods at runtime.
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			// [param: In] marks the incoming value as input only, so nothing is copied back to the
			// caller after the set.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualBitmap_v3_015.FillColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualBitmap_v3_015.LineColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// LineStyle has a getter only. Callers change line style through the returned
		/// IDualLineStyle object, not by replacing it.
		/// </summary>
		extern IDualLineStyle IDualBitmap_v3_015.LineStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualApplication IDualBitmap_v3_015.Application
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Container is returned as an IDispatch object, so it is untyped on the managed side.
		/// </summary>
		extern object IDualBitmap_v3_015.Container
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		/// <summary>
		/// EndTime is read-only here. SetTimeRange is the shown way to change it.
		/// </summary>
		extern string IDualBitmap_v3_015.EndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern IDualFont IDualBitmap_v3_015.Font
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Name can be set here or through SetName. Both pass the string as a BSTR.
		/// </summary>
		extern string IDualBitmap_v3_015.Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern object IDualBitmap_v3_015.Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		/// <summary>
		/// PtCount is read-only and comes back as a 32-bit int.
		/// </summary>
		extern int IDualBitmap_v3_015.PtCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern string IDualBitmap_v3_015.StartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern int IDualBitmap_v3_015.Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern bool IDualBitmap_v3_015.IsMultiState
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// This has the same signature as the public GetCapability but is bound to the
		/// IDualBitmap_v3_015 slot. It runs when the caller holds that interface type.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v3_015.GetCapability([In] int lCapabilityID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		extern string IDualBitmap_v3_015.GetTagName([In] int lTagNumber);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualBitmap_v3_015._xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v3_015.SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v3_015.SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

		/// <summary>
		/// FHidden keeps these short-valued geometry properties out of type library browsers.
		/// Values outside −32768 to 32767 cannot be represented.
		/// </summary>
		extern short IDualBitmap_v3_015._xTop
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualBitmap_v3_015._xLeft
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualBitmap_v3_015._xHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualBitmap_v3_015._xWidth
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
		/// Selected is a readable and writable Boolean, forwarded unchanged in both directions.
		/// </summary>
		extern bool IDualBitmap_v3_015.Selected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualBitmap_v3_015.GetMultiState();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		extern object IDualBitmap_v3_015.SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v3_015.MakeStatic();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v3_015.DefineMSProperties();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualBitmap_v3_015.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

		/// <summary>
		/// Rotation is a short, so the values it can carry are limited to the 16-bit signed range.
		/// </summary>
		extern short IDualBitmap_v3_015.Rotation
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualBitmap_v3_015.Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualBitmap_v3_015.Enabled
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualBitmap_v3_015.EnableScript
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualBitmap_v3_015.CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v3_015.Flip([In] pbFlipType FlipType);

		/// <summary>
		/// Image is read-only text. ImageIndex, just below, is the settable member.
		/// </summary>
		extern string IDualBitmap_v3_015.Image
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern int IDualBitmap_v3_015.ImageIndex
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// LoadFormat can only be read. SaveFormat, just below, can also be assigned, and SaveAs
		/// takes an optional Format of its own.
		/// </summary>
		extern pbImageFormat IDualBitmap_v3_015.LoadFormat
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern pbImageFormat IDualBitmap_v3_015.SaveFormat
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// Linked is read-only. Load's optional Link argument is the shown member that takes a link
		/// setting.
		/// </summary>
		extern bool IDualBitmap_v3_015.Linked
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern pbImageSizing IDualBitmap_v3_015.ImageSizing
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// The image collection comes back as a PBImages interface wrapper.
		/// </summary>
		extern PBImages IDualBitmap_v3_015.ImageList
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// This is the interface-bound twin of the public Load and uses the same optional VARIANT
		/// arguments.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IDualBitmap_v3_015.Load([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Sizing, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Link);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IDualBitmap_v3_015.SaveAs([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Format, [In][Optional][MarshalAs(UnmanagedType.Struct)] object OverWrite);

		/// <summary>
		/// TypeModifier is a BSTR property that can be both read and written.
		/// </summary>
		extern string IDualBitmap_v3_015.TypeModifier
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
		/// NamedValues comes back as an IDualNamedValues wrapper.
		/// </summary>
		extern IDualNamedValues IDualBitmap_v3_015.NamedValues
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualLayers IDualBitmap_v3_015.Layers
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualConnectionPoints IDualBitmap_v3_015.ConnectionPoints
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// IsAttachedToConnector and IsConnected are read-only Boolean queries, answered entirely
		/// by the COM object.
		/// </summary>
		extern bool IDualBitmap_v3_015.IsAttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern bool IDualBitmap_v3_015.IsConnected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualConnectors IDualBitmap_v3_015.GetConnectors();

		/// <summary>
		/// The attachments collection comes back as an IDualSymbolAttachments wrapper.
		/// </summary>
		extern IDualSymbolAttachments IDualBitmap_v3_015.SymbolAttachments
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern bool IDualBitmap_v3_015.IsAttachedToSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// AttachedToSymbol and AttachedToConnector both come back typed as IDualSymbol.
		/// </summary>
		extern IDualSymbol IDualBitmap_v3_015.AttachedToSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualSymbol IDualBitmap_v3_015.AttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// As with the public GetPIValue, IUnknown marshaling leaves the result untyped.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		extern object IDualBitmap_v3_015.GetPIValue();

		/// <summary>
		/// IDualBitmap_v2_3 repeats the v3_015 members up to SaveAs, but not TypeModifier or the
		/// members after it. A caller holding a reference typed as this interface is served by
		/// these separate explicit stubs.
		/// </summary>
		extern int IDualBitmap_v2_3.BackgroundColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualBitmap_v2_3.FillColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualBitmap_v2_3.LineColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern IDualLineStyle IDualBitmap_v2_3.LineStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualApplication IDualBitmap_v2_3.Application
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern object IDualBitmap_v2_3.Container
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		extern string IDualBitmap_v2_3.EndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern IDualFont IDualBitmap_v2_3.Font
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern string IDualBitmap_v2_3.Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern object IDualBitmap_v2_3.Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		extern int IDualBitmap_v2_3.PtCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern string IDualBitmap_v2_3.StartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern int IDualBitmap_v2_3.Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern bool IDualBitmap_v2_3.IsMultiState
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// This is the interface-bound GetCapability for IDualBitmap_v2_3 and has the same
		/// signature as the public method.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v2_3.GetCapability([In] int lCapabilityID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		extern string IDualBitmap_v2_3.GetTagName([In] int lTagNumber);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualBitmap_v2_3._xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v2_3.SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v2_3.SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

		/// <summary>
		/// These geometry members are hidden short properties, as in the v3_015 block, and have the
		/// same 16-bit range.
		/// </summary>
		extern short IDualBitmap_v2_3._xTop
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualBitmap_v2_3._xLeft
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualBitmap_v2_3._xHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualBitmap_v2_3._xWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern bool IDualBitmap_v2_3.Selected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualBitmap_v2_3.GetMultiState();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		extern object IDualBitmap_v2_3.SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v2_3.MakeStatic();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v2_3.DefineMSProperties();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualBitmap_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

		/// <summary>
		/// Rotation, Visible, Enabled and EnableScript are read/write and mirror the v3_015
		/// properties.
		/// </summary>
		extern short IDualBitmap_v2_3.Rotation
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualBitmap_v2_3.Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualBitmap_v2_3.Enabled
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualBitmap_v2_3.EnableScript
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualBitmap_v2_3.CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualBitmap_v2_3.Flip([In] pbFlipType FlipType);

		extern string IDualBitmap_v2_3.Image
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern int IDualBitmap_v2_3.ImageIndex
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// LoadFormat is read-only here too. SaveFormat is settable.
		/// </summary>
		extern pbImageFormat IDualBitmap_v2_3.LoadFormat
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern pbImageFormat IDualBitmap_v2_3.SaveFormat
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualBitmap_v2_3.Linked
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern pbImageSizing IDualBitmap_v2_3.ImageSizing
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern PBImages IDualBitmap_v2_3.ImageList
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Load and SaveAs close the IDualBitmap_v2_3 block with the same optional VARIANT
		/// arguments as the public methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IDualBitmap_v2_3.Load([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Sizing, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Link);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IDualBitmap_v2_3.SaveAs([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Format, [In][Optional][MarshalAs(UnmanagedType.Struct)] object OverWrite);

		/// <summary>
		/// IDualSymbol_v2_3 is implemented with methods only, with no properties in this class. It
		/// covers the calls a caller holding this interface type can make.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.GetCapability([In] int lCapabilityID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		extern string IDualSymbol_v2_3.GetTagName([In] int lTagNumber);

		/// <summary>
		/// This is the hidden input-VARIANT variant of GetValue, bound to the IDualSymbol_v2_3
		/// slot.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualSymbol_v2_3._xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualSymbol_v2_3.GetMultiState();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		extern object IDualSymbol_v2_3.SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.MakeStatic();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.DefineMSProperties();

		/// <summary>
		/// The date and status come back through out VARIANTs, as in the public GetValue.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualSymbol_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualSymbol_v2_3.CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);

		/// <summary>
		/// Flip closes the IDualSymbol_v2_3 members. The enum crosses as its integer value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.Flip([In] pbFlipType FlipType);

		/// <summary>
		/// Adding a handler subscribes to the COM object's connection point for the source
		/// interface named on the class, and removing it unsubscribes. The COM object then raises
		/// these events.
		/// </summary>
		public virtual extern event EBitmap_ClickEventHandler Click;
		public virtual extern event EBitmap_BeforeRightClickEventHandler BeforeRightClick;
		public virtual extern event EBitmap_BeforeDoubleClickEventHandler BeforeDoubleClick;
		public virtual extern event EBitmap_MoveEventHandler Move;
		/// <summary>
		/// BeforeDelete, like the other Before events, is raised from the COM side with the
		/// delegate shape its handler type defines.
		/// </summary>
		public virtual extern event EBitmap_BeforeDeleteEventHandler BeforeDelete;
		public virtual extern event EBitmap_MouseOverEventHandler MouseOver;
		public virtual extern event EBitmap_MouseOutEventHandler MouseOut;
		/// <summary>
		/// ToolTipText is the last source event. Its handler signature comes from the
		/// EBitmap_ToolTipTextEventHandler delegate.
		/// </summary>
		public virtual extern event EBitmap_ToolTipTextEventHandler ToolTipText;
	}
}
