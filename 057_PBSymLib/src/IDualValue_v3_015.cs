/*
 * Declares a COM interface that the runtime binds to an existing native object through its GUID,
 * so every member here is an InternalCall stub with no managed body. A call goes through the
 * runtime's interop layer. That layer converts each argument and result as its MarshalAs attribute
 * says, invokes the native implementation, and turns a failing HRESULT into a managed exception.
 * Callers get an instance by casting a COM object to this interface, which triggers QueryInterface
 * for the GUID; the cast throws InvalidCastException when the object does not support it.
 * Early-bound calls use vtable slots taken in declaration order, while late-bound callers go by
 * DispId.
 */
namespace PBSymLib
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	
	
	/// <summary>
	/// The CLR lays out this interface's vtable only from the members declared in it, not from
	/// those of IDualValue_v2_3. The members below must therefore keep the exact order of the
	/// native interface; inserting, removing or reordering one makes early-bound calls land on the
	/// wrong native method. The TypeLibType flags are type-library metadata and do not change how
	/// managed calls are dispatched.
	/// </summary>
	[ComImportAttribute()]
	[GuidAttribute("7529C224-41F8-46F9-92A3-4338E13E4CD8")]
	[TypeLibTypeAttribute(((short)(TypeLibTypeFlags.FHidden | (TypeLibTypeFlags.FDual | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)))))]
	public interface IDualValue_v3_015 : IDualValue_v2_3 {
		
		/// <summary>
		/// A property's getter and setter each repeat its DispId, so late-bound callers see one
		/// member with a get and a put; keep all three ids equal when editing. The value travels as
		/// a 4-byte signed integer in both directions.
		/// </summary>
		[DispId(65537)]
		int BackgroundColor {
			[DispId(65537)]
			[return: MarshalAs(UnmanagedType.I4)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			// In() limits marshalling to copying the new value into the call; nothing is copied
			// back to the caller.
			[DispId(65537)]
			[param: MarshalAs(UnmanagedType.I4)]
			[param: In()]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		[DispId(65538)]
		int FillColor {
			[DispId(65538)]
			[return: MarshalAs(UnmanagedType.I4)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(65538)]
			[param: MarshalAs(UnmanagedType.I4)]
			[param: In()]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		[DispId(65539)]
		int LineColor {
			[DispId(65539)]
			[return: MarshalAs(UnmanagedType.I4)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(65539)]
			[param: MarshalAs(UnmanagedType.I4)]
			[param: In()]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		/// <summary>
		/// Only a getter is declared, so assigning this property from managed code does not
		/// compile. A returned interface pointer is wrapped in a runtime callable wrapper, and a
		/// null pointer comes back as null.
		/// </summary>
		[DispId(65540)]
		IDualLineStyle LineStyle {
			[DispId(65540)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65541)]
		IDualApplication Application {
			[DispId(65541)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		/// <summary>
		/// The result is typed only as object over IDispatch, so the caller must cast it to a known
		/// interface or use late binding to reach its members.
		/// </summary>
		[DispId(65542)]
		object Container {
			[DispId(65542)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		/// <summary>
		/// The BSTR result becomes a managed string, and a null BSTR comes back as null rather than
		/// as an empty string.
		/// </summary>
		[DispId(65543)]
		string EndTime {
			[DispId(65543)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65544)]
		IDualFont Font {
			[DispId(65544)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65545)]
		string Name {
			[DispId(65545)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(65545)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		[DispId(65546)]
		object Parent {
			[DispId(65546)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65547)]
		int PtCount {
			[DispId(65547)]
			[return: MarshalAs(UnmanagedType.I4)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65548)]
		string StartTime {
			[DispId(65548)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		/// <summary>
		/// With no MarshalAs, an int return uses default marshalling, which is the same 4-byte
		/// integer as the explicit I4 elsewhere.
		/// </summary>
		[DispId(65549)]
		int Type {
			[DispId(65549)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		/// <summary>
		/// VariantBool carries true as -1 and false as 0 on the native side; the marshaller maps
		/// these to a managed bool.
		/// </summary>
		[DispId(65550)]
		bool IsMultiState {
			[DispId(65550)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65551)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool GetCapability([In()] [MarshalAs(UnmanagedType.I4)] int lCapabilityID);
		
		[DispId(65552)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTagName([In()] [MarshalAs(UnmanagedType.I4)] int lTagNumber);
		
		/// <summary>
		/// Both arguments are passed in as VARIANTs, and the VARIANT result is converted to a
		/// managed object according to its variant type. The hidden flag only affects what tools
		/// list; the method can still be called.
		/// </summary>
		[DispId(65553)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
		object _xGetValue([In()] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In()] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
		
		[DispId(65554)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool SetName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszName);
		
		[DispId(65555)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool SetTimeRange([In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
		
		/// <summary>
		/// These hidden position and size members cross as 16-bit integers, so a value outside
		/// -32768..32767 cannot be represented. An int must be cast before assignment, and an
		/// unchecked cast wraps: (short)40000 gives -25536.
		/// </summary>
		[DispId(-2147397625)]
		short _xTop {
			[DispId(-2147397625)]
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(-2147397625)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		[DispId(-2147397624)]
		short _xLeft {
			[DispId(-2147397624)]
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(-2147397624)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		[DispId(-2147397623)]
		short _xHeight {
			[DispId(-2147397623)]
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(-2147397623)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		[DispId(-2147397616)]
		short _xWidth {
			[DispId(-2147397616)]
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(-2147397616)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(((short)(TypeLibFuncFlags.FHidden)))]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		/// <summary>
		/// Selected, Visible and Enabled use negative DispIds. Late binding resolves members by id
		/// only, so every id in this interface must stay unique.
		/// </summary>
		[DispId(-2147397628)]
		bool Selected {
			[DispId(-2147397628)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(-2147397628)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		/// <summary>
		/// The setter sends the string as a BSTR; a null string passes a null BSTR.
		/// </summary>
		[DispId(1)]
		string NumberFormat {
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(1)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		/// <summary>
		/// This is a 16-bit integer rather than a bool, so callers pass numeric values here, not
		/// true or false.
		/// </summary>
		[DispId(2)]
		short DisplayPointName {
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.I2)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(2)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		[DispId(3)]
		short DisplayTimeStamp {
			[DispId(3)]
			[return: MarshalAs(UnmanagedType.I2)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(3)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		[DispId(4)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool SetTagName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszTagName);
		
		/// <summary>
		/// The result is wrapped like any other interface pointer; a null native result comes back
		/// as null.
		/// </summary>
		[DispId(65556)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState GetMultiState();
		
		/// <summary>
		/// Both the argument and the result are IDispatch pointers. Passing a runtime callable
		/// wrapper hands over the native pointer it wraps.
		/// </summary>
		[DispId(65557)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object SetMultiState([In()] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
		
		[DispId(65558)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool MakeStatic();
		
		[DispId(65559)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool DefineMSProperties();
		
		/// <summary>
		/// Unlike _xGetValue, the date and status VARIANTs come back through out parameters. After
		/// the call each holds a managed object converted from its variant type, and the method's
		/// own result is a third VARIANT.
		/// </summary>
		[DispId(65560)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetValue([Out()] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
		
		/// <summary>
		/// Crosses as a 16-bit integer, with the same range limit as the position members.
		/// </summary>
		[DispId(65561)]
		short Rotation {
			[DispId(65561)]
			[return: MarshalAs(UnmanagedType.I2)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(65561)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		[DispId(-2147397626)]
		bool Visible {
			[DispId(-2147397626)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(-2147397626)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		/// <summary>
		/// The setter passes the bool as a VARIANT_BOOL, -1 or 0.
		/// </summary>
		[DispId(-2147397627)]
		bool Enabled {
			[DispId(-2147397627)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(-2147397627)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}

		/// <summary>
		/// Another read-write VariantBool pair; the get and set share DispId 65562.
		/// </summary>
		[DispId(65562)]
		bool EnableScript
		{
			[DispId(65562)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(65562)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		/// <summary>
		/// The tag name goes in as a BSTR, and the resulting interface pointer is wrapped for the
		/// caller.
		/// </summary>
		[DispId(65563)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState CreateMultiState([In()] [MarshalAs(UnmanagedType.BStr)] string TagName);
		
		/// <summary>
		/// The argument carries no MarshalAs, so the default marshalling for its declared type
		/// applies; it is passed in by value.
		/// </summary>
		[DispId(65564)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool Flip([In()] pbFlipType FlipType);

		/// <summary>
		/// The DispId is a low id, not one from the 65537-based sequence; only uniqueness matters
		/// for dispatch.
		/// </summary>
		[DispId(5)]
		IDualDataPoint DataPoint
		{
			[DispId(5)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65565)]
		string TypeModifier {
			[DispId(65565)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(65565)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
		
		[DispId(65566)]
		IDualNamedValues NamedValues {
			[DispId(65566)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65567)]
		IDualLayers Layers {
			[DispId(65567)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65568)]
		IDualConnectionPoints ConnectionPoints {
			[DispId(65568)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65569)]
		bool IsAttachedToConnector {
			[DispId(65569)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65570)]
		bool IsConnected {
			[DispId(65570)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		/// <summary>
		/// This is a method rather than a property, so late-bound callers invoke it as a call
		/// instead of a property get.
		/// </summary>
		[DispId(65571)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualConnectors GetConnectors();
		
		[DispId(65572)]
		IDualSymbolAttachments SymbolAttachments {
			[DispId(65572)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65573)]
		bool IsAttachedToSymbol {
			[DispId(65573)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65574)]
		IDualSymbol AttachedToSymbol {
			[DispId(65574)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		[DispId(65575)]
		IDualSymbol AttachedToConnector {
			[DispId(65575)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
		}
		
		/// <summary>
		/// The result is a bare IUnknown wrapper with no typed members. The caller must cast it to
		/// a specific interface, which performs QueryInterface and throws if that interface is
		/// unsupported.
		/// </summary>
		[DispId(65576)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		object GetPIValue();
		
		/// <summary>
		/// The last member occupies the final vtable slot of this interface, so a new member added
		/// to the native interface must be appended after it to keep the earlier slots in place.
		/// </summary>
		[DispId(6)]
		bool ShowUOM {
			[DispId(6)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			get;
			[DispId(6)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImplAttribute(MethodImplOptions.InternalCall)]
			set;
		}
	}
}
