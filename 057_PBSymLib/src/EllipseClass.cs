/*
 * Declares a managed runtime-callable wrapper for a COM ellipse class. Every method, property and
 * event here is extern, so constructing an instance makes the runtime create the COM object from
 * the class GUID, and each call is forwarded to that object through COM interop. Callers either
 * use the public methods tagged with dispatch IDs, or cast an instance to one of the versioned
 * interfaces and reach the same object through its explicit implementations. Those interfaces are
 * the only route to properties such as colors, geometry and names, since the class declares no
 * public properties. Strings cross as BSTRs and object parameters as VARIANTs or dispatch/unknown
 * pointers, and events are wired through the source interface named on the class.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PBSymLib
{
	/// <summary>
	/// EllipseClass CoClass wrapper class
	/// </summary>
	[ComImport, Guid("A2054BE1-C004-11D0-BB43-00AA00BFB45A")]
	[ComSourceInterfaces("PBSymLib.EEllipse\0\0")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
	[ClassInterface(ClassInterfaceType.None)]
	public class EllipseClass : IDualEllipse, 
		Ellipse, 
		EEllipse_Event, 
		IDualEllipse_v3_7, 
		IDualEllipse_v3_015,
		IDualEllipse_v2_3, 
		IDualSymbol_v2_3
	{
		/// <summary>
		/// The public methods from here on carry dispatch IDs, which late-bound callers use to
		/// invoke them through IDispatch, so each ID must match the one the COM type library gives
		/// that member. GetCapability passes the integer capability ID through unchanged and
		/// returns the answer marshaled from a COM boolean. A failing HRESULT from the object
		/// surfaces as a managed exception, not as a false result.
		/// </summary>
		[DispId(0x0001000f)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool GetCapability([In] int lCapabilityID);
		/// <summary>
		/// The result BSTR is copied into a managed string. The tag number goes out as a 32-bit int
		/// with no range check on the managed side, so the COM object alone decides how an
		/// out-of-range number is answered.
		/// </summary>
		[DispId(0x00010010)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetTagName([In] int lTagNumber);
		/// <summary>
		/// This member is hidden from type-library browsers by FHidden. Unlike GetValue below, it
		/// takes the date and status as input VARIANTs and returns only the result VARIANT. Any
		/// managed object passed here is converted to a VARIANT by the marshaler, and null becomes
		/// an empty VARIANT.
		/// </summary>
		[DispId(0x00010011)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object _xGetValue(
			[In, MarshalAs(UnmanagedType.Struct)] 
				object vrDate, 
			[In, MarshalAs(UnmanagedType.Struct)] 
				object vrStatus);
		/// <summary>
		/// Sends the name as a BSTR, and a null string goes out as a null BSTR. The COM object
		/// reports acceptance as a boolean, so callers need to check the returned value as well as
		/// handle exceptions from a failing HRESULT.
		/// </summary>
		[DispId(0x00010012)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool SetName(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszName);
		/// <summary>
		/// The two times travel as separate BSTRs, start first and end second. Swapped or malformed
		/// times are not detected here, because nothing is parsed or compared on the managed side.
		/// The StartTime and EndTime interface properties have getters only, so this is the member
		/// shown that sends new times.
		/// </summary>
		[DispId(0x00010013)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool SetTimeRange(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszStartTime, 
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszEndTime);
		/// <summary>
		/// Returns a typed IDualMultiState wrapper built from the returned interface pointer, and a
		/// null pointer becomes a null reference. Compare CreateMultiState, which takes a tag name,
		/// and SetMultiState, which takes and returns untyped IDispatch objects.
		/// </summary>
		[DispId(0x00010014)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IDualMultiState GetMultiState();
		/// <summary>
		/// Both the argument and the result are plain IDispatch objects rather than
		/// IDualMultiState. The argument must therefore be a COM-visible object exposing IDispatch,
		/// and the caller has to cast the result before any typed use.
		/// </summary>
		[DispId(0x00010015)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object SetMultiState(
			[In, MarshalAs(UnmanagedType.IDispatch)] 
				object idisp);
		/// <summary>
		/// Takes no arguments and returns a boolean from the COM object. This wrapper keeps no
		/// fields, so nothing on the managed side records the outcome.
		/// </summary>
		[DispId(0x00010016)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool MakeStatic();
		/// <summary>
		/// Another argument-free call whose only managed result is the boolean success flag.
		/// </summary>
		[DispId(0x00010017)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool DefineMSProperties();
		/// <summary>
		/// Returns the value as a VARIANT and fills vrDate and vrStatus as out VARIANTs, each
		/// converted to a boxed managed object, or null for an empty VARIANT. Because the
		/// parameters are out, C# callers pass variables with the out keyword, and anything those
		/// variables held before the call is not sent.
		/// </summary>
		[DispId(0x00010018)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetValue(
			[Out, MarshalAs(UnmanagedType.Struct)] 
				out object vrDate, 
			[Out, MarshalAs(UnmanagedType.Struct)] 
				out object vrStatus);
		/// <summary>
		/// Sends the tag name as a BSTR and returns a typed IDualMultiState wrapper. A null
		/// returned pointer becomes a null reference, so test the result before use.
		/// </summary>
		[DispId(0x0001001b)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IDualMultiState CreateMultiState(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string TagName);
		/// <summary>
		/// pbFlipType is passed by value as its underlying integer. A number not defined in that
		/// enum is still sent unchanged, and only the COM object decides whether it is valid.
		/// </summary>
		[DispId(0x0001001c)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool Flip(
			[In] pbFlipType FlipType);
		/// <summary>
		/// Returns a typed IDualConnectors wrapper. The dispatch IDs are not consecutive (this one
		/// follows 0x0001001c), so a new member's ID cannot be derived by counting and must come
		/// from the type library.
		/// </summary>
		[DispId(0x00010023)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IDualConnectors GetConnectors();

		/// <summary>
		/// Marshaled as IUnknown rather than IDispatch or a typed interface, so the managed result
		/// is a bare runtime wrapper. Casting it to an interface performs a QueryInterface, and
		/// that cast throws InvalidCastException when the object does not support the interface.
		/// </summary>
		[DispId(0x00010028)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetPIValue();

		// Explicit interface implementation for interface 
		//	IDualEllipse_v3_7
		extern int IDualEllipse_v3_7.BackgroundColor
		{
			// The versioned interfaces from here on are implemented explicitly, so their members
			// are reached only through a reference typed as that interface. A cast such as
			// (IDualEllipse_v3_7)obj queries the COM object for the interface and throws if it is
			// not supported. Colors cross as raw 32-bit integers with no conversion.
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			// The setter sends the integer unchanged. FillColor and LineColor below follow the
			// same getter and setter shape.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualEllipse_v3_7.FillColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualEllipse_v3_7.LineColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// This property is read-only: no setter is declared, and the getter returns an
		/// IDualLineStyle wrapper for the object the COM side hands back.
		/// </summary>
		extern IDualLineStyle IDualEllipse_v3_7.LineStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualApplication IDualEllipse_v3_7.Application
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Container and Parent come back as untyped IDispatch objects, so callers need late
		/// binding or a cast to a known interface before using them.
		/// </summary>
		extern object IDualEllipse_v3_7.Container
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		/// <summary>
		/// Getter only. New start and end times are sent through SetTimeRange.
		/// </summary>
		extern string IDualEllipse_v3_7.EndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern IDualFont IDualEllipse_v3_7.Font
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Name has a BSTR getter and setter alongside the boolean-returning SetName method. The
		/// setter gives no success flag; a failure shows up only as an exception from a failing
		/// HRESULT.
		/// </summary>
		extern string IDualEllipse_v3_7.Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern object IDualEllipse_v3_7.Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		extern int IDualEllipse_v3_7.PtCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern string IDualEllipse_v3_7.StartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// Returns a raw integer code that this wrapper maps to no enum, so comparisons must use
		/// the numeric codes the COM object returns.
		/// </summary>
		extern int IDualEllipse_v3_7.Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// A read-only flag fetched on each access. The multi-state object itself is reached
		/// through GetMultiState, SetMultiState and CreateMultiState.
		/// </summary>
		extern bool IDualEllipse_v3_7.IsMultiState
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_7.GetCapability([In] int lCapabilityID);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		extern string IDualEllipse_v3_7.GetTagName([In] int lTagNumber);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualEllipse_v3_7._xGetValue(
			[In, MarshalAs(UnmanagedType.Struct)] 
				object vrDate, 
			[In, MarshalAs(UnmanagedType.Struct)] 
				object vrStatus);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_7.SetName(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_7.SetTimeRange(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszStartTime, 
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszEndTime);
		/// <summary>
		/// The hidden _xTop, _xLeft, _xHeight and _xWidth properties use 16-bit shorts, while this
		/// interface also declares int Top, Left, Height and Width further down. A short holds only
		/// -32768 to 32767, and a larger int needs an explicit cast. In an unchecked context that
		/// cast wraps silently, so 40000 becomes -25536.
		/// </summary>
		extern short IDualEllipse_v3_7._xTop
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualEllipse_v3_7._xLeft
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualEllipse_v3_7._xHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualEllipse_v3_7._xWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v3_7.Selected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// This is the explicit twin of the public GetMultiState. Both reach the same COM object
		/// and differ only in the managed type used to call them.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualEllipse_v3_7.GetMultiState();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		extern object IDualEllipse_v3_7.SetMultiState(
			[In, MarshalAs(UnmanagedType.IDispatch)] 
				object idisp);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_7.MakeStatic();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_7.DefineMSProperties();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualEllipse_v3_7.GetValue(
			[Out, MarshalAs(UnmanagedType.Struct)] 
				out object vrDate, 
			[Out, MarshalAs(UnmanagedType.Struct)] 
				out object vrStatus);
		/// <summary>
		/// Rotation is a 16-bit short, so assigning an int needs an explicit cast, which wraps the
		/// same way as the _x geometry properties do.
		/// </summary>
		extern short IDualEllipse_v3_7.Rotation
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// Visible, Enabled and EnableScript are separate boolean properties, each with its own
		/// getter and setter backed by its own COM call.
		/// </summary>
		extern bool IDualEllipse_v3_7.Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v3_7.Enabled
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v3_7.EnableScript
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualEllipse_v3_7.CreateMultiState(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string TagName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_7.Flip(
			[In] pbFlipType FlipType);
		/// <summary>
		/// The result is marshaled as an interface pointer and wrapped in the Endpoints type. There
		/// is no setter.
		/// </summary>
		extern Endpoints IDualEllipse_v3_7.Endpoints
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// A read-write BSTR property declared for this interface and IDualEllipse_v3_015 but not
		/// for IDualEllipse_v2_3, so a reference typed as the v2_3 interface cannot reach it.
		/// </summary>
		extern string IDualEllipse_v3_7.TypeModifier
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// NamedValues, Layers and ConnectionPoints each return a typed interface wrapper and have
		/// no setter.
		/// </summary>
		extern IDualNamedValues IDualEllipse_v3_7.NamedValues
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualLayers IDualEllipse_v3_7.Layers
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualConnectionPoints IDualEllipse_v3_7.ConnectionPoints
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// These read-only flags are fetched from the COM object on every access. Nothing is cached
		/// in this wrapper, so two reads can differ if the object changes between them.
		/// </summary>
		extern bool IDualEllipse_v3_7.IsAttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern bool IDualEllipse_v3_7.IsConnected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualConnectors IDualEllipse_v3_7.GetConnectors();
		extern IDualSymbolAttachments IDualEllipse_v3_7.SymbolAttachments
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern bool IDualEllipse_v3_7.IsAttachedToSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// AttachedToSymbol and AttachedToConnector are both typed as IDualSymbol, so the result
		/// exposes only that interface's members. Casting to a more specific interface performs
		/// another QueryInterface.
		/// </summary>
		extern IDualSymbol IDualEllipse_v3_7.AttachedToSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualSymbol IDualEllipse_v3_7.AttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		extern object IDualEllipse_v3_7.GetPIValue();
		/// <summary>
		/// Unlike the hidden short _x geometry, Top, Left, Height and Width carry 32-bit ints and
		/// are declared in this v3_7 block only. IDualEllipse_v3_015 and IDualEllipse_v2_3 here
		/// expose only the short forms.
		/// </summary>
		extern int IDualEllipse_v3_7.Top
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualEllipse_v3_7.Left
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualEllipse_v3_7.Height
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualEllipse_v3_7.Width
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		// Explicit interface implementation for interface 
		//	IDualEllipse_v3_015
		extern int IDualEllipse_v3_015.BackgroundColor
		{
			// This block repeats the v3_7 members except the int Top, Left, Height and Width
			// properties. Each repeated member is a separate explicit implementation, so the call
			// goes through whichever interface the reference is typed as, while all of them reach
			// the same COM object.
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualEllipse_v3_015.FillColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualEllipse_v3_015.LineColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern IDualLineStyle IDualEllipse_v3_015.LineStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualApplication IDualEllipse_v3_015.Application
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern object IDualEllipse_v3_015.Container
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		extern string IDualEllipse_v3_015.EndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern IDualFont IDualEllipse_v3_015.Font
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern string IDualEllipse_v3_015.Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern object IDualEllipse_v3_015.Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		extern int IDualEllipse_v3_015.PtCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern string IDualEllipse_v3_015.StartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern int IDualEllipse_v3_015.Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern bool IDualEllipse_v3_015.IsMultiState
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_015.GetCapability([In] int lCapabilityID);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		extern string IDualEllipse_v3_015.GetTagName([In] int lTagNumber);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualEllipse_v3_015._xGetValue(
			[In, MarshalAs(UnmanagedType.Struct)] 
				object vrDate, 
			[In, MarshalAs(UnmanagedType.Struct)] 
				object vrStatus);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_015.SetName(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_015.SetTimeRange(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszStartTime, 
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszEndTime);
		/// <summary>
		/// As in the v3_7 block this hidden geometry is 16-bit, and here it is the only geometry
		/// the interface offers.
		/// </summary>
		extern short IDualEllipse_v3_015._xTop
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualEllipse_v3_015._xLeft
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualEllipse_v3_015._xHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualEllipse_v3_015._xWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v3_015.Selected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualEllipse_v3_015.GetMultiState();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		extern object IDualEllipse_v3_015.SetMultiState(
			[In, MarshalAs(UnmanagedType.IDispatch)] 
				object idisp);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_015.MakeStatic();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_015.DefineMSProperties();
		/// <summary>
		/// Uses the same out-VARIANT shape as the public GetValue. vrDate and vrStatus are assigned
		/// on return and are never sent.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualEllipse_v3_015.GetValue(
			[Out, MarshalAs(UnmanagedType.Struct)] 
				out object vrDate, 
			[Out, MarshalAs(UnmanagedType.Struct)] 
				out object vrStatus);
		extern short IDualEllipse_v3_015.Rotation
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v3_015.Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v3_015.Enabled
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v3_015.EnableScript
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualEllipse_v3_015.CreateMultiState(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string TagName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v3_015.Flip(
			[In] pbFlipType FlipType);
		extern Endpoints IDualEllipse_v3_015.Endpoints
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Here too TypeModifier is a read-write BSTR, matching the v3_7 declaration.
		/// </summary>
		extern string IDualEllipse_v3_015.TypeModifier
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern IDualNamedValues IDualEllipse_v3_015.NamedValues
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualLayers IDualEllipse_v3_015.Layers
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualConnectionPoints IDualEllipse_v3_015.ConnectionPoints
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern bool IDualEllipse_v3_015.IsAttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern bool IDualEllipse_v3_015.IsConnected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualConnectors IDualEllipse_v3_015.GetConnectors();
		extern IDualSymbolAttachments IDualEllipse_v3_015.SymbolAttachments
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern bool IDualEllipse_v3_015.IsAttachedToSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern IDualSymbol IDualEllipse_v3_015.AttachedToSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualSymbol IDualEllipse_v3_015.AttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Returned as IUnknown, like the public GetPIValue, so the caller must cast the result to
		/// an interface the object supports.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		extern object IDualEllipse_v3_015.GetPIValue();

		// Explicit interface implementation for interface 
		//	IDualEllipse_v2_3
		extern int IDualEllipse_v2_3.BackgroundColor
		{
			// IDualEllipse_v2_3 has the smallest ellipse member set here. It stops at Endpoints
			// and lacks TypeModifier, NamedValues, Layers, the connector and attachment members,
			// GetConnectors and GetPIValue. Code holding only this interface must cast to
			// IDualEllipse_v3_015 or IDualEllipse_v3_7 to reach them.
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualEllipse_v2_3.FillColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IDualEllipse_v2_3.LineColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern IDualLineStyle IDualEllipse_v2_3.LineStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern IDualApplication IDualEllipse_v2_3.Application
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern object IDualEllipse_v2_3.Container
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		extern string IDualEllipse_v2_3.EndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern IDualFont IDualEllipse_v2_3.Font
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		extern string IDualEllipse_v2_3.Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern object IDualEllipse_v2_3.Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		extern int IDualEllipse_v2_3.PtCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern string IDualEllipse_v2_3.StartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern int IDualEllipse_v2_3.Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern bool IDualEllipse_v2_3.IsMultiState
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v2_3.GetCapability([In] int lCapabilityID);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		extern string IDualEllipse_v2_3.GetTagName([In] int lTagNumber);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualEllipse_v2_3._xGetValue(
			[In, MarshalAs(UnmanagedType.Struct)] 
				object vrDate, 
			[In, MarshalAs(UnmanagedType.Struct)] 
				object vrStatus);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v2_3.SetName(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v2_3.SetTimeRange(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszStartTime, 
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszEndTime);
		/// <summary>
		/// As in the other blocks, geometry here is 16-bit. A width of 70000 cannot be represented,
		/// and an unchecked cast would send 4464.
		/// </summary>
		extern short IDualEllipse_v2_3._xTop
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualEllipse_v2_3._xLeft
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualEllipse_v2_3._xHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern short IDualEllipse_v2_3._xWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v2_3.Selected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualEllipse_v2_3.GetMultiState();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		extern object IDualEllipse_v2_3.SetMultiState(
			[In, MarshalAs(UnmanagedType.IDispatch)] 
				object idisp);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v2_3.MakeStatic();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v2_3.DefineMSProperties();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualEllipse_v2_3.GetValue(
			[Out, MarshalAs(UnmanagedType.Struct)] 
				out object vrDate, 
			[Out, MarshalAs(UnmanagedType.Struct)] 
				out object vrStatus);
		extern short IDualEllipse_v2_3.Rotation
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v2_3.Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v2_3.Enabled
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IDualEllipse_v2_3.EnableScript
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualEllipse_v2_3.CreateMultiState(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string TagName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualEllipse_v2_3.Flip(
			[In] pbFlipType FlipType);
		/// <summary>
		/// This is the last member of the interface, and it returns the same Endpoints wrapper type
		/// as the other blocks.
		/// </summary>
		extern Endpoints IDualEllipse_v2_3.Endpoints
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		// Explicit interface implementation for interface 
		//	IDualSymbol_v2_3
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.GetCapability([In] int lCapabilityID);
		/// <summary>
		/// The symbol interface declares only methods and no properties. A reference typed as
		/// IDualSymbol_v2_3 reaches GetCapability just above, GetTagName, SetName, SetTimeRange,
		/// the value and multi-state calls, MakeStatic, DefineMSProperties and Flip, but no colors,
		/// geometry, GetConnectors or GetPIValue.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		extern string IDualSymbol_v2_3.GetTagName([In] int lTagNumber);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualSymbol_v2_3._xGetValue(
			[In, MarshalAs(UnmanagedType.Struct)] 
				object vrDate, 
			[In, MarshalAs(UnmanagedType.Struct)] 
				object vrStatus);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.SetName(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.SetTimeRange(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszStartTime, 
			[In, MarshalAs(UnmanagedType.BStr)] 
				string lpszEndTime);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualSymbol_v2_3.GetMultiState();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		extern object IDualSymbol_v2_3.SetMultiState(
			[In, MarshalAs(UnmanagedType.IDispatch)] 
				object idisp);
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.MakeStatic();
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.DefineMSProperties();
		/// <summary>
		/// The date and status come back through out VARIANTs, as with the other GetValue
		/// declarations.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IDualSymbol_v2_3.GetValue(
			[Out, MarshalAs(UnmanagedType.Struct)] 
				out object vrDate, 
			[Out, MarshalAs(UnmanagedType.Struct)] 
				out object vrStatus);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IDualMultiState IDualSymbol_v2_3.CreateMultiState(
			[In, MarshalAs(UnmanagedType.BStr)] 
				string TagName);
		/// <summary>
		/// The enum is marshaled by value exactly as in the public Flip.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IDualSymbol_v2_3.Flip(
			[In] pbFlipType FlipType);

		/// <summary>
		/// The ten events are extern too. Adding or removing a handler goes through the
		/// EEllipse_Event interface in the base list, which is how the runtime hooks the COM source
		/// interface named in ComSourceInterfaces. A handler stays registered until it is removed,
		/// so remove handlers before releasing the object.
		/// </summary>
		public virtual extern event EEllipse_ClickEventHandler Click;
		public virtual extern event EEllipse_BeforeRightClickEventHandler BeforeRightClick;
		public virtual extern event EEllipse_BeforeDoubleClickEventHandler BeforeDoubleClick;
		public virtual extern event EEllipse_MoveEventHandler Move;
		public virtual extern event EEllipse_BeforeDeleteEventHandler BeforeDelete;
		public virtual extern event EEllipse_StateChangedEventHandler StateChanged;
		/// <summary>
		/// MouseOver and MouseOut are separate events, so code that tracks hover state has to
		/// subscribe to both.
		/// </summary>
		public virtual extern event EEllipse_MouseOverEventHandler MouseOver;
		public virtual extern event EEllipse_MouseOutEventHandler MouseOut;
		public virtual extern event EEllipse_ToolTipTextEventHandler ToolTipText;
		/// <summary>
		/// SetTimeRange is the method whose name matches TimeRangeChange. Whether calling
		/// SetTimeRange raises this event is decided by the COM object, not by this wrapper.
		/// </summary>
		public virtual extern event EEllipse_TimeRangeChangeEventHandler TimeRangeChange;
	}
}
