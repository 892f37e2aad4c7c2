/*
 * Declares a managed view of a COM dual interface for a symbol, through which .NET code reads and
 * sets its colors, name, time range, value, multi-state settings, geometry, flags and endpoints.
 * Every member is marked InternalCall, so the COM runtime supplies the bodies, and each call goes
 * to the native object through a vtable slot or, for late-bound clients, through IDispatch with
 * the listed DispId. No member uses PreserveSig, so a failing HRESULT is thrown as an exception,
 * and each declared return value is the native method's out-retval parameter.
 */
namespace PBSymLib
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// With ComImport and a fixed Guid, the runtime gets this interface by QueryInterface for that
	/// IID. Because the interface is dual, the order of members here sets the vtable slot order, so
	/// reordering, inserting or removing members misdirects calls unless the native type library
	/// matches.
	/// </summary>
	[ComImport]
	[Guid("1E163A06-4166-11D4-BDFA-00C04F396A09")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IDualLine_v2_3 : IDualSymbol_v2_3
	{
		/// <summary>
		/// The same DispId sits on the property and on each accessor so that late-bound get and put
		/// calls reach one dispatch member.
		/// </summary>
		[DispId(65537)]
		int BackgroundColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65537)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65537)]
			[param: In]
			set;
		}

		[DispId(65538)]
		int FillColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65538)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65538)]
			[param: In]
			set;
		}

		[DispId(65539)]
		int LineColor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65539)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65539)]
			[param: In]
			set;
		}

		[DispId(65540)]
		IDualLineStyle LineStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65540)]
			get;
		}

		[DispId(65541)]
		IDualApplication Application
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65541)]
			get;
		}

		/// <summary>
		/// Container and Parent are marshalled as IDispatch, so callers get an untyped object and
		/// must cast it or call it late-bound.
		/// </summary>
		[DispId(65542)]
		object Container
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(65542)]
			get;
		}

		/// <summary>
		/// EndTime and StartTime are read-only BSTRs here; SetTimeRange is the member in this
		/// interface that takes new values for both.
		/// </summary>
		[DispId(65543)]
		string EndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(65543)]
			get;
		}

		[DispId(65544)]
		IDualFont Font
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65544)]
			get;
		}

		[DispId(65545)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(65545)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65545)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(65546)]
		object Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(65546)]
			get;
		}

		[DispId(65547)]
		int PtCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65547)]
			get;
		}

		[DispId(65548)]
		string StartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(65548)]
			get;
		}

		[DispId(65549)]
		int Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65549)]
			get;
		}

		[DispId(65550)]
		bool IsMultiState
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65550)]
			get;
		}

		/// <summary>
		/// The capability ID goes to the native object unchanged; this interface defines no set of
		/// valid IDs.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65551)]
		bool GetCapability([In] int lCapabilityID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65552)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTagName([In] int lTagNumber);

		/// <summary>
		/// Hidden from type-library browsers but still callable. Date and status go in by value as
		/// VARIANTs, whereas GetValue returns them through out parameters; both return the value
		/// itself as a VARIANT.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65553)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65554)]
		bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65555)]
		bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

		/// <summary>
		/// Top, left, height and width are 16-bit shorts, so only values from -32768 to 32767 can
		/// be passed. FHidden hides these accessors in type-library browsers but does not block
		/// calls to them.
		/// </summary>
		[DispId(-2147397625)]
		short _xTop
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-2147397625)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397625)]
			[param: In]
			set;
		}

		[DispId(-2147397624)]
		short _xLeft
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-2147397624)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397624)]
			[param: In]
			set;
		}

		[DispId(-2147397623)]
		short _xHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397623)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397623)]
			[param: In]
			set;
		}

		[DispId(-2147397616)]
		short _xWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-2147397616)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-2147397616)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		[DispId(-2147397628)]
		bool Selected
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-2147397628)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-2147397628)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65556)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState GetMultiState();

		/// <summary>
		/// Takes and returns plain IDispatch objects, while GetMultiState and CreateMultiState
		/// return the typed IDualMultiState interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65557)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65558)]
		bool MakeStatic();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65559)]
		bool DefineMSProperties();

		/// <summary>
		/// Both out arguments are marshalled as VARIANTs, so callers get boxed objects whose
		/// runtime type follows the VARIANT type the native side sets.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65560)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

		/// <summary>
		/// Rotation is a short, with the same -32768 to 32767 range as the hidden geometry
		/// properties.
		/// </summary>
		[DispId(65561)]
		short Rotation
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65561)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65561)]
			[param: In]
			set;
		}

		[DispId(-2147397626)]
		bool Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-2147397626)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-2147397626)]
			[param: In]
			set;
		}

		[DispId(-2147397627)]
		bool Enabled
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-2147397627)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-2147397627)]
			[param: In]
			set;
		}

		[DispId(65562)]
		bool EnableScript
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65562)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(65562)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65563)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);

		/// <summary>
		/// The pbFlipType value crosses to the native side as its underlying integer, so an
		/// undefined enum value is passed through unchecked by the marshaller.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65564)]
		bool Flip([In] pbFlipType FlipType);

		/// <summary>
		/// Declared last, so it takes the final vtable slot; members added after it must also be
		/// added in the same position in the native interface.
		/// </summary>
		[DispId(1)]
		Endpoints Endpoints
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(1)]
			get;
		}
	}
}
